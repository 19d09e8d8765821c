using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity.Attribute
{
    /// <summary>
    /// Constraint on an attribute. Only deletion through its parent attribute is supported.
    /// </summary>
    public class EntArchAttributeConstraint
        : EntArchLeafEntity, ICloneable, IHaveCompositeKey_ParentId_Name
    {
        public int Id { get; set; }

        public string Notes { get; set; } = null;

        public string AttributeName { get; set; } = null;

        public EntArchAttributeConstraint() : base() { }

        public EntArchAttributeConstraint(IEntArchRepo repository, object self, EntArchAttribute parent)
            :
            base(repository, self, parent)
        { }

        /// <summary>
        /// MemberwiseClone than null all the self reference fields and the Id's.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Shallow copy. Identity and ownership are removed, so the clone belongs to no
            // attribute until it is inserted under one.
            EntArchAttributeConstraint clone = (EntArchAttributeConstraint)this.MemberwiseClone();

            clone.Self = null;
            clone.Repository = null;

            clone.ParentId = 0;
            clone.Parent = null;
            clone.Id = 0;

            return clone;
        }

        /// <summary>
        /// Requires the parent to be an EntArchAttribute. Otherwise it throws.
        /// </summary>
        public async override Task<string> DeleteAsync()
            =>
            await (Parent as EntArchAttribute ?? throw new InvalidOperationException("Parent cannot be null!"))
                .InternalRemoveAsync(this);

        #region Async Methods
        /// <summary>
        /// Constraints are not updated in place.
        /// </summary>
        public override Task<string> UpdateAsync()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
