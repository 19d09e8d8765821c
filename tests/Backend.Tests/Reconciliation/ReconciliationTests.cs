/*
 * Tests cloning and reconciliation on models stored in a PostgreSQL database of each test's own.
 * ModelAsync writes a fixed source package through the EF repository. Clone then copies its
 * children and connectors into a destination package in a fixed sequence of steps and returns the
 * recorded original and clone pairs. Most tests reopen the data through a fresh EntArchRepoEF
 * context and check the copies, the traceability links from each clone to its original, and the
 * compare trees and diagram comparisons that Comparator builds from them; one checks the XMI
 * export instead. One test compares in-memory packages with caller-supplied matchers and needs no
 * database.
 */
using System.Drawing;
using System.Xml.Linq;
using Calvovia.EntArch.Reconciliation;
using Calvovia.EntArch.Reconciliation.Clonners;
using Calvovia.EntArch.Reconciliation.Comparators;
using Calvovia.EntArch.Reconciliation.XMI;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Factories;
using Calvovia.EntArch.Repository.Repository.EF.Core;

namespace Backend.Tests.Reconciliation;

public class ReconciliationTests
{
    /// <summary>Src holds Sub (with S), A (attribute x with a tag and a constraint, operation run with a tag and parameter p with a tag, tag owner) and B, A→B, B→A (no diagram link), a diagram of both; Dst is empty.</summary>
    private static async Task<(EntArchPackage src, EntArchPackage dst)> ModelAsync(PgDatabase db)
    {
        var repo = new EntArchRepoEF(db.NewContext());
        var model = new EntArchPackage(repo, null) { Name = "Model", Type = "Package" };
        // The root package has no parent, so it is created through the repository rather than
        // through InsertPackageAsync.
        Assert.Null(await repo.CreateAsync(model));
        var src = await model.InsertPackageAsync("Src");
        await (await src.InsertPackageAsync("Sub")).InsertElementAsync("S", "Class");
        var a = await src.InsertElementAsync("A", "Class");
        var b = await src.InsertElementAsync("B", "Class");
        var x = await a.InsertAttributeAsync("x");
        await x.InsertTagAsync("unit", "cm");
        await x.InsertAttributeConstraintAsync("positive", ConstraintType.Invariant);
        var run = await a.InsertOperationAsync("run");
        await run.InsertTagAsync("async", "true");
        await (await run.InsertParameterAsync("p", "int")).InsertTagAsync("unit", "ms");
        await a.InsertTagAsync("owner", "me");
        var ab = await a.ConnectElementAsync(b, "Association");
        // This reverse Dependency has no diagram link, so the diagram's only link belongs to the
        // Association ab.
        await b.ConnectElementAsync(a, "Dependency");
        var d = await src.InsertDiagramAsync("D", "Logical");
        await d.AddObjectAsync(a, 1, new Rectangle(10, 10, 100, 50), "");
        await d.AddObjectAsync(b, 2, new Rectangle(200, 10, 100, 50), "");
        await d.AddLinkAsync(ab, false, "", "", "");
        // Dst is created last, empty, beside Src under the same root.
        return (src, await model.InsertPackageAsync("Dst"));
    }

    /// <summary>The caller's clone: Src's children into Dst, connectors, repointing, traceability.</summary>
    private static List<Siblink> Clone(EntArchPackage src, EntArchPackage dst, bool include = false)
    {
        // siblinks collects one original and clone pair per cloned entity through the Sibling
        // callback, which both clone steps receive.
        var siblinks = new List<Siblink>();
        void Sibling(EntArchWhatever o, EntArchWhatever c) => siblinks.Add(Siblink.FromPair(o, c));
        // CloneBranchChildren builds the copies; InsertBranchChildren then writes them under dst,
        // and with include set, Src itself is copied as a package, as the last clone test shows.
        var copy = src.CloneBranchChildren(EntityKind.All, 3, Sibling);
        src.CloneConnectors(Sibling);
        Assert.Equal("", copy.InsertBranchChildren(dst, include));
        // These four steps run after the insert and each takes the whole pair list; the
        // traceability that Comparator and SiblinksFromConnector read comes from this sequence.
        Cloner.InsertConnectors(siblinks);
        Cloner.CleanConnectorsInsert(siblinks);
        Cloner.CleanDiagramInsertClone(siblinks);
        Siblinks.SiblingToClonedConnector(siblinks);
        return siblinks;
    }

