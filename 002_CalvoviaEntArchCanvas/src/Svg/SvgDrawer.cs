/*
 * Builds an SVG document as text in the Svg buffer, one IDrawer call at a time. Initialization
 * must run first: it writes the opening svg tag and sizes the canvas from the requested region
 * plus fixed margins. It also sets the shift that each drawing method subtracts from incoming
 * coordinates, so the region's content lands inside the viewBox. Each drawing method appends a g
 * element carrying its style around the generated element or elements. Finalization closes the
 * root tag, and GetImage returns the text built so far.
 */
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using Calvovia.EntArch.Canvas.Drawer;

namespace Calvovia.EntArch.Canvas.Svg
{
    public class SvgDrawer : IDrawer
    {
        /// <summary>
        /// Public and settable, so a caller can read or replace the buffer; Initialization appends
        /// to whatever it already holds.
        /// </summary>
        public StringBuilder Svg { get; set; } = new StringBuilder();
        /// <summary>
        /// Left and top margin around the region; it is also folded into shift, so region content
        /// starts this far from the viewBox origin.
        /// </summary>
        private Point defaultLeftTop = new Point(35, 40);
        /// <summary>
        /// Being a Point, X is the right margin and Y the bottom margin; they only enlarge the
        /// viewBox.
        /// </summary>
        private Point defaultRightBottom = new Point(50, 33);
        /// <summary>
        /// Offset from region coordinates to viewBox coordinates; it stays zero until
        /// Initialization sets it.
        /// </summary>
        private Size shift;
        /// <summary>
        /// Inset of the frame that Initialization draws inside the viewBox edges.
        /// </summary>
        private Size clipLeftTop = new Size(6,6);
        private Size clipRightBottom = new Size(6,6);
        /// <summary>
        /// Converts the pixel size to the width and height attributes: pixels divided by 96 gives
        /// inches, and inches times 2.54 gives centimetres.
        /// </summary>
        public const int DPI = 96;
        public const float Inch = 2.54f;
        
        public string GetImage()
        {
            return Svg.ToString();
        }
        
