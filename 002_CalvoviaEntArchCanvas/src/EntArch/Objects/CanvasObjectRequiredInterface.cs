/*
 * Draws a required interface as a socket arc on a stick, using the same PortEdge lookup and the
 * same layout as the provided-interface ball. The arc gets no fill, and the edge is passed to
 * Drawer.Arc along with the arc's square. The name label is then placed from
 * DiagramObjectStyle.LBL.
 */
using System.Drawing;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Helpers;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.EntArch.Objects;

public class CanvasObjectRequiredInterface(
    EntArchDiagramObject diagramObject,
    IDrawer drawer,
    Theme theme,
    DiagramCanvas diagramCanvas)
    : DiagramObjectCanvas(diagramObject, drawer, theme, diagramCanvas)
{
    public override void Render()
    {
        // Reusing PortEdge means the same blocking repository lookups, the same MiddleCenter
        // fallback and the same tie order (left, right, top, bottom).
        ContentAlignment edge = CanvasObjectProvidedInterface.PortEdge(DiagramObject);
        Rectangle arc = Contour;
        Point point1 = Contour.Location;
        Point point2 = Contour.Location;

        switch (edge)
        {
            // For MiddleCenter (no port or part found) the arc spans the whole contour and the
            // stick has zero length.
            case ContentAlignment.TopCenter:
                // Top edge: the arc's square has the contour's width and sits at the top. The
                // stick runs from the square's bottom to one pixel above the contour bottom.
                arc = new Rectangle(Contour.Location, new Size(Contour.Width, Contour.Width));
                point1 = Contour.Location + new Size(Contour.Width / 2, Contour.Width);
                point2 = Contour.Location + new Size(Contour.Width / 2, Contour.Height - 1);
                break;
            // Left edge: the arc's square has the contour's height and sits at the left. The stick
            // runs from the square's right side to one pixel inside the right edge.
            case ContentAlignment.MiddleLeft:
                arc = new Rectangle(Contour.Location, new Size(Contour.Height, Contour.Height));
                point1 = Contour.Location + new Size(Contour.Height, Contour.Height / 2);
                point2 = Contour.Location + new Size(Contour.Width - 1, Contour.Height / 2);
                break;
            // Right edge: the square sits at the right. The stick runs from one pixel inside the
            // left edge to the square's left side.
            case ContentAlignment.MiddleRight:
                arc = new Rectangle(
                    Contour.Location + new Size(Contour.Width - Contour.Height, 0),
                    new Size(Contour.Height, Contour.Height));
                point1 = Contour.Location + new Size(1, Contour.Height / 2);
                point2 = Contour.Location + new Size(Contour.Width - Contour.Height, Contour.Height / 2);

                break;
            // Bottom edge: the square sits at the bottom. The stick runs from the square's top up
            // to one pixel below the contour top.
            case ContentAlignment.BottomCenter:
                arc = new Rectangle(
                    Contour.Location + new Size(0, Contour.Height - Contour.Width),
                    new Size(Contour.Width, Contour.Width));
                point1 = Contour.Location + new Size(Contour.Width / 2, Contour.Height - Contour.Width);
                point2 = Contour.Location + new Size(Contour.Width / 2, 1);
                break;
        }

        // FillOpacity 0 leaves the arc unfilled. Arc receives the edge as well as the rectangle.
        Drawer.Arc(arc, edge, new StyleGroup
        {
            FillOpacity = 0,
            Stroke = Theme.ElementLine,
            StrokeOpacity = 100,
            StrokeWidth = 1
        });

        Drawer.Path([point1, point2], new StyleGroup
        {
            Fill = Theme.RequiredInterface,
            Stroke = Theme.ElementLine,
            StrokeOpacity = 100,
            StrokeWidth = 1
        });

        string name = DiagramObject.Element.Name;
        int width = name.TextLength();

        // The label is placed from the LBL offset and height, with the measured name width, as for
        // ports and provided interfaces.
        DiagramObjectStyle style = new(DiagramObject);
        var (position, lbl, _) = style.LBL();
        Rectangle labelRect = new(
            Contour.Location + position,
            new Size(width, lbl.Height));

        Drawer.Text(labelRect, name, new StyleFont { Fill = Theme.ElementText });
    }
}
