namespace Calvovia.EntArch.Repository.Entity.Operation
{
    using Calvovia.EntArch.Repository.Interfaces;
    using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
    using Calvovia.EntArch.Repository.Interfaces.Have;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents an operation parameter in the EntArch architecture.
    /// </summary>
    /// <remarks>
    /// This class inherits from <see cref="EntArchLeafEntity"/> and implements
    /// interfaces to provide cloning and identification capabilities. It models
    /// parameters associated with operations ins C# model from EA, including details about their configuration and type.
    /// </remarks>
    [SuppressMessage("ReSharper", "RedundantOverridenMember")]
    public class EntArchParameter
        : EntArchLeafEntity
        , ICloneable, IPositionable, IHaveGuid
    {
        /// <summary>
        /// Gets or sets a value indicating whether the parameter is constant.
        /// </summary>
        public bool IsConst { get; set; }

        /// <summary>
        /// Gets or sets the tree position of the parameter.
        /// </summary>
        public int TreePos { get; set; }

        protected override EntArchBranchEntity GetParent()
        {
            // A zero ParentId means the parameter is not linked to an operation, so the lookup
            // below is refused instead of being sent to the repository.
            _ = ParentId != 0
                ? true
                : throw new InvalidOperationException(
                    $"Parameter cannot have 0 in {nameof(ParentId)} property!"
                );
            // This blocks on the async lookup with .Result and caches the operation in Parent. It
            // needs Repository to be set, and a copy made by Clone has none.
            Parent = Repository!.GetOperationAsync(ParentId).Result;
            return Parent;
        }

        /// <summary>
        /// The Alias attribute.
        /// </summary>
        public string? Alias { get; set; } = null!;

        /// <summary>
        /// The ClassifierId attribute.
        /// </summary>
        public string? ClassifierId { get; set; } = null!;

        /// <summary>
        /// The Default attribute.
        /// </summary>
        public string? Default { get; set; } = null!;

        /// <summary>
        /// The Kind attribute.
        /// </summary>
        public string? Kind { get; set; } = null!;

        /// <summary>
        /// The Stereotype attribute.
        /// </summary>
        public string? Stereotype { get; set; } = null!;

        /// <summary>
        /// The Notes attribute.
        /// </summary>
        public string? Notes { get; set; } = null!;

        /// <summary>
        /// The StereotypeEx attribute.
        /// </summary>
        public string? StereotypeEx { get; set; } = null!;

        /// <summary>
        /// The Style attribute.
        /// </summary>
        public string? Style { get; set; } = null!;

        /// <summary>
        /// The StyleEx attribute.
        /// </summary>
        public string? StyleEx { get; set; } = null!;

        // IHaveGuid
        public string? Guid { get; set; } = null!;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntArchParameter"/> class.
        /// </summary>
        public EntArchParameter(
            IEntArchRepo? repository = default,
            object? self = default
            ) : base(repository, self)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntArchParameter"/> class.
        /// </summary>
        public EntArchParameter(IEntArchRepo repository, object self, EntArchOperation parent)
            : base(repository, self, parent)
        { }

        /// <summary>
        /// Formats as "R:" plus the name, the stereotype in brackets, then the GUID; empty or null
        /// parts leave nothing between the markers.
        /// </summary>
        public override string ToString()
            => $"R:{Name}[{Stereotype}]{Guid}";

        /// <inheritdoc/>
        public object Clone()
        {
            // The copy keeps IsConst, TreePos and the text fields but drops the repository, self
            // object, parent link and GUID, so it can be attached to another operation as a new
            // parameter.
            var clone = (EntArchParameter)MemberwiseClone();
            clone.Self = null;
            clone.Repository = null;
            clone.ParentId = 0;
            clone.Parent = null;
            // The GUID is cleared because tagged values inserted through InsertAsync take it as
            // ParGuid; a copy sharing it would share their owner key with the source.
            clone.Guid = null;
            return clone;
        }

        /// <inheritdoc />
        public override Task<string> UpdateAsync()
            => Repository!.UpdateAsync(this);

        /// <summary>
        /// Tagged values inserted while this parameter had no repository (a clone being filled),
        /// kept as a branch entity keeps its detached children.
        /// </summary>
        private List<EntArchParameterTaggedValue>? detachedTaggedValues;

        /// <summary>
        /// A detached parameter, such as one made by Clone, returns the tagged values inserted
        /// meanwhile, or an empty list, without calling the repository.
        /// </summary>
        public async Task<IEnumerable<EntArchParameterTaggedValue>> GetTaggedValuesAsync()
            => detachedTaggedValues ?? (Repository == null
                ? Array.Empty<EntArchParameterTaggedValue>()
                : await Repository.GetTaggedValuesAsync(this));

        /// <summary>
        /// Insert the specified entity.
        /// </summary>
        /// <param name="entity">The entity to insert.</param>
        public async Task<string> InsertAsync(EntArchParameterTaggedValue entity)
        {
            // ParGuid must be set before the insert because it ties the tagged value to this
            // parameter. A copy made by Clone has no Guid and no repository, so the value is only
            // kept, and inserting it again once the copy is stored gives it the copy's Guid.
            entity.ParGuid = Guid;
            if (Repository == null || detachedTaggedValues != null && !detachedTaggedValues.Contains(entity))
                (detachedTaggedValues ??= []).Add(entity);
            return await ProtectedInsertAsync(entity);
        }

        /// <summary>
        /// Removes the specified entity.
        /// </summary>
        /// <param name="entity">The entity to remove.</param>
        internal async Task<string> InternalRemoveAsync(EntArchParameterTaggedValue entity)
            => await ProtectedRemoveAsync(entity);


        /// <inheritdoc />
        public override Task<string> DeleteAsync()
            => Parent switch
            {
                _ and EntArchOperation _c => _c.InternalRemoveAsync(this),
                _ => throw new InvalidOperationException("Parent cannot be null!"),
            };
    }
}
