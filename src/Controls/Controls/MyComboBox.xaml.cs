/*
 * A text box with a drop-down image, used as a combo box whose Text dependency property and inner
 * TextBox stay in sync in both directions. Tapping the control raises DropDown. Picks from a list
 * elsewhere arrive through the static App.ListSelectionChanged event and are applied only when the
 * event's source name matches this control's Name. IsEditable switches the box between read-only
 * and editable and shows the drop-down image only while editing.
 */
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows;
using System;
using System.Collections.ObjectModel;

namespace PRIVATO.Connoisseur.Controls.Controls
{
    public partial class MyComboBox : UserControl
    {
        public MyComboBox()
        {
            InitializeComponent();
            try
            {
                // The subscription is to a static event, so the app holds a reference to every
                // MyComboBox created. If subscribing throws, the control still works but gets no
                // list picks.
                global::Connoisseur.App.ListSelectionChanged += App_ListSelectionChanged;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        void App_ListSelectionChanged(object sender, Data.StringValueEventArg e)
        {
            // The Name match is how several combo boxes on one page tell which one a list pick
            // belongs to.
            if (e.OriginalSourceName.Equals(Name))
            {
                Text = e.Value;
            }
        }

        public bool IsEditable
        {
            get
            {
                return (!TextBox.IsReadOnly);
            }
            set
            {
                TextBox.IsReadOnly = (!value);
                // Visibility.Visible is 0 and Collapsed is 1. IsEditable true gives !value false,
                // so 0 and Visible. IsEditable false gives 1, so Collapsed.
                DropDownImage.Visibility = (Visibility)Convert.ToInt32((!value));
            }
        }

        void GestureListener_Tap(object sender, GestureEventArgs e)
        {
            OnDropDown();
        }

        #region events and handlers
        public event EventHandler DropDown;
        public void OnDropDown()
        {
            if (!object.Equals(DropDown, null))
                DropDown(this, EventArgs.Empty);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This does not loop back and forth with TextChange, because setting a dependency
            // property to the value it already holds raises no change callback.
            Text = TextBox.Text;
        }
        #endregion

        #region Text
        /// <summary>
        /// TextProperty
        /// </summary>
        public static DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string),
            typeof(MyComboBox), new PropertyMetadata(string.Empty, TextChange));

        /// <summary>
        /// Text
        /// </summary>
        [System.ComponentModel.Category("Text Category")]
        [System.ComponentModel.Description("Text")]
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Pushes every new Text value, whether from a binding, code or a list pick, into the
        /// visible TextBox.
        /// </summary>
        private static void TextChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MyComboBox).TextBox.Text = (string)e.NewValue;
        }
        #endregion  

        #region Items
        /// <summary>
        /// ItemsProperty 
        /// </summary>
        public static DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(ObservableCollection<string>), typeof(MyComboBox), new PropertyMetadata(new ObservableCollection<string>()));

        /// <summary>
        /// Items
        /// </summary>
        [System.ComponentModel.Category("Text Category")]
        [System.ComponentModel.Description("Items")]
        public ObservableCollection<string> Items
        {
            // The default in the metadata is one collection instance, shared by every MyComboBox
            // that never sets its own Items.
            get { return (ObservableCollection<string>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }
        #endregion      
    }
}
