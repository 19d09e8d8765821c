/*
 * A scenario held by an element, keyed by its parent and name, carrying notes, XML content and a
 * weight. Updates go straight to the repository; deletion goes through the owning element.
 */
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity.Element;

/// <summary>
/// Keyed only by parent and name, like EntArchRisk.
/// </summary>
public class EntArchScenario : EntArchLeafEntity, IHaveCompositeKey_ParentId_Name
{
    #region Properties

    public string? Guid       { get; set; } = null;
    public string? Notes      { get; set; } = null;
    public string? XMLContent { get; set; } = null;
    public double  Weight     { get; set; }

    #endregion

    /// <summary>
    /// Leaves repository, self object and parent unset.
    /// </summary>
    public EntArchScenario() 
        : base(null, null)
    {
    }

    public EntArchScenario(IEntArchRepo? repository, object? self, EntArchElement? parent)
        : base(repository, self, (EntArchBranchEntity?)parent)
    {
    }

    public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

    /// <summary>
    /// Parent must be an EntArchElement; the cast throws for any other parent type.
    /// </summary>
    public override Task<string> DeleteAsync() => ((EntArchElement)Parent).DeleteAsync(this);
}
