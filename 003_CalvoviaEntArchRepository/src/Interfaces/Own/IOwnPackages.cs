using System.Runtime.InteropServices;
using Calvovia.EntArch.Repository.Entity.Package;

namespace Calvovia.EntArch.Repository.Interfaces.Own;

/// <summary>
/// Hidden from COM because its members return generic tasks and sequences.
/// </summary>
[ComVisible(false)]
public interface IOwnPackages : IOwnEntity<EntArchPackage>
{
    /// <summary>
    /// Id of the owning package, exposed alongside the inherited repository and insert members.
    /// </summary>
    int Id { get; }

    /// <summary>
    ///     This operation gets all packages from the database that are directly owned by this IOwnEntity.
    /// </summary>
    /// <param name="force">Forces the operation to get them again from the database (default = false).</param>
    Task<IOrderedEnumerable<EntArchPackage>> GetPackagesAsync(bool force = false);
}
