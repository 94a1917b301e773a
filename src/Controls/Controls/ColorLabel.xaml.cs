/*
 * A colour swatch with a text label, both exposed as properties. A tap raises Selected so a page,
 * such as Wrapper, can read the chosen label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Phone=Microsoft.Phone.Controls;

namespace PRIVATO.Connoisseur.Controls.Controls
{
    public partial class ColorLabel : UserControl
    {
        public event EventHandler Selected;

        public ColorLabel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes the swatch's Background directly, so any Brush is accepted.
        /// </summary>
        public Brush Color
        {
            get
            { return Col.Background; }
            set
            { Col.Background = value; }
        }

        public string Text
        {
            get
            { return Lab.Text; }
            set
            { Lab.Text = value; }
        }

        private void GestureListener_Tap(object sender, Phone.GestureEventArgs e)
        {
            if (!object.ReferenceEquals(Selected, null))
                Selected(this, EventArgs.Empty);
        }
    }
}
