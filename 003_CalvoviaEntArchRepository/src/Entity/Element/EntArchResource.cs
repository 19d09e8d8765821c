/*
 * Defines a leaf entity for a resource assigned to a parent element. It tracks start and end
 * dates, expected and actual hours, percent complete and role. It declares one key on parent, name
 * and role and another on parent and name. Updates go to the repository, and deletion goes through
 * the parent element.
 */
using System.Runtime.CompilerServices;
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity.Element;

public class EntArchResource : EntArchLeafEntity, IHaveCompositeKey_ParentId_Name_Role, IHaveCompositeKey_ParentId_Name
{
    #region Properties

    public int      ActualHours { get; set; } = 0;
    public DateOnly DateEnd     { get; set; }
    public DateOnly DateStart   { get; set; }
    public int      ExpectedHours { get; set; }

    /// <summary>
    /// Nullable, so an unset completion stays distinct from zero percent.
    /// </summary>
    public short? PercentComplete
    {
        get;
        set;
    } = null;
    public string? History { get; set; } = null;
    public string? Notes   { get; set; } = null;

    public string? Role { get; set; } = null;

    public double Time { get; set; } = 0;

    #endregion

    public EntArchResource() 
        : base(null, null)
    {
    }

    public EntArchResource(IEntArchRepo? repository, object? self, EntArchElement? parent)
        : base(repository, self, (EntArchBranchEntity?)parent)
    {
    }

    public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

    public override Task<string> DeleteAsync() => ((EntArchElement)Parent).DeleteAsync(this);
}
