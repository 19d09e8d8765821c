/*
 * A test held by an element, recording its status, acceptance criteria, input and results, who
 * checked and ran it and when. A Class number joins parent and name in its key. Updates go
 * straight to the repository; deletion goes through the owning element.
 */
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity.Element;

/// <summary>
/// The key adds Class, so one parent can hold tests with the same name in different classes.
/// </summary>
public class EntArchTest : EntArchLeafEntity, IHaveCompositeKey_ParentId_Name_Class
{
    #region Properties

    public string?   Guid               { get; set; } = null;
    public string?   Notes              { get; set; } = null;
    public string?   Status             { get; set; } = null;
    public string?   AcceptanceCriteria { get; set; } = null;
    public string?   CheckedBy          { get; set; } = null;
    public string?   RunBy              { get; set; } = null;
    public string?   Input              { get; set; } = null;
    public string?   TestResults        { get; set; } = null;
    public int       Class              { get; set; }
    /// <summary>
    /// Nullable, so a test with no recorded run carries no date.
    /// </summary>
    public DateTime? DateRun            { get; set; }

    #endregion

    /// <summary>
    /// Leaves repository, self object and parent unset, as the scenario's parameterless constructor
    /// does.
    /// </summary>
    public EntArchTest() 
        : base(null, null)
    {
    }

    public EntArchTest(IEntArchRepo? repository, object? self, EntArchElement? parent)
        : base(repository, self, (EntArchBranchEntity?)parent)
    {
    }

    public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

    /// <summary>
    /// Parent must be an EntArchElement; the cast throws for any other parent type.
    /// </summary>
    public override Task<string> DeleteAsync() => ((EntArchElement)Parent).DeleteAsync(this);
}
