/*
 * Reads operations in three ways: all operations belonging to an element, or one looked up by
 * integer id or by guid string, which may return null.
 */
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;

namespace Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;

public interface IReadOperations
{
    Task<IEnumerable<EntArchOperation>> GetOperationsAsync(EntArchElement element);
    Task<EntArchOperation?> GetOperationAsync(int id);
    Task<EntArchOperation?> GetOperationAsync(string guid);
}
