/*
 * Start page that lists collection buttons and hides the ones the settings mark as hidden. Tapping
 * a button shows a busy state, sets the shared view model's Collection and starts an asynchronous
 * load. The view model's DataLoaded event then navigates to the collection page. Returning here
 * clears the busy state and resets Collection to None.
 */
namespace Connoisseur
{
    using System;
    using System.Windows;
    using System.Windows.Navigation;
    using PRIVATO.Connoisseur.Data;
    using Microsoft.Phone.Controls;

    using PRIVATO.Connoisseur.Controls;
    using PRIVATO.Connoisseur.ViewModels;

    public partial class MainPage : PhoneApplicationPage
    {
        // Konstruktor
        public MainPage()
        {
            this.InitializeComponent();
            // Subscribed once per page instance, so every completed load of App.ViewModel triggers
            // the navigation to the collection page, whatever started the load.
            App.ViewModel.DataLoaded += this.ViewModel_DataLoaded;
        }

        private void ApplicationBarIconButton_Config(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/MainPageConfig.xaml", UriKind.Relative));
        }

        private void Tabbed(object sender, EventArgs e)
        {
            var tab = sender as MyButton;
            if (!Equals(tab, null))
            {
                this.listBox.Opacity = 0.3;
                this.progressBar.IsIndeterminate = true;
                this.progressText.Visibility = Visibility.Visible;
                this.progressBar.Visibility = Visibility.Visible;
                // Collection must be set before the load starts because the background load reads
                // it. The button's Name is parsed case-insensitively and must match a Collections
                // member, or Enum.Parse throws.
                App.ViewModel.Collection = (Collections)Enum.Parse(typeof(Collections), tab.Name, true);
                App.ViewModel.LoadDataAsync();
            }
        }

        private void ViewModel_DataLoaded(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/CollectionPage.xaml", UriKind.Relative));
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            this.progressBar.IsIndeterminate = false;
            this.listBox.Opacity = 1.0;
            this.progressText.Visibility = Visibility.Collapsed;
            this.progressBar.Visibility = Visibility.Collapsed;
            
            // Each item's visibility comes from the setting keyed by the button's Text. Casting
            // the Hidden flag to an int maps true to 1 (Collapsed) and false to 0 (Visible). Items
            // without a setting keep their current visibility.
            foreach (var listBoxItem in this.listBox.Items)
            {
                var tab = (listBoxItem as System.Windows.Controls.ListBoxItem).Content as MyButton;
                
                if (!Equals(tab, null))
                {
                    var setting = App.Settings.ItemSettings.Get(tab.Text);
                    if (!Equals(setting, null))
                    {
                        (listBoxItem as System.Windows.Controls.ListBoxItem).Visibility = (Visibility)Convert.ToInt32(setting.Hidden);
                    }
                }
            }
            
            // Clears the selection so no collection counts as chosen until another button is
            // tapped.
            App.ViewModel.Collection = Collections.None;
            base.OnNavigatedTo(e);
        }

        private void Coaster_ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Coaster.xaml", UriKind.Relative));
        }
    }
}
