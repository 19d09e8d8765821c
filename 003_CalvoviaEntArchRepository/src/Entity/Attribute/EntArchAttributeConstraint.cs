using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity.Attribute
{
    /// <summary>
    /// Constraint on an attribute. Only deletion through its parent attribute is supported.
    /// </summary>
    public class EntArchAttributeConstraint
        : EntArchLeafEntity, IHaveCompositeKey_ParentId_Name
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
