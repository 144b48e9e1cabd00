/*
 * Converts between a Color and a SolidColorBrush for XAML data binding: Convert wraps a Color in a
 * new brush, and ConvertBack reads the brush's Color back out.
 */
using Windows.UI;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;

namespace Common.Utilities.Converters
{
    /// <summary>
    /// Converts Color to SolidColorBrush
    /// </summary>
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, string language)
        {
            // Any value that is not a Color, including null, yields null rather than a brush.
            SolidColorBrush brush = null;
            if (value != null && value is Color)
            {
                Color color = (Color)value;
                brush = new SolidColorBrush(color);
            }
            return brush;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, string language)
        {
            // Input that is not a SolidColorBrush, including null, comes back as Transparent.
            Color color = Colors.Transparent;
            if (value != null && value is SolidColorBrush)
            {

                SolidColorBrush brush = (SolidColorBrush)value;
                color = brush.Color;
            }
            return color;
        }
    }
}
