/*
 * Draws a collaboration as a dashed ellipse filled with the theme's collaboration colour, then
 * prints the element name in bold, centred horizontally and anchored to the top with a 16-pixel
 * top margin. base.Render() runs first. Dash is turned off right after the ellipse so the name is
 * not drawn dashed. TextColor holds the element line colour while the shape is drawn and the text
 * colour while the name is printed.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Diagram;
using System.Drawing;



namespace Calvovia.EntArch.Canvas.EntArch.Objects
{
    public class CanvasObjectCollaborate : DiagramObjectCanvas
    {
        public CanvasObjectCollaborate(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) : base(diagramObject, drawer, theme, diagramCanvas) { }
        public override void Render()
        {
            base.Render();
            TextColor = Theme.ElementLine;
            FillColor = Theme.Collaborate;
            Dash = true;
            RenderEllipse(Contour, 0);
            Dash = false;
            TextColor = Theme.ElementText;
            Margin = Rectangle.FromLTRB(0, 16, 0, 0);
            HorizAlign = HorizontalAlign.Center;
            VerticAlign = VerticalAlign.Top;
            FontStyle |= FontStyle.Bold;
            RenderPrintWrapped(DiagramObject.Element.Name);
            FontStyle &= ~FontStyle.Underline;
        }
    }
}
