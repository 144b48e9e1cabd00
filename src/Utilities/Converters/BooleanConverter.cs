/*
 * Provides three XAML binding converters that map a bool to its negation or to a Visibility. Each
 * one treats a non-bool input, null included, as false, and each ConvertBack undoes its Convert.
 */
using System;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml;
using Windows.UI;

namespace Common.Utilities.Converters
{
    public sealed class BooleanNegationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // A non-bool input gives true, the negation of false. ConvertBack reuses this
            // expression because negation is its own inverse.
            return !(value is bool) || !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return !(value is bool) || !(bool)value;
        }
    }

    public sealed class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // Null becomes false, so an unset binding collapses the element.
            if (value == null)
                value = false;

            return value is bool && (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value is Visibility && ((Visibility)value) == Visibility.Visible;
        }
    }

    public sealed class BooleanNegationToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // Works the other way round from BooleanToVisibilityConverter: true collapses the
            // element, and anything else leaves it visible.
            return value is bool && (bool)value ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value is Visibility && ((Visibility)value) == Visibility.Collapsed;
        }
    }
}
