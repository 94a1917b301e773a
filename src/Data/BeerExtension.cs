/*
 * Bindable beer-specific data holding alcohol volume and a top-fermented flag. Every setter raises
 * PropertyChanged, even when the new value equals the old one, unlike ItemSetting, which checks
 * first. OnPropertyChanged is public, so outside code can raise a notification for any name, and
 * it does nothing when there are no subscribers.
 */
using System.ComponentModel;

namespace PRIVATO.Connoisseur.Data
{
    public class BeerExtension : INotifyPropertyChanged
    {
        private decimal vol;

        public decimal Vol
        {
            get { return vol; }
            set { vol = value; OnPropertyChanged("Vol"); }
        }

        private bool topFermented;

        public bool TopFermented
        {
            get { return topFermented; }
            set { topFermented = value; OnPropertyChanged("TopFermented"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
