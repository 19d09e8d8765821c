using System;
using System.Threading.Tasks;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Repository.Factories
{
    using Calvovia.EntArch.Repository.Entity.Element;
    using Calvovia.EntArch.Repository.Entity.Connector;

    public static class EntArchFactoryDiagramLeafs
    {
        /// <summary>
        /// Inserts a diagram object on this diagram
        /// </summary>
        /// <param name="diagram">Parent diagram.</param>
        /// <param name="element">Object to insert on the diagram.</param>
        /// <param name="sequence">Sequence of the object on the diagram.</param>
        /// <param name="rectangle">Position and size of the object.</param>
        /// <param name="style">Style of the object.</param>
        /// <returns>The EntArchDiagramObject created</returns>
        public static async Task<EntArchDiagramObject> AddObjectAsync(this EntArchDiagram diagram, EntArchElement element, int sequence, System.Drawing.Rectangle rectangle, string style)
        {
            // The tool's diagram Y axis is inverted. Top and Bottom are negated, so a rectangle at
            // Top=10, Bottom=60 is stored as -10 and -60.
            EntArchDiagramObject diagramObject = new EntArchDiagramObject(diagram, element) {
                Sequence = sequence,
                Left = rectangle.Left,
                Top = -rectangle.Top,
                Right = rectangle.Right,
                Bottom = -rectangle.Bottom,
                Style = style
            };
            // Inserting through the diagram links the object to it. A failure message from the
            // insert becomes an exception.
            string result = await diagram.InsertAsync(diagramObject);
            if (result != null) throw new InvalidOperationException(result);
            return diagramObject;
        }

        /// <summary>
        /// Inserts a diagram-link between two diagram-objects
        /// </summary>
        /// <param name="diagram">Parent diagram.</param>
        /// <param name="connector">Connector to insert on the diagram.</param>
        /// <param name="hidden">Whether or not the link is hidden in the diagram.</param>
        /// <param name="style">Style of the object.</param>
        /// <param name="geometry">Geometry of the object.</param>
        /// <param name="path">Path of the object.</param>
        /// <returns>The EntArchDiagramLink created</returns>
        public static async Task<EntArchDiagramLink> AddLinkAsync(this EntArchDiagram diagram, EntArchConnector connector, bool hidden, string geometry, string style, string path)
        {
            EntArchDiagramLink diaLink = new EntArchDiagramLink(diagram, connector) {
                IsHidden = hidden,
                Geometry = geometry,
                Style = style,
                Path = path,
                LineStyle = DetermineLineStyle(style)
            };
            string result = await diagram.InsertAsync(diaLink);
            if (result != null) throw new InvalidOperationException(result);
            return diaLink;
        }

        internal static LineStyle DetermineLineStyle(string style)
        {
            // Modes 1 to 3 map to Direct, AutoRouting and CustomLine. Anything else, including an
            // empty style, falls back to Direct.
            if (style.StartsWith("Mode=1")) return LineStyle.Direct;
            if (style.StartsWith("Mode=2")) return LineStyle.AutoRouting;
            if (style.StartsWith("Mode=3")) return LineStyle.CustomLine;
            return LineStyle.Direct;
        }
    }
}
