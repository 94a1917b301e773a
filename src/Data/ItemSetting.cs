/*
 * Per-item-type settings, a lookup collection of them, and the root Settings object that is loaded
 * from and saved to the app config file as XML. Each ItemSetting maps the logical Category,
 * Subcategory and InStock fields to the binding path used for that item type. GetBindingFor
 * resolves those paths and falls back to the logical name. Settings also converts lengths between
 * centimetres and the configured unit, rounding to two decimals.
 */
using PRIVATO.Connoisseur.ViewModels;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;

namespace PRIVATO.Connoisseur.Data
{
    #region Setting for Itemtypes
    /// <summary>
    /// Each setter raises PropertyChanged only when the value really changes. String setters
    /// compare by value, because string != is value inequality.
    /// </summary>
    public class ItemSetting : INotifyPropertyChanged
    {
        private Collections ItemNameField;
        private bool HiddenField;
        private string CategoryBindingField;
        private string SubCategoryBindingField;
        private string InStockBindingField;

        public Collections ItemName
        {
            get
            {
                return this.ItemNameField;
            }
            set
            {
                if ((value != this.ItemNameField))
                {
                    this.ItemNameField = value;
                    this.NotifyPropertyChanged("ItemName");
                }
            }
        }
        public bool Hidden
        {
            get
            {
                return this.HiddenField;
            }
            set
            {
                if ((value != this.HiddenField))
                {
                    this.HiddenField = value;
                    this.NotifyPropertyChanged("Hidden");
                }
            }
        }
        public string CategoryBinding
        {
            get
            {
                return this.CategoryBindingField;
            }
            set
            {
                if ((value != this.CategoryBindingField))
                {
                    this.CategoryBindingField = value;
                    this.NotifyPropertyChanged("CategoryBinding");
                }
            }
        }
        public string SubCategoryBinding
        {
            get
            {
                return this.SubCategoryBindingField;
            }
            set
            {
                if ((value != this.SubCategoryBindingField))
                {
                    this.SubCategoryBindingField = value;
                    this.NotifyPropertyChanged("SubCategoryBinding");
                }
            }
        }
        public string InStockBinding
        {
            get
            {
                return this.InStockBindingField;
            }
            set
            {
                if ((value != this.InStockBindingField))
                {
                    this.InStockBindingField = value;
                    this.NotifyPropertyChanged("InStockBinding");
                }
            }
        }

        /// <summary>
        /// Leaves all three bindings null, which GetBindingFor treats like an empty string by
        /// falling back to the field name.
        /// </summary>
        public ItemSetting() { }

        /// <summary>
        /// The default bindings equal the logical field names, so until they are edited
        /// GetBindingFor returns the same value it would fall back to.
        /// </summary>
        public ItemSetting(Collections name)
            : this()
        {
            ItemName = name;
            SubCategoryBinding = "Subcategory";
            CategoryBinding = "Category";
            InStockBinding = "InStock";
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string name)
        {
            if (!object.Equals(this.PropertyChanged, null)) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }

    public class ItemSettings : ObservableCollection<ItemSetting>
    {
        public bool Contains(Collections name)
        {
            // If an item type appears more than once, Contains still reports true, and Get returns
            // the first match.
            return (from item in this where item.ItemName.Equals(name) select item).Count() > 0;
        }

        public ItemSetting Get(Collections name)
        {
            return (from item in this where item.ItemName.Equals(name) select item).FirstOrDefault();
        }

        public bool Contains(string name)
        {
            // Compares the enum's text ignoring case in the current culture, so a name that
            // differs only in case still matches. A null name matches nothing.
            return (from item in this where item.ItemName.ToString().Equals(name, System.StringComparison.CurrentCultureIgnoreCase) select item).Count() > 0;
        }

        public ItemSetting Get(string name)
        {
            return (from item in this where item.ItemName.ToString().Equals(name, System.StringComparison.CurrentCultureIgnoreCase) select item).FirstOrDefault();
        }
    }
    #endregion

