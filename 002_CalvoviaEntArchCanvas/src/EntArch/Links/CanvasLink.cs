/*
 * Draws a diagram link as an unfilled line along the Path from its DiagramLinkCanvas base, one
 * unit wide in the theme's connector colour at full opacity.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.EntArch.Links
{
    /// <summary>
    /// A connector drawn as its path in the theme's connector colour.
    /// </summary>
    public class CanvasLink((EntArchConnector, EntArchDiagramLink) diagramConnectorLink, List<DiagramObjectCanvas> objectsCanvas, IDrawer drawer, Theme theme) : DiagramLinkCanvas(diagramConnectorLink, objectsCanvas, drawer, theme)
    {
        public override void Render()
        {
            // FillOpacity 0 leaves whatever area the path encloses unfilled, so only the stroke
            // shows.
            Drawer.Path(Path, new StyleGroup() { FillOpacity = 0, Stroke = Theme.ConnectorLines, StrokeOpacity = 100, StrokeWidth = 1 });
        }
    }
}
