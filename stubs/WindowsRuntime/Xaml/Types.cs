// Stand-in for the Windows Runtime: Windows.UI.Xaml value types and enumerations.
using System;

namespace Windows.UI.Xaml
{
    public enum Visibility
    {
        Visible = 0,
        Collapsed = 1
    }

    public enum HorizontalAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Stretch = 3
    }

    public enum VerticalAlignment
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Stretch = 3
    }

    public enum TextWrapping
    {
        NoWrap = 1,
        Wrap = 2
    }

    public enum FocusState
    {
        Programmatic = 3
    }

    public enum GridUnitType
    {
        Auto = 0,
        Pixel = 1,
        Star = 2
    }

    public struct Thickness
    {
        public Thickness(double uniformLength)
            : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct GridLength
    {
        public GridLength(double pixels)
            : this(pixels, GridUnitType.Pixel)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; private set; }

        public GridUnitType GridUnitType { get; private set; }

        public static GridLength Auto
        {
            get { return new GridLength(1, GridUnitType.Auto); }
        }
    }

    public struct Duration
    {
        /// <summary>
        /// The time span is dropped here; the Windows Duration keeps it and exposes it as TimeSpan.
        /// </summary>
        public Duration(TimeSpan timeSpan)
        {
        }
    }
}
