using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Factories;
using Calvovia.EntArch.Repository.Repository.EF.Core;

namespace Backend.Tests.Repository;

public class EFRepositoryTests
{
    [Fact]
    public async Task R1_open_and_read_the_tree()
    {
        using var db = new PgDatabase(nameof(EFRepositoryTests));
        var repo = new EntArchRepoEF(db.NewContext());
        var model = new EntArchPackage(repo, null) { Name = "Model", Type = "Package" };
        Assert.Null(await repo.CreateAsync(model));
        var a = await model.InsertPackageAsync("A");
        var read = await new EntArchRepoEF(db.NewContext()).GetPackageAsync(a.Guid);
        Assert.Equal("A", read!.Name);
        Assert.Equal("Package", read.Type);
    }
}
