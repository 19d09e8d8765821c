/*
 * Internal key contract: a settable parent id paired with a name.
 */
namespace Calvovia.EntArch.Repository.Interfaces.Have;

internal interface IHaveCompositeKey_ParentId_Name
{
    internal int ParentId { get; set; }
    internal string Name { get; set; }
}
