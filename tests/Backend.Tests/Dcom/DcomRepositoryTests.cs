/*
 * Exercises EntArchRepoDcom from end to end. Each test constructs the repository, takes its single
 * model and builds packages, elements, attributes, operations, connectors and diagrams through the
 * entity Insert and Connect extensions. It then reads them back, either by a fresh walk down from
 * GetModelsAsync or by repository lookups by id and guid. Every write call's result is asserted
 * null before the test relies on the change. The first two tests also cover update, move, copy and
 * cascading delete. The third attaches tags through parents owned by another repository, and the
 * last reads, through SQLQuery, rows that the EF repository wrote to a PostgreSQL database.
 */
using System.Drawing;
using System.Xml.Linq;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Extensions;
using Calvovia.EntArch.Repository.Extensions.Repository;
using Calvovia.EntArch.Repository.Factories;
using Calvovia.EntArch.Repository.Repository.Dcom;
using Calvovia.EntArch.Repository.Repository.EF.Core;
using Calvovia.EntArch.Repository.Repository.Empty;

namespace Backend.Tests.Dcom;

/// <summary>
/// EntArchRepoDcom keeps the host in a static field, so every test that constructs it lives in this
/// one class (xunit runs its methods one after another).
/// </summary>
public class DcomRepositoryTests
{
    [Fact]
    public async Task Host_repository_creates_reads_updates_moves_and_deletes_a_model()
    {
        // Single() fails the test unless the newly constructed repository exposes exactly one
        // model, and everything below hangs under that model.
        var repo = new EntArchRepoDcom("", "", "");
        var model = (await repo.GetModelsAsync()).Single();
        var sales = await model.InsertPackageAsync("Sales");
        var archive = await model.InsertPackageAsync("Archive");
        var customer = await sales.InsertElementAsync("Customer", "Class");
        var order = await sales.InsertElementAsync("Order", "Class");
        var name = await customer.InsertAttributeAsync("name", "string");
        // Each Insert helper is called on the entity that the previous call returned, so tags,
        // constraints and parameters hang under the attribute, operation or parameter that made
        // them; the read-back section looks for each one under that same parent.
        await name.InsertTagAsync("length", "40");
        await name.InsertAttributeConstraintAsync("notEmpty", ConstraintType.Invariant);
        var rename = await customer.InsertOperationAsync("rename");
        var newName = await rename.InsertParameterAsync("newName", "string");
        await newName.InsertTagAsync("trim", "yes");
        await rename.InsertPreAsync("isOpen", ConstraintType.PreCondition);
        await rename.InsertPostAsync("isRenamed", ConstraintType.PostCondition);
        await customer.InsertTagAsync("owner", "crm");
        // Only the risk weight is read back: 2 here and 5 after the update further down. The
        // effort time is never checked.
        await customer.InsertRiskAsync("churn", weight: 2);
        await customer.InsertTestAsync("creates");
        await customer.InsertEffortAsync("model", time: 3);
        await customer.InsertIssueAsync("slow", "ann");
        await customer.InsertRequirementAsync("unique");
        await customer.InsertConstraintAsync("hasName");
        await customer.InsertScenarioAsync("signs up");
        await customer.InsertFileAsync("spec.pdf", FileType.LocalFile);
        await customer.InsertMetricAsync("size");
        await customer.InsertResourceAsync("bob", "analyst");
        // The custom property has no Insert helper here, so it goes through repo.CreateAsync with
        // Parent set to customer; it comes back as "tier", the last name in the combined list
        // below.
        Assert.Null(await repo.CreateAsync(new EntArchElementCustomProperty { Name = "tier", Value = "gold", Parent = customer }));
        // places runs from customer to order, which fixes the StartId and EndId compared after the
        // read-back.
        var places = await customer.ConnectElementAsync(order, "Association", name: "places");
        await places.InsertConstraintAsync("atLeastOne");
        var diagram = await sales.InsertDiagramAsync("Overview", "Logical");
        // Both rectangles are 100 wide and 60 high and sit at the same top; the rendered connector
        // line is checked against their positions later.
        await diagram.AddObjectAsync(customer, 1, new Rectangle(10, 10, 100, 60), "");
        await diagram.AddObjectAsync(order, 2, new Rectangle(200, 10, 100, 60), "");
        // Linking places once both ends are on the diagram gives the one diagram link whose colour
        // and width are changed and checked later.
        await diagram.AddLinkAsync(places, false, "", "", "");
        // An object of class Order, off the diagram, with a connector onto it.
        var copy7 = new EntArchElement { Name = "Copy 7", Type = "Object", ClassifierGuid = order.Guid };
        // copy7 goes into model itself rather than into a package, so repo.GetElementsAsync(model)
        // later returns it alone while Customer and Order stay in Sales.
        Assert.Null(await model.InsertAsync(copy7));
        await copy7.ConnectElementAsync(order, "Dependency");

        // Read back from a fresh walk down the tree.
        var readSales = (await (await repo.GetModelsAsync()).Single().GetPackagesAsync()).Single(x => x.Name == "Sales");
        var readCustomer = (await readSales.GetElementsAsync()).Single(x => x.Name == "Customer");
        var readName = (await readCustomer.GetAttributesAsync()).Single();
        Assert.Equal("40", (await readName.GetTaggedValuesAsync()).Single(x => x.Name == "length").Value);
        // Constraints on an attribute, like the pre- and postconditions on an operation below, are
        // read through repository calls rather than through entity extensions.
        Assert.Equal("notEmpty", (await repo.GetConstraintsAsync(readName)).Single().Name);
        var readRename = (await readCustomer.GetOperationsAsync()).Single();
        var readNewName = (await readRename.GetParametersAsync()).Single();
        Assert.Equal(("newName", "trim"), (readNewName.Name, (await readNewName.GetTaggedValuesAsync()).Single().Name));
        Assert.Equal("isOpen", (await repo.GetPreConditionsAsync(readRename)).Single().Name);
        Assert.Equal("isRenamed", (await repo.GetPostConditionsAsync(readRename)).Single().Name);
        Assert.Equal("crm", (await readCustomer.GetTaggedValuesAsync()).Single().Value);
        Assert.Equal(2, (await readCustomer.GetRisksAsync()).Single().Weight);
        Assert.Equal("creates", (await readCustomer.GetTestsAsync()).Single().Name);
        // The nine names are concatenated in the order the getters are listed, so one missing or
        // extra item anywhere shifts the rest and fails the comparison.
        Assert.Equal(["model", "slow", "unique", "hasName", "signs up", "spec.pdf", "size", "bob", "tier"], new[]
        {
            (await readCustomer.GetEffortsAsync()).Select(x => x.Name), (await readCustomer.GetIssuesAsync()).Select(x => x.Name),
            (await readCustomer.GetRequirementsAsync()).Select(x => x.Name), (await readCustomer.GetConstraintsAsync()).Select(x => x.Name),
            (await readCustomer.GetScenariosAsync()).Select(x => x.Name), (await readCustomer.GetFilesAsync()).Select(x => x.Name),
            (await readCustomer.GetMetricsAsync()).Select(x => x.Name), (await readCustomer.GetResourcesAsync()).Select(x => x.Name),
            (await readCustomer.GetCustomPropertiesAsync()).Select(x => x.Name)
        }.SelectMany(x => x));
        var readPlaces = (await readCustomer.GetConnectorsAsync()).Single();
        // Comparing the created ids with the read StartId and EndId shows that the connector's
        // direction survives the round trip.
        Assert.Equal((customer.Id, order.Id, "Association"), (readPlaces.StartId, readPlaces.EndId, readPlaces.MetaType));
        Assert.Equal("atLeastOne", (await readPlaces.GetConstraintsAsync()).Single().Name);
        // Enumerating the package itself yields its two elements and then its diagram.
        Assert.Equal(["Customer", "Order", "Overview"], readSales.Select(x => x.Name));
        var readDiagram = (await readSales.GetDiagramsAsync()).Single();
        Assert.Null(repo.LayoutDiagram(readDiagram));
        repo.RefreshOpenDiagrams();
        // The objects come back in the order they were added, customer before order.
        Assert.Equal([customer.Id, order.Id], (await readDiagram.GetDiagramObjectsAsync()).Select(x => x.ElementID));
        Assert.Equal(places.Id, (await readDiagram.GetDiagramLinksAsync()).Single().Connector.Id);
        Assert.Single(await repo.GetWrappedEntArchDiagramLinks(readDiagram));
        // The classifier name follows the element name after a colon; the classifier is found
        // through ClassifierGuid, which was set to order.Guid.
        Assert.Equal("Copy 7 :Order", await (await repo.GetElementAsync(copy7.Id)).GetNameWithClassifier());
        Assert.Equal("Package", readSales.Type);
        Assert.Equal(["Copy 7"], (await repo.GetElementsAsync(model)).Select(x => x.Name));
        await readSales.InsertIssueAsync("late", "ann");
        await readSales.InsertTagAsync("team", "north");
        // The issue and tag were inserted on the package but are read from its associated element,
        // which is where both land.
        var salesElement = await readSales.GetAssociatedElementAsync();
        Assert.Equal(("late", "north"), ((await salesElement.GetIssuesAsync()).Single().Name, (await salesElement.GetTaggedValuesAsync()).Single().Value));

        // The link keeps its id and takes the new line; the diagram renders with the class's members.
        var link = (await readDiagram.GetDiagramLinksAsync()).Single().DiagramLink;
        (link.LineColor, link.LineWidth) = (255, 3);
        Assert.Null(await link.UpdateAsync());
        // Each pair from GetDiagramLinksAsync holds the stored link as Item2; its id is unchanged
        // and its colour and width are the new values.
        Assert.Equal((link.Id, 255, 3), (await repo.GetDiagramLinksAsync(readDiagram)).Select(x => (x.Item2.Id, x.Item2.LineColor, x.Item2.LineWidth)).Single());
        (readDiagram.ShowPublic, readDiagram.ShowPrivate) = (true, true);
        // ShowPublic and ShowPrivate are set just before rendering so that member rows are drawn.
        // The operation shows only its parameter type and a void return, since none was given.
        var drawer = new SvgDrawer();
        new DiagramCanvas(readDiagram, drawer, new Theme()).Render();
        var svg = drawer.GetImage();
        Assert.Contains(">name: string</text>", svg);
        Assert.Contains(">rename(string): void</text>", svg);
        // From the middle of Customer to the middle of Order, shifted by the drawing's margin.
        Assert.Contains("d=\"M 85 70 L 275 70\"", svg);
        // An element's diagram objects and a connector's diagram links both lead back to the one
        // diagram.
        Assert.Equal(readDiagram.Id, (await repo.GetDiagramObjectsAsync(readCustomer)).Single().DiagramID);
        Assert.Equal(readDiagram.Id, (await repo.GetDiagramLinksAsync(readPlaces)).Single().DiagramID);
        Assert.Equal(customer.Guid, (await repo.GetElementAsync(customer.Id)).Guid);
        Assert.Equal(places.Guid, (await repo.GetConnectorAsync(places.Id)).Guid);
        // Four is three packages (the model, Sales and Archive) plus the single attribute, name.
        Assert.Equal(4, (await repo.SkeletonPackagesAsync()).Count + (await repo.SkeletonAttributesAsync()).Count);

        // Update, then read again by guid.
        readCustomer.Notes = "buys things";
        // readCustomer is a read-back copy; the update is confirmed through a lookup by the
        // originally created customer's guid.
        Assert.Null(await readCustomer.UpdateAsync());
        var risk = (await readCustomer.GetRisksAsync()).Single();
        risk.Weight = 5;
        Assert.Null(await risk.UpdateAsync());
        Assert.Equal("buys things", (await repo.GetElementAsync(customer.Guid)).Notes);
        Assert.Equal(5, (await readCustomer.GetRisksAsync()).Single().Weight);

        // Move and copy.
        Assert.Null(await readCustomer.MoveIntoAsync(archive));
        Assert.Equal(["Customer"], (await archive.GetElementsAsync()).Select(x => x.Name));
        // The package move takes Archive, with Customer inside, under Sales, which shows as
        // Archive's new ParentId.
        Assert.Null(await repo.MoveIntoAsync(archive, readSales));
        Assert.Equal(readSales.Id, (await repo.GetPackageAsync(archive.Id)).ParentId);
        // Copying Customer back into Sales gives a second element that brings its attribute and
        // its operation's parameter along.
        var (message, copy) = await repo.CopyIntoAsync(readCustomer, readSales);
        Assert.Null(message);
        Assert.Equal(["name"], (await copy.GetAttributesAsync()).Select(x => x.Name));
        Assert.Equal(["newName"], (await (await copy.GetOperationsAsync()).Single().GetParametersAsync()).Select(x => x.Name));
        // Copying the Archive package into the model brings its Customer along as well.
        var (packageMessage, archiveCopy) = await repo.CopyIntoAsync(archive, model);
        Assert.Null(packageMessage);
        Assert.Equal(["Customer"], (await archiveCopy.GetElementsAsync()).Select(x => x.Name));

        // Delete leaves and a connector.
        Assert.Null(await risk.DeleteAsync());
        Assert.Null(await (await readCustomer.GetTestsAsync()).Single().DeleteAsync());
        Assert.Null(await (await readName.GetTaggedValuesAsync()).Single().DeleteAsync());
        Assert.Null(await readPlaces.DeleteAsync());
        Assert.Empty(await readCustomer.GetRisksAsync());
        Assert.Empty(await readCustomer.GetTestsAsync());
        Assert.Empty(await readName.GetTaggedValuesAsync());
        Assert.Empty(await repo.GetDiagramLinksAsync(readPlaces));
        Assert.Single(await readCustomer.GetEffortsAsync());
    }

