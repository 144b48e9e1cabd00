// Stand-in for the Windows Runtime: Windows.Foundation (geometry structs, event and async types).
using System;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    /// <summary>Only the parameter type of WorkItemHandler: asynchronous members here return Task.</summary>
    public interface IAsyncAction
    {
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size : IEquatable<Size>
    {
        /// <summary>
        /// Negative sizes are stored as given, but the Windows Runtime projection's Size throws on
        /// a negative width or height.
        /// </summary>
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }

        public static Size Empty
        {
            get { return new Size(double.NegativeInfinity, double.NegativeInfinity); }
        }

        public bool Equals(Size other)
        {
            return Width.Equals(other.Width) && Height.Equals(other.Height);
        }

        public override bool Equals(object obj)
        {
            return obj is Size && Equals((Size)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Width, Height);
        }

        public static bool operator ==(Size size1, Size size2)
        {
            return size1.Equals(size2);
        }

        public static bool operator !=(Size size1, Size size2)
        {
            return !size1.Equals(size2);
        }
    }

    public struct Rect
    {
        /// <summary>
        /// A negative width or height is kept here too, where the projection's Rect throws. Right
        /// and Bottom are plain sums even for an empty rect, for which the projection gives
        /// negative infinity.
        /// </summary>
        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public double Left
        {
            get { return X; }
        }

        public double Top
        {
            get { return Y; }
        }

        public double Right
        {
            get { return X + Width; }
        }

        public double Bottom
        {
            get { return Y + Height; }
        }
    }
}
