/*
 * Holds the whisky fields, bottling date as text and strength and age as decimals, and raises
 * PropertyChanged with the property's name on every set, even when the value does not change.
 */
using System.ComponentModel;

namespace PRIVATO.Connoisseur.Data
{
    public class WhiskyExtension : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty string, so bindings never read null before a value is set.
        /// </summary>
        string bottlingDate = string.Empty;

        public string BottlingDate
        {
            get { return bottlingDate; }
            set
            {
                bottlingDate = value;
                OnPropertyChanged("BottlingDate");
            }
        }

        private decimal vol;

        public decimal Vol
        {
            get { return vol; }
            set
            {
                vol = value;
                OnPropertyChanged("Vol");
            }
        }


        private decimal age;

        public decimal Age
        {
            get { return age; }
            set
            {
                age = value;
                OnPropertyChanged("Age");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the notification is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
