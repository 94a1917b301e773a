// Stand-in for the Silverlight for Windows Phone 7 SDK (System.Windows.Data): {Binding} with a
// dotted Path, Mode, Converter, ConverterParameter and Source, following INotifyPropertyChanged at
// each step of the path; TwoWay bindings write target changes back at once.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public enum BindingMode { OneWay, TwoWay }

    public class Binding
    {
        public Binding(string path)
        {
            this.Path = path;
        }

        public string Path { get; set; }
        public BindingMode Mode { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
    }

    public class BindingExpression
    {
        private readonly List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> subscriptions =
            new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();
        private object leaf;
        private PropertyInfo leafProperty;
        private bool updatingTarget;
        private bool updatingSource;
        private bool detached;

        internal BindingExpression(DependencyObject target, DependencyProperty property, Binding binding)
        {
            this.Target = target;
            this.TargetProperty = property;
            this.ParentBinding = binding;
        }

        public Binding ParentBinding { get; private set; }
        internal DependencyObject Target { get; private set; }
        internal DependencyProperty TargetProperty { get; private set; }

        /// <summary>
        /// True when the source is the inherited DataContext (no Source given).
        /// </summary>
        internal bool FollowsContext
        {
            get { return this.ParentBinding.Source == null; }
        }

        private object SourceObject
        {
            get
            {
                if (!this.FollowsContext)
                    return this.ParentBinding.Source;
                var element = this.Target as FrameworkElement;
                if (element == null)
                    return null;
                // A binding of DataContext itself reads the parent's.
                if (this.TargetProperty == FrameworkElement.DataContextProperty)
                    return element.ParentElement == null ? null : element.ParentElement.DataContext;
                return element.DataContext;
            }
        }

        /// <summary>
        /// Reads the source along the path and sets the target.
        /// </summary>
        internal void Refresh()
        {
            if (this.detached)
                return;
            this.Unsubscribe();
            object value = this.SourceObject;
            this.leaf = null;
            this.leafProperty = null;
            string path = this.ParentBinding.Path;
            if (!string.IsNullOrEmpty(path) && path != ".")
            {
                string[] steps = path.Split('.');
                for (int i = 0; i < steps.Length && value != null; i++)
                {
                    string step = steps[i];
                    var notifier = value as INotifyPropertyChanged;
                    if (notifier != null)
                    {
                        PropertyChangedEventHandler handler = (s, e) =>
                        {
                            if (!this.updatingSource && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == step))
                                this.Refresh();
                        };
                        notifier.PropertyChanged += handler;
                        this.subscriptions.Add(new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>(notifier, handler));
                    }
                    var property = FindProperty(value.GetType(), step);
                    this.leaf = value;
                    this.leafProperty = property;
                    value = property == null ? null : property.GetValue(value, null);
                }
                if (this.leafProperty == null)
                    value = null;
            }
            if (this.ParentBinding.Converter != null)
                value = this.ParentBinding.Converter.Convert(value, this.TargetProperty.PropertyType, this.ParentBinding.ConverterParameter, CultureInfo.CurrentCulture);
            object converted;
            if (!TryConvert(value, this.TargetProperty.PropertyType, CultureInfo.CurrentCulture, out converted))
                return;
            this.updatingTarget = true;
            try
            {
                this.Target.SetValue(this.TargetProperty, converted);
            }
            finally
            {
                this.updatingTarget = false;
            }
        }

        /// <summary>
        /// Pushes the target's current value to the source.
        /// </summary>
        public void UpdateSource()
        {
            if (this.detached || this.leaf == null || this.leafProperty == null || !this.leafProperty.CanWrite)
                return;
            object value = this.Target.GetValue(this.TargetProperty);
            Type type = this.leafProperty.PropertyType;
            if (this.ParentBinding.Converter != null)
                value = this.ParentBinding.Converter.ConvertBack(value, type, this.ParentBinding.ConverterParameter, CultureInfo.CurrentCulture);
            object converted;
            // A value that doesn't convert is dropped.
            if (!TryConvert(value, type, CultureInfo.CurrentCulture, out converted))
                return;
            this.updatingSource = true;
            try
            {
                this.leafProperty.SetValue(this.leaf, converted, null);
            }
            finally
            {
                this.updatingSource = false;
            }
        }

        /// <summary>
        /// A value set on the target from outside the binding goes to the source of a TwoWay
        /// binding when it changed, and ends any other binding even when it is equal.
        /// </summary>
        internal void WriteBack(bool changed)
        {
            if (this.updatingTarget)
                return;
            if (this.ParentBinding.Mode == BindingMode.TwoWay)
            {
                // Every change of the target reaches the source at once here, including
                // TextBox.Text, which the phone writes back only when the box loses focus.
                if (changed)
                    this.UpdateSource();
            }
            else
            {
                this.Detach();
                this.Target.Bindings.Remove(this.TargetProperty);
            }
        }

        internal void Detach()
        {
            this.detached = true;
            this.Unsubscribe();
        }

        private void Unsubscribe()
        {
            foreach (var subscription in this.subscriptions)
                subscription.Key.PropertyChanged -= subscription.Value;
            this.subscriptions.Clear();
        }

        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                // Indexed properties are skipped and each path step is only a property name,
                // whereas the phone's binding paths also accept indexers such as Items[0].
                if (property != null && property.GetIndexParameters().Length == 0)
                    return property;
            }
            return null;
        }

        /// <summary>
        /// Converts a value to the given type: strings by ToString, numbers and enums from their
        /// text, images and brushes from a path or colour.
        /// </summary>
        internal static bool TryConvert(object value, Type type, CultureInfo culture, out object result)
        {
            result = null;
            if (value == null)
            {
                if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                    result = Activator.CreateInstance(type);
                return true;
            }
            if (type.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }
            if (type == typeof(string))
            {
                result = value.ToString();
                return true;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                string text = value as string;
                if (target.IsEnum)
                    result = text != null ? Enum.Parse(target, text, true) : Enum.ToObject(target, value);
                else if (target == typeof(Uri) && text != null)
                    result = new Uri(text, UriKind.RelativeOrAbsolute);
                else if (target == typeof(ImageSource) && text != null)
                    result = new BitmapImage(new Uri(text, UriKind.RelativeOrAbsolute));
                else if (target == typeof(Brush) && text != null)
                    result = new SolidColorBrush(Color.Parse(text));
                else if (target == typeof(Color) && text != null)
                    result = Color.Parse(text);
                else if (text != null && text.Length == 0 && target.IsValueType)
                    return false;
                else
                    result = System.Convert.ChangeType(value, target, culture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
