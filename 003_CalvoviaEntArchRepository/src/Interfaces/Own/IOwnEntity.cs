/*
 * Base contract for owners of child entities of type T: exposes the repository and inserts a T,
 * returning a string.
 */
using System.Runtime.InteropServices;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;

namespace Calvovia.EntArch.Repository.Interfaces.Own;

[ComVisible(false)]
public interface IOwnEntity<T>
{
    IEntArchRepo Repository { get; }

    Task<string> InsertAsync(T entity);
}
