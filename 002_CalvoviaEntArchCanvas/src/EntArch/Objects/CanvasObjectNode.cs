/*
 * Draws a node as a three-dimensional box and lists attributes inside its front face. Render draws
 * the top face and the right side face, each 8 pixels deep, then the front face. Next comes the
 * bold name, followed by ": classifier name" and an underline when a classifier is found. Last
 * come attribute compartments for the element and then for its classifier. The private margin
 * field is the vertical cursor shared by Render and RenderAttributes, so each compartment starts
 * below whatever was drawn before it.
 */
using System.Drawing;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Helpers;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;

namespace Calvovia.EntArch.Canvas.EntArch.Objects;

public class CanvasObjectNode(
    EntArchDiagramObject diagramObject,
    IDrawer drawer,
    Theme theme,
    DiagramCanvas diagramCanvas)
    : DiagramObjectCanvas(diagramObject, drawer, theme, diagramCanvas)
{
    /// <summary>
    /// Vertical offset from the contour's top-left corner. Render and RenderAttributes only ever
    /// add to it.
    /// </summary>
    private Size margin;

    public override void Render()
    {
        // Top face: a parallelogram between Top and Top+8, shifted 8 pixels right at its upper
        // edge to suggest depth.
        List<Point> top =
        [
            new Point(Contour.Left, Contour.Top + 8),
            new Point(Contour.Right - 8, Contour.Top + 8),
            new Point(Contour.Right, Contour.Top),
            new Point(Contour.Left + 8, Contour.Top)
        ];
        Drawer.Polygon(top.ToArray(), new StyleGroup
        {
            Fill = ColorTranslator.FromHtml("#F0FFFF"),
            Stroke = Theme.ElementLine,
            StrokeOpacity = 100,
            StrokeWidth = 1,
            StrokeLineCap = "round",
            StrokeLineJoin = "bevel"
        });

        // Right side face: a parallelogram between Right-8 and Right, sloping up 8 pixels from
        // front to back.
        List<Point> side =
        [
            new Point(Contour.Right - 8, Contour.Bottom),
            new Point(Contour.Right, Contour.Bottom - 8),
            new Point(Contour.Right, Contour.Top),
            new Point(Contour.Right - 8, Contour.Top + 8)
        ];
        Drawer.Polygon(side.ToArray(), new StyleGroup
        {
            Fill = ColorTranslator.FromHtml("#AAC2D2"),
            Stroke = Theme.ElementLine,
            StrokeOpacity = 100,
            StrokeWidth = 1,
            StrokeLineCap = "round",
            StrokeLineJoin = "bevel"
        });

        // The front face is the contour minus the 8-pixel strips used by the top and side faces.
        Rectangle front = new(
            Contour.Left,
            Contour.Top + 8,
            Contour.Width - 8,
            Contour.Height - 8);
        Drawer.Rect(front, 0, new StyleGroup
        {
            Fill = Theme.Node,
            Stroke = Theme.ElementLine,
            StrokeOpacity = 100,
            StrokeWidth = 1
        });

        // A ClassifierID of 0 means no classifier, and attachedParent stays null. Otherwise the
        // lookup blocks on GetElementAsync.
        int attachedParentId = DiagramObject.Element.ClassifierID;
        EntArchElement? attachedParent = attachedParentId != 0
            ? DiagramObject.Element.Repository!.GetElementAsync(attachedParentId).Result
            : null;
        string name = DiagramObject.Element.Name + (attachedParent != null ? ": " + attachedParent.Name : "");
        int width = name.TextLength();
        const int height = 10;

        // Starting from zero, margin is 17 here, so the label's top is 17 pixels below the contour
        // top. The label is centred over the front face, not the whole contour. For example, a
        // contour 100 wide with a name 40 wide puts the label at Left + 26.
        margin += new Size(0, 17);
        Rectangle labelRect = new(
            Contour.Left + (Contour.Width - 8 - width) / 2,
            Contour.Top + margin.Height,
            width,
            height);
        Drawer.Text(labelRect, name, new StyleFont { FontWeight = "700", Fill = Theme.ElementText });

        // The underline is drawn 2 pixels below the label and only when a classifier was found.
        if (attachedParent != null)
            Drawer.Path([
                    new Point(labelRect.Left, labelRect.Bottom + 2),
                    new Point(labelRect.Right, labelRect.Bottom + 2)
                ],
                new StyleGroup
                {
                    Fill = Color.Black,
                    Stroke = Theme.ElementLine,
                    StrokeOpacity = 100,
                    StrokeWidth = 1
                });

        // After this step margin is 35 on a first render, and attribute compartments begin there.
        margin += new Size(0, 18);
        // The element's own attributes come first. The classifier's attributes follow below them
        // because RenderAttributes advances the shared margin.
        RenderAttributes(DiagramObject.Element, Drawer, Theme);
        if (attachedParent != null) RenderAttributes(attachedParent, Drawer, Theme);
    }

    /// <summary>
    /// Fetches the element's attributes by blocking on GetAttributesAsync. With no attributes it
    /// returns, drawing nothing and leaving margin unchanged. Otherwise it draws a separator across
    /// the front face, moves down 14, and lays out one 10-pixel-high label per attribute. Each row
    /// is 13 pixels apart and indented 22 pixels, and all rows are sent in a single TextBlok call.
    /// Afterwards margin grows by count * 13 - 6. For example, three attributes add 14 + 33 = 47 in
    /// total.
    /// </summary>
    private void RenderAttributes(EntArchElement element, IDrawer drawer, Theme theme)
    {
        var attributes = element.GetAttributesAsync().Result;
        if (!attributes.Any()) return;

        drawer.Path(
        [
            Contour.Location + margin, Contour.Location + margin + new Size(Contour.Width - 8, 0)
        ], new StyleGroup
        {
            Fill = Color.Black,
            Stroke = theme.ElementLine,
            StrokeOpacity = 100,
            StrokeWidth = 1
        });
        margin += new Size(0, 14);

        List<(string, Rectangle)> labels = [];
        int count = 0;
        foreach (var attr in attributes)
        {
            labels.Add((attr.ToLabel(),
                new Rectangle(
                    Contour.Location.X + 22,
                    Contour.Location.Y + margin.Height + count * 13,
                    attr.ToLabel().TextLength(),
                    10)));
            count++;
        }

        drawer.TextBlok(labels,
            new StyleGroup { Fill = theme.ElementAttribute },
            new StyleFont { Fill = theme.ElementAttribute });
        margin += new Size(0, count * 13 - 6);
    }
}
