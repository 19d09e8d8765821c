using System.Drawing;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Gdi;
using Calvovia.EntArch.Canvas.MDG;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Factories;
using Calvovia.EntArch.Repository.Repository.EF.Core;

namespace Backend.Tests.Canvas;

public sealed class CanvasTests : IDisposable
{
    private readonly PgDatabase db = new(nameof(CanvasTests));

    public void Dispose() => db.Dispose();

    /// <summary>
    /// Stores the elements (type, name, stereotype) on a new diagram, 150 apart in a row, connects
    /// them by (from, to, connector type), and reads the diagram back through a new repository.
    /// </summary>
    private async Task<EntArchDiagram> StoreAsync(string diagramType, (string Type, string Name, string Stereotype)[] elements,
        (int From, int To, string Type)[] links, Func<EntArchElement, Task>? fill = null)
    {
        var repo = new EntArchRepoEF(db.NewContext());
        var model = new EntArchPackage(repo, null) { Name = "Model", Type = "Package" };
        Assert.Null(await repo.CreateAsync(model));
        var package = await model.InsertPackageAsync("P");
        var diagram = await package.InsertDiagramAsync("D", diagramType);
        var stored = new List<EntArchElement>();
        foreach (var (type, name, stereotype) in elements)
        {
            var element = await package.InsertElementAsync(name, type, stereotype);
            if (fill != null) await fill(element);
            await diagram.AddObjectAsync(element, stored.Count, new Rectangle(10 + 150 * stored.Count, 10, 120, 80), "");
            stored.Add(element);
        }
        foreach (var (from, to, type) in links)
            await diagram.AddLinkAsync(await stored[from].ConnectElementAsync(stored[to], type), false, "", "", "");
        return await new EntArchRepoEF(db.NewContext()).GetDiagramAsync(diagram.Guid);
    }

    private static string Svg(EntArchDiagram diagram)
    {
        var drawer = new SvgDrawer();
        new DiagramCanvas(diagram, drawer, new Theme()).Render();
        return drawer.GetImage();
    }

    private static int LinkPaths(string svg) =>
        Regex.Matches(svg, $"stroke:{ColorTranslator.ToHtml(new Theme().ConnectorLines)};[^>]*>\\s*<path d=\"M").Count;

    [Fact]
    public async Task C1_diagram_objects_and_links_render_to_svg()
    {
        (string, string, string)[] elements =
        [
            ("Class", "Order", ""), ("Actor", "Clerk", ""), ("Package", "Sales", ""), ("Note", "Remember", ""),
            ("UseCase", "Checkout", ""), ("StateNode", "Start", ""), ("State", "Open", ""), ("Interface", "Payable", ""),
        ];
        var diagram = await StoreAsync("Logical", elements,
            [(1, 4, "UseCase"), (0, 7, "Realisation"), (5, 6, "StateFlow"), (0, 2, "Dependency")],
            async e =>
            {
                if (e.Name != "Order") return;
                await e.InsertAttributeAsync("number", "int");
                await e.InsertOperationAsync("Total", "decimal");
            });

        var canvas = new DiagramCanvas(diagram, new SvgDrawer(), new Theme());
        var svg = Svg(diagram);

        foreach (var (_, name, _) in elements) Assert.Contains($">{name}</text>", svg);
        Assert.Contains(">number: int</text>", svg);
        Assert.Contains(">Total(): decimal</text>", svg);
        Assert.Equal(4, LinkPaths(svg));
        Assert.Equal(elements.Length, canvas.Zones().Count);
        Assert.Equal(new Rectangle(10, 10, 150 * 7 + 120, 80), canvas.Contour);
        Assert.True(canvas.ContainsElement(canvas.Zones()[0].Element!));
    }

    [Fact]
    public async Task C2_interaction_diagram_renders_lifelines_and_messages()
    {
        var diagram = await StoreAsync("Sequence", [("Actor", "User", ""), ("Sequence", "Shop", ""), ("Sequence", "Bank", "")],
            [(0, 1, "Sequence"), (1, 2, "Sequence")]);
        diagram.MetaType = "Interaction";

        var svg = Svg(diagram);

        Assert.Contains(">User</text>", svg);
        Assert.Contains(">Shop</text>", svg);
        Assert.Contains(">Bank</text>", svg);
        Assert.Equal(2, LinkPaths(svg));
    }

    [Fact]
    public async Task C3_bpmn_shapes_render_twice_alike()
    {
        var diagram = await StoreAsync("BPMN",
            [("Decision", "Route", "Gateway"), ("Artifact", "Invoice", "DataObject"), ("Artifact", "Ledger", "DataStore"), ("Activity", "Pay", "")],
            [(0, 3, "ControlFlow")]);
        var drawer = new SvgDrawer();
        var canvas = new DiagramCanvas(diagram, drawer, new Theme());

        canvas.Render();
        var first = drawer.GetImage();
        drawer.Svg.Clear();
        canvas.Render();

        Assert.Equal(first, drawer.GetImage());
        Assert.Contains(">Route</text>", first);
        Assert.Contains(">Ledger</text>", first);
        // The data object's page: a closed path of five lines.
        Assert.Matches(@"d=""M -?\d+ -?\d+( L -?\d+ -?\d+){5} Z", first);
        // The activity's rounded outline.
        Assert.Contains("rx=\"5.00\"", first);
    }

    [Fact]
    public async Task C4_gdi_drawer_draws_outlines_on_a_bitmap()
    {
        var diagram = await StoreAsync("Logical", [("Class", "Order", ""), ("Class", "Line", "")], []);
        using var bitmap = new Bitmap(300, 100);
        using var graphics = Graphics.FromImage(bitmap);
        graphics.Clear(Color.White);

        new DiagramCanvas(diagram, new GdiDrawer(graphics), new Theme()).Render();

        Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(70, 10).ToArgb());
        Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(160, 50).ToArgb());
        Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(70, 50).ToArgb());
    }

    [Fact]
    public void C5_mdg_shape_scripts_are_extracted()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        using var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        using (var entry = archive.CreateEntry("str.dat").Open())
            entry.Write(Encoding.Unicode.GetBytes("shape main { ellipse(0,0,100,100); }"));
        var mdg = Path.Combine(dir, "mdg.xml");
        File.WriteAllText(mdg, $"""
            <MDG.Technology><UMLProfiles><UMLProfile><Content><Stereotypes>
            <Stereotype name="Gateway" metatype="Gateway"><Image type="EAShapeScript 1.0">{Convert.ToBase64String(zip.ToArray())}</Image></Stereotype>
            <Stereotype name="Plain" metatype="Plain"/>
            </Stereotypes></Content></UMLProfile></UMLProfiles></MDG.Technology>
            """);

        MdgHelpers.XmlToCs(mdg, Path.Combine(dir, "bpmn_"));

        Assert.Equal("shape main { ellipse(0,0,100,100); }", File.ReadAllText(Path.Combine(dir, "bpmn_Gateway.shape")));
        Assert.False(File.Exists(Path.Combine(dir, "bpmn_Plain.shape")));
        Directory.Delete(dir, true);
    }
}
