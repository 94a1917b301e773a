/*
 * Holds a wine's vintage, colour and volume and announces each change by property name, so bound
 * views refresh when a value is set.
 */
using System.ComponentModel;

namespace PRIVATO.Connoisseur.Data
{
    public class WineExtension : INotifyPropertyChanged

    {
        int vintage;
        public int Vintage
        {
            get
            { return this.vintage; }
            set
            {
                this.vintage = value;
                OnPropertyChanged("Vintage");
            }
        }

        string color = string.Empty;
        public string Color
        {
            get { return this.color; }
            set
            {
                this.color = value;
                OnPropertyChanged("Color");
            }
        }

        decimal vol;
        public decimal Vol
        {
            get { return this.vol; }
            set
            {
                this.vol = value;
                OnPropertyChanged("Vol");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name. Each setter passes its own property name,
        /// and the event is raised even when the new value equals the old one.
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
