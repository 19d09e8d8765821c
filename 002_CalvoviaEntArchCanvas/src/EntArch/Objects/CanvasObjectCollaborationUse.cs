/*
 * Draws a collaboration use as a dashed ellipse filled with the theme's collaboration use colour,
 * then prints the bold element name centred both horizontally and vertically. Dash is switched off
 * before the text is printed. Margin is not set here, so the name uses whatever margin is in
 * effect after base.Render().
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Diagram;
using System.Drawing;



namespace Calvovia.EntArch.Canvas.EntArch.Objects
{
    public class CanvasObjectCollaborationUse : DiagramObjectCanvas
    {
        public CanvasObjectCollaborationUse(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) : base(diagramObject, drawer, theme, diagramCanvas) { }
        public override void Render()
        {
            base.Render();
            TextColor = Theme.ElementLine;
            FillColor = Theme.CollaborationUse;
            Dash = true;
            RenderEllipse(Contour, 0);
            Dash = false;
            TextColor = Theme.ElementText;
            HorizAlign = HorizontalAlign.Center;
            VerticAlign = VerticalAlign.Center;
            FontStyle |= FontStyle.Bold;
            RenderPrintWrapped(DiagramObject.Element.Name);
            FontStyle &= ~FontStyle.Underline;
        }
    }
}
