/*
 * Moves keyboard focus from a control to the next enabled tab stop among the children of its
 * parent panel. It does nothing when the parent is not a Panel or no later tab stop exists.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;


namespace PRIVATO.Connoisseur
{
    public static class ControlExtensions
    {
        public static void SelectNextControl(this System.Windows.Controls.Control control)
        {
            System.Windows.Controls.Panel parent = control.Parent as Panel;
            
            if (parent != null)
            {
                // A control that is not a tab stop searches from 0, so any enabled child with
                // TabIndex above 0 qualifies.
                int index = control.IsTabStop ? control.TabIndex : 0;
                // Takes the first match in child order, not the lowest TabIndex. For example, with
                // current index 1 and children at 3 then 2, focus goes to 3.
                Control nextControl = parent.Children.OfType<Control>()
                                            .Where(c => c.IsEnabled && c.IsTabStop && c.TabIndex > index)
                                            .FirstOrDefault();

                if (nextControl != null)
                {
                    // A MyComboBox receives focus through its inner TextBox.
                    if (nextControl is Controls.Controls.MyComboBox)
                    {
                        (nextControl as Controls.Controls.MyComboBox).TextBox.Focus();
                    }
                    else
                    {
                        nextControl.Focus();
                    }
                }
            }
        }


    }
}
