using System;
using System.Threading.Tasks;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Repository.Factories
{
    using Calvovia.EntArch.Repository.Entity.Element;
    using Calvovia.EntArch.Repository.Entity.Package;

    public static class EntArchFactoryDiagrams
    {
        /// <summary>
        /// Inserts a new diagram to a package.
        /// </summary>
        /// <param name="parent">Parent package</param>
        /// <param name="name">Name of the diagram.</param>
        /// <param name="type">Type of the diagram.</param>
        /// <param name="stereotype">Optional stereotype</param>
        /// <param name="notes">Optional notes</param>
        /// <returns>the new diagram created</returns>
        public static async Task<EntArchDiagram> InsertDiagramAsync(this EntArchPackage parent, string name, string type, string stereotype = "", string notes = "")
        {
            // The diagram starts without an owner. The parent's InsertAsync attaches and stores
            // it, and a non-null message there aborts with an exception.
            EntArchDiagram diagram = new EntArchDiagram(null, null) {
                Name = name,
                Type = type,
                Stereotype = stereotype,
                Notes = notes
            };
            string result = await parent.InsertAsync(diagram);
            if (result != null) throw new InvalidOperationException(result);
            return diagram;
        }

        /// <summary>
        /// Inserts a new diagram to an element.
        /// </summary>
        /// <param name="parent">Parent element</param>
        /// <param name="name">Name of the diagram.</param>
        /// <param name="type">Type of the diagram.</param>
        /// <param name="stereotype">Optional stereotype</param>
        /// <param name="notes">Optional notes</param>
        /// <returns>the new diagram created</returns>
        public static async Task<EntArchDiagram> InsertDiagramAsync(this EntArchElement parent, string name, string type, string stereotype = "", string notes = "")
        {
            // The element-owned overload works the same way, but the diagram is attached to the
            // element rather than to a package.
            EntArchDiagram diagram = new EntArchDiagram(null, null) {
                Name = name,
                Type = type,
                Stereotype = stereotype,
                Notes = notes
            };
            string result = await parent.InsertAsync(diagram);
            if (result != null) throw new InvalidOperationException(result);
            return diagram;
        }
    }
}
