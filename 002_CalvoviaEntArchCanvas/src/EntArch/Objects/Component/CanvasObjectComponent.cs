/*
 * Draws a component as a rectangle with the theme's component fill, prints its bold name, and adds
 * divider lines for notes and for nested elements. It finishes by drawing a three-rectangle glyph
 * in the top-right corner. RenderNotes and RenderElements share Row: each draws a full-width line
 * at the current Row and then moves it down 14 pixels. When both apply, the second divider
 * therefore lands 14 pixels below the first. Neither method prints the notes or elements
 * themselves.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using System.Drawing;



namespace Calvovia.EntArch.Canvas.EntArch.Objects.Component
{
    public class CanvasObjectComponent : DiagramObjectCanvas
    {
        public CanvasObjectComponent(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) : base(diagramObject, drawer, theme, diagramCanvas) { }
        public override void Render()
        {
            base.Render();
            TextColor = Theme.ElementLine;
            FillColor = Theme.Component;
            RenderRectangle(Contour, 0);

            TextColor = Theme.ElementText;
            // The 21-pixel right margin narrows the area the centred name is printed in. The glyph
            // occupies the band from 22 to 2 pixels left of the right edge.
            Margin = Rectangle.FromLTRB(0, 9, 21, 0);
            HorizAlign = HorizontalAlign.Center;
            FontStyle |= FontStyle.Bold;
            RenderPrintWrapped(DiagramObject.Element.Name);
            FontStyle &= ~FontStyle.Bold;

            RenderNotes(DiagramObject);
            RenderElements(DiagramObject);

            TextColor = Theme.ElementLine;
            RenderImage();
        }

        private void RenderImage()
        {
            var size = new Size(20, 20);
            // Frame is a 20 by 20 box 2 pixels inside the top-right corner. With Right = 300 and
            // Top = 40, it spans x 278 to 298 and y 42 to 62. The three _ShapeRectangle calls
            // follow after it is set.
            Frame = new Rectangle(Contour.Right - size.Width - 2, Contour.Top + 2, size.Width, size.Height);
            _ShapeRectangle(30, 15, 85, 100);
            _ShapeRectangle(15, 25, 50, 50);
            _ShapeRectangle(15, 60, 50, 85);
        }

        private void RenderNotes(EntArchDiagramObject obj)
        {
            // Notes that are null, empty or whitespace add no divider and leave Row unchanged.
            var notes = obj.Element.Notes;
            if (!string.IsNullOrWhiteSpace(notes))
            {
                Drawer.Path(new Point[]{Contour.Location + new Size(0, Row),
                                        Contour.Location + new Size(0, Row) + new Size(Contour.Width, 0)},
                    new Svg.StyleGroup() { Fill = Color.Black, Stroke = Theme.ElementLine, StrokeOpacity = 100, StrokeWidth = 1 });
                Row += 14;
            }
        }
        private void RenderElements(EntArchDiagramObject obj)
        {
            // Any nested element adds exactly one divider. The elements are fetched by waiting on
            // the async call.
            var elements = obj.Element.GetElementsAsync(false).Result;
            if (elements.Any())
            {
                Drawer.Path(new Point[]{Contour.Location + new Size(0, Row),
                                        Contour.Location + new Size(0, Row) + new Size(Contour.Width, 0)},
                    new Svg.StyleGroup() { Fill = Color.Black, Stroke = Theme.ElementLine, StrokeOpacity = 100, StrokeWidth = 1 });
                Row += 14;
            }
        }
    }
}
