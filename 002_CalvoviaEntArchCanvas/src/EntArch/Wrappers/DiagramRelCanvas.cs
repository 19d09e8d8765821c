using System.Collections.Generic;
using System.Drawing;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Repository.Entity.Connector;

namespace Calvovia.EntArch.Canvas.EntArch.Wrappers
{
    /// <summary>
    /// Base class for a connector drawn between two object canvases. Subclasses supply the drawing.
    /// </summary>
    public abstract class DiagramRelCanvas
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

        public abstract void Render();

        public Point[] Path => CalculatePath().ToArray();

        /// <summary>
        /// The default path is empty. Subclasses override this to give the points of the route.
        /// </summary>
        protected virtual List<Point> CalculatePath()
        {
            List<Point> res = [];
            return res;
        }

        public override string ToString() => $"DOR:<{startObject}> -> <{endObject}>";

    }
}
