using System.Drawing;
using System.Text;
using Calvovia.EntArch.Repository.CSharp;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Extensions;
using Calvovia.EntArch.Repository.Extensions.Element;
using Calvovia.EntArch.Repository.Extensions.Repository;
using Calvovia.EntArch.Repository.Factories;
using Calvovia.EntArch.Repository.Interfaces.Own;
using Calvovia.EntArch.Repository.Repository.EF.Core;
using Calvovia.EntArch.Repository.Structure;
using Calvovia.EntArch.Repository.Tree;

namespace Backend.Tests.Repository;

/// <summary>
/// The EF repository on PostgreSQL, each test in a database of its own; reads go through a second
/// repository on a new context, so they come from the database and not from tracked rows.
/// </summary>
public class EFRepositoryTests
{
    private sealed record Model(PgDatabase Db, EntArchRepoEF Repo, EntArchPackage Root, EntArchPackage A, EntArchPackage B,
        EntArchElement C1, EntArchElement C2, EntArchDiagram Diagram) : IDisposable
    {
        public EntArchRepoEF Fresh() => new(Db.NewContext());
        public void Dispose() => Db.Dispose();
    }

    // Model > A (C1, C2, diagram "D") and B.
    private static async Task<Model> ModelAsync()
    {
        var db = new PgDatabase(nameof(EFRepositoryTests));
        var repo = new EntArchRepoEF(db.NewContext());
        var root = new EntArchPackage(repo, null) { Name = "Model", Type = "Package" };
        Assert.Null(await repo.CreateAsync(root));
        var a = await root.InsertPackageAsync("A");
        var b = await root.InsertPackageAsync("B");
        var c1 = await a.InsertElementAsync("C1", "Class", "st1", "notes1");
        var c2 = await a.InsertElementAsync("C2", "Class");
        var diagram = await a.InsertDiagramAsync("D", "Logical");
        return new Model(db, repo, root, a, b, c1, c2, diagram);
    }

    [Fact]
    public async Task R1_reads_the_tree_by_id_guid_and_enumeration()
    {
        using var m = await ModelAsync();
        var repo = m.Fresh();

        var model = Assert.Single(await repo.GetModelsAsync());
        Assert.Equal(["A", "B"], (await model.GetPackagesAsync()).Select(p => p.Name));
        var a = (await model.GetPackagesAsync()).First();
        Assert.Equal(["C1", "C2"], (await a.GetElementsAsync()).Select(e => e.Name));
        Assert.Equal("D", Assert.Single(await a.GetDiagramsAsync()).Name);
        Assert.Equal(["C1", "C2", "D"], a.Select(x => x.Name).Order());

        var c1 = await repo.GetElementAsync(m.C1.Guid);
        Assert.Equal(("C1", "st1", "notes1"), (c1!.Name, c1.Stereotype, c1.Notes));
        Assert.Equal(m.C1.Guid, (await repo.GetElementAsync(m.C1.Id))!.Guid);
        Assert.Equal("Package", (await repo.GetPackageAsync(m.A.Guid))!.Type);
        Assert.Equal("A", (await repo.GetPackageAsync(m.A.Id))!.Name);
        Assert.Equal("D", (await repo.GetDiagramAsync(m.Diagram.Guid))!.Name);
    }

