/*
 * Checks conversions that need no database: notes to and from HTML, link rewriting, HTML decoding
 * of notes, style strings into typed style objects, the XRef description format, enum name
 * convertors, the guid format and connector geometry parsing. Each test feeds a fixed input and
 * compares it with an exact expected value, so any change in an output format shows up here.
 */
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Extensions;
using Calvovia.EntArch.Repository.Extensions.XRef;
using Calvovia.EntArch.Repository.Helpers;
using Calvovia.EntArch.Repository.Styles;
using Calvovia.EntArch.Repository.Styles.Models;
using static Calvovia.EntArch.Repository.Extensions.XRef.XRefDescription;

namespace Backend.Tests.Repository;

public class ConversionTests
{
    [Fact]
    public void Notes_convert_between_ea_and_html_both_ways()
    {
        const string ea = "First\r\n<ul>\r\n\t<li>one</li>\r\n\t<li>two</li>\r\n</ul>\r\nLast\u00a0line";
        var html = ea.EaStringToHtmlString();

        // Line breaks become <br>, the list markup loses its line breaks and tabs, and the
        // non-breaking space is kept.
        Assert.Equal("First<br><ul><li>one</li><li>two</li></ul>Last\u00a0line", html);
        // Going back restores the line breaks and tabs, but the non-breaking space comes out as a
        // plain space, so the round trip is exact only after that replacement.
        Assert.Equal(ea.Replace('\u00a0', ' '), html.HtmlStringToEaString());
        // Leading spaces become non-breaking spaces, so indentation survives in HTML.
        Assert.Equal("\u00a0\u00a0indented<br>x", "  indented\r\nx".EaStringToHtmlString());
        Assert.Equal("a<br>b", "<div>a</div><div>b</div>".HtmlStringToEaString().Replace("\r\n", "<br>"));
        // Only a CRLF pair becomes a self-closing break; a lone LF is left as it is.
        Assert.Equal("a<br />b\n", "a\r\nb\n".TextAreaToDiv());
    }

    [Fact]
    public void Links_to_the_web_and_to_model_objects_are_rewritten()
    {
        Assert.Equal("<a target=\"_blank\" href=\"http://www.example.org\">x</a>",
            "<a href=\"$inet://www.example.org\">x</a>".RemoveInet());
        Assert.Equal("<a target=\"_blank\" href=\"https://example.org\">x</a>",
            "<a href=\"$inet://https://example.org\">x</a>".RemoveInet());
        Assert.Equal("<a href=\"./Repository?guid={A}\">e</a> <a href=\"./Repository?guid={B}\">d</a>",
            "<a href=\"$element://{A}\">e</a> <a href=\"$diagram://{B}\">d</a>".RemoveEaObjects());
    }

    [Fact]
    public void Notes_as_text_are_html_decoded()
    {
        var package = new EntArchPackage { Notes = "&lt;b&gt;bold&lt;/b&gt; &amp; more" };
        Assert.Equal("<b>bold</b> & more", package.NotesAsText());
    }

    [Fact]
    public void Style_string_becomes_a_diagram_object_style()
    {
        var dictionary = StyleConvertor.ConvertToDictionary("DUID=ABC;VPartition=1;Dockable=on;HideIcon=0;;X");
        var style = StyleConvertor.PopulatePropertiesFromDictionary<DiagramObjectStyle>(dictionary);

        // Six ';'-separated parts give four entries: one part is empty and one has no '='.
        Assert.Equal(4, dictionary.Count);
        Assert.Equal("ABC", style.DUID);
        // VPartition=1 and Dockable=on both map to true, so a digit and the word on are both
        // accepted; HideIcon=0 maps to false.
        Assert.True(style.IsVerticalPartition);
        Assert.True(style.IsDockable);
        Assert.False(style.IsIconHidden);
    }

