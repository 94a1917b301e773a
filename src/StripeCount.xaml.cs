/*
 * Shows a count from 0 to 5 by hiding the named paths Line1 to Line5 above the value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace PRIVATO.Connoisseur
{
    public partial class StripeCount : UserControl
    {
        public StripeCount()
        {
            InitializeComponent();
        }

        public void ShowValue(int value)
        {
            //reset
            for (int i = 1; i < 6;i++ )
            {
                Path p = FindName("Line" + i) as Path;
                if (!object.Equals(p, null))
                {
                    // Visible is 0 and Collapsed is 1, so i > value collapses the line; value 3
                    // shows Line1 to Line3 and collapses Line4 and Line5.
                    p.Visibility = (Visibility)Convert.ToInt32( (i > value)); 
                }
            }
        }
    }
}
