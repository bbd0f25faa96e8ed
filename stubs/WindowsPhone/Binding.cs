// Stand-in for the phone's runtime (Silverlight): {Binding Path} against the inherited
// DataContext, with Converter and ConverterParameter, following INotifyPropertyChanged.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>
    /// Only Path, Converter and ConverterParameter exist; Mode, Source, ElementName and the other
    /// settings of Silverlight's Binding are absent.
    /// </summary>
    public class Binding
    {
        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
    }

    public class BindingExpression
    {
        private FrameworkElement mTarget;
        private PropertyInfo mProperty;
        private Binding mBinding;
        private List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> mWatched =
            new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();

        internal BindingExpression(FrameworkElement target, PropertyInfo property, Binding binding)
        {
            mTarget = target;
            mProperty = property;
            mBinding = binding;
        }

        /// <summary>
        /// Walks the path from the DataContext, watching each object on it. A path that can't be
        /// followed leaves a reference-typed target null and a value-typed one as it is.
        /// </summary>
        internal void Refresh()
        {
            foreach (var w in mWatched) w.Key.PropertyChanged -= w.Value;
            mWatched.Clear();

            object value = mTarget.DataContext;
            string path = mBinding.Path;
            bool resolved = true;
            if (!string.IsNullOrEmpty(path) && path != ".")
            {
                foreach (string step in path.Split('.'))
                {
                    if (value == null)
                    {
                        resolved = false;
                        break;
                    }
                    INotifyPropertyChanged source = value as INotifyPropertyChanged;
                    if (source != null)
                    {
                        string name = step;
                        PropertyChangedEventHandler handler = (s, e) =>
                        {
                            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name) Refresh();
                        };
                        source.PropertyChanged += handler;
                        mWatched.Add(new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>(source, handler));
                    }
                    PropertyInfo p = value.GetType().GetProperty(step);
                    value = p == null ? null : p.GetValue(value);
                    resolved = p != null;
                }
            }
            if (!resolved || (value == null && mTarget.DataContext == null))
            {
                if (!mProperty.PropertyType.IsValueType) mProperty.SetValue(mTarget, null);
                return;
            }
            if (mBinding.Converter != null)
            {
                // Values only flow from source to target: ConvertBack is never called and the
                // target is never written back, unlike Silverlight's TwoWay mode.
                value = mBinding.Converter.Convert(value, mProperty.PropertyType, mBinding.ConverterParameter, CultureInfo.CurrentCulture);
            }
            if (value == null)
            {
                if (mProperty.PropertyType.IsValueType) return;
            }
            else if (mProperty.PropertyType == typeof(string))
            {
                value = value.ToString();
            }
            else if (!mProperty.PropertyType.IsInstanceOfType(value))
            {
                value = System.Convert.ChangeType(value, mProperty.PropertyType, CultureInfo.InvariantCulture);
            }
            mProperty.SetValue(mTarget, value);
        }
    }
}
