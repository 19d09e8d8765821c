// The README's example: builds a small model in a PostgreSQL database through the repository's
// factories, then prints its tree, draws its diagram to SVG, clones it, compares the clone with
// its original and exports the package to XMI.
using System.Drawing;
using System.Text;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Reconciliation;
using Calvovia.EntArch.Reconciliation.Clonners;
using Calvovia.EntArch.Reconciliation.Comparators;
using Calvovia.EntArch.Reconciliation.XMI;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Factories;
using Calvovia.EntArch.Repository.Repository.EF;
using Calvovia.EntArch.Repository.Repository.EF.Core;
using Calvovia.EntArch.Repository.Tree;
using Microsoft.EntityFrameworkCore;

var connectionString = args.FirstOrDefault()
    ?? Environment.GetEnvironmentVariable("ENTARCH_PG")
    ?? "Host=localhost;Username=postgres;Password=postgres;Database=entarch";
var options = new DbContextOptionsBuilder().UseNpgsql(connectionString).Options;
using (var context = new RepositoryDbContext(options)) context.Database.EnsureCreated();
var repo = new EntArchRepoEF(new RepositoryDbContext(options));

// A model with a package of two classes, a connector between them and a diagram showing both.
var model = new EntArchPackage(repo, null) { Name = "Example", Type = "Package" };
await repo.CreateAsync(model);
var shop = await model.InsertPackageAsync("Shop");
var customer = await shop.InsertElementAsync("Customer", "Class");
var order = await shop.InsertElementAsync("Order", "Class");
await customer.InsertAttributeAsync("name");
await order.InsertAttributeAsync("number");
await order.InsertOperationAsync("Submit");
var places = await customer.ConnectElementAsync(order, "Association");
var diagram = await shop.InsertDiagramAsync("Shop", "Logical");
await diagram.AddObjectAsync(customer, 1, new Rectangle(20, 20, 140, 80), "");
await diagram.AddObjectAsync(order, 2, new Rectangle(260, 20, 140, 80), "");
await diagram.AddLinkAsync(places, false, "", "", "");

var tree = new StringBuilder();
model.ToStructureStringAsync(tree);
Console.WriteLine(tree);

var drawer = new SvgDrawer();
new DiagramCanvas(diagram, drawer, new Theme()).Render();
File.WriteAllText("shop.svg", drawer.GetImage());

// Clone the package's content into "Shop copy" with traceability, change one clone, compare.
var copyTarget = await model.InsertPackageAsync("Shop copy");
var siblinks = new List<Siblink>();
var copy = shop.CloneBranchChildren(EntityKind.All, 3, (original, clone) => siblinks.Add(Siblink.FromPair(original, clone)));
shop.CloneConnectors((original, clone) => siblinks.Add(Siblink.FromPair(original, clone)));
copy.InsertBranchChildren(copyTarget, false);
Cloner.InsertConnectors(siblinks);
Cloner.CleanConnectorsInsert(siblinks);
Cloner.CleanDiagramInsertClone(siblinks);
Siblinks.SiblingToClonedConnector(siblinks);

var clones = (await copyTarget.GetElementsAsync()).ToList();
var clonedOrder = clones.Single(e => e.Name == "Order");
clonedOrder.Notes = "Changed in the copy";
await clonedOrder.UpdateAsync();
var compared = Comparator.BuildCompareTree(clones.ToDictionary(c => (EntArchBranchEntity)c, Siblinks.SiblinksFromConnector));
Console.WriteLine(compared.ToTree());

File.WriteAllText("shop.xmi", shop.Export());
Console.WriteLine("Wrote shop.svg and shop.xmi");
