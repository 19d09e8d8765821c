/*
 * Builds an activity shape. Render lets the base class run first, gives the object a fresh
 * ShapeCanvas, builds the main shape into it, renders that canvas against Contour and then adds
 * the label. Shape_main draws a rounded box and fills the N, S, W, E and CENTER slots of a border
 * layout with decoration sub-shapes, chosen from tags and properties such as BPMNexpanded and
 * taskType. The decoration methods each reserve a preferred size or draw a small marker.
 * Decoration_BPMNtoptriangle_out lines up the loop, compensation, expand and ad-hoc markers left
 * to right with spacers between them, and Decoration_tasktype draws task-type icons.
 */
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.MDG;
using Calvovia.EntArch.Canvas.Shape;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Canvas.Drawer;
using System.Drawing;

namespace Calvovia.EntArch.Canvas.Tests.MDG;

public class CanvasActivity : MdgObject
{
    public CanvasActivity(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas)
        : base(diagramObject, drawer, theme, diagramCanvas) { }

    public override void Render()
    {
        base.Render();

        // A new ShapeCanvas is created on every call, before Shape_main fills it and CanvasRender
        // draws it with Contour.
        ShapeCanvas = new ShapeCanvas();
        Shape_main();
        CanvasRender(ShapeCanvas, Contour);
        shape_label();
    }

    private void Shape_main()
    {
        LayoutType("border");
        // The dot line style is set before any path, so it applies to the outline drawn below.
        if (HasTag("triggeredByEvent", "true"))
        {
            setlinestyle("dot");
        }
        // The default size is 110 by 60, while the path coordinates run from 0 to 100 on each
        // axis.
        DefSize(110, 60);

        StartPath();
        RoundRect(0, 0, 100, 100, 10, 10);
        EndPath();
        FillAndStrokePath();

        // A called activity gets the same rounded rectangle drawn a second time at pen width 2,
        // which thickens its outline.
        if (HasTag("isACalledActivity", "true"))
        {
            setpenwidth(2);
            StartPath();
            RoundRect(0, 0, 100, 100, 10, 10);
            EndPath();
            FillAndStrokePath();
        }

        // Transactions add an inset rounded rectangle from 2,3 to 98,98 that is not wrapped in a
        // path or filled.
        if (HasTag("isATransaction", "true"))
        {
            RoundRect(2, 3, 98, 98, 10, 10);
        }

        // Only an expanded Abstract task puts the left-aligned name at N and the composed diagram
        // in the CENTER. Every other combination gives the same layout: spacers at N, W and E, the
        // marker row at S and the label in the CENTER.
        if (HasProperty("BPMNexpanded", "1"))
        {
            if (HasTag("taskType", "Abstract"))
            {
                AddSubShape(() => 
                {
                    HorizontalAlign("left");
                    Printwrapped("#NAME#");
                }, "N");

                AddSubShape(Decoration_BPMNtoptriangle, "S");
                AddSubShape(Decoration_multipleinstance, "W");
                AddSubShape(Decoration_multipleinstance, "E");
                AddSubShape(() => DrawComposedDiagram(), "CENTER");
            }
            else
            {
                AddSubShape(Decoration_multipleinstance, "N");
                AddSubShape(Decoration_BPMNtoptriangle, "S");
                AddSubShape(Decoration_multipleinstance, "W");
                AddSubShape(Decoration_multipleinstance, "E");
                AddSubShape(Shape_label, "CENTER");
            }
        }
        else
        {
            AddSubShape(Decoration_multipleinstance, "N");
            AddSubShape(Decoration_BPMNtoptriangle, "S");
            AddSubShape(Decoration_multipleinstance, "W");
            AddSubShape(Decoration_multipleinstance, "E");
            AddSubShape(Shape_label, "CENTER");
        }
    }

