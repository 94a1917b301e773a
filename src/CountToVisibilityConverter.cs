/*
 * Maps a collection's item count to a visibility, showing the bound element only while the
 * collection is empty.
 */
using System;
using System.Collections;
using System.Windows;

namespace PRIVATO.Connoisseur
{
    public class CountToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ICollection)
            {
                // A count of 3 gives Collapsed and a count of 0 gives Visible.
                return (((ICollection)value).Count > 0) ? Visibility.Collapsed : Visibility.Visible;
            }
            // Null or any non-collection value hides the element.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
