// Stand-in for the phone's runtime (Silverlight): brushes, colours, fonts, lines and the visual
// tree walk. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        /// <summary>
        /// A colour by name of Colors, or #AARRGGBB / #RRGGBB.
        /// </summary>
        internal static Color Parse(string text)
        {
            if (text.StartsWith("#"))
            {
                uint v = uint.Parse(text.Substring(1), NumberStyles.HexNumber);
                if (text.Length == 7) v |= 0xFF000000;
                return FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            }
            // Only names that Colors defines here are found, and other names fail on a null
            // property, while phone XAML also knows names such as Red or Blue.
            return (Color)typeof(Colors).GetProperty(text).GetValue(null);
        }
    }

    public static class Colors
    {
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color LightGray { get { return Color.FromArgb(255, 211, 211, 211); } }
    }

    public abstract class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class FontFamily
    {
        /// <summary>
        /// The family name is dropped here, while on the phone FontFamily keeps it as Source.
        /// </summary>
        public FontFamily(string familyName)
        {
        }
    }

    public abstract class Transform
    {
    }

    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            return ((UIElement)reference).VisualChildren.Count();
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((UIElement)reference).VisualChildren.ElementAt(childIndex);
        }
    }
}

namespace System.Windows.Shapes
{
    using System.Windows.Media;

    public class Line : FrameworkElement
    {
        public double X1 { get; set; }
        public double X2 { get; set; }
        public double StrokeThickness { get; set; }
        public Brush Stroke { get; set; }
    }
}
