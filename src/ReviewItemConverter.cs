/*
 * Turns a ReviewItem into display text by following a property path chosen in the settings. The
 * converter parameter names a display slot, and App.Settings.GetBindingFor maps that slot, for the
 * view model's current collection, to a dotted path such as A.B. GetValue then walks that path by
 * reflection.
 */
using Connoisseur;
using PRIVATO.Connoisseur.Data;
using System;

namespace PRIVATO.Connoisseur
{
    public class ReviewItemConverter : System.Windows.Data.IValueConverter
    {       

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ReviewItem)
            {
                string binding = App.Settings.GetBindingFor(App.ViewModel.Collection, parameter.ToString());
                return GetValue(binding, value);
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        private object GetValue(string binding, object obj)
        {
            object lrv = obj;

            // Each dot-separated segment is one property step, and a null reached before a step
            // yields an empty string.
            string[] itms = binding.Split(new char[] { '.' });

            try
            {
                foreach (string itm in itms)
                {
                    if (object.Equals(lrv, null))
                    {
                        return string.Empty;
                    }

                    // For an unknown name GetProperty returns null and this line throws. The catch
                    // then returns the last object reached, such as the ReviewItem itself if the
                    // first segment fails.
                    lrv = lrv.GetType().GetProperty(itm).GetValue(lrv, null);
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            
          
            return lrv;

        }

    }
}
