/*
 * Draws a final state node as two nested circles. An outer ellipse over the whole contour is
 * filled with the theme's decision colour, and an inner one filled with the line colour is inset
 * by 6 pixels on every side. It skips base.Render() and prints no name.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Diagram;
using System.Drawing;



namespace Calvovia.EntArch.Canvas.EntArch.Objects
{
    public class CanvasObjectStateNodeFinal : DiagramObjectCanvas
    {
        public CanvasObjectStateNodeFinal(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) : base(diagramObject, drawer, theme, diagramCanvas) { }
        public override void Render()
        {
            Drawer.Ellipse(Contour, new Svg.StyleGroup() { Fill = Theme.Decision, Stroke = Theme.ElementLine, StrokeOpacity = 100, StrokeWidth = 1 });
            // For a 30 by 30 contour, the inner ellipse is 18 by 18 at offset (6, 6).
            var inner = new Rectangle(Contour.Location + new Size(6, 6), new Size(Contour.Width - 12, Contour.Height - 12));
            Drawer.Ellipse(inner, new Svg.StyleGroup() { Fill = Theme.ElementLine, Stroke = Theme.ElementLine, StrokeOpacity = 100, StrokeWidth = 1 });
        }
    }
}
