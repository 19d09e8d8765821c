/*
 * Defines a leaf entity for a requirement under a parent element. It is keyed by an integer Id
 * rather than a composite key and carries a last-update timestamp with rating and status strings.
 * Updates go to the repository, and deletion goes through the parent.
 */
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity.Element;

public class EntArchRequirement : EntArchLeafEntity,IHaveId
{
    #region Properties

    /// <summary>
    /// Exposed through IHaveId; with no initializer, a new instance starts at 0.
    /// </summary>
    public int  Id { get; set; }

    public string? Difficulty  { get; set; } = null;
    public DateTime LastUpdate { get; set; }
    public string?  Notes      { get; set; } = null;
    public string?  Priority   { get; set; } = null;
    public string?  Stability  { get; set; } = null;
    public string?  Status     { get; set; } = null;

    #endregion

    public EntArchRequirement() 
        : base(null, null)
    {
    }

    public EntArchRequirement(IEntArchRepo? repository, object? self, EntArchElement? parent)
        : base(repository, self, (EntArchBranchEntity?)parent)
    {
    }

    public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

    public override Task<string> DeleteAsync() => ((EntArchElement)Parent).DeleteAsync(this);
}