    #region Settings
    public class Settings : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises only when the whole collection is replaced; additions and removals inside it come
        /// through the ObservableCollection's own notifications.
        /// </summary>
        public ItemSettings ItemSettings
        {
            get
            {
                return ItemSettingsField;
            }
            set
            {
                if ((value != this.ItemSettingsField))
                {
                    ItemSettingsField = value;
                    this.NotifyPropertyChanged("ItemSettings");
                }
            }
        }

        /// <summary>
        /// Example: with CategoryBinding "Kind", "Category" resolves to "Kind". If CategoryBinding
        /// is empty, or no setting exists for the collection, the result is "Category". Any other
        /// key, such as "Note" or the differently cased "category", is returned unchanged, because
        /// the switch is case-sensitive.
        /// </summary>
        public string GetBindingFor(Collections collection, string field)
        {
            var item = ItemSettings.Get(collection);
            if (!Equals(item, null))
            {
                switch (field)
                {
                    case "Category":
                        if (!string.IsNullOrEmpty(item.CategoryBinding)) return item.CategoryBinding;
                        break;
                    case "Subcategory":
                        if (!string.IsNullOrEmpty(item.SubCategoryBinding)) return item.SubCategoryBinding;
                        break;
                    case "InStock":
                        if (!string.IsNullOrEmpty(item.InStockBinding)) return item.InStockBinding;
                        break;
                }
            }
            return field;
        }

        /// <summary>
        /// Plain property with no change notification, so bindings do not see a replaced list.
        /// </summary>
        public List<Drink> Coaster
        {
            get
            {
                return coaster;
            }
            set
            {
                coaster = value;
            }
        }

        public string DateTimeFormat
        {
            get
            {
                return dateTimeFormat;
            }
            set
            {
                dateTimeFormat = value;
            }
        }

        public LengthUnits Units { get { return units; } set { units = value; } }

        /// <summary>
        /// Converts a stored centimetre value for display. For example, 12.7 cm × 0.393707 =
        /// 5.0000789, which rounds to 5.00 in. In any other unit the value passes through
        /// unchanged.
        /// </summary>
        public decimal CmToUnit(decimal unit)
        {
            if (Units.Equals(LengthUnits.inch))
            {
                // Math.Round on decimal uses banker's rounding by default, so an exact midpoint
                // goes to the even hundredth.
                return System.Math.Round(InchUnits * unit, 2);
            }
            else
            {
                return unit;
            }
        }

        /// <summary>
        /// The inverse of CmToUnit: 5 in / 0.393707 ≈ 12.69979, which rounds to 12.70 cm. Both
        /// directions round, so a round trip can drift in the second decimal.
        /// </summary>
        public decimal UnitToCm(decimal unit)
        {
            if (Units.Equals(LengthUnits.inch))
            {
                return System.Math.Round(unit / InchUnits, 2);
            }
            else
            {
                return unit;
            }
        }

        /// <summary>
        /// Inches per centimetre; CmToUnit multiplies by it and UnitToCm divides by it.
        /// </summary>
        public static readonly decimal InchUnits = 0.393707M;// per Centimeter

        private List<Drink> coaster = new List<Drink>();
        /// <summary>
        /// Day.month.year with a 24-hour time, used until the config supplies another format.
        /// </summary>
        private string dateTimeFormat = "dd.MM.yyyy HH:mm";
        /// <summary>
        /// Not initialised, so it starts at the default LengthUnits value until a config read sets
        /// it.
        /// </summary>
        private LengthUnits units;

        /// <summary>
        /// Created up front, so GetBindingFor works on a fresh Settings that has not been read from
        /// the file.
        /// </summary>
        private ItemSettings ItemSettingsField = new ItemSettings();

        /// <summary>
        /// Read and Save use the same Resources.AppConfigFile path, so a saved object is the one
        /// returned by the next Read.
        /// </summary>
        public static Settings Read()
        {
            return XML.Read<Settings>(Resources.AppConfigFile);
        }

        public void Save()
        {
            XML.Save(Resources.AppConfigFile, this);
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string name)
        {
            if (!object.Equals(this.PropertyChanged, null)) PropertyChanged(this, new PropertyChangedEventArgs(name));
        } 
        #endregion
    } 
    #endregion
}
