// Stand-in for the Silverlight for Windows Phone 7 SDK (System.Windows.Controls and its
// neighbours): the controls that the program's XAML and code use, with their content, items,
// selection, text and focus. No rendering, layout or templates of looks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public enum Orientation { Vertical, Horizontal }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            this.RemovedItems = removedItems;
            this.AddedItems = addedItems;
        }

        public IList RemovedItems { get; private set; }
        public IList AddedItems { get; private set; }
    }

    public class TextChangedEventArgs : RoutedEventArgs { }

    /// <summary>
    /// A collection whose elements become children of its owner.
    /// </summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// An element that already has a parent is simply given this owner here, whereas the
        /// phone's collection throws instead.
        /// </summary>
        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            var element = item as FrameworkElement;
            if (element != null)
                element.SetParent(this.owner);
        }

        protected override void RemoveItem(int index)
        {
            var element = this[index] as FrameworkElement;
            base.RemoveItem(index);
            if (element != null)
                element.SetParent(null);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            this.Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return this.Children.OfType<FrameworkElement>(); }
        }
    }

    public class Grid : Panel { }

    public class StackPanel : Panel { }

    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true));

        public Control()
        {
            this.IsTabStop = true;
            this.TabIndex = int.MaxValue;
        }

        public bool IsEnabled
        {
            get { return (bool)this.GetValue(IsEnabledProperty); }
            set { this.SetValue(IsEnabledProperty, value); }
        }

        public bool IsTabStop { get; set; }
        public int TabIndex { get; set; }

        public event DependencyPropertyChangedEventHandler IsEnabledChanged;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsEnabledProperty && this.IsEnabledChanged != null)
                this.IsEnabledChanged(this, e);
        }

        /// <summary>
        /// Moves the phone's focus here.
        /// </summary>
        public bool Focus()
        {
            // Always moves focus and returns true, even for a control that is disabled, hidden or
            // not a tab stop. The phone's Focus returns false and leaves focus where it was in
            // those cases.
            FocusManager.SetFocus(this);
            return true;
        }
    }

    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), new PropertyMetadata(null));

        public object Content
        {
            get { return this.GetValue(ContentProperty); }
            set { this.SetValue(ContentProperty, value); }
        }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ContentProperty)
                this.Adopt(e.OldValue, e.NewValue);
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Only(this.Content); }
        }
    }

    public class UserControl : Control
    {
        private UIElement content;

        public UserControl()
        {
            this.IsTabStop = false;
        }

        public UIElement Content
        {
            get { return this.content; }
            set
            {
                this.Adopt(this.content, value);
                this.content = value;
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Only(this.content); }
        }
    }

    public class ScrollViewer : ContentControl { }

    public class ListBoxItem : ContentControl { }

    public class Border : FrameworkElement
    {
        private UIElement child;

        public Brush Background { get; set; }

        public UIElement Child
        {
            get { return this.child; }
            set
            {
                this.Adopt(this.child, value);
                this.child = value;
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Only(this.child); }
        }
    }

    public class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(string.Empty));

        public string Text
        {
            get { return (string)this.GetValue(TextProperty) ?? string.Empty; }
            set { this.SetValue(TextProperty, value); }
        }

        public Brush Foreground { get; set; }
    }

    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata(string.Empty));

        public string Text
        {
            get { return (string)this.GetValue(TextProperty) ?? string.Empty; }
            set { this.SetValue(TextProperty, value ?? string.Empty); }
        }

        public bool IsReadOnly { get; set; }
        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }

        public event TextChangedEventHandler TextChanged;

        public void SelectAll()
        {
            this.SelectionStart = 0;
            this.SelectionLength = this.Text.Length;
        }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == TextProperty)
            {
                this.SelectionStart = Math.Min(this.SelectionStart, this.Text.Length);
                if (this.TextChanged != null)
                    this.TextChanged(this, new TextChangedEventArgs { OriginalSource = this });
            }
        }
    }

    public class CheckBox : ContentControl
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool?), typeof(CheckBox), new PropertyMetadata(false));

        /// <summary>
        /// Changing IsChecked raises no Checked or Unchecked event here, unlike the phone's
        /// CheckBox.
        /// </summary>
        public bool? IsChecked
        {
            get { return (bool?)this.GetValue(IsCheckedProperty); }
            set { this.SetValue(IsCheckedProperty, value); }
        }
    }

    public class ProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
    }

    public class Image : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(ImageSource), typeof(Image), new PropertyMetadata(null));

        public ImageSource Source
        {
            get { return (ImageSource)this.GetValue(SourceProperty); }
            set { this.SetValue(SourceProperty, value); }
        }
    }

    public class ItemCollection : ObservableCollection<object> { }

    /// <summary>
    /// Shows Items, or ItemsSource when set: an element item is its own container, any other item
    /// gets an instance of ItemTemplate (or a TextBlock) with the item as DataContext.
    /// </summary>
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl), new PropertyMetadata(null));

        private readonly List<KeyValuePair<object, FrameworkElement>> containers = new List<KeyValuePair<object, FrameworkElement>>();
        private INotifyCollectionChanged observed;
        private DataTemplate itemTemplate;

        public ItemsControl()
        {
            this.Items = new ItemCollection();
            this.Items.CollectionChanged += (s, e) => this.Generate();
        }

        public ItemCollection Items { get; private set; }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return this.itemTemplate; }
            set
            {
                this.itemTemplate = value;
                this.Generate();
            }
        }

        internal IEnumerable<object> ShownItems
        {
            // A non-empty Items is silently hidden by ItemsSource here. The phone's ItemsControl
            // throws InvalidOperationException when ItemsSource is set while Items holds entries,
            // or when Items is changed while ItemsSource is set.
            get { return this.ItemsSource != null ? this.ItemsSource.Cast<object>() : this.Items; }
        }

        internal IList<FrameworkElement> Containers
        {
            get { return this.containers.Select(c => c.Value).ToList(); }
        }

        internal object ItemFor(FrameworkElement container)
        {
            return this.containers.Where(c => c.Value == container).Select(c => c.Key).FirstOrDefault();
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return this.Containers; }
        }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ItemsSourceProperty)
            {
                if (this.observed != null)
                    this.observed.CollectionChanged -= this.Source_CollectionChanged;
                this.observed = e.NewValue as INotifyCollectionChanged;
                if (this.observed != null)
                    this.observed.CollectionChanged += this.Source_CollectionChanged;
                this.Generate();
            }
        }

        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.Generate();
        }

        private void Generate()
        {
            var old = this.containers.ToList();
            this.containers.Clear();
            foreach (var item in this.ShownItems.ToList())
            {
                var reused = old.FirstOrDefault(c => object.ReferenceEquals(c.Key, item));
                FrameworkElement container = reused.Value;
                if (container != null)
                    old.Remove(reused);
                else if (item is FrameworkElement)
                    container = (FrameworkElement)item;
                else
                {
                    // The phone's ListBox wraps each item in a ListBoxItem container. Here the
                    // template's root, or a TextBlock, is itself the container, and an element
                    // item is its own container even inside a ListBox.
                    container = this.itemTemplate != null ? this.itemTemplate.LoadContent() as FrameworkElement : new TextBlock { Text = item == null ? string.Empty : item.ToString() };
                    container.DataContext = item;
                }
                this.containers.Add(new KeyValuePair<object, FrameworkElement>(item, container));
                container.SetParent(this);
            }
            foreach (var dropped in old)
            {
                if (!(dropped.Key is FrameworkElement))
                    dropped.Value.DetachBindings();
                if (dropped.Value.ParentElement == this)
                    dropped.Value.SetParent(null);
            }
            this.OnItemsChanged();
        }

        internal virtual void OnItemsChanged() { }
    }

    public class ListBox : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(ListBox), new PropertyMetadata(null));

        public object SelectedItem
        {
            get { return this.GetValue(SelectedItemProperty); }
            set { this.SetValue(SelectedItemProperty, value); }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// The phone's ListBox clears SelectedItem when the selected item leaves its items. This
        /// stub keeps it, because ListBox doesn't override OnItemsChanged.
        /// </summary>
        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == SelectedItemProperty && e.NewValue != null && !this.ShownItems.Contains(e.NewValue))
            {
                // The phone's list selects only one of its items: any other value keeps the old
                // selection.
                this.RestoreValue(SelectedItemProperty, e.OldValue);
                return;
            }
            if (e.Property == SelectedItemProperty && this.SelectionChanged != null)
            {
                var removed = e.OldValue == null ? new object[0] : new[] { e.OldValue };
                var added = e.NewValue == null ? new object[0] : new[] { e.NewValue };
                this.SelectionChanged(this, new SelectionChangedEventArgs(removed, added) { OriginalSource = this });
            }
        }
    }

    /// <summary>
    /// Holds the XAML of one item; each LoadContent makes a new tree with its own name scope.
    /// </summary>
    public class DataTemplate
    {
        internal Func<object> Factory { get; set; }

        public DependencyObject LoadContent()
        {
            return this.Factory == null ? null : this.Factory() as DependencyObject;
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>
    /// Shows its child only while open.
    /// </summary>
    public class Popup : Border
    {
        /// <summary>
        /// IsOpen is a plain property here and raises no Opened or Closed event, unlike the phone's
        /// Popup.
        /// </summary>
        public bool IsOpen { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public class Path : FrameworkElement
    {
        public string Data { get; set; }
    }
}

namespace System.Windows.Input
{
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public enum Key { Enter, Unknown }

    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs(Key key)
        {
            this.Key = key;
        }

        public Key Key { get; private set; }
    }

    public static class FocusManager
    {
        private static object focused;

        public static object GetFocusedElement()
        {
            return focused;
        }

        internal static void SetFocus(UIElement element)
        {
            if (object.ReferenceEquals(focused, element))
                return;
            focused = element;
            element.RaiseGotFocus();
        }
    }
}

namespace System.Windows.Media
{
    public abstract class ImageSource : DependencyObject { }

    public abstract class Brush : DependencyObject { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            this.Color = color;
        }

        public Color Color { get; set; }
    }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        /// <summary>
        /// "#AARRGGBB", "#RRGGBB" or a name of Colors.
        /// </summary>
        internal static Color Parse(string text)
        {
            if (text.StartsWith("#"))
            {
                uint v = Convert.ToUInt32(text.Substring(1), 16);
                if (text.Length == 7)
                    v |= 0xFF000000;
                return FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            }
            var named = typeof(Colors).GetProperty(text, Reflection.BindingFlags.Public | Reflection.BindingFlags.Static | Reflection.BindingFlags.IgnoreCase);
            if (named == null)
                throw new FormatException("Unknown colour: " + text);
            return (Color)named.GetValue(null, null);
        }
    }

    /// <summary>
    /// Only three named colours exist here, so Color.Parse throws FormatException for any other
    /// name; the phone's Colors has many more.
    /// </summary>
    public static class Colors
    {
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color DarkGray { get { return Color.FromArgb(255, 169, 169, 169); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
    }
}
