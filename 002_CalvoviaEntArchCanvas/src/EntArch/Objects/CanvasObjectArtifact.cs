/*
 * Draws an artifact element as a filled rectangle with a bold, wrapped classifier label, an
 * optional separator line for notes, and a small page icon near the top-right corner. Render calls
 * base.Render first. It then sets the inherited TextColor, FillColor, Margin, HorizAlign and
 * FontStyle properties before each base-class drawing call (RenderRectangle, RenderPrintWrapped),
 * so the order of those assignments matters. The private margin field is shared only with
 * RenderNotes, which moves it down after drawing. The icon is drawn last, so it sits on top of the
 * rectangle and text.
 */
using System.Drawing;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;

namespace Calvovia.EntArch.Canvas.EntArch.Objects;

public class CanvasObjectArtifact(
    EntArchDiagramObject diagramObject,
    IDrawer drawer,
    Theme theme,
    DiagramCanvas diagramCanvas)
    : DiagramObjectCanvas(diagramObject, drawer, theme, diagramCanvas)
{
    /// <summary>
    /// Offset from the contour's top-left corner at which RenderNotes draws its separator. It
    /// starts at zero and grows by 14 each time a separator is drawn.
    /// </summary>
    private Size margin;

    public override void Render()
    {
        base.Render();

        // The outline uses the element-line colour through TextColor before RenderRectangle runs.
        // TextColor is switched to the text colour only afterwards.
        TextColor = Theme.ElementLine;
        FillColor = Theme.Artifact;

        RenderRectangle(Contour);

        TextColor = Theme.ElementText;
        // FromLTRB packs left 0, top 9, right 21, bottom 0. The icon drawn later spans from 19 to
        // 8 pixels left of the contour's right edge.
        Margin = Rectangle.FromLTRB(0, 9, 21, 0);
        HorizAlign = HorizontalAlign.Center;
        // Bold is switched on only for the classifier label and cleared again right after it, so
        // later drawing on this object is not bold.
        FontStyle |= FontStyle.Bold;
        // A ClassifierID of 0 means no classifier, and an empty string is printed. Otherwise the
        // classifier element is fetched by blocking on GetElementAsync, and ": " plus its name is
        // printed.
        RenderPrintWrapped((DiagramObject.Element.ClassifierID != 0) 
            ? ": "+DiagramObject.Element.Repository!.GetElementAsync(DiagramObject.Element.ClassifierID).Result!.Name 
            : "");
        FontStyle &= ~FontStyle.Bold;

        RenderNotes(DiagramObject, Drawer, Theme);

        RenderImage();
    }

    /// <summary>
    /// Draws an 11 by 13 pixel page with a folded top-right corner, plus four grey text lines,
    /// using start as the origin of every offset. The outline goes 8 right, 3 diagonally
    /// down-right, 10 down, 11 left, then 13 up back to start. The fold triangle runs from (8,0)
    /// down 3, right 3, and back diagonally to (8,0).
    /// </summary>
    private void RenderImage()
    {
        StyleGroup style = new()
        {
            Fill = Theme.Artifact,
            Stroke = Theme.ArtifactImageStroke,
            StrokeOpacity = 100,
            StrokeWidth = 1,
            StrokeLineCap = "round",
            StrokeLineJoin = "bevel"
        };
        // Example: a contour with Right 200 and Top 50 gives start (181,57), so the icon covers x
        // 181 to 192 and y 57 to 70.
        Point start = new(Contour.Right - 19, Contour.Top + 7);
        Point[] path =
        [
            start,
            start + new Size(8, 0),
            start + new Size(8, 0) + new Size(3, 3),
            start + new Size(8, 0) + new Size(3, 3) + new Size(0, 10),
            start + new Size(8, 0) + new Size(3, 3) + new Size(0, 10) + new Size(-11, 0),
            start + new Size(8, 0) + new Size(3, 3) + new Size(0, 10) + new Size(-11, 0) + new Size(0, -13)
        ];
        Drawer.Path(path, style);

        path =
        [
            start + new Size(8, 0),
            start + new Size(8, 0) + new Size(0, 3),
            start + new Size(8, 0) + new Size(0, 3) + new Size(3, 0),
            start + new Size(8, 0) + new Size(0, 3) + new Size(3, 0) + new Size(-3, -3)
        ];
        Drawer.Path(path, style);

        // Four grey lines at y offsets 2, 4, 6 and 8 stand for text on the page. The first two run
        // from x 2 to 6 and the last two from 2 to 9, so they stay left of the fold at x 8.
        Drawer.Path([
            start + new Size(2, 2),
            start + new Size(6, 2)
        ], new StyleGroup()
        {
            Fill = Theme.Artifact,
            Stroke = ColorTranslator.FromHtml("#8C8C8C"),
            StrokeOpacity = 100,
            StrokeWidth = 1,
            StrokeLineCap = "round",
            StrokeLineJoin = "bevel"
        });

        Drawer.Path([
            start + new Size(2, 4),
            start + new Size(6, 4)
        ], new StyleGroup()
        {
            Fill = Theme.Artifact,
            Stroke = ColorTranslator.FromHtml("#8C8C8C"),
            StrokeOpacity = 100,
            StrokeWidth = 1,
            StrokeLineCap = "round",
            StrokeLineJoin = "bevel"
        });

        Drawer.Path([
            start + new Size(2, 6),
            start + new Size(9, 6)
        ], new StyleGroup()
        {
            Fill = Theme.Artifact,
            Stroke = ColorTranslator.FromHtml("#8C8C8C"),
            StrokeOpacity = 100,
            StrokeWidth = 1,
            StrokeLineCap = "round",
            StrokeLineJoin = "bevel"
        });

        Drawer.Path([
            start + new Size(2, 8),
            start + new Size(9, 8)
        ], new StyleGroup()
        {
            Fill = Theme.Artifact,
            Stroke = ColorTranslator.FromHtml("#8C8C8C"),
            StrokeOpacity = 100,
            StrokeWidth = 1,
            StrokeLineCap = "round",
            StrokeLineJoin = "bevel"
        });
    }

    /// <summary>
    /// Returns without drawing when the element's notes are null, empty or whitespace. Otherwise it
    /// draws a full-width horizontal line at the contour location plus margin, then moves margin
    /// down 14 pixels.
    /// </summary>
    private void RenderNotes(EntArchDiagramObject obj, IDrawer drawer, Theme theme)
    {
        string? notes = obj.Element.Notes;
        if (string.IsNullOrWhiteSpace(notes)) return;

        drawer.Path([Contour.Location + margin, Contour.Location + margin + new Size(Contour.Width, 0)],
            new StyleGroup()
            {
                Fill = Color.Black,
                Stroke = theme.ElementLine,
                StrokeOpacity = 100,
                StrokeWidth = 1
            });
        margin += new Size(0, 14);
    }
}
