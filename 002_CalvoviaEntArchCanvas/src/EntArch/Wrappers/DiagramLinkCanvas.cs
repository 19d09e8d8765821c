/*
 * Base for drawn connectors. It pairs a repository connector with its optional diagram link and
 * resolves both end object canvases once, in the constructor. Path is rebuilt on every read from
 * the ends' middles and, for custom lines, from the link's stored steps and shifts. Contour and
 * Middle each derive from a fresh Path, and Render does nothing here, so subclasses supply the
 * drawing.
 */
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Helpers;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;

namespace Calvovia.EntArch.Canvas.EntArch.Wrappers;

public abstract class DiagramLinkCanvas
{
    /// <summary>
    /// Public so DiagramCanvas can rebuild sequence messages from the connector and the resolved
    /// ends.
    /// </summary>
    public readonly EntArchConnector connector;
    public readonly EntArchDiagramLink diagramLink;
    public readonly DiagramObjectCanvas startObject;
    public readonly DiagramObjectCanvas endObject;
    
    protected IDrawer Drawer;
    protected Theme Theme;

    public DiagramLinkCanvas((EntArchConnector, EntArchDiagramLink) diagramConnectorLink, List<DiagramObjectCanvas> objectsCanvas, IDrawer drawer, Theme theme)
    {
        connector = diagramConnectorLink.Item1;
        diagramLink = diagramConnectorLink.Item2;
        // An element shown twice on the diagram gives the first of its objects. With a diagram
        // link, First throws when no object matches an end. Without one, the ids are taken from
        // the connector, and a missing object leaves the field null.
        if (diagramLink != null)
        {
            startObject = objectsCanvas.First(x => x.DiagramObject.ElementID == diagramLink.Connector.StartId);
            endObject = objectsCanvas.First(x => x.DiagramObject.ElementID == diagramLink.Connector.EndId);
        }
        else
        {
            startObject = objectsCanvas.FirstOrDefault(x => x.DiagramObject.ElementID == connector.StartId)!;
            endObject = objectsCanvas.FirstOrDefault(x => x.DiagramObject.ElementID == connector.EndId)!;
        }
        Drawer = drawer;
        Theme = theme;
    }
    
    public virtual void Render()
    {
    }
    
    /// <summary>
    /// A new array on each read. Every style yields at least two points, which Middle relies on.
    /// </summary>
    public Point[] Path => CalculatePath().ToArray();

    protected virtual List<Point> CalculatePath()
    {
        // Only CustomLine uses stored geometry. Every other style, and a connector without a
        // stored link, is a straight segment between the two object centres.
        return diagramLink?.LineStyle switch
        {
            LineStyle.Direct => [startObject.Middle, endObject.Middle],
            LineStyle.AutoRouting => [startObject.Middle, endObject.Middle],
            LineStyle.CustomLine => CalculateCustomLine(),
            LineStyle.TreeVertical => [startObject.Middle, endObject.Middle],
            LineStyle.TreeHorizontal => [startObject.Middle, endObject.Middle],
            LineStyle.LateralVertical => [startObject.Middle, endObject.Middle],
            LineStyle.LateralHorizontal => [startObject.Middle, endObject.Middle],
            LineStyle.OrthogonalSquare => [startObject.Middle, endObject.Middle],
            LineStyle.OrthogonalRounded => [startObject.Middle, endObject.Middle],
            _ => [startObject.Middle, endObject.Middle]
        };
    }

    /// <summary>
    /// Stored steps are the inner bends. Both object middles are moved by the geometry shifts,
    /// which are added when Edge is 1 or 3 and subtracted otherwise. The outer points are the first
    /// item of Intersect between each object's contour and the segment toward the nearest step, and
    /// they are put at both ends of the step list.
    /// </summary>
    private List<Point> CalculateCustomLine()
    {
        List<Point> path = diagramLink.ParsePath.Steps().ToList();
        
        var start = startObject.Middle;
        var end = endObject.Middle;
        
        if(diagramLink.ParseGeometry.Edge == 1 || diagramLink.ParseGeometry.Edge == 3)
        {
            start += diagramLink.ParseGeometry.StartShift;
            end += diagramLink.ParseGeometry.EndShift;
        }
        else
        {
            start -= diagramLink.ParseGeometry.StartShift;
            end -= diagramLink.ParseGeometry.EndShift;
        }
        
        // With no steps each end aims at the other's shifted middle. Example: shifted middles
        // (100, 100) and (300, 100) intersect their contours along that one horizontal segment,
        // giving a two-point path.
        Point PathStart = end;
        if (path.Count != 0) PathStart = path.First();
        Point PathEnd = start;
        if (path.Count != 0) PathEnd = path.Last();
        
        var first = GraphicsHelper.Intersect(startObject.Contour, start, PathStart);
        var last = GraphicsHelper.Intersect(endObject.Contour, end, PathEnd);
        
        path.Insert(0, first.Item1);
        path.Add(last.Item1);
        
        return path;
    }
    
    private static List<(Rectangle, string)> Labels => CalculateLabels();
    
    private static List<(Rectangle, string)> CalculateLabels()
    {
        return new();
    }
    
    public Rectangle Contour => CalculateContour();
    
    /// <summary>
    /// Bounding box of the path points widened by any label rectangles. Example: a path (10, 50),
    /// (40, 20) gives X 10, Y 20, width 30, height 30.
    /// </summary>
    private Rectangle CalculateContour()
    {
        var pt = Path;
        Point topLeft = new(int.MaxValue, int.MaxValue);
        Point bottomRight = new(int.MinValue, int.MinValue);
        foreach (var point in pt)
        {
            if (point.X < topLeft.X) topLeft.X = point.X;
            if (point.Y < topLeft.Y) topLeft.Y = point.Y;
            if (point.X > bottomRight.X) bottomRight.X = point.X;
            if (point.Y > bottomRight.Y) bottomRight.Y = point.Y;
        }
        foreach (var (rect, text) in Labels)
        {
            if (rect.Left < topLeft.X) topLeft.X = rect.Left;
            if (rect.Top < topLeft.Y) topLeft.Y = rect.Top;
            if (rect.Right > bottomRight.X) bottomRight.X = rect.Right;
            if (rect.Bottom > bottomRight.Y) bottomRight.Y = rect.Bottom;
        }
        return new Rectangle(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
    }
    
    public Point Middle => CalculateMiddle();

    /// <summary>
    /// Midpoint of the last segment, so on a bent line it lies on the final leg; integer division
    /// truncates. Example: path (0, 0), (10, 5), (30, 9) gives (20, 7).
    /// </summary>
    private Point CalculateMiddle()
    {
        var path = Path;
        int x = (path[path.Length - 1].X + path[path.Length - 2].X) / 2;
        int y = (path[path.Length - 1].Y + path[path.Length - 2].Y) / 2;
        return new Point(x, y);
    }
}
