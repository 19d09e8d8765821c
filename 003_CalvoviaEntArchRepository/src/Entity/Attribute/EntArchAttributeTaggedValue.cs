/*
 * Holds a tagged value attached to an attribute, identified by Id and Guid. Updates go straight to
 * the repository, whereas deletion is passed to the owning EntArchAttribute so that its protected
 * removal runs. Clone yields a copy with no owner.
 */
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity.Attribute
{
    public class EntArchAttributeTaggedValue
        : EntArchLeafEntity, ICloneable, ITaggedValue, IHaveId
    {
        public int Id { get; set; }

        public string Guid { get; set; } = null;

        public string FQName { get; set; } = null;

        public string Notes { get; set; } = null;

        public string Value { get; set; } = null;

        #region Constructors

        public EntArchAttributeTaggedValue() : base() { }

        public EntArchAttributeTaggedValue(IEntArchRepo repository, object self, EntArchAttribute parent)
            :
            base(repository, self, parent)
        { }

        #endregion

        #region ICloneable

        /// <summary>
        /// MemberwiseClone than null all the self reference fields and the Id's.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The cleared fields leave a copy with no identity or owner, while Value, Notes and
            // FQName are kept.
            EntArchAttributeTaggedValue clone = (EntArchAttributeTaggedValue)this.MemberwiseClone();

            clone.Self = null;
            clone.Repository = null;

            clone.ParentId = 0;
            clone.Parent = null;
            clone.Id = 0;
            clone.Guid = null;

            return clone;
        }

        #endregion

        #region Async Methods

        public override async Task<string> UpdateAsync() => await Repository.UpdateAsync(this);

        /// <summary>
        /// Throws when Parent is not an EntArchAttribute, null included; otherwise removal runs
        /// through that attribute's InternalRemoveAsync.
        /// </summary>
        public async override Task<string> DeleteAsync()
            =>
            await (Parent as EntArchAttribute ?? throw new InvalidOperationException("Parent cannot be null!"))
                .InternalRemoveAsync(this);

        #endregion
    }
}
