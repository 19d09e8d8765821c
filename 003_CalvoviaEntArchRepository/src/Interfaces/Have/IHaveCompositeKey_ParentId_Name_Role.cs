/*
 * Extends the parent-id-and-name key with a settable string Role member.
 */
namespace Calvovia.EntArch.Repository.Interfaces.Have;

internal interface IHaveCompositeKey_ParentId_Name_Role : IHaveCompositeKey_ParentId_Name
{
    internal string Role { get; set; }
}
