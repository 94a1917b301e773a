/*
 * A cigar detail view whose IsEditable dependency property locks or unlocks its fields in the same
 * way as ItemView. Formats come from a fixed local list shown on the shared selection page.
 * Wrappers are picked on a separate page. Results return through two static App events that the
 * constructor subscribes to. Because those static events keep a reference to the view, the host
 * must call LeaveAppEvents when it is finished with the view.
 */
using PRIVATO.Connoisseur.Controls.Controls;
using PRIVATO.Connoisseur.Data;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PRIVATO.Connoisseur.Controls.Views
{
    public partial class CigarView : UserControl, IExtensionView
    {
        public static DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable",
                typeof(bool), typeof(CigarView), new PropertyMetadata(false, new PropertyChangedCallback(IsEditableChanged)));

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); EditMode(this, value); }
        }

        private static void IsEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditMode(d as CigarView, (bool)e.NewValue);
        }

        /// <summary>
        /// Format and Wrapper are pickers toggled through IsEditable, and the rest are text boxes
        /// toggled through the inverted IsReadOnly.
        /// </summary>
        private static void EditMode(CigarView itemView, bool value)
        {
            if (!Equals(itemView, null))
            {
                itemView.Format.IsEditable = value;
                itemView.Length.IsReadOnly = !value;
                itemView.RingGauge.IsReadOnly = !value;
                itemView.Filler.IsReadOnly = !value;
                itemView.Wrapper.IsEditable = value;
                itemView.Binder.IsReadOnly = !value;
                itemView.SmokingTime.IsReadOnly = !value;
            }
        }

        /// <summary>
        /// The labels can only be set after InitializeComponent has created tbRingGauge and
        /// tbLength. They show the configured length unit, so a change to Settings.Units appears
        /// only in views built afterwards.
        /// </summary>
        public CigarView() : base()
        {
            this.formats = new System.Collections.ObjectModel.ObservableCollection<string>()
            {
                "Robusto",
                "Small Panatela",
                "Petit Corona",
                "Carlota",
                "Corona",
                "Corona Gorda",
                "Panatela",
                "Toro",
                "Corona Grande",
                "Lonsdale",
                "Churchill",
                "Double Corona",
                "Presidente",
                "Gran Corona",
                "Double Toro/Gordo"
            };
            InitializeComponent();
            tbRingGauge.Text = string.Format("Ring gauge ({0})", global::Connoisseur.App.Settings.Units);
            tbLength.Text = string.Format("Length ({0})", global::Connoisseur.App.Settings.Units);
            try
            {
                // These are static events, so each subscription keeps this view reachable until
                // LeaveAppEvents removes it.
                global::Connoisseur.App.WrapperSelected += new System.EventHandler<StringValueEventArg>(App_WrapperSelected);
                global::Connoisseur.App.ListSelectionChanged += new System.EventHandler<StringValueEventArg>(App_ListSelectionChanged);
            }
            catch (System.Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Leaves the static App events once the page that holds this view is closed.
        /// </summary>
        public void LeaveAppEvents()
        {
            // Removing a freshly built delegate works because delegates compare equal by target
            // and method.
            global::Connoisseur.App.WrapperSelected -= new System.EventHandler<StringValueEventArg>(App_WrapperSelected);
            global::Connoisseur.App.ListSelectionChanged -= new System.EventHandler<StringValueEventArg>(App_ListSelectionChanged);
        }

        private void App_ListSelectionChanged(object sender, StringValueEventArg e)
        {
            // ListSelectionChanged is shared by every list on the selection page, so only results
            // tagged with Format's name, as sent by Format_DropDown, are applied.
            if (e.OriginalSourceName.Equals(Format.Name)) Format.Text = e.Value;
        }

        private void App_WrapperSelected(object sender, StringValueEventArg e)
        {
            // Applied without a source check, because only Wrapper_DropDown opens the wrapper
            // page.
            this.Wrapper.Text = e.Value;
        }

        private void Dec_KeyUp(object sender, KeyEventArgs e)
        {
            // Runs after the key is released, so DecMaskedInput sees the text including the new
            // character.
            global::Connoisseur.App.DecMaskedInput(sender as TextBox);
        }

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

        private void Wrapper_DropDown(object sender, System.EventArgs e)
        {
            if (Application.Current.RootVisual is Microsoft.Phone.Controls.PhoneApplicationFrame)
            {
                (Application.Current.RootVisual as Microsoft.Phone.Controls.PhoneApplicationFrame).Navigate(new System.Uri(@"/Connoisseur;component/Wrapper.xaml", System.UriKind.Relative));
            }
        }

        private void Format_DropDown(object sender, System.EventArgs e)
        {
            if (Application.Current.RootVisual is Microsoft.Phone.Controls.PhoneApplicationFrame)
            {
                // Passes the view's own format list, not view model data, and puts Format.Name in
                // the query string for matching in App_ListSelectionChanged.
                global::Connoisseur.App.SelectionList = this.formats;
                (Application.Current.RootVisual as Microsoft.Phone.Controls.PhoneApplicationFrame).Navigate(new System.Uri(string.Format("/SelectionPage.xaml?{0}={1}", SelectionPage.QueryString, Format.Name), System.UriKind.Relative));
            }
        }

        private void IntTxtSelection(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                // Selects only an exact "0", so typing replaces the default value.
                if ((sender as TextBox).Text.Equals("0")) (sender as TextBox).SelectAll();
            }
        }

        /// <summary>
        /// Built once per view in the constructor and shared with the selection page by reference.
        /// </summary>
        ObservableCollection<string> formats;

        /// <summary>
        /// The explicit interface implementation forwards to the control's own DataContext, so
        /// setting it through IExtensionView also rebinds the XAML.
        /// </summary>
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
    }
}
