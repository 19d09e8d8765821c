/*
 * Draws a decision element as a diamond fitted to the contour, filled with the theme's decision
 * colour and outlined in the element-line colour. This override does not call base.Render.
 */
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.EntArch.Objects;

public class CanvasObjectDecision(
    EntArchDiagramObject diagramObject,
    IDrawer drawer,
    Theme theme,
    DiagramCanvas diagramCanvas)
    : DiagramObjectCanvas(diagramObject, drawer, theme, diagramCanvas)
{
    public override void Render()
    {
        Drawer.Diamond(Contour, new StyleGroup()
        {
            Fill = Theme.Decision,
            Stroke = Theme.ElementLine,
            StrokeOpacity = 100,
            StrokeWidth = 1
        });
    }
}