    [Fact]
    public async Task R2_creates_updates_and_deletes_packages_elements_and_diagrams()
    {
        using var m = await ModelAsync();
        m.A.Name = "A2";
        m.A.Stereotype = "folder";
        m.C1.Name = "C1x";
        m.Diagram.Name = "D2";
        Assert.Null(await m.A.UpdateAsync());
        Assert.Null(await m.C1.UpdateAsync());
        Assert.Null(await m.Diagram.UpdateAsync());
        var inner = await m.C1.InsertElementAsync("Inner", "Class");
        await m.C1.InsertDiagramAsync("ED", "Logical");

        var repo = m.Fresh();
        var a = await repo.GetPackageAsync(m.A.Guid);
        Assert.Equal(("A2", "folder"), (a!.Name, a.Stereotype));
        var c1 = (await repo.GetElementAsync(m.C1.Id))!;
        Assert.Equal("C1x", c1.Name);
        Assert.Equal("Inner", Assert.Single(await c1.GetElementsAsync()).Name);
        Assert.Equal("ED", Assert.Single(await c1.GetDiagramsAsync()).Name);
        Assert.Equal("D2", (await repo.GetDiagramAsync(m.Diagram.Id))!.Name);

        Assert.Null(await c1.DeleteAsync());
        Assert.Null(await m.Fresh().GetElementAsync(inner.Guid));
        Assert.Null(await a.DeleteAsync());
        repo = m.Fresh();
        Assert.Null(await repo.GetPackageAsync(m.A.Guid));
        Assert.Null(await repo.GetElementAsync(m.C2.Guid));
        Assert.Null(await repo.GetDiagramAsync(m.Diagram.Guid));
        Assert.Equal(["B"], (await Assert.Single(await repo.GetModelsAsync()).GetPackagesAsync()).Select(p => p.Name));
    }

    [Fact]
    public async Task R3_attributes_and_operations_with_their_leaves()
    {
        using var m = await ModelAsync();
        var x = await m.C1.InsertAttributeAsync("x", "int", defaultValue: "1");
        var y = await m.C1.InsertAttributeAsync("y", "string");
        await x.InsertTagAsync("length", "4");
        await x.InsertAttributeConstraintAsync("x > 0", ConstraintType.Invariant);
        var op = await m.C1.InsertOperationAsync("Run", "bool");
        var p = await op.InsertParameterAsync("arg", "int");
        await p.InsertTagAsync("unit", "ms");
        await op.InsertTagAsync("kind", "cmd");
        await op.InsertPreAsync("ready", ConstraintType.PreCondition);
        await op.InsertPostAsync("done", ConstraintType.PostCondition);

        var c1 = (await m.Fresh().GetElementAsync(m.C1.Id))!;
        var atts = (await c1.GetAttributesAsync()).ToList();
        Assert.Equal(["x", "y"], atts.Select(a => a.Name));
        Assert.Equal(("int", "1"), (atts[0].Type, atts[0].Default));
        Assert.Equal("4", (await atts[0].GetTagByName("length")).Value);
        Assert.Equal("x > 0", Assert.Single(await atts[0].GetConstraintsAsync()).Name);
        var run = Assert.Single(await c1.GetOperationsAsync());
        var arg = Assert.Single(await run.GetParametersAsync());
        Assert.Equal(("arg", "int"), (arg.Name, arg.Type));
        Assert.Equal("ms", (await arg.GetTagByName("unit")).Value);
        Assert.Equal("cmd", (await run.GetTagByName("kind")).Value);
        Assert.Equal("ready", Assert.Single(await run.GetPreConditionsAsync()).Name);
        Assert.Equal("done", Assert.Single(await run.GetPostConditionsAsync()).Name);

        atts[1].Type = "long";
        Assert.Null(await atts[1].UpdateAsync());
        await atts[0].UpdateTagAsync("length", "8");
        Assert.Equal("long", (await m.Fresh().GetAttributeAsync(y.Guid))!.Type);
        Assert.Equal("8", (await (await m.Fresh().GetAttributeAsync(x.Id))!.GetTagByName("length")).Value);

        Assert.Null(await atts[0].DeleteAsync());
        Assert.Null(await run.DeleteAsync());
        c1 = (await m.Fresh().GetElementAsync(m.C1.Id))!;
        Assert.Equal(["y"], (await c1.GetAttributesAsync()).Select(a => a.Name));
        Assert.Empty(await c1.GetOperationsAsync());
        Assert.Equal("0", m.Repo.SQLQuery("select count(*) as n from t_attributetag").Split("<n>")[1][..1]);
    }

