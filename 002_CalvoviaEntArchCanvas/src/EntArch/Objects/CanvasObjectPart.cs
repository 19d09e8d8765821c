/*
 * Fills the contour as a rectangle in the port/part colour, outlined in the element-line colour.
 * It then sets the text colour, a 9-pixel top inset and centre alignment. It draws no text and
 * does not call base.Render.
 */
using System.Drawing;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.EntArch.Objects;

public class CanvasObjectPart(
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

        TextColor = Theme.ElementText;
        Margin = Rectangle.FromLTRB(0, 9, 0, 0);
        HorizAlign = HorizontalAlign.Center;
        FontStyle |= FontStyle.Bold;
        // Setting and then clearing the flag leaves FontStyle without bold, whatever it was
        // before.
        FontStyle &= ~FontStyle.Bold;
    }
}
