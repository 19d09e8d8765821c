/*
 * Turns a connector and the canvases of its two end objects into a path on the drawer. Render
 * strokes whatever CalculatePath returns, so a subclass can change the shape by overriding only
 * that method.
 */
using System.Collections.Generic;
using System.Drawing;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Connector;

namespace Calvovia.EntArch.Canvas.EntArch.Wrappers
{
    /// <summary>
    /// A sequence message between two lifelines, drawn at its own height.
    /// </summary>
    public class DiagramRelCanvas
    {
        public readonly DiagramObjectCanvas startObject, endObject;
        public readonly EntArchConnector connector;

        protected IDrawer Drawer;
        protected Theme Theme;

        public DiagramRelCanvas(EntArchConnector connector, DiagramObjectCanvas startObject, DiagramObjectCanvas endObject, IDrawer drawer, Theme theme)
        {
            this.connector = connector;
            this.startObject = startObject;
            this.endObject = endObject;

            Drawer = drawer;
            Theme = theme;
        }

        public virtual void Render()
        {
            // Fill opacity 0 keeps the path an unfilled stroke in the theme's connector colour.
            Drawer.Path(Path, new StyleGroup() { FillOpacity = 0, Stroke = Theme.ConnectorLines, StrokeOpacity = 100, StrokeWidth = 1 });
        }

        /// <summary>
        /// Recomputed on every read, so it follows the end objects' current Middle positions.
        /// </summary>
        public Point[] Path => CalculatePath().ToArray();

        /// <summary>
        /// A straight line at the connector's StartPointY between the centres of the two lifelines.
        /// </summary>
        protected virtual List<Point> CalculatePath()
        {
            return [new Point(startObject.Middle.X, connector.StartPointY), new Point(endObject.Middle.X, connector.StartPointY)];
        }

        public override string ToString() => $"DOR:<{startObject}> -> <{endObject}>";

    }
}
