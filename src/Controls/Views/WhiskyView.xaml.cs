/*
 * Whisky detail view whose Age, BottlingDate and Vol text boxes switch between read-only and
 * editable through the IsEditable dependency property. Key handlers pass input to the app's
 * masked-input helpers and move focus on Enter.
 */
namespace PRIVATO.Connoisseur.Controls.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using global::Connoisseur;

    public partial class WhiskyView : UserControl, IExtensionView
    {
        /// <summary>
        /// The change callback is what reacts when IsEditable is set by a binding or style, since
        /// those call SetValue directly and skip the CLR setter below. The default of false keeps
        /// the fields read-only.
        /// </summary>
        public static DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(WhiskyView), new PropertyMetadata(false, IsEditableChanged));

        public bool IsEditable
        {
            get { return (bool)this.GetValue(IsEditableProperty); }
            set
            {
                this.SetValue(IsEditableProperty, value);
                EditMode(this, value);
            }
        }

        object IExtensionView.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        private static void IsEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditMode(d as WhiskyView, (bool)e.NewValue);
        }

        /// <summary>
        /// Receives null when the callback's sender is not a WhiskyView, in which case nothing
        /// changes.
        /// </summary>
        private static void EditMode(WhiskyView itemView, bool value)
        {
            if (!Equals(itemView, null))
            {
                itemView.Age.IsReadOnly = !value;
                itemView.BottlingDate.IsReadOnly = !value;
                itemView.Vol.IsReadOnly = !value;
            }
        }

        public WhiskyView()
        {
            this.InitializeComponent();
        }

        private void Age_KeyUp(object sender, KeyEventArgs e)
        {
            App.IntMaskedInput(sender as TextBox);
        }

        private void Vol_KeyUp(object sender, KeyEventArgs e)
        {
            App.DecMaskedInput(sender as TextBox);
        }

        /// <summary>
        /// Enter moves focus to the next control instead of being handled by the text box.
        /// </summary>
        private void Next_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is Control && e.Key.Equals(Key.Enter))
            {
                (sender as Control).SelectNextControl();
            }
        }

        /// <summary>
        /// Selecting a lone "0" lets the first typed digit replace the zero rather than be appended
        /// to it.
        /// </summary>
        private void IntTxtSelection(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox && (sender as TextBox).Text.Equals("0"))
            {
                (sender as TextBox).SelectAll();
            }
        }
    }
}
