using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

namespace Calvovia.EntArch.Repository.Entity.Operation
{
    /// <summary>
    /// Represents an operation constraint entity within the EntArch architecture,
    /// serving as a base class for constraints related to operations.
    /// </summary>
    /// <remarks>
    /// This class inherits from <see cref="EntArchLeafEntity"/> and implements the <see cref="IHaveCompositeKey_ParentId_Name"/> interface,
    /// providing a composite key based on the parent ID and name. It includes a <see cref="Notes"/> property for storing additional information
    /// about the constraint.
    /// </remarks>
    [SuppressMessage("ReSharper", "RedundantOverridenMember")]
    public class EntArchOperationConstraint
        : EntArchLeafEntity, IHaveCompositeKey_ParentId_Name
    {
        /// <summary>
        /// Gets or sets the notes associated with the attribute.
        /// </summary>
        public string? Notes { get; set; } = null!;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntArchOperationConstraint"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor sets up essential relationships between the entities,
        /// allowing for navigation and proper data modeling.
        /// </remarks>
        public EntArchOperationConstraint()
            : base(default!)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntArchOperationConstraint"/> class.
        /// </summary>
        public EntArchOperationConstraint(IEntArchRepo repository, object self, EntArchOperation parent)
            : base(repository, self, parent)
        {
        }

        /// <inheritdoc/>
        public override Task<string> UpdateAsync() => this switch
        {
            EntArchOperationPost post => Repository.UpdateAsync(post),
            EntArchOperationPre pre => Repository.UpdateAsync(pre),
            _ => throw new NotSupportedException()
        };

        /// <inheritdoc/>
        public override Task<string> DeleteAsync() => (this, Parent) switch
        {
            (EntArchOperationPost post, EntArchOperation operation) => operation.InternalRemoveAsync(post),
            (EntArchOperationPre pre, EntArchOperation operation) => operation.InternalRemoveAsync(pre),
            _ => throw new InvalidOperationException("Parent cannot be null!")
        };
    }

    /// <summary>
    /// Represents an operation constraint entity within the EntArch architecture,
    /// serving as a base class for constraints related to operations post-conditions.
    /// </summary>
    public class EntArchOperationPost
        : EntArchOperationConstraint
    {
        /// <inheritdoc/>
        public EntArchOperationPost()
            : base() { }

        /// <inheritdoc/>
        public EntArchOperationPost(IEntArchRepo repository, object self, EntArchOperation parent)
            : base(repository, self, parent) { }
    }

    /// <summary>
    /// Represents an operation constraint entity within the EntArch architecture,
    /// serving as a base class for constraints related to operations pre-conditions.
    /// </summary>
    public class EntArchOperationPre
        : EntArchOperationConstraint
    {
        /// <inheritdoc/>
        public EntArchOperationPre()
            : base() { }

        /// <inheritdoc/>
        public EntArchOperationPre(IEntArchRepo repository, object self, EntArchOperation parent)
            : base(repository, self, parent) { }
    }
}
