using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;

namespace Calvovia.EntArch.Repository.Entity
{
    /// <summary>
    /// A leaf takes a branch as parent but cannot itself be a parent, because Parent is typed as a
    /// branch entity.
    /// </summary>
    public abstract class EntArchLeafEntity : EntArchTreeEntity
    {
        #region Constructors
        /// <summary>
        /// For leaves on the bottom level.
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="self"></param>
        protected EntArchLeafEntity(IEntArchRepo? repository = null, object? self = null) 
            : base(repository, self)
        {
        }
        
        /// <summary>
        /// For leaves in the middle.
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="self"></param>
        /// <param name="parent"></param>
        protected EntArchLeafEntity(IEntArchRepo? repository, object self, EntArchBranchEntity parent) 
            : base(repository, self, parent)
        {
        }
        #endregion

        /// <summary>
        /// Loads the parent lazily by ParentId, blocking on the async call with .Result.
        /// </summary>
        protected override EntArchBranchEntity GetParent()
        {
            // A ParentId of 0 means no parent was set, which a leaf must not have.
            if (ParentId == 0) throw new InvalidOperationException("Every Leaf should have parent id!");
            // Caches the loaded parent in Parent, which also sets ParentId again from its Id.
            Parent = Repository!.GetElementAsync(ParentId).Result;
            return Parent;
        }
    }
}
