/*
 * Builds a data-object shape. Render runs the base render, fills a fresh ShapeCanvas through
 * Shape_main, renders it against Contour and adds the label. It then sets a 16-by-16 size with an
 * NW origin offset of 2,2 before calling Decoration_InOut.
 */
using Calvovia.EntArch.Canvas.MDG;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Shape;

namespace Calvovia.EntArch.Canvas.Tests.MDG;

public class CanvasDataObject : MdgObject
{
    public CanvasDataObject(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas)
        : base(diagramObject, drawer, theme, diagramCanvas) { }

    public override void Render()
    {
        base.Render();

        ShapeCanvas = new ShapeCanvas();
        Shape_main();
        CanvasRender(ShapeCanvas, Contour);
        shape_label();
        defsize(16, 16);
        ShapeSetOrigin("NW", 2, 2);
        Decoration_InOut();
    }

    private void Shape_main()
    {
        LayoutType("border");
        HorizontalAlign("center");
        VerticalAlign("center");

        DefSize(35, 50);

        // The outline is a page with its top-right corner cut from 66,0 to 100,25. The two lines
        // after the fill continue from the last pen position to draw the fold.
        StartPath();
        MoveTo(66, 0);
        LineTo(0, 0);
        LineTo(0, 100);
        LineTo(100, 100);
        LineTo(100, 25);

        LineTo(66, 0);
        EndPath();
        FillAndStrokePath();
        LineTo(66, 25);
        LineTo(100, 25);

        // Collections get a 10-by-15 sub-shape at S holding three thin filled bars in the border
        // color.
        if (HasTag("isCollection", "true"))
        {
            AddSubShape(() => 
            {
                PreferredWidth(10);
                PreferredHeight(15);

                setfillcolor(getuserbordercolor());
                StartPath();
                Rectangle(37, 0, 42, 100);
                EndPath();
                FillAndStrokePath();
                StartPath();
                Rectangle(48, 0, 52, 100);
                EndPath();
                FillAndStrokePath();
                StartPath();
                Rectangle(58, 0, 62, 100);
                EndPath();
                FillAndStrokePath();
            }, "S");
        }
    }

    private void Decoration_InOut()
    {
    }
}
