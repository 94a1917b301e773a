/*
 * Code-behind for a settings view control; it only loads its XAML layout and adds no logic.
 */
using PRIVATO.Connoisseur.ViewModels;
using System.Windows.Controls;
using System.Windows;

namespace PRIVATO.Connoisseur.Controls.Views
{
    public partial class ListSettingsView : UserControl
    {
        public ListSettingsView() : base() { InitializeComponent(); }
    }
}
