using System;
using System.Threading.Tasks;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Connector;

namespace Calvovia.EntArch.Repository.Factories
{
    public static class EntArchFactoryConnectors
    {
        // ***********************************************************************************************************************
        // EntArchConnector
        // ***********************************************************************************************************************

        /// <summary>
        /// Adds a link between two elements
        /// </summary>
        /// <param name="start">Starting point of link</param>
        /// <param name="end">End point of link</param>
        /// <param name="type">Type of link (diagramming type)</param>
        /// <param name="stereotype">Optional stereotype</param>
        /// <param name="name">Name of the link</param>
        /// <param name="notes">Notes about the link</param>
        /// <param name="direction">Directionality of the link </param>
        /// <returns>The EntArchConnector object that is created</returns>
        public static async Task<EntArchConnector> ConnectElementAsync(this EntArchElement start, EntArchElement end, string type, string stereotype = "", string name = "", string notes = "", string direction = "Source -> Destination")
        {
            // The connector is built with no ends. ConnectAsync attaches start and end and stores
            // it, so the properties must be set before that call.
            EntArchConnector connector = new EntArchConnector(null, null) {
                Name = name,
                Type = type,
                Stereotype = stereotype,
                Direction = direction,
                Notes = notes
            };
            string result = await connector.ConnectAsync(start, end);
            // A non-null result is a failure message; the connector is then not returned.
            if (result != null) throw new InvalidOperationException(result);
            return connector;
        }
    }
}
