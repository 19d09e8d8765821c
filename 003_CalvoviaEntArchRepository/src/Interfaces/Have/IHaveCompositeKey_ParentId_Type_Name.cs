/*
 * Extends the parent-id-and-name key with a settable string Type member.
 */
namespace Calvovia.EntArch.Repository.Interfaces.Have;

internal interface IHaveCompositeKey_ParentId_Type_Name : IHaveCompositeKey_ParentId_Name
{
    internal string Type { get; set; }
}
