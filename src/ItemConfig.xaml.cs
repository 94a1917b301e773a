/*
 * A settings page that picks which item property each configurable field of the selected
 * collection binds to. On ChangeBindings it fills App.SelectionList with the common item names
 * plus the collection's extension names and opens SelectionPage, passing the requesting field in
 * the query string. SelectionPage answers through the static App.ListSelectionChanged event, which
 * this page maps to a binding path with GetBindingName and stores on
 * App.ViewModel.SelectedItemSetting. OK adds the setting to App.Settings, and leaving by Back
 * unsubscribes from the static event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using PRIVATO.Connoisseur.Data;
using System.Collections.ObjectModel;
using System.Windows.Media;
using PRIVATO.Connoisseur.Controls.Views;
using PRIVATO.Connoisseur.ViewModels;
using Connoisseur;

namespace PRIVATO.Connoisseur
{
    public partial class ItemConfig : PhoneApplicationPage
    {
        /// <summary>
        /// Extension property names per collection; GetBindingName prefixes a match with the
        /// extension type name, so "Vol" on Beer becomes "BeerExtension.Vol".
        /// </summary>
        public List<string> BeerBindings = new List<string>() { "TopFermented","Vol"};
        public List<string> CigarBindings = new List<string>() { "Length", "Wrapper","Binder","Filler","RingGauge","SmokingTime","Format" };
        public List<string> WhiskyBindings = new List<string>() { "BottlingDate", "Vol", "Age" };
        public List<string> WineBindings = new List<string>() {"Vintage","Color","Vol"};

        /// <summary>
        /// Properties of the item itself; they are listed first in the selection list and returned
        /// without a prefix.
        /// </summary>
        public List<string> ItemBindings = new List<string>() { "Id", "Name", "Origin", "Category", "Subcategory", "Manufacturer", "InStock", "Note" };

        public ItemConfig()
        {
            InitializeComponent();

            try
            {
                itemSettingsView.ChangeBindings += new EventHandler<StringValueEventArg>(itemSettingsView_ChangeBindings);
                App.ListSelectionChanged += new EventHandler<StringValueEventArg>(App_ListSelectionChanged);
            }
            catch (Exception ex)
            {
                // The exception text is discarded, so the page still loads and sets its title when
                // a subscription fails.
                ex.ToString();
            }
            PageTitle.Text = App.ViewModel.SelectedItemSetting.ItemName + " config";
        
        }

        void itemSettingsView_ChangeBindings(object sender, StringValueEventArg e)
        {
            // A new collection each time, so names from an earlier call do not pile up.
            App.SelectionList = new ObservableCollection<string>();
            foreach (string item in this.ItemBindings )
            {
                App.SelectionList.Add(item);
            }

            {
                List<string> source = new List<string>();

                // An unmatched collection leaves source empty, and only the common names are
                // offered.
                switch(App.ViewModel.SelectedItemSetting.ItemName)
                {
                    case Collections.Beer:
                        source = BeerBindings;
                        break;
                    case Collections.Cigar:
                        source = CigarBindings;
                        break;
                    case Collections.Wine:
                        source = WineBindings;
                        break;
                    case Collections.Whisky:
                        source = WhiskyBindings;
                        break;
    
                }

                foreach (string item in source)
                {
                    App.SelectionList.Add(item);
                }

                // For a source named "Category" this navigates to
                // "/SelectionPage.xaml?OriginalSource=Category"; SelectionPage echoes that name
                // back with the answer.
                NavigationService.Navigate(new Uri(String.Format("/SelectionPage.xaml?{0}={1}", SelectionPage.QueryString, e.OriginalSourceName), UriKind.Relative));
            }
        }

        /// <summary>
        /// Going back closes the page, and a closed page takes no more answers of the selection
        /// page: the edit page's pickers send the same source names.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (e.NavigationMode.Equals(NavigationMode.Back))
            {
                App.ListSelectionChanged -= new EventHandler<StringValueEventArg>(App_ListSelectionChanged);
            }
            base.OnNavigatedFrom(e);
        }

        private void AppBar_Close(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        private void AppBar_OK(object sender, EventArgs e)
        {
            // The membership test uses the item name while the setting object itself is what gets
            // added.
            if (!App.Settings.ItemSettings.Contains(App.ViewModel.SelectedItemSetting.ItemName))
            {
                App.Settings.ItemSettings.Add(App.ViewModel.SelectedItemSetting);    
            }
            
            NavigationService.GoBack();
        }

        void App_ListSelectionChanged(object sender, StringValueEventArg e)
        {
            // Answers for any field other than the one in ChangeBindingFor are ignored. The source
            // is matched as "SubCategory", but its default binding is "Subcategory".
            if (e.OriginalSourceName.Equals(App.ViewModel.ChangeBindingFor))    
            {
                if (e.OriginalSourceName.Equals("Category"))
                {
                    App.ViewModel.SelectedItemSetting.CategoryBinding = GetBindingName(e.Value, "Category");
                    return;
                }

                if (e.OriginalSourceName.Equals("SubCategory"))
                {
                    App.ViewModel.SelectedItemSetting.SubCategoryBinding = GetBindingName(e.Value, "Subcategory");
                    return;
                }

                if (e.OriginalSourceName.Equals("InStock"))
                {
                    App.ViewModel.SelectedItemSetting.InStockBinding = GetBindingName(e.Value, "InStock");
                    return;
                }
            }
        }

        /// <summary>
        /// Example: for a Wine setting, "Name" returns "Name", "Vintage" returns
        /// "WineExtension.Vintage", and "Age" matches no list, so a message box is shown and
        /// defaultval is returned.
        /// </summary>
        private string GetBindingName(string name, string defaultval)
        {
            if(ItemBindings.Contains(name))
            {
                return name;
            }
            else
            switch (App.ViewModel.SelectedItemSetting.ItemName)
            {
                case Collections.Beer:
                    if (BeerBindings.Contains(name))
                    {
                        return "BeerExtension." + name;
                    }                    
                    break;
                case Collections.Cigar:
                    if (CigarBindings.Contains(name))
                    {
                        return "CigarExtension." + name;
                    }                    
                    break;
                case Collections.Wine:
                    if (WineBindings.Contains(name))
                    {
                        return "WineExtension." + name;
                    }                    
                        break;
                case Collections.Whisky:
                    if (WhiskyBindings.Contains(name))
                    {
                        return "WhiskyExtension." + name;
                    }
                    break;
 
            }

            // Reached when the name is in neither list or the collection has no case above.
            MessageBox.Show("Binding not found. It will be reset to default!");
            return defaultval;
        }
    }
}
