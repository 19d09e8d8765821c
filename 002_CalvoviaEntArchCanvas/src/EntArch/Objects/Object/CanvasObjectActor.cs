/*
 * Draws an actor either as a stereotyped box or as a stick figure, depending on the diagram
 * object's style string. Both forms centre their text on the contour by measuring it with
 * TextLength. Middle is reported 9 pixels lower than the base value, so any caller reading Middle
 * gets a point shifted down. The stick figure scales with the contour height, except inside an
 * Interaction parent, where it uses a fixed size and starts 5 pixels higher.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Helpers;
using Calvovia.EntArch.Repository.Entity.Diagram;
using System.Drawing;

namespace Calvovia.EntArch.Canvas.EntArch.Objects.Object
{
    public class CanvasObjectActor : DiagramObjectCanvas
    {
        /// <summary>
        /// Nine-pixel downward offset, used both for the reported Middle and for the top of the box
        /// in rectangle mode.
        /// </summary>
        private Size MiddleShift = new Size(0, 9);
        public CanvasObjectActor(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) : base(diagramObject, drawer, theme, diagramCanvas) { }
        public override Point Middle { get => base.Middle + MiddleShift; }
        public override void Render()
        {
            // Any style containing "ActRect=1" selects the box form; every other style gets the
            // stick figure.
            if (DiagramObject.Style.Contains("ActRect=1")) RenderRect();
            else RenderActor();
        }
        /// <summary>
        /// Vertical line through the horizontal middle of the contour, from top to bottom. Only its
        /// start X is used, as the figure's centre line.
        /// </summary>
        public Helpers.GraphicsHelper.Line AxisX
        {
            get => new Helpers.GraphicsHelper.Line(new Point(Helpers.GraphicsHelper.Middle(Contour).X, Contour.Top), new Point(Helpers.GraphicsHelper.Middle(Contour).X, Contour.Bottom));
        }

        private void RenderRect()
        {
            // The box starts 9 pixels down and is 1 pixel shorter than the contour, so its bottom
            // lies 8 pixels below the contour bottom.
            var rect = new Rectangle(Contour.Location + MiddleShift, Contour.Size - new Size(0, 1));
            Drawer.Rect(rect, 0, new Svg.StyleGroup() { FillOpacity = 100, Fill = Theme.ElementFill, Stroke = Theme.ElementLine, StrokeOpacity = 100, StrokeWidth = 1 });
            // The meta type is lower-cased, wrapped in guillemets, centred by its measured width
            // and drawn 12 pixels below the top. The bold name is centred the same way 25 pixels
            // below the top.
            int lengthKlammer = (DiagramObject.Element.MetaType.ToLower() + "«»").TextLength();
            int height = 10;
            Drawer.Text(new Rectangle(Contour.Left + (Contour.Width - lengthKlammer) / 2, Contour.Top + 12, lengthKlammer, height), "«" + DiagramObject.Element.MetaType.ToLower() + "»", new Svg.StyleFont() { Fill = Theme.ElementText });

            int length = DiagramObject.Element.Name.TextLength();
            Drawer.Text(new Rectangle(Contour.Left + (Contour.Width - length) / 2, Contour.Top + 25, length, height), DiagramObject.Element.Name, new Svg.StyleFont() { FontWeight = "700", Fill = Theme.ElementText });
        } 
        private void RenderActor()
        {
            int centerX = AxisX.Start.X;
            int topY = Contour.Top;
            if (DiagramObject.Parent.MetaType == "Interaction") topY -= 5;
            // r2 scales the figure. It is three quarters of the contour height, so a height of 80
            // gives 60, and it is a fixed 35 inside an Interaction.
            int r2 = Contour.Height * 3 / 4;
            if (DiagramObject.Parent.MetaType == "Interaction") r2 = 35;

            // The head is a circle of diameter r2/3 centred on the axis. With r2 = 60 it is 20
            // wide and spans y from topY+10 to topY+30.
            Drawer.Ellipse(new Rectangle(centerX - r2 / 3 / 2, topY + r2 / 3 - r2 / 3 / 2, r2 / 3, r2 / 3), new Svg.StyleGroup() { Fill = Theme.ElementFill, FillOpacity = 100, Stroke = Theme.ElementLine, StrokeOpacity = 100, StrokeWidth = 1 });
            // Each 'M' starts a new subpath and each 'L' draws a line to its point. This gives a
            // body, arms at 4/7 of r2, and two legs from the hip point. With r2 = 60, the body
            // runs from topY+30 to topY+47, the arms reach 15 pixels each side at topY+34, and the
            // feet sit 11 pixels off-centre at topY+70.
            Drawer.Path(new (Point, char)[]{   (new Point(centerX, topY + r2 / 2),'M'),
                                                    (new Point(centerX, topY+(int)((r2-10)*0.94f)),'L'),
                                                    (new Point(centerX - (r2*2/3-10)/2, topY + r2 * 4 / 7),'M'),
                                                    (new Point(centerX + (r2*2/3-10)/2, topY + r2 * 4 / 7),'L'),
                                                    (new Point(centerX - r2 / 4 + 4, topY + r2 * 4 / 3 - 10),'M'),
                                                    (new Point(centerX, topY+(int)((r2-10)*0.94f)),'L'),
                                                    (new Point(centerX + r2 / 4 -4 , topY + r2 * 4 / 3 - 10),'L')},
                        new Svg.StyleGroup() { Fill = Color.Black, FillOpacity = 0, Stroke = Theme.ElementLine, StrokeOpacity = 100, StrokeWidth = 1, StrokeLineCap = "round", StrokeLineJoin = "bevel" });
            int length = DiagramObject.Element.Name.TextLength();
            var height = 10;
            // The name is centred horizontally at a fixed 35 pixels below the contour top,
            // independent of r2.
            var rect = new Rectangle(Contour.Left + (Contour.Width - length) / 2, Contour.Top + 35, length, height);
            Drawer.Text(rect, DiagramObject.Element.Name, new Svg.StyleFont() { Fill = Theme.ElementText });
        }
    }
}
