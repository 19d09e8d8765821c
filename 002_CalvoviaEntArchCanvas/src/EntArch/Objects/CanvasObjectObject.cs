/*
 * Draws an object instance as a rectangle filled with the theme's object colour. It then prints
 * the element name in bold and underlined, centred horizontally and placed 9 pixels below the top.
 * Both font flags are cleared from FontStyle once the name has been printed. The line colour is
 * used while the rectangle is drawn and the text colour for the name.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using System.Drawing;

namespace Calvovia.EntArch.Canvas.EntArch.Objects
{
    public class CanvasObjectObject : DiagramObjectCanvas
    {
        public CanvasObjectObject(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) : base(diagramObject, drawer, theme, diagramCanvas) { }
        public override void Render()
        {
            base.Render();
            TextColor = Theme.ElementLine;
            FillColor = Theme.Object;
            RenderRectangle(Contour, 0);
            TextColor = Theme.ElementText;
            Margin = Rectangle.FromLTRB(0, 9, 0, 0);
            HorizAlign = HorizontalAlign.Center;
            VerticAlign = VerticalAlign.Top;
            FontStyle |= FontStyle.Bold;
            FontStyle |= FontStyle.Underline; // indicates that a instance of the class
            RenderPrintWrapped(DiagramObject.Element.Name);
            FontStyle &= ~FontStyle.Underline;
            FontStyle &= ~FontStyle.Bold;
        }
    }
}
