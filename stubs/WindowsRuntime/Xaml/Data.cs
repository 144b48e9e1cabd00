// Stand-in for the Windows Runtime: Windows.UI.Xaml.Data bindings (Path on Source, ElementName or the data context; a binding that does not fit is ignored).
using System;
using System.ComponentModel;
using System.Reflection;

namespace Windows.UI.Xaml
{
    public sealed class PropertyPath : DependencyObject
    {
        public PropertyPath(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}

namespace Windows.UI.Xaml.Data
{
    /// <summary>
    /// Windows also defines OneTime = 2, which is absent here.
    /// </summary>
    public enum BindingMode
    {
        OneWay = 1,
        TwoWay = 3
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, string language);

        object ConvertBack(object value, Type targetType, object parameter, string language);
    }

    public class BindingBase : DependencyObject
    {
    }

    public class Binding : BindingBase
    {
        public Binding()
        {
            Mode = BindingMode.OneWay;
        }

        public PropertyPath Path { get; set; }
        public object Source { get; set; }
        public string ElementName { get; set; }
        public IValueConverter Converter { get; set; }
        public BindingMode Mode { get; set; }
    }

    /// <summary>One binding set on one property of an element.</summary>
    internal sealed class BindingConnection
    {
        private readonly FrameworkElement target;
        private readonly DependencyProperty property;
        private readonly Binding binding;
        private object source;
        private PropertyInfo sourceProperty;
        private bool updatingTarget;

        public BindingConnection(FrameworkElement target, DependencyProperty property, Binding binding)
        {
            this.target = target;
            this.property = property;
            this.binding = binding;
        }

        /// <summary>Finds the source and sets the target from it; does nothing if the binding does not fit.</summary>
        public void Connect()
        {
            Disconnect();
            if (binding == null)
            {
                return;
            }

            object newSource;
            if (binding.ElementName != null)
            {
                FrameworkElement root = target;
                while (root.Parent is FrameworkElement)
                {
                    root = (FrameworkElement)root.Parent;
                }

                newSource = root.FindName(binding.ElementName);
            }
            else
            {
                newSource = binding.Source ?? target.DataContext;
            }

            string path = binding.Path == null ? null : binding.Path.Path;
            if (newSource == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(path) && path != ".")
            {
                sourceProperty = XamlLoader.FindProperty(newSource.GetType(), path);
                if (sourceProperty == null)
                {
                    return;
                }
            }

            source = newSource;
            if (source is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)source).PropertyChanged += SourcePropertyChanged;
            }

            if (source is DependencyObject)
            {
                ((DependencyObject)source).ValueChanged += SourceValueChanged;
            }

            UpdateTarget();
        }

        public void Disconnect()
        {
            if (source is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)source).PropertyChanged -= SourcePropertyChanged;
            }

            if (source is DependencyObject)
            {
                ((DependencyObject)source).ValueChanged -= SourceValueChanged;
            }

            source = null;
            sourceProperty = null;
        }

        /// <summary>A TwoWay binding writes a changed target value back to the source property.</summary>
        public void TargetChanged(object value)
        {
            if (updatingTarget || binding.Mode != BindingMode.TwoWay || sourceProperty == null || !sourceProperty.CanWrite)
            {
                return;
            }

            try
            {
                if (binding.Converter != null)
                {
                    value = binding.Converter.ConvertBack(value, sourceProperty.PropertyType, null, null);
                }

                sourceProperty.SetValue(source, XamlLoader.ConvertValue(value, sourceProperty.PropertyType));
            }
            catch (Exception)
            {
                // Ignored, as in Windows.
            }
        }

        private void SourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sourceProperty == null || string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == sourceProperty.Name)
            {
                UpdateTarget();
            }
        }

        private void SourceValueChanged(DependencyProperty dp)
        {
            if (sourceProperty != null && dp.Name == sourceProperty.Name)
            {
                UpdateTarget();
            }
        }

        private void UpdateTarget()
        {
            object value;
            try
            {
                value = sourceProperty == null ? source : sourceProperty.GetValue(source);
                if (binding.Converter != null)
                {
                    // Convert here and ConvertBack in TargetChanged both get null for the
                    // parameter and the language; the Windows Binding passes its
                    // ConverterParameter and ConverterLanguage, which this Binding does not have.
                    value = binding.Converter.Convert(value, property.PropertyType, null, null);
                }

                value = XamlLoader.ConvertValue(value, property.PropertyType);
            }
            catch (Exception)
            {
                // A value that cannot be read or converted is ignored, as in Windows.
                return;
            }

            updatingTarget = true;
            try
            {
                target.SetValue(property, value);
            }
            finally
            {
                updatingTarget = false;
            }
        }
    }
}
