/*
 * A user control that shows a wine item's extension fields Vol, Vintage and Color, and lets a host
 * switch them between read-only and editable through the IsEditable dependency property. Both the
 * CLR setter and the property's change callback funnel into EditMode, which flips the three text
 * boxes. Key handlers mask numeric input through App helpers and move focus on Enter, and the
 * explicit IExtensionView.DataContext passes straight through to the control's own DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using Connoisseur;

namespace PRIVATO.Connoisseur.Controls.Views
{
    public partial class WineView : UserControl, IExtensionView
    {
        /// <summary>
        /// Default is false and the callback only runs on a change, so the text boxes keep their
        /// XAML read-only state until the value first changes.
        /// </summary>
        public static DependencyProperty IsEditableProperty = DependencyProperty.Register(
                   "IsEditable", typeof(bool), typeof(WineView),
                   new PropertyMetadata(false, IsEditableChanged)
                   );


        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set
            {
                SetValue(IsEditableProperty, value);
                // Bindings and styles write through SetValue and skip this setter, so the change
                // callback is what covers them.
                EditMode(this, value);
            }
        }

        private static void IsEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditMode(d as WineView, (bool)e.NewValue);
        }

        private static void EditMode(WineView itemView, bool value)
        {
            // The cast in IsEditableChanged yields null for any other type, and this check then
            // does nothing.
            if (!object.Equals(itemView, null))
            {                
                itemView.Vol.IsReadOnly = !value;
                itemView.Vintage.IsReadOnly = !value;
                itemView.Color.IsReadOnly = !value;
            }
        }

        public WineView()
        {
            InitializeComponent();
        }               

        private void Vintage_KeyUp(object sender, KeyEventArgs e)
        {
            // Runs on KeyUp, so the text already holds the typed character; Vintage gets the
            // integer mask, Vol the decimal one.
            App.IntMaskedInput(sender as TextBox);
        }

        private void Vol_KeyUp(object sender, KeyEventArgs e)
        {
            App.DecMaskedInput(sender as TextBox);
        }

        private void Next_KeyDown(object sender, KeyEventArgs e)
        {
            if(sender is Control && e.Key.Equals(Key.Enter))
            {
                (sender as Control).SelectNextControl();
            }
        }

        private void IntTxtSelection(object sender, RoutedEventArgs e)
        {
            // A lone "0" is selected so the next keystroke replaces it instead of appending to it.
            if (sender is TextBox && (sender as TextBox).Text.Equals("0"))
                (sender as TextBox).SelectAll();
        }

        object IExtensionView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
