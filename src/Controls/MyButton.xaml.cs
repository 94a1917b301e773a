/*
 * A tappable button control made of a text block and an image. A tap raises Tabbed only while the
 * control is enabled and has at least one subscriber. Toggling IsEnabled greys the text and fades
 * the icon to half opacity. AppPage is only stored here and is not used by this control.
 */
using System;
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PRIVATO.Connoisseur.Controls
{
    public partial class MyButton : UserControl
    {
        public event EventHandler Tabbed;

        public string Text
        {
            get { return this.textBlock1.Text; }
            set { this.textBlock1.Text = value; }
        }

        public ImageSource Icon
        {
            get { return this.image1.Source; }
            set { this.image1.Source = value; }
        }

        private string appPage;

        public string AppPage
        {
            get { return appPage; }
            set { appPage = value; }
        }

        public MyButton() : base() { InitializeComponent(); }

        private void GestureListener_Tap(object sender, GestureEventArgs e)
        {
            // A disabled button swallows taps here, because IsEnabled alone does not stop the
            // gesture listener.
            if (!Object.Equals(Tabbed, null) && this.IsEnabled) Tabbed(this, System.EventArgs.Empty);
        }

        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsEnabled)
            {
                // Re-reads the theme foreground brush, so an enabled button follows the current
                // phone theme.
                this.textBlock1.Foreground = Application.Current.Resources["PhoneForegroundBrush"] as SolidColorBrush;
                this.image1.Opacity = 1.0;
            }
            else
            {
                this.textBlock1.Foreground = new SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                this.image1.Opacity = 0.5;
            }
        }
    }
}
