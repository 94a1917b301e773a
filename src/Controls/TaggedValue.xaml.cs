/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace PRIVATO.Connoisseur.Controls
{
    public partial class TaggedValue : UserControl
    {
        public TaggedValue()
        {
            InitializeComponent();
        }
    }
}
