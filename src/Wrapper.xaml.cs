/*
 * A page of colour labels for picking a wrapper. Selecting a label hands its text to the app and
 * returns to the previous page.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Connoisseur;
using PRIVATO.Connoisseur.Controls.Controls;
using Microsoft.Phone.Controls;

namespace PRIVATO.Connoisseur
{
    public partial class Wrapper : PhoneApplicationPage
    {
        Dictionary<Color, string> wrappers = new Dictionary<Color, string>();

        public Wrapper()
        {
            InitializeComponent();
        }

        private void ColorLabel_Selected(object sender, EventArgs e)
        {
            ColorLabel l = sender as ColorLabel;
            if (!object.ReferenceEquals(l, null))
            {
                // The app receives the label's text, not its colour.
                App.OnWrapperSelected(this, l.Text);
                NavigationService.GoBack();
            }
        }
    }
}
