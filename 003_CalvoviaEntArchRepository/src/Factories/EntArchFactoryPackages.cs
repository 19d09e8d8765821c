/*
 * Creates a child package under a parent package with type Package and the given notes, inserting
 * it directly into the parent and throwing InvalidOperationException when the insert returns an
 * error message.
 */
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;

namespace Calvovia.EntArch.Repository.Factories;

public static class EntArchFactoryPackages
{
    public static async Task<EntArchPackage> InsertPackageAsync(this EntArchPackage parent, string name,
        string notes = "")
    {
        var package = new EntArchPackage(null, null)
        {
            Name = name,
            Type = "Package",
            Notes = notes
        };

        var err = await parent.InsertAsync(package);
        if (err != null) throw new InvalidOperationException(err);

        return package;
    }
}