    [Fact]
    public async Task Clone_a_subtree_with_traceability()
    {
        using var db = new PgDatabase(nameof(ReconciliationTests));
        var (src, dst) = await ModelAsync(db);
        // The returned pairs are not needed here; every check reads the database again.
        Clone(src, dst);

        // A new context reads from the database, not from entities still held by the repository
        // that wrote them.
        var fresh = new EntArchRepoEF(db.NewContext());
        var target = await fresh.GetPackageAsync(dst.Guid);
        var elements = (await target!.GetElementsAsync()).ToList();
        // Order() sorts the names because the test does not rely on the order the repository
        // returns.
        Assert.Equal(["A", "B"], elements.Select(e => e.Name).Order());
        // Sub and its element S are cloned too, one level down.
        Assert.Equal("S", (await (await target.GetPackagesAsync()).Single().GetElementsAsync()).Single().Name);
        var a = elements.Single(e => e.Name == "A");
        var b = elements.Single(e => e.Name == "B");
        Assert.Equal("x", (await a.GetAttributesAsync()).Single().Name);
        Assert.Equal("cm", (await (await a.GetAttributesAsync()).Single().GetTaggedValuesAsync()).Single().Value);
        Assert.Equal("positive", (await (await a.GetAttributesAsync()).Single().GetConstraintsAsync()).Single().Name);
        Assert.Equal("true", (await (await a.GetOperationsAsync()).Single().GetTaggedValuesAsync()).Single().Value);
        Assert.Equal("ms", (await (await (await a.GetOperationsAsync()).Single().GetParametersAsync()).Single().GetTaggedValuesAsync()).Single().Value);
        Assert.Equal("me", (await a.GetTaggedValuesAsync()).Single().Value);
        var connectors = (await a.GetConnectorsAsync()).ToList();
        // The cloned Association runs from the clone of A to the clone of B, not to the originals.
        Assert.Contains(connectors, c => c.Type == "Association" && c.StartId == a.Id && c.EndId == b.Id);
        // Exactly one connector on the clone carries the Cloned stereotype.
        var cloned = connectors.Single(c => c.Stereotype == "Cloned");
        var orgA = (await src.GetElementsAsync()).Single(e => e.Name == "A");
        // That connector starts at the clone and ends at the original.
        Assert.Equal((a.Id, orgA.Id), (cloned.StartId, cloned.EndId));
        // Its notes begin with the kind, the original's guid and the clone's guid, split by
        // semicolons; GetElementSiblings yields the same triple.
        Assert.StartsWith($"elm;{orgA.Guid};{a.Guid}", cloned.Notes);
        Assert.Contains(("elm", orgA.Guid, a.Guid), Comparator.GetElementSiblings(a));
        var diagram = (await target.GetDiagramsAsync()).Single();
        // The cloned diagram's Version holds the original diagram's guid.
        Assert.Equal(src.GetDiagramsAsync().Result.Single().Guid, diagram.Version);
        Assert.Equal([a.Id, b.Id], (await diagram.GetDiagramObjectsAsync()).Select(o => o.ElementID).Order());
        // Only one link entry has DiagramLink set, and it points at the cloned Association.
        Assert.Equal(connectors.Single(c => c.Type == "Association").Id, (await diagram.GetDiagramLinksAsync()).Single(l => l.DiagramLink != null).DiagramLink.ConnectorID);
    }

