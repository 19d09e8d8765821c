using System.Runtime.InteropServices;
using Calvovia.EntArch.Repository.Entity.Operation;

namespace Calvovia.EntArch.Repository.Interfaces.Own;

/// <summary>
/// Hidden from COM because its members return generic tasks and sequences.
/// </summary>
[ComVisible(false)]
public interface IOwnParameters : IOwnEntity<EntArchParameter>
{
    /// <summary>
    ///     This operation gets all parameters from the database that are directly owned by this IOwnEntity.
    /// </summary>
    /// <param name="force">Forces the operation to get them again from the database (default = false).</param>
    Task<IOrderedEnumerable<EntArchParameter>> GetParametersAsync(bool force = false);
}
