/*
 * The page for viewing and editing one review item held in the shared App.ViewModel. It switches
 * between three application bars as the pivot changes. The constructor hooks static app events and
 * view model notifications, and only back navigation unhooks them. Edit mode is driven by the
 * EditReviewItem.Editable flag: the edit, save and cancel buttons set it, and its PropertyChanged
 * calls EditMode to update the views and buttons. Saving first pushes the focused control's
 * pending value into its binding. It then inserts or replaces EditReviewItem.ReviewItem in
 * ViewModel.Items and persists through ViewModel.Save.
 */
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using PRIVATO.Connoisseur.Data;
using System.Collections.ObjectModel;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System.Windows.Media.Imaging;
using PRIVATO.Connoisseur.ViewModels;
using PRIVATO.Connoisseur.Controls.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace PRIVATO.Connoisseur
{
    public partial class EditPage : PhoneApplicationPage
    {    
        /// <summary>
        /// applicationBar is the main bar with edit, save, cancel, delete and consume.
        /// reviewapplicationBar serves the Reviews pivot item and imageapplicationBar the Images
        /// one, and pcCollection_SelectionChanged swaps between them.
        /// </summary>
        ApplicationBar applicationBar = new ApplicationBar();
        ApplicationBar reviewapplicationBar = new ApplicationBar();
        ApplicationBar imageapplicationBar = new ApplicationBar();
        /// <summary>
        /// Hooked once in the constructor, so the chooser's result reaches the page again when the
        /// app comes back.
        /// </summary>
        PhotoChooserTask photoTask = new PhotoChooserTask { ShowCamera = true };

        public EditPage()
        {
            InitializeComponent();
            // The buttons must exist before the handlers below are hooked, because
            // ViewModel_PropertyChanged and EditMode use them.
            InitAppBar();
            // These are static or app-wide sources that keep the page reachable until
            // OnNavigatedFrom removes the handlers on back navigation.
            global::Connoisseur.App.Deactivated += App_Deactivated;
            global::Connoisseur.App.ListSelectionChanged += App_ListSelectionChanged;
            global::Connoisseur.App.ViewModel.EditReviewItem.PropertyChanged += EditReviewItem_PropertyChanged;
            global::Connoisseur.App.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            photoTask.Completed += photoTask_Completed;
        }

        void App_Deactivated(object sender, EventArgs e)
        {
            // Commits a half-typed value in the focused control before the app is deactivated, so
            // it is not lost.
            CheckFocus();
        }

        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("SelectedReviewItem"))
            {
                // A new, unsaved item has no SelectedReviewItem, so adding images or reviews stays
                // disabled until it is saved.
                imageappbarAdd.IsEnabled = (!object.Equals(global::Connoisseur.App.ViewModel.SelectedReviewItem, null));
                reviewappbarNew.IsEnabled = (!object.Equals(global::Connoisseur.App.ViewModel.SelectedReviewItem, null));
            }
        }
        void EditReviewItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Editable"))
            {
                // Each change of Editable, whether to true or false, refreshes the views and
                // buttons.
                EditMode();
            }
        }

        void App_ListSelectionChanged(object sender, StringValueEventArg e)
        {
            // Routes picks from the drop-downs named "Category" and "SubCategory" into the item
            // being edited. Picks from other sources are ignored here.
            if (e.OriginalSourceName.Equals("Category"))
            {
                global::Connoisseur.App.ViewModel.EditReviewItem.ReviewItem.Category = e.Value;
            }
            if (e.OriginalSourceName.Equals("SubCategory"))
            {
                global::Connoisseur.App.ViewModel.EditReviewItem.ReviewItem.Subcategory = e.Value;
            }
        }

        private void InitAppBar()
        {
            var resource = (Visibility)Resources["PhoneLightThemeVisibility"];
            string theme = string.Empty;
            // In the light theme every icon path gets the "light." prefix, for example
            // "/icons/light.appbar.edit.rest.png". Otherwise the prefix is empty.
            if (resource.Equals(System.Windows.Visibility.Visible))
            {
                theme = "light.";
            }

            appbarEdit = new ApplicationBarIconButton(
                 new Uri(string.Format("/icons/{0}appbar.edit.rest.png", theme), UriKind.Relative));
            appbarEdit.Text = "edit";
            appbarEdit.Click += appbarEdit_Click;
            appbarEdit.IsEnabled = true;
            
            appbarSave = new ApplicationBarIconButton(
                 new Uri(string.Format("/icons/{0}appbar.save.rest.png", theme), UriKind.Relative));
            appbarSave.Text = "save";
            appbarSave.Click += appbarSave_Click;
            // Save and cancel start disabled. EditMode sets all three edit buttons to match the
            // Editable flag once the page is shown.
            appbarSave.IsEnabled = false;

            appbarCancel = new ApplicationBarIconButton(
                 new Uri(string.Format("/icons/{0}appbar.close.rest.png", theme), UriKind.Relative));
            appbarCancel.Text = "cancel";
            appbarCancel.Click += appbarCancel_Click;
            appbarCancel.IsEnabled = false;

            imageappbarAdd = new ApplicationBarIconButton(
                 new Uri(string.Format("/icons/{0}appbar.add.rest.png", theme), UriKind.Relative));
            imageappbarAdd.Text = "add";
            imageappbarAdd.Click += imageappbarAdd_Click;
            imageappbarAdd.IsEnabled = (!object.Equals(global::Connoisseur.App.ViewModel.SelectedReviewItem, null));

            appmenuDelete = new ApplicationBarMenuItem("delete item");
            appmenuDelete.Click += appmenuDelete_Click;

            appmenuConsume = new ApplicationBarMenuItem("consume one");
            appmenuConsume.Click += appmenuConsume_Click;

            imageapplicationBar.Buttons.Add(imageappbarAdd);
            applicationBar.Buttons.Add(appbarEdit);
            applicationBar.Buttons.Add(appbarSave);
            applicationBar.Buttons.Add(appbarCancel);
            applicationBar.MenuItems.Add(appmenuDelete);
            applicationBar.MenuItems.Add(appmenuConsume);
            // The main bar is shown first. pcCollection_SelectionChanged replaces it when the
            // Reviews or Images pivot item is selected.
            ApplicationBar = applicationBar;

            reviewappbarNew = new ApplicationBarIconButton(
                 new Uri(string.Format("/icons/{0}appbar.add.rest.png", theme), UriKind.Relative));
            reviewappbarNew.Text = "new";
            reviewappbarNew.Click += reviewappbarNew_Click;
            reviewappbarNew.IsEnabled = (!object.Equals(global::Connoisseur.App.ViewModel.SelectedReviewItem, null));            
            reviewapplicationBar.Buttons.Add(reviewappbarNew);
        }

        void appmenuConsume_Click(object sender, EventArgs e)
        {
            // Nothing happens when no item is selected or its stock is already 0.
            if (!object.Equals(global::Connoisseur.App.ViewModel.SelectedReviewItem, null) && global::Connoisseur.App.ViewModel.SelectedReviewItem.InStock > 0)
            {
                // Decrements both the selected item and the edited item, then saves. For example,
                // a stock of 3 becomes 2.
                global::Connoisseur.App.ViewModel.SelectedReviewItem.InStock-= 1;
                global::Connoisseur.App.ViewModel.EditReviewItem.ReviewItem.InStock-=1;
                global::Connoisseur.App.ViewModel.Save();
            }
        }

        void imageappbarAdd_Click(object sender, EventArgs e)
        {
            // The chosen photo comes back through photoTask_Completed, which was hooked in the
            // constructor.
            photoTask.Show();
        }
        void photoTask_Completed(object sender, PhotoResult e)
        {
            // A cancelled or failed chooser adds nothing.
            if (e.TaskResult.Equals(TaskResult.OK))
            {
                var bitmap = new BitmapImage();
                bitmap.SetSource(e.ChosenPhoto);

                // The picture is saved locally from the decoded bitmap, and the photo stream is
                // closed only after that. The Picture is then added to the selected item and
                // saved. This relies on SelectedReviewItem being set, which the add button's
                // enabled state ensures.
                Picture image = new Picture(ImagePage.SaveImageLocal(bitmap));
                e.ChosenPhoto.Close();
                global::Connoisseur.App.ViewModel.SelectedReviewItem.Pictures.Add(image);
                global::Connoisseur.App.ViewModel.Save();
            }
        }

        void reviewappbarNew_Click(object sender, EventArgs e)
        {
            // The AddReview flag and an empty Review tell ReviewPage to create a review rather
            // than open an existing one.
            global::Connoisseur.App.ViewModel.AddReview = true;
            global::Connoisseur.App.ViewModel.SelectedReview = new Review();
            NavigationService.Navigate(new Uri("/ReviewPage.xaml", UriKind.Relative));
        }

        private void EditMode()
        {
            // All five item views follow the same flag. The edit button is always the opposite of
            // save and cancel, so only one of edit or save/cancel can be used at a time.
            Beer.IsEditable = global::Connoisseur.App.ViewModel.EditReviewItem.Editable;
            Wine.IsEditable = global::Connoisseur.App.ViewModel.EditReviewItem.Editable;
            Whisky.IsEditable = global::Connoisseur.App.ViewModel.EditReviewItem.Editable;
            Cigar.IsEditable = global::Connoisseur.App.ViewModel.EditReviewItem.Editable;
            itemView.IsEditable = global::Connoisseur.App.ViewModel.EditReviewItem.Editable;

            appbarSave.IsEnabled = global::Connoisseur.App.ViewModel.EditReviewItem.Editable;
            appbarCancel.IsEnabled = global::Connoisseur.App.ViewModel.EditReviewItem.Editable;
            appbarEdit.IsEnabled = (!global::Connoisseur.App.ViewModel.EditReviewItem.Editable);
        }

        void appbarEdit_Click(object sender, EventArgs e)
        {
            global::Connoisseur.App.ViewModel.EditReviewItem.Editable = true;
        }

        /// <summary>
        /// A TwoWay TextBox binding normally updates its source only when focus is lost, and
        /// tapping an application bar button does not move focus. This method finds the focused
        /// TextBox, MyComboBox or CheckBox, in that order, and pushes its current value to the
        /// source. If any other element has focus, nothing is pushed.
        /// </summary>
        private void CheckFocus()
        {
            BindingExpression expression = null;
            TextBox tb = FocusManager.GetFocusedElement() as TextBox;
            if (!object.Equals(tb, null))
            {
                expression = tb.GetBindingExpression(TextBox.TextProperty);
            }
            else
            {
                MyComboBox cb = FocusManager.GetFocusedElement() as MyComboBox;
                if (!object.Equals(cb, null))
                {
                    expression = cb.GetBindingExpression(MyComboBox.TextProperty);
                }
                else
                {
                    CheckBox c = FocusManager.GetFocusedElement() as CheckBox;
                    if (!object.Equals(c, null))
                    {
                        expression = c.GetBindingExpression(CheckBox.IsCheckedProperty);
                    }
                }
            }

            if (!object.Equals(expression, null))
            {
                expression.UpdateSource();
            }
        }

        void appbarSave_Click(object sender, EventArgs e)
        {
            // The focused value must be committed before EditReviewItem.ReviewItem is stored, or
            // the last edit would be missing.
            CheckFocus();
            if (object.Equals(global::Connoisseur.App.ViewModel.SelectedReviewItem, null))
            {
                // A new item is appended and becomes the selection, which is why the review and
                // image buttons are re-enabled below.
                global::Connoisseur.App.ViewModel.Items.Add(global::Connoisseur.App.ViewModel.EditReviewItem.ReviewItem);
                global::Connoisseur.App.ViewModel.SelectedReviewItem = global::Connoisseur.App.ViewModel.EditReviewItem.ReviewItem;
            }
            else
            {
                try
                {
                    // The chained assignment replaces the old item in Items at its index, then
                    // selects the edited item. If the old item is no longer in Items, IndexOf
                    // gives -1, and the indexer throws. In that case the exception is swallowed,
                    // Items and the selection stay as they were, and the save below still runs.
                    global::Connoisseur.App.ViewModel.SelectedReviewItem = global::Connoisseur.App.ViewModel.Items[global::Connoisseur.App.ViewModel.Items.IndexOf(global::Connoisseur.App.ViewModel.SelectedReviewItem)] = global::Connoisseur.App.ViewModel.EditReviewItem.ReviewItem;
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }

            reviewappbarNew.IsEnabled = (!object.Equals(global::Connoisseur.App.ViewModel.SelectedReviewItem, null));
            imageappbarAdd.IsEnabled = (!object.Equals(global::Connoisseur.App.ViewModel.SelectedReviewItem, null));
            global::Connoisseur.App.ViewModel.Save();
            // Clearing Editable triggers EditMode through PropertyChanged. Focus() then moves
            // focus to the page itself.
            global::Connoisseur.App.ViewModel.EditReviewItem.Editable = false;
            Focus();
        }

        void appbarCancel_Click(object sender, EventArgs e)
        {
            // Cancelling an item that was never saved leaves the page. For a saved item, cancel
            // only leaves edit mode.
            if (object.Equals(global::Connoisseur.App.ViewModel.SelectedReviewItem, null))
            {
                NavigationService.GoBack();
                return;
            }

            global::Connoisseur.App.ViewModel.EditReviewItem.Editable = false;            
            Focus();
        }

        private void pcCollection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Reviews and Images pivot items get their own bars. Any other pivot item gets the
            // main bar, which is reassigned only if it is not already shown.
            if(pcCollection.SelectedItem.Equals(Reviews))
            {
                ApplicationBar = reviewapplicationBar;
                return;
            }
            if (pcCollection.SelectedItem.Equals(Images))
            {
                ApplicationBar = imageapplicationBar;
                return;
            }

            if (!ApplicationBar.Equals(applicationBar))
            {
                ApplicationBar = applicationBar;
            }
        }

        void appmenuDelete_Click(object sender, EventArgs e)
        {
            ReviewItem item = global::Connoisseur.App.ViewModel.SelectedReviewItem;
            // Asks for confirmation, showing the item's name. Only OK removes the item, saves the
            // list and returns to the previous page.
            if (!object.Equals(item, null) && MessageBox.Show(item.Name, "Delete item?", MessageBoxButton.OKCancel).Equals(MessageBoxResult.OK))
            {
                global::Connoisseur.App.ViewModel.Items.Remove(global::Connoisseur.App.ViewModel.SelectedReviewItem);
                global::Connoisseur.App.ViewModel.Save();
                NavigationService.GoBack();
            }
        }

        private ApplicationBarIconButton appbarEdit;
        private ApplicationBarIconButton reviewappbarNew;
        private ApplicationBarIconButton appbarSave;
        private ApplicationBarIconButton appbarCancel;
        private ApplicationBarMenuItem appmenuDelete;
        private ApplicationBarMenuItem appmenuConsume;
        private ApplicationBarIconButton imageappbarAdd;

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            try
            {
                // The "no image" placeholder and its text show only when the selected item has no
                // pictures.
                if (!object.Equals(global::Connoisseur.App.ViewModel.SelectedReviewItem, null))
                {
                    var img = (global::Connoisseur.App.ViewModel.SelectedReviewItem.Pictures.Count > 0);
                    ImageList.NoImage.Visibility = (img) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    ImageList.NoImgText.Visibility = (img) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                }

                // Reveals the view for the current collection. For Other, the Addon pivot item is
                // removed. Any exception in this method sends the user back.
                switch (global::Connoisseur.App.ViewModel.Collection)
                {
                    case Collections.Whisky:
                        Whisky.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case Collections.Beer:
                        Beer.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case Collections.Cigar:
                        Cigar.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case Collections.Other:
                        pcCollection.Items.Remove(Addon); // dropping add'l tasting notes
                        break;
                    case Collections.Wine:
                        Wine.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
                                
                EditMode();
            }
            catch (Exception)
            {
                NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Going back closes the page, and a closed page and its cigar view leave the static App
        /// events and the shared view model.
        /// </summary>
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Forward navigation, for example to ReviewPage or ImagePage, keeps this page on the
            // back stack. Its handlers must stay hooked so it keeps reacting when the user
            // returns.
            if (e.NavigationMode.Equals(System.Windows.Navigation.NavigationMode.Back))
            {
                global::Connoisseur.App.Deactivated -= App_Deactivated;
                global::Connoisseur.App.ListSelectionChanged -= App_ListSelectionChanged;
                global::Connoisseur.App.ViewModel.EditReviewItem.PropertyChanged -= EditReviewItem_PropertyChanged;
                global::Connoisseur.App.ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                Cigar.LeaveAppEvents();
            }
            base.OnNavigatedFrom(e);
        }

        #region Extra Buttons
        // Item Details
        void GestureListener_Tap(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            // Opens the tapped review. Reviews can only exist for an item that has been saved.
            if (!object.Equals(global::Connoisseur.App.ViewModel.SelectedReviewItem, null))
            {
                var review = reviewList.SelectedItem as Review;
                if (!object.Equals(review, null))
                {
                    global::Connoisseur.App.ViewModel.SelectedReview = review;
                    NavigationService.Navigate(new Uri("/ReviewPage.xaml", UriKind.Relative));
                }
            }
            else
            {
                MessageBox.Show("To add reviews save the new item first.");
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // A new item opens with the cursor in its Name field.
            if (object.Equals(global::Connoisseur.App.ViewModel.SelectedReviewItem, null))
            {
                itemView.Name.Focus();
            }
        }
        #endregion

        #region Image List
        private void Image_Tap(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            if (!object.Equals(global::Connoisseur.App.ViewModel.SelectedReviewItem, null))
            {
                Image image = e.OriginalSource as Image;
                if (!object.Equals(image, null))
                {
                    // The image's Tag holds its Picture, and its position in the item's Pictures
                    // list is passed along. For example, tapping the third picture gives imgIdx=2.
                    // A tap that does not land on an Image opens ImagePage without an index.
                    NavigationService.Navigate(new Uri(string.Format("/ImagePage.xaml?imgIdx={0}",
                        global::Connoisseur.App.ViewModel.SelectedReviewItem.Pictures.IndexOf((image.Tag as Picture)).ToString()), UriKind.Relative));
                }
                else
                {
                    NavigationService.Navigate(new Uri("/ImagePage.xaml", UriKind.Relative));
                }
            }
            else
            {
                MessageBox.Show("To add images save the new item first.");
            }
        }
        #endregion
    }
}
