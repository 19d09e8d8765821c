/*
 * Builds a small model through one EF repository, then reads it back through an EntArchRepoCache
 * that wraps a second EF repository on a new context. Objects read by guid, by id, alone or in a
 * parent's list come back as the same instance, and tagged values are cached per element. Raw SQL
 * and copies go through to the repository underneath, and a delete drops the cached children it
 * removed.
 */
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Factories;
using Calvovia.EntArch.Repository.Repository.Cache;
using Calvovia.EntArch.Repository.Repository.EF.Core;

namespace Backend.Tests.Repository;

public class CacheRepositoryTests
{
    [Fact]
    public async Task Cache_keeps_one_instance_per_item_reads_per_parent_and_passes_the_rest_through()
    {
        using var db = new PgDatabase(nameof(CacheRepositoryTests));
        var ef = new EntArchRepoEF(db.NewContext());
        var root = new EntArchPackage(ef, null) { Name = "Model", Type = "Package" };
        Assert.Null(await ef.CreateAsync(root));
        var a = await root.InsertPackageAsync("A");
        var b = await root.InsertPackageAsync("B");
        var c1 = await a.InsertElementAsync("C1", "Class");
        var c2 = await b.InsertElementAsync("C2", "Class");
        await c1.InsertTagAsync("tag", "one");
        await c2.InsertTagAsync("tag", "two");

        // The new context means every first read through the cache has to come from the database,
        // not from rows tracked while building.
        var cache = new EntArchRepoCache(new EntArchRepoEF(db.NewContext()));

        Assert.Same(await cache.GetPackageAsync(a.Guid), await cache.GetPackageAsync(a.Id));
        var cachedC1 = await cache.GetElementAsync(c1.Guid);
        Assert.Same(cachedC1, Assert.Single(await cache.GetElementsAsync(a)));
        Assert.Equal("C1", cachedC1.Name);
        Assert.Equal("C2", Assert.Single(await cache.GetElementsAsync(b)).Name);
        var tag = Assert.Single(await cache.GetTaggedValuesAsync(c1));
        Assert.Equal("one", tag.Value);
        // A second read of C1's tags yields the very same object, so the list is served from the
        // cache.
        Assert.Same(tag, Assert.Single(await cache.GetTaggedValuesAsync(c1)));
        Assert.Equal("two", Assert.Single(await cache.GetTaggedValuesAsync(c2)).Value);

        Assert.Contains("C2", cache.SQLQuery("select name from t_object order by name"));
        var (_, copy) = await cache.CopyIntoAsync(c1, b);
        Assert.Equal("C1", copy.Name);
        // B's elements were read once before, when they held only C2; after the copy the list
        // holds both, so the copy does not leave a stale list behind.
        Assert.Equal(["C1", "C2"], (await cache.GetElementsAsync(b)).Select(e => e.Name).Order());

        Assert.Null(await cache.GetPackageAsync("{00000000-0000-0000-0000-000000000000}"));
        Assert.Null(await cache.GetOperationAsync(-1));
        // B itself was never cached; deleting it removes C2, which the cache then drops.
        Assert.Null(await cache.DeleteAsync(b));
        Assert.Null(await cache.GetElementAsync(c2.Guid));
    }
}
