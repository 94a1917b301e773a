/*
 * Settings page where the user picks a length unit and a date/time format, and opens settings for
 * each collection. The list contents are filled once in the constructor, and OnNavigatedTo
 * reselects the current settings each time the page is shown. OK validates the format, stores both
 * choices, navigates back and saves the settings. Cancel calls App.ResetSettings and goes back.
 * Tapping a MyButton turns its Name into a Collections value, places that collection's ItemSetting
 * in the view model and opens ItemConfig.xaml.
 */
using System;
using System.Reflection;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Connoisseur;
using PRIVATO.Connoisseur.ViewModels;
using PRIVATO.Connoisseur.Data;
using Microsoft.Phone.Tasks;
using System.Windows.Navigation;
using PRIVATO.Connoisseur.Controls;

namespace PRIVATO.Connoisseur
{
    public partial class MainPageConfig : PhoneApplicationPage
    {
        // Constructor
        public MainPageConfig()
        {
            InitializeComponent();

            #region Load LengthUnits
            Unit.tbTitle.Text = "Units";
            // Reflection yields the enum's fields, and IsLiteral keeps only its named constants.
            // The unit list therefore shows cm and inch in declaration order.
            foreach (var item in typeof(LengthUnits).GetFields())
            {
                if (item.IsLiteral)
                {
                    Unit.ListBox.Items.Add(item.Name);
                }
            }
            #endregion

            #region Load date/time formats
            DateTimeFormat.tbTitle.Text = "Date/time format";
            DateTimeFormat.ListBox.Items.Add("dd.MM.yyyy HH:mm");
            DateTimeFormat.ListBox.Items.Add("MM.dd.yyyy HH:mm");
            DateTimeFormat.ListBox.Items.Add("yyyy.MM.dd HH:mm");
            DateTimeFormat.ListBox.Items.Add("dd.MM.yyyy");
            DateTimeFormat.ListBox.Items.Add("MM.dd.yyyy");
            DateTimeFormat.ListBox.Items.Add("yyyy.MM.dd");
            #endregion
        }

        #region method
        /// <summary>
        /// Formats the current time with the selected pattern as a trial run. Any exception,
        /// including one from having no selection, shows a message and returns false.
        /// </summary>
        private bool CheckDateTimeFormat()
        {
            bool ret = true;
            try
            {
                DateTime.Now.ToString(DateTimeFormat.ListBox.SelectedItem.ToString());
            }
            catch (Exception)
            {
                MessageBox.Show(string.Format("Date/time format: {0} is not valid.", DateTimeFormat.ListBox.SelectedItem));
                ret = false;
            }

            return ret;
        }
        #endregion

        #region IconButton

        private void ApplicationBarIconButton_Ok(object sender, EventArgs e)
        {
            if (CheckDateTimeFormat())
            {
                App.Settings.DateTimeFormat = DateTimeFormat.ListBox.SelectedItem.ToString();

                try
                {
                    // Parses without regard to case. If parsing fails, for example because no unit
                    // is selected, the unit falls back to cm.
                    App.Settings.Units = (LengthUnits)Enum.Parse(typeof(LengthUnits), Unit.ListBox.SelectedItem.ToString(), true);
                }
                catch (Exception error)
                {
                    error.ToString();
                    App.Settings.Units = LengthUnits.cm;
                }

                NavigationService.GoBack();
                App.Settings.Save();
            }
        }

        private void ApplicationBarIconButton_Cancel(object sender, EventArgs e)
        {
            App.ResetSettings();
            NavigationService.GoBack();
        }

        #endregion

        private void Tabbed(object sender, EventArgs e)
        {
            var view = sender as MyButton;
            if (view == null)
            {
                return;
            }

            // The button's Name must match a Collections member, ignoring case; a button named
            // whisky maps to Whisky, and any other name makes Enum.Parse throw.
            Collections collection = (Collections)Enum.Parse(typeof(Collections), view.Name, true);

            ItemSetting setting = App.Settings.ItemSettings.Get(collection);
            // With no stored setting for the collection, a new one is created; this method does
            // not add it to ItemSettings.
            if (setting == null)
            {
                setting = new ItemSetting(collection);
            }

            App.ViewModel.SelectedItemSetting = setting;

            NavigationService.Navigate(new Uri("/ItemConfig.xaml", UriKind.Relative));
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Selects by string value, matching the strings added in the constructor, with the
            // unit compared by its enum name.
            DateTimeFormat.ListBox.SelectedItem = App.Settings.DateTimeFormat;
            Unit.ListBox.SelectedItem = App.Settings.Units.ToString();
            base.OnNavigatedTo(e);
        }

        private void GestureListener_Tap(object sender, GestureEventArgs e)
        {
            // Opens a fixed web address in the phone's browser.
            WebBrowserTask wbt = new WebBrowserTask();
            wbt.URL = "http://blog.example/";
            wbt.Show();
        }
    }
}
