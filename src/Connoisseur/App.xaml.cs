using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using PRIVATO.Connoisseur;
using PRIVATO.Connoisseur.ViewModels;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PRIVATO.Connoisseur.Data;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Connoisseur
{
	public partial class App : Application
	{
        public const string PICTUREROOT = "Pictures";

        /// <summary>
        /// Stays null until Launching or Activated calls ResetSettings.
        /// </summary>
        private static Settings settings = null;
        private static ObservableCollection<string> selectionList = new ObservableCollection<string>();
        private static IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
        /// <summary>
        /// intRegex matches any non-digit. decRegex matches anything except digits, comma and
        /// period.
        /// </summary>
        private static Regex intRegex = new Regex(@"\D");
        private static Regex decRegex = new Regex(@"[^\d,.]");


        public static ReviewsViewModel ViewModel
        {
            // Return the page's data context
            get
            {
                // Null if the resource is missing or is not a ReviewsViewModel.
                return Application.Current.Resources["ReviewsViewModelDataSource"] as ReviewsViewModel;
            }
        }

        /// <summary>
        /// Null or empty gives 0. Any other text goes to Convert.ToInt32, which throws on
        /// non-numeric text or values beyond the int range.
        /// </summary>
        public static int ToInt(string str)
        {
            if (string.IsNullOrEmpty(str))
                return 0;
            else
                return Convert.ToInt32(str);
        }

        /// <summary>
        /// Same rules as ToInt, for decimal. Convert.ToDecimal parses with the current culture.
        /// </summary>
        public static decimal ToDecimal(string str)
        {
            if (string.IsNullOrEmpty(str))
                return 0M;
            else
                return Convert.ToDecimal(str);
        }

        /// <summary>
        /// Strips disallowed characters and puts the caret back at its old index. For example,
        /// "12a,5" becomes "12,5". Separators are not counted, so "1.2.3" stays as it is.
        /// </summary>
        public static void DecMaskedInput(TextBox textBox)
        {
            if (!object.Equals(textBox, null))
            {
                int selectionStart = textBox.SelectionStart;
                textBox.Text = decRegex.Replace(textBox.Text, string.Empty);
                textBox.SelectionStart = selectionStart;
            }
        }

        /// <summary>
        /// For example, "4a2" becomes "42".
        /// </summary>
        public static void IntMaskedInput(TextBox textBox)
        {
            if (!object.Equals(textBox, null))
            {
                int selectionStart = textBox.SelectionStart;
                textBox.Text = intRegex.Replace(textBox.Text, string.Empty);
                textBox.SelectionStart = selectionStart;
            }
        }


        #region Events...
        /// <summary>
        /// These helpers raise the static events only when a handler is attached.
        /// </summary>
        public static void OnWrapperSelected(object sender, string value)
        {
            if (!object.Equals(WrapperSelected, null))
                WrapperSelected(sender, new StringValueEventArg(value, string.Empty));
        }
        public static void OnLoopSelectionChanged(object sender, int value)
        {
            if (!object.Equals(LoopSelectionChanged, null))
                LoopSelectionChanged(sender, new IntValueEventArg(value));
        }

        public static void OnListSelectionChanged(object sender, string value, string originalSourceName)
        {
            if (!object.Equals(ListSelectionChanged, null))
                ListSelectionChanged(sender, new StringValueEventArg(value, originalSourceName));
        }

        public static event EventHandler<IntValueEventArg> LoopSelectionChanged;
        public static event EventHandler<StringValueEventArg> ListSelectionChanged;
        public static event EventHandler<StringValueEventArg> WrapperSelected;
        public static event EventHandler Deactivated;
        #endregion

        // Applications
        public PhoneApplicationFrame RootFrame { get; private set; }

        // Storage


        public static IsolatedStorageFile Store { get { return store; } }
        public static Settings Settings { get { return settings; } }
        public static ObservableCollection<string> SelectionList { get { return selectionList; } set { selectionList = value; } }

        /// <summary>
        /// Replaces the in-memory settings with a fresh read, so any unsaved changes are dropped.
        /// </summary>
        public static void ResetSettings()
        {
            settings = Settings.Read();

        }

		// Constructor
		public App()
		{
			// Global handler for uncaught exceptions. 
			UnhandledException += Application_UnhandledException;

			// Show graphics profiling information while debugging.
			if (Debugger.IsAttached)
			{
				// Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
			}

			// Standard Silverlight initialization
			InitializeComponent();

			// Phone-specific initialization
			InitializePhoneApplication();
		}

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            Connoisseur.App.ResetSettings();
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Restoring is needed only when the view model has lost its data. Otherwise the state
            // in memory is still current.
            if (!ViewModel.IsDataLoaded)
            {
                // View model data first, then the temp store, whose list, selection and edit copy
                // replace it, so the restored selection is one of Items; then settings.
                ViewModel.LoadData();
                TempStore.Activate();
                Connoisseur.App.ResetSettings();
            }

        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // Raised before saving so subscribers such as the Coaster page copy their state into
            // Settings first. Raising it after the save would leave their changes unsaved.
            if (!object.Equals(Deactivated, null))
                Deactivated(this, EventArgs.Empty);

            TempStore.Deactivate();
            // Closing does nothing, so Settings are written only here or by pages that call Save
            // themselves.
            Settings.Save();
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // Repeated calls return without creating a second frame or attaching handlers again.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
            
        }

        #endregion
    }
}
