/*
 * Defines a leaf entity for an issue under a parent element. It holds a reported date, an optional
 * resolved date and free-text fields such as priority, severity, status and the people involved.
 * It declares two composite keys, one on parent, type and name and one on parent and name.
 */
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity.Element;

public class EntArchIssue : EntArchLeafEntity, IHaveCompositeKey_ParentId_Type_Name, IHaveCompositeKey_ParentId_Name
{
    #region Properties

    public DateOnly   DateReported { get; set; }
    public DateOnly?  DateResolved { get; set; }
    public string?    Notes        { get; set; } = null;
    public string?    Priority     { get; set; } = null;
    public string?    Reporter     { get; set; } = null;
    public string?    Resolver     { get; set; } = null;
    public string?    ResolverNotes { get; set; } = null;
    public string?    Severity     { get; set; } = null;
    public string?    Status       { get; set; } = null;
    public string?    Version      { get; set; } = null;

    #endregion

    public EntArchIssue() 
        : base(null, null)
    {
    }

    public EntArchIssue(IEntArchRepo? repository, object? self, EntArchElement? parent)
        : base(repository, self, (EntArchBranchEntity?)parent)
    {
    }

    public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

    /// <summary>
    /// Deletion goes straight to the repository, whereas the other leaf entities here pass it to
    /// their parent element.
    /// </summary>
    public override Task<string> DeleteAsync() => Repository.DeleteAsync(this);
}
