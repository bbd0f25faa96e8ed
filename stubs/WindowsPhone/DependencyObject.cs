// Stand-in for the phone's runtime (Silverlight): dependency properties with defaults and
// changed callbacks, kept per object in a dictionary.
using System;
using System.Collections.Generic;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) : this(null, propertyChangedCallback) { }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            Callback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }
        internal PropertyChangedCallback Callback { get; private set; }
    }

    public class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property)
        {
            Property = property;
        }

        public DependencyProperty Property { get; private set; }
    }

    public class DependencyProperty
    {
        internal Type PropertyType;
        internal PropertyMetadata Metadata;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            DependencyProperty dp = new DependencyProperty();
            dp.PropertyType = propertyType;
            dp.Metadata = typeMetadata ?? new PropertyMetadata(null, null);
            return dp;
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Register(name, propertyType, ownerType, defaultMetadata);
        }

        internal object DefaultValue
        {
            get
            {
                if (Metadata.DefaultValue == null && PropertyType.IsValueType)
                {
                    return Activator.CreateInstance(PropertyType);
                }
                return Metadata.DefaultValue;
            }
        }
    }

    public class DependencyObject
    {
        private Dictionary<DependencyProperty, object> mValues = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return mValues.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            mValues[dp] = value;
            if (!Equals(old, value) && dp.Metadata.Callback != null)
            {
                // Only the property reaches the callback here, while on the phone
                // DependencyPropertyChangedEventArgs also carries OldValue and NewValue.
                dp.Metadata.Callback(this, new DependencyPropertyChangedEventArgs(dp));
            }
        }
    }
}
