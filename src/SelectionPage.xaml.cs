/*
 * A page that shows App.SelectionList in a list box, filters it by prefix, and sends the chosen
 * string back through App.OnListSelectionChanged with the requesting source name from the query
 * string, then goes back. A list tap sends the selected item. Enter in the filter box or a tap on
 * OK sends the typed filter text, so a value outside the list can be returned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Collections.ObjectModel;
using PRIVATO.Connoisseur.Data;
using System.Collections.Generic;
using PRIVATO.Connoisseur.Controls.Views;
using System.Linq;
using System.Windows.Input;
using PRIVATO.Connoisseur.ViewModels;
using Connoisseur;

namespace PRIVATO.Connoisseur
{
    public partial class SelectionPage : PhoneApplicationPage
    {
        public const string QueryString = "OriginalSource";

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // When the key is missing, TryGetValue sets originalSourceName to null, and answers
            // then match no source.
            NavigationContext.QueryString.TryGetValue(QueryString, out originalSourceName);
            base.OnNavigatedTo(e);
            // Read again on each arrival, so the page shows the list the caller built just before
            // navigating.
            List = App.SelectionList;            
            listbox.DataContext = List;
        }
      
        private string  originalSourceName = string.Empty;      

        public static DependencyProperty listProperty = DependencyProperty.Register(
            "list", typeof(ObservableCollection<string>), typeof(SelectionPage),
            new PropertyMetadata(new ObservableCollection<string>(), listChanged)
            );


        public ObservableCollection<string> List
        {
            get
            {
                return (ObservableCollection<string>)GetValue(listProperty);
            }
            set
            {
                SetValue(listProperty, value);
            }
        }

        /// <summary>
        /// Keeps the list box showing whichever collection List holds after it is replaced.
        /// </summary>
        private static void listChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SelectionPage).listbox.DataContext = (d as SelectionPage).List;

        }


        public SelectionPage()
        {
            InitializeComponent();
            List = App.SelectionList;          
            listbox.DataContext = List;            
        }

        private void Filter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Case-insensitive prefix match; an empty filter matches everything, and "vo" keeps
            // "Vol". The query is evaluated lazily whenever the list box enumerates it.
            var q = from item in List where item.StartsWith(Filter.Text, System.StringComparison.CurrentCultureIgnoreCase) select item;
            listbox.DataContext = q;
        }

        private void listbox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged also fires when the selection becomes empty, and that case must not
            // send an answer.
            if (!object.Equals(listbox.SelectedItem, null))
            {
                App.OnListSelectionChanged(this,listbox.SelectedItem.ToString(), originalSourceName);    
                NavigationService.GoBack();
            }
        }

        private void Filter_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Enter))
            {
                App.OnListSelectionChanged(this, Filter.Text, originalSourceName);    
                NavigationService.GoBack();
            }
        }

        private void GestureListener_Tap(object sender, GestureEventArgs e)
        {
            // Only taps on the OK check mark or its border count; other taps on the page are
            // ignored.
            if (e.OriginalSource.Equals(OKCheck) || e.OriginalSource.Equals(OKBorder))
            {
                App.OnListSelectionChanged(this, Filter.Text, originalSourceName);    
                NavigationService.GoBack();
            }
        }
    }
}
