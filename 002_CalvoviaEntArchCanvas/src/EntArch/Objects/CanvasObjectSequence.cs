/*
 * Draws a sequence-diagram object as a filled header box across the top of the contour, then
 * prints the element name wrapped and centred with a 3-pixel top inset. It does not call
 * base.Render.
 */
using System.Drawing;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.EntArch.Objects;

public class CanvasObjectSequence(
    EntArchDiagramObject diagramObject,
    IDrawer drawer,
    Theme theme,
    DiagramCanvas diagramCanvas)
    : DiagramObjectCanvas(diagramObject, drawer, theme, diagramCanvas)
{
    public override void Render()
    {
        // The header height is fixed at 50 pixels whatever the contour's height. Only its width
        // follows the contour.
        Rectangle header = new(Contour.Location, new Size(Contour.Width, 50));
        Drawer.Rect(header, 0, new StyleGroup
        {
            Fill = Theme.Object,
            Stroke = Theme.ElementLine,
            FillOpacity = 100,
            StrokeOpacity = 100,
            StrokeWidth = 1
        });

        TextColor = Theme.ElementText;
        // FromLTRB packs a top value of 3 and zero elsewhere. Centre alignment is set before
        // RenderPrintWrapped is called.
        Margin = Rectangle.FromLTRB(0, 3, 0, 0);
        HorizAlign = HorizontalAlign.Center;
        RenderPrintWrapped(DiagramObject.Element.Name);
    }
}
