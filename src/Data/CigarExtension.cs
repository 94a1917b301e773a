/*
 * Holds the cigar-specific fields of an item (format, wrapper, binder, filler, length, ring gauge
 * and smoking time) as bindable properties. Each setter stores the value and then raises
 * PropertyChanged with that property's own name, so bound views re-read it. Setters don't compare
 * against the old value, so assigning an equal value still raises the event.
 */
using System.ComponentModel;

namespace PRIVATO.Connoisseur.Data
{
    /// <summary>
    /// Cigar-specific fields. Length and RingGauge are kept in cm; UnitConverter shows them in the
    /// chosen unit. ItemConfig turns these property names into binding paths such as
    /// "CigarExtension.Format".
    /// </summary>
    public class CigarExtension : INotifyPropertyChanged
    {
        /// <summary>
        /// The four text fields start as empty strings, not null, and the three decimals start at
        /// zero.
        /// </summary>
        private string format = string.Empty;

        public string Format
        {
            get { return format; }
            set
            {
                format = value;
                OnPropertyChanged("Format");
            }
        }

        private string wrapper = string.Empty;

        public string Wrapper
        {
            get { return wrapper; }
            set
            {
                wrapper = value;
                OnPropertyChanged("Wrapper");
            }
        }

        private string binder = string.Empty;

        public string Binder
        {
            get { return binder; }
            set
            {
                binder = value;
                OnPropertyChanged("Binder");
            }
        }

        private string filler = string.Empty;

        public string Filler
        {
            get { return filler; }
            set
            {
                filler = value;
                OnPropertyChanged("Filler");
            }
        }

        private decimal length;

        public decimal Length
        {
            get { return length; }
            set
            {
                length = value;
                OnPropertyChanged("Length");
            }
        }

        private decimal ringGauge;

        public decimal RingGauge
        {
            get { return ringGauge; }
            set
            {
                ringGauge = value;
                OnPropertyChanged("RingGauge");
            }
        }

        private decimal smokingTime;

        public decimal SmokingTime
        {
            get { return smokingTime; }
            set
            {
                smokingTime = value;
                OnPropertyChanged("SmokingTime");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, so other code can raise a change for any name. With no subscriber it does
        /// nothing.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