    [Fact]
    public async Task Missing_ids_give_errors_or_null_and_deleting_a_parent_removes_what_it_owns()
    {
        // This test reuses the construction pattern above but keeps only enough objects to check
        // lookups and the cascades of two deletes.
        var repo = new EntArchRepoDcom("", "", "");
        var model = (await repo.GetModelsAsync()).Single();
        var sales = await model.InsertPackageAsync("Sales");
        var customer = await sales.InsertElementAsync("Customer", "Class");
        var order = await sales.InsertElementAsync("Order", "Class");
        var name = await order.InsertAttributeAsync("name");
        var places = await customer.ConnectElementAsync(order, "Association");
        var diagram = await sales.InsertDiagramAsync("Overview", "Logical");
        await diagram.AddObjectAsync(customer, 1, new Rectangle(0, 0, 10, 10), "");

        const string missing = "{00000000-0000-0000-0000-000000000000}";
        // Try lookups give null for an unknown guid or id, or for an element not shown on the
        // diagram, while the Get lookups below throw ArgumentException for the same kind of miss.
        Assert.Null(await repo.TryGetElementAsync(missing));
        Assert.Null(await repo.TryGetAssociatedElementAsync(999));
        // order was never placed on the diagram and customer was, so only customer gives an
        // object.
        Assert.Null(await repo.TryGetDiagramObjectOnDiagramAsync(order, diagram));
        Assert.NotNull(await repo.TryGetDiagramObjectOnDiagramAsync(customer, diagram));
        await Assert.ThrowsAsync<ArgumentException>(() => repo.GetElementAsync(999));
        await Assert.ThrowsAsync<ArgumentException>(() => repo.GetPackageAsync(missing));
        await Assert.ThrowsAsync<ArgumentException>(() => repo.GetConnectorAsync(999));

        // An element takes its connectors (at either end) and its diagram objects with it.
        Assert.Null(await customer.DeleteAsync());
        // order was the end of places, so an empty list here shows that deleting the start element
        // also removed the connector.
        Assert.Empty(await order.GetConnectorsAsync());
        Assert.Empty(await repo.GetDiagramObjectsAsync(diagram));
        // Once the connector is gone, even a lookup by its guid throws.
        await Assert.ThrowsAsync<ArgumentException>(() => repo.GetConnectorAsync(places.Guid));

        // A package takes its elements, their attributes and its diagrams.
        Assert.Null(await sales.DeleteAsync());
        // Order goes with its package, and the checks below show its attribute and the package's
        // diagram went too.
        Assert.Null(await repo.TryGetElementAsync(order.Guid));
        await Assert.ThrowsAsync<ArgumentException>(() => repo.GetAttributeAsync(name.Id));
        await Assert.ThrowsAsync<ArgumentException>(() => repo.GetDiagramAsync(diagram.Guid));
        // With Sales gone, the model is the only package left and no element remains anywhere.
        Assert.Equal([model.Id], (await repo.SkeletonPackagesAsync()).Select(x => x.Id));
        Assert.Empty(await repo.SkeletonElementsAsync());
    }

