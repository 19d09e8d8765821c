using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.Have;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;

namespace Calvovia.EntArch.Repository.Entity.Element
{
    /// <summary>
    /// A file attached to an element, keyed by its parent and name. Both FileDate and Size are kept
    /// as strings, not as parsed values.
    /// </summary>
    public class EntArchFile : EntArchLeafEntity, IHaveCompositeKey_ParentId_Name
    {

        /// <summary>
        /// Date when the file was last modified.
        /// </summary>
        public string FileDate { get; set; } = null;

        /// <summary>
        /// Notes for the item.
        /// </summary>
        public string Notes { get; set; } = null;

        /// <summary>
        /// The size of the file (may be refreshed via late binding)
        /// </summary>
        public string Size { get; set; } = null;

        /// <summary>
        /// The parameterless constructor creates an unattached instance with no repository or
        /// parent.
        /// </summary>
        public EntArchFile() : base() { }

        /// <summary>
        /// The parent must be an element, so files cannot be attached to packages through this
        /// constructor.
        /// </summary>
        public EntArchFile(IEntArchRepo repository, object self, EntArchElement parent) : base(repository, self, parent) { }

        public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

        public override Task<string> DeleteAsync() => ((EntArchElement)Parent).DeleteAsync(this);
    }
}
