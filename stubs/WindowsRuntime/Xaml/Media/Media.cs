// Stand-in for the Windows Runtime: Windows.UI.Xaml.Media brushes, image sources and transforms (kept as values; nothing is drawn).
using System;
using Windows.Foundation;

namespace Windows.UI.Xaml.Media
{
    public enum Stretch
    {
        None = 0,
        Fill = 1,
        Uniform = 2,
        UniformToFill = 3
    }

    public enum AlignmentX
    {
        Left = 0,
        Center = 1
    }

    public class Brush : DependencyObject
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class TileBrush : Brush
    {
        public TileBrush()
        {
            Stretch = Stretch.Fill;
            AlignmentX = AlignmentX.Center;
        }

        public Stretch Stretch { get; set; }

        public AlignmentX AlignmentX { get; set; }
    }

    public sealed class ImageBrush : TileBrush
    {
        public ImageSource ImageSource { get; set; }
    }

    public class ImageSource : DependencyObject
    {
    }

    /// <summary>Moves by the offset between two elements.</summary>
    public class GeneralTransform : DependencyObject
    {
        private readonly double offsetX;
        private readonly double offsetY;

        internal GeneralTransform(double offsetX, double offsetY)
        {
            this.offsetX = offsetX;
            this.offsetY = offsetY;
        }

        /// <summary>
        /// Only the offset is applied; a transform from the Windows TransformToVisual also includes
        /// the render transforms of the elements in between.
        /// </summary>
        public Rect TransformBounds(Rect rect)
        {
            return new Rect(rect.X + offsetX, rect.Y + offsetY, rect.Width, rect.Height);
        }
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}
