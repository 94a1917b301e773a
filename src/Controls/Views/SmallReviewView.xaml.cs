/*
 * A review summary view with no behaviour beyond loading its markup.
 */
using System.Windows.Controls;

namespace PRIVATO.Connoisseur.Controls.Views
{
    public partial class SmallReviewView : UserControl
    {
        public SmallReviewView()
        {
            InitializeComponent();
        }
    }
}
