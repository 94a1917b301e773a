/*
 * A user control whose layout comes entirely from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PRIVATO.Connoisseur.ViewModels;

namespace PRIVATO.Connoisseur.Controls.Views
{
	public partial class ReviewView : UserControl
	{
		public ReviewView()   {InitializeComponent();}
	}
}
