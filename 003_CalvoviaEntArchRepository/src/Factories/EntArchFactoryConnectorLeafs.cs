using System;
using System.Threading.Tasks;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Connector;

namespace Calvovia.EntArch.Repository.Factories
{
    public static class EntArchFactoryConnectorLeafs
    {
        // ***********************************************************************************************************************
        // EntArchConnector
        // ***********************************************************************************************************************

        /// <summary>
        /// Inserts a object constraint on a connector
        /// </summary>
        /// <param name="parent">Non-abstract connector on which the constraint should be added.</param>
        /// <param name="name">Name of constraint</param>
        /// <param name="type">Type of constraint</param>
        /// <param name="notes">Notes attached to the constraints</param>
        /// <returns>returns the constraint inserted on the connector</returns>
        public static async Task<EntArchConnectorConstraint> InsertConstraintAsync(this EntArchConnector parent, string name, ConstraintType type = ConstraintType.Invariant, string notes = "")
        {
            EntArchConnectorConstraint constraint = new EntArchConnectorConstraint {
                Name = name,
                Type = type.ToString(),
                Notes = notes
            };
            string result = await parent.InsertAsync(constraint);
            if (result != null) throw new InvalidOperationException(result);
            return constraint;
        }
    }
}
