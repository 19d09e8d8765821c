/*
 * Turns a repository diagram into drawable canvases and renders them through an IDrawer. The
 * constructor loads the diagram's objects and links. It maps each object to a canvas class chosen
 * by its element's meta type, then maps each link to a link canvas that resolves its ends against
 * the object list built just before. Render opens the drawer with the bounding box of everything,
 * draws objects and then links, and closes the drawer; interaction diagrams go through
 * RenderInteraction instead, which adds lifelines and activation bars built from the sequence
 * messages. Contour and Zones are recomputed from the same lists on every read.
 */
using System.Drawing;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Objects;
using Calvovia.EntArch.Canvas.EntArch.Objects.Class;
using Calvovia.EntArch.Canvas.EntArch.Objects.Component;
using Calvovia.EntArch.Canvas.EntArch.Objects.InfoView;
using Calvovia.EntArch.Canvas.EntArch.Objects.Object;
using Calvovia.EntArch.Canvas.EntArch.Links;
using Calvovia.EntArch.Canvas.Helpers;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Canvas.Tests.MDG;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;

namespace Calvovia.EntArch.Canvas.EntArch.Wrappers;

public class DiagramCanvas
{
    private readonly EntArchDiagram diagram;
    private IDrawer Drawer;
    private Theme Theme;
    
    /// <summary>
    /// Set once in the constructor from the diagram's style strings; every object canvas is handed
    /// this DiagramCanvas instance.
    /// </summary>
    public DiagramShowCompartments ShowsCompartments;
    public DiagramVisibleClassMembers VisibleClassMembers;
    
    /// <summary>
    /// Object canvases in drawing order. Link canvases keep references into this list, so it must
    /// be filled before linksCanvas.
    /// </summary>
    private readonly List<DiagramObjectCanvas> objectsCanvas;
    private readonly List<DiagramLinkCanvas> linksCanvas;
    
    public DiagramCanvas(EntArchDiagram diagram, IDrawer drawer, Theme theme)
    {
        this.diagram = diagram;
        Drawer = drawer;
        Theme = theme;
        ShowsCompartments = new(diagram.ExtendedStyle, diagram.StyleEx);
        VisibleClassMembers = new(diagram, diagram.ExtendedStyle, diagram.StyleEx);
        // .Result blocks the calling thread until each load finishes, and a failed load surfaces
        // as an AggregateException. Objects are sorted by descending Top, then ascending Left: Top
        // 50 comes before Top 10, and equal tops go left to right.
        objectsCanvas = diagram.GetDiagramObjectsAsync(false).Result
            .OrderBy(x => -x.Top).ThenBy(x => x.Left)
            .Select(CanvasObject).ToList();
        // Links are drawn between the object canvases their connector ends name.
        linksCanvas = diagram.GetDiagramLinksAsync(false).Result
            .Select(x => CanvasLink(x, objectsCanvas)).ToList();
    }
    
