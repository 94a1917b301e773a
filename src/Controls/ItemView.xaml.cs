/*
 * A user control that shows an item's fields and switches them between read-only and editable
 * through the bool IsEditable dependency property. The CLR setter applies the edit state itself,
 * and the property-changed callback applies it again. Values set by bindings or styles bypass the
 * setter and reach the controls only through that callback. The category and subcategory pickers
 * fill their lists from the app view model and, inside a phone frame, open the shared selection
 * page.
 */
using PRIVATO.Connoisseur.Controls.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PRIVATO.Connoisseur.Controls
{
    public partial class ItemView : UserControl
    {
        /// <summary>
        /// Defaults to false, so a new view starts with every field locked.
        /// </summary>
        public static DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable",
                typeof(bool), typeof(ItemView), new PropertyMetadata(false, new PropertyChangedCallback(IsEditableChanged)));

        public ItemView() : base() { InitializeComponent(); }

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); EditMode(this, value); }
        }

        private static void IsEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditMode(d as ItemView, (bool)e.NewValue);
        }

        /// <summary>
        /// Text fields get the inverted flag through IsReadOnly, while the two pickers take it
        /// directly through IsEditable. A null view, from a callback on a non-ItemView object, is
        /// ignored.
        /// </summary>
        private static void EditMode(ItemView itemView, bool value)
        {
            if (!Equals(itemView, null))
            {
                itemView.Name.IsReadOnly = !value;
                itemView.Origin.IsReadOnly = !value;
                itemView.Category.IsEditable = value;
                itemView.SubCategory.IsEditable = value;
                itemView.Manufacturer.IsReadOnly = !value;
                itemView.Note.IsReadOnly = !value;
                itemView.InStock.IsReadOnly = !value;
            }
        }

        /// <summary>
        /// Runs after every key release, so IntMaskedInput sees the text including the key just
        /// typed.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            global::Connoisseur.App.IntMaskedInput((TextBox)sender);
        }

        /// <summary>
        /// The list is first assigned to the control. It is then handed to App.SelectionList, and
        /// the control's Name is put into the query string so the selection page can tell which
        /// control opened it.
        /// </summary>
        private void Category_DropDown(object sender, System.EventArgs e)
        {
            Category.Items = global::Connoisseur.App.ViewModel.Items.Categories;
            if (Application.Current.RootVisual is Microsoft.Phone.Controls.PhoneApplicationFrame)
            {
                global::Connoisseur.App.SelectionList = global::Connoisseur.App.ViewModel.Items.Categories;
                (Application.Current.RootVisual as Microsoft.Phone.Controls.PhoneApplicationFrame).Navigate(new System.Uri(string.Format("/SelectionPage.xaml?{0}={1}", SelectionPage.QueryString, Category.Name), System.UriKind.Relative));
            }
        }

        private void SubCategory_DropDown(object sender, System.EventArgs e)
        {
            SubCategory.Items = global::Connoisseur.App.ViewModel.Items.Subcategories;
            if (Application.Current.RootVisual is Microsoft.Phone.Controls.PhoneApplicationFrame)
            {
                global::Connoisseur.App.SelectionList = global::Connoisseur.App.ViewModel.Items.Subcategories;
                (Application.Current.RootVisual as Microsoft.Phone.Controls.PhoneApplicationFrame).Navigate(new System.Uri(string.Format("/SelectionPage.xaml?{0}={1}", SelectionPage.QueryString, SubCategory.Name), System.UriKind.Relative));
            }
        }

        /// <summary>
        /// Only Enter is acted on; other keys fall through to normal text entry.
        /// </summary>
        private void Next_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is Control)
            {
                if (e.Key.Equals(Key.Enter))
                {
                    (sender as Control).SelectNextControl();
                }
            }
        }

        private void InStock_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                // Only an exact "0" is selected, so typing replaces the default zero; any other
                // value keeps the caret where the tap put it.
                if ((sender as TextBox).Text.Equals("0")) (sender as TextBox).SelectAll();
            }
        }
    }
}
