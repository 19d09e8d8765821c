/*
 * Draws an initial state node as one ellipse filling the whole contour, with fill and stroke both
 * in the element line colour, so it shows as a solid disc. It does not call base.Render() and
 * prints no name.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Diagram;



namespace Calvovia.EntArch.Canvas.EntArch.Objects
{
    public class CanvasObjectStateNodeInitial : DiagramObjectCanvas
    {
        public CanvasObjectStateNodeInitial(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) : base(diagramObject, drawer, theme, diagramCanvas) { }
        public override void Render()
        {
            Drawer.Ellipse(Contour, new Svg.StyleGroup() { Fill = Theme.ElementLine, Stroke = Theme.ElementLine, StrokeOpacity = 100, StrokeWidth = 1 });
        }
    }
}
