using System.Drawing;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Gdi;
using Calvovia.EntArch.Canvas.Helpers;
using Calvovia.EntArch.Canvas.MDG;
using Calvovia.EntArch.Canvas.Shape;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity._Extensions;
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
    /// Stores the elements on a new diagram (it shows all members), 150 apart in a row, connects
    /// them by (from, to, connector type), and reads the diagram back through a new repository.
    /// </summary>
    private async Task<EntArchDiagram> StoreAsync(string diagramType, EntArchElement[] elements, (int From, int To, string Type)[] links,
        string linkStyle = "", string linkPath = "")
    {
        var repo = new EntArchRepoEF(db.NewContext());
        var model = new EntArchPackage(repo, null) { Name = "Model", Type = "Package" };
        Assert.Null(await repo.CreateAsync(model));
        var package = await model.InsertPackageAsync("P");
        var diagram = await package.InsertDiagramAsync("D", diagramType);
        for (var i = 0; i < elements.Length; i++)
        {
            Assert.Null(await package.InsertAsync(elements[i]));
            await diagram.AddObjectAsync(elements[i], i, new Rectangle(10 + 150 * i, 10, 120, 80), "");
        }
        foreach (var (from, to, type) in links)
            await diagram.AddLinkAsync(await elements[from].ConnectElementAsync(elements[to], type), false, "", linkStyle, linkPath);
        return await new EntArchRepoEF(db.NewContext()).GetDiagramAsync(diagram.Guid);
    }

    private static EntArchElement E(string type, string name, string stereotype = "", int subtype = 0) =>
        new() { Type = type, Name = name, Stereotype = stereotype, Subtype = subtype };

    private static string Svg(EntArchDiagram diagram)
    {
        var drawer = new SvgDrawer();
        new DiagramCanvas(diagram, drawer, new Theme()).Render();
        return drawer.GetImage();
    }

    private static int LinkPaths(string svg) =>
        Regex.Matches(svg, $"stroke:{ColorTranslator.ToHtml(new Theme().ConnectorLines)};[^>]*>\\s*<path d=\"M").Count;

    [Fact]
    public async Task Diagram_objects_and_links_render_to_svg()
    {
        EntArchElement[] elements =
        [
            E("Class", "Order"), E("Actor", "Clerk"), E("Package", "Sales"), E("Note", "Remember"), E("UseCase", "Checkout"),
            E("StateNode", "Start", subtype: 100), E("State", "Open"), E("StateNode", "End", subtype: 101), E("Interface", "Payable"),
        ];
        var diagram = await StoreAsync("Logical", elements,
            [(1, 4, "UseCase"), (0, 8, "Realisation"), (5, 6, "StateFlow"), (6, 7, "StateFlow"), (0, 2, "Dependency")]);
        // Members are read when the class is drawn.
        await elements[0].InsertAttributeAsync("number", "int");
        await elements[0].InsertOperationAsync("Total", "decimal");
        await elements[0].InsertOperationAsync("Check", "bool", Visibility.Protected);
        // A connector the diagram stores no link for, and Payable shown a second time.
        await elements[4].ConnectElementAsync(elements[6], "Association");
        await diagram.AddObjectAsync(elements[8], 9, new Rectangle(10 + 150 * 8, 10, 120, 80), "");

        var canvas = new DiagramCanvas(diagram, new SvgDrawer(), new Theme());
        var svg = Svg(diagram);

        foreach (var name in new[] { "Order", "Clerk", "Sales", "Remember", "Checkout", "Open", "Payable" })
            Assert.Contains($">{name}</text>", svg);
        // State nodes are drawn as circles without their names.
        Assert.DoesNotContain(">Start</text>", svg);
        Assert.DoesNotContain(">End</text>", svg);
        Assert.Contains(">number: int</text>", svg);
        Assert.Contains(">Total(): decimal</text>", svg);
        Assert.Contains(">Check(): bool</text>", svg);
        Assert.Equal(6, LinkPaths(svg));
        // The connector without a link: straight from Checkout's centre to Open's (shift 25, 30).
        Assert.Contains("d=\"M 695 80 L 995 80\"", svg);
        Assert.Equal(elements.Length + 1, canvas.Zones().Count);
        Assert.Equal(new Rectangle(10, 10, 150 * 8 + 120, 80), canvas.Contour);
        Assert.True(canvas.ContainsElement(elements[8]));
    }

    [Fact]
    public async Task Custom_line_runs_from_border_to_border_through_its_bends()
    {
        var diagram = await StoreAsync("Logical", [E("Class", "A"), E("Class", "B")], [(0, 1, "Association")], "Mode=3;", "150:-150;");
        var canvas = new DiagramCanvas(diagram, new SvgDrawer(), new Theme());

        // The bend at (150, 150) widens the contour, and each end is clipped where the line to the
        // bend leaves its object's box (bottoms at y 90); the drawing is shifted by (25, 30).
        Assert.Equal(new Rectangle(10, 10, 270, 140), canvas.Contour);
        Assert.Contains("d=\"M 127 120 L 175 180 L 217 120\"", Svg(diagram));
    }

    [Fact]
    public async Task Info_view_option_draws_the_element_details_instead_of_its_shape()
    {
        var diagram = await StoreAsync("Logical", [E("Class", "Order"), E("Class", "Line")], []);
        var order = (await diagram.GetDiagramObjectsAsync()).Single(o => o.Element.Name == "Order");
        // The model tables keep no phase and version; the host would give them.
        order.Element.Phase = "2.0";
        order.Element.Version = "1.1";
        diagram.StyleEx = $"OPTIONS_{order.InstanceGuid}=InfoView={(int)(InfoViewPropertiesEnum.CapitalizeName | InfoViewPropertiesEnum.Type | InfoViewPropertiesEnum.Phase | InfoViewPropertiesEnum.Version)}:;";

        var svg = Svg(diagram);

        Assert.Contains(">ORDER</text>", svg);
        Assert.Contains(">Class </text>", svg);
        Assert.Contains(">Phase: 2.0 Version: 1.1</text>", svg);
        Assert.DoesNotContain(">Order</text>", svg);
        Assert.Contains(">Line</text>", svg);
    }

    [Fact]
    public async Task Class_shows_the_inherited_operations_of_a_base_without_attributes()
    {
        EntArchElement[] elements = [E("Class", "Child"), E("Class", "Base")];
        var diagram = await StoreAsync("Logical", elements, [(0, 1, "Generalization")]);
        await elements[1].InsertOperationAsync("Run", "int");
        diagram.StyleEx = "SIO=1;";

        var svg = Svg(diagram);

        Assert.Contains(">::Base</text>", svg);
        Assert.Equal(2, Regex.Matches(svg, @">Run\(\): int</text>").Count);
    }

    [Fact]
    public async Task Wrapped_name_stops_at_the_bottom_of_a_box_placed_low()
    {
        EntArchElement[] elements = [E("Requirement", string.Join(" ", Enumerable.Repeat("word", 24)) + " last")];
        var diagram = await StoreAsync("Logical", elements, []);
        // The same element again, far down and with room for three lines only.
        await diagram.AddObjectAsync(elements[0], 1, new Rectangle(10, 500, 120, 30), "");

        // Only the upper box has room for the line that ends with "last".
        Assert.Single(Regex.Matches(Svg(diagram), " last</text>"));
    }

    [Fact]
    public async Task Interfaces_on_the_edges_of_a_part_draw_ball_or_socket_on_a_stick()
    {
        EntArchElement[] elements = [E("Part", "Body")];
        var diagram = await StoreAsync("Component", elements, []);
        // Ports on the right, left and top edges of the part (10..130 by 10..90), each with its
        // interface outside the part.
        foreach (var (edge, port, type, face) in new[]
                 {
                     ("R", new Rectangle(120, 40, 20, 20), "ProvidedInterface", new Rectangle(140, 40, 60, 20)),
                     ("L", new Rectangle(0, 40, 20, 20), "RequiredInterface", new Rectangle(-60, 40, 60, 20)),
                     ("T", new Rectangle(60, 0, 20, 20), "RequiredInterface", new Rectangle(60, -60, 20, 60)),
                 })
        {
            var portElement = E("Port", "P" + edge);
            var faceElement = E(type, "I" + edge);
            Assert.Null(await elements[0].InsertAsync(portElement));
            Assert.Null(await portElement.InsertAsync(faceElement));
            await diagram.AddObjectAsync(portElement, 1, port, "LBL=CX=20:CY=12:OX=0:OY=0;");
            await diagram.AddObjectAsync(faceElement, 2, face, "LBL=CX=20:CY=12:OX=0:OY=0;");
        }

        var svg = Svg(diagram);

        // Shifted by (95, 100): the ball at the right end with its stick from the left end, the
        // sockets at the left end and at the top, opening outwards.
        Assert.Contains("cx=\"285.00\" cy=\"150.00\" rx=\"10.00\" ry=\"10.00\"", svg);
        Assert.Contains("d=\"M 236 150 L 275 150\"", svg);
        Assert.Contains("d=\"M 44 160 A 10 10 0 0 0 44 140\"", svg);
        Assert.Contains("d=\"M 155 49 A 10 10 0 0 0 175 49\"", svg);
    }

    [Fact]
    public async Task Interaction_diagram_renders_lifelines_and_messages()
    {
        EntArchElement[] elements = [E("Actor", "User"), E("Sequence", "Shop"), E("Sequence", "Bank")];
        var diagram = await StoreAsync("Sequence", elements, [(0, 1, "Sequence"), (1, 2, "Sequence")]);
        // The model tables keep no diagram meta type; the host would give this one.
        diagram.MetaType = "Interaction";
        // Each message at its own height: the two calls on the diagram, then a self-call and two
        // returns that the diagram stores no link for.
        var calls = (await elements[1].GetConnectorsAsync()).OrderBy(c => c.Id).ToList();
        foreach (var (message, y) in new[] { (calls[0], 64), (calls[1], 70), (await elements[1].ConnectElementAsync(elements[1], "Sequence"), 73),
                     (await elements[2].ConnectElementAsync(elements[1], "Sequence"), 76), (await elements[1].ConnectElementAsync(elements[0], "Sequence"), 82) })
        {
            message.StartPointY = y;
            message.IsReturn = y > 73;
            Assert.Null(await message.UpdateAsync());
        }

        var svg = Svg(diagram);

        Assert.Contains(">User</text>", svg);
        Assert.Contains(">Shop</text>", svg);
        Assert.Contains(">Bank</text>", svg);
        Assert.Equal(5, LinkPaths(svg));
        // Lifeline centres at x 95, 245 and 395 (shifted by 25, 30), messages at y + 30.
        foreach (var path in new[] { "M 95 94 L 245 94", "M 245 100 L 395 100", "M 395 106 L 245 106", "M 245 112 L 95 112" })
            Assert.Contains($"d=\"{path}\"", svg);
        // Three dashed lifelines, and an activation bar on each from its call to its return; the
        // self-call adds one on Shop down to Shop's return.
        Assert.Equal(3, Regex.Matches(svg, "stroke-dasharray=\"6,3\"").Count);
        foreach (var bar in new[] { "x=\"90.00\" y=\"94.00\" width=\"10.00\" height=\"33.00\"", "x=\"240.00\" y=\"94.00\" width=\"10.00\" height=\"33.00\"",
                     "x=\"390.00\" y=\"100.00\" width=\"10.00\" height=\"21.00\"", "x=\"240.00\" y=\"103.00\" width=\"10.00\" height=\"24.00\"" })
            Assert.Contains(bar, svg);
        // The actor sees its diagram is an interaction: a head of fixed size (35 / 3).
        Assert.Contains("rx=\"5.00\" ry=\"5.00\"", svg);
    }

    [Fact]
    public async Task Interaction_bars_end_at_the_message_without_return_or_at_the_return()
    {
        EntArchElement[] elements = [E("Sequence", "A"), E("Sequence", "B"), E("Sequence", "C")];
        var diagram = await StoreAsync("Sequence", elements, [(0, 2, "Sequence"), (0, 1, "Sequence"), (1, 0, "Sequence")]);
        diagram.MetaType = "Interaction";
        // A calls C, which never returns, then B, whose return comes first in x order.
        var messages = (await elements[0].GetConnectorsAsync()).OrderBy(c => c.Id).ToList();
        foreach (var (message, x, y) in new[] { (messages[0], 0, 60), (messages[1], 10, 64), (messages[2], 5, 70) })
        {
            message.StartPointX = x;
            message.StartPointY = y;
            message.IsReturn = y == 70;
            Assert.Null(await message.UpdateAsync());
        }

        var svg = Svg(diagram);

        foreach (var bar in new[] { "x=\"90.00\" y=\"90.00\" width=\"10.00\" height=\"15.00\"", "x=\"90.00\" y=\"94.00\" width=\"10.00\" height=\"21.00\"",
                     "x=\"240.00\" y=\"94.00\" width=\"10.00\" height=\"21.00\"" })
            Assert.Contains(bar, svg);
    }

    [Fact]
    public async Task Bpmn_shapes_render_twice_alike()
    {
        EntArchElement[] elements =
        [
            E("Decision", "Route", "Gateway"), E("Artifact", "Invoice", "DataObject"), E("Artifact", "Ledger", "DataStore"), E("Activity", "Pay"),
            E("Decision", "Wait", "Gateway"), E("Activity", "Batch"),
        ];
        var diagram = await StoreAsync("BPMN", elements, [(0, 3, "ControlFlow")]);
        await elements[0].InsertTagAsync("gatewayType", "Exclusive");
        await elements[0].InsertTagAsync("markerVisible", "True");
        await elements[3].InsertTagAsync("loopCharacteristics", "Standard");
        await elements[4].InsertTagAsync("gatewayType", "Event");
        await elements[4].InsertTagAsync("eventGatewayType", "Exclusive");
        await elements[4].InsertTagAsync("instantiate", "true");
        await elements[5].InsertTagAsync("loopCharacteristics", "MultiInstance");
        await elements[5].InsertTagAsync("adHoc", "true");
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
        // The activities' rounded outlines keep the user fill under the multi-instance bars; the
        // name, the loop arc (24 segments) and filled arrowhead, the ad-hoc tilde (a curve 3 wide).
        Assert.Equal(2, Regex.Matches(first, $"fill:{ColorTranslator.ToHtml(new Theme().ElementFill)}; fill-opacity:1.00;[^>]*>\\s*<rect[^>]* rx=\"5.00\"").Count);
        Assert.Matches(@"stroke-width:3;[^>]*>\s*<path d=""M -?\d+ -?\d+ C( -?\d+){6}", first);
        Assert.Contains(">Pay</text>", first);
        Assert.Matches(@"d=""M -?\d+ -?\d+( L -?\d+ -?\d+){24}""", first);
        Assert.Single(Regex.Matches(first, @"stroke-opacity:0\.00;[^>]*>\s*<path d=""M"));
        // The exclusive gateway's X (two strokes 5 wide) and the event gateway's pentagon.
        Assert.Equal(2, Regex.Matches(first, "stroke-width:5;").Count);
        Assert.Matches(@"<polygon points=""(\d+ \d+ ){5}\d+ \d+""", first);
    }

    [Fact]
    public async Task Mdg_sub_shape_takes_the_corner_its_canvas_aligns_to()
    {
        var diagram = await StoreAsync("BPMN", [E("Activity", "Pay")], []);
        var drawer = new SvgDrawer();
        var shape = new MdgObject((await diagram.GetDiagramObjectsAsync()).Single(), drawer, new Theme(), new DiagramCanvas(diagram, drawer, new Theme()))
        {
            ShapeCanvas = new ShapeCanvas()
        };
        shape.LayoutType("leftright");
        shape.HorizontalAlign("right");
        shape.VerticalAlign("bottom");
        shape.addsubshape(() =>
        {
            shape.PreferredWidth(20);
            shape.PreferredHeight(10);
            shape.Rectangle(0, 0, 100, 100);
        }, "");

        shape.CanvasRender(shape.ShapeCanvas, new Rectangle(0, 0, 100, 50));

        // The 20 by 10 sub-shape fills the bottom right corner of the 100 by 50 area.
        Assert.Contains("x=\"80.00\" y=\"40.00\" width=\"20.00\" height=\"10.00\"", drawer.GetImage());
    }

    [Fact]
    public async Task Gdi_drawer_draws_on_a_bitmap()
    {
        var diagram = await StoreAsync("Logical", [E("Class", "Order"), E("Class", "Line"), E("Note", "Remember"), E("Actor", "Clerk")],
            [(0, 1, "Association")]);
        using var bitmap = new Bitmap(650, 150);
        using var graphics = Graphics.FromImage(bitmap);
        graphics.Clear(Color.White);

        new DiagramCanvas(diagram, new GdiDrawer(graphics), new Theme()).Render();
        var theme = new Theme();

        // Outlines and the link in their theme colours, classes and the actor's head filled.
        Assert.Equal(theme.ElementLine.ToArgb(), bitmap.GetPixel(70, 10).ToArgb());
        Assert.Equal(theme.ElementLine.ToArgb(), bitmap.GetPixel(160, 70).ToArgb());
        Assert.Equal(theme.ConnectorLines.ToArgb(), bitmap.GetPixel(145, 50).ToArgb());
        Assert.Equal(theme.Class.ToArgb(), bitmap.GetPixel(70, 70).ToArgb());
        Assert.Equal(theme.ElementFill.ToArgb(), bitmap.GetPixel(520, 27).ToArgb());
        // The class name's letters below the top border.
        Assert.Contains(Enumerable.Range(50, 50).SelectMany(x => Enumerable.Range(12, 12).Select(y => bitmap.GetPixel(x, y))), c => c.R < 160);
    }

    [Fact]
    public void Svg_drawer_writes_an_ellipse_with_one_rx_and_every_curve_point()
    {
        var drawer = new SvgDrawer();

        drawer.Ellipse(new Rectangle(0, 0, 20, 10), 3, new StyleGroup());
        // The first control point lies on the start point.
        drawer.Bezier([new(0, 0), new(0, 0), new(10, 10), new(20, 0)], new StyleGroup());

        var svg = drawer.GetImage();
        Assert.Single(Regex.Matches(svg, " rx="));
        Assert.Contains("d=\"M 0 0 C 0 0 10 10 20 0\"", svg);
    }

    [Fact]
    public void Mdg_shape_scripts_are_extracted()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        using var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        using (var entry = archive.CreateEntry("str.dat").Open())
            entry.Write(Encoding.Unicode.GetBytes("shape main { ellipse(0,0,100,100); }"));
        var mdg = Path.Combine(dir, "mdg.xml");
        File.WriteAllText(mdg, $"""
            <?xml version="1.0" encoding="windows-1252"?>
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
