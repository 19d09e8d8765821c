/*
 * Draws a port as a rectangle in the port/part colour and places the element name outside or
 * inside it. The position comes from DiagramObjectStyle.LBL, as an offset from the contour's
 * top-left corner.
 */
using System.Drawing;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Helpers;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.EntArch.Objects;

public class CanvasObjectPort(
    EntArchDiagramObject diagramObject,
    IDrawer drawer,
    Theme theme,
    DiagramCanvas diagramCanvas)
    : DiagramObjectCanvas(diagramObject, drawer, theme, diagramCanvas)
{
    public override void Render()
    {
        TextColor = Theme.ElementLine;
        FillColor = Theme.PortPart;

        RenderRectangle(Contour);

        string name = DiagramObject.Element.Name;
        int width = name.TextLength();

        DiagramObjectStyle style = new(DiagramObject);
        // Only LBL's offset and height are used. The label width is the measured name length, and
        // the third tuple item is discarded.
        var (position, lbl, _) = style.LBL();
        Rectangle labelRect = new(
            Contour.Location + position,
            new Size(width, lbl.Height));

        Drawer.Text(labelRect, name, new StyleFont { Fill = Theme.ElementText });
    }
}
