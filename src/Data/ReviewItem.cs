/*
 * Models one reviewed item: text fields, a stock count, pictures, reviews and an optional
 * category-specific extension object, raising PropertyChanged on assignment so bound views
 * refresh. The reviews collection is watched, so adding or removing a review also notifies Reviews
 * and AverageRating. ExtensionData holds at most one extension object, which XmlSerializer writes
 * under an element for its runtime type, and typed read-only properties expose it for binding.
 * Both constructors assign a fresh Id, and any later assignment to Id replaces it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using PRIVATO.Connoisseur.ViewModels;

namespace PRIVATO.Connoisseur.Data
{
    public class ReviewItem : INotifyPropertyChanged
    {        
        /// <summary>
        /// Both constructors replace this with a new Guid.
        /// </summary>
        private Guid id = Guid.Empty;
        private string name = string.Empty;
        private string origin = string.Empty;
        private string category = string.Empty;
        private string subcategory = string.Empty;
        private string manufacturer = string.Empty;
        private int inStock = 0;
        private string note = string.Empty;        
        /// <summary>
        /// Holds one of the four extension types, or null for the Other collection.
        /// </summary>
        private object extensionData = null;
        private List<KeyValuePair<string, string>> other = new List<KeyValuePair<string, string>>();

        private ObservableCollection<Review> reviews = new ObservableCollection<Review>();
        private ObservableCollection<Picture> pictures = new ObservableCollection<Picture>();

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances while reading.
        /// </summary>
        public ReviewItem()
            : base()
        {            
            this.Id = Guid.NewGuid();
            reviews.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(reviews_CollectionChanged);
        }

        /// <summary>
        /// AverageRating is derived from the collection, so every add, remove or replace notifies
        /// it along with Reviews.
        /// </summary>
        void reviews_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("Reviews");
            OnPropertyChanged("AverageRating");
        }

        /// <summary>
        /// Other leaves ExtensionData null. An unlisted value returns once Id and the review hook
        /// are set, which also leaves ExtensionData at its initial null.
        /// </summary>
        public ReviewItem(Collections extensions)
        {
            this.Id = Guid.NewGuid();
            reviews.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(reviews_CollectionChanged);

            switch (extensions)
            {
                case Collections.Whisky: this.ExtensionData = new WhiskyExtension(); break;
                case Collections.Beer: this.ExtensionData = new BeerExtension(); break;
                case Collections.Cigar: this.ExtensionData = new CigarExtension(); break;      
                case Collections.Other: this.ExtensionData = null; break;
                case Collections.Wine: this.ExtensionData = new WineExtension(); break;                
                default: return;
            }
        }

        public Guid Id
        {
            get
            {
                return this.id;
            }
            // Like the other setters here, it raises PropertyChanged on every assignment, even
            // when the value is unchanged.
            set
            {
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        public ObservableCollection<Picture> Pictures
        {
            get
            {
                return this.pictures;
            }
            set
            {
                this.pictures = value;
            }

        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        public string Origin
        {
            get
            {
                return this.origin;
            }
            set
            {
                this.origin = value;
                this.OnPropertyChanged("Origin");
            }
        }

        public string Category
        {
            get
            {
                return this.category;
            }
            set
            {
                this.category = value;
                this.OnPropertyChanged("Category");
            }
        }

        public string Subcategory
        {
            get
            {
                return this.subcategory;
            }
            set
            {
                this.subcategory = value;
                this.OnPropertyChanged("Subcategory");
            }
        }

        public string Manufacturer
        {
            get
            {
                return this.manufacturer;
            }
            set
            {
                this.manufacturer = value;
                this.OnPropertyChanged("Manufacturer");
            }
        }

        public int InStock
        {
            get
            {
                return this.inStock;
            }
            set
            {
                this.inStock = value;
                this.OnPropertyChanged("InStock");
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
                this.OnPropertyChanged("Note");
            }
        }
        /// <summary>
        /// These attributes tell XmlSerializer which types the object-typed property may hold. It
        /// writes the element named for the runtime type and maps that element back on read; a null
        /// value writes no element.
        /// </summary>
        [XmlElement(typeof(BeerExtension))]
        [XmlElement(typeof(WineExtension))]
        [XmlElement(typeof(CigarExtension))]
        [XmlElement(typeof(WhiskyExtension))]
        public object ExtensionData
        {
            get
            {
                return this.extensionData;
            }
            set
            {
                this.extensionData = value;
                this.OnPropertyChanged("ExtensionData");

                // The typed property that matches the new value is also notified, so bindings
                // through BeerExtension and its siblings refresh; a null value notifies only
                // ExtensionData.
                if (value is BeerExtension)
                {
                    OnPropertyChanged("BeerExtension");
                }
                if (value is WineExtension)
                {
                    OnPropertyChanged("WineExtension");
                }
                if (value is WhiskyExtension)
                {
                    OnPropertyChanged("WhiskyExtension");
                }
                if (value is CigarExtension)
                {
                    OnPropertyChanged("CigarExtension");
                }
            }
        }
        /// <summary>
        /// Typed views of ExtensionData return null unless the stored object is that type.
        /// XmlIgnore keeps them from being serialized a second time.
        /// </summary>
        [XmlIgnore]
        public WineExtension WineExtension
        {
            get
            {
                return this.ExtensionData as WineExtension;
            }
        }
        [XmlIgnore]
        public WhiskyExtension WhiskyExtension
        {
            get
            {
                return this.ExtensionData as WhiskyExtension;
            }
        }
        [XmlIgnore]
        public CigarExtension CigarExtension
        {
            get
            {
                return this.ExtensionData as CigarExtension;
            }
        }
        [XmlIgnore]
        public BeerExtension BeerExtension
        {
            get
            {
                return this.ExtensionData as BeerExtension;
            }
        }

        /// <summary>
        /// Assigning a new list notifies, but adding to the existing List does not, because List
        /// raises no change events.
        /// </summary>
        public List<KeyValuePair<string, string>> Other
        {
            get
            {
                return this.other;
            }
            set
            {
                this.other = value;
                this.OnPropertyChanged("Other");
            }
        }

        public int AverageRating {
            get {
                // The mean of the review ratings is rounded to the nearest whole number, with
                // halves going to even: ratings 3 and 4 give 3.5 and then 4, while 2 and 3 give
                // 2.5 and then 2. An empty collection gives 0 without averaging.
                return (0 < this.Reviews.Count())
                    ? Convert.ToInt32(this.Reviews.Average(item => item.Rating))
                    : 0;
            }
        }

        public ObservableCollection<Review> Reviews
        {
            get
            {
                return this.reviews;
            }
            set
            {
                this.reviews = value;
                // The handler goes on the assigned collection, so later edits to it keep raising
                // Reviews and AverageRating.
                this.reviews.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(reviews_CollectionChanged);
                this.OnPropertyChanged("Reviews");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Callable from outside the class to raise a notification for this item; does nothing when
        /// no handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
