using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.Have;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;

namespace Calvovia.EntArch.Repository.Entity.Element
{
    /// <summary>
    /// Represents a group of commonly used name/value pairs that you can associate with the ElementSimply by creating an entry in the ProjectProperties table.
    /// <para>Use the SqlExecute() method to read and insert custom property types and values associated with the ElementSimply if supported by your EA version.</para>
    /// </summary>
    public class EntArchElementCustomProperty : EntArchLeafEntity, IHaveName
    {
        /// <summary>
        /// The value is stored as text whatever the property type is.
        /// </summary>
        public string Value { get; set; } = null;

        /// <summary>
        /// The id of the stored row that holds the element's custom properties.
        /// </summary>
        public string Id { get; set; }

        #region Constructors

        /// <summary>
        /// The parameterless constructor creates an unattached instance with no repository or
        /// parent.
        /// </summary>
        public EntArchElementCustomProperty() : base() { }

        public EntArchElementCustomProperty(IEntArchRepo repository, object self, EntArchElement parent)
            : base(repository, self, parent) { }

        #endregion

        /// <summary>
        /// This renders as, for example, "[Boolean] Enabled = true".
        /// </summary>
        public override string ToString() => $"[{Type}] {Name} = {Value}";

        #region CRUD

        /// <summary>
        /// This fails when Repository is null, for example on an unattached instance.
        /// </summary>
        public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

        public override Task<string> DeleteAsync() => Repository.DeleteAsync(this);

        #endregion
    }
}
