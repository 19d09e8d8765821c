/*
 * Models an element's attribute as a flat set of string and flag properties plus child tagged
 * values and constraints. Child lists come from DetachedChildren when it returns a sequence;
 * otherwise they come from the repository, and they are empty when no repository is set. Children
 * are inserted and removed through the base class's protected helpers. Deleting the attribute is
 * handed to its parent element, and updates go straight to the repository.
 */
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using System.ComponentModel.DataAnnotations.Schema;
using Calvovia.EntArch.Repository.Entity._Extensions;

namespace Calvovia.EntArch.Repository.Entity.Attribute
{
    public class EntArchAttribute
        : EntArchBranchEntity, ICloneable, IPositionable
    {
        #region EntArchAttribute Properties/Indexers

        public bool AllowDuplicates { get; set; }

        public string Alias { get; set; } = null;

        public int ClassifierId { get; set; }

        public string Container { get; set; } = null;

        public string Containment { get; set; } = null;

        public string Default { get; set; } = null;

        public string FQStereotype { get; set; } = null;

        public bool IsCollection { get; set; }

        public bool IsConst { get; set; }

        public bool IsDerived { get; set; }

        public bool IsId { get; set; }

        public bool IsOrdered { get; set; }

        public bool IsStatic { get; set; }

        public bool IsVolatile { get; set; }

        public string Length { get; set; } = null;

        public string LowerBound { get; set; } = null;

        public bool IsUnion { get; set; }

        public string Precision { get; set; } = null;

        public string RedefinedProperty { get; set; } = null;

        public string Scale { get; set; } = null;

        public string StereotypeEx { get; set; } = null;

        public string Style { get; set; } = null;

        [Obsolete("Use StyleEx Attribute Class")]
        public string StyleEx { get; set; } = null;

        public string SubsettedProperty { get; set; } = null;

        public string UpperBound { get; set; } = null;

        /// <summary>
        /// Defaults to Public, so a newly built attribute is public unless set otherwise.
        /// </summary>
        public Visibility Visibility { get; set; } = Visibility.Public;

        #endregion

        #region EntArchAttribute Methods

        /// <summary>
        /// When detached, returns the constraints inserted meanwhile, or an empty sequence. The
        /// force flag is not used.
        /// </summary>
        public async Task<IEnumerable<EntArchAttributeConstraint>> 
            GetConstraintsAsync(bool force = false)
            => DetachedChildren<EntArchAttributeConstraint>() ?? (Repository == null ? [] : await Repository.GetConstraintsAsync(this));

        #endregion

        #region Outdated from EntArchAttribute

        /// <summary>
        /// Same lookup order as GetConstraintsAsync: detached children first, then an empty
        /// sequence when Repository is null, otherwise a repository query.
        /// </summary>
        public async Task<IEnumerable<EntArchAttributeTaggedValue>> 
            GetTaggedValuesAsync(bool force = false)
            => DetachedChildren<EntArchAttributeTaggedValue>() ?? (Repository == null ? [] : await Repository.GetTaggedValuesAsync(this));

        #endregion

        #region Constructors

        /// <summary>
        /// Gives the base class an owning element; the overload below gives none, and GetParent
        /// throws while ParentId stays 0.
        /// </summary>
        public EntArchAttribute(IEntArchRepo repository, object self, EntArchElement parent)
            :
            base(repository, self, parent)
        { }

        public EntArchAttribute(IEntArchRepo repository = null, object self = null)
            :
            base(repository, self)
        { }

        #endregion

        #region ICloneable

        /// <summary>
        /// MemberwiseClone than null all the self reference fields and the Id's.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Shallow copy: property values are shared, then identity, owner and the Self and
            // Repository links are cleared so the clone belongs nowhere.
            EntArchAttribute clone = (EntArchAttribute)this.MemberwiseClone();

            clone.Self = null;
            clone.Repository = null;

            clone.ParentId = 0;
            clone.Parent = null;
            clone.Id = 0;
            clone.Guid = null;

            return clone;
        }

        #endregion

        #region Overrides

        protected override EntArchBranchEntity GetParent()
        {
            // A zero ParentId means no owner is recorded, so the lookup is refused instead of
            // asking for element 0.
            if (ParentId == 0)
                throw new InvalidOperationException("Attribute cannot have 0 in ParentId property!");

            // Blocks on the asynchronous lookup and stores the element in Parent before returning
            // it.
            Parent = Repository.GetElementAsync(ParentId).Result;
            return Parent;
        }

        #endregion

        #region Insert

        public async Task<string> InsertAsync(EntArchAttributeTaggedValue entity) => await ProtectedInsertAsync(entity);

        /// <summary>
        /// Always throws; a tagged value is removed through its own DeleteAsync, which reaches
        /// InternalRemoveAsync below.
        /// </summary>
        public string Delete(ITaggedValue entity)
        {
            throw new NotSupportedException();
        }

        public async Task<string> InsertAsync(EntArchAttributeConstraint entity) => await ProtectedInsertAsync(entity);

        /// <summary>
        /// Constraints are likewise removed through their own DeleteAsync rather than here.
        /// </summary>
        public string Delete(EntArchAttributeConstraint entity)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Async Methods

        public override async Task<string> UpdateAsync() => await Repository.UpdateAsync(this);

        /// <summary>
        /// Throws when Parent is null or not an EntArchElement; otherwise the owning element
        /// carries out the removal.
        /// </summary>
        public async override Task<string> DeleteAsync()
            =>
            await (Parent as EntArchElement ?? throw new InvalidOperationException("Parent cannot be null!"))
                .InternalRemoveAsync(this);

        /// <summary>
        /// Called from a child's DeleteAsync; both overloads forward to the base class's protected
        /// removal.
        /// </summary>
        internal async Task<string> InternalRemoveAsync(EntArchAttributeTaggedValue entity) 
            => await ProtectedRemoveAsync(entity);

        internal async Task<string> InternalRemoveAsync(EntArchAttributeConstraint entity) 
            => await ProtectedRemoveAsync(entity);

        #endregion
    }
}
