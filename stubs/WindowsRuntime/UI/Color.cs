// Stand-in for the Windows Runtime: Windows.UI colours.
using System;

namespace Windows.UI
{
    /// <summary>
    /// Unlike Windows.UI.Color, this stub declares no == or != operators, so compare colours with
    /// Equals.
    /// </summary>
    public struct Color : IEquatable<Color>
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public bool Equals(Color other)
        {
            return A == other.A && R == other.R && G == other.G && B == other.B;
        }

        public override bool Equals(object obj)
        {
            return obj is Color && Equals((Color)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(A, R, G, B);
        }
    }

    public static class Colors
    {
        public static Color Transparent
        {
            get { return Color.FromArgb(0, 255, 255, 255); }
        }
    }
}