    /// <summary>
    /// Draws the task-type icon on a topdown layout. Each taskType value is tested by its own if
    /// rather than else-if, and Service adds sub-shapes instead of drawing directly.
    /// </summary>
    private void Decoration_tasktype()
    {
        LayoutType("topdown");
        if (HasTag("activityType", "Task"))
        {
            if (HasTag("taskType", "Send"))
            {
                // The Send envelope is filled with the user's border color, and its flap lines are
                // drawn at pen width 2.
                setfillcolor(getuserbordercolor());
                Rectangle(0, 0, 100, 90);
                setpenwidth(2);
                MoveTo(0, 0);
                LineTo(50, 50);
                LineTo(100, 0);
            }

            if (HasTag("taskType", "Receive"))
            {
                // With instantiate set, the Receive envelope is drawn smaller inside a circle.
                // Otherwise it spans the box like Send, but without the fill color change.
                if (HasTag("instantiate", "true"))
                {
                    ellipse(0, 0, 100, 100);
                    Rectangle(20, 20, 75, 70);
                    MoveTo(20, 20);
                    LineTo(50, 50);
                    LineTo(75, 20);
                }
                else
                {
                    Rectangle(0, 0, 100, 90);
                    MoveTo(0, 0);
                    LineTo(50, 50);
                    LineTo(100, 0);
                }
            }

            if (HasTag("taskType", "BusinessRule"))
            {
                // The BusinessRule table is 120 wide. The gray header covers the top 20 units, and
                // the lines at x 30 and y 57 split the body into cells.
                Rectangle(0, 0, 120, 90);
                setfillcolor(Color.FromArgb(0xC0, 0xC0, 0xC0));
                Rectangle(0, 0, 120, 20);
                MoveTo(30, 20);
                LineTo(30, 90);
                MoveTo(0, 57);
                LineTo(120, 57);
            }

            if (HasTag("taskType", "Script"))
            {
                // The Script icon is a sheet whose left and right edges are curves, with four text
                // lines across it. One control point at x -10 lies outside the 0–100 box.
                MoveTo(20, 0);
                LineTo(90, 0);
                bezierto(50, 40, 110, 55, 90, 100);
                LineTo(20, 100);
                bezierto(50, 55, -10, 40, 20, 0);
                MoveTo(25, 20);
                LineTo(60, 20);
                MoveTo(23, 40);
                LineTo(67, 40);
                MoveTo(30, 60);
                LineTo(68, 60);
                MoveTo(35, 80);
                LineTo(72, 80);
            }

            if (HasTag("taskType", "Manual"))
            {
                // The Manual icon builds its outline from line and bezier segments; each MoveTo
                // starts one of the separate inner strokes.
                MoveTo(0, 80);
                LineTo(10, 100);
                LineTo(80, 100);

                bezierto(85, 100, 95, 90, 80, 85);
                LineTo(65, 85);
                MoveTo(80, 85);
                LineTo(85, 85);

                bezierto(90, 85, 104, 78, 85, 70);
                LineTo(60, 70);
                MoveTo(65, 70);
                LineTo(90, 70);
                bezierto(90, 70, 115, 56, 75, 55);
                LineTo(60, 55);
                MoveTo(65, 55);
                LineTo(85, 55);

                bezierto(95, 57, 135, 37, 60, 40);
                LineTo(40, 40);
                MoveTo(55, 40);
                bezierto(70, 40, 70, 20, 60, 25);
                LineTo(10, 25);
                LineTo(0, 40);
            }

            if (HasTag("taskType", "User"))
            {
                MoveTo(38, 50);

                bezierto(14, 56, 5, 56, 0, 85); // Left shoulder
                LineTo(0, 100);
                LineTo(100, 100);
                LineTo(100, 85); // Right
                bezierto(95, 58, 86, 58, 62, 50); //right shoulder

                // The short open rectangle spanning x 38–62 and the two vertical strokes at x 30
                // and x 70 are drawn apart from the body outline.
                MoveTo(38, 45);
                LineTo(38, 55);
                LineTo(62, 55);
                LineTo(62, 45);

                MoveTo(30, 90);
                LineTo(30, 100);

                MoveTo(70, 90);
                LineTo(70, 100);

                // The arc uses the 25,0 to 75,50 box as its ellipse and runs from 64,50 to 38,49,
                // drawing the round outline above the shoulders.
                MoveTo(64, 50);
                arc(25, 0, 75, 50, 64, 50, 38, 49);

                setfillcolor(Color.FromArgb(0x00, 0x00, 0x00));
                StartPath();
                MoveTo(64, 25);
                LineTo(64, 25);
                EndPath();
                FillAndStrokePath();
            }

            if (HasTag("taskType", "Service"))
            {
                // A gear with eight teeth: each tooth is three straight segments out and back, and
                // arcs of the 20–80 circle join the teeth. The same gear is nested again as a
                // child sub-shape placed with "50, 50" inside the outer one placed with "125,
                // 125".
                AddSubShape(() => 
                {
                    LayoutType("leftright");
                    MoveTo(79, 55); LineTo(100, 55); LineTo(100, 45); LineTo(79, 45);
                    arc(20, 20, 80, 80, 78, 45, 75, 32);
                    MoveTo(75, 32); LineTo(89, 18); LineTo(82, 11); LineTo(68, 25);
                    arc(20, 20, 80, 80, 68, 25, 56, 20);
                    MoveTo(56, 20); LineTo(55, 20); LineTo(55, 0); LineTo(45, 0); LineTo(45, 20);
                    arc(20, 20, 80, 80, 45, 20, 33, 25);
                    MoveTo(33, 25); LineTo(19, 11); LineTo(11, 19); LineTo(25, 33);
                    arc(20, 20, 80, 80, 25, 33, 20, 45);
                    MoveTo(20, 45); LineTo(0, 45); LineTo(0, 55); LineTo(20, 55);
                    arc(20, 20, 80, 80, 20, 55, 25, 67);
                    MoveTo(25, 67); LineTo(11, 82); LineTo(19, 89); LineTo(33, 75);
                    arc(20, 20, 80, 80, 33, 75, 45, 80);
                    MoveTo(45, 80); LineTo(45, 100); LineTo(55, 100); LineTo(55, 80);
                    arc(20, 20, 80, 80, 55, 80, 67, 75);
                    MoveTo(67, 75); LineTo(82, 89); LineTo(89, 82); LineTo(75, 67);
                    arc(20, 20, 80, 80, 75, 67, 79, 55);
                    AddSubShape(() =>
                    {
                        MoveTo(79, 55); LineTo(100, 55); LineTo(100, 45); LineTo(79, 45);
                        arc(20, 20, 80, 80, 78, 45, 75, 32);
                        MoveTo(75, 32); LineTo(89, 18); LineTo(82, 11); LineTo(68, 25);
                        arc(20, 20, 80, 80, 68, 25, 56, 20);
                        MoveTo(56, 20); LineTo(55, 20); LineTo(55, 0); LineTo(45, 0); LineTo(45, 20);
                        arc(20, 20, 80, 80, 45, 20, 33, 25);
                        MoveTo(33, 25); LineTo(19, 11); LineTo(11, 19); LineTo(25, 33);
                        arc(20, 20, 80, 80, 25, 33, 20, 45);
                        MoveTo(20, 45); LineTo(0, 45); LineTo(0, 55); LineTo(20, 55);
                        arc(20, 20, 80, 80, 20, 55, 25, 67);
                        MoveTo(25, 67); LineTo(11, 82); LineTo(19, 89); LineTo(33, 75);
                        arc(20, 20, 80, 80, 33, 75, 45, 80);
                        MoveTo(45, 80); LineTo(45, 100); LineTo(55, 100); LineTo(55, 80);
                        arc(20, 20, 80, 80, 55, 80, 67, 75);
                        MoveTo(67, 75); LineTo(82, 89); LineTo(89, 82); LineTo(75, 67);
                        arc(20, 20, 80, 80, 75, 67, 79, 55);
                    }, "50, 50");
                }, "125, 125");

                // A second gear outline, centered both ways on a topdown layout, follows the teeth
                // from upper right round to lower left.
                AddSubShape(() =>
                {
                    LayoutType("topdown");
                    VerticalAlign("CENTER");
                    HorizontalAlign("CENTER");

                    MoveTo(75, 32);
                    LineTo(89, 18); LineTo(82, 11); LineTo(68, 25);
                    arc(20, 20, 80, 80, 78, 45, 75, 32);
                    arc(20, 20, 80, 80, 68, 25, 56, 20);
                    MoveTo(56, 20);
                    LineTo(55, 20); LineTo(55, 0); LineTo(45, 0); LineTo(45, 20);
                    arc(20, 20, 80, 80, 45, 20, 33, 25);
                    MoveTo(33, 25);
                    LineTo(19, 11); LineTo(11, 19); LineTo(25, 33);
                    arc(20, 20, 80, 80, 25, 33, 20, 45);
                    MoveTo(20, 45);
                    LineTo(0, 45); LineTo(0, 55); LineTo(20, 55);
                    arc(20, 20, 80, 80, 20, 55, 25, 67);
                    MoveTo(25, 67);
                    LineTo(11, 82); LineTo(19, 89);
                    LineTo(25, 83);
                }, "125, 125");
            }
        }
    }

