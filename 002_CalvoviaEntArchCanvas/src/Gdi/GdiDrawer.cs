using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Canvas.Drawer;

using System.Collections.Generic;
using System.Drawing;

namespace Calvovia.EntArch.Canvas.Gdi
{
    /// <summary>
    /// Screen drawer over a System.Drawing Graphics; only Rect draws anything, every other call is
    /// ignored.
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

        public void TextBlok(List<(string, Rectangle)> texts, StyleGroup styleGroup, StyleFont styleFont)
        {
        }

        public void Text(Rectangle rect, string text, StyleFont style)
        {
        }

        public void Rect(Rectangle rect, int round, StyleGroup style)
        {
            // Always a black outline; round and style are not applied.
            Grp.DrawRectangle(new Pen(Color.Black), rect);
        }        
        public void Diamond(Rectangle rect, StyleGroup style)
        {
        }
        public void Ellipse(Rectangle rect, StyleGroup style)
        {
        }

        public void Ellipse(Rectangle rect, int round, StyleGroup groupStyle)
        {
        }

        public void Path((Point, char)[] points, StyleGroup style)
        {
        }

        public void Path(Point[] points, StyleGroup style)
        {
        }

        public void Arc(Rectangle rect, ContentAlignment arc, StyleGroup styleGroup)
        {
        }

        public void Polygon(Point[] points, StyleGroup style)
        {
        }

        public void Bezier(Point[] points, StyleGroup style)
        {
        }

        public void Path(List<(char letter, List<Point> points)> steps, StyleGroup style)
        {
        }
    }

}
