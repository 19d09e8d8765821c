/*
 * Exercises the EF repository from end to end. ModelAsync builds the shared starting tree, each
 * test changes it through the entities' own insert, update and delete methods, and Model.Fresh
 * reads the results back. The tests cover reads by id and guid; writes to packages, elements,
 * diagrams, their leaf records and connectors; diagram objects and links; moves and copies; export
 * to text, YAML and C#; skeleton queries; raw SQL; null results for missing rows; cascade deletion
 * from the root; and stored ordering. Raw SQL comes back as XML-like text, so counts are read from
 * the <n> element.
 */
using System.Drawing;
using System.Globalization;
using System.Text;
using Calvovia.EntArch.Repository.CSharp;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Extensions;
using Calvovia.EntArch.Repository.Extensions.Element;
using Calvovia.EntArch.Repository.Extensions.Repository;
using Calvovia.EntArch.Repository.Factories;
using Calvovia.EntArch.Repository.Interfaces.Own;
using Calvovia.EntArch.Repository.Repository.EF.Core;
using Calvovia.EntArch.Repository.Tree;

namespace Backend.Tests.Repository;

/// <summary>
/// The EF repository on PostgreSQL, each test in a database of its own; reads go through a second
/// repository on a new context, so they come from the database and not from tracked rows.
/// </summary>
public class EFRepositoryTests
{
    /// <summary>
    /// Holds the database together with the original entities. One using statement disposes the
    /// database, while Repo and the entities stay reachable for further writes.
    /// </summary>
    private sealed record Model(PgDatabase Db, EntArchRepoEF Repo, EntArchPackage Root, EntArchPackage A, EntArchPackage B,
        EntArchElement C1, EntArchElement C2, EntArchDiagram Diagram) : IDisposable
    {
        /// <summary>
        /// Each call makes a separate repository on a new context; tests call it again after each
        /// round of writes, so a read cannot reuse an earlier context's state.
        /// </summary>
        public EntArchRepoEF Fresh() => new(Db.NewContext());
        public void Dispose() => Db.Dispose();
    }

    // Model > A (C1, C2, diagram "D") and B.
    private static async Task<Model> ModelAsync()
    {
        var db = new PgDatabase(nameof(EFRepositoryTests));
        var repo = new EntArchRepoEF(db.NewContext());
        var root = new EntArchPackage(repo, null) { Name = "Model", Type = "Package" };
        // The root package has a null parent and is written with CreateAsync; here and throughout,
        // a null result from CreateAsync, UpdateAsync or DeleteAsync is treated as success.
        Assert.Null(await repo.CreateAsync(root));
        var a = await root.InsertPackageAsync("A");
        var b = await root.InsertPackageAsync("B");
        // C1 carries a stereotype and notes so the reads can check those columns; C2 is left
        // plain.
        var c1 = await a.InsertElementAsync("C1", "Class", "st1", "notes1");
        var c2 = await a.InsertElementAsync("C2", "Class");
        var diagram = await a.InsertDiagramAsync("D", "Logical");
        return new Model(db, repo, root, a, b, c1, c2, diagram);
    }

    [Fact]
    public async Task Reads_the_tree_by_id_guid_and_enumeration()
    {
        using var m = await ModelAsync();
        var repo = m.Fresh();

        var model = Assert.Single(await repo.GetModelsAsync());
        // Packages come back in insert order, A then B.
        Assert.Equal(["A", "B"], (await model.GetPackagesAsync()).Select(p => p.Name));
        var a = (await model.GetPackagesAsync()).First();
        Assert.Equal(["C1", "C2"], (await a.GetElementsAsync()).Select(e => e.Name));
        Assert.Equal("D", Assert.Single(await a.GetDiagramsAsync()).Name);
        // Enumerating a package yields its elements and its diagrams together; sorting keeps the
        // check independent of enumeration order.
        Assert.Equal(["C1", "C2", "D"], a.Select(x => x.Name).Order());

        var c1 = await repo.GetElementAsync(m.C1.Guid);
        Assert.Equal(("C1", "st1", "notes1"), (c1!.Name, c1.Stereotype, c1.Notes));
        // A lookup by numeric id and a lookup by guid must reach the same row.
        Assert.Equal(m.C1.Guid, (await repo.GetElementAsync(m.C1.Id))!.Guid);
        Assert.Equal("Package", (await repo.GetPackageAsync(m.A.Guid))!.Type);
        Assert.Equal("A", (await repo.GetPackageAsync(m.A.Id))!.Name);
        Assert.Equal("D", (await repo.GetDiagramAsync(m.Diagram.Guid))!.Name);
    }

