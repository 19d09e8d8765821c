/*
 * Public read-only Name contract; only a getter is required of implementers.
 */
namespace Calvovia.EntArch.Repository.Interfaces.Have;

public interface IHaveName
{
    string Name { get; }
}
