// Stand-in for the phone itself (no such class in the SDK): it starts the program as the phone
// does, runs its dispatcher, raises the life cycle, takes the user's input (taps, typing, keys,
// app-bar presses, context menus, flicks, drags, swipes) and shows the current page as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Primitives;
using Microsoft.Phone.Shell;
using System.Xml.Linq;

namespace Microsoft.Phone
{
    public static class Device
    {
        private static Dispatcher dispatcher;

        /// <summary>
        /// Reads the user's answer to a question (a message box, the photo chooser); null answers
        /// OK and chooses nothing.
        /// </summary>
        public static Func<string> Input { get; set; }

        /// <summary>
        /// Shows what the phone reports: questions, the browser, vibration, errors.
        /// </summary>
        public static Action<string> Output { get; set; }

        internal static PhoneApplicationFrame Frame { get; set; }
        internal static Assembly Program { get; private set; }

        internal static string Ask(string question)
        {
            Report(question);
            return Input == null ? null : Input();
        }

        internal static void Report(string line)
        {
            if (Output != null)
                Output(line);
        }

        internal static void Post(Action action)
        {
            if (dispatcher != null)
                dispatcher.Post(s => action(), null);
            else
                action();
        }

        #region Life cycle

        /// <summary>
        /// Creates the program's App, raises Launching and shows the start page of its manifest.
        /// </summary>
        public static void Start(string program = "Connoisseur")
        {
            dispatcher = new Dispatcher();
            SynchronizationContext.SetSynchronizationContext(dispatcher);
            Program = Assembly.Load(program);
            CreateApp();
            PhoneApplicationService.Current.RaiseLaunching();
            string start;
            using (var stream = Program.GetManifestResourceStream("Properties/WMAppManifest.xml"))
            {
                start = (string)XDocument.Load(stream).Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage");
            }
            Frame.Navigate(new Uri("/" + start, UriKind.Relative));
            Pump();
        }

