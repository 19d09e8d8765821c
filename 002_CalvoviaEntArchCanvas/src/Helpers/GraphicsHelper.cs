/*
 * Geometry helpers for where a connector meets a shape and how its end marker is drawn.
 * LiangBarskyClipper clips a segment to a rectangle by its line parameter, with Maxi and Mini
 * keeping that parameter within the segment. Intersect uses the clip to find where a line from
 * inside leaves the rectangle and which edges it touches. The Rotated methods lay a diamond, arrow
 * or circle of the size of bounds along the direction from start to end, anchored at start; the
 * position of bounds is unused.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Svg;

namespace Calvovia.EntArch.Canvas.Helpers
{
    public static class GraphicsHelper
    {
        #region Clipping

        /// <summary>
        /// Integer division rounds toward zero, so X 10 and Width 5 give a middle X of 12.
        /// </summary>
        public static Point Middle(this Rectangle rectangle)
        {
            return new Point(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
        }

        #region LiangBarsky

        /// <summary>
        /// Starting at 0 keeps the largest entering parameter from falling before the segment
        /// start.
        /// </summary>
        static float Maxi(float[] arr, int n)
        {
            float m = 0;
            for (int i = 0; i < n; i++)
                if (m < arr[i])
                    m = arr[i];
            return m;
        }

        /// <summary>
        /// Starting at 1 keeps the smallest leaving parameter from passing the segment end.
        /// </summary>
        static float Mini(float[] arr, int n)
        {
            float m = 1;
            for (int i = 0; i < n; i++)
                if (m > arr[i])
                    m = arr[i];
            return m;
        }

        /// <summary>
        /// Segment points are Start + t*(End - Start); q gathers the t where the line enters each
        /// axis band, p where it leaves. Rectangle 0,0,10,10 and segment (5,5) to (15,5) give q {0,
        /// -0.5} and p {1, 0.5}, so t runs 0..0.5 and the result is (5,5) and (10,5). Both nulls
        /// mean no part lies inside.
        /// </summary>
        public static (Point? a, Point? b) LiangBarskyClipper(Rectangle rectangle, Line line)
        {
            float deltaX = -(line.End.X - line.Start.X);
            float deltaXm = -deltaX;
            float deltaY = -(line.End.Y - line.Start.Y);
            float deltaYm = -deltaY;

            float x1MinusXleft = line.Start.X - rectangle.Left;
            float xRightMinusX1 = rectangle.Right - line.Start.X;
            float y1MinusYtop = line.Start.Y - rectangle.Top;
            float yBottomMinusY1 = rectangle.Bottom - line.Start.Y;

            float[] p = new float[5];
            float[] q = new float[5];
            int j = 1;
            int k = 1;

            p[0] = 1;
            q[0] = 0;

            // A segment parallel to an axis but outside that band can never enter, and the
            // divisions below would be by zero.
            if ((deltaX == 0) && ((x1MinusXleft < 0) || (xRightMinusX1 < 0)))
            {
                return (null, null);
            }

            if ((deltaY == 0) && ((y1MinusYtop < 0) || (yBottomMinusY1 < 0)))
            {
                return (null, null);
            }

            if (deltaX != 0)
            {
                // r1 is the t at the left edge and r2 at the right edge; the direction of travel
                // decides which is entering.
                float r1 = x1MinusXleft / deltaX;
                float r2 = xRightMinusX1 / deltaXm;
                if (deltaX < 0)
                {
                    q[k++] = r1;
                    p[j++] = r2;
                }
                else
                {
                    q[k++] = r2;
                    p[j++] = r1;
                }
            }
            if (deltaY != 0)
            {
                float r1 = y1MinusYtop / deltaY;
                float r2 = yBottomMinusY1 / deltaYm;
                if (deltaY < 0)
                {
                    q[k++] = r1;
                    p[j++] = r2;
                }
                else
                {
                    q[k++] = r2;
                    p[j++] = r1;
                }
            }
            float miu = Maxi(q, k);
            float mia = Mini(p, j);
            if (miu > mia)
            {
                return (null, null);
            }
            float x1 = line.Start.X + deltaXm * miu;
            float y1 = line.Start.Y + deltaYm * miu;
            float x2 = line.Start.X + deltaXm * mia;
            float y2 = line.Start.Y + deltaYm * mia;
            return (new Point((int)Math.Round(x1), (int)Math.Round(y1)), new Point((int)Math.Round(x2), (int)Math.Round(y2)));
        }
        #endregion

        [ComVisible(false)]
        public struct Line
        {
            public Line(Point start, Point end)
            {
                Start = start;
                End = end;
            }

            public Point Start { get; set; }
            public Point End { get; set; }
        }

        /// <summary>
        /// Returns the end of the clipped segment that is not inner, with the edges it lies on, two
        /// at a corner. For rectangle 0,0,10,10, inner (5,5) and outer (15,5) the clip gives (5,5)
        /// and (10,5); the first equals inner, so (10,5) with Borders.Right comes back. No overlap
        /// yields the default point and Borders.None.
        /// </summary>
        public static (Point position, Borders border) Intersect(Rectangle rectangle, Point inner, Point outer)
        {
            var result = LiangBarskyClipper(rectangle, new Line(inner, outer));
            var point = result.Item1 == inner ? result.Item2 : result.Item1;

            Borders borders = Borders.None;

            if (!point.HasValue)
                return (default, borders);

            if (point.Value.X == rectangle.Left)
                borders |= Borders.Left;

            if (point.Value.X == rectangle.Right)
                borders |= Borders.Right;

            if (point.Value.Y == rectangle.Top)
                borders |= Borders.Top;

            if (point.Value.Y == rectangle.Bottom)
                borders |= Borders.Bottom;

            return (point.Value, borders);
        }

        /// <summary>
        /// Points run start, one side, far tip, other side: the tip lies Width along the unit
        /// direction, the sides Height/2 off the axis at its midpoint. Start (0,0), end (10,0) and
        /// size 8x4 give (0,0), (4,-2), (8,0), (4,2).
        /// </summary>
        public static Point[] RotatedDiamond(Rectangle bounds, Point start, Point end)
        {
            Point[] rotated = new Point[4];
            Size size = new Size(start);

            rotated[0] = new Point() + size;

            int deltaX = end.X - start.X;
            int deltaY = end.Y - start.Y;
            double length = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
            double scaleX = deltaX / length;
            double scaleY = deltaY / length;

            rotated[2] = new Point((int)Math.Round(scaleX * bounds.Width), (int)Math.Round(scaleY * bounds.Width)) + size;

            Point cx = new Point((int)Math.Round(scaleX * bounds.Width / 2), (int)Math.Round(scaleY * bounds.Width / 2));

            rotated[1] = new Point((int)Math.Round(cx.X + scaleY * bounds.Height / 2), (int)Math.Round(cx.Y - scaleX * bounds.Height / 2)) + size;
            rotated[3] = new Point((int)Math.Round(cx.X - scaleY * bounds.Height / 2), (int)Math.Round(cx.Y + scaleX * bounds.Height / 2)) + size;

            return rotated;
        }
      
        /// <summary>
        /// The tip is at start and the base, Height wide, is centred Width along the direction;
        /// start (0,0), end (10,0) and size 8x4 give (0,0), (8,-2), (8,2).
        /// </summary>
        public static Point[] RotatedArrow(Rectangle bounds, Point start, Point end)
        {
            Point[] rotated = new Point[3];
            Size size = new Size(start);

            rotated[0] = new Point() + size;

            int deltaX = end.X - start.X;
            int deltaY = end.Y - start.Y;
            double length = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
            double scaleX = deltaX / length;
            double scaleY = deltaY / length;

            Point cx = new Point((int)Math.Round(scaleX * bounds.Width), (int)Math.Round(scaleY * bounds.Width));

            rotated[1] = new Point((int)Math.Round(cx.X + scaleY * bounds.Height / 2), (int)Math.Round(cx.Y - scaleX * bounds.Height / 2)) + size;
            rotated[2] = new Point((int)Math.Round(cx.X - scaleY * bounds.Height / 2), (int)Math.Round(cx.Y + scaleX * bounds.Height / 2)) + size;

            return rotated;
        }
        
        /// <summary>
        /// Both coordinates subtract half the width, so square bounds are centred half a width
        /// along the direction: start (0,0), end (10,0) and 6x6 give rectangle (0,-3,6,6), centred
        /// at (3,0).
        /// </summary>
        public static Rectangle RotatedCircle(Rectangle bounds, Point start, Point end)
        {
            Size size = new Size(start);

            int deltaX = end.X - start.X;
            int deltaY = end.Y - start.Y;
            double length = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
            double scaleX = deltaX / length;
            double scaleY = deltaY / length;

            Point pos = new Point((int)Math.Round(scaleX * bounds.Width / 2 - bounds.Width / 2), (int)Math.Round(scaleY * bounds.Width / 2 - bounds.Width / 2));

            return new Rectangle(pos + size, bounds.Size);
        }
        
        #endregion
    }
}