    [Fact]
    public async Task Tags_on_an_attribute_connector_or_operation_of_another_repository_land_on_it_by_id()
    {
        var repo = new EntArchRepoDcom("", "", "");
        var sales = await (await repo.GetModelsAsync()).Single().InsertPackageAsync("Sales");
        var customer = await sales.InsertElementAsync("Customer", "Class");
        var name = await customer.InsertAttributeAsync("name");
        // places is a connector from customer to itself, which is enough to give a connector id.
        var places = await customer.ConnectElementAsync(customer, "Association");
        var rename = await customer.InsertOperationAsync("rename");
        // other is a separate, empty repository. The parents built on it carry only the ids of the
        // real attribute, connector and operation, so the tags reach them in repo by id alone.
        var other = new EntArchRepoEmpty();

        Assert.Null(await repo.CreateAsync(new EntArchAttributeTaggedValue { Name = "length", Parent = new EntArchAttribute(other) { Id = name.Id } }));
        Assert.Null(await repo.CreateAsync(new EntArchConnectorTaggedValue { Name = "kind", Parent = new EntArchConnector(other) { Id = places.Id } }));
        Assert.Null(await repo.CreateAsync(new EntArchOperationTaggedValue { Name = "pure", Parent = new EntArchOperation(other) { Id = rename.Id } }));
        // The three tag names are concatenated in getter order, so each tag must sit on its own
        // parent.
        Assert.Equal(["length", "kind", "pure"], new[]
        {
            (await name.GetTaggedValuesAsync()).Select(x => x.Name), (await places.GetTaggedValuesAsync()).Select(x => x.Name),
            (await rename.GetTaggedValuesAsync()).Select(x => x.Name)
        }.SelectMany(x => x));
    }

