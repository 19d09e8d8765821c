/*
 * Draws an action as a rounded rectangle in the theme's element colours, with its name wrapped,
 * centred and in bold.
 */
using System.Drawing;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Canvas.EntArch.Types;

namespace Calvovia.EntArch.Canvas.EntArch.Objects
{
    public class CanvasObjectAction(
        EntArchDiagramObject diagramObject,
        IDrawer drawer,
        Theme theme,
        DiagramCanvas diagramCanvas)
        : DiagramObjectCanvas(diagramObject, drawer, theme, diagramCanvas)
    {
        public override void Render()
        {
            // Loads the style-derived colours and pen width first, so the lines below replace only
            // the fill and text colours.
            base.Render();

            TextColor = this.Theme.ElementLine;
            FillColor = this.Theme.ElementFill;
            RenderRectangle(Contour, 10);

            TextColor = this.Theme.ElementText;
            Margin = System.Drawing.Rectangle.FromLTRB(0, 9, 0, 0);
            HorizAlign = HorizontalAlign.Center;
            VerticAlign = VerticalAlign.Center;
            FontStyle |= FontStyle.Bold;
            RenderPrintWrapped(this.DiagramObject.Element.Name);
            // Clears only the bold flag again, so later text from this object keeps its earlier
            // style.
            FontStyle &= ~FontStyle.Bold;
        }
    }
}
