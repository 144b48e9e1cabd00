/*
 * Binding converter that collapses an element's height to 0 when the value is true, and otherwise
 * leaves it NaN, which XAML treats as Auto.
 */
using System;
using Windows.UI.Xaml.Data;

namespace Common.Utilities.Converters
{
    public sealed class BooleanToHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            return (value is bool && (bool)value) ? 0d : double.NaN;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            // Only an exact 0 maps back to true; NaN or any other height gives false.
            return (value is double && (double)value == 0);
        }
    }
}
