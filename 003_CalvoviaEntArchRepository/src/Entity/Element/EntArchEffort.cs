using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace Calvovia.EntArch.Repository.Entity.Element
{
    /// <summary>
    /// Represents an effort associated with an element in the EntArch architecture.
    /// </summary>
    /// <remarks>
    /// This class inherits from <see cref="EntArchLeafEntity"/> and implements the <see cref="IHaveCompositeKey_ParentId_Name"/> interface,
    /// indicating that it utilizes a composite key consisting of the parent ID and name. The class includes properties for storing the time spent
    /// on the element and additional notes related to the effort.
    /// </remarks>
    [SuppressMessage("ReSharper", "RedundantOverridenMember")]
    public class EntArchEffort
        : EntArchLeafEntity, IHaveCompositeKey_ParentId_Name
    {
        /// <summary>
        /// Gets or sets the time spent for the activity in EA -= Effort Attribute .
        /// </summary>
        public double Time { get; set; }

        /// <summary>
        /// Gets or sets the notes associated with the attribute.
        /// </summary>
        public string? Notes { get; set; } = null!;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntArchEffort"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor sets up essential relationships between the entities,
        /// allowing for navigation and proper data modeling.
        /// </remarks>
        public EntArchEffort()
            : base(default!)
        {
        }

        /// <inheritdoc/>
        public EntArchEffort(IEntArchRepo repository, object self, EntArchElement parent)
            : base(repository, self, parent)
        {
        }

        public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

        public override Task<string> DeleteAsync() => ((EntArchElement)Parent).DeleteAsync(this);
    }
}
