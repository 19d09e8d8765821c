/*
 * Renders an info view: a rounded box summarising an element, whose contents are chosen by flags
 * from the diagram object's info view property. When that property cannot be read, nothing past
 * base.Render() is drawn. Otherwise it prints a bold header with the name, then optional attribute
 * lines, then two break lines. After those come up to three sections: tagged values, maintenance
 * items grouped by type, and notes. Each section is placed by advancing Row. It ends by asking the
 * Original canvas object to draw its icon.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Helpers;
using Calvovia.EntArch.Helper;
using Calvovia.EntArch.Repository.Entity.Diagram;
using System.Drawing;



namespace Calvovia.EntArch.Canvas.EntArch.Objects.InfoView
{
    public class CanvasObjectInfoView : DiagramObjectCanvas
    {
        /// <summary>
        /// The canvas object whose RenderIcon is called at the end of Render. It is dereferenced
        /// whenever info view properties are present.
        /// </summary>
        public DiagramObjectCanvas Original;

        public CanvasObjectInfoView(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) : base(diagramObject, drawer, theme, diagramCanvas) { }
        public void Render()
        {
            base.Render();
            if (DiagramObject.TryGetInfoViewProperty(out var props))
            {
                TextColor = Color.Black;
                RenderRectangle(Contour, 5);
                // Header
                HorizAlign = HorizontalAlign.Left;
                Margin = Rectangle.FromLTRB(6, 4, 0, 0);
                FontStyle |= FontStyle.Bold;
                string elementName = DiagramObject.Element.Name;
                // With CapitalizeName set, an element named "Order Service" gets the header "ORDER
                // SERVICE".
                if (props.HasFlag(InfoViewPropertiesEnum.CapitalizeName)) elementName = elementName.ToUpper();
                RenderPrintLine(elementName);
                FontStyle &= ~FontStyle.Bold;
                // Matter
                Row += 3;
                string line1 = "";
                // Type and stereotype share one line: the type followed by a space, then the
                // stereotype in guillemets after FirstCharToLower. The line is printed only if the
                // result is not blank.
                if (props.HasFlag(InfoViewPropertiesEnum.Type)) line1 += DiagramObject.Element.Type + " ";
                if (props.HasFlag(InfoViewPropertiesEnum.Stereotype) && !string.IsNullOrWhiteSpace(DiagramObject.Element.Stereotype)) line1 += "«" + DiagramObject.Element.Stereotype.FirstCharToLower() + "»";
                if (!string.IsNullOrWhiteSpace(line1)) RenderPrintLine(line1);

                // Status is printed whenever its flag is set. No blank check is made on its value.
                if (props.HasFlag(InfoViewPropertiesEnum.Status)) RenderPrintLine(DiagramObject.Element.Status);
                string line2 = "";
                if (props.HasFlag(InfoViewPropertiesEnum.Phase) && !string.IsNullOrWhiteSpace(DiagramObject.Element.Phase)) line2 += "Phase: " + DiagramObject.Element.Phase + " ";
                // Phase and Version each appear only when their value is not blank.
                if (props.HasFlag(InfoViewPropertiesEnum.Version) && !string.IsNullOrWhiteSpace(DiagramObject.Element.Version)) line2 += "Version: " + DiagramObject.Element.Version;
                if (!string.IsNullOrWhiteSpace(line2)) RenderPrintLine(line2);

                if (props.HasFlag(InfoViewPropertiesEnum.Author)) RenderPrintLine("Author: " + DiagramObject.Element.Author);
                Margin = Rectangle.FromLTRB(2, 0, 2, 0);
                // This margin and line colour apply to the footer break lines. LineColor is
                // restored to ElementLineColor after all sections.
                LineColor = ColorTranslator.FromHtml("#F1D9CB");
                // Footer
                Row += 5;
                BreakLine();
                Row += 2;

                BreakLine();
                // Two break lines have just been drawn, so the first section shown draws no
                // separator of its own. Each later section adds extra Row spacing and one more
                // break line.
                bool firstBreakLine = true;

                // TaggedValue
                var taggedValues = DiagramObject.Element.GetTaggedValuesAsync(false).Result;
                if (props.HasFlag(InfoViewPropertiesEnum.TaggedValues) && taggedValues.Any())
                {
                    // layout placement
                    if (firstBreakLine) firstBreakLine = false;
                    else BreakLine();
                    Row += 9;
                    Margin = Rectangle.FromLTRB(14, 0, 0, 0);

                    // Tagged values are listed one per line as "name = value", indented 14 pixels,
                    // in the order returned.
                    foreach (var item in taggedValues)
                    {
                        RenderPrintLine(item.Name + " = " + item.Value);
                    }
                }
                var issues = DiagramObject.Element.GetIssuesAsync(false).Result;
                //Issues des Sparxearc hitectet Modells
                if (props.HasFlag(InfoViewPropertiesEnum.MaintenanceItems) && issues.Any())
                {
                    Margin = Rectangle.FromLTRB(0, 0, 0, 0);
                    // layout placement
                    if (firstBreakLine) firstBreakLine = false;
                    else { Row += 5; BreakLine(); }
                    Row += 5;

                    //foreach styleMaintenanceItems items get the specify type and write it
                    var issuesGrouped = from arg in issues
                                        group arg by arg.Type;

                    // Issue groups are ordered by type using the invariant culture comparer, and
                    // items within a group are ordered by Name. Every group gets 6 pixels of space
                    // and a heading indented 12 pixels.
                    foreach (var issue in issuesGrouped.OrderBy((x) => x.Key, StringComparer.InvariantCulture))
                    {
                        Row += 6;
                        Margin = Rectangle.FromLTRB(12, 0, 0, 0);
                        RenderPrintLine(issue.Key.Replace("ToDo", "Task"));

                        foreach (var item in issue.OrderBy((x) => x.Name))
                        {
                            Margin = Rectangle.FromLTRB(25, 0, 0, 0);
                            // The name is printed at indent 25 without ending the line. The status
                            // follows on the same row at an offset 34 pixels short of the contour
                            // width, so for a box 200 wide the status starts at offset 166.
                            RenderPrint(item.Name);

                            Margin = Rectangle.FromLTRB(Contour.Width - 34, 0, 0, 0);
                            RenderPrintLine(item.Status);
                        }
                    }
                }

                var notes = DiagramObject.Element.Notes;
                if (props.HasFlag(InfoViewPropertiesEnum.Notes) && !string.IsNullOrWhiteSpace(notes))
                {
                    Margin = Rectangle.FromLTRB(0, 0, 0, 0);
                    // layout placement
                    if (firstBreakLine) firstBreakLine = false;
                    else
                    {
                        Row += 7;
                        BreakLine();
                    }
                    Margin = Rectangle.FromLTRB(9, 0, 0, 0);
                    FontStyle |= FontStyle.Italic;
                    // Notes are printed wrapped, italic and indented 9 pixels. The italic flag is
                    // cleared again afterwards.
                    RenderPrintWrapped(notes);
                    FontStyle &= ~FontStyle.Italic;
                }

                LineColor = ElementLineColor;

                Original.RenderIcon();
            }
        }
    }
}
