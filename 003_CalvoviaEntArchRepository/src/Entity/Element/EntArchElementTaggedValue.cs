using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.Have;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;

namespace Calvovia.EntArch.Repository.Entity.Element
{
    /// <summary>
    /// A tagged value of an element, identified by both an Id and a Guid. Cloning resets both so
    /// that a save creates a new record.
    /// </summary>
    public class EntArchElementTaggedValue : EntArchLeafEntity, IHaveId, ICloneable, ITaggedValue
    {
        #region Entity properties

        /// <summary>
        /// EA specific AttributeID.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// EA specific GUID
        /// </summary>
        public string Guid { get; set; } = null;

        /// <summary>
        ///     Fully qualified tag name for RefLiburary tags.   
        ///     This value is readonly.
        /// </summary>
        public string FQName { get; set; } = null;

        /// <summary>
        /// Notes for the item.
        /// </summary>
        public string Notes { get; set; } = null;

        /// <summary>
        /// Value for the item.
        /// </summary>
        public string Value { get; set; } = null;

        #endregion

        #region Constructors

        public EntArchElementTaggedValue() : base() { }

        public EntArchElementTaggedValue(IEntArchRepo repository, object self, EntArchElement parent)
            : base(repository, self, parent) { }

        #endregion

        #region Common

        /// <summary>
        /// This is a shallow copy. The clone has no repository or parent, so it has to be attached
        /// to an element before UpdateAsync or DeleteAsync can work.
        /// </summary>
        public object Clone()
        {
            EntArchElementTaggedValue clone = (EntArchElementTaggedValue)MemberwiseClone();
            clone.Self = null;
            clone.Repository = null;
            // ParentId 0 together with Parent null means the clone belongs to no element until it
            // is inserted.
            clone.ParentId = 0;
            clone.Parent = null;

            //Zero out the Idata in the entity, so the EntArchElement is set to new (=updated) instead of like a copy "Save As..."
            clone.Id = 0;
            clone.Guid = null;

            return clone;
        }

        #endregion

        #region CRUD

        public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

        #endregion

        #region Deletion

        /// <summary>
        /// Only an element parent can remove a tagged value. Any other parent type also throws this
        /// exception, even though its message says the parent is null.
        /// </summary>
        public override Task<string> DeleteAsync()
        {
            if (Parent is EntArchElement element) return element.InternalRemoveAsync(this);
            throw new InvalidOperationException("Parent cannot be null!");
        }

        public override string ToString()
        {
            // This renders as, for example, "Owner <Team A>", and a null Value gives "Owner <>".
            return Name + " <" + Value + ">";
        }

        #endregion
    }
}