    /// <summary>
    /// When ShowComposedDiagram is "true", a 35-high spacer at N reserves room above the composed
    /// diagram in the CENTER.
    /// </summary>
    private void Shape_label()
    {
        LayoutType("border");
        HorizontalAlign("center");
        Printwrapped("#NAME#");
        if (HasProperty("ShowComposedDiagram", "true"))
        {
            AddSubShape(Decoration_composedlabelspacer, "N");
            AddSubShape(Decoration_composedlabel, "CENTER");
        }
    }

    private void Decoration_composedlabelspacer()
    {
        PreferredHeight(35);
    }

    private void Decoration_composedlabel()
    {
        DrawComposedDiagram();
    }

    /// <summary>
    /// Draws nothing and only reserves a slot 6 wide and 20 high, so in the W and E slots it acts
    /// as padding.
    /// </summary>
    private void Decoration_multipleinstance()
    {
        PreferredHeight(20);
        PreferredWidth(6);
    }

    /// <summary>
    /// The marker row is 20 high, with a 3-high spacer at both N and S around the markers in the
    /// CENTER.
    /// </summary>
    private void Decoration_BPMNtoptriangle()
    {
        LayoutType("border");
        PreferredHeight(20);
        AddSubShape(Decoration_BPMNbordersequalizer, "N");
        AddSubShape(Decoration_BPMNbordersequalizer, "S");
        AddSubShape(Decoration_BPMNtoptriangle_out, "CENTER");
    }