    [Fact]
    public void XRef_description_reads_and_writes_custom_properties()
    {
        var properties = new List<XRefElementCustomProperty>
        {
            new("Enum", "Colour", ["red", "green"]),
            new("String", "Owner", ["team"]),
        };
        var description = properties.ToXRefDescription();
        // The list is written into the description string and parsed back, and names, types,
        // values and order must all survive.
        var read = description.ToElementCustomProperies();

        Assert.Equal(2, read.Count);
        Assert.Equal(("Enum", "Colour", "red|green"), (read[0].Type, read[0].Name, string.Join("|", read[0].Values)));
        Assert.Equal(("String", "Owner", "team"), (read[1].Type, read[1].Name, string.Join("|", read[1].Values)));
        // A property without values does not take over the values of the one before it.
        var noValues = "@PROP=@NAME=A@ENDNAME;@TYPE=T@ENDTYPE;@VALU=x@ENDVALU;@ENDPROP;@PROP=@NAME=B@ENDNAME;@TYPE=T@ENDTYPE;@ENDPROP;";
        Assert.Empty(noValues.ToElementCustomProperies()[1].Values);
        // A missing description reads as no properties.
        Assert.Empty(((string?)null).ToElementCustomProperies());
    }

    [Fact]
    public void Enum_convertors_go_both_ways_and_reject_unknown_names()
    {
        Assert.Equal(TestResult.NotRun, TestResultConvertor.FromName(TestResult.NotRun.ToName()));
        // NotRun's name contains a space, so ToName is not simply the member name.
        Assert.Equal("Not Run", TestResult.NotRun.ToName());
        Assert.Equal(EffortType.Coding, EffortTypeConvertor.FromName("Coding"));
        Assert.Equal(FileType.LocalFile, FileTypeConvertor.FromName(FileType.LocalFile.ToName()));
        Assert.Equal(MetricType.Progress, MetricTypeConvertor.FromName(MetricType.Progress.ToName()));
        Assert.Equal(ScenarioType.Alternate, ScenarioTypeConvertor.FromName(ScenarioType.Alternate.ToName()));
        Assert.Equal(TestType.Standard, TestTypeConvertor.FromName(TestType.Standard.ToName()));
        // Visibility matches the lower-case name, while EffortTypeConvertor.FromName throws
        // ArgumentException for "coding", and the empty name below is rejected the same way.
        Assert.Equal(Visibility.Protected, "protected".FromName());
        Assert.Equal(IssueStatus.NoAction, IssueStatusConvertor.FromName(IssueStatus.NoAction.ToName()));
        Assert.Equal(ConstraintType.Invariant, ConstraintTypeConvertor.FromName(ConstraintType.Invariant.ToName()));
        Assert.Throws<ArgumentException>(() => EffortTypeConvertor.FromName("coding"));
        Assert.Throws<ArgumentException>(() => TestResultConvertor.FromName(""));
    }

    [Fact]
    public void Ea_guid_is_upper_case_in_braces()
    {
        var guid = EaGuid.NewEaGuid();
        // The pattern requires braces, upper-case hex digits and the 8-4-4-4-12 grouping.
        Assert.Matches("^\\{[0-9A-F]{8}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}\\}$", guid);
        Assert.NotEqual(guid, EaGuid.NewEaGuid());
    }

    [Fact]
    public void Connector_geometry_is_parsed()
    {
        // SX/SY give the start shift, EX/EY the end shift and EDGE the edge; in $LLB, CX/CY become
        // the first Size of the label tuple and OX/OY the second.
        var connector = new EntArchConnector { Geometry = "SX=5;SY=-3;EX=2;EY=7;EDGE=2;$LLB=CX=30:CY=13:OX=1:OY=-2:HDN=0;LLT=;LMT=;" };
        var geometry = connector.ParseGeometry;

        Assert.Equal(2, geometry.Edge);
        Assert.Equal(new System.Drawing.Size(5, -3), geometry.StartShift);
        Assert.Equal(new System.Drawing.Size(2, 7), geometry.EndShift);
        Assert.Equal((new System.Drawing.Size(30, 13), new System.Drawing.Size(1, -2)), geometry.LLB);
        // An empty entry such as LMT= parses to the default tuple.
        Assert.Equal(default, geometry.LMT);
        // With no geometry string at all, parsing still succeeds and Edge is 0.
        Assert.Equal(0, new EntArchConnector().ParseGeometry.Edge);
    }
}
