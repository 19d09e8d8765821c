/*
 * Extends the parent-id-and-name key with a settable integer Class member.
 */
namespace Calvovia.EntArch.Repository.Interfaces.Have;

internal interface IHaveCompositeKey_ParentId_Name_Class : IHaveCompositeKey_ParentId_Name
{
    internal int Class { get; set; }
}
