/*
 * Draws a state as a rectangle with the theme's state fill and prints the element name centred 3
 * pixels below the top. It then lists the state's operations under a divider. RenderOperations
 * reads Row as the current vertical offset inside the contour. It draws a full-width line at that
 * offset, moves Row 14 pixels down, and lays out one text row per operation. All rows go to the
 * drawer in a single TextBlok call.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Helpers;
using Calvovia.EntArch.Repository.Entity.Diagram;
using System.Drawing;



namespace Calvovia.EntArch.Canvas.EntArch.Objects
{
    public class CanvasObjectState : DiagramObjectCanvas
    {
        public CanvasObjectState(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) : base(diagramObject, drawer, theme, diagramCanvas) { }
        public override void Render()
        {
            base.Render();
            TextColor = Theme.ElementLine;
            FillColor = Theme.State;
            RenderRectangle(Contour, 20);
            TextColor = Theme.ElementText;
            Margin = Rectangle.FromLTRB(0, 3, 0, 0);
            HorizAlign = HorizontalAlign.Center;
            RenderPrintWrapped(DiagramObject.Element.Name);
            RenderOperations(DiagramObject);
        }
        private void RenderOperations(EntArchDiagramObject obj)
        {
            // Waits on the async fetch. With no operations, neither the divider nor any operation
            // text is drawn.
            var operations = obj.Element.GetOperationsAsync(false).Result;
            if (operations.Any())
            {
                Drawer.Path(new Point[] { Contour.Location + new Size(0, Row), Contour.Location + new Size(0, Row) + new Size(Contour.Width, 0) }, new Svg.StyleGroup() { Fill = Color.Black, Stroke = Theme.ElementLine, StrokeOpacity = 100, StrokeWidth = 1 });
                Row += 14;
                var texts = new List<(string, Rectangle)>();
                int y = 0;
                // Sorting by Type and then by TreePos groups operations of the same type together.
                // Each label is the type, a slash, and the label without its type.
                foreach (var operation in operations.OrderBy(x => x.Type).ThenBy(x => x.TreePos))
                {
                    var txt = operation.Type + " / " + operation.ToLabelWithoutType();
                    var length = txt.TextLength();
                    // Rows start 5 pixels in from the left edge at Contour.Y + Row and step 13
                    // pixels, with Row itself unchanged inside the loop. With Row = 30, the third
                    // operation (y = 2) sits at Contour.Y + 56, 10 pixels high, with its width
                    // taken from TextLength.
                    texts.Add((txt, new Rectangle(Contour.Location.X + 5, Contour.Location.Y + new Size(0, Row).Height + y * 13, length, 10)));
                    y++;
                }
                Drawer.TextBlok(texts, new Svg.StyleGroup() { Fill = Theme.ElementOperation }, new Svg.StyleFont() { Fill = Theme.ElementOperation });
            }
        }
    }
}
