/*
 * Draws a provided interface as a ball on a stick, oriented by the side of the owning part on
 * which its port lies. PortEdge finds that side from repository data and is public static, so the
 * required-interface drawing reuses it. Render turns the side into an ellipse square and a stick
 * line inside the contour, then places the name label from DiagramObjectStyle.LBL. When the port
 * or part cannot be found, the ellipse fills the contour and the stick has zero length.
 */
using System.Drawing;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Helpers;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.EntArch.Objects;

public class CanvasObjectProvidedInterface(
    EntArchDiagramObject diagramObject,
    IDrawer drawer,
    Theme theme,
    DiagramCanvas diagramCanvas)
    : DiagramObjectCanvas(diagramObject, drawer, theme, diagramCanvas)
{
    /// <summary>
    /// Loads the diagram and all of its objects by blocking on the repository. It finds the object
    /// whose element is this element's parent (the port), then the object for the port's parent
    /// (the part). It returns MiddleCenter when either is absent. SingleOrDefault throws if more
    /// than one object matches. Otherwise it returns the side of the part whose edge is nearest the
    /// port's centre.
    /// </summary>
    public static ContentAlignment PortEdge(EntArchDiagramObject diagramObject)
    {
        int diagramId = diagramObject.DiagramID;
        EntArchDiagram diagram = diagramObject.Repository!.GetDiagramAsync(diagramId).Result;

        var objects = diagramObject.Repository!
            .GetDiagramObjectsAsync(diagram).Result;

        EntArchDiagramObject? port =
            objects.SingleOrDefault(x => x.ElementID == diagramObject.Element?.ParentId);
        if (port == null) return ContentAlignment.MiddleCenter;

        EntArchDiagramObject? part = objects.SingleOrDefault(x => x.ElementID == port.Element!.ParentId);
        if (part == null) return ContentAlignment.MiddleCenter;

        // Both Y values are negated in the same way, so each distance below equals the plain
        // distance between the port centre and that edge of the part. For example, part Left 100,
        // Right 300, Top 50, Bottom 250 and port centre (300,150) give toLeft 200, toRight 0,
        // toTop 100 and toBottom 100, so the result is MiddleRight.
        Point point = new((port.Left + port.Right) / 2, -(port.Top + port.Bottom) / 2);
        Rectangle rect = new(part.Left, -part.Top, part.Right - part.Left, -part.Bottom + part.Top);

        int toLeft = Math.Abs(point.X - rect.Left);
        int toRight = Math.Abs(point.X - rect.Right);
        int toTop = Math.Abs(point.Y - rect.Top);
        int toBottom = Math.Abs(point.Y - rect.Bottom);

        ContentAlignment result = ContentAlignment.MiddleCenter;
        int min = int.MaxValue;

        // The comparisons are strict, so on a tie the earlier check wins, in the order left,
        // right, top, bottom. A port equally near the left and top edges yields MiddleLeft.
        if (toLeft < min)
        {
            result = ContentAlignment.MiddleLeft;
            min = toLeft;
        }

        if (toRight < min)
        {
            result = ContentAlignment.MiddleRight;
            min = toRight;
        }

        if (toTop < min)
        {
            result = ContentAlignment.TopCenter;
            min = toTop;
        }

        if (toBottom < min)
        {
            result = ContentAlignment.BottomCenter;
            min = toBottom;
        }

        return result;
    }

    public override void Render()
    {
        ContentAlignment edge = PortEdge(DiagramObject);
        Rectangle ellipse = Contour;
        Point point1 = Contour.Location;
        Point point2 = Contour.Location;

        // For MiddleCenter (no port or part found), the ellipse covers the whole contour and the
        // stick has zero length.
        switch (edge)
        {
            case ContentAlignment.TopCenter:
                // Top edge: the ball is a square of the contour's width at the top, and the stick
                // runs down from it to one pixel above the bottom.
                ellipse = new Rectangle(Contour.Location, new Size(Contour.Width, Contour.Width));
                point1 = Contour.Location + new Size(Contour.Width / 2, Contour.Width);
                point2 = Contour.Location + new Size(Contour.Width / 2, Contour.Height - 1);
                break;
            // Left edge: the ball is a square of the contour's height at the left. The stick runs
            // from the ball to one pixel inside the right edge. For example, a 30 by 10 contour at
            // (0,0) gives ball (0,0,10,10) and stick (10,5) to (29,5).
            case ContentAlignment.MiddleLeft:
                ellipse = new Rectangle(Contour.Location, new Size(Contour.Height, Contour.Height));
                point1 = Contour.Location + new Size(Contour.Height, Contour.Height / 2);
                point2 = Contour.Location + new Size(Contour.Width - 1, Contour.Height / 2);
                break;
            case ContentAlignment.MiddleRight:
                // Right edge: the ball is a square of the contour's height at the right, and the
                // stick runs from one pixel inside the left edge to the ball.
                ellipse = new Rectangle(
                    Contour.Location + new Size(Contour.Width - Contour.Height, 0),
                    new Size(Contour.Height, Contour.Height));
                point1 = Contour.Location + new Size(1, Contour.Height / 2);
                point2 = Contour.Location + new Size(Contour.Width - Contour.Height, Contour.Height / 2);
                break;
            // Bottom edge: the ball is a square of the contour's width at the bottom. The stick
            // runs up from the ball's top to one pixel below the contour top.
            case ContentAlignment.BottomCenter:
                ellipse = new Rectangle(
                    Contour.Location + new Size(0, Contour.Height - Contour.Width),
                    new Size(Contour.Width, Contour.Width));
                point1 = Contour.Location + new Size(Contour.Width / 2, Contour.Height - Contour.Width);
                point2 = Contour.Location + new Size(Contour.Width / 2, 1);
                break;
        }

        Drawer.Ellipse(ellipse, 0, new StyleGroup
        {
            Fill = Theme.RequiredInterface,
            Stroke = Theme.ElementLine,
            StrokeOpacity = 100,
            StrokeWidth = 1
        });

        // The stick is drawn after the ball, so its end point sits on top of the ball's outline.
        Drawer.Path([point1, point2],
            new StyleGroup
            {
                Fill = Theme.RequiredInterface,
                Stroke = Theme.ElementLine,
                StrokeOpacity = 100,
                StrokeWidth = 1
            });

        string name = DiagramObject.Element.Name;
        int width = name.TextLength();

        // The label is placed as for a port: the LBL offset from the contour corner, the measured
        // name width and the LBL height.
        DiagramObjectStyle style = new(DiagramObject);
        var (position, lbl, _) = style.LBL();
        Rectangle label = new(
            Contour.Location + position,
            new Size(width, lbl.Height));

        Drawer.Text(label, name, new StyleFont { Fill = Theme.ElementText });
    }
}
