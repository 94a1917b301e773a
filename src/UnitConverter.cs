/*
 * Converts decimal lengths between cm and the unit chosen in App.Settings for two-way bindings.
 * With cm selected, values pass through unchanged in both directions. With inch, Convert applies
 * CmToUnit on the way to the view and ConvertBack applies UnitToCm on the way back.
 */
using System;
using Connoisseur;
using PRIVATO.Connoisseur.Data;

namespace PRIVATO.Connoisseur
{
    public class UnitConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-decimal values, such as strings or null, go to the view unchanged.
            if (value is decimal)
            {
                switch (App.Settings.Units)
                {
                    case LengthUnits.cm:
                        break;
                    case LengthUnits.inch:
                        return App.Settings.CmToUnit((decimal)value);
                }
            }

            return value;
        }
            

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null comes back as null.
            if (!object.Equals(value, null))
            {
                decimal val = 0;

                if (value is decimal)
                {
                   
                    switch(App.Settings.Units)
                    {
                        case LengthUnits.cm:
                            break;
                        case LengthUnits.inch:
                            return  App.Settings.UnitToCm((decimal)value);
                    }
                }
                else if (decimal.TryParse(value.ToString(), out val))
                {
                     switch (App.Settings.Units )
                     {
                         case LengthUnits.cm:
                            break;
                        case LengthUnits.inch:                        
                            return App.Settings.UnitToCm(val);

                     }
                }

            }

            return value;
        }

        #endregion
    }
}
