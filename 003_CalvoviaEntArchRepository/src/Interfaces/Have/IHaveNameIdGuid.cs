namespace Calvovia.EntArch.Repository.Interfaces.Have;

/// <summary>
/// An entity in the tree that is named and identified both by Id and by Guid.
/// </summary>
public interface IHaveNameIdGuid : IHaveParent, IHaveName, IHaveId, IHaveGuid
{
}
