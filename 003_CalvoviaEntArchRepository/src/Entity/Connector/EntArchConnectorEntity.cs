/*
 * Base for children owned by a connector, tracking the owner both as a cached EntArchConnector and
 * as ParentId.
 */
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;

namespace Calvovia.EntArch.Repository.Entity.Connector
{
    public abstract class EntArchConnectorEntity
        : EntArchWhatever
    {
        #region EntArchElementEntity / EAElementTable fields

        private EntArchConnector _parent = null;

        public int ParentId { get; set; }

        public EntArchConnector Parent
        {
            // Write-only: a null value clears the link and sets ParentId to 0. Otherwise ParentId
            // copies the connector's Id at assignment time and does not follow later changes to
            // it.
            set
            {
                if (value == null)
                {
                    _parent = null;
                    ParentId = 0;
                }
                else
                {
                    _parent = value;
                    ParentId = value?.Id ?? 0;
                }
            }
        }

        public async Task<EntArchConnector> GetParentConnectorAsync() 
        {
            // Uses the cached connector when one is set; otherwise it loads the connector by
            // ParentId from the repository.
            return _parent ?? await Repository.GetConnectorAsync(ParentId);
        }
        #endregion
        public EntArchConnectorEntity(IEntArchRepo repository = null, object self = null) : base(repository, self) { }

        protected EntArchConnectorEntity(IEntArchRepo repository, object self, EntArchConnector parent) 
            : base(repository, self)
        {
            Parent = parent;
        }
    }
}
