/*
 * Code-behind that only loads the XAML-defined list view.
 */
namespace PRIVATO.Connoisseur.Controls.Views
{
    using System.Windows.Controls;

    public partial class ImageList : UserControl
    {
        public ImageList()
        {
            this.InitializeComponent();
        }
    }
}
