/*
 * Page for browsing, adding and deleting the pictures of the view model's selected review item.
 * idx holds the position of the shown picture in that item's Pictures list. Flick gestures move
 * idx, and ShowIdx wraps it and pushes the matching picture into SelectedPicture, which the page's
 * image follows. New photos come from a photo chooser with the camera enabled and are re-encoded
 * as JPEG files in isolated storage, then appended to the list. Deleting removes both the stored
 * file and the list entry, and the view model is saved after each change.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PRIVATO.Connoisseur.ViewModels;
using PRIVATO.Connoisseur.Data;
using Connoisseur;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Controls;
using Microsoft.Phone.Tasks;

namespace PRIVATO.Connoisseur
{
    public partial class ImagePage : PhoneApplicationPage
    {
        /// <summary>
        /// Position in SelectedReviewItem.Pictures. It may step one past either end before ShowIdx
        /// wraps it, and -1 makes delete do nothing.
        /// </summary>
        int idx;
        ApplicationBarIconButton addButton;
        ApplicationBarMenuItem deleteMenu;
        /// <summary>
        /// Hooked once in the constructor, so the chooser's result reaches the page again when the
        /// app comes back.
        /// </summary>
        PhotoChooserTask photoTask = new PhotoChooserTask();
        
        public ImagePage()
        {
            InitializeComponent();

            // Reads the theme resource to pick icons; under the light theme the add icon path
            // becomes /icons/light.appbar.add.rest.png.
            var ist = (Visibility)Resources["PhoneLightThemeVisibility"];

            var theme = string.Empty;
            if (ist.Equals(Visibility.Visible))
            { theme = "light."; }


            ApplicationBar = new ApplicationBar();

            addButton = new ApplicationBarIconButton(new Uri(string.Format("/icons/{0}appbar.add.rest.png", theme), UriKind.Relative));
            addButton.Text = "add";
            // Adding and deleting both need a selected review item, so both start disabled without
            // one.
            addButton.IsEnabled = !object.Equals(App.ViewModel.SelectedReviewItem, null);
            addButton.Click += new EventHandler(Add_Click);

            deleteMenu = new ApplicationBarMenuItem("delete");
            deleteMenu.IsEnabled = !object.Equals(App.ViewModel.SelectedReviewItem, null);
            deleteMenu.Click += new EventHandler(deleteMenu_Click);

            this.ApplicationBar.Buttons.Add(addButton);
            this.ApplicationBar.MenuItems.Add(deleteMenu);

            photoTask.ShowCamera = true;
            photoTask.Completed += new EventHandler<PhotoResult>(photoTask_Completed);
        }

        private void deleteMenu_Click(object sender, EventArgs e)
        {
            // With no picture shown (idx -1) there is nothing to delete.
            if (idx >= 0 && System.Windows.MessageBox.Show("Delete image", "Delete image?", MessageBoxButton.OKCancel).Equals( MessageBoxResult.OK))
	    {
		// The stored file is found through SelectedPicture, while the list entry is removed by
		// idx.
		if (! object.Equals(App.ViewModel.SelectedPicture, null) && App.Store.FileExists(App.ViewModel.SelectedPicture.Filename))
                {
                    App.Store.DeleteFile(App.ViewModel.SelectedPicture.Filename);
                }

		// Keeps RemoveAt from throwing when idx is past the end of the list.
		if(App.ViewModel.SelectedReviewItem.Pictures.Count > idx    )
		{
               	    App.ViewModel.SelectedReviewItem.Pictures.RemoveAt(idx);
               	    App.ViewModel.Save();
            	}

            	// After a removal idx can equal the count. For example, deleting the last of three
            	// pictures at idx 2 leaves count 2, and ShowIdx wraps idx to 0, showing the first
            	// picture.
            	ShowIdx();
	    }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Delete stays disabled unless the selected item turns out to have pictures.
            deleteMenu.IsEnabled = false;

            if (!object.Equals(App.ViewModel.SelectedReviewItem, null))
            {
                // IndexOf gives -1 when SelectedPicture is null or not in the list, and the delete
                // handler then does nothing.
                idx = App.ViewModel.SelectedReviewItem.Pictures.IndexOf(App.ViewModel.SelectedPicture);
                var exists = (App.ViewModel.SelectedReviewItem.Pictures.Count > 0);
                NoImage.Visibility = (exists == false ? Visibility.Visible : Visibility.Collapsed);
                NoImgText.Visibility = (exists == false ? Visibility.Visible : Visibility.Collapsed);
                deleteMenu.IsEnabled = exists;
            }
        }

        /// <summary>
        /// A flick with negative velocity, leftward or upward, advances. Any other flick, including
        /// zero velocity, goes back.
        /// </summary>
        private void GestureListener_Flick(object sender, FlickGestureEventArgs e)
        {
            if (e.Direction.Equals(System.Windows.Controls.Orientation.Horizontal))
            {
                if (e.HorizontalVelocity < 0)
                { idx++; }
                else
                { idx--; }
            }
            else
            {
                if (e.VerticalVelocity < 0)
                { idx++; }
                else
                { idx--; }
            }

            ShowIdx();
        }

        private void ShowIdx()
        {

            // Wraps both ways. With 3 pictures, idx 3 becomes 0 and idx -1 becomes 2.
            if (App.ViewModel.SelectedReviewItem.Pictures.Count <= idx)
            { idx = 0; }

            if (idx < 0)
            { idx = App.ViewModel.SelectedReviewItem.Pictures.Count - 1; }

            if (App.ViewModel.SelectedReviewItem.Pictures.Count > 0)
            {
                App.ViewModel.SelectedPicture = App.ViewModel.SelectedReviewItem.Pictures[idx];
            }
            else
            {
                App.ViewModel.SelectedPicture = null;
                this.deleteMenu.IsEnabled = false;

            }

            NoImage.Visibility = (App.ViewModel.SelectedReviewItem.Pictures.Count > 0) ? Visibility.Collapsed : Visibility.Visible;
            // The placeholder text follows the placeholder image's visibility.
            NoImgText.Visibility = NoImage.Visibility;
        }

        private void Add_Click(object sender, EventArgs e)
        {
            photoTask.Show();
        }

        private void photoTask_Completed(object sender, PhotoResult e)
        {
            if (e.TaskResult.Equals(TaskResult.OK))
            {
                BitmapImage bitmap = new BitmapImage();
                // The photo is re-encoded into isolated storage; the Image shows it through its
                // binding to SelectedPicture.
                bitmap.SetSource(e.ChosenPhoto);
                // The Picture keeps this isolated-storage path, not the chooser's stream.
                var filepath = SaveImageLocal(bitmap);
                e.ChosenPhoto.Close();
                var pic = new Picture(filepath);
                // The new photo becomes the selected picture and is appended last, then the whole
                // view model is persisted.
                App.ViewModel.SelectedPicture = pic;
                App.ViewModel.SelectedReviewItem.Pictures.Add(pic);
                App.ViewModel.Save();
            }
        }

        /// <summary>
        /// Writes the bitmap as a JPEG at its own pixel size and quality 80, under PICTUREROOT with
        /// a fresh GUID file name. It returns that relative path.
        /// </summary>
        public static string SaveImageLocal(BitmapImage image)
        {           
            // Makes sure the picture folder exists before the file is created in it.
            App.Store.CreateDirectory(App.PICTUREROOT);
            WriteableBitmap wb = new WriteableBitmap(image);
            
            var path = Path.Combine(App.PICTUREROOT,string.Format( "{0}.jpg", Guid.NewGuid()));            
            using (IsolatedStorageFileStream stream = App.Store.CreateFile(path))
            {
                if (!object.Equals(stream, null))
                {
                    wb.SaveJpeg(stream, wb.PixelWidth, wb.PixelHeight, 0, 80);
                }
            }

            return path;
        }
    }
}
