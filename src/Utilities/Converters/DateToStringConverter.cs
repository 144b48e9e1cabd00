/*
 * Binding converter that shows a DateTime as text with a two-digit month, a two-digit day and a
 * four-digit year, separated by dashes. Any other value becomes an empty string, and converting
 * back ignores the input and yields the current time.
 */
using System;
using Windows.UI.Xaml.Data;

namespace Common.Utilities.Converters
{
    public sealed class DateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            string data = string.Empty;
            if (value is DateTime)
            {
                data = ((DateTime) value).ToString("MM-dd-yyyy");
            }
            return data;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return DateTime.Now;
        }
    }
}
