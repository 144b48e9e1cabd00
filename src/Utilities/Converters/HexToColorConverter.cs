/*
 * Converts a packed 32-bit ARGB uint to a XAML Color and back, for data bindings. Convert reads
 * alpha from the top byte down to blue in the lowest byte; any value that is not a uint gives
 * Transparent. ConvertBack packs a Color the same way and returns 0 for non-Color input.
 */
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Common.Utilities.Converters
{
    public class HexToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            Color returnVal = Colors.Transparent;

            if (value != null && value is uint)
            {
                uint iVal = (uint)value;
                // Each mask keeps one byte and the shift moves it into the low 8 bits; for
                // example, 0x80FF0000 gives a=0x80, r=0xFF, g=0, b=0, a half-transparent red.
                byte a = (byte)((iVal & 0xff000000) >> ((3) * 8));
                byte r = (byte)((iVal & 0x00ff0000) >> ((2) * 8));
                byte g = (byte)((iVal & 0x0000ff00) >> ((1) * 8));
                byte b = (byte)((iVal & 0x000000ff));

                returnVal = Color.FromArgb(a, r,g,b);
            }

            return returnVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            uint returnVal = 0;

            if (value != null && value is Color)
            {
                Color color = (Color) value;
                byte a = color.A;
                byte r = color.R;
                byte g = color.G;
                byte b = color.B;

                // Shifts of 24, 16, 8 and 0 put each channel in its own byte, so the additions
                // never carry and the result matches what Convert unpacks.
                returnVal = ((uint)a << 3*8) + ((uint)r << 2*8) + ((uint)g << 1*8) + (uint) b;
            }

            return returnVal;
        }
    }
}
