using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace Calvovia.EntArch.Repository.Entity.Operation
{
    /// <summary>
    /// Represents a tagged value associated with an operation within the EntArch architecture.
    /// </summary>
    /// <remarks>
    /// This class extends <see cref="EntArchLeafEntity"/> and implements interfaces
    /// that define a tagged value (<see cref="ITaggedValue"/>) and support cloning (<see cref="ICloneable"/>) and ID identification (<see cref="IHaveId"/>).
    /// It serves as a data model for storing metadata about operations in the EntArch system, enabling better management and organization of resources.
    /// Tagged values can provide additional context or categorization for operations, enhancing the flexibility and utility of the architecture.
    /// </remarks>
    [SuppressMessage("ReSharper", "RedundantOverridenMember")]
    public class EntArchOperationTaggedValue
        : EntArchLeafEntity
        , ICloneable, ITaggedValue, IHaveId
    {
        /// <inheritdoc/>
        public int Id { get; set; }
        /// <inheritdoc/>
        public string? Guid { get; set; } = null!;
        /// <inheritdoc/>
        public string? FQName { get; set; } = null!;
        /// <inheritdoc/>
        public string? Notes { get; set; } = null!;
        /// <inheritdoc/>
        public string? Value { get; set; } = null!;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntArchOperationTaggedValue"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor sets up essential relationships between the entities,
        /// allowing for navigation and proper data modeling.
        /// </remarks>
        public EntArchOperationTaggedValue()
            : base(default!)
        {
        }

        /// <inheritdoc/>
        public EntArchOperationTaggedValue(IEntArchRepo repository, object self, EntArchOperation parent)
            : base(repository, self, parent)
        { }

        /// <inheritdoc/>
        public object Clone()
        {
            // The copy keeps the data fields (name, FQName, notes, value) but none of the identity
            // or links of the source, so it can be inserted under another operation as a new
            // record.
            var clone = (EntArchOperationTaggedValue)MemberwiseClone();
            clone.Self = null;
            clone.Repository = null;
            // The parent link is cleared by both key and reference, so neither one can tie the
            // copy back to the source operation.
            clone.ParentId = 0;
            clone.Parent = null;
            // With Id and Guid reset, inserting the copy cannot collide with the source record's
            // keys.
            clone.Id = 0;
            clone.Guid = null;
            return clone;
        }

        /// <inheritdoc />
        public override Task<string> UpdateAsync()
            => Repository.UpdateAsync(this);

        /// <inheritdoc />
        public override Task<string> DeleteAsync()
            => Parent switch
            {
                _ and EntArchOperation _c => _c.InternalRemoveAsync(this),
                _ => throw new InvalidOperationException("Parent cannot be null!"),
            };
    }
}
