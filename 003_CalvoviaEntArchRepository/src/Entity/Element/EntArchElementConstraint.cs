/*
 * Stores a constraint attached to an element, with its notes, status and weight. Updates go
 * straight to the repository, while deletion goes through the owning element's DeleteAsync.
 */
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.Have;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;

namespace Calvovia.EntArch.Repository.Entity.Element
{
    public class EntArchElementConstraint : EntArchLeafEntity, IHaveCompositeKey_ParentId_Type_Name, IHaveCompositeKey_ParentId_Name
    {
        /// <summary>
        /// Notes for the item.
        /// </summary>
        public string Notes { get; set; } = null;

        /// <summary>
        /// Status of the item.
        /// </summary>
        public string Status { get; set; } = null;

        /// <summary>
        /// The weight associated with the constraint.
        /// </summary>
        public double Weight { get; set; } = 0.0;

        #region Constructors

        public EntArchElementConstraint() : base() { }

        public EntArchElementConstraint(IEntArchRepo repository, object self, EntArchElement parent)
            : base(repository, self, parent) { }

        #endregion

        public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

        /// <summary>
        /// The cast requires an EntArchElement parent. A null parent throws NullReferenceException,
        /// and a parent of any other type throws InvalidCastException.
        /// </summary>
        public override Task<string> DeleteAsync() => ((EntArchElement)Parent).DeleteAsync(this);
    }
}