    private void Decoration_BPMNbordersequalizer()
    {
        PreferredHeight(3);
    }

    /// <summary>
    /// Markers are laid out left to right, unscaled and centered. One spacer leads the row and each
    /// marker is followed by another 2-wide spacer. The order is loop, multi-instance,
    /// compensation, expand, then ad hoc.
    /// </summary>
    private void Decoration_BPMNtoptriangle_out()
    {
        LayoutType("leftright");
        scalable = false;
        VerticalAlign("CENTER");
        HorizontalAlign("CENTER");

        AddSubShape(Decoration_BPMNtoptrianglespacer, "");

        if (HasTag("loopCharacteristics", "Standard"))
        {
            AddSubShape(Decoration_BPMNloop, "");
            AddSubShape(Decoration_BPMNtoptrianglespacer, "");
        }

        if (HasTag("loopCharacteristics", "MultiInstance"))
        {
            // Only isSequential "false" selects the three vertical bars; any other value draws the
            // horizontal bars.
            if (HasTag("isSequential", "false"))
            {
                AddSubShape(Decoration_BPMNloopP, "");
                AddSubShape(Decoration_BPMNtoptrianglespacer, "");
            }
            else
            {
                AddSubShape(Decoration_BPMNloopS, "");
                AddSubShape(Decoration_BPMNtoptrianglespacer, "");
            }
        }

        if (HasTag("isForCompensation", "true"))
        {
            AddSubShape(Decoration_BPMNcompen, "");
            AddSubShape(Decoration_BPMNtoptrianglespacer, "");
        }

        // Sub-processes show the expand marker only when ShowComposedDiagram is "false" and
        // BPMNexpanded is not "1". Other activities need iscomposite "true" instead.
        if (HasTag("activityType", "Sub-Process"))
        {
            if (HasProperty("ShowComposedDiagram", "false"))
            {
                if (HasProperty("BPMNexpanded", "1"))
                {
                }
                else
                {
                    AddSubShape(Decoration_BPMNexpandP, "");
                    AddSubShape(Decoration_BPMNtoptrianglespacer, "");
                }
            }
        }
        else
        {
            if (HasProperty("ShowComposedDiagram", "false"))
            {
                if (HasProperty("iscomposite", "true"))
                {
                    AddSubShape(Decoration_BPMNexpandP, "");
                    AddSubShape(Decoration_BPMNtoptrianglespacer, "");
                }
            }
        }

        if (HasTag("adHoc", "true"))
        {
            AddSubShape(Decoration_BPMNtilde, "");
            AddSubShape(Decoration_BPMNtoptrianglespacer, "");
        }
    }

