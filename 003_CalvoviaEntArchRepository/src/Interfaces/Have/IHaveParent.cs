/*
 * Links an object to an optional parent, so following Parent climbs until null.
 */
namespace Calvovia.EntArch.Repository.Interfaces.Have;

public interface IHaveParent
{
    IHaveParent? Parent { get; }
}
