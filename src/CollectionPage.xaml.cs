/*
 * Shows the reviews of the collection chosen in the shared view model, using the collection's name
 * as the title and a matching logo. It opens EditPage.xaml either for a new review or, read-only,
 * for the tapped review. If no collection is chosen, or if setup throws, it navigates straight
 * back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using PRIVATO.Connoisseur;
using Connoisseur;
using PRIVATO.Connoisseur.ViewModels;
using PRIVATO.Connoisseur.Data;
using System.Windows.Navigation;

namespace PRIVATO.Connoisseur
{
    public partial class CollectionPage : PhoneApplicationPage
    {
        public CollectionPage()
        {
            InitializeComponent();
        }


        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            try
            {
                // Collections.None means no collection was chosen to show.
                if (global::Connoisseur.App.ViewModel.Collection.Equals(Collections.None))
                {
                    NavigationService.GoBack();
                    return;
                }

                PageTitle.Text = global::Connoisseur.App.ViewModel.Collection.ToString();
                // The logo path is built from the lowercased enum name plus 2.png, so a value
                // named Abc loads /Connoisseur;component/Images/abc2.png.
                Uri pageLogoUri = new Uri(string.Format(@"/Connoisseur;component/Images/{0}2.png", global::Connoisseur.App.ViewModel.Collection.ToString().ToLower()), UriKind.Relative);
                System.Windows.Media.Imaging.BitmapImage img = new System.Windows.Media.Imaging.BitmapImage(pageLogoUri);
                Logo.Source = img;

                base.OnNavigatedTo(e);
            }
            catch (Exception)
            {
                NavigationService.GoBack();
            }            
        }

        private void ApplicationBarIconButton_Click_add(object sender, EventArgs e)
        {
            global::Connoisseur.App.ViewModel.EditReviewItem.Editable = true;
            global::Connoisseur.App.ViewModel.SelectedReviewItem = null;
            global::Connoisseur.App.ViewModel.EditReviewItem.ReviewItem = new ReviewItem(global::Connoisseur.App.ViewModel.Collection);
            // The format string has no placeholder, so the URI is always /EditPage.xaml; this path
            // differs from a tap only in the view model state set above.
            NavigationService.Navigate(new Uri(string.Format("/EditPage.xaml", listbox.SelectedItem), UriKind.Relative));
        }


        #region Event Handlers...


        private void GestureListener_Tap(object sender, GestureEventArgs e)
        {
            // A tap when no list item is selected does nothing.
            if (!object.Equals(listbox.SelectedItem, null))
            {
                global::Connoisseur.App.ViewModel.EditReviewItem.Editable = false;
                NavigationService.Navigate(new Uri(string.Format("/EditPage.xaml", listbox.SelectedItem), UriKind.Relative));
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
        #endregion
    }
}
