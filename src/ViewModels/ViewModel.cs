/*
 * Declares the Collections categories and EditReviewItem, a bindable pair of a ReviewItem and an
 * editable flag whose changes raise PropertyChanged.
 */
using System;
using System.ComponentModel;

using PRIVATO.Connoisseur.Data;

namespace PRIVATO.Connoisseur.ViewModels
{
    /// <summary>
    /// None is listed first, so it is the default value 0 of an unset Collections variable.
    /// </summary>
    public enum Collections
    { None, Whisky, Beer, Cigar, Other, Wine };
}

namespace PRIVATO.Connoisseur.Data
{
    public class EditReviewItem : INotifyPropertyChanged
    {
        #region members

        ReviewItem ReviewItemField;
        bool EditableField;

        #endregion

        #region public members
        public ReviewItem ReviewItem
        {
            get { return this.ReviewItemField; }

            set
            {
                // Compares references, so assigning the same item raises no notification.
                // Editable, by contrast, notifies on every set, even when the value is unchanged.
                if ((value != this.ReviewItemField))
                {
                    this.ReviewItemField = value;
                    this.NotifyPropertyChanged("ReviewItem");
                }
            }
        }

        public bool Editable
        {
            get
            {
                return this.EditableField;
            }
            set
            {
                this.EditableField = value;
                this.NotifyPropertyChanged("Editable");
            }
        }
        
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
