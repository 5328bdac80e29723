// Stand-in for Xamarin.Forms: geometry, colour and enum values.
using System;
using System.Globalization;

namespace Xamarin.Forms
{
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

    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rectangle
    {
        public Rectangle(double x, double y, double width, double height)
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
    }

    public struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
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

    public struct LayoutOptions
    {
        /// <summary>
        /// All six values are the same empty struct, so they cannot be told apart and carry no
        /// alignment or expand flag, unlike Xamarin.Forms, where each has its own.
        /// </summary>
        public static readonly LayoutOptions Start = new LayoutOptions(), Center = new LayoutOptions(), End = new LayoutOptions(),
            CenterAndExpand = new LayoutOptions(), EndAndExpand = new LayoutOptions(), FillAndExpand = new LayoutOptions();
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type = GridUnitType.Absolute)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public static GridLength Star => new GridLength(1, GridUnitType.Star);
    }

    public struct Color : IEquatable<Color>
    {
        /// <summary>
        /// Components are stored as given, so FromRgba(510, 0, 0, 255) gives R = 2, whereas
        /// Xamarin.Forms clamps each component to the 0 to 1 range.
        /// </summary>
        public Color(double r, double g, double b, double a = 1)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }

        public static readonly Color Default = new Color(-1, -1, -1, -1);
        public static readonly Color Transparent = new Color(1, 1, 1, 0);
        public static readonly Color White = new Color(1, 1, 1);
        public static readonly Color Black = new Color(0, 0, 0);

        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);

        public static Color FromHex(string hex)
        {
            hex = hex.TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
            {
                hex = string.Concat(Array.ConvertAll(hex.ToCharArray(), c => new string(c, 2)));
            }
            uint v = uint.Parse(hex, NumberStyles.HexNumber);
            int a = hex.Length == 8 ? (int)(v >> 24) : 255;
            return FromRgba((int)(v >> 16) & 255, (int)(v >> 8) & 255, (int)v & 255, a);
        }

        public static Color FromName(string name)
        {
            if (name == "Transparent")
            {
                return Transparent;
            }
            var c = System.Drawing.Color.FromName(name);
            if (!c.IsKnownColor)
            {
                throw new FormatException("Unknown colour " + name);
            }
            return FromRgba(c.R, c.G, c.B, c.A);
        }

        public Color MultiplyAlpha(double alpha) => new Color(R, G, B, A * alpha);

        public bool Equals(Color other) => R == other.R && G == other.G && B == other.B && A == other.A;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(R, G, B, A);
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public override string ToString() => $"[Color: A={A}, R={R}, G={G}, B={B}]";
    }

    [Flags]
    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

    [Flags]
    public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }

    [Flags]
    public enum AbsoluteLayoutFlags { None = 0, XProportional = 1, YProportional = 2, WidthProportional = 4, HeightProportional = 8, PositionProportional = 3, SizeProportional = 12, All = 15 }

    public enum TextAlignment { Start, Center, End }
    public enum StackOrientation { Vertical, Horizontal }
    public enum SeparatorVisibility { Default, None }
    public enum NamedSize { Default, Micro, Small, Medium, Large }
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }
}

namespace Xamarin.Forms.Layouts
{
    public enum FlexJustify { Start, Center, End, SpaceBetween, SpaceAround, SpaceEvenly }
}
