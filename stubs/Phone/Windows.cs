// Stand-in for the Silverlight for Windows Phone 7 SDK (System.Windows): dependency properties,
// the element tree with data context and name scopes, resources with the phone's theme, the
// application object and the message box. No rendering, layout, styles or animation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);
    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            this.Property = property;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            this.DefaultValue = defaultValue;
            this.PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public class DependencyProperty
    {
        private static readonly List<DependencyProperty> registered = new List<DependencyProperty>();

        private DependencyProperty() { }

        public string Name { get; private set; }
        public Type PropertyType { get; private set; }
        public Type OwnerType { get; private set; }
        internal PropertyMetadata Metadata { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            var dp = new DependencyProperty
            {
                Name = name,
                PropertyType = propertyType,
                OwnerType = ownerType,
                Metadata = typeMetadata ?? new PropertyMetadata(null),
            };
            if (dp.Metadata.DefaultValue == null && propertyType.IsValueType)
                dp.Metadata = new PropertyMetadata(Activator.CreateInstance(propertyType), dp.Metadata.PropertyChangedCallback);
            lock (registered)
                registered.Add(dp);
            return dp;
        }

        /// <summary>
        /// The property of that name registered by the type or one of its bases.
        /// </summary>
        internal static DependencyProperty Find(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            lock (registered)
            {
                for (var t = type; t != null; t = t.BaseType)
                {
                    var dp = registered.FirstOrDefault(p => p.OwnerType == t && p.Name == name);
                    if (dp != null)
                        return dp;
                }
            }
            return null;
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        internal readonly Dictionary<DependencyProperty, BindingExpression> Bindings = new Dictionary<DependencyProperty, BindingExpression>();

        public virtual object GetValue(DependencyProperty dp)
        {
            object value;
            return this.values.TryGetValue(dp, out value) ? value : dp.Metadata.DefaultValue;
        }

        internal bool HasLocalValue(DependencyProperty dp)
        {
            return this.values.ContainsKey(dp);
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object old = this.GetValue(dp);
            this.values[dp] = value;
            bool changed = !object.Equals(old, value);
            if (changed)
            {
                var args = new DependencyPropertyChangedEventArgs(dp, old, value);
                if (dp.Metadata.PropertyChangedCallback != null)
                    dp.Metadata.PropertyChangedCallback(this, args);
                this.OnPropertyChanged(args);
            }
            BindingExpression expression;
            if (this.Bindings.TryGetValue(dp, out expression))
                expression.WriteBack(changed);
        }

        internal virtual void OnPropertyChanged(DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// Puts back a value that the element did not take, with no callback or binding.
        /// </summary>
        internal void RestoreValue(DependencyProperty dp, object value)
        {
            this.values[dp] = value;
        }

        public BindingExpression GetBindingExpression(DependencyProperty dp)
        {
            BindingExpression expression;
            return this.Bindings.TryGetValue(dp, out expression) ? expression : null;
        }

        public BindingExpression SetBinding(DependencyProperty dp, Binding binding)
        {
            BindingExpression old;
            if (this.Bindings.TryGetValue(dp, out old))
                old.Detach();
            var expression = new BindingExpression(this, dp, binding);
            this.Bindings[dp] = expression;
            expression.Refresh();
            return expression;
        }
    }

    public enum Visibility { Visible, Collapsed }

    public struct Size
    {
        public Size(double width, double height) : this()
        {
            this.Width = width;
            this.Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty =
            DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty OpacityProperty =
            DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));

        public Visibility Visibility
        {
            get { return (Visibility)this.GetValue(VisibilityProperty); }
            set { this.SetValue(VisibilityProperty, value); }
        }

        public double Opacity
        {
            get { return (double)this.GetValue(OpacityProperty); }
            set { this.SetValue(OpacityProperty, value); }
        }

        /// <summary>
        /// The phone's screen: portrait 480 x 800.
        /// </summary>
        public Size RenderSize
        {
            get { return new Size(480, 800); }
        }

        public event RoutedEventHandler GotFocus;
        public event Input.KeyEventHandler KeyDown;
        public event Input.KeyEventHandler KeyUp;

        internal void RaiseGotFocus()
        {
            if (this.GotFocus != null)
                this.GotFocus(this, new RoutedEventArgs { OriginalSource = this });
        }

        internal void RaiseKey(bool down, Input.Key key)
        {
            var handler = down ? this.KeyDown : this.KeyUp;
            if (handler != null)
                handler(this, new Input.KeyEventArgs(key) { OriginalSource = this });
        }
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), new PropertyMetadata(null));
        public static readonly DependencyProperty TagProperty =
            DependencyProperty.Register("Tag", typeof(object), typeof(FrameworkElement), new PropertyMetadata(null));

        private ResourceDictionary resources;
        internal Dictionary<string, object> NameScope;

        public FrameworkElement()
        {
            this.Width = double.NaN;
            this.Height = double.NaN;
        }

        public string Name { get; set; }
        public object Tag
        {
            get { return this.GetValue(TagProperty); }
            set { this.SetValue(TagProperty, value); }
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public DependencyObject Parent { get { return this.ParentElement; } }
        internal FrameworkElement ParentElement { get; private set; }

        public ResourceDictionary Resources
        {
            get { return this.resources ?? (this.resources = new ResourceDictionary()); }
            set { this.resources = value; }
        }

        public object DataContext
        {
            get { return this.GetValue(DataContextProperty); }
            set { this.SetValue(DataContextProperty, value); }
        }

        public event RoutedEventHandler Loaded;

        internal void RaiseLoaded()
        {
            if (this.Loaded != null)
                this.Loaded(this, new RoutedEventArgs { OriginalSource = this });
        }

        /// <summary>
        /// DataContext is inherited: without a local value it is the parent's.
        /// </summary>
        public override object GetValue(DependencyProperty dp)
        {
            if (dp == DataContextProperty && !this.HasLocalValue(dp))
                return this.ParentElement == null ? null : this.ParentElement.DataContext;
            return base.GetValue(dp);
        }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == DataContextProperty)
                this.OnContextChanged();
        }

        /// <summary>
        /// Bindings without a Source follow the inherited DataContext, down the tree.
        /// </summary>
        internal void OnContextChanged()
        {
            foreach (var expression in this.Bindings.Values.ToList())
                if (expression.FollowsContext && expression.TargetProperty != DataContextProperty)
                    expression.Refresh();
            foreach (var child in this.LogicalChildren.ToList())
                child.OnParentContextChanged();
        }

        private void OnParentContextChanged()
        {
            var own = this.GetBindingExpression(DataContextProperty);
            if (own != null && own.FollowsContext)
                own.Refresh();
            else if (!this.HasLocalValue(DataContextProperty))
                this.OnContextChanged();
        }

        internal void SetParent(FrameworkElement parent)
        {
            this.ParentElement = parent;
            if (parent != null)
                this.OnParentContextChanged();
        }

        /// <summary>
        /// Makes the new child this element's and lets go of the old one.
        /// </summary>
        internal void Adopt(object oldChild, object newChild)
        {
            var old = oldChild as FrameworkElement;
            if (old != null)
                old.SetParent(null);
            var element = newChild as FrameworkElement;
            if (element != null)
                element.SetParent(this);
        }

        internal static IEnumerable<FrameworkElement> Only(object child)
        {
            var element = child as FrameworkElement;
            return element == null ? Enumerable.Empty<FrameworkElement>() : new[] { element };
        }

        internal virtual IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Enumerable.Empty<FrameworkElement>(); }
        }

        public object FindName(string name)
        {
            for (FrameworkElement e = this; e != null; e = e.ParentElement)
            {
                if (e.NameScope != null)
                {
                    object found;
                    return e.NameScope.TryGetValue(name, out found) ? found : null;
                }
            }
            return null;
        }

        /// <summary>
        /// Stops every binding of this element and of its subtree.
        /// </summary>
        internal void DetachBindings()
        {
            foreach (var expression in this.Bindings.Values)
                expression.Detach();
            foreach (var child in this.LogicalChildren)
                child.DetachBindings();
        }
    }

    public class ResourceDictionary
    {
        private readonly Dictionary<object, object> entries = new Dictionary<object, object>();

        /// <summary>
        /// The theme resources of the phone that the program uses.
        /// </summary>
        internal static readonly Dictionary<object, object> Theme = new Dictionary<object, object>
        {
            { "PhoneLightThemeVisibility", Visibility.Collapsed },
            { "PhoneForegroundBrush", new SolidColorBrush(Colors.White) },
            { "PhoneFontFamilyNormal", "Segoe WP" },
            { "PhoneFontSizeNormal", 20.0 },
        };

        /// <summary>
        /// A missing key falls back to the application's resources, then to the theme.
        /// </summary>
        public object this[object key]
        {
            get
            {
                object value;
                return this.entries.TryGetValue(key, out value) ? value : FindGlobal(key);
            }
            set { this.entries[key] = value; }
        }

        public void Add(object key, object value)
        {
            this.entries.Add(key, value);
        }

        public bool Contains(object key)
        {
            return this.entries.ContainsKey(key);
        }

        internal static object FindGlobal(object key)
        {
            object value;
            var app = Application.Current;
            if (app != null && app.Resources.entries.TryGetValue(key, out value))
                return value;
            return Theme.TryGetValue(key, out value) ? value : null;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs { }

    public class Application
    {
        public Application()
        {
            Current = this;
            this.Resources = new ResourceDictionary();
            this.ApplicationLifetimeObjects = new ArrayList();
            this.Host = new Interop.SilverlightHost();
        }

        public static Application Current { get; internal set; }
        public ResourceDictionary Resources { get; set; }
        public UIElement RootVisual { get; set; }
        public IList ApplicationLifetimeObjects { get; private set; }
        public Interop.SilverlightHost Host { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Applies the XAML that the program embeds under this path to the given root object.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Markup.XamlLoader.Load(component, resourceLocator);
        }
    }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None, OK, Cancel, Yes, No }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, string.Empty, MessageBoxButton.OK);
        }

        /// <summary>
        /// The phone asks its user; an OK-only box always gives OK.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            string answer = Microsoft.Phone.Device.Ask("[message] " + (string.IsNullOrEmpty(caption) ? string.Empty : caption + ": ") + messageBoxText);
            if (button == MessageBoxButton.OKCancel && answer != null && answer.Trim().Equals("cancel", StringComparison.OrdinalIgnoreCase))
                return MessageBoxResult.Cancel;
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public SilverlightHost()
        {
            this.Settings = new Settings();
        }

        public Settings Settings { get; private set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.ComponentModel
{
    public static class DesignerProperties
    {
        /// <summary>
        /// The phone is never a designer.
        /// </summary>
        public static bool IsInDesignTool
        {
            get { return false; }
        }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// The application's settings dictionary, kept in memory for the life of the process.
    /// </summary>
    public sealed class IsolatedStorageSettings
    {
        private static readonly IsolatedStorageSettings application = new IsolatedStorageSettings();
        private readonly Dictionary<string, object> entries = new Dictionary<string, object>();

        private IsolatedStorageSettings() { }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return application; }
        }

        public object this[string key]
        {
            get { return this.entries[key]; }
            set { this.entries[key] = value; }
        }

        public void Add(string key, object value)
        {
            this.entries.Add(key, value);
        }

        public bool Contains(string key)
        {
            return this.entries.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            return this.entries.Remove(key);
        }
    }
}

namespace System.Windows.Ink
{
    internal class Placeholder { }
}

namespace System.Windows.Documents
{
    internal class Placeholder { }
}

namespace System.Windows.Media.Animation
{
    internal class Placeholder { }
}
