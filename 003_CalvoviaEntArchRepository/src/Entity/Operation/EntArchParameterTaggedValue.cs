using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace Calvovia.EntArch.Repository.Entity.Operation
{
    /// <summary>
    /// Represents a tagged value associated with an parameter within the EntArch architecture.
    /// </summary>
    /// <remarks>
    /// This class extends <see cref="EntArchLeafEntity"/> and implements interfaces that define a tagged value (<see cref="ITaggedValue"/>)
    /// and support cloning (<see cref="ICloneable"/>) and ID identification (<see cref="IHaveId"/>). The class also includes additional properties
    /// such as FQName, Notes, and Value to provide further context and information about the tagged value. It serves as a data model for
    /// managing metadata related to parameters, enhancing organization and categorization within the EntArch system.
    /// </remarks>
    [SuppressMessage("ReSharper", "RedundantOverridenMember")]
    public class EntArchParameterTaggedValue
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
        /// Gets or sets the par GUID.
        /// </summary>
        public string? ParGuid { get; set; } = null!;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntArchParameterTaggedValue"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor sets up essential relationships between the entities,
        /// allowing for navigation and proper data modeling.
        /// </remarks>
        public EntArchParameterTaggedValue()
            : base(default!)
        {
        }

        /// <inheritdoc/>
        public EntArchParameterTaggedValue(IEntArchRepo repository, object self, EntArchParameter parent)
            : base(repository, self, parent.Parent!)
        { }

        /// <inheritdoc/>
        public object Clone()
        {
            // The copy keeps FQName, Notes, Value and ParGuid. Identity and parent links are
            // cleared so it can be inserted as a new record.
            var clone = (EntArchParameterTaggedValue)MemberwiseClone();
            clone.Self = null;
            clone.Repository = null;
            // ParentId and Parent point to the operation, not the parameter, because the
            // constructor passes parent.Parent; ParGuid is what still names the parameter.
            clone.ParentId = 0;
            clone.Parent = null;
            // Resetting Id and Guid makes the repository assign new keys on insert instead of
            // matching the source record.
            clone.Id = 0;
            clone.Guid = null;
            return clone;
        }

        /// <inheritdoc/>
        public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

        /// <inheritdoc/>
        public override Task<string> DeleteAsync() => Repository.DeleteAsync(this);
    }
}
