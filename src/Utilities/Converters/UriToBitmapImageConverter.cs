/*
 * Binding converter between a Uri and a BitmapImage loaded from it. Going forward, it always hands
 * the binding an image object, never null. Going back, it yields the image's UriSource, or null
 * for anything else.
 */
using System;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media.Imaging;

namespace Common.Utilities.Converters
{
    public class UriToBitmapImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // This image is created before the try block. A null or non-Uri value, or a
            // construction that throws, therefore still returns an image with no source instead of
            // null.
            var bitmapImage = new BitmapImage();

            try
            {
                var uri = value as Uri;

                if (uri != null)
                {
                    bitmapImage = new BitmapImage(uri);
                }
            }
            catch (Exception)
            {
                // Intentionally left empty
            }

            return bitmapImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            Uri uri = null;

            try
            {
                var bitmapImage = value as BitmapImage;

                // Any value that is not a BitmapImage, or an image without a source, leaves the
                // result null.
                if (bitmapImage != null && bitmapImage.UriSource != null)
                {
                    uri = bitmapImage.UriSource;
                }
            }
            catch (Exception)
            {
                // Intentionally left empty
            }

            return uri;
        }
    }
}