    [Fact]
    public async Task Compare_clones_with_originals_into_a_tree()
    {
        using var db = new PgDatabase(nameof(ReconciliationTests));
        var (src, dst) = await ModelAsync(db);
        Clone(src, dst);
        var fresh = new EntArchRepoEF(db.NewContext());
        var clones = (await (await fresh.GetPackageAsync(dst.Guid))!.GetElementsAsync()).ToList();
        var a = clones.Single(e => e.Name == "A");
        // Clone A gets three changes (new notes, attribute x removed, an operation added), while B
        // stays untouched.
        a.Notes = "changed";
        await a.UpdateAsync();
        await (await a.GetAttributesAsync()).Single().DeleteAsync();
        await a.InsertOperationAsync("added");

        // Each clone is keyed to the pairs read back from its traceability connector.
        var tree = Comparator.BuildCompareTree(clones.ToDictionary(c => (EntArchBranchEntity)c, c => Siblinks.SiblinksFromConnector(c)));
        // There is one top-level node per direct element of Dst; S in Sub is not a key.
        Assert.Equal(2, tree.Count);
        var nodeA = tree.Single(n => n.Clone?.Name == "A");
        var nodeB = tree.Single(n => n.Clone?.Name == "B");
        Assert.Equal((ReconsNodeStatus.Diff, ReconsNodeStatus.Same), (nodeA.Status, nodeB.Status));
        Assert.Equal("A [Class]", nodeA.OriginalItemText);
        var notes = nodeA.Children.Single(n => n.Label == "Notes");
        Assert.Equal((ReconsNodeStatus.Diff, "Notes = changed"), (notes.Status, notes.ClonePropText));
        var attributes = nodeA.Children.Single(n => n.Label == "Attributes");
        // x now exists only on the original side, which gives Extra.
        Assert.Equal(ReconsNodeStatus.Extra, attributes.Children.Single().Status);
        var operations = nodeA.Children.Single(n => n.Label == "Operations").Children;
        // The unchanged run stays Same and the added operation is Insert; Order() sorts the enum
        // values.
        Assert.Equal([ReconsNodeStatus.Same, ReconsNodeStatus.Insert], operations.Select(n => n.Status).Order());
        Assert.Equal(ReconsNodeStatus.Same, nodeA.Children.Single(n => n.Label == "Tagged Values").Status);
        Assert.Contains("Notes [ Diff  / None] : A => A", tree.ToTree());
        // ToJson gives comma-separated objects, so brackets are added before parsing; the object
        // for A carries the same text as nodeA.ToString().
        var json = System.Text.Json.JsonDocument.Parse("[" + tree.ToJson() + "]").RootElement;
        Assert.Equal(nodeA.ToString(), json.EnumerateArray().Single(n => n.GetProperty("").GetString()!.EndsWith("A => A")).GetProperty("").GetString());
        // Only the fourteenth flag is false; with this filter the Attributes node is dropped while
        // node A stays.
        var hideAttributes = new TreeNodeFilter(true, true, true, true, true, true, true, true, true, true, true, true, true, false, true, true, true);
        Assert.Equal([false, true], new[] { attributes, nodeA }.Select(n => n.Filter(hideAttributes)));
    }

    [Fact]
    public async Task Compare_the_objects_of_two_diagrams()
    {
        using var db = new PgDatabase(nameof(ReconciliationTests));
        var (src, dst) = await ModelAsync(db);
        Clone(src, dst);
        // Two more clones, one of Src and one of Dst, still leave the comparison with exactly one
        // node per element, A and B.
        Clone(src, await ((EntArchPackage)src.Parent!).InsertPackageAsync("Again"));
        Clone(dst, await ((EntArchPackage)src.Parent!).InsertPackageAsync("Copy of copy"));
        var fresh = new EntArchRepoEF(db.NewContext());
        var orig = (await (await fresh.GetPackageAsync(src.Guid))!.GetDiagramsAsync()).Single();
        var clone = (await (await fresh.GetPackageAsync(dst.Guid))!.GetDiagramsAsync()).Single();
        var moved = (await clone.GetDiagramObjectsAsync()).Single(o => o.Element.Name == "B");
        // B is shifted 40 in the clone only, so B compares Diff and the untouched A compares Same.
        moved.Left += 40;
        await moved.UpdateAsync();

        var nodes = Comparator.CompareDiagram((await orig.GetDiagramObjectsAsync(true)).ToList(), (await clone.GetDiagramObjectsAsync(true)).ToList());
        Assert.Equal([("A", ReconsNodeStatus.Same), ("B", ReconsNodeStatus.Diff)],
            nodes.Select(n => (((EntArchDiagramObject)n.Original).Element.Name, n.Status)).Order());
    }

