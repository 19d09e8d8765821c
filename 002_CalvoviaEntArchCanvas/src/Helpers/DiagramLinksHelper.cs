/*
 * Turns stored diagram data into drawing geometry: object bounds, link polylines chosen by
 * LineStyle, label boxes around a polyline's ends and middle, and activation bars from sequence
 * lifeline segments. CalculateLinkPoints builds both contours and hands Custom links to
 * CalculateCustomLine. Its tuple of points, start border and end border is what
 * CalculateLinkLabels reads. Stored Y values are negated, so contours and path points share one
 * coordinate system.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Calvovia.EntArch.Repository.Entity.Diagram;
using System.Diagnostics.CodeAnalysis;

namespace Calvovia.EntArch.Canvas.Helpers;

[SuppressMessage("ReSharper", "InconsistentNaming")]
public static class DiagramLinksHelper
{
    /// <summary>
    /// Zero offset added to every parsed path point, so the points stay as parsed.
    /// </summary>
    public static Size GetBorder => new(0, 0);

    public static bool IsDecision(this EntArchDiagramObject diaObj)
    {
        return diaObj.Element.Type == "Decision";
    }

    public static bool IsSequence(this EntArchDiagram dia)
    {
        return dia.Type == "Sequence";
    }

    /// <summary>
    /// Top and Bottom are negated Y values. Left 10, Right 110, Top -20, Bottom -80 gives
    /// Rectangle(10, 20, 100, 60). Height is positive only when Top is above Bottom.
    /// </summary>
    public static Rectangle Contour(this EntArchDiagramObject diagramObject)
    {
        return new Rectangle(diagramObject.Left, -diagramObject.Top, diagramObject.Right - diagramObject.Left,
            diagramObject.Top - diagramObject.Bottom);
    }

    private static readonly char[] separatorSemicolon = new[] { ';' };
    private static readonly char[] separatorColon = new[] { ':' };
    private static readonly char[] separatorEqual = new[] { '=' };

    //
    // Summary:
    //     Calculates the link points.
    public static (Point[], Borders, Borders) CalculateLinkPoints(EntArchDiagramObject start, EntArchDiagramObject end,
        EntArchDiagramLink link)
    {
        // Path holds "x:y" pairs separated by ';', with each y negated as in Contour, so
        // "100:-50;200:-50" becomes (100,50),(200,50). A null Path yields no bends, and a
        // malformed number makes int.Parse throw.
        List<Point> paths = link.Path?
                                .Split(separatorSemicolon, System.StringSplitOptions.RemoveEmptyEntries)
                                .Select(x =>
                                    new Point(int.Parse(x.Split(separatorColon, System.StringSplitOptions.RemoveEmptyEntries)[0]), -int.Parse(x.Split(separatorColon, System.StringSplitOptions.RemoveEmptyEntries)[1])) + GetBorder)
                                .ToList() ?? new List<Point>();
        Rectangle rectSrc = start.Contour();
        Rectangle rectDst = end.Contour();
        Point midSrc = GraphicsHelper.Middle(rectSrc);
        Point midDst = GraphicsHelper.Middle(rectDst);
        (Point, Borders) startAnchor = (new Point(), Borders.None);
        (Point, Borders) endAnchor = (new Point(), Borders.None);
        List<Point> points = new();
        // Only SequenceFlowV and Custom add points. Every other style returns an empty array with
        // both borders None.
        switch (link.LineStyle)
        {
            case LineStyle.Simple:
                break;
            case LineStyle.SequenceFlowH:
                break;
            case LineStyle.SequenceFlowV:
                // Only edge 3 places anchors: the source's bottom centre and the destination's
                // top, both at the source middle's X. Edges 1, 2 and 4 keep the default (0,0)
                // anchors with None, and any other edge throws.
                switch (link.ParseGeometry.Edge)
                {
                    case 1:
                        break;
                    case 2:
                        break;
                    case 3:
                        startAnchor = (new Point(midSrc.X, rectSrc.Y + rectSrc.Height), Borders.Bottom);
                        endAnchor = (new Point(midSrc.X, rectDst.Y), Borders.Top);
                        break;
                    case 4:
                        break;
                    default:
                        throw new NotImplementedException();
                }

                points.Add(startAnchor.Item1);
                foreach (Point point in paths)
                {
                    points.Add(point);
                }

                points.Add(endAnchor.Item1);
                break;
            case LineStyle.Custom:
                CalculateCustomLine(start, end, link, paths, rectSrc, rectDst, ref midSrc, ref midDst, out startAnchor, out endAnchor, points);
                break;
            case LineStyle.Manual:
                break;
            case LineStyle.DecisionFlowF2F:
                break;
            case LineStyle.DecisionFlowF2NF:
                break;
            case LineStyle.DecisionFlowNF2F:
                break;
        }

        return (points.ToArray(), startAnchor.Item2, endAnchor.Item2);
    }
    
    /// <summary>
    /// Moves the two reference points, aims each at its neighbour, and clips against the contours
    /// through GraphicsHelper.Intersect. Because midSrc and midDst are passed by ref, their
    /// adjusted values also reach the caller.
    /// </summary>
    private static void CalculateCustomLine(EntArchDiagramObject start, EntArchDiagramObject end, EntArchDiagramLink link, List<Point> paths, Rectangle rectSrc, Rectangle rectDst, ref Point midSrc, ref Point midDst, out (Point, Borders) startPoint, out (Point, Borders) endPoint, List<Point> points)
    {
        if (start.IsDecision())
        {
            // For a Decision source, edges 1 to 4 pick the top, right, bottom or left midpoint,
            // since Rectangle Y grows downward. For example, width 40 with edge 2 moves the point
            // 20 right. Any other edge leaves the middle unchanged.
            midSrc = link.ParseGeometry.Edge switch
            {
                1 => new Point(midSrc.X, midSrc.Y - rectSrc.Height / 2),
                2 => new Point(midSrc.X + rectSrc.Width / 2, midSrc.Y),
                3 => new Point(midSrc.X, midSrc.Y + rectSrc.Height / 2),
                4 => new Point(midSrc.X - rectSrc.Width / 2, midSrc.Y),
                _ => midSrc
            };
        }

        if (end.IsDecision())
        {
            // The destination takes the opposite side for the same edge number: 1 gives its
            // bottom, 2 its left, 3 its top and 4 its right.
            midDst = link.ParseGeometry.Edge switch
            {
                3 => new Point(midDst.X, midDst.Y - rectDst.Height / 2),
                4 => new Point(midDst.X + rectDst.Width / 2, midDst.Y),
                1 => new Point(midDst.X, midDst.Y + rectDst.Height / 2),
                2 => new Point(midDst.X - rectDst.Width / 2, midDst.Y),
                _ => midDst
            };
        }

        // Edges 2 and 4 subtract the shifts, and every other edge adds them.
        if (link.ParseGeometry.Edge == 2 || link.ParseGeometry.Edge == 4)
        {
            midSrc -= link.ParseGeometry.StartShift;
            midDst -= link.ParseGeometry.EndShift;
        }
        else
        {
            midSrc += link.ParseGeometry.StartShift;
            midDst += link.ParseGeometry.EndShift;
        }

        // The source aims at the first bend and the destination at the last. When Path has no
        // bends, each aims at the other end's middle.
        Point nextMdlDst = midDst;
        if (paths.Any()) nextMdlDst = paths.First();
        
        Point nextMdlSrc = midSrc;
        if (paths.Any()) nextMdlSrc = paths.Last();
        
        startPoint = GraphicsHelper.Intersect(rectSrc, midSrc, nextMdlDst);
        endPoint = GraphicsHelper.Intersect(rectDst, midDst, nextMdlSrc);
        points.Add(startPoint.Item1);
        foreach (Point point in paths)
        {
            points.Add(point);
        }

        points.Add(endPoint.Item1);
    }

    public static (Rectangle, Rectangle, Rectangle, Rectangle, Rectangle, Rectangle) CalculateLinkLabels((Point[], Borders, Borders) lines, Geometry geometry)
    {
        // At least one point is needed, because First throws on an empty array. The middle
        // averages the first and last points rather than following the bends, so (0,0) and
        // (100,40) give (50,20).
        Point start = lines.Item1.First();
        Point middle = new Point((lines.Item1.First().X + lines.Item1.Last().X) / 2, (lines.Item1.First().Y + lines.Item1.Last().Y) / 2);
        Point end = lines.Item1.Last();
        return (
            LabelRectangle(start + DefeaultShift(lines.Item2, geometry.LLB.Item1, false, false), geometry.LLB),
            LabelRectangle(start + DefeaultShift(lines.Item2, geometry.LLT.Item1, false, true), geometry.LLT),
            LabelRectangle(middle + DefeaultShift(Borders.None, geometry.LMB.Item1, false, false), geometry.LMB),
            LabelRectangle(middle + DefeaultShift(Borders.None, geometry.LMT.Item1, false, true), geometry.LMT),
            LabelRectangle(end + DefeaultShift(lines.Item3, geometry.LRB.Item1, true, false), geometry.LRB),
            LabelRectangle(end + DefeaultShift(lines.Item3, geometry.LRT.Item1, true, true), geometry.LRT)
        );
    }

    /// <summary>
    /// Item1 is the label size and Item2 an offset, and the box is centred on point plus offset.
    /// Point (50,20), size (40,12) and offset (5,-3) give Rectangle(35, 11, 40, 12).
    /// </summary>
    private static Rectangle LabelRectangle(Point point, (Size, Size) position)
    {
        return new Rectangle(point + position.Item2 - new Size(position.Item1.Width / 2, position.Item1.Height / 2), position.Item1);
    }
    
    /// <summary>
    /// Pushes the label half its size outward from the border, plus small fixed nudges. For None,
    /// size (40,12) and top false, the shift is (0,6)+(2,3) = (2,9). Borders not listed get no
    /// shift.
    /// </summary>
    private static Size DefeaultShift(Borders edge, Size size, bool right, bool top) => edge switch
    {
        Borders.None => top ? new Size(0, - size.Height / 2) - new Size(0, 0) : new Size(0, size.Height / 2) + new Size(2, 3),
        Borders.Left or Borders.TopLeft or Borders.BottomLeft => top ? new Size(- size.Width / 2, -size.Height / 2) + new Size(2, -4) : new Size(-size.Width / 2, size.Height / 2) + new Size(-2, 5),
        Borders.Top => top ? new Size(- size.Width / 2, -size.Height / 2) + new Size(-3, -5) : new Size(size.Width / 2, -size.Height / 2) + new Size(7, -4),
        Borders.Right or Borders.TopRigh or Borders.BottomRigh => top ? new Size(size.Width / 2, -size.Height / 2) + new Size(0, -5) : new Size(size.Width / 2, size.Height / 2) + new Size(2, 5),
        Borders.Bottom => top ? new Size(- size.Width / 2, size.Height / 2) + new Size(-5, 3) : new Size(size.Width / 2, size.Height / 2) + new Size(7, 5),
        _ => new Size()
    };

    /// <summary>
    /// Entries with exactly one of IsReturn and IsSupplier drive the main pass in End.Y order. The
    /// others are used only when no such entries exist.
    /// </summary>
    public static Rectangle[] CalculateLifeline(LifelineGeometry[] geometry)
    {
        var spaceAreas = geometry.Where(x => x.IsReturn ^ x.IsSupplier).OrderBy(x => x.Line.End.Y).ToList();
        var lifelineAreas = geometry.Where(x => x.IsReturn == x.IsSupplier).OrderBy(x => x.Line.Start.Y).ToList();
        List<Rectangle> lifelines = new();
        int start = 0;
        bool AddEnd = false;
        // A supplier entry opens a bar at its End.Y, or, if a bar is already open, emits a 10x10
        // box and reopens. A return entry closes an open bar 10 below its Start.Y and is ignored
        // otherwise. A bar still open after the loop is dropped.
        foreach (var lifeline in spaceAreas)
        {
            if (lifeline.IsReturn)
            {
                if (AddEnd)
                {
                    AddEnd = false;
                    // A bar opened at 100 and a return starting at (200,160) give Rectangle(200,
                    // 100, 10, 70).
                    lifelines.Add(new Rectangle(lifeline.Line.Start.X, start, 10, lifeline.Line.Start.Y - start + 10));
                }
            }
            else
            {
                if (!AddEnd)
                {
                    AddEnd = true;
                    start = lifeline.Line.End.Y;
                    continue;
                }
                lifelines.Add(new Rectangle(lifeline.Line.Start.X, start, 10, 10));
                start = lifeline.Line.End.Y;
            }
        }

        // Here the first entry's End.Y starts the bar. A single entry gives a 10x10 box, while
        // more give a bar 10 left of the first Start.X that reaches 10 past the last Start.Y.
        if (!spaceAreas.Any())
        {
            if (lifelineAreas.Any())
            {
                AddEnd = true;
                start = lifelineAreas.First().Line.End.Y;
                if(lifelineAreas.Count < 2)
                    lifelines.Add(new Rectangle(lifelineAreas.First().Line.Start.X, start, 10, 10));
                else
                    lifelines.Add(new Rectangle(lifelineAreas.First().Line.Start.X - 10, start, 10, lifelineAreas.Last().Line.Start.Y - start + 10));

            }
        }
        
        return lifelines.ToArray();
    }
}