    [Fact]
    public async Task Creates_updates_and_deletes_packages_elements_and_diagrams()
    {
        using var m = await ModelAsync();
        m.A.Name = "A2";
        m.A.Stereotype = "folder";
        m.C1.Name = "C1x";
        m.C1.Stereotype = "st2";
        m.Diagram.Name = "D2";
        Assert.Null(await m.A.UpdateAsync());
        Assert.Null(await m.C1.UpdateAsync());
        Assert.Null(await m.Diagram.UpdateAsync());
        // An element can hold elements and diagrams of its own, which the reads below check.
        var inner = await m.C1.InsertElementAsync("Inner", "Class");
        await m.C1.InsertDiagramAsync("ED", "Logical");

        var repo = m.Fresh();
        var a = await repo.GetPackageAsync(m.A.Guid);
        Assert.Equal(("A2", "folder"), (a!.Name, a.Stereotype));
        // The package also has an element row of its own; the rename reaches that row, and the
        // row's PackageId is the parent package (Root), not A itself.
        var aRow = await a.GetAssociatedElementAsync();
        Assert.Equal(("A2", m.Root.Id), (aRow.Name, aRow.PackageId));
        var c1 = (await repo.GetElementAsync(m.C1.Id))!;
        Assert.Equal(("C1x", "st2"), (c1.Name, c1.Stereotype));
        Assert.Equal("Inner", Assert.Single(await c1.GetElementsAsync()).Name);
        Assert.Equal("ED", Assert.Single(await c1.GetDiagramsAsync()).Name);
        Assert.Equal("D2", (await repo.GetDiagramAsync(m.Diagram.Id))!.Name);

        // Deleting C1 also deletes the element nested inside it.
        Assert.Null(await c1.DeleteAsync());
        Assert.Null(await m.Fresh().GetElementAsync(inner.Guid));
        // Deleting A also removes its remaining element C2 and its diagram, which leaves only B
        // under the model.
        Assert.Null(await a.DeleteAsync());
        repo = m.Fresh();
        Assert.Null(await repo.GetPackageAsync(m.A.Guid));
        Assert.Null(await repo.GetElementAsync(m.C2.Guid));
        Assert.Null(await repo.GetDiagramAsync(m.Diagram.Guid));
        Assert.Equal(["B"], (await Assert.Single(await repo.GetModelsAsync()).GetPackagesAsync()).Select(p => p.Name));
    }

    [Fact]
    public async Task Attributes_and_operations_with_their_leaves()
    {
        using var m = await ModelAsync();
        // Named arguments set only the fields that are needed; x gets no scope, and below it reads
        // back as Private, so Private is the default visibility.
        var x = await m.C1.InsertAttributeAsync("x", "int", defaultValue: "1");
        var y = await m.C1.InsertAttributeAsync("y", "string", alias: "why", scope: Visibility.Protected);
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
        Assert.Equal(("int", "1", Visibility.Private), (atts[0].Type, atts[0].Default, atts[0].Visibility));
        Assert.Equal((Visibility.Protected, "why"), (atts[1].Visibility, atts[1].Alias));
        Assert.Equal("4", (await atts[0].GetTagByName("length")).Value);
        Assert.Equal("x > 0", Assert.Single(await atts[0].GetConstraintsAsync()).Name);
        var run = Assert.Single(await c1.GetOperationsAsync());
        var arg = Assert.Single(await run.GetParametersAsync());
        Assert.Equal(("arg", "int"), (arg.Name, arg.Type));
        Assert.Equal("ms", (await arg.GetTagByName("unit")).Value);
        // When the name is already taken, InsertTagIfNotExistsAsync returns the existing tag and
        // leaves its value "cmd"; it inserts only for a new name.
        Assert.Equal("cmd", (await run.InsertTagIfNotExistsAsync("kind", "other")).Value);
        Assert.Equal("new", (await run.InsertTagIfNotExistsAsync("added", "new")).Value);
        Assert.Equal("ready", Assert.Single(await run.GetPreConditionsAsync()).Name);
        Assert.Equal("done", Assert.Single(await run.GetPostConditionsAsync()).Name);

        atts[1].Type = "long";
        atts[1].Visibility = Visibility.Package;
        atts[1].IsStatic = true;
        atts[1].UpperBound = "*";
        Assert.Null(await atts[1].UpdateAsync());
        // UpdateTagAsync changes a tag's value by name; the fresh read below confirms it was
        // stored.
        await atts[0].UpdateTagAsync("length", "8");
        var y2 = (await m.Fresh().GetAttributeAsync(y.Guid))!;
        Assert.Equal(("long", Visibility.Package, true, "*", "why"), (y2.Type, y2.Visibility, y2.IsStatic, y2.UpperBound, y2.Alias));
        Assert.Equal("8", (await (await m.Fresh().GetAttributeAsync(x.Id))!.GetTagByName("length")).Value);
        arg.Name = "arg2";
        var ready = Assert.Single(await run.GetPreConditionsAsync());
        ready.Name = "set";
        Assert.Null(await arg.UpdateAsync());
        Assert.Null(await ready.UpdateAsync());
        var run2 = (await m.Fresh().GetOperationAsync(run.Id))!;
        Assert.Equal(("arg2", "set"), (Assert.Single(await run2.GetParametersAsync()).Name, Assert.Single(await run2.GetPreConditionsAsync()).Name));

        Assert.Null(await atts[0].DeleteAsync());
        Assert.Null(await run.DeleteAsync());
        c1 = (await m.Fresh().GetElementAsync(m.C1.Id))!;
        Assert.Equal(["y"], (await c1.GetAttributesAsync()).Select(a => a.Name));
        Assert.Empty(await c1.GetOperationsAsync());
        // Deleting x must delete its tag too. The SQL result is text, so the count is cut out
        // after the first <n> and only its first character is compared, which is enough for a
        // count of 0.
        Assert.Equal("0", m.Repo.SQLQuery("select count(*) as n from t_attributetag").Split("<n>")[1][..1]);
    }

