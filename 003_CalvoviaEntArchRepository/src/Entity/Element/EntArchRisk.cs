/*
 * Defines a leaf entity for a weighted risk under a parent element, keyed by parent and name.
 * Updates go to the repository, and deletion goes through the parent element.
 */
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity.Element;

public class EntArchRisk : EntArchLeafEntity, IHaveCompositeKey_ParentId_Name
{
    #region Properties

    public double  Weight { get; set; }
    public string? Notes  { get; set; } = null;

    #endregion

    public EntArchRisk() 
        : base(null, null)
    {
    }

    public EntArchRisk(IEntArchRepo? repository, object? self, EntArchElement? parent)
        : base(repository, self, (EntArchBranchEntity?)parent)
    {
    }

    public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

    /// <summary>
    /// Throws if Parent is null or is not an EntArchElement.
    /// </summary>
    public override Task<string> DeleteAsync() => ((EntArchElement)Parent).DeleteAsync(this);
}
