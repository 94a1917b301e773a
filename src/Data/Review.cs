/*
 * Holds one review's rating, note and date, and raises PropertyChanged on every set so bound views
 * refresh. Setting Date also announces DateString, a read-only text built from the app's date/time
 * format setting. Without that second notification, bindings to the text would keep showing the
 * old date.
 */
using Connoisseur;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PRIVATO.Connoisseur.Data
{
    public class Review : INotifyPropertyChanged
    {
        #region members

        private int rating;

        private string note = string.Empty;

        private DateTime date = DateTime.Now;
        
        #endregion

        

        public Review()
        {
            // Goes through the setter, so the Date and DateString notifications fire, though
            // nothing can be subscribed yet during construction.
            Date = DateTime.Now;
        }


        #region OnPropertyChanged EventHandler

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(String propertyName)
        {
            if ( (null != PropertyChanged))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public int Rating
        {
            get
            {
                return this.rating;
            }
            set
            {     
                rating = value;
                OnPropertyChanged("Rating");
               
            }
        }

        public System.DateTime Date
        {
            get
            {
                return this.date;
            }
            set
            {
                this.date = value;
                OnPropertyChanged("Date");
                OnPropertyChanged("DateString");
            }
        }

        public string DateString
        {
            get
            {
                // Formatted on every read, so a changed DateTimeFormat setting only appears once a
                // binding re-reads this property, for example after Date is set again.
                return this.date.ToString(App.Settings.DateTimeFormat);
            }
        }
        
        public string Note
        {
            get
            {
                return this.note;
            }
            set
            {
                this.note = value;
                OnPropertyChanged("Note");
            }
        }
    }
}
