/*
 * Declares the operations the canvases draw with: text styled by a StyleFont, and shapes given by
 * a rectangle or points and styled by a StyleGroup, between Initialization over a region and
 * Finalization.
 */
using System.Collections.Generic;
using System.Drawing;
using Calvovia.EntArch.Canvas.Svg;

namespace Calvovia.EntArch.Canvas.Drawer
{
    /// <summary>
    /// Drawing surface the canvases draw through; SvgDrawer writes SVG text, GdiDrawer draws on a
    /// Graphics.
    /// </summary>
    public interface IDrawer
    {
        void Initialization(Rectangle region);
        void Finalization();
        void Text(Rectangle rect, string text, StyleFont style);
        /// <summary>
        /// Draws several texts, each at its own rectangle, under one group style and one font.
        /// </summary>
        void TextBlok(List<(string text, Rectangle rect)> texts, StyleGroup styleGroup, StyleFont styleFont);
        void Rect(Rectangle rect, int round, StyleGroup groupStyle);
        void Ellipse(Rectangle rect, StyleGroup groupStyle);
        void Ellipse(Rectangle rect, int round, StyleGroup groupStyle);
        void Diamond(Rectangle rect, StyleGroup groupStyle);
        void Arc(Rectangle rect, ContentAlignment arc, StyleGroup groupStyle);
        /// <summary>
        /// Three Path forms take points each paired with a char, plain points, or steps that each
        /// pair a letter with a list of points.
        /// </summary>
        void Path((Point p, char l)[] points, StyleGroup groupStyle);
        void Path(Point[] points, StyleGroup groupStyle);
        void Path(List<(char letter, List<Point> points)> steps, StyleGroup groupStyle);
        void Polygon(Point[] points, StyleGroup groupStyle);
        void Bezier(Point[] points, StyleGroup groupStyle);
    }
}