    /// <summary>
    /// Matches the element's MetaType string exactly, and any unknown type falls back to the plain
    /// CanvasObject. StateNode subtypes 100 and 101 pick the initial and final shapes, and other
    /// subtypes fall back too. For Decision and Artifact the element is cast to EntArchBranchEntity
    /// to read its stereotype, so an element of another type throws InvalidCastException. A
    /// DataObject artifact and the DataObject meta type give the same canvas.
    /// </summary>
    private DiagramObjectCanvas CanvasObject(EntArchDiagramObject diagramObject)
    {
        DiagramObjectCanvas diagramObjectCanvas = diagramObject.Element.MetaType switch
        {
            "Class" => new CanvasObjectClass(diagramObject, Drawer, Theme, this),
            "Interface" => new CanvasObjectInterface(diagramObject, Drawer, Theme, this),
            "DataType" => new CanvasObjectDataType(diagramObject, Drawer, Theme, this),
            "Enumeration" => new CanvasObjectEnumeration(diagramObject, Drawer, Theme, this),
            "PrimitiveType" => new CanvasObjectPrimitiveType(diagramObject, Drawer, Theme, this),
            "Signal" => new CanvasObjectSignal(diagramObject, Drawer, Theme, this),
            "Association" => new CanvasObjectAssociation(diagramObject, Drawer, Theme, this),
            "Actor" => new CanvasObjectActor(diagramObject, Drawer, Theme, this),
            "Object" => new CanvasObjectObject(diagramObject, Drawer, Theme, this),
            "Collaborate" => new CanvasObjectCollaborate(diagramObject, Drawer, Theme, this),
            "CollaborationUse" => new CanvasObjectCollaborationUse(diagramObject, Drawer, Theme, this),
            "Component" => new CanvasObjectComponent(diagramObject, Drawer, Theme, this),
            "Package" => new CanvasObjectPackage(diagramObject, Drawer, Theme, this),
            "Boundary" => new CanvasObjectBoundary(diagramObject, Drawer, Theme, this),
            "StateNode" => diagramObject.Element.Subtype switch
            {
                 100 => new CanvasObjectStateNodeInitial(diagramObject, Drawer, Theme, this),
                 101 => new CanvasObjectStateNodeFinal(diagramObject, Drawer, Theme, this),
                 _ => new CanvasObject(diagramObject, Drawer, Theme, this)
            },
            "Action" => new CanvasObjectAction(diagramObject, Drawer, Theme, this),
            "Decision" => ((EntArchBranchEntity)diagramObject.Element).Stereotype switch
            {
                "Gateway" => new CanvasGateway(diagramObject, Drawer, Theme, this),
                _ => new CanvasObjectDecision(diagramObject, Drawer, Theme, this)
            },
            "UseCase" => new CanvasObjectUseCase(diagramObject, Drawer, Theme, this),
            "State" => new CanvasObjectState(diagramObject, Drawer, Theme, this),
            "Port" => new CanvasObjectPort(diagramObject, Drawer, Theme, this),
            "Part" => new CanvasObjectPart(diagramObject, Drawer, Theme, this),
            "ProvidedInterface" => new CanvasObjectProvidedInterface(diagramObject, Drawer, Theme, this),
            "RequiredInterface" => new CanvasObjectRequiredInterface(diagramObject, Drawer, Theme, this),
            "Node" => new CanvasObjectNode(diagramObject, Drawer, Theme, this),
            "Artifact" => ((EntArchBranchEntity)diagramObject.Element).Stereotype switch
            {
                "DataObject" => new CanvasDataObject(diagramObject, Drawer, Theme, this),
                "DataStore" => new CanvasDataStore(diagramObject, Drawer, Theme, this),
                _ => new CanvasObjectArtifact(diagramObject, Drawer, Theme, this)
            },
            "DeploymentSpecification" => new CanvasObjectDeploymentSpecification(diagramObject, Drawer, Theme, this),
            "Sequence" => new CanvasObjectSequence(diagramObject, Drawer, Theme, this),
            "Activity" => new CanvasActivity(diagramObject, Drawer, Theme, this),
            "DataObject" => new CanvasDataObject(diagramObject, Drawer, Theme, this),
            _ => new CanvasObject(diagramObject, Drawer, Theme, this)
        };

        return diagramObjectCanvas;
    }

    /// <summary>
    /// Chooses by the connector's MetaType only, and "Information Flow" must match with its space.
    /// Unmatched types get the plain CanvasLink. The object list is passed so each canvas can find
    /// its two ends.
    /// </summary>
    private DiagramLinkCanvas CanvasLink((EntArchConnector, EntArchDiagramLink) diagramConnectorLink,
        List<DiagramObjectCanvas> objectsCanvas)
    {
        DiagramLinkCanvas diagramLinkCanvas = diagramConnectorLink.Item1.MetaType switch
        {
            "StateFlow" => new CanvasLinkStateFlow(diagramConnectorLink, objectsCanvas, Drawer, Theme),
            "Association" => new CanvasLinkAssociation(diagramConnectorLink, objectsCanvas, Drawer, Theme),
            "Delegate" => new CanvasLinkDelegate(diagramConnectorLink, objectsCanvas, Drawer, Theme),
            "Information Flow" => new CanvasLinkInformationFlow(diagramConnectorLink, objectsCanvas, Drawer, Theme),
            "Dependency" => new CanvasLinkDependency(diagramConnectorLink, objectsCanvas, Drawer, Theme),
            "Deployment" => new CanvasLinkDeployment(diagramConnectorLink, objectsCanvas, Drawer, Theme),
            "Sequence" => new CanvasLinkSequence(diagramConnectorLink, objectsCanvas, Drawer, Theme),
            _ => new CanvasLink(diagramConnectorLink, objectsCanvas, Drawer, Theme)
        };

        return diagramLinkCanvas;
    }
    
    /// <summary>
    /// Linear scan by element id that stops at the first match, so an element shown twice still
    /// counts once; false on an empty diagram.
    /// </summary>
    public bool ContainsElement(EntArchElement element)
    {
        foreach (var diagramObjectCanvas in objectsCanvas)
            if (diagramObjectCanvas.DiagramObject.ElementID == element.Id) return true;
        return false;
    }
    
    /// <summary>
    /// Recomputed on each read by walking every object and link contour; Render reads it once.
    /// </summary>
    public Rectangle Contour => CalculateControur();
    
