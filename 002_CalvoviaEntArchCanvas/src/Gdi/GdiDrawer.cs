using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Canvas.Drawer;

using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;

namespace Calvovia.EntArch.Canvas.Gdi
{
    /// <summary>
    /// Screen drawer over a System.Drawing Graphics; each call draws what SvgDrawer writes for it,
    /// in the diagram's own coordinates (no shift and no frame).
    /// </summary>
    public class GdiDrawer : IDrawer
    {
        public GdiDrawer(Graphics grp)
        {
            // The Graphics stays owned by the caller and is not disposed here.
            Grp = grp;
        }

        public Graphics Grp { get; set; }

        public void Initialization(Rectangle region)
        {
        }
        public void Finalization()
        {   
        }

        private static Color Opaque(Color color, int opacity) => Color.FromArgb(opacity * 255 / 100, color);

        /// <summary>
        /// Fills the path, then strokes it; a zero opacity or stroke width leaves that part out, as
        /// in SVG.
        /// </summary>
        private void Draw(GraphicsPath path, StyleGroup style)
        {
            using (path)
            {
                if (style.FillOpacity > 0)
                    using (var brush = new SolidBrush(Opaque(style.Fill, style.FillOpacity))) Grp.FillPath(brush, path);
                if (style.StrokeOpacity == 0 || style.StrokeWidth == 0) return;
                using var pen = new Pen(Opaque(style.Stroke, style.StrokeOpacity), style.StrokeWidth);
                if (style.StrokeDasharray != "")
                    pen.DashPattern = style.StrokeDasharray.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture) / style.StrokeWidth).ToArray();
                Grp.DrawPath(pen, path);
            }
        }

        /// <summary>
        /// Each text is placed with its baseline at the rectangle's top, as SvgDrawer does.
        /// </summary>
        public void TextBlok(List<(string, Rectangle)> texts, StyleGroup styleGroup, StyleFont styleFont)
        {
            var size = int.Parse(styleFont.FontSize.TrimEnd('x').TrimEnd('p'));
            foreach (var (text, rect) in texts)
                Text(rect with { Y = rect.Y - size }, text, styleFont);
        }

        public void Text(Rectangle rect, string text, StyleFont style)
        {
            var fontStyle = (style.FontWeight == "bold" ? FontStyle.Bold : FontStyle.Regular)
                | (style.FontStyle == "italic" ? FontStyle.Italic : FontStyle.Regular)
                | (style.FontUnderline ? FontStyle.Underline : FontStyle.Regular);
            using var font = new Font(style.FontFamily, int.Parse(style.FontSize.TrimEnd('x').TrimEnd('p')), fontStyle, GraphicsUnit.Pixel);
            using var brush = new SolidBrush(Opaque(style.Fill, style.FillOpacity));
            Grp.DrawString(text, font, brush, rect.Location);
        }

        public void Rect(Rectangle rect, int round, StyleGroup style)
        {
            var path = new GraphicsPath();
            if (round == 0) path.AddRectangle(rect);
            else
            {
                // Corners of radius round, as the SVG rx gives them.
                path.AddArc(rect.Left, rect.Top, 2 * round, 2 * round, 180, 90);
                path.AddArc(rect.Right - 2 * round, rect.Top, 2 * round, 2 * round, 270, 90);
                path.AddArc(rect.Right - 2 * round, rect.Bottom - 2 * round, 2 * round, 2 * round, 0, 90);
                path.AddArc(rect.Left, rect.Bottom - 2 * round, 2 * round, 2 * round, 90, 90);
                path.CloseFigure();
            }
            Draw(path, style);
        }        
        public void Diamond(Rectangle rect, StyleGroup style)
        {
            Polygon([
                new Point(rect.X, (rect.Top + rect.Bottom) / 2),
                new Point((rect.Right + rect.Left) / 2, rect.Top),
                new Point(rect.Right, (rect.Top + rect.Bottom) / 2),
                new Point((rect.Right + rect.Left) / 2, rect.Bottom)
            ], style);
        }
        public void Ellipse(Rectangle rect, StyleGroup style)
        {
            var path = new GraphicsPath();
            path.AddEllipse(rect);
            Draw(path, style);
        }

        public void Ellipse(Rectangle rect, int round, StyleGroup groupStyle)
        {
            Ellipse(rect, groupStyle);
        }

        public void Path((Point, char)[] points, StyleGroup style)
        {
            Path(points.Select(x => (x.Item2, new List<Point> { x.Item1 })).ToList(), style);
        }

        public void Path(Point[] points, StyleGroup style)
        {
            Path(points.Select((p, i) => (i == 0 ? 'M' : 'L', new List<Point> { p })).ToList(), style);
        }

        /// <summary>
        /// The half ellipses SvgDrawer draws: TopCenter the lower half one pixel up, MiddleLeft the
        /// right half one pixel left, MiddleRight the left half one pixel right, BottomCenter the
        /// upper half one pixel down.
        /// </summary>
        public void Arc(Rectangle rect, ContentAlignment arc, StyleGroup styleGroup)
        {
            var path = new GraphicsPath();
            switch (arc)
            {
                case ContentAlignment.TopCenter:
                    path.AddArc(rect with { Y = rect.Y - 1 }, 0, 180);
                    break;
                case ContentAlignment.MiddleLeft:
                    path.AddArc(rect with { X = rect.X - 1 }, 270, 180);
                    break;
                case ContentAlignment.MiddleRight:
                    path.AddArc(rect with { X = rect.X + 1 }, 90, 180);
                    break;
                case ContentAlignment.BottomCenter:
                    path.AddArc(rect with { Y = rect.Y + 1 }, 180, 180);
                    break;
                default:
                    throw new System.ArgumentException();
            }
            Draw(path, styleGroup);
        }

        public void Polygon(Point[] points, StyleGroup style)
        {
            var path = new GraphicsPath();
            path.AddPolygon(points);
            Draw(path, style);
        }

        public void Bezier(Point[] points, StyleGroup style)
        {
            var path = new GraphicsPath();
            path.AddBeziers(points);
            Draw(path, style);
        }

        /// <summary>
        /// M starts a figure, L draws a line and C a Bezier from the current point, Z closes the figure.
        /// </summary>
        public void Path(List<(char letter, List<Point> points)> steps, StyleGroup style)
        {
            var path = new GraphicsPath();
            var at = Point.Empty;
            foreach (var (letter, points) in steps)
            {
                switch (letter)
                {
                    case 'M': path.StartFigure(); break;
                    case 'L': path.AddLine(at, points[0]); break;
                    case 'C': path.AddBezier(at, points[0], points[1], points[2]); break;
                    case 'Z': path.CloseFigure(); break;
                }
                if (points.Count > 0) at = points[^1];
            }
            Draw(path, style);
        }
    }

}
