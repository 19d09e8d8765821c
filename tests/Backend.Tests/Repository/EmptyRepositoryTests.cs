/*
 * Checks that an empty repository, and a package built on it, return null for inserts, lookups,
 * skeleton listing and SQL queries, and a pair of nulls for copying.
 */
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Repository.Empty;

namespace Backend.Tests.Repository;

public class EmptyRepositoryTests
{
    [Fact]
    public async Task Empty_repository_answers_every_call_with_nothing()
    {
        var repo = new EntArchRepoEmpty();
        var package = new EntArchPackage(repo, new object());

        Assert.Null(await package.InsertAsync(new EntArchElement()));
        Assert.Null(await repo.GetPackageAsync(1));
        Assert.Null(await repo.TryGetElementAsync("{00000000-0000-0000-0000-000000000000}"));
        // Copying a package into itself still yields a tuple whose two parts are both null.
        Assert.Equal((null, null), await repo.CopyIntoAsync(package, package));
        Assert.Null(await repo.SkeletonElementsAsync());
        Assert.Null(repo.SQLQuery("select 1"));
    }
}
