/*
 * Draws a use case as an ellipse filling the contour with the theme's use case colour. The name is
 * printed bold and centred both ways with zero margin. The class also provides a small ellipse
 * icon through RenderIcon.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Diagram;
using System.Drawing;

namespace Calvovia.EntArch.Canvas.EntArch.Objects
{
    public class CanvasObjectUseCase : DiagramObjectCanvas
    {
        public CanvasObjectUseCase(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) : base(diagramObject, drawer, theme, diagramCanvas) { }

            /// <summary>
            /// CanvasObjectInfoView calls this method on its Original object. It draws a 36 by 24
            /// ellipse inset 8 pixels from the top-right corner of the contour.
            /// </summary>
            public override void RenderIcon()
            {
                // With Right = 200 and Top = 50, the icon spans x 156 to 192 and y 58 to 82.
                var rect = new Rectangle(Contour.Right - 8 - 36, Contour.Top + 8, 36, 24);
                RenderEllipse(rect, 0);
            }
            public override void Render()
            {
                base.Render();
                TextColor = Theme.ElementLine;
                FillColor = Theme.UseCase;
                RenderEllipse(Contour, 0);

                TextColor = Theme.ElementText;
                Margin = Rectangle.FromLTRB(0, 0, 0, 0);
                HorizAlign = HorizontalAlign.Center;
                VerticAlign = VerticalAlign.Center;
                FontStyle |= FontStyle.Bold;
                RenderPrintWrapped(DiagramObject.Element.Name);
                FontStyle &= ~FontStyle.Bold;
            }
        }
}