    [Fact]
    public async Task Element_and_package_leaves()
    {
        using var m = await ModelAsync();
        var c = m.C1;
        await c.InsertTagAsync("owner", "ann");
        await c.InsertTagAsync("tier", "2");
        await c.InsertConstraintAsync("unique");
        await c.InsertIssueAsync("slow", "bob");
        // InsertFeature writes a row that GetIssuesAsync returns next to the issue, so the read
        // below sees two issues.
        await c.InsertFeature("faster");
        await c.InsertRequirementAsync("R-1", "must");
        await c.InsertScenarioAsync("happy");
        await c.InsertFileAsync("http://x", FileType.WebAddress);
        await c.InsertEffortAsync("design", time: 3);
        await c.InsertMetricAsync("loc", weight: 2);
        await c.InsertRiskAsync("late", weight: 1);
        await c.InsertResourceAsync("eve", "dev");
        await c.InsertTestAsync("t1");
        // Custom properties are created by setting Parent and passing the entity to the
        // repository's CreateAsync.
        Assert.Null(await m.Repo.CreateAsync(new EntArchElementCustomProperty { Parent = c, Name = "color", Type = "String", Value = "red" }));
        Assert.Null(await m.Repo.CreateAsync(new EntArchElementCustomProperty { Parent = c, Name = "size", Type = "Integer", Value = "3" }));
        // A package takes tags and risks as well; these go on A, and the Single checks on C1 below
        // show they do not appear there.
        await m.A.InsertTagAsync("ptag", "p");
        await m.A.InsertRiskAsync("prisk");

        var r = (await m.Fresh().GetElementAsync(c.Id))!;
        // Tags come back in insert order.
        Assert.Equal(["ann", "2"], (await r.GetTaggedValuesAsync()).Select(t => t.Value));
        Assert.Equal("unique", Assert.Single(await r.GetConstraintsAsync()).Name);
        // Issues are sorted before comparing, so their stored order is not part of the check.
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
        var issue = (await r.GetIssuesAsync()).Single(i => i.Name == "slow");
        (issue.Status, issue.Resolver) = ("Complete", "carl");
        Assert.Null(await issue.UpdateAsync());
        var test = (await r.GetTestsAsync()).Single();
        test.RunBy = "dan";
        Assert.Null(await test.UpdateAsync());
        // Every leaf kind goes through the same rename and UpdateAsync via the shared
        // EntArchTreeEntity type, and the fresh read then checks that each one was stored.
        foreach (var leaf in new EntArchTreeEntity[] { risk, issue, test, (await r.GetScenariosAsync()).Single(), (await r.GetFilesAsync()).Single(),
                     (await r.GetEffortsAsync()).Single(), (await r.GetMetricsAsync()).Single(), (await r.GetConstraintsAsync()).Single(), (await r.GetResourcesAsync()).Single() })
        {
            leaf.Name += "2";
            Assert.Null(await leaf.UpdateAsync());
        }
        var color = (await r.GetCustomPropertiesAsync()).First();
        color.Value = "blue";
        Assert.Null(await color.UpdateAsync());
        r = (await m.Fresh().GetElementAsync(c.Id))!;
        Assert.Equal("3", (await r.GetTagByName("tier")).Value);
        Assert.Equal(("late2", "soon"), ((await r.GetRisksAsync()).Single().Name, (await r.GetRisksAsync()).Single().Notes));
        // Each expected name is the original with "2" appended, one for each leaf in the loop
        // above.
        Assert.Equal(["t12", "happy2", "http://x2", "design2", "loc2", "unique2", "eve2"], [(await r.GetTestsAsync()).Single().Name!, (await r.GetScenariosAsync()).Single().Name!,
            (await r.GetFilesAsync()).Single().Name!, (await r.GetEffortsAsync()).Single().Name!, (await r.GetMetricsAsync()).Single().Name!, (await r.GetConstraintsAsync()).Single().Name!, (await r.GetResourcesAsync()).Single().Name!]);
        // The issue is found by its new name, which also shows that the renamed row kept the
        // Status and Resolver set before the rename.
        var slow = (await r.GetIssuesAsync()).Single(i => i.Name == "slow2");
        Assert.Equal(("Complete", "carl", "dan"), (slow.Status, slow.Resolver, (await r.GetTestsAsync()).Single().RunBy));
        Assert.Equal("blue", (await r.GetCustomPropertiesAsync()).First().Value);

        // EntArchWhatever is the common type that lets one loop delete five leaf kinds; only the
        // first tag and the first issue go, so one of each remains.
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

    [Fact]
    public async Task Connectors_with_leaves_and_queries()
    {
        using var m = await ModelAsync();
        var c3 = await m.A.InsertElementAsync("C3", "Class");
        var obj = new EntArchElement { Name = "o", Type = "Object", ClassifierGuid = m.C2.Guid };
        // The Object element points at C2 through ClassifierGuid, and GetNameWithClassifier later
        // shows it as "o :C2".
        Assert.Null(await m.A.InsertAsync(obj));
        // Three connectors touch C1: serving from C1 to C2, a dependency from C2 back to C1, and a
        // generalization from C3 to C1. C1's count of 3 below therefore counts both directions.
        var serving = await m.C1.ConnectElementAsync(m.C2, "Association", "ArchiMate_Serving", "serves");
        await m.C2.ConnectElementAsync(m.C1, "Dependency", "ArchiMate_Access");
        await c3.ConnectElementAsync(m.C1, "Generalization");
        await serving.InsertTagAsync("rate", "1");
        await serving.InsertConstraintAsync("always");
        var message = new EntArchConnector { Type = "Sequence", StartPointY = 80, EndPointX = 5, SequenceNo = 1, ClientRole = "r" };
        // The sequence message sets its own points, number and role, and is joined from the object
        // to C3 through ConnectAsync.
        Assert.Null(await message.ConnectAsync(obj, c3));

        var repo = m.Fresh();
        var c1 = (await repo.GetElementAsync(m.C1.Id))!;
        var c2 = (await repo.GetElementAsync(m.C2.Id))!;
        Assert.Equal(3, (await c1.GetConnectorsAsync()).Count());
        var conn = (await repo.GetConnectorAsync(serving.Guid))!;
        Assert.Equal(("serves", "C1", "C2"), (conn.Name, conn.StartElement.Name, conn.EndElement.Name));
        Assert.Equal("1", (await conn.GetTagByName("rate")).Value);
        Assert.Equal("always", Assert.Single(await conn.GetConstraintsAsync()).Name);
        // C2's start elements hold C1 from the serving link into C2, and C1's end elements hold C2
        // from the same link.
        Assert.Equal(["C1"], (await c2.GetStartElementsAsync()).Select(e => e.Name));
        Assert.Equal(["C2"], (await c1.GetEndElementsAsync()).Select(e => e.Name));
        // The generalization from C3 to C1 makes C1 a base class of C3 and C3 a leaf class of C1.
        Assert.Equal(["C1"], (await (await repo.GetElementAsync(c3.Id))!.GetBaseClassesAsync()).Select(e => e.Name));
        Assert.Equal(["C3"], (await c1.GetLeafClassesAsync()).Select(e => e.Name));
        // From C2's side, the serving link from C1 and the access dependency to C1 place C1 in
        // both Supported and Output.
        var decorated = await c2.GetDecoratedElementsAsync();
        Assert.Equal(["C1"], decorated.Supported.Select(e => e.Name));
        Assert.Equal(["C1"], decorated.Output.Select(e => e.Name));
        Assert.Equal("o :C2", await (await repo.GetElementAsync(obj.Id))!.GetNameWithClassifier());
        var msg = (await repo.GetConnectorAsync(message.Id))!;
        Assert.Equal((80, 5, 1, "r"), (msg.StartPointY, msg.EndPointX, msg.SequenceNo, msg.ClientRole));

        conn.Name = "serves2";
        conn.StartPointY = 120;
        conn.Subtype = "Strong";
        Assert.Null(await conn.UpdateAsync());
        await conn.UpdateTagAsync("rate", "2");
        repo = m.Fresh();
        var fresh = (await repo.GetConnectorAsync(serving.Id))!;
        Assert.Equal(("serves2", "2", 120, "Strong"), (fresh.Name, (await fresh.GetTagByName("rate")).Value, fresh.StartPointY, fresh.Subtype));
        // A leaf can also be deleted through the repository's DeleteAsync instead of its own.
        Assert.Null(await repo.DeleteAsync((await fresh.GetConstraintsAsync()).Single()));
        Assert.Null(await fresh.DeleteAsync());
        Assert.Null(await m.Fresh().GetConnectorAsync(serving.Id));
        // Deleting the connector leaves no tag rows behind in t_connectortag.
        Assert.Equal("0", m.Repo.SQLQuery("select count(*) as n from t_connectortag").Split("<n>")[1][..1]);
    }

    [Fact]
    public async Task Diagram_objects_and_links()
    {
        using var m = await ModelAsync();
        await m.Diagram.AddObjectAsync(m.C1, 1, new Rectangle(10, 20, 100, 50), "BCol=1;");
        var o2 = await m.Diagram.AddObjectAsync(m.C2, 2, new Rectangle(200, 20, 100, 50), "");
        var conn = await m.C1.ConnectElementAsync(m.C2, "Association");
        // Only this connector gets a stored link; the three strings are kept as Geometry, Style
        // and Path, in that order.
        await m.Diagram.AddLinkAsync(conn, false, "EDGE=2;", "Mode=3;", "150:-40;");
        // The back connector gets no AddLinkAsync call, so the diagram has no stored link for it.
        var back = await m.C2.ConnectElementAsync(m.C1, "Dependency");
        Assert.Equal(2, (await m.Diagram.GetDiagramObjectsAsync()).Count());

        var repo = m.Fresh();
        var diagram = (await repo.GetDiagramAsync(m.Diagram.Id))!;
        var objects = (await diagram.GetDiagramObjectsAsync()).OrderBy(o => o.Sequence).ToList();
        // Each stored object has Left = x, Top = -y, Right = x + width and Bottom = -(y + height):
        // Rectangle(10, 20, 100, 50) becomes 10, -20, 110, -70, so the y axis is stored negated.
        Assert.Equal([(10, -20, 110, -70, "BCol=1;"), (200, -20, 300, -70, "")], objects.Select(o => (o.Left, o.Top, o.Right, o.Bottom, o.Style)));
        Assert.Equal(2, objects.Select(o => o.InstanceGuid).Distinct().Count());
        Assert.Equal(o2.InstanceGuid, objects[1].InstanceGuid);
        var pairs = (await diagram.GetDiagramLinksAsync()).OrderBy(p => p.Connector.Id).ToList();
        // The connector list pairs each connector between the diagram's objects with its stored
        // link, and the link is null for the back connector.
        Assert.Equal([(conn.Id, true), (back.Id, false)], pairs.Select(p => (p.Connector.Id, p.DiagramLink != null)));
        var (connector, link) = pairs[0];
        Assert.Equal((conn.Id, "EDGE=2;", "150:-40;"), (connector.Id, link.Geometry, link.Path));
        Assert.Equal(10, (await repo.TryGetDiagramObjectOnDiagramAsync(m.C1, diagram))!.Left);
        // An element that has no object on the given diagram yields null rather than throwing.
        Assert.Null(await repo.TryGetDiagramObjectOnDiagramAsync(m.C1, await m.B.InsertDiagramAsync("E", "Logical")));
        Assert.Equal(diagram.Id, Assert.Single(await (await repo.GetElementAsync(m.C2.Id))!.GetDiagramObjects()).DiagramID);
        var wrapped = (await repo.GetWrappedEntArchDiagramLinks(diagram)).OrderBy(l => l.ConnectorID).ToList();
        // Wrapped links take their source and target instance guids from the diagram objects; the
        // back connector runs from C2's object to C1's.
        Assert.Equal(("Mode=3;", objects[1].InstanceGuid, objects[0].InstanceGuid), (wrapped[0].Style, wrapped[1].SourceInstanceUID, wrapped[1].TargetInstanceUID));
        Assert.Equal(diagram.Id, Assert.Single(await connector.GetDiagramLinksAsync()).DiagramID);

        objects[0].Left = 30;
        link.Geometry = "EDGE=4;";
        Assert.Null(await objects[0].UpdateAsync());
        Assert.Null(await link.UpdateAsync());
        diagram = (await m.Fresh().GetDiagramAsync(m.Diagram.Id))!;
        Assert.Equal("EDGE=4;", (await diagram.GetDiagramLinksAsync()).Single(p => p.DiagramLink != null).DiagramLink.Geometry);
        // With C2's object gone, its connectors leave the diagram's links, the stored link too.
        Assert.Null(await objects[1].DeleteAsync());
        diagram = (await m.Fresh().GetDiagramAsync(m.Diagram.Id))!;
        Assert.Equal(30, Assert.Single(await diagram.GetDiagramObjectsAsync()).Left);
        Assert.Empty(await diagram.GetDiagramLinksAsync());

        Assert.Null(await diagram.DeleteAsync());
        // Deleting the diagram removes all of its object and link rows; both counts are summed
        // into one n.
        Assert.Contains("<n>0</n>", m.Repo.SQLQuery("select (select count(*) from t_diagramobjects) + (select count(*) from t_diagramlinks) as n"));
    }

    [Fact]
    public async Task Moves_and_copies_packages_and_elements()
    {
        using var m = await ModelAsync();
        await m.C2.InsertAttributeAsync("x");
        await (await m.C2.InsertOperationAsync("Run")).InsertParameterAsync("arg", "int");
        await m.C2.InsertTagAsync("owner", "ann");
        await m.C2.InsertElementAsync("Inner", "Class");
        var clone = (EntArchElement)m.C2.Clone();
        // Clone copies the element but resets Id, Guid and Repository, so the clone is not tied to
        // any stored row.
        Assert.Equal((0, null, null), (clone.Id, clone.Guid, clone.Repository));
        var deep = await (await m.C1.InsertElementAsync("Part", "Class")).InsertElementAsync("Deep", "Class");
        var partDiagram = await m.C1.InsertDiagramAsync("PD", "Logical");

        // Moving C1 carries along its nested Part, Deep and diagram PD, and the fresh read finds
        // Deep and PD under B.
        Assert.Null(await m.C1.MoveIntoAsync(m.B));
        // A copy returns an error text and the new entity; a null text means success.
        var (text, copy) = await m.Repo.CopyIntoAsync(m.C2, m.B);
        Assert.Null(text);
        var c = await m.B.InsertPackageAsync("C");
        // C is created under B and moved into A before A is copied, so the copy of A must include
        // it.
        Assert.Null(await m.Repo.MoveIntoAsync(c, m.A));
        var (packageText, packageCopy) = await m.Repo.CopyIntoAsync(m.A, m.B);
        Assert.Null(packageText);
        Assert.Null((await m.Repo.CopyIntoAsync(m.B, m.B)).Item1);

        var repo = m.Fresh();
        var b = (await repo.GetPackageAsync(m.B.Id))!;
        Assert.Equal(["C1", "C2"], (await b.GetElementsAsync()).Select(e => e.Name));
        Assert.Equal(["A", "B"], (await b.GetPackagesAsync()).Select(p => p.Name));
        // The copy of B holds the A copy made just before it and no further B, so copying a
        // package into itself does not recurse into the new copy.
        Assert.Equal(["A"], (await (await b.GetPackagesAsync()).Last().GetPackagesAsync()).Select(p => p.Name));
        // Deep sits two levels below C1, yet it and C1's diagram both report B as their package
        // after the move.
        Assert.Equal(["B", "B"], new[] { (await repo.GetElementAsync(deep.Id))!.Package.Name!, (await repo.GetDiagramAsync(partDiagram.Id))!.Package.Name! });
        var c2 = (await repo.GetElementAsync(copy.Guid))!;
        // The copy gets a new guid and brings along attributes, operations with their parameters,
        // tags and nested elements.
        Assert.NotEqual(m.C2.Guid, c2.Guid);
        Assert.Equal("x", Assert.Single(await c2.GetAttributesAsync()).Name);
        Assert.Equal("arg", Assert.Single(await Assert.Single(await c2.GetOperationsAsync()).GetParametersAsync()).Name);
        Assert.Equal("ann", (await c2.GetTagByName("owner")).Value);
        Assert.Equal("Inner", Assert.Single(await c2.GetElementsAsync()).Name);
        var a2 = (await repo.GetPackageAsync(packageCopy.Guid))!;
        // The package copy includes C, moved in before the copy, and only C2, because C1 had
        // already moved to B.
        Assert.Equal(["C"], (await a2.GetPackagesAsync()).Select(p => p.Name));
        Assert.Equal(["C2"], (await a2.GetElementsAsync()).Select(e => e.Name));
    }

    [Fact]
    public async Task Tree_tools_skeleton_and_sql()
    {
        using var m = await ModelAsync();
        await m.C1.InsertAttributeAsync("x");
        await m.C1.InsertOperationAsync("Run");
        var repo = m.Fresh();

        // A dotted path names a branch from the model root down.
        var a = repo.PathToBranchEntity("Model.A");
        Assert.Equal(m.A.Guid, a.Guid);
        var c1 = (await repo.GetElementAsync(m.C1.Id))!;
        // Path gives the owner's dotted path with a trailing dot, without the element's own name.
        Assert.Equal("Model.A.", c1.Path());
        var model = Assert.Single(await repo.GetModelsAsync());
        var sb = new StringBuilder();
        model.ToStructureStringAsync(sb);
        // Each line is cut at " (" so only the indent, kind and name are compared; each level adds
        // two spaces of indent.
        Assert.Equal(["- Package: Model", "  - Package: A", "    - Element: C1", "      - Attribute: x", "      - Operation: Run", "    - Element: C2", "    - Diagram: D", "  - Package: B"],
            sb.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(" (")[0]));
        Assert.Contains(m.C2.Guid, model.ToStructureYaml());
        Assert.Contains("name: C1", c1.ToYaml());
        var code = a.ToStructureCSharp();
        Assert.Contains("Name = @\"C1\"", code);
        Assert.Contains("InsertAsync(", c1.ToCSharp() + code);
        // Diagram variables are named from the diagram's name and id.
        Assert.Contains($"var Name_D_ID_{m.Diagram.Id} = new EntArchDiagram()", code);
        // Each `new T()` the code writes has a constructor that takes no arguments (else CS1729).
        Assert.All(System.Text.RegularExpressions.Regex.Matches(code, @"new (\w+)\(\)").Select(n => n.Groups[1].Value), t => Assert.Contains(
            typeof(EntArchDiagram).Assembly.GetTypes().Where(x => x.Name == t).SelectMany(x => x.GetConstructors()), c => c.GetParameters().All(p => p.IsOptional)));
        // Names become identifiers, and numbers are C# literals in any culture (Swedish writes U+2212 for minus).
        Assert.StartsWith("var Name_Order__v2__ID_0 = new", new EntArchElement { Name = "Order (v2)" }.ToCSharp());
        // The culture is restored right after the call, before the assertion can fail, so a failed
        // check does not leave sv-SE as the culture.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("sv-SE");
        var objectCode = new EntArchDiagramObject(m.Diagram, m.C1) { Top = -20 }.ToCSharp();
        CultureInfo.CurrentCulture = culture;
        Assert.Contains("Top = -20,", objectCode);

        // There are three packages (Model, A, B) and five element rows: C1, C2 and the element
        // rows of the three packages, the same rows deleted in the missing-rows test.
        Assert.Equal(3, (await repo.SkeletonPackagesAsync()).Count);
        Assert.Equal(5, (await repo.SkeletonElementsAsync()).Count);
        Assert.Single(await repo.SkeletonDiagramsAsync());
        Assert.Single(await repo.SkeletonAttributesAsync());
        Assert.Single(await repo.SkeletonOperationsAsync());
        // SQLQuery wraps rows as EADATA/Dataset_0/Data/Row with one element per column alias; this
        // is the layout the <n> checks in the other tests rely on.
        Assert.Equal("<EADATA><Dataset_0><Data><Row><name>C1</name><id>" + m.C1.Id + "</id></Row><Row><name>C2</name><id>" + m.C2.Id + "</id></Row></Data></Dataset_0></EADATA>",
            repo.SQLQuery("select name, object_id as id from t_object where object_type = 'Class' order by name"));
    }

