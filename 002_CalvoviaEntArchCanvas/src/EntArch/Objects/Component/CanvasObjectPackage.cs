/*
 * Draws a package element as a rectangle with its bold name centred near the top. Below the name
 * it adds a divider line when the element has notes and another when it has child elements, then
 * draws a small icon in the top-right corner. Each divider is drawn at the shared Row offset,
 * which is then moved down, so the order of the calls in Render sets how the lines stack.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Canvas.Svg;
using System.Drawing;
using System.Linq;

namespace Calvovia.EntArch.Canvas.EntArch.Objects.Component
{

    public class CanvasObjectPackage : DiagramObjectCanvas
    {

        public CanvasObjectPackage(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) :
            base(diagramObject, drawer, theme, diagramCanvas) { }

        public override void Render()
        {
            base.Render();

            // rectange
            TextColor = Theme.ElementLine;
            FillColor = Theme.Component;
            RenderRectangle(Contour);

            // name
            TextColor = Theme.ElementText;
            // The 21-unit top margin places the name below the band where the corner icon is
            // drawn.
            Margin = Rectangle.FromLTRB(0, 21, 0, 0);
            HorizAlign = HorizontalAlign.Center;
            VerticAlign = VerticalAlign.Top;
            FontStyle |= FontStyle.Bold;
            RenderPrintWrapped(this.DiagramObject.Element.Name);
            FontStyle &= ~FontStyle.Bold;

            // notes
            RenderNotes(this.DiagramObject);
            // Row has already been moved by the notes divider, so this line lands below it.
            // Example: with Row 30 and notes present, the notes line is at top+30, Row becomes 44,
            // and the elements line is at top+44.
            RenderElements(this.DiagramObject);

            TextColor = Theme.ElementLine;
            RenderImage();

        }

        private void RenderImage()
        {
            // Frame must be set before the shape calls, because their coordinates are read against
            // it. Example: with contour right 200 and top 50, the frame is (178, 52, 20, 20),
            // which is 2 units in from the corner.
            Size objectSize = new Size(20, 20);
            Frame = new Rectangle(this.Contour.Right - objectSize.Width - 2, this.Contour.Top + 2, objectSize.Width, objectSize.Height);
            _ShapeRectangle(10, 35, 85, 100);
            _ShapeRectangle(15, 25, 50, 40);
            // The negative first values reach past the frame's left side.
            _ShapeRectangle(-10, 45, 30, 65);
            _ShapeRectangle(-10, 70, 30, 90);
        }

        private void RenderNotes(EntArchDiagramObject obj)
        {
            string notes = obj.Element.Notes;
            // Only notes that contain non-whitespace text add a divider and move Row.
            if (!string.IsNullOrWhiteSpace(notes))
            {
                Drawer.Path(new Point[] { this.Contour.Location + new Size(0, this.Row), this.Contour.Location + new Size(0, this.Row) + new Size(Contour.Width, 0) },
                    new StyleGroup()
                    {
                        Fill = Color.Black,
                        Stroke = Theme.ElementLine,
                        StrokeOpacity = 100,
                        StrokeWidth = 1,
                    }
                );
                Row += 14;
            }
        }

        private void RenderElements(EntArchDiagramObject obj)
        {
            // Blocks on the async lookup with .Result and draws the divider only when at least one
            // child element is returned.
            if (obj.Element.GetElementsAsync(force: false).Result.Any())
            {
                Drawer.Path(new Point[] { this.Contour.Location + new Size(0, this.Row), this.Contour.Location + new Size(0, this.Row) + new Size(Contour.Width, 0) },
                    new StyleGroup()
                    {
                        Fill = Color.Black,
                        Stroke = Theme.ElementLine,
                        StrokeOpacity = 100,
                        StrokeWidth = 1,
                    }
                );
                Row += 14;
            }
        }

    }

}
