using System.ComponentModel.DataAnnotations;
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity
{
    /// <summary>
    /// Keeps the parent reference and ParentId in step; every setter path updates both.
    /// </summary>
    public abstract class EntArchTreeEntity : EntArchWhatever, IHaveParent
    {
        #region Properties
        /// <summary>
        /// Id of the parent (defined only if the entity has parent).
        /// </summary>
        public int ParentId { get; set; }

        /// <summary>
        /// Cache for the parent; when null, the getter falls back to GetParent.
        /// </summary>
        protected EntArchBranchEntity? parent;

        /// <summary>
        /// Parental package.
        /// </summary>
        public EntArchBranchEntity? Parent
        {
            // Reading Parent while the cache is empty can reach the repository through GetParent,
            // so a plain read may do I/O or throw.
            get => parent ?? GetParent();
            set
            {
                // Clearing the parent resets ParentId to 0, the value GetParent treats as "no
                // parent".
                if (value == null)
                {
                    parent = null;
                    ParentId = 0;
                }
                else SetParent(value);
            }
        }
        protected abstract EntArchBranchEntity? GetParent();
        
        /// <summary>
        /// Copies the parent's Id at the moment of assignment; a later change to the parent's Id is
        /// not picked up.
        /// </summary>
        protected virtual void SetParent(EntArchBranchEntity parent)
        {
            this.parent = parent;
            ParentId = parent.Id;
        }

        IHaveParent? IHaveParent.Parent => Parent;
        
        /// <summary>
        /// Element's name.
        /// </summary>
        public string? Name { get; set; } = null;

        /// <summary>
        /// Leaf entity type.
        /// </summary>
        public string? Type { get; set; } = null;
        #endregion
        #region Constructors
        /// <summary>
        /// For bottom entities.
        /// </summary>
        /// <param name="parent"></param>
        protected EntArchTreeEntity(EntArchBranchEntity? parent) : base(null, null)
        {
            // Assigning null here only sets ParentId to 0 and does not call GetParent.
            Parent = parent;
        }
        
        /// <summary>
        /// For top entities.
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="self"></param>
        /// <param name="parent"></param>
        protected EntArchTreeEntity(IEntArchRepo? repository, object? self, EntArchBranchEntity? parent = null) : base(repository, self)
        {
            // Passing no parent leaves ParentId at 0.
            Parent = parent;
        }
        #endregion
    }
}
