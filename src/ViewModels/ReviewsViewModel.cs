/*
 * View model for one collection of review items plus the selection and edit state around it.
 * Callers set Collection and call LoadDataAsync, and a BackgroundWorker runs LoadData, which
 * replaces Items with the stored items sorted by Name. On completion LoaderReady and Loaded are
 * set and DataLoaded is raised. Selecting a review item puts a property-by-property copy of it
 * into EditReviewItem, so edits stay apart from the item until SaveEdit copies them back. Save
 * writes Items to the collection's file.
 */
namespace PRIVATO.Connoisseur.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;

    using PRIVATO.Connoisseur.Data;

    public class ReviewsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Date patterns offered for display: day-first, month-first and year-first, each with and
        /// without time.
        /// </summary>
        private ObservableCollection<string> dateFormats = new ObservableCollection<string>
        {
            "dd.MM.yyyy HH:mm",
            "MM.dd.yyyy HH:mm",
            "dd.MM.yyyy",
            "MM.dd.yyyy",
            "yyyy.MM.dd HH:mm",
            "yyyy.MM.dd"
        };

        private bool addReview;
        private bool loaded;
        private bool loaderReady = true;
        private bool picturesLoaded;

        private Collections collection;
        private Picture selectedPicture = new Picture();
        private ReviewItem selectedReviewItem;
        private EditReviewItem editReviewItem = new EditReviewItem();
        private Review selectedReview;

        private BackgroundWorker loader = new BackgroundWorker();
        private ObservableCollection<string> selectionList = new ObservableCollection<string>();
        
        private ItemSetting ItemSettingField;
        private string ChangeBindingForField;

        public ReviewsViewModel()
        {
            this.Items = new ReviewItemCollection();
            // Handlers are attached once here, and the single worker is reused for every load.
            this.loader.RunWorkerCompleted += this.loader_RunWorkerCompleted;
            this.loader.DoWork += this.loader_DoWork;
            this.LoaderReady = true;
        }


        public string ChangeBindingFor
        {
            get { return this.ChangeBindingForField; }
            set
            {
                // Compared by string value, so assigning an equal string raises no notification.
                if (value != this.ChangeBindingForField)
                {
                    this.ChangeBindingForField = value;
                    this.NotifyPropertyChanged("ChangeBindingFor");
                }
            }
        }

        public ItemSetting SelectedItemSetting
        {
            get { return this.ItemSettingField; }
            set
            {
                // Compared by reference, so a different instance with equal contents still raises
                // a notification.
                if (!ReferenceEquals(value, this.ItemSettingField))
                {
                    this.ItemSettingField = value;
                    this.NotifyPropertyChanged("SelectedItemSetting");
                }
            }
        }

        public event EventHandler DataLoaded;

        private void loader_DoWork(object sender, DoWorkEventArgs e)
        {
            this.LoadData();
        }

        /// <summary>
        /// When the worker is started from the UI thread, BackgroundWorker raises this on that
        /// thread, so DataLoaded handlers may navigate or touch UI. LoaderReady is restored before
        /// the event is raised, and Loaded was just set true, so each completed run raises
        /// DataLoaded when there is a subscriber.
        /// </summary>
        private void loader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.LoaderReady = true;
            this.Loaded = true;
            
            if (this.Loaded && DataLoaded != null)
            {
                DataLoaded(this, EventArgs.Empty);
            }
        }

        public void LoadDataAsync()
        {
            // Loaded is reset even when a load is already running. In that case no second run
            // starts, and the running one's completion raises DataLoaded.
            this.Loaded = false;
            if (!this.loader.IsBusy)
            {
                this.LoaderReady = false;
                this.loader.RunWorkerAsync();
            }
        }

        public ReviewItem SelectedReviewItem
        {
            get { return this.selectedReviewItem; }
            set
            {
                this.selectedReviewItem = value;
                NotifyPropertyChanged("SelectedReviewItem");
                // The edit copy is made from the new selection, and a null selection gives
                // CloneForEdit's blank new item. PicturesLoaded is true only for an item with at
                // least one picture.
                this.EditReviewItem.ReviewItem = this.CloneForEdit(this.selectedReviewItem);
                if (!Equals(value, null))
                {
                    this.PicturesLoaded = value.Pictures.Count > 0;
                }
                else
                {
                    this.PicturesLoaded = false;
                }
            }
        }

        public bool PicturesLoaded
        {
            get { return this.picturesLoaded; }
            set
            {
                this.picturesLoaded = value;
                NotifyPropertyChanged("PicturesLoaded");
            }
        }

        public Review SelectedReview
        {
            get { return this.selectedReview; }
            set 
            {
                this.selectedReview = value;
                this.NotifyPropertyChanged("SelectedReview"); 
            }
        }

        public ReviewItemCollection Items { get; set; }

        public bool IsDataLoaded { get; private set; }

        public Collections Collection 
        {
            get { return this.collection; }
            set
            {
                this.collection = value;
                this.NotifyPropertyChanged("Collection");
            }
        }

        public ObservableCollection<string> SelectionList
        {
            get { return this.selectionList; }
            set
            {
                this.selectionList = value;
            }
        }

        public EditReviewItem EditReviewItem
        {
            get { return this.editReviewItem; }
            set 
            {
                this.editReviewItem = value; 
                this.NotifyPropertyChanged("EditReviewItem"); 
            }
        }

        public ObservableCollection<string> DateFormats
        {
            get { return this.dateFormats; }
            set { this.dateFormats = value; }
        }

        public bool Loaded
        {
            get { return this.loaded; }
            set 
            {
                this.loaded = value;
                this.NotifyPropertyChanged("Loaded"); 
            }
        }

        public Picture SelectedPicture
        {
            get { return this.selectedPicture; }
            set 
            { 
                this.selectedPicture = value;
                this.NotifyPropertyChanged("SelectedPicture"); 
            }
        }

        public bool LoaderReady
        {
            get { return this.loaderReady; }
            set 
            {
                this.loaderReady = value;
                this.NotifyPropertyChanged("LoaderReady"); 
            }
        }

        public bool AddReview
        {
            get { return this.addReview; }
            set 
            {
                this.addReview = value;
                this.NotifyPropertyChanged("AddReview"); 
            }
        }

        public void LoadData()
        {
            // A fresh collection is built on the worker thread rather than clearing the existing
            // one. Items raises no change notification, so views see the new collection only when
            // they read Items again.
            this.Items = new ReviewItemCollection();
            var list = ReviewItemCollection.Read(this.Collection).OrderBy(item => item.Name);
            
            foreach (var item in list)
            {
                this.Items.Add(item);
            }

            this.IsDataLoaded = true;
        }

        public void Save()
        {
            // The file name comes from formatting the Resources.CollectionFile pattern with the
            // current Collection value. Collection must therefore still name the loaded collection
            // when saving.
            this.Items.Save(string.Format(Resources.CollectionFile, this.Collection));
        }

        /// <summary>
        /// Shallow copy of every public writable property: reference-typed values such as the
        /// Pictures collection end up shared between the copy and the original. A null source
        /// yields default(T) for value types, or a new T() with its default property values.
        /// </summary>
        public T CloneForEdit<T>(T old) where T : new()
        {
            var result = default(T) != null ? default(T) : new T();
            
            if (!Equals(old, null))
            {
                var getProps = typeof(T).GetProperties();

                foreach (var prop in getProps)
                {
                    if (prop.CanWrite)
                    {
                        prop.SetValue(result, prop.GetValue(old, null), null);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Writes edited values back into the original instance, so other holders of it, such as
        /// Items, see the changes. Nothing happens if either argument is null. The copy is shallow,
        /// like CloneForEdit's.
        /// </summary>
        public void SaveEdit<T>(T old, T edit) where T : new()
        {
            if (!Equals(old, null) && !Equals(edit, null))
            {
                var writeProps = typeof(T).GetProperties();

                foreach (var prop in writeProps)
                {
                    if (prop.CanWrite)
                    {
                        prop.SetValue(old, prop.GetValue(edit, null), null);
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            // Copying the handler to a local keeps the null check and the call on the same
            // delegate if a subscriber is removed in between.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
