using System;
using System.Collections.Generic;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Helpers;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Interfaces.Own;
using System.Drawing;
using System.Linq;

namespace Calvovia.EntArch.Canvas.Shape;

/// <summary>
/// Represents a shape notation system that uses a scripting approach to define and manipulate shapes.
/// </summary>
/// <remarks>
/// The <c>ShapeScript</c> class provides functionality for managing shapes and their associated properties
/// within a diagramming or graphical context. It is designed to work with <see cref="EntArchDiagramObject"/>
/// and integrates with tagged values to retrieve shape-specific metadata.
/// </remarks>
public class ShapeScript(
    EntArchDiagramObject diagramObject,
    IDrawer drawer,
    Theme theme,
    DiagramCanvas diagramCanvas) : DiagramObjectCanvas(diagramObject, drawer, theme, diagramCanvas)
{
    private readonly IShape ShapeDrawer = new ShapeSvg();
    /// <summary>
    /// Reference size for script coordinates, which are percentages of it. It stays zero until
    /// ShapeDefSize runs, so every scaled coordinate is zero before that call.
    /// </summary>
    private Size DefSize;
    /// <summary>
    /// Absolute anchor, the object's top-left corner on each render or what ShapeSetOrigin sets;
    /// every script coordinate is scaled and then added to it.
    /// </summary>
    public Size Origin;
    /// <summary>
    /// Current pen position, updated by move, line and curve commands. A line or curve drawn
    /// outside a path starts here.
    /// </summary>
    private Size Actual;
    private Color ShapeFillColor = Color.White;
    private Color ShapePenColor = Color.Black;
    private int ShapePenWidth = 1;
    /// <summary>
    /// Dash array of the strokes, "" (solid) until ShapeSetLineStyle("dot").
    /// </summary>
    private string ShapeLineDash = "";

    /// <summary>
    /// Path commands as a letter plus points: M and L hold one point, C holds two control points
    /// and an end point, and Z holds none.
    /// </summary>
    private List<(char, List<Point>)> ShapePath = [];
    /// <summary>
    /// Decides whether line, move and curve commands are recorded into ShapePath or drawn at once.
    /// </summary>
    private bool InPath = false;

    public override void Render()
    {
        // Colours, pen width and line style go back to the element's on every render, so a
        // previous script run's changes do not carry over.
        base.Render();
        Origin = new Size(Contour.Location);
        ShapeSetPenWidth(1);
        ShapeSetLineStyle("");
        ShapeSetPenColor(ShapeGetUserBorderColor());
        ShapeSetFillColor(ShapeGetUserFillColor());
    }

    /// <summary>
    /// Determines whether the specified tag and its associated value are present in the shape's metadata.
    /// </summary>
    /// <param name="tag">The tag to search for within the shape's metadata.</param>
    /// <param name="val">The value associated with the specified tag to compare against.</param>
    /// <returns>
    /// <c>true</c> if the specified tag and value are present in the shape's metadata; otherwise, <c>false</c>.
    /// </returns>
    public bool ShapeHasTag(string tag, string val)
    {
        // Blocks on the async tag lookup. A missing tag or null value compares as an empty string,
        // so an absent tag matches the value "".
        return (DiagramObject.Element.GetTagByName(tag).Result?.Value ?? "") == val;
    }

    /// <summary>
    /// Sets the fill color of the shape.
    /// </summary>
    /// <param name="color">The color to set as the fill color of the shape.</param>
    public void ShapeSetFillColor(Color color)
    {
        ShapeFillColor = color;
    }

    /// <summary>
    /// Sets the color used for the shape's outline drawing.
    /// </summary>
    /// <param name="color">The color to set for the shape's outline drawing.</param>
    public void ShapeSetPenColor(Color color)
    {
        ShapePenColor = color;
    }

    /// <summary>
    /// Retrieves the user-defined border color.
    /// </summary>
    /// <returns>
    /// The <see cref="Color"/> representing the user-defined border color.
    /// </returns>
    public Color ShapeGetUserBorderColor()
    {
        return LineColor;
    }

    /// <summary>
    /// Retrieves the fill color specified by the user.
    /// </summary>
    /// <returns>
    /// The <see cref="Color"/> object representing the fill color chosen by the user.
    /// </returns>
    public Color ShapeGetUserFillColor()
    {
        return FillColor;
    }

    /// <summary>
    /// Sets the pen width used for drawing the shape.
    /// </summary>
    /// <param name="width">The width of the pen in drawing units.</param>
    public void ShapeSetPenWidth(int width)
    {
        ShapePenWidth = width;
    }

    /// <summary>
    /// Sets the line style of the strokes drawn after it: "dot" dots them, any other style is solid.
    /// </summary>
    public void ShapeSetLineStyle(string lineStyle)
    {
        ShapeLineDash = lineStyle == "dot" ? "2,2" : "";
    }

    /// <summary>
    /// Defines the default width and height for a shape.
    /// </summary>
    /// <param name="width">The default width of the shape.</param>
    /// <param name="height">The default height of the shape.</param>
    public void ShapeDefSize(int width, int height)
    {
        DefSize = new Size(width, height);
    }

    /// <summary>
    /// Sets the origin diagram location for a specific corner and applies an offset.
    /// </summary>
    /// <param name="corner">The corner to set the origin for, such as "NW" (northwest) or "SW" (southwest).</param>
    /// <param name="x">The x-coordinate to add to the corner's position.</param>
    /// <param name="y">The y-coordinate to add to the corner's position.</param>
    /// <exception cref="System.NotImplementedException">
    /// Thrown when the specified corner is not implemented (currently only "NW" and "SW" are supported).
    /// </exception>
    public void ShapeSetOrigin(string corner, int x, int y)
    {
        // The offset is added straight to the corner, so with "SW" a negative y moves up from the
        // bottom edge. Example: Left 100, Bottom 130, ("SW", 5, -10) gives (105, 120).
        Origin = corner switch
        {
            "NW" => new Size(Contour.Left + x, Contour.Top + y),
            "SW" => new Size(Contour.Left + x, Contour.Bottom + y),
            _ => throw new System.NotImplementedException(),
        };
    }

    /// <summary>
    /// Scales the specified size by the default size, interpreted as percentages.
    /// </summary>
    /// <param name="size">The original size to be scaled.</param>
    /// <returns>A new <see cref="Size"/> representing the scaled dimensions.</returns>
    private Size ShrinkDefSize(Size size)
    {
        // Multiplies before dividing to keep precision; integer division truncates toward zero.
        // Example: DefSize 200x80 and (50, 25) gives (100, 20).
        return new Size(size.Width * DefSize.Width / 100, size.Height * DefSize.Height / 100);
    }

    /// <summary>
    /// Scales the specified coordinates by the default size, interpreted as percentages.
    /// </summary>
    /// <param name="x">The horizontal value.</param>
    /// <param name="y">The vertical value.</param>
    /// <returns>A new <see cref="Size"/> instance with the scaled dimensions.</returns>
    private Size ShrinkDefSize(int x, int y)
    {
        // Same percentage scaling as the Size overload. Example: DefSize 200x80 and (-10, 100)
        // gives (-20, 80).
        return new Size(x * DefSize.Width / 100, y * DefSize.Height / 100);
    }

    /// <summary>
    /// Initializes a new path for drawing shapes on the canvas.
    /// </summary>
    /// <remarks>
    /// This method clears any previously defined path points and sets the drawing context
    /// to indicate that a new path is being created. After calling this method, subsequent
    /// path operations will add points to the newly initialized path.
    /// </remarks>
    public void ShapeStartPath()
    {
        // Any unfinished path recorded earlier is discarded here.
        ShapePath.Clear();
        InPath = true;
    }

    /// <summary>
    /// Ends the current path and prepares it for fill and stroke operations.
    /// </summary>
    /// <remarks>
    /// This method finalizes the current drawing path by adding a close-path command (`Z`) 
    /// and sets the drawing context to indicate that it is no longer in a path-drawing state.
    /// </remarks>
    public void ShapeEndPath()
    {
        // Only closes the recorded path; nothing is drawn until ShapeFillAndStrokePath.
        ShapePath.Add(('Z', []));
        InPath = false;
    }

    /// <summary>
    /// Fills and strokes the current path using the specified fill and stroke colors.
    /// </summary>
    public void ShapeFillAndStrokePath()
    {
        // Draws whatever ShapePath holds. Only ShapeStartPath clears it, so without that call an
        // earlier path is drawn again.
        Drawer.Path(ShapePath, new StyleGroup
        {
            Fill = ShapeFillColor,
            Stroke = ShapePenColor,
            StrokeOpacity = 100,
            StrokeWidth = ShapePenWidth,
            StrokeDasharray = ShapeLineDash,
            StrokeLineCap = "round",
            StrokeLineJoin = "bevel",
        });
    }

    /// <summary>
    /// Fills the current path without stroking it.
    /// </summary>
    public void ShapeFillPath()
    {
        Drawer.Path(ShapePath, new StyleGroup
        {
            Fill = ShapeFillColor,
            Stroke = ShapePenColor,
            StrokeOpacity = 0,
        });
    }

    /// <summary>
    /// Script command for stroking the current shape path, left unfilled.
    /// </summary>
    public void ShapeAndStrokePath()
    {
        Drawer.Path(ShapePath, new StyleGroup
        {
            Fill = ShapeFillColor,
            FillOpacity = 0,
            Stroke = ShapePenColor,
            StrokeOpacity = 100,
            StrokeWidth = ShapePenWidth,
            StrokeDasharray = ShapeLineDash,
            StrokeLineCap = "round",
            StrokeLineJoin = "bevel",
        });
    }

    /// <summary>
    /// Moves the current drawing position to the specified coordinates without drawing a line.
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public void ShapeMoveTo(int x, int y)
    {
        // A move never draws; outside a path it only repositions the pen.
        Size p = Origin + ShrinkDefSize(x, y);
        if (InPath)
            ShapePath.Add(('M', [new Point(p)]));
        Actual = p;
    }

    /// <summary>
    /// Draws a line from the current position to the specified endpoint and updates the current position to the endpoint.
    /// </summary>
    /// <param name="x">The x coordinate of the line's endpoint.</param>
    /// <param name="y">The y coordinate of the line's endpoint.</param>
    public void ShapeLineTo(int x, int y)
    {
        // Outside a path this draws a two-point segment from Actual. Before any move, that segment
        // starts at the default zero position.
        Size p = Origin + ShrinkDefSize(x, y);
        if (InPath)
        {
            ShapePath.Add(('L', [new Point(p)]));
        }
        else
            Drawer.Path(
            [
                (Point)Actual,
                (Point)p,
            ],
        new StyleGroup
        {
            Fill = ShapeFillColor,
            Stroke = ShapePenColor,
            StrokeOpacity = 100,
            StrokeWidth = ShapePenWidth,
            StrokeDasharray = ShapeLineDash,
            StrokeLineCap = "round",
            StrokeLineJoin = "bevel",
        });
        // Updated in both modes so that chained commands continue from this endpoint.
        Actual = p;
    }

    /// <summary>
    /// Draws a cubic Bezier curve from the current position to the specified endpoint using the provided control points.
    /// </summary>
    /// <param name="cx">The x coordinate of the first control point.</param>
    /// <param name="cy">The y coordinate of the first control point.</param>
    /// <param name="dx">The x coordinate of the second control point.</param>
    /// <param name="dy">The y coordinate of the second control point.</param>
    /// <param name="x">The x coordinate of the end point.</param>
    /// <param name="y">The y coordinate of the end point.</param>
    public void ShapeBezierTo(int cx, int cy, int dx, int dy, int x, int y)
    {
        Size p = Origin + ShrinkDefSize(x, y);
        if (InPath)
        {
            // Control points are scaled against DefSize and offset by Origin in the same way as
            // the end point. A path that starts with a curve starts at the current position.
            if (ShapePath.Count == 0) ShapePath.Add(('M', [(Point)Actual]));
            ShapePath.Add(('C', [
                (Point)(Origin + ShrinkDefSize(new Size(cx, cy))),
            (Point)(Origin + ShrinkDefSize(new Size(dx, dy))),
            new Point(p),
            ]));
        }
        else
            Drawer.Bezier(
            [
                (Point)Actual,
                (Point)(Origin + ShrinkDefSize(new Size(cx, cy))),
                (Point)(Origin + ShrinkDefSize(new Size(dx, dy))),
                (Point)(p),
            ],
        new StyleGroup
        {
            Fill = ShapeFillColor,
            Stroke = ShapePenColor,
            FillOpacity = 0,
            StrokeOpacity = 100,
            StrokeWidth = ShapePenWidth,
            StrokeDasharray = ShapeLineDash,
            StrokeLineCap = "round",
            StrokeLineJoin = "bevel",
        });
        Actual = p;
    }

    /// <summary>
    /// Draws a rounded rectangle on the shape canvas.
    /// </summary>
    /// <param name="x">The X-coordinate of the top-left corner of the rectangle.</param>
    /// <param name="y">The Y-coordinate of the top-left corner of the rectangle.</param>
    /// <param name="width">The width of the rectangle.</param>
    /// <param name="height">The height of the rectangle.</param>
    /// <param name="a">The horizontal radius of the corners of the rounded rectangle.</param>
    /// <param name="b">The vertical radius of the corners of the rounded rectangle.</param>
    /// <remarks>
    /// This method constructs a rounded rectangle using the specified dimensions and corner radii,
    /// and renders it on the canvas.
    /// </remarks>
    public void ShapeRoundRect(int x, int y, int width, int height, int a, int b)
    {
        // Position and size are scaled by DefSize, but the corner radius a is passed through
        // unscaled.
        Drawer.Rect(
            new Rectangle((Point)(Origin + ShrinkDefSize(new Size(x, y))), ShrinkDefSize(new Size(width, height))),
            a,
            new StyleGroup
            {
                Fill = ShapeFillColor,
                Stroke = ShapePenColor,
                StrokeOpacity = 100,
                StrokeWidth = ShapePenWidth,
                StrokeDasharray = ShapeLineDash,
            });
    }

    /// <summary>
    /// Draws an ellipse on the shape canvas within the specified bounds.
    /// </summary>
    /// <param name="x">The X-coordinate of the top-left corner of the ellipse's bounding rectangle.</param>
    /// <param name="y">The Y-coordinate of the top-left corner of the ellipse's bounding rectangle.</param>
    /// <param name="width">The width of the ellipse's bounding rectangle.</param>
    /// <param name="height">The height of the ellipse's bounding rectangle.</param>
    /// <remarks>
    /// This method uses a rectangle defined by the given parameters to draw the ellipse. 
    /// The rectangle serves as the bounding box for the ellipse.
    /// </remarks>
    public void ShapeEllipse(int x, int y, int width, int height)
    {
        // The bounding box is positioned from Origin plus the scaled (x, y).
        Drawer.Ellipse(
            new Rectangle((Point)(Origin + ShrinkDefSize(new Size(x, y))), ShrinkDefSize(new Size(width - x, height - y))),
            new StyleGroup
            {
                Fill = ShapeFillColor,
                Stroke = ShapePenColor,
                StrokeOpacity = 100,
                StrokeWidth = ShapePenWidth,
                StrokeDasharray = ShapeLineDash,
            });
    }

    /// <summary>
    /// Draws the arc of the ellipse bounded by (left, top) and (right, bottom), counterclockwise
    /// from its ray through (x1, y1) to its ray through (x2, y2), as a line of 24 segments.
    /// </summary>
    public void ShapeArc(int left, int top, int right, int bottom, int x1, int y1, int x2, int y2)
    {
        Size lt = Origin + ShrinkDefSize(left, top), rb = Origin + ShrinkDefSize(right, bottom);
        Size s = Origin + ShrinkDefSize(x1, y1), e = Origin + ShrinkDefSize(x2, y2);
        double cx = (lt.Width + rb.Width) / 2.0, cy = (lt.Height + rb.Height) / 2.0;
        double a = (rb.Width - lt.Width) / 2.0, b = (rb.Height - lt.Height) / 2.0;
        double from = Math.Atan2((s.Height - cy) / b, (s.Width - cx) / a);
        double to = Math.Atan2((e.Height - cy) / b, (e.Width - cx) / a);
        // The y axis points down, so counterclockwise on the page is a falling angle.
        if (to >= from) to -= 2 * Math.PI;
        Drawer.Path(Enumerable.Range(0, 25).Select(i => from + (to - from) * i / 24)
            .Select(t => new Point((int)Math.Round(cx + a * Math.Cos(t)), (int)Math.Round(cy + b * Math.Sin(t)))).ToArray(),
        new StyleGroup
        {
            Fill = ShapeFillColor,
            Stroke = ShapePenColor,
            FillOpacity = 0,
            StrokeOpacity = 100,
            StrokeWidth = ShapePenWidth,
            StrokeDasharray = ShapeLineDash,
            StrokeLineCap = "round",
            StrokeLineJoin = "bevel",
        });
    }

    /// <summary>
    /// Draws a regular polygon of the given sides around (cx, cy), its first corner at rotation
    /// degrees counterclockwise from the east; radius is in percent of the default size.
    /// </summary>
    public void ShapePolygon(int cx, int cy, int sides, int rotation, int radius)
    {
        Size c = Origin + ShrinkDefSize(cx, cy), r = ShrinkDefSize(radius, radius);
        Drawer.Polygon(Enumerable.Range(0, sides).Select(i => (rotation + 360.0 * i / sides) * Math.PI / 180)
            .Select(t => new Point((int)Math.Round(c.Width + r.Width * Math.Cos(t)), (int)Math.Round(c.Height - r.Height * Math.Sin(t)))).ToArray(),
            new StyleGroup
            {
                Fill = ShapeFillColor,
                Stroke = ShapePenColor,
                StrokeOpacity = 100,
                StrokeWidth = ShapePenWidth,
                StrokeDasharray = ShapeLineDash,
            });
    }

    /// <summary>
    /// Prints a single line of text on the shape canvas.
    /// </summary>
    /// <param name="msg">The text message to be printed.</param>
    public void ShapePrintLine(string msg)
    {
        // Box width comes from the text-length helper. Height is 1.2 times the font size, so
        // FontSize 10 gives 12.
        int width = msg.TextLength();
        int height = (int)(FontSize * 1.2);

        // Text is anchored at Origin, not at the current pen position Actual.
        Rectangle rect = new((Point)Origin, new Size(width, height));

        // The element's font style flags become "italic", "bold" or an underline flag, and each
        // defaults to normal when its flag is absent.
        Drawer.Text(rect,
            msg,
            new StyleFont
            {
                FontStyle = FontStyle.HasFlag(System.Drawing.FontStyle.Italic) ? "italic" : "normal",
                FontWeight = FontStyle.HasFlag(System.Drawing.FontStyle.Bold) ? "bold" : "normal",
                FontUnderline = FontStyle.HasFlag(System.Drawing.FontStyle.Underline),
                Fill = TextColor,
            });
    }
}
