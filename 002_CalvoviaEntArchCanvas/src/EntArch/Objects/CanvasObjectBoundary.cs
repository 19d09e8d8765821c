/*
 * Draws a boundary element as a rectangle outline in the element-line colour, with a fill opacity
 * of zero so objects behind it stay visible, after the base-class rendering.
 */
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.EntArch.Objects;

public class CanvasObjectBoundary(
    EntArchDiagramObject diagramObject,
    IDrawer drawer,
    Theme theme,
    DiagramCanvas diagramCanvas)
    : DiagramObjectCanvas(diagramObject, drawer, theme, diagramCanvas)
{
    public override void Render()
    {
        base.Render();

        TextColor = Theme.ElementLine;
        FillColor = Theme.ElementFill;
        FillOpacity = 0;

        RenderRectangle(Contour);
    }
}
