// Stand-in for the Windows Runtime: Windows.UI.Xaml dependency properties (a value store with metadata defaults and change callbacks).
using System;
using System.Collections.Generic;

namespace Windows.UI.Xaml
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }

        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    /// <summary>
    /// A property key. As in Windows, Register refuses a default of another type than the
    /// property's, and a name registered twice for the same owner.
    /// </summary>
    public sealed class DependencyProperty
    {
        private static readonly HashSet<string> s_registered = new HashSet<string>();

        private readonly PropertyMetadata metadata;

        private DependencyProperty(string name, Type propertyType, PropertyMetadata metadata)
        {
            Name = name;
            PropertyType = propertyType;
            this.metadata = metadata;
        }

        internal string Name { get; private set; }

        internal Type PropertyType { get; private set; }

        internal object DefaultValue
        {
            get
            {
                if (metadata != null && metadata.DefaultValue != null)
                {
                    return metadata.DefaultValue;
                }

                return PropertyType.IsValueType ? Activator.CreateInstance(PropertyType) : null;
            }
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            if (typeMetadata != null && typeMetadata.DefaultValue != null && !propertyType.IsInstanceOfType(typeMetadata.DefaultValue))
            {
                throw new ArgumentException("The default value of " + name + " is not a " + propertyType.Name + ".");
            }

            lock (s_registered)
            {
                if (!s_registered.Add(ownerType.FullName + "." + name))
                {
                    throw new InvalidOperationException(name + " is already registered for " + ownerType.Name + ".");
                }
            }

            return new DependencyProperty(name, propertyType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(name, propertyType, defaultMetadata);
        }

        public PropertyMetadata GetMetadata(Type forType)
        {
            return metadata;
        }
    }

    /// <summary>
    /// GetValue and SetValue here work from any thread; Windows throws when a DependencyObject is
    /// used off the thread it belongs to.
    /// </summary>
    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        /// <summary>Raised after any property of this object changed (used by bindings to it).</summary>
        internal event Action<DependencyProperty> ValueChanged;

        public object GetValue(DependencyProperty dp)
        {
            object value;
            if (values.TryGetValue(dp, out value))
            {
                return value;
            }

            return dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object oldValue = GetValue(dp);
            values[dp] = value;

            if (!Equals(oldValue, value))
            {
                PropertyMetadata metadata = dp.GetMetadata(GetType());
                if (metadata != null && metadata.PropertyChangedCallback != null)
                {
                    metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(oldValue, value));
                }

                OnValueChanged(dp, oldValue, value);

                if (ValueChanged != null)
                {
                    ValueChanged(dp);
                }
            }
        }

        internal bool HasLocalValue(DependencyProperty dp)
        {
            return values.ContainsKey(dp);
        }

        /// <summary>What a stand-in class does when one of its own properties changes.</summary>
        internal virtual void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
        }
    }
}