    [Fact]
    public async Task SQLQuery_gives_the_rows_of_the_database_the_EF_repository_wrote()
    {
        // Each run gets its own database, dropped when db is disposed as the method ends.
        using var db = new PgDatabase(nameof(DcomRepositoryTests));
        var ef = new EntArchRepoEF(db.NewContext());
        // The root package has no parent to insert under, so it is written through CreateAsync
        // directly.
        var root = new EntArchPackage(ef, null) { Name = "Model", Type = "Package" };
        Assert.Null(await ef.CreateAsync(root));
        var sales = await root.InsertPackageAsync("Sales");
        await sales.InsertElementAsync("Order", "Class");
        await sales.InsertElementAsync("Customer", "Class");

        // The Dcom repository gets the same connection string, so SQLQuery sees the rows that EF
        // wrote.
        var repo = new EntArchRepoDcom(db.ConnectionString, "", "");
        // The XML result holds Row elements under Root/Dataset_0/Data, each with one child element
        // per selected column, in select order.
        var rows = XDocument.Parse(repo.SQLQuery("select name, object_type, package_id from t_object where object_type = 'Class' order by name"))
            .Root!.Element("Dataset_0")!.Element("Data")!.Elements("Row");
        // Customer sorts before Order by the query's order by, and both rows carry the id of
        // Sales.
        Assert.Equal([$"Customer|Class|{sales.Id}", $"Order|Class|{sales.Id}"], rows.Select(x => string.Join("|", x.Elements().Select(e => e.Value))));
    }
}