        private static void CreateApp()
        {
            var type = Program.GetTypes().First(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract);
            try
            {
                Activator.CreateInstance(type);
            }
            catch (TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Another app comes to the front: the page is left and Deactivated is raised.
        /// </summary>
        public static void Deactivate()
        {
            Leave();
            Pump();
        }

        internal static void Leave()
        {
            var page = Frame.Page;
            var external = new Uri("app://external/", UriKind.Absolute);
            if (page != null)
            {
                page.NavigatingFrom(new System.Windows.Navigation.NavigatingCancelEventArgs(external, System.Windows.Navigation.NavigationMode.New));
                page.NavigatedFrom(new System.Windows.Navigation.NavigationEventArgs(null, external, System.Windows.Navigation.NavigationMode.New));
            }
            PhoneApplicationService.Current.RaiseDeactivated();
        }

        /// <summary>
        /// The app comes back with its process kept: Activated, then the page is shown again.
        /// </summary>
        public static void Activate()
        {
            Return(null);
            Pump();
        }

        /// <summary>
        /// Activated, then the answer of the chooser the app was left for (its Completed), then the
        /// page is shown again.
        /// </summary>
        internal static void Return(Action answer)
        {
            PhoneApplicationService.Current.RaiseActivated();
            if (answer != null)
                answer();
            var page = Frame.Page;
            if (page != null)
                page.NavigatedTo(new System.Windows.Navigation.NavigationEventArgs(page, page.Source, System.Windows.Navigation.NavigationMode.Back));
        }

        /// <summary>
        /// Deactivates and drops the app; a new App is created, Activated is raised and the page
        /// that was showing comes back as a new instance. The process, its static state and the
        /// application settings stay.
        /// </summary>
        public static void Tombstone()
        {
            var current = Frame.Page.Source;
            var back = Frame.BackStack;
            Deactivate();
            Frame = null;
            dispatcher = new Dispatcher();
            SynchronizationContext.SetSynchronizationContext(dispatcher);
            CreateApp();
            PhoneApplicationService.Current.RaiseActivated();
            Frame.Restore(back, current);
            Pump();
        }

        /// <summary>
        /// The hardware back key; with no page to go back to the app closes.
        /// </summary>
        public static bool Back()
        {
            if (!Frame.CanGoBack)
            {
                PhoneApplicationService.Current.RaiseClosing();
                Report("[closed]");
                return false;
            }
            Frame.GoBack();
            Pump();
            return true;
        }

        /// <summary>
        /// Runs the posted work until none is pending or running.
        /// </summary>
        public static void Pump()
        {
            if (dispatcher != null)
                dispatcher.Run(ex => Report("[error] " + ex.GetType().Name + ": " + ex.Message));
        }

        #endregion

        #region Input

        /// <summary>
        /// Finds an element of the current page by its path: names joined by '.', the first in the
        /// page's name scope, each next one inside the element before; "list[2]" is an item.
        /// </summary>
        public static FrameworkElement Find(string path)
        {
            FrameworkElement current = null;
            foreach (var segment in path.Split('.'))
            {
                string name = segment;
                int index = -1;
                int bracket = segment.IndexOf('[');
                if (bracket >= 0)
                {
                    name = segment.Substring(0, bracket);
                    index = int.Parse(segment.Substring(bracket + 1).TrimEnd(']'));
                }
                current = current == null ? (Frame.Page.FindName(name) as FrameworkElement ?? Search(Frame.Page, name)) : Search(current, name);
                if (current != null && index >= 0)
                {
                    var items = current as ItemsControl;
                    var containers = items != null ? items.Containers : current.LogicalChildren.ToList();
                    current = index < containers.Count ? containers[index] : null;
                }
                if (current == null)
                    throw new ArgumentException("No element " + path);
            }
            return current;
        }

        private static FrameworkElement Search(FrameworkElement root, string name)
        {
            var queue = new Queue<FrameworkElement>(root.LogicalChildren);
            while (queue.Count > 0)
            {
                var element = queue.Dequeue();
                if (element.Name == name)
                    return element;
                foreach (var child in element.LogicalChildren)
                    queue.Enqueue(child);
            }
            return null;
        }

        /// <summary>
        /// Input reaches only what the phone shows: nothing collapsed (itself or an ancestor),
        /// nothing in a closed pop-up or in a pivot item other than the selected one.
        /// </summary>
        private static void Shown(FrameworkElement element)
        {
            for (var e = element; e != null; e = e.ParentElement)
            {
                var popup = e as Popup;
                var pivot = e.ParentElement as Pivot;
                if (e.Visibility == Visibility.Collapsed || (popup != null && !popup.IsOpen) || (pivot != null && !object.ReferenceEquals(pivot.SelectedItem, e)))
                    throw new InvalidOperationException((string.IsNullOrEmpty(element.Name) ? element.GetType().Name : element.Name) + " is not shown");
            }
        }

        private static void Raise(FrameworkElement element, GestureEventArgs e)
        {
            e.OriginalSource = element;
            for (var target = element; target != null; target = target.ParentElement)
            {
                var listener = GestureService.Find(target);
                if (listener != null)
                    listener.Raise(target, e);
            }
        }

        /// <summary>
        /// Selects the list item the element lies in, toggles a check box, then raises Tap on the
        /// element and its ancestors.
        /// </summary>
        public static void Tap(FrameworkElement element)
        {
            Shown(element);
            for (var e = element; e != null && e.ParentElement != null; e = e.ParentElement)
            {
                var list = e.ParentElement as ListBox;
                if (list != null)
                {
                    list.SelectedItem = list.ItemFor(e);
                    break;
                }
            }
            var check = element as CheckBox;
            if (check != null)
                check.IsChecked = check.IsChecked != true;
            Raise(element, new GestureEventArgs());
            Pump();
        }

        private static TextBox TextBoxOf(FrameworkElement element)
        {
            var box = element as TextBox;
            if (box == null)
            {
                var queue = new Queue<FrameworkElement>(element.LogicalChildren);
                while (box == null && queue.Count > 0)
                {
                    var e = queue.Dequeue();
                    box = e as TextBox;
                    foreach (var child in e.LogicalChildren)
                        queue.Enqueue(child);
                }
            }
            return box;
        }

        /// <summary>
        /// Focuses the text box (or the one inside the element) and types the text into it.
        /// </summary>
        public static void Type(FrameworkElement element, string text)
        {
            var box = TextBoxOf(element);
            if (box == null)
                throw new ArgumentException("No text box at " + element.Name);
            Shown(box);
            if (box.IsReadOnly)
                throw new InvalidOperationException(box.Name + " is read-only");
            box.Focus();
            box.Text = text;
            box.SelectionStart = box.Text.Length;
            box.RaiseKey(false, System.Windows.Input.Key.Unknown);
            Pump();
        }

        public static void Key(FrameworkElement element, Key key)
        {
            FrameworkElement target = (FrameworkElement)TextBoxOf(element) ?? element;
            Shown(target);
            target.RaiseKey(true, key);
            target.RaiseKey(false, key);
            Pump();
        }

        /// <summary>
        /// Presses the current page's app-bar button or menu item of that text.
        /// </summary>
        public static void Press(string text)
        {
            var bar = Frame.Page.ApplicationBar;
            if (bar == null || !bar.IsVisible)
                throw new InvalidOperationException("No application bar is showing");
            var item = bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(b => b.Text == text);
            if (item == null)
                throw new ArgumentException("No app-bar button or menu item " + text);
            if (!item.IsEnabled)
                throw new InvalidOperationException(text + " is disabled");
            item.RaiseClick();
            Pump();
        }

        /// <summary>
        /// Opens the context menu of the element (or of an ancestor) and clicks an item.
        /// </summary>
        public static void Menu(FrameworkElement element, string header)
        {
            Shown(element);
            for (var e = element; e != null; e = e.ParentElement)
            {
                var menu = ContextMenuService.GetContextMenu(e);
                if (menu != null)
                {
                    var item = menu.Items.OfType<MenuItem>().FirstOrDefault(m => object.Equals(m.Header, header));
                    if (item == null)
                        throw new ArgumentException("No menu item " + header);
                    item.RaiseClick();
                    Pump();
                    return;
                }
            }
            throw new ArgumentException("No context menu");
        }

        /// <summary>
        /// A flick: a looping selector steps its data source (up: next, down: previous), anything
        /// else gets the Flick gesture.
        /// </summary>
        public static void Flick(FrameworkElement element, Orientation direction, double velocity)
        {
            Shown(element);
            var selector = element as LoopingSelector;
            if (selector != null)
            {
                var source = selector.DataSource;
                source.SelectedItem = velocity < 0 ? source.GetNext(source.SelectedItem) : source.GetPrevious(source.SelectedItem);
            }
            else
            {
                Raise(element, new FlickGestureEventArgs
                {
                    Direction = direction,
                    HorizontalVelocity = direction == Orientation.Horizontal ? velocity : 0,
                    VerticalVelocity = direction == Orientation.Vertical ? velocity : 0,
                });
            }
            Pump();
        }

        /// <summary>
        /// A drag as the phone reports it: one DragDelta per touch frame, a few pixels each.
        /// </summary>
        public static void Drag(FrameworkElement element, double horizontalChange)
        {
            Shown(element);
            Raise(element, new DragStartedGestureEventArgs());
            for (double left = horizontalChange; left != 0; )
            {
                double step = Math.Abs(left) > 8 ? Math.Sign(left) * 8 : left;
                Raise(element, new DragDeltaGestureEventArgs { HorizontalChange = step });
                left -= step;
            }
            Raise(element, new DragCompletedGestureEventArgs());
            Pump();
        }

        /// <summary>
        /// Swipes the pivot to its item of that name or header.
        /// </summary>
        public static void Swipe(Pivot pivot, string item)
        {
            Shown(pivot);
            var target = pivot.Items.OfType<PivotItem>().FirstOrDefault(p => p.Name == item || object.Equals(p.Header, item));
            if (target == null)
                throw new ArgumentException("No pivot item " + item);
            pivot.Swipe(target);
            Pump();
        }

        #endregion

        #region Screen

        /// <summary>
        /// The current page as text: one line per visible element that shows something, with its
        /// path, type and state, then the application bar.
        /// </summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            var page = Frame == null ? null : Frame.Page;
            if (page == null)
                return "(no page)";
            text.AppendLine(string.Format("== {0} {1}{2}", page.GetType().Name, page.Source, page.IsEnabled ? string.Empty : " (disabled)"));
            Walk(page, string.Empty, string.Empty, text);
            var bar = page.ApplicationBar;
            if (bar != null && bar.IsVisible)
            {
                text.Append("[app bar]");
                foreach (ApplicationBarIconButton b in bar.Buttons)
                    text.Append(" " + b.Text + (b.IsEnabled ? string.Empty : " (disabled)") + ";");
                foreach (ApplicationBarMenuItem m in bar.MenuItems)
                    text.Append(" menu " + m.Text + (m.IsEnabled ? string.Empty : " (disabled)") + ";");
                text.AppendLine();
            }
            return text.ToString();
        }

        private static void Walk(FrameworkElement element, string scopePath, string ownPath, StringBuilder text)
        {
            var pivot = element as Pivot;
            var list = pivot == null ? element as ItemsControl : null;
            var children = pivot != null ? new[] { pivot.SelectedItem as FrameworkElement } : element.LogicalChildren.ToArray();
            for (int i = 0; i < children.Length; i++)
            {
                var child = children[i];
                var popup = child as Popup;
                if (child == null || child.Visibility == Visibility.Collapsed || (popup != null && !popup.IsOpen))
                    continue;
                string path = ownPath;
                if (list != null)
                    path = ownPath + "[" + i + "]";
                else if (!string.IsNullOrEmpty(child.Name))
                    path = scopePath.Length == 0 ? child.Name : scopePath + "." + child.Name;
                string shown = Describe(child);
                var listBox = element as ListBox;
                if (listBox != null && listBox.SelectedItem != null && object.Equals(listBox.ItemFor(child), listBox.SelectedItem))
                    shown = (shown ?? string.Empty) + " (selected)";
                if (shown != null)
                    text.AppendLine(string.Format("{0}  {1}  {2}", path, child.GetType().Name, shown.Trim()));
                Walk(child, child.NameScope != null || list != null ? path : scopePath, path, text);
            }
        }

        private static string Describe(FrameworkElement element)
        {
            if (element is TextBox)
            {
                var box = (TextBox)element;
                return "\"" + box.Text + "\"" + (box.IsReadOnly ? " read-only" : string.Empty) + (object.ReferenceEquals(FocusManager.GetFocusedElement(), box) ? " (focused)" : string.Empty);
            }
            if (element is TextBlock)
                return ((TextBlock)element).Text.Length == 0 ? null : "\"" + ((TextBlock)element).Text + "\"";
            if (element is CheckBox)
                return (((CheckBox)element).IsChecked == true ? "[x] " : "[ ] ") + ((CheckBox)element).Content;
            if (element is Image)
            {
                var image = (Image)element;
                if (image.Source != null)
                    return image.Source.ToString() + (image.Opacity < 1 ? " dim" : string.Empty);
                return image.HasLocalValue(UIElement.OpacityProperty) ? (image.Opacity < 1 ? "dim" : "lit") : null;
            }
            if (element is System.Windows.Shapes.Path)
                return string.IsNullOrEmpty(element.Name) ? null : "|";
            if (element is ProgressBar)
                return "progress";
            if (element is LoopingSelector)
                return ((LoopingSelector)element).DataSource == null ? null : "(" + ((LoopingSelector)element).DataSource.SelectedItem + ")";
            if (element is PivotItem)
                return "pivot " + ((PivotItem)element).Header;
            if (element is Control && !((Control)element).IsEnabled)
                return "(disabled)";
            return null;
        }

        #endregion

        /// <summary>
        /// The phone's dispatcher: posted work runs on the phone's thread when the phone pumps;
        /// background work that is still running keeps the pump waiting, and it returns only when none
        /// runs and nothing is queued.
        /// </summary>
        private class Dispatcher : SynchronizationContext
        {
            private readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> queue = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();
            private readonly AutoResetEvent signal = new AutoResetEvent(false);
            private int running;

            public override void Post(SendOrPostCallback d, object state)
            {
                this.queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
                this.signal.Set();
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                d(state);
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref this.running);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref this.running);
                this.signal.Set();
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }

            public void Run(Action<Exception> error)
            {
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (DateTime.UtcNow < deadline)
                {
                    KeyValuePair<SendOrPostCallback, object> work;
                    if (this.queue.TryDequeue(out work))
                    {
                        try
                        {
                            work.Key(work.Value);
                        }
                        catch (Exception ex)
                        {
                            error(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);
                        }
                    }
                    else if (Volatile.Read(ref this.running) > 0)
                        this.signal.WaitOne(50);
                    else if (this.queue.IsEmpty)
                        return;
                }
                error(new TimeoutException("The phone's work did not finish"));
            }
        }
    }
}
