/*
 * Draws an association element as a filled diamond with its name in bold, placed to the left of
 * the diamond. The base render runs first; the style settings changed here stay on the object
 * afterwards, apart from bold.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Diagram;
using System.Drawing;

namespace Calvovia.EntArch.Canvas.EntArch.Objects.Class
{

    public class CanvasObjectAssociation : DiagramObjectCanvas
    {

        public CanvasObjectAssociation(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) :
            base(diagramObject, drawer, theme, diagramCanvas) { }

        public override void Render()
        {
            base.Render();

            // diamond
            TextColor = Theme.ElementLine;
            FillColor = Theme.Class;
            RenderDiamond(Contour);

            // name
            TextColor = Theme.ElementText;
            // The right margin is the diamond's full width plus 5, so the right-aligned name ends
            // clear of the diamond.
            Margin = Rectangle.FromLTRB(0, 0, Contour.Width + 5, 0);
            HorizAlign = HorizontalAlign.Right;
            // Bold is switched on and then off with bit operations, so any other style flags are
            // kept and bold does not carry into later text.
            FontStyle |= FontStyle.Bold;
            RenderPrintWrapped(this.DiagramObject.Element.Name);
            FontStyle &= ~FontStyle.Bold;
        }

    }

}
