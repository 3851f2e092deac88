/*
 * Converts a WPF Color to hue, saturation and lightness, lets the lightness be raised, and
 * converts back to RGB with the alpha byte kept unchanged. Instances are immutable, so Lighten
 * returns a new HslColor.
 */
using System;
using System.Windows.Media;

namespace Object_Desktop_Manager
{
    /// <summary>
    /// A colour as hue (0-360), saturation and lightness (0-1), so that it can be lightened.
    /// </summary>
    public class HslColor
    {
        private readonly double h, s, l;
        private readonly byte a;

        private HslColor(double h, double s, double l, byte a)
        {
            this.h = h; this.s = s; this.l = l; this.a = a;
        }

        public HslColor(Color color)
        {
            double r = color.R / 255d, g = color.G / 255d, b = color.B / 255d;
            double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b)), d = max - min;

            a = color.A;
            l = (max + min) / 2;
            // Grey (d = 0) gives s = 0 and h = 0, avoiding a division by zero; pure red (255,0,0)
            // gives l 0.5, s 1, h 0.
            s = d == 0 ? 0 : d / (1 - Math.Abs(2 * l - 1));
            // The +6 and %6 keep the hue positive when g < b, e.g. (255,0,128): (0 - 0.502) + 6 =
            // 5.498, times 60 ≈ 330.
            if (d == 0) h = 0;
            else if (max == r) h = 60 * (((g - b) / d + 6) % 6);
            else if (max == g) h = 60 * ((b - r) / d + 2);
            else h = 60 * ((r - g) / d + 4);
        }

        /// <summary>
        /// Raises the lightness by amount (0-1), at most to white.
        /// </summary>
        public HslColor Lighten(double amount)
        {
            // At lightness 1 the result is white whatever h and s are.
            return new HslColor(h, s, Math.Min(1, l + amount), a);
        }

        public Color ToRgb()
        {
            // Each 60-degree hue sector picks which channels get c and x, and m adds the lightness
            // back; h 0, s 1, l 0.5 gives c 1, x 0, m 0, so (255,0,0).
            double c = (1 - Math.Abs(2 * l - 1)) * s, x = c * (1 - Math.Abs(h / 60 % 2 - 1)), m = l - c / 2;
            double r = 0, g = 0, b = 0;
            if (h < 60) { r = c; g = x; }
            else if (h < 120) { r = x; g = c; }
            else if (h < 180) { g = c; b = x; }
            else if (h < 240) { g = x; b = c; }
            else if (h < 300) { r = x; b = c; }
            else { r = c; b = x; }
            return Color.FromArgb(a, (byte)Math.Round((r + m) * 255), (byte)Math.Round((g + m) * 255), (byte)Math.Round((b + m) * 255));
        }
    }
}
