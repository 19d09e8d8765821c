using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity.Connector
{
    /// <summary>
    /// Constraint on a connector, keyed by parent id and name. It cannot be updated or deleted on
    /// its own.
    /// </summary>
    public class EntArchConnectorConstraint
        : EntArchConnectorEntity, IConstraint, IHaveCompositeKey_ParentId_Name
    {
        public int Id { get; set; }

        public string Name { get; set; } = null;

        public string Type { get; set; } = null;

        public string Notes { get; set; } = null;

        public EntArchConnectorConstraint() : base() { }

        public EntArchConnectorConstraint(IEntArchRepo repository, object self, EntArchConnector parent)
            : base(repository, self, parent) { }

        /// <summary>
        /// Unnecessary to attempt to update here;  let our parent handle this
        /// </summary>
        /// <returns></returns>
        public override Task<string> UpdateAsync() => throw new NotSupportedException();

        /// <summary>
        /// Unnecessary to attempt to delete here;  let our parent handle this
        /// </summary>
        /// <returns></returns>
        public override Task<string> DeleteAsync() => throw new NotSupportedException();
    }
}
