/*
 * Shows and edits beer-specific fields. The IsEditable dependency property switches Vol between
 * read-only and writable and enables or disables TopFermented. Key handlers help with numeric
 * entry and move focus on Enter, and the explicit IExtensionView.DataContext forwards to the
 * control's own DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

using PRIVATO.Connoisseur.Data;

namespace PRIVATO.Connoisseur.Controls.Views
{
    public partial class BeerView : UserControl, IExtensionView
    {
        public static DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool), typeof(BeerView), new PropertyMetadata(false, IsEditableChanged));
        public bool IsEditable
        {
            get
            {
                return (bool)GetValue(IsEditableProperty);
            }
            set
            {
                SetValue(IsEditableProperty, value);
                // Both the CLR setter and the change callback call EditMode, so controls follow
                // the value whether it is set in code or by a binding; when a changed value is set
                // in code, EditMode runs twice with the same result.
                EditMode(this, value);
            }
        }

        private static void IsEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditMode(d as BeerView, (bool)e.NewValue);
        }

        private static void EditMode(BeerView itemView, bool value)
        {
            // d as BeerView yields null for any other type, and the guard skips it.
            if (!Equals(itemView, null))
            {
                itemView.Vol.IsReadOnly = !value;
                itemView.TopFermented.IsEnabled = value;
            }
        }
        
        public BeerView()
        {
            this.InitializeComponent();
        }

        private void Vol_KeyUp(object sender, KeyEventArgs e)
        {
            global::Connoisseur.App.DecMaskedInput(sender as TextBox);            
        }

        private void Next_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the next control instead of being typed into the field.
            if (sender is Control && e.Key.Equals(Key.Enter))
            {
                (sender as Control).SelectNextControl();
            }
        }

        private void Vol_GotFocus(object sender, RoutedEventArgs e)
        {
            // A lone 0 is selected on focus so the first keystroke replaces it instead of being
            // appended.
            if (sender is TextBox && (sender as TextBox).Text.Equals("0"))
            {
                (sender as TextBox).SelectAll();
            }
        }

        #region IExtensionView Members

        object IExtensionView.DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }

        #endregion
    }
}
