/*
 * Draws a diagram element as a plain rectangle over its contour, with the element's name wrapped
 * and centred inside it.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.EntArch.Objects
{
    public class CanvasObject(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) : DiagramObjectCanvas(diagramObject, drawer, theme, diagramCanvas)
    {
        public override void Render()
        {
            // base.Render is not called here, so the style-derived colours are not loaded and the
            // current fill and line colours are used.
            RenderRectangle(Contour);

            HorizAlign = HorizontalAlign.Center;
            VerticAlign = VerticalAlign.Center;
            RenderPrintWrapped(this.DiagramObject.Element.Name);
        }
    }
}