    [Fact]
    public async Task R4_element_and_package_leaves()
    {
        using var m = await ModelAsync();
        var c = m.C1;
        await c.InsertTagAsync("owner", "ann");
        await c.InsertTagAsync("tier", "2");
        await c.InsertConstraintAsync("unique");
        await c.InsertIssueAsync("slow", "bob");
        await c.InsertFeature("faster");
        await c.InsertRequirementAsync("R-1", "must");
        await c.InsertScenarioAsync("happy");
        await c.InsertFileAsync("http://x", FileType.WebAddress);
        await c.InsertEffortAsync("design", time: 3);
        await c.InsertMetricAsync("loc", weight: 2);
        await c.InsertRiskAsync("late", weight: 1);
        await c.InsertResourceAsync("eve", "dev");
        await c.InsertTestAsync("t1");
        Assert.Null(await m.Repo.CreateAsync(new EntArchElementCustomProperty { Parent = c, Name = "color", Type = "String", Value = "red" }));
        Assert.Null(await m.Repo.CreateAsync(new EntArchElementCustomProperty { Parent = c, Name = "size", Type = "Integer", Value = "3" }));
        await m.A.InsertTagAsync("ptag", "p");
        await m.A.InsertRiskAsync("prisk");

        var r = (await m.Fresh().GetElementAsync(c.Id))!;
        Assert.Equal(["ann", "2"], (await r.GetTaggedValuesAsync()).Select(t => t.Value));
        Assert.Equal("unique", Assert.Single(await r.GetConstraintsAsync()).Name);
        Assert.Equal(["faster", "slow"], (await r.GetIssuesAsync()).Select(i => i.Name).Order());
        Assert.Equal("R-1", Assert.Single(await r.GetRequirementsAsync()).Name);
        Assert.Equal("happy", Assert.Single(await r.GetScenariosAsync()).Name);
        Assert.Equal("http://x", Assert.Single(await r.GetFilesAsync()).Name);
        Assert.Equal(3, Assert.Single(await r.GetEffortsAsync()).Time);
        Assert.Equal(2, Assert.Single(await r.GetMetricsAsync()).Weight);
        Assert.Equal("late", Assert.Single(await r.GetRisksAsync()).Name);
        Assert.Equal("dev", Assert.Single(await r.GetResourcesAsync()).Role);
        Assert.Equal("t1", Assert.Single(await r.GetTestsAsync()).Name);
        Assert.Equal(["color=red", "size=3"], (await r.GetCustomPropertiesAsync()).Select(p => $"{p.Name}={p.Value}"));
        var a = (await m.Fresh().GetPackageAsync(m.A.Id))!;
        Assert.Equal("p", (await a.GetTaggedValuesAsync()).Single().Value);
        Assert.Equal("prisk", (await a.GetRisksAsync()).Single().Name);

        await r.UpdateTagAsync("tier", "3");
        var risk = (await r.GetRisksAsync()).Single();
        risk.Notes = "soon";
        Assert.Null(await risk.UpdateAsync());
        var color = (await r.GetCustomPropertiesAsync()).First();
        color.Value = "blue";
        Assert.Null(await color.UpdateAsync());
        r = (await m.Fresh().GetElementAsync(c.Id))!;
        Assert.Equal("3", (await r.GetTagByName("tier")).Value);
        Assert.Equal("soon", (await r.GetRisksAsync()).Single().Notes);
        Assert.Equal("blue", (await r.GetCustomPropertiesAsync()).First().Value);

        foreach (var leaf in new EntArchWhatever[] { (await r.GetTaggedValuesAsync()).First(), (await r.GetIssuesAsync()).First(),
                     (await r.GetRequirementsAsync()).Single(), (await r.GetTestsAsync()).Single(), (await r.GetResourcesAsync()).Single() })
            Assert.Null(await leaf.DeleteAsync());
        r = (await m.Fresh().GetElementAsync(c.Id))!;
        Assert.Single(await r.GetTaggedValuesAsync());
        Assert.Single(await r.GetIssuesAsync());
        Assert.Empty(await r.GetRequirementsAsync());
        Assert.Empty(await r.GetTestsAsync());
        Assert.Empty(await r.GetResourcesAsync());
    }
}
