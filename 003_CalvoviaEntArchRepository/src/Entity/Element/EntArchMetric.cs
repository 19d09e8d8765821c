/*
 * Defines a leaf entity for a named, weighted metric under a parent element. Updates go to the
 * repository, while deletion is passed to the parent element.
 */
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity.Element;

public class EntArchMetric : EntArchLeafEntity, IHaveCompositeKey_ParentId_Name
{
    #region Properties

    public string? Notes  { get; set; } = null;
    public double  Weight { get; set; } = 0;
    
    #endregion

    public EntArchMetric() 
        : base(null, null)
    {
    }

    public EntArchMetric(IEntArchRepo? repository, object? self, EntArchElement? parent)
        : base(repository, self, (EntArchBranchEntity?)parent)
    {
    }

    public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

    /// <summary>
    /// Parent must be an EntArchElement or the cast throws InvalidCastException; a null Parent
    /// leads to a NullReferenceException.
    /// </summary>
    public override Task<string> DeleteAsync() => ((EntArchElement)Parent).DeleteAsync(this);
}
