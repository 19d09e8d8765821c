/*
 * Adds nothing to CanvasLink, so information-flow connectors are drawn as the plain path that
 * CanvasLink.Render produces.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.EntArch.Links
{
    public class CanvasLinkInformationFlow((EntArchConnector, EntArchDiagramLink) diagramConnectorLink, List<DiagramObjectCanvas> objectsCanvas, IDrawer drawer, Theme theme) : CanvasLink(diagramConnectorLink, objectsCanvas, drawer, theme)
    {
    }
}