    [Fact]
    public async Task Missing_ids_and_guids_give_null_and_a_package_needs_no_element_row()
    {
        using var m = await ModelAsync();
        var repo = m.Fresh();
        const string missing = "{00000000-0000-0000-0000-000000000000}";
        // Lookups that find nothing return null rather than throwing, by id as well as by guid.
        Assert.Null(await repo.TryGetElementAsync(missing));
        Assert.Null(await repo.TryGetAssociatedElementAsync(999));
        Assert.Null(await repo.GetPackageAsync(missing));
        Assert.Null(await repo.GetDiagramAsync(999));
        Assert.Null(await repo.GetConnectorAsync(missing));
        Assert.Null(await repo.GetAttributeAsync(missing));
        Assert.Null(await repo.GetOperationAsync(999));

        // With every package's element row deleted, a package stays readable: Name comes from the
        // package row, Type reads as empty, and updates still work.
        repo.SQLQuery("delete from t_object where object_type = 'Package'");
        var b = (await repo.GetPackageAsync(m.B.Guid))!;
        Assert.Equal(("B", ""), (b.Name, b.Type));
        b.Name = "B2";
        Assert.Null(await b.UpdateAsync());
        Assert.Equal("B2", (await m.Fresh().GetPackageAsync(m.B.Id))!.Name);
    }

