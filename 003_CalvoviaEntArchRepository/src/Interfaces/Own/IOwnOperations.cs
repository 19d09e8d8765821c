using System.Runtime.InteropServices;
using Calvovia.EntArch.Repository.Entity.Operation;

namespace Calvovia.EntArch.Repository.Interfaces.Own;

/// <summary>
/// Hidden from COM because its members return generic tasks and sequences.
/// </summary>
[ComVisible(false)]
public interface IOwnOperations : IOwnEntity<EntArchOperation>
{
    /// <summary>
    ///     This operation gets all operations from the database that are directly owned by this IOwnEntity.
    /// </summary>
    /// <param name="force">Forces the operation to get them again from the database (default = false).</param>
    Task<IOrderedEnumerable<EntArchOperation>> GetOperationsAsync(bool force = false);
}