    [Fact]
    public async Task Export_a_package_to_xmi()
    {
        using var db = new PgDatabase(nameof(ReconciliationTests));
        var (src, _) = await ModelAsync(db);
        // Version is set in memory only, yet it appears in the export, so Export reads the object
        // as it stands.
        src.Version = "1.2";
        var xmi = XDocument.Parse(src.Export());
        Assert.Equal("Src", xmi.Root!.Attribute("name")!.Value);
        var tags = xmi.Root.Element("ModelElement.taggedValue")!.Elements().ToDictionary(t => t.Attribute("tag")!.Value, t => t.Attribute("value")?.Value);
        // The root carries 20 tagged values, with version among them.
        Assert.Equal(20, tags.Count);
        Assert.Equal("1.2", tags["version"]);
        // Only A and B sit directly under Src as classes; S is inside Sub.
        Assert.Equal(["A", "B"], xmi.Root.Element("Namespace.ownedElement")!.Elements("Class").Select(c => c.Attribute("name")!.Value).Order());
    }

    [Fact]
    public async Task A_cloned_package_itself_compares_same_with_its_original()
    {
        using var db = new PgDatabase(nameof(ReconciliationTests));
        var (src, dst) = await ModelAsync(db);
        // With include set, Src itself is copied into Dst, giving one package copy whose Version
        // holds Src's guid.
        Clone(src, dst, true);
        var copy = (await (await new EntArchRepoEF(db.NewContext()).GetPackageAsync(dst.Guid))!.GetPackagesAsync()).Single();
        Assert.Equal(src.Guid, copy.Version);
        var tree = Comparator.BuildCompareTree(new() { [copy] = Siblinks.SiblinksFromConnector(copy) });
        // The tree text is passed as the assertion message.
        Assert.True(tree.Single().IsSame, tree.ToTree());
        // Only the node-kind children are listed, in this order.
        Assert.Equal(["Packages", "Elements", "Diagrams"], tree.Single().Children.Where(n => n.Kind == ReconsNodeKind.Node).Select(n => n.Label));
        // Three changes to the copy: a new element C, a new diagram, and the original diagram
        // renamed to D2.
        await copy.InsertElementAsync("C", "Class");
        var diagram = (await copy.GetDiagramsAsync()).Single();
        await copy.InsertDiagramAsync("Shift plan", "Logical");
        diagram.Name = "D2";
        await diagram.UpdateAsync();
        tree = Comparator.BuildCompareTree(new() { [copy] = Siblinks.SiblinksFromConnector(copy) });
        var c = tree.Single().Children.Single(n => n.Label == "Elements").Children.Single(n => n.Clone?.Name == "C");
        // C has no original, so its node is Insert with Original null.
        Assert.Equal((ReconsNodeStatus.Insert, null), (c.Status, c.Original));
        var diagrams = tree.Single().Children.Single(n => n.Label == "Diagrams").Children;
        var d = diagrams.Single(n => n.Clone?.Name == "D2");
        // Only the Name child of the renamed diagram differs.
        Assert.Equal((ReconsNodeStatus.Diff, "Name"), (d.Status, d.Children.Single(n => n.Status == ReconsNodeStatus.Diff).Label));
        var added = diagrams.Single(n => n.Clone?.Name == "Shift plan");
        Assert.Equal((ReconsNodeStatus.Insert, null), (added.Status, added.Original));
        // With the original deleted, the whole copy compares as Insert.
        await src.DeleteAsync();
        Assert.Equal(ReconsNodeStatus.Insert, Comparator.BuildCompareTree(new() { [copy] = Siblinks.SiblinksFromConnector(copy) }).Single().Status);
    }