    [Fact]
    public async Task Deleting_the_model_removes_every_row_it_owns()
    {
        using var m = await ModelAsync();
        var att = await m.C1.InsertAttributeAsync("x");
        await att.InsertTagAsync("t", "1");
        await att.InsertAttributeConstraintAsync("c", ConstraintType.Invariant);
        var op = await m.C1.InsertOperationAsync("Run");
        await (await op.InsertParameterAsync("p", "int")).InsertTagAsync("t", "1");
        await op.InsertTagAsync("t", "1");
        await op.InsertPreAsync("pre", ConstraintType.PreCondition);
        await op.InsertPostAsync("post", ConstraintType.PostCondition);
        await m.C1.InsertTagAsync("t", "1");
        await m.C1.InsertIssueAsync("i", "me");
        await m.C1.InsertRequirementAsync("r");
        await m.C1.InsertConstraintAsync("c");
        await m.C1.InsertScenarioAsync("s");
        await m.C1.InsertFileAsync("f", FileType.LocalFile);
        await m.C1.InsertEffortAsync("e");
        await m.C1.InsertMetricAsync("m");
        await m.C1.InsertRiskAsync("r");
        await m.C1.InsertResourceAsync("r", "dev");
        await m.C1.InsertTestAsync("t");
        Assert.Null(await m.Repo.CreateAsync(new EntArchElementCustomProperty { Parent = m.C1, Name = "p", Type = "String", Value = "v" }));
        await m.A.InsertTagAsync("t", "1");
        var conn = await m.C1.ConnectElementAsync(m.C2, "Association");
        await conn.InsertTagAsync("t", "1");
        await conn.InsertConstraintAsync("c");
        await m.Diagram.AddObjectAsync(m.C1, 1, new Rectangle(0, 0, 10, 10), "");
        await m.Diagram.AddLinkAsync(conn, false, "", "", "");
        await m.C2.InsertDiagramAsync("ED", "Logical");
        await m.B.InsertElementAsync("E", "Class");

        // These are the tables the model's content reaches. Their counts are summed into one
        // column n, which must drop from non-zero to zero when the root package is deleted.
        string[] tables = ["t_package", "t_object", "t_diagram", "t_diagramobjects", "t_diagramlinks", "t_connector", "t_connectortag",
            "t_connectorconstraint", "t_attribute", "t_attributetag", "t_attributeconstraints", "t_operation", "t_operationparams",
            "t_operationtag", "t_operationpres", "t_operationposts", "t_taggedvalue", "t_objectproperties", "t_objectproblems",
            "t_objectrequires", "t_objectconstraint", "t_objectscenarios", "t_objectfiles", "t_objecteffort", "t_objectmetrics",
            "t_objectrisks", "t_objectresource", "t_objecttests", "t_xref"];
        var count = "select " + string.Join(" + ", tables.Select(t => $"(select count(*) from {t})")) + " as n";
        Assert.DoesNotContain("<n>0</n>", m.Repo.SQLQuery(count));
        Assert.Null(await (await m.Fresh().GetPackageAsync(m.Root.Id))!.DeleteAsync());
        Assert.Contains("<n>0</n>", m.Repo.SQLQuery(count));
    }

    [Fact]
    public async Task Positions_keep_the_insert_order()
    {
        using var m = await ModelAsync();
        // Without stored positions the names' numbers would decide: x1, x2, x3.
        EntArchOperation? first = null;
        foreach (var name in new[] { "x3", "x1", "x2" })
        {
            await m.C1.InsertAttributeAsync(name);
            var op = await m.C1.InsertOperationAsync(name + "()");
            // first ??= op keeps the first operation, so all three parameters go onto x3().
            await (first ??= op).InsertParameterAsync(name, "int");
        }
        var c1 = (await m.Fresh().GetElementAsync(m.C1.Id))!;
        Assert.Equal(["x3", "x1", "x2"], (await c1.GetAttributesAsync()).Select(a => a.Name));
        Assert.Equal(["x3()", "x1()", "x2()"], (await c1.GetOperationsAsync()).Select(o => o.Name));
        Assert.Equal(["x3", "x1", "x2"], (await (await c1.GetOperationsAsync()).First().GetParametersAsync()).Select(p => p.Name));
    }
}