    private void Decoration_BPMNtoptrianglespacer()
    {
        PreferredWidth(2);
    }

    /// <summary>
    /// An open arc on the 0–100 circle runs from 70,90 round to 30,90. A filled arrowhead in the
    /// border color sits at its lower-left end, and the pen width is 2.
    /// </summary>
    private void Decoration_BPMNloop()
    {
        PreferredWidth(15);
        PreferredHeight(15);
        setpenwidth(2);
        MoveTo(0, 90);
        MoveTo(70, 90);
        arc(0, 0, 100, 100, 70, 90, 30, 90);
        setfillcolor(getuserbordercolor());
        StartPath();
        MoveTo(-20, 100);
        LineTo(40, 100);
        LineTo(40, 60);
        EndPath();
        FillPath();
    }

    /// <summary>
    /// Three filled horizontal bars stacked from top to bottom in the border color.
    /// </summary>
    private void Decoration_BPMNloopS()
    {
        PreferredWidth(15);
        PreferredHeight(15);
        setfillcolor(getuserbordercolor());
        StartPath();
        Rectangle(0, 10, 100, 25);
        EndPath();
        FillAndStrokePath();
        StartPath();
        Rectangle(0, 42, 100, 63);
        EndPath();
        FillAndStrokePath();
        StartPath();
        Rectangle(0, 80, 100, 95);
        EndPath();
        FillAndStrokePath();
    }

    /// <summary>
    /// Three filled vertical bars side by side in the border color.
    /// </summary>
    private void Decoration_BPMNloopP()
    {
        PreferredWidth(15);
        PreferredHeight(15);
        setfillcolor(getuserbordercolor());
        StartPath();
        Rectangle(10, 0, 25, 100);
        EndPath();
        FillAndStrokePath();
        StartPath();
        Rectangle(47, 0, 58, 100);
        EndPath();
        FillAndStrokePath();
        StartPath();
        Rectangle(80, 0, 95, 100);
        EndPath();
        FillAndStrokePath();
    }

    /// <summary>
    /// Two filled triangles pointing left, side by side, in the user's fill color.
    /// </summary>
    private void Decoration_BPMNcompen()
    {
        PreferredWidth(15);
        PreferredHeight(15);
        setfillcolor(getuserfillcolor());
        StartPath();
        MoveTo(0, 50);
        LineTo(50, 0);
        LineTo(50, 100);
        EndPath();
        FillAndStrokePath();
        StartPath();
        MoveTo(50, 50);
        LineTo(100, 0);
        LineTo(100, 100);
        EndPath();
        FillAndStrokePath();
    }

    /// <summary>
    /// A square with a plus inside; each arm is drawn from its outer end toward the center at
    /// 50,50.
    /// </summary>
    private void Decoration_BPMNexpandP()
    {
        PreferredWidth(15);
        PreferredHeight(15);
        Rectangle(0, 0, 100, 100);
        MoveTo(15, 50);
        LineTo(50, 50);
        MoveTo(85, 50);
        LineTo(50, 50);
        MoveTo(50, 15);
        LineTo(50, 50);
        MoveTo(50, 85);
        LineTo(50, 50);
    }

    /// <summary>
    /// One cubic curve from 0,50 to 100,50, with control points at 50,0 and 50,100, draws the tilde
    /// wave at pen width 3.
    /// </summary>
    private void Decoration_BPMNtilde()
    {
        PreferredWidth(15);
        PreferredHeight(15);
        setpenwidth(3);
        MoveTo(0, 50);
        StartPath();
        polybezierto(50, 0, 50, 100, 100, 50);
        EndPath();
        StrokePath();
    }
}
