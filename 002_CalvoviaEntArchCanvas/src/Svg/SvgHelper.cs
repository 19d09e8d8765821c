/*
 * Extension methods that format drawing values as SVG attribute text; ToSvg and ToCM wrap their
 * result in double quotes, and ToXY_F2 writes the x and y attributes with two decimals.
 */
using System.Drawing;
using System.Globalization;

namespace Calvovia.EntArch.Canvas.Svg
{
    public static class SvgHelper
    {
        public static string ToSvg(this Rectangle rect) => $"\"{rect.Left} {rect.Top} {rect.Width} {rect.Height}\"";
        public static string ToCM(this float cm) => $"\"{cm.ToString("F2", CultureInfo.InvariantCulture)}cm\"";
        public static string ToXY_F2(this Point point) => $"x=\"{point.X.ToString("F2", CultureInfo.InvariantCulture)}\" y=\"{point.Y.ToString("F2", CultureInfo.InvariantCulture)}\"";

    }
}