        /// <summary>
        /// Initial code with Svg string building
        /// </summary>
        /// <param name="region">Rectangle Draw region exceeding the grid boundaries </param>
        public void Initialization(Rectangle region)
        {
            // Example: a region at (100, 50) gives shift (65, 10), so the region's corner (100,
            // 50) is written as (35, 40), which is the left and top margin.
            shift = new Size(region.Location.X - defaultLeftTop.X, region.Location.Y - defaultLeftTop.Y);
            // The viewBox starts at 0,0 and adds both margins, so a 200x100 region becomes
            // 285x173.
            var finalReg = new Rectangle(0, 0, region.Width + defaultLeftTop.X + defaultRightBottom.X, region.Height + defaultLeftTop.Y + defaultRightBottom.Y);
            // For a width of 285 pixels, 2.54 × 285 / 96 gives 7.54 cm.
            var width = Inch * finalReg.Width / DPI;
            var height = Inch * finalReg.Height / DPI;
            // ToCM and ToSvg supply their own quotes, so these attribute values come out quoted
            // even though the template has none.
            Svg.AppendLine($"<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" width={width.ToCM()} height={height.ToCM()} viewBox={finalReg.ToSvg()}>");
            Svg.AppendLine("\t<title></title>");
            Svg.AppendLine("\t<desc>Created with Dataproject.EntArch.Canvas library</desc>");
            Svg.AppendLine();
            // Draws a closed frame inset by 6 on each side. The corners are computed in viewBox
            // terms, and shift is added because Path subtracts it again. For 285x173 the frame
            // runs through (6,6), (6,167), (279,167) and (279,6), then back to the start, with a
            // fill opacity of 0 so that only the outline shows.
            Path(new[]
            {
                (finalReg.Location+shift+clipLeftTop, 'M'),
                (finalReg.Location+shift+new Size(clipLeftTop.Width, finalReg.Height-clipRightBottom.Height), 'L'),
                (finalReg.Location+shift+finalReg.Size-new Size(clipRightBottom.Width, clipRightBottom.Height), 'L'),
                (finalReg.Location+shift+new Size(finalReg.Width-clipRightBottom.Width,clipLeftTop.Height), 'L'),
                (finalReg.Location+shift+clipLeftTop, 'L'),
            }, new StyleGroup()
            {
                Fill = ColorTranslator.FromHtml("#000000"),
                FillOpacity = 0,
                Stroke = ColorTranslator.FromHtml("#000000"),
                StrokeOpacity = 100,
                StrokeWidth = 1,
            });
        }

        public void Finalization()
        {
            Svg.AppendLine("</svg>");
        }
        
        /// <summary>
        /// Write text
        /// </summary>
        /// <param name="rect">Text output region</param>
        /// <param name="text">Text</param>
        public void Text(Rectangle rect, string text, StyleFont style)
        {
            // Rectangle is a struct, so moving this copy into viewBox coordinates leaves the
            // caller's value unchanged.
            rect.Location -= shift;
            // SVG places text by its baseline, so y moves down by the font size; FontSize 10px
            // gives rect.Y + 10.
            var position = new Point(rect.X, rect.Y + int.Parse(style.FontSize.TrimEnd('x').TrimEnd('p')));
            Svg.AppendLine($@"	<g style=""stroke-width:1;stroke-linecap:round;stroke-linejoin:bevel; fill:#000000;fill-opacity:1.00; stroke:#000000; stroke-opacity:0.00"">");
            // textLength fits the glyphs to the rectangle's width, and SecurityElement.Escape
            // replaces XML special characters so the text cannot break the markup.
            Svg.AppendLine($@"		<text {position.ToXY_F2()} textLength=""{rect.Width}"" {style} xml:space=""preserve"" transform=""rotate(-0.00 79.00 59.00)"">{SecurityElement.Escape(text)}</text>");
            Svg.AppendLine("	</g>");
        }

        public void TextBlok(System.Collections.Generic.List<(string text, Rectangle rect)> texts, StyleGroup styleGroup, StyleFont styleFont)
        {
            Svg.AppendLine($"	<g {styleGroup}>");
            foreach (var (text, rect) in texts)
            {
                // Unlike Text, y is the rectangle's top as given, with no font-size offset, and
                // all lines share a single g element.
                var position = rect.Location - shift;
                Svg.AppendLine($@"		<text {position.ToXY_F2()} textLength=""{rect.Width}"" {styleFont} xml:space=""preserve"" transform=""rotate(-0.00 40.00 81.00)"">{SecurityElement.Escape(text)}</text>");
            }
            Svg.AppendLine("	</g>");
        }

        /// <summary>
        /// Writes x, y, width and height with two decimals. rx is added only when round is
        /// non-zero, e.g. round 4 adds an rx of 4.00, and SVG then uses the same value for ry.
        /// </summary>
        internal static string RectangleToRectangle(Rectangle rect, int round = 0) => 
            $"x=\"{rect.Left.ToString("F2", CultureInfo.InvariantCulture)}\" y=\"{rect.Top.ToString("F2", CultureInfo.InvariantCulture)}\" width=\"{rect.Width.ToString("F2", CultureInfo.InvariantCulture)}\" height=\"{rect.Height.ToString("F2", CultureInfo.InvariantCulture)}\"" + (round == 0 ? "" : $" rx=\"{round.ToString("F2", CultureInfo.InvariantCulture)}\"");
        /// <summary>
        /// The centre uses integer division, so odd sums are truncated, e.g. left 0 and right 5
        /// gives cx 2. An ellipse has no corners, so the rounding is not used (as in GdiDrawer).
        /// </summary>
        internal static string RectangleToEllipse(Rectangle rect, int round = 0) =>
            $"cx=\"{((rect.Right + rect.Left) / 2).ToString("F2", CultureInfo.InvariantCulture)}\" cy=\"{((rect.Top + rect.Bottom) / 2).ToString("F2", CultureInfo.InvariantCulture)}\" rx=\"{(rect.Width / 2f).ToString("F2", CultureInfo.InvariantCulture)}\" ry=\"{(rect.Height / 2f).ToString("F2", CultureInfo.InvariantCulture)}\"";
        
        
        public void Rect(Rectangle rect, int round, StyleGroup groupStyle)
        {
            // Only the location is shifted; the size stays as given.
            rect.Location -= shift;
            Svg.AppendLine($"	<g {groupStyle}>");
            Svg.AppendLine($"		<rect {RectangleToRectangle(rect, round)} shape-rendering=\"auto\"  />");
            Svg.AppendLine("	</g>");
        }
        public void Ellipse(Rectangle rect, int round, StyleGroup groupStyle)
        {
            rect.Location -= shift;
            Svg.AppendLine($"	<g {groupStyle}>");
            Svg.AppendLine($"		<ellipse {RectangleToEllipse(rect, round)} shape-rendering=\"auto\"  />");
            Svg.AppendLine("	</g>");
        }
        /// <summary>
        /// Writes X and Y pairs separated by spaces, e.g. (0,5) and (5,0) give 0 5 5 0; no shift is
        /// applied here, so callers pass coordinates that are already shifted.
        /// </summary>
        internal static string PointsToString(Point[] points) => "points =\"" + 
                                                                 string.Join(" ", points.Select(p => p.X.ToString() + " " + p.Y.ToString()).ToArray()) + "\"";
        public void Diamond(Rectangle rect, StyleGroup groupStyle)
        {
            rect.Location -= shift;
            Svg.AppendLine($"	<g {groupStyle}>");
            // The vertices are the midpoints of the left, top, right and bottom edges, in that
            // order, with integer division. For example, rect (0,0,10,6) gives (0,3), (5,0),
            // (10,3) and (5,6).
            var points = new Point[]
            {
                new Point(rect.X, (rect.Top + rect.Bottom) / 2),
                new Point((rect.Right + rect.Left) / 2, rect.Top),
                new Point(rect.Right, (rect.Top + rect.Bottom) / 2),
                new Point((rect.Right + rect.Left) / 2, rect.Bottom)
            };
            Svg.AppendLine($"		<polygon {PointsToString(points)} shape-rendering=\"auto\"   style=\"fill-rule:evenodd;\"/>");
            Svg.AppendLine("	</g>");
        }

        /// <summary>
        /// Unlike the overload that takes round, the radii use integer division, so a rectangle 5
        /// wide at x 0 gives both cx and rx 2.00, not an rx of 2.50.
        /// </summary>
        internal static string RectangleToEllipse(Rectangle rect) =>
            $"cx=\"{(rect.Left + rect.Width / 2).ToString("F2", CultureInfo.InvariantCulture)}\" cy=\"{(rect.Top + rect.Height / 2).ToString("F2", CultureInfo.InvariantCulture)}\"" +
            $" rx=\"{(rect.Width / 2).ToString("F2", CultureInfo.InvariantCulture)}\" ry=\"{(rect.Height / 2).ToString("F2", CultureInfo.InvariantCulture)}\"";

        public void Ellipse(Rectangle rect, StyleGroup groupStyle)
        {
            rect.Location -= shift;
            Svg.AppendLine($"	<g {groupStyle}>");
            Svg.AppendLine($"		<ellipse {RectangleToEllipse(rect)} shape-rendering=\"auto\"  />");
            Svg.AppendLine("	</g>");
        }

        /// <summary>
        /// Only these four alignments are handled, and any other value throws ArgumentException.
        /// The radii are half of the rectangle's width and height. The half ellipse opens away from
        /// the edge: TopCenter the lower half one pixel up, MiddleLeft the right half one pixel left,
        /// MiddleRight the left half one pixel right, BottomCenter the upper half one pixel down.
        /// </summary>
        public void Arc(Rectangle rect, ContentAlignment arc, StyleGroup groupStyle)
        {
            Point start;
            Point finish;
            switch (arc)
            {
                case ContentAlignment.TopCenter:
                    start = new Point(rect.Left, rect.Top + rect.Height / 2 - 1);
                    finish = start + new Size(rect.Width, 0);
                    break;
                case ContentAlignment.MiddleLeft:
                    start = new Point(rect.Left + rect.Width / 2 - 1, rect.Bottom);
                    finish = start - new Size(0, rect.Height);
                    break;
                case ContentAlignment.MiddleRight:
                    start = new Point(rect.Left + rect.Width / 2 + 1, rect.Top);
                    finish = start + new Size(0, rect.Height);
                    break;
                case ContentAlignment.BottomCenter:
                    start = new Point(rect.Right, rect.Top + rect.Height / 2 + 1);
                    finish = start - new Size(rect.Width, 0);
                    break;
                default:
                    throw new System.ArgumentException();
            }
            // The endpoints are computed from the unshifted rect and shifted afterwards; the radii
            // are sizes and need no shift.
            start -= shift;
            finish -= shift;
            // Example: TopCenter with rect (0,0,20,10) gives M 0 4 A 10 5 0 0 0 20 4 before shift,
            // and both arc flags are 0.
            var arcStr = $"M {start.X} {start.Y} A {rect.Width / 2} {rect.Height / 2} 0 0 0 {finish.X} {finish.Y}";
            Svg.AppendLine($"	<g {groupStyle}>");
            Svg.AppendLine($"		<path d=\"{arcStr}\" shape-rendering=\"auto\"/>");
            Svg.AppendLine("	</g>");
        }
        /// <summary>
        /// Each entry becomes its command letter followed by the shifted point, e.g. (10,20) with M
        /// then (30,20) with L gives M x y L x y. No Z is added, so the path is closed only if the
        /// last point repeats the first.
        /// </summary>
        public void Path((Point p, char l)[] points, StyleGroup groupStyle)
        {
            string pathStr = "";
            foreach (var (point, letter) in points)
            {
                var p = point - shift;
                pathStr += pathStr == "" ? "" : " ";
                pathStr += $"{letter} {p.X} {p.Y}";
            }
            Svg.AppendLine($"	<g {groupStyle}>");
            Svg.AppendLine($"		<path d=\"{pathStr}\" shape-rendering=\"auto\"/>");
            Svg.AppendLine("	</g>");
        }
        
        /// <summary>
        /// The first point becomes an M command and every later one an L command, forming an open
        /// polyline; an empty array gives an empty d attribute.
        /// </summary>
        public void Path(Point[] points, StyleGroup style)
        {
            var res = new System.Collections.Generic.List<(Point, char)>();
            foreach (var point in points)
            {
                if (res.Count == 0) res.Add((point, 'M'));
                else res.Add((point, 'L'));
            }
            Path(res.ToArray(), style);
        }

        public void Polygon(Point[] points, StyleGroup groupStyle)
        {
            // The list is a copy, so appending the first point again leaves the caller's array
            // unchanged; an empty array makes First throw InvalidOperationException.
            var pointList = points.ToList();
            pointList.Add(pointList.First());
            var pointsStr = string.Join(" ", pointList.Select(x => x - shift).Select(x => $"{x.X} {x.Y}"));
            Svg.AppendLine($"	<g {groupStyle}>");
            Svg.AppendLine($"		<polygon points=\"{pointsStr}\" shape-rendering=\"auto\"/>");
            Svg.AppendLine("	</g>");
        }

        /// <summary>
        /// The first point is the start and every later point follows the C, even one equal to the
        /// start. An empty array throws.
        /// </summary>
        public void Bezier(Point[] points, StyleGroup groupStyle)
        {
            var p = points[0] - shift;
            var bezierStr = $"M {p.X} {p.Y} C";
            foreach (var point in points.Skip(1))
            {
                var bezierPoint = point - shift;
                bezierStr += $" {bezierPoint.X} {bezierPoint.Y}";
            }
            Svg.AppendLine($"	<g {groupStyle}>");
            Svg.AppendLine($"		<path d=\"{bezierStr}\" shape-rendering=\"auto\"/>");
            Svg.AppendLine("	</g>");
        }

        public void Path(System.Collections.Generic.List<(char letter, System.Collections.Generic.List<Point> points)> steps, StyleGroup groupStyle)
        {
            // Each step writes its letter and then all of its shifted points, so commands that
            // take several points, such as C, fit here; a step with no points writes only its
            // letter, followed by a space.
            var step = string.Join(" ", steps.Select(s => $"{s.letter} {string.Join(" ", s.points.Select(p => $"{p.X-shift.Width} {p.Y-shift.Height}"))}"));
            Svg.AppendLine($"	<g {groupStyle}>");
            Svg.AppendLine($"		<path d=\"{step}\" shape-rendering=\"auto\"/>");
            Svg.AppendLine("	</g>");
        }
    }
}
