/*
 * Reads packages in several ways: those related to a given package, one looked up by guid or
 * integer id (may be null), or all models with no input.
 */
using Calvovia.EntArch.Repository.Entity.Package;

namespace Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;

public interface IReadPackages
{
    Task<IEnumerable<EntArchPackage>> GetPackagesAsync(EntArchPackage package);
    Task<EntArchPackage?> GetPackageAsync(string guid);
    Task<EntArchPackage?> GetPackageAsync(int id);
    Task<IEnumerable<EntArchPackage>> GetModelsAsync();
}
