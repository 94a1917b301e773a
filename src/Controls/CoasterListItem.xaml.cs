/*
 * A tappable list entry that keeps a drink name and a tally, drawing the tally as up to seven
 * stripe groups of five or, past 35, as a plain number. Taps, the Count setter and the clear menu
 * item all change the tally and then redraw through UpdateCounter. The edit and delete menu items
 * only raise events for the owner to handle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PRIVATO.Connoisseur.Controls;
using Microsoft.Devices;
using Microsoft.Phone.Controls;

namespace PRIVATO.Connoisseur.Controls
{
    public partial class CoasterListItem : UserControl
    {
        public CoasterListItem()
        {
            InitializeComponent();
        }

        public event EventHandler Edit;
        public event EventHandler Delete;

        /// <summary>
        /// Backing tally. A tap increments it directly, while the setter is the path that accepts
        /// arbitrary values such as zero.
        /// </summary>
        int cnt = 0;
        public int Count
        {
            get
            { return cnt; }
            set
            {
                cnt = value;
                UpdateCounter();
            }
        }

        public string Drink
        {
            get
            { return drink.Text; }
            set
            { drink.Text = value; }
        }

        /// <summary>
        /// Each tap adds one, redraws and gives a 100 ms vibration as feedback.
        /// </summary>
        private void GestureListener_Tap(object sender, GestureEventArgs e)
        {
            cnt++;
            UpdateCounter();
            VibrateController.Default.Start(TimeSpan.FromMilliseconds(100));
        }

        /// <summary>
        /// Redraws the tally. All seven stripe groups are hidden first so groups left over from a
        /// larger count never stay visible.
        /// </summary>
        public void UpdateCounter()
        {
            StripeCount sc;

            for (int i = 1; i <= 7; i++)
            {
                sc = this.FindName("stripeCount" + i) as StripeCount;
                if (!object.ReferenceEquals(sc, null))
                    sc.Visibility = Visibility.Collapsed;
                AlphaCount.Text = cnt.ToString();
            }

            // Seven groups of five hold at most 35, so any larger count is shown only as the
            // number.
            if (cnt > 35)
            {
                AlphaCount.Visibility = Visibility.Visible;
            }
            else
            {
                AlphaCount.Visibility = Visibility.Collapsed;

                // Worked example: cnt 12 gives rows 2, so groups 1 and 2 show 5 each, and the
                // remainder 2 goes to group 3.
                int rows = cnt / 5;

                for (int i = 1; i <= rows; i++)
                {
                    sc = this.FindName("stripeCount" + i) as StripeCount;
                    if (!object.ReferenceEquals(sc, null))
                    {
                        sc.Visibility = Visibility.Visible;
                        sc.ShowValue(5);
                    }
                }

                int counter = cnt % 5;
                if (counter > 0)
                {
                    // The partial group sits directly after the full ones. When cnt is a multiple
                    // of five, no partial group is drawn.
                    StripeCount last = this.FindName("stripeCount" + (rows + 1)) as StripeCount;
                    if (!object.ReferenceEquals(last, null))
                    {
                        last.Visibility = Visibility.Visible;
                        last.ShowValue(counter);
                    }
                }
            }
        }

        private void MenuItem_Click_delete(object sender, RoutedEventArgs e)
        {
            if (!object.ReferenceEquals(Delete, null))
                Delete(this, EventArgs.Empty);
        }

        private void MenuItem_Click_clear(object sender, RoutedEventArgs e)
        {
            // Goes through the setter so the display is redrawn.
            Count = 0;
        }

        private void MenuItem_Click_edit(object sender, RoutedEventArgs e)
        {
            if (!object.ReferenceEquals(Edit, null))
                Edit(this, EventArgs.Empty);
        }
    }
}
