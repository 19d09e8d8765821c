/*
 * Holds a tagged value owned by a connector. Updates go directly to the repository. Deletion
 * resolves the owning connector and lets it run the removal, matching how
 * EntArchConnector.InsertAsync sets the parent before inserting.
 */
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity.Connector
{
    public class EntArchConnectorTaggedValue
        : EntArchConnectorEntity, ICloneable, ITaggedValue, IHaveId
    {

        public int Id { get; set; }

        public string Guid { get; set; } = null;

        public string FQName { get; set; } = null;

        public string Name { get; set; } = null;

        public string Notes { get; set; } = null;

        public string Value { get; set; } = null;

        public EntArchConnectorTaggedValue() : base() { }

        public EntArchConnectorTaggedValue(IEntArchRepo repository, object self, EntArchConnector parent)
            : base(repository, self, parent) { }

        public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

        #region ICloneable

        /// <summary>
        /// MemberwiseClone than null all the self reference fields and the Id's.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The copy keeps Name, FQName, Value and Notes but loses identity and owner; assigning
            // Parent null also resets ParentId through the base setter.
            EntArchConnectorTaggedValue clone = (EntArchConnectorTaggedValue)this.MemberwiseClone();

            clone.Self = null;
            clone.Repository = null;

            clone.ParentId = 0;
            clone.Parent = null;
            clone.Id = 0;
            clone.Guid = null;

            return clone;
        }

        #endregion

        public async override Task<string> DeleteAsync()
        {
            // Resolves the connector from the cache or the repository; a null result throws
            // instead of removing.
            EntArchConnector connector = await GetParentConnectorAsync();

            return connector == null ? throw new InvalidOperationException("Parent cannot be null!") : await connector.InternalRemoveAsync(this);
        }
    }

}