    /// <summary>
    /// Bounding box of all object and link contours. With no objects and no links, the extremes are
    /// never replaced and the box is empty.
    /// </summary>
    private Rectangle CalculateControur()
    {
        // Starting at the opposite extremes lets the first contour replace all four values.
        // Example: an object spanning Left 10, Top 20, Right 40, Bottom 60 and a link spanning
        // Left 30, Top 5, Right 90, Bottom 50 give X 10, Y 5, width 80, height 55.
        Point topLeft = new(int.MaxValue, int.MaxValue);
        Point bottomRight = new(int.MinValue, int.MinValue);
        foreach (var objectCanvas in objectsCanvas)
        {
            var contour = objectCanvas.Contour;
            if (contour.Left < topLeft.X) topLeft.X = contour.Left;
            if (contour.Top < topLeft.Y) topLeft.Y = contour.Top;
            if (contour.Right > bottomRight.X) bottomRight.X = contour.Right;
            if (contour.Bottom > bottomRight.Y) bottomRight.Y = contour.Bottom;
        }
        foreach (var linkCanvas in linksCanvas)
        {
            var contour = linkCanvas.Contour;
            if (contour.Left < topLeft.X) topLeft.X = contour.Left;
            if (contour.Top < topLeft.Y) topLeft.Y = contour.Top;
            if (contour.Right > bottomRight.X) bottomRight.X = contour.Right;
            if (contour.Bottom > bottomRight.Y) bottomRight.Y = contour.Bottom;
        }
        if (topLeft.X > bottomRight.X) return Rectangle.Empty;
        return new Rectangle(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
    }

    /// <summary>
    /// Initialization must come before any shape and Finalization after the last one, so both wrap
    /// whichever branch runs.
    /// </summary>
    public void Render()
    {
        Drawer.Initialization(Contour);

        // Only the exact meta type "Interaction" takes the lifeline path. Every other diagram
        // draws all objects before any link, so links appear above objects.
        switch (diagram.MetaType)
        {
            case "Interaction":
                RenderInteraction();
                break;
            default:
                foreach (var diagramObjectCanvas in objectsCanvas)
                {
                    // An object with an info view property is replaced by a CanvasObjectInfoView
                    // on the same diagram object, with Original pointing at the canvas it stands
                    // in for; that canvas's own Render is not called.
                    if(diagramObjectCanvas.DiagramObject.TryGetInfoViewProperty(out var info))
                    {
                        CanvasObjectInfoView infoView = new(diagramObjectCanvas.DiagramObject, Drawer, Theme, this);
                        infoView.Original = diagramObjectCanvas;
                        infoView.Render();
                    }
                    else diagramObjectCanvas.Render();
                }
                foreach (var diagramLinkCanvas in linksCanvas) diagramLinkCanvas.Render();
                break;
        }

        Drawer.Finalization();
    }

    /// <summary>
    /// One entry per object canvas in drawing order, pairing its Zone contour with its element;
    /// links add no zones.
    /// </summary>
    public List<(Rectangle Contour, EntArchElement? Element)> Zones()
        => objectsCanvas.Select(x => x.Zone).ToList();

    /// <summary>
    /// Each sequence link is a message, drawn at its own height over the lifelines and activation
    /// bars; the other links are drawn as on any diagram.
    /// </summary>
    private void RenderInteraction()
    {
        // Objects go first so lifelines, bars and messages lie over them. Each sequence link is
        // rebuilt as a DiagramRelCanvas from its connector and resolved ends, and only that copy
        // is rendered.
        foreach (DiagramObjectCanvas objectCanvas in objectsCanvas) objectCanvas.Render();
        List<DiagramRelCanvas> rels = linksCanvas.OfType<CanvasLinkSequence>()
            .Select(x => new DiagramRelCanvas(x.connector, x.startObject, x.endObject, Drawer, Theme)).ToList();
        Bodies(objectsCanvas, rels);
        foreach (DiagramRelCanvas rel in rels) rel.Render();
        foreach (DiagramLinkCanvas linkCanvas in linksCanvas.Where(x => x is not CanvasLinkSequence)) linkCanvas.Render();
    }
    
    /// <summary>
    /// Draws one dashed lifeline per object, then the activation bars. Messages are ordered by
    /// start X, then start Y. Only messages sent by the sender of the first message in that order
    /// count as top-level calls. Each top-level call gets bars through RenderActivation, plus a
    /// sender bar from its start Y to the Y it returns. With no messages firstStart is null and no
    /// bars are drawn.
    /// </summary>
    public void Bodies(List<DiagramObjectCanvas> objs, List<DiagramRelCanvas> rels)
    {
        foreach (DiagramObjectCanvas obj in objs)
        {
            GraphicsHelper.Line line = new GraphicsHelper.Line(
                new Point(GraphicsHelper.Middle(obj.Contour).X, obj.Contour.Top),
                new Point(GraphicsHelper.Middle(obj.Contour).X, obj.Contour.Bottom));
            // Example: a contour with Top 100, Bottom 400 and middle X 250 gives a dashed line
            // from (250, 150) to (250, 400), leaving the top 50 for the head.
            Drawer.Path([line.Start + new Size(0, 50), line.End], new StyleGroup()
            {
                FillOpacity = 0,
                Stroke = Theme.ElementLine,
                StrokeOpacity = 100,
                StrokeWidth = 1,
                StrokeLineCap = "round",
                StrokeLineJoin = "bevel",
                StrokeDasharray = "6,3"
            });
        }

        List<DiagramRelCanvas> relsOrdered = rels
            .OrderBy(x => x.connector.StartPointX)
            .ThenBy(x => x.connector.StartPointY).ToList();
        
        DiagramObjectCanvas firstStart = relsOrdered.FirstOrDefault()?.startObject;
        
        foreach (var rel in relsOrdered)
        {
            if(rel.startObject != firstStart) continue;
            // Example: A at the left calls B at Y 100 and B returns at Y 160, later in the ordered
            // list. RenderActivation draws B's bar from 100 and returns 160, so A's bar also spans
            // 100 to 160.
            int actY = RenderActivation(Drawer, Theme, rel, relsOrdered);
            RenderBody(Drawer, Theme, rel.startObject, rel.connector.StartPointY, actY);
        }
        
    }
    
    /// <summary>
    /// Recursively follows the messages that rel's target sends after rel (a greater start Y), so a
    /// self-call or a call back ends. When a child is a return, its bar runs from rel's start Y to
    /// the first later return sent by that target in rels order, or to the child itself if none
    /// follows. The result is the last return Y found, or rel's own start Y if none.
    /// </summary>
    private int RenderActivation(IDrawer drawer, Theme theme, DiagramRelCanvas rel, List<DiagramRelCanvas> rels)
    {
        // With no children this stays rel's own Y, so the caller's bar spans zero and RenderBody
        // draws it 15 high.
        int returnY = rel.connector.StartPointY;
        // Only messages from rel's target strictly below rel, in ascending Y; a message at the
        // same Y as rel is not a child.
        var children = rels.Where(x => x.startObject == rel.endObject && x.connector.StartPointY > rel.connector.StartPointY)
            .OrderBy(x => x.connector.StartPointY).ToList();
        bool takeNext;
        foreach (var child in children)
        {
            if (child.connector.IsReturn)
            {
                takeNext = false;
                returnY = child.connector.StartPointY;
                // takeNext turns on at rel itself, and the first later return from the target
                // replaces the child's Y. Later means later in rels order, which is by X then Y.
                foreach (var other in rels)
                {
                    if (takeNext)
                    {
                        if (other.startObject == rel.endObject && other.connector.IsReturn)
                        {
                            returnY = other.connector.StartPointY;
                            break;
                        }
                    }
                    else
                    {
                        if (other == rel) takeNext = true;
                    }
                }
                // If no later return is found, the bar ends at the return child itself.
                RenderBody(drawer,theme, rel.endObject, rel.connector.StartPointY, returnY);
            }
            else
            {
                // The nested call's bars are drawn on deeper lifelines. Its result replaces
                // returnY, and each later child overwrites it again.
                returnY = RenderActivation(drawer, theme, child, rels);
            }
        }
        return returnY;
    }
    
    /// <summary>
    /// A 10-wide bar centred on the object's middle X, running from startY to 15 below endY.
    /// Example: middle X 250, startY 100, endY 160 gives X 245, Y 100, width 10, height 75. Actors
    /// use the element fill instead of the object colour.
    /// </summary>
    private void RenderBody(IDrawer drawer, Theme theme, DiagramObjectCanvas obj, int startY, int endY)
    {
        Color fillColor = theme.Object;
        if (obj.DiagramObject.Element.MetaType == "Actor") fillColor = theme.ElementFill;
        Rectangle bodyRect = new Rectangle(obj.Middle.X - 5, startY, 10, endY - startY + 15);
        drawer.Rect(bodyRect, 0, new StyleGroup()
        {
            Fill = fillColor,
            Stroke = theme.ElementLine,
            FillOpacity = 100,
            StrokeOpacity = 100,
            StrokeWidth = 1
        });
    }
}
