/*
 * Draws a deployment specification as a filled rectangle with two centred text lines: the
 * stereotype in guillemets near the top, then the element name in bold italic below it.
 */
using System.Drawing;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Helpers;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.EntArch.Objects;

public class CanvasObjectDeploymentSpecification(
    EntArchDiagramObject diagramObject,
    IDrawer drawer,
    Theme theme,
    DiagramCanvas diagramCanvas)
    : DiagramObjectCanvas(diagramObject, drawer, theme, diagramCanvas)
{
    public override void Render()
    {
        base.Render();

        TextColor = Theme.ElementLine;
        FillColor = Theme.DeploymentSpecification;

        RenderRectangle(Contour);

        string? stereotype = DiagramObject.Element.Stereotype;
        // A null or empty stereotype falls back to "deployment spec".
        if (string.IsNullOrEmpty(stereotype)) stereotype = "deployment spec";
        // The width is measured with the two guillemet characters included, so the centred box
        // fits the full «stereotype» string.
        int stereotypeLength = (stereotype + "«»").TextLength();
        const int height = 10;

        // Centring: the left edge is Left + (Width - length) / 2. For example, a contour 120 wide
        // with text 80 wide starts 20 pixels in.
        Drawer.Text(new Rectangle(
                Contour.Left + (Contour.Width - stereotypeLength) / 2,
                Contour.Top + 3,
                stereotypeLength,
                height),
            $"«{stereotype}»",
            new StyleFont { Fill = Theme.ElementText });

        int nameLength = DiagramObject.Element.Name.TextLength();
        // The name line sits 16 pixels below the contour top, 13 below the stereotype line,
        // centred the same way.
        Drawer.Text(new Rectangle(
                Contour.Left + (Contour.Width - nameLength) / 2,
                Contour.Top + 16,
                nameLength,
                height),
            DiagramObject.Element.Name,
            new StyleFont { FontWeight = "700", Fill = Theme.ElementText, FontStyle = "italic" });
    }
}
