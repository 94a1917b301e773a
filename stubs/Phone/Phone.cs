// Stand-in for the Windows Phone 7 SDK and toolkit (Microsoft.Phone.*, System.Windows.Navigation):
// the frame with its back stack and pages, pivots, gestures, context menus, looping selectors, the
// application bar, the application service's life cycle, the launchers and choosers the program
// uses, and vibration. Navigation runs on the phone's dispatcher, as on the phone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace System.Windows.Navigation
{
    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public enum NavigationMode { New, Back }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri, NavigationMode mode)
        {
            this.Content = content;
            this.Uri = uri;
            this.NavigationMode = mode;
        }

        public object Content { get; private set; }
        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigatingCancelEventArgs : CancelEventArgs
    {
        public NavigatingCancelEventArgs(Uri uri, NavigationMode mode)
        {
            this.Uri = uri;
            this.NavigationMode = mode;
        }

        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public Exception Exception { get; internal set; }
        public Uri Uri { get; internal set; }
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            this.QueryString = queryString;
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    public sealed class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return this.frame.Navigate(source);
        }

        public void GoBack()
        {
            this.frame.GoBack();
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        public Microsoft.Phone.Shell.ApplicationBar ApplicationBar { get; set; }
        internal Uri Source { get; set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }
        protected virtual void OnNavigatingFrom(NavigatingCancelEventArgs e) { }

        internal void NavigatedTo(NavigationEventArgs e) { this.OnNavigatedTo(e); }
        internal void NavigatedFrom(NavigationEventArgs e) { this.OnNavigatedFrom(e); }
        internal void NavigatingFrom(NavigatingCancelEventArgs e) { this.OnNavigatingFrom(e); }
    }

    /// <summary>
    /// Shows one page at a time and keeps the back stack. Navigate and GoBack are carried out on
    /// the phone's dispatcher, after the caller has returned.
    /// </summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<KeyValuePair<Uri, PhoneApplicationPage>> backStack = new Stack<KeyValuePair<Uri, PhoneApplicationPage>>();

        public PhoneApplicationFrame()
        {
            Microsoft.Phone.Device.Frame = this;
        }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public bool CanGoBack
        {
            get { return this.backStack.Count > 0; }
        }

        internal PhoneApplicationPage Page
        {
            get { return this.Content as PhoneApplicationPage; }
        }

        public bool Navigate(Uri source)
        {
            Microsoft.Phone.Device.Post(() => this.Show(source, null, NavigationMode.New));
            return true;
        }

        public void GoBack()
        {
            Microsoft.Phone.Device.Post(() =>
            {
                if (this.backStack.Count > 0)
                {
                    var entry = this.backStack.Pop();
                    this.Show(entry.Key, entry.Value, NavigationMode.Back);
                }
            });
        }

        /// <summary>
        /// After a tombstone the pages of the back stack are made anew when they are gone back to.
        /// </summary>
        internal void Restore(IEnumerable<Uri> back, Uri current)
        {
            foreach (var uri in back.Reverse())
                this.backStack.Push(new KeyValuePair<Uri, PhoneApplicationPage>(uri, null));
            this.Show(current, null, NavigationMode.Back);
        }

        internal IEnumerable<Uri> BackStack
        {
            get { return this.backStack.Select(e => e.Key).ToList(); }
        }

        private void Show(Uri source, PhoneApplicationPage page, NavigationMode mode)
        {
            var old = this.Page;
            if (old != null)
            {
                var leaving = new NavigatingCancelEventArgs(source, mode);
                old.NavigatingFrom(leaving);
                if (leaving.Cancel)
                    return;
                // The event args passed to OnNavigatedFrom carry the destination page only when
                // going back to a page still held on the back stack; on a new navigation, or on
                // one restored after a tombstone, the page is created later, so Content is null
                // here, while the phone passes the page being navigated to.
                old.NavigatedFrom(new NavigationEventArgs(page, source, mode));
                if (mode == NavigationMode.New)
                    this.backStack.Push(new KeyValuePair<Uri, PhoneApplicationPage>(old.Source, old));
            }

            try
            {
                if (page == null)
                    page = CreatePage(source);
            }
            catch (Exception ex)
            {
                // These args have no Handled flag, and the exception is rethrown after the
                // handlers have run, whereas on the phone a handler can mark the failure handled
                // and stop it from being thrown.
                var failed = new NavigationFailedEventArgs { Exception = ex, Uri = source };
                if (this.NavigationFailed != null)
                    this.NavigationFailed(this, failed);
                throw;
            }

            string original = source.OriginalString;
            int query = original.IndexOf('?');
            var values = new Dictionary<string, string>();
            if (query >= 0)
            {
                foreach (var pair in original.Substring(query + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    values[Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            }
            page.Source = source;
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(values);
            this.Content = page;

            var args = new NavigationEventArgs(page, source, mode);
            if (this.Navigated != null)
                this.Navigated(this, args);
            page.NavigatedTo(args);
            page.RaiseLoaded();
        }

        /// <summary>
        /// Finds the page's XAML among the program's resources by its path, or by its file name
        /// where the path names no folder, and creates its x:Class.
        /// </summary>
        private static PhoneApplicationPage CreatePage(Uri source)
        {
            string path = source.OriginalString.Split('?')[0].TrimStart('/');
            int component = path.IndexOf(";component/", StringComparison.Ordinal);
            if (component >= 0)
                path = path.Substring(component + ";component/".Length);
            var assembly = Microsoft.Phone.Device.Program;
            string resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n == path)
                ?? assembly.GetManifestResourceNames().FirstOrDefault(n => !path.Contains("/") && n.EndsWith("/" + path));
            if (resource == null)
                throw new InvalidOperationException("No page at " + source.OriginalString);
            string cls;
            using (var stream = assembly.GetManifestResourceStream(resource))
            {
                cls = (string)XDocument.Load(stream).Root.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml"));
            }
            try
            {
                return (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(cls, true));
            }
            catch (TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    /// <summary>
    /// Shows its selected item; SelectionChanged is raised only by the user's swipe.
    /// </summary>
    public class Pivot : ItemsControl
    {
        private object selectedItem;

        public object SelectedItem
        {
            get { return this.selectedItem ?? this.ShownItems.FirstOrDefault(); }
            // Setting SelectedItem from code raises no SelectionChanged here, unlike the toolkit's
            // Pivot, which raises it for selection changes made in code as well as for swipes.
            set { this.selectedItem = value; }
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        internal void Swipe(object item)
        {
            var old = this.SelectedItem;
            this.selectedItem = item;
            if (this.SelectionChanged != null)
                this.SelectionChanged(this, new SelectionChangedEventArgs(new[] { old }, new[] { item }) { OriginalSource = this });
        }
    }

    public class GestureEventArgs : EventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public class FlickGestureEventArgs : GestureEventArgs
    {
        public Orientation Direction { get; internal set; }
        public double HorizontalVelocity { get; internal set; }
        public double VerticalVelocity { get; internal set; }
    }

    public class DragStartedGestureEventArgs : GestureEventArgs { }

    public class DragDeltaGestureEventArgs : GestureEventArgs
    {
        public double HorizontalChange { get; internal set; }
    }

    public class DragCompletedGestureEventArgs : GestureEventArgs { }

    public class GestureListener
    {
        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<FlickGestureEventArgs> Flick;
        public event EventHandler<DragStartedGestureEventArgs> DragStarted;
        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;
        public event EventHandler<DragCompletedGestureEventArgs> DragCompleted;

        internal void Raise(object sender, GestureEventArgs e)
        {
            if (e is FlickGestureEventArgs) { if (this.Flick != null) this.Flick(sender, (FlickGestureEventArgs)e); }
            else if (e is DragStartedGestureEventArgs) { if (this.DragStarted != null) this.DragStarted(sender, (DragStartedGestureEventArgs)e); }
            else if (e is DragDeltaGestureEventArgs) { if (this.DragDelta != null) this.DragDelta(sender, (DragDeltaGestureEventArgs)e); }
            else if (e is DragCompletedGestureEventArgs) { if (this.DragCompleted != null) this.DragCompleted(sender, (DragCompletedGestureEventArgs)e); }
            else if (this.Tap != null) this.Tap(sender, e);
        }
    }

    public static class GestureService
    {
        private static readonly ConditionalWeakTable<DependencyObject, GestureListener> listeners = new ConditionalWeakTable<DependencyObject, GestureListener>();

        public static void SetGestureListener(DependencyObject obj, GestureListener value)
        {
            listeners.AddOrUpdate(obj, value);
        }

        internal static GestureListener Find(DependencyObject obj)
        {
            GestureListener listener;
            return listeners.TryGetValue(obj, out listener) ? listener : null;
        }
    }

    public class MenuItem : ContentControl
    {
        public object Header { get; set; }

        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            if (this.Click != null)
                this.Click(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class ContextMenu : ItemsControl { }

    public static class ContextMenuService
    {
        private static readonly ConditionalWeakTable<DependencyObject, ContextMenu> menus = new ConditionalWeakTable<DependencyObject, ContextMenu>();

        public static ContextMenu GetContextMenu(DependencyObject obj)
        {
            ContextMenu menu;
            return menus.TryGetValue(obj, out menu) ? menu : null;
        }

        public static void SetContextMenu(DependencyObject obj, ContextMenu value)
        {
            menus.AddOrUpdate(obj, value);
        }
    }
}

namespace Microsoft.Phone.Controls.Primitives
{
    public interface ILoopingSelectorDataSource
    {
        object GetNext(object relativeTo);
        object GetPrevious(object relativeTo);
        object SelectedItem { get; set; }
        event EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }

    /// <summary>
    /// A wheel: a flick steps its DataSource to the next or the previous value.
    /// </summary>
    public class LoopingSelector : Control
    {
        public ILoopingSelectorDataSource DataSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBarMenuItem
    {
        public ApplicationBarMenuItem()
        {
            this.IsEnabled = true;
        }

        public ApplicationBarMenuItem(string text) : this()
        {
            this.Text = text;
        }

        public string Text { get; set; }
        public bool IsEnabled { get; set; }

        public event EventHandler Click;

        internal void RaiseClick()
        {
            if (this.Click != null)
                this.Click(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public ApplicationBarIconButton() { }

        public ApplicationBarIconButton(Uri iconUri)
        {
            this.IconUri = iconUri;
        }

        public Uri IconUri { get; set; }
    }

    public class ApplicationBar
    {
        public ApplicationBar()
        {
            this.Buttons = new ArrayList();
            this.MenuItems = new ArrayList();
            this.IsVisible = true;
        }

        public IList Buttons { get; private set; }
        public IList MenuItems { get; private set; }
        public bool IsVisible { get; set; }
    }

    public class LaunchingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    /// <summary>
    /// The application's life cycle, raised when the phone says so.
    /// </summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching()
        {
            if (this.Launching != null)
                this.Launching(this, new LaunchingEventArgs());
        }

        internal void RaiseActivated()
        {
            if (this.Activated != null)
                this.Activated(this, new ActivatedEventArgs());
        }

        internal void RaiseDeactivated()
        {
            if (this.Deactivated != null)
                this.Deactivated(this, new DeactivatedEventArgs());
        }

        internal void RaiseClosing()
        {
            if (this.Closing != null)
                this.Closing(this, new ClosingEventArgs());
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None, OK, Cancel }

    public class PhotoResult : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }
        public Stream ChosenPhoto { get; internal set; }
    }

    /// <summary>
    /// Asks the phone for a photo: a file path, or nothing for Cancel. After Show has returned the
    /// app goes to the background (the page is left, Deactivated); it comes back with Activated,
    /// Completed, and the page shown again.
    /// </summary>
    public class PhotoChooserTask
    {
        /// <summary>
        /// ShowCamera is only stored: Show never reads it, while the phone's chooser uses it to
        /// decide whether to offer a button for taking a new picture with the camera.
        /// </summary>
        public bool ShowCamera { get; set; }

        public event EventHandler<PhotoResult> Completed;

        public void Show()
        {
            Microsoft.Phone.Device.Post(() =>
            {
                Microsoft.Phone.Device.Leave();
                string path = Microsoft.Phone.Device.Ask("[photo chooser]");
                var result = new PhotoResult { TaskResult = TaskResult.Cancel };
                if (!string.IsNullOrWhiteSpace(path))
                {
                    result.ChosenPhoto = new MemoryStream(File.ReadAllBytes(path.Trim()));
                    result.TaskResult = TaskResult.OK;
                }
                Microsoft.Phone.Device.Return(() =>
                {
                    if (this.Completed != null)
                        this.Completed(this, result);
                });
            });
        }
    }

    public class WebBrowserTask
    {
        public string URL { get; set; }

        public void Show()
        {
            // No browser opens here and the app is neither left nor deactivated; the address is
            // only reported, while on the phone the browser comes to the front and the app goes to
            // the background.
            Microsoft.Phone.Device.Report("[browser] " + this.URL);
        }
    }
}

namespace Microsoft.Devices
{
    public class VibrateController
    {
        private static readonly VibrateController instance = new VibrateController();

        private VibrateController() { }

        public static VibrateController Default
        {
            get { return instance; }
        }

        public void Start(TimeSpan duration)
        {
            // Nothing vibrates and the duration is not checked; it is only reported in whole
            // milliseconds, whereas the phone's controller throws for a negative duration or one
            // longer than five seconds.
            Microsoft.Phone.Device.Report(string.Format("[vibrate] {0} ms", (int)duration.TotalMilliseconds));
        }
    }
}
