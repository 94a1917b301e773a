/*
 * A page for editing one review of the item selected in the app's view model. Saving first pushes
 * the focused control's pending edit into its binding. It then adds the review to the item only
 * when the view model marks it as new, persists, clears that flag and goes back. Cancel only
 * clears the flag and returns. The menu item deletes the review after confirmation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Connoisseur;
using PRIVATO.Connoisseur.Controls.Controls;
using PRIVATO.Connoisseur.Controls.Views;
using Microsoft.Phone.Controls;

namespace PRIVATO.Connoisseur
{
    public partial class ReviewPage : PhoneApplicationPage
    {
        public ReviewPage()
        {
            InitializeComponent();
        }

        private void appBar_Save(object sender, EventArgs e)
        {
            // Must run before Save: pressing the app bar button may leave the focused control's
            // value unwritten to its source, and that edit would then not be stored.
            CheckFocus();

            if (App.ViewModel.AddReview)
                App.ViewModel.SelectedReviewItem.Reviews.Add(App.ViewModel.SelectedReview);

            App.ViewModel.Save();
            // Cleared after saving so a later save does not add the same review a second time.
            App.ViewModel.AddReview = false;
            NavigationService.GoBack();
        }

        private void appBar_Cancel(object sender, EventArgs e)
        {
            App.ViewModel.AddReview = false;
            NavigationService.GoBack();
        }

        private void ApplicationBarMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog shows the review's date as its message. Only OK removes the review, saves
            // and leaves the page.
            if (MessageBox.Show(App.ViewModel.SelectedReview.DateString, "Delete review?", MessageBoxButton.OKCancel).Equals(MessageBoxResult.OK))
            {
                App.ViewModel.SelectedReviewItem.Reviews.Remove(App.ViewModel.SelectedReview);
                App.ViewModel.Save();
                NavigationService.GoBack();
            }
        }

        private void CheckFocus()
        {
            // Ugly workaround for updating TextBinding after appbar_save

            System.Windows.Data.BindingExpression be = null;

            // Tries the focused element as a text box, then a MyComboBox, then a check box, taking
            // the binding of Text or IsChecked. Any other focused control, or none, leaves nothing
            // to update.
            TextBox tb = FocusManager.GetFocusedElement() as TextBox;
            if (!object.Equals(tb, null))
                be = tb.GetBindingExpression(TextBox.TextProperty);
            else
            {
                MyComboBox cb = FocusManager.GetFocusedElement() as MyComboBox;
                if (!object.Equals(cb, null))
                    be = cb.GetBindingExpression(MyComboBox.TextProperty);
                else
                {
                    CheckBox check = FocusManager.GetFocusedElement() as CheckBox;
                    if (!object.Equals(check, null))
                        be = check.GetBindingExpression(CheckBox.IsCheckedProperty);
                }
            }

            if (!object.Equals(be, null))
                be.UpdateSource();
        }
    }
}
