/*
 * Draws a BPMN gateway as a diamond, with its name printed from a bottom-left origin. Render fills
 * Informations with the element's name, its classifier name and an empty dataState, then calls
 * shape_main and shape_label. shape_main draws the diamond with no shadow, a fixed aspect ratio
 * and the user's pen size. It then adds the inner marker chosen by gatewayType, and event gateways
 * return early once their own marker is drawn.
 */
using Calvovia.EntArch.Canvas.MDG;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Shape;

namespace Calvovia.EntArch.Canvas.Tests.MDG;

public class CanvasGateway : MdgObject
{
    public CanvasGateway(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas)
        : base(diagramObject, drawer, theme, diagramCanvas) {}
    public override void Render()
    {
        base.Render();
        
        Informations["NAME"] = ((EntArchTreeEntity)DiagramObject.Element).Name;
        Informations["CLASSIFIER"] = DiagramObject.Element.ClassifierName;
        Informations["TAG:dataState"] = "";

        shape_main();
        shape_label();
    }
    public override void shape_main()
    {
        noshadow = true;
        fixedAspectRatio = "true";

        setpenwidth(getuserpensize());

        defsize(42, 42);

        startpath();
        moveto(0, 50);
        lineto(50, 0);
        lineto(100, 50);
        lineto(50, 100);
        lineto(0, 50);
        endpath();

        fillandstrokepath();

        // The exclusive X marker is added as a sub-shape when the BPMNmarker property is "1", or
        // failing that when the markerVisible tag is "True".
        if (HasTag("gatewayType", "Exclusive"))
        {
            if (HasProperty("BPMNmarker", "1"))
                addsubshape("ExclusiveGatewayMarker", 100, 100);
            
            else
                if (HasTag("markerVisible", "True"))
                addsubshape("ExclusiveGatewayMarker", 100, 100);
        }

        // Each event-gateway branch returns, so the Complex, Inclusive and Parallel checks below
        // never run for it. An exclusive event gateway that instantiates gets a single circle;
        // otherwise a second, inner circle is drawn.
        if (hastag("gatewayType", "Event"))
        {
            if (hastag("eventGatewayType", "Exclusive"))
            {
                if (hasTag("instantiate", "true"))
                {
                    ellipse(25, 25, 75, 75);
                    polygon(50, 50, 5, 18, 20);
                    return;
                }
                   
                else
                {
                    ellipse(25, 25, 75, 75);
                    ellipse(30, 30, 70, 70);
                    polygon(50, 50, 5, 18, 20);
                    return;
                }
            }

            // The parallel event marker is a circle with a filled plus-shaped path inside it.
            if (hastag("eventGatewayType", "Parallel"))
            {
                ellipse(25, 25, 75, 75);
                startpath();
                moveto(35, 45);
                lineto(35, 55);
                lineto(45, 55);
                lineto(45, 65);
                lineto(55, 65);
                lineto(55, 55);
                lineto(65, 55);
                lineto(65, 45);
                lineto(55, 45);
                lineto(55, 35);
                lineto(45, 35);
                lineto(45, 45);
                endpath();
                fillandstrokepath();
                return;
            }
        }

        // These checks are chained, so at most one of the Complex, Inclusive and Parallel markers
        // is drawn. Complex lays the X and the plus over each other at pen width 5.
        if (HasTag("gatewayType", "Complex"))
        {
            setpenwidth(5);
            moveto(30, 30);
            lineto(70, 70);
            moveto(70, 30);
            lineto(30, 70);
            moveto(25, 50);
            lineto(75, 50);
            moveto(50, 25);
            lineto(50, 75);
        }

        else if (HasTag("gatewayType", "Inclusive"))
        {
            setpenwidth(3);
            ellipse(25, 25, 75, 75);
        }

        else if (HasTag("gatewayType", "Parallel"))
        {
            setpenwidth(5);
            moveto(25, 50);
            lineto(75, 50);
            moveto(50, 25);
            lineto(50, 75);
        }
    }

    public override void shape_label()
    {
       setorigin("SW", 0, 0);
       print("#NAME#");
    }
    /// <summary>
    /// Draws the same X as the first two strokes of the Complex marker, at pen width 5.
    /// </summary>
    private void ExclusiveGatewayMarker()
    {
        setpenwidth(5);
        moveto(30, 30);
        lineto(70, 70);
        moveto(70, 30);
        lineto(30, 70);
    }
}