    [Fact]
    public async Task Diagram_objects_added_or_removed_in_the_clone_are_one_sided()
    {
        using var db = new PgDatabase(nameof(ReconciliationTests));
        var (src, dst) = await ModelAsync(db);
        Clone(src, dst);
        var fresh = new EntArchRepoEF(db.NewContext());
        var target = (await fresh.GetPackageAsync(dst.Guid))!;
        var clone = (await target.GetDiagramsAsync()).Single();
        // B's object is removed from the cloned diagram and a new element C is added to it.
        await (await clone.GetDiagramObjectsAsync()).Single(o => o.Element.Name == "B").DeleteAsync();
        await clone.AddObjectAsync(await target.InsertElementAsync("C", "Class"), 3, new Rectangle(0, 100, 50, 50), "");
        var orig = (await (await fresh.GetPackageAsync(src.Guid))!.GetDiagramsAsync()).Single();

        var nodes = Comparator.CompareDiagram((await orig.GetDiagramObjectsAsync()).ToList(), (await clone.GetDiagramObjectsAsync(true)).ToList());
        // One-sided nodes hold only one side, so the name is taken from whichever side is set: B
        // only in the original (Orig), C only in the clone (Insert).
        Assert.Equal([("A", ReconsNodeStatus.Same), ("B", ReconsNodeStatus.Orig), ("C", ReconsNodeStatus.Insert)],
            nodes.Select(n => (((EntArchDiagramObject)(n.Original ?? n.Clone)).Element.Name, n.Status)).Order());
        // The original diagram carries no traceability connector, so reading pairs from it throws.
        Assert.Throws<ArgumentException>(() => Siblinks.SiblinksFromConnector(orig));
    }

    [Fact]
    public void Caller_matchers_that_find_a_partner_elsewhere_give_Orig_and_Clone()
    {
        // In-memory packages with no repository behind them.
        EntArchPackage P(string name) => new() { Name = name, Type = "Package", Stereotype = "" };
        // ByName returns the first entity with the same name, or null.
        EntArchTreeEntity? ByName(EntArchTreeEntity x, IEnumerable<EntArchTreeEntity> all) => all.FirstOrDefault(y => y.Name == x.Name);
        var (kept, moved, elsewhere) = (P("kept"), P("moved"), P("moved"));
        var clones = new[] { (EntArchPackage)kept.Clone() };
        // moved has no partner among the clones, but the second matcher also finds elsewhere, a
        // package with the same name outside both lists; moved then comes out Orig, while kept
        // pairs with its clone as Same.
        var nodes = Comparator.CompareTree([kept, moved], clones, "Packages", ByName, (o, c) => ByName(o, c.Append(elsewhere)));
        Assert.Equal([ReconsNodeStatus.Same, ReconsNodeStatus.Orig], nodes.Single().Children.Select(n => n.Status));
        // With the lists swapped and the outside partner offered by the first matcher, moved comes
        // out Clone instead.
        nodes = Comparator.CompareTree(clones, [kept, moved], "Packages", (c, o) => ByName(c, o.Append(elsewhere)), ByName);
        Assert.Equal([ReconsNodeStatus.Same, ReconsNodeStatus.Clone], nodes.Single().Children.Select(n => n.Status));
        // Both status texts show "moved [Package]", one from moved and one from the outside
        // partner.
        Assert.Equal(("moved [Package]", "moved [Package]"), (nodes.Single().Children[1].OriginalStatusText, nodes.Single().Children[1].CloneStatusText));
    }

    [Fact]
    public async Task Cloning_again_skips_connectors_that_leave_the_cloned_set()
    {
        using var db = new PgDatabase(nameof(ReconciliationTests));
        var (src, dst) = await ModelAsync(db);
        Clone(src, dst);
        var again = await ((EntArchPackage)src.Parent!).InsertPackageAsync("Again");
        // Src's A now also has a traceability connector to its clone in Dst.
        Clone(src, again);
        var a = (await again.GetElementsAsync()).Single(e => e.Name == "A");
        // Three connectors mean the clone in Again got the Association, the reverse Dependency and
        // one more Dependency, and nothing for the connector from Src's A to Dst's clone, which
        // leaves the cloned set.
        Assert.Equal(["Association", "Dependency", "Dependency"], (await a.GetConnectorsAsync()).Select(c => c.Type).Order());
    }
}
