/*
 * Draws a class element as a UML-style box: Render lets the base class draw first, outlines the
 * Contour, then prints top to bottom the base-class names not already on the diagram, the
 * stereotype, the bold name and a details line. After that come the attribute, operation, tag and
 * notes compartments that DiagramCanvas.ShowsCompartments switches on. All text goes through
 * inherited print calls that read the shared TextColor, HorizAlign, VerticAlign, Margin and
 * FontStyle properties, so each block sets them before printing and clears any font flag it added.
 * Row is the vertical offset shared by the compartments: each adds spacing to it and draws a
 * full-width separator at Contour.Location plus Row, so the call order in Render fixes the layout.
 * Repository lookups are async methods waited on synchronously through Result.
 */
using System;
using System.Drawing;
using System.Linq;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Helper;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Extensions.Element;

namespace Calvovia.EntArch.Canvas.EntArch.Objects.Class
{
    /// <summary>
    /// Declares no fields of its own; everything it draws comes from DiagramObject.Element and the
    /// display switches on DiagramCanvas.
    /// </summary>
    public class CanvasObjectClass : DiagramObjectCanvas
    {
        public CanvasObjectClass(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) : base(diagramObject, drawer, theme, diagramCanvas)
        {
        }

        /// <summary>
        /// Outlines a 36 by 24 box inset 8 from the right and top edges; for a Contour with Right
        /// 200 and Top 50 it spans x 156 to 192 and y 58 to 82.
        /// </summary>
        public override void RenderIcon()
        {
            var icon = new Rectangle(Contour.Right - 8 - 36, Contour.Top + 8, 36, 24);
            RenderRectangle(icon);
        }

        public override void Render()
        {
            // The base rendering runs first, so everything below is drawn after it.
            base.Render();

            // Render the rectangle
            RenderRectangle(Contour);

            // Render Parent Type
            var baseClasses = DiagramObject.Element.GetBaseClassesAsync().Result;
            if (baseClasses.Any())
            {
                TextColor = Theme.ElementText;
                HorizAlign = HorizontalAlign.Right;
                Margin = Rectangle.FromLTRB(0, 0, 5, 0);

                // Italic is OR-ed in and later masked out, so other flags already set in FontStyle
                // survive the block.
                FontStyle |= FontStyle.Italic;
                // Base classes already present on the diagram are skipped; only the others get
                // their names printed, right-aligned with a 5 unit right margin.
                foreach (var baseClass in baseClasses)
                    if (!IsElementOnDiagram(baseClass))
                        RenderPrintLine(baseClass.Name);
                FontStyle &= ~FontStyle.Italic;
            }

            if (!string.IsNullOrWhiteSpace(DiagramObject.Element.Stereotype))
            {
                TextColor = Theme.ElementTextWithStereotype;
                // VerticAlign is set only in this branch, so with no stereotype the name line
                // below keeps whatever vertical alignment was already in effect.
                VerticAlign = VerticalAlign.None;
                HorizAlign = HorizontalAlign.Center;
                Margin = Rectangle.FromLTRB(0, 0, 0, 0);
                // The stereotype is passed through FirstCharToLower and wrapped in guillemets.
                RenderPrintLine("«" + DiagramObject.Element.Stereotype.FirstCharToLower() + "»");
            }

            TextColor = Theme.ElementText;
            HorizAlign = HorizontalAlign.Center;
            Margin = Rectangle.FromLTRB(0, 0, 0, 0);

            FontStyle |= FontStyle.Bold;
            RenderPrintLine(DiagramObject.Element.Name);
            FontStyle &= ~FontStyle.Bold;

            // An element that is root and leaf with multiplicity "0..1" yields "root,leaf,0..1",
            // printed right-aligned; an empty result skips the line.
            var details = FormatDetails(DiagramObject.Element);
            if (!string.IsNullOrWhiteSpace(details))
            {
                TextColor = Theme.ElementText;
                HorizAlign = HorizontalAlign.Right;
                Margin = Rectangle.FromLTRB(0, 0, 0, 0);
                RenderPrintLine(details);
            }
            

            // Compartments run in a fixed order (attributes, operations, tags, notes), and each
            // one advances Row so the next one starts below it.
            if (DiagramCanvas.ShowsCompartments.ShowAttributes)
                RenderAttributes(DiagramObject, Drawer, Theme);


            if (DiagramCanvas.ShowsCompartments.ShowOperations)
                RenderOperations(DiagramObject, Drawer, Theme);

            if (DiagramCanvas.ShowsCompartments.ShowTags)
                RenderTags(DiagramObject);

            if (DiagramCanvas.ShowsCompartments.ShowNotes)
                RenderNotes(DiagramObject);
        }

        /// <summary>
        /// Delegates to DiagramCanvas.ContainsElement.
        /// </summary>
        private bool IsElementOnDiagram(EntArchElement element) => DiagramCanvas.ContainsElement(element);

        /// <summary>
        /// A tag named "author" with value "x" gives "author = x"; an empty value leaves just the
        /// name, and a null name becomes an empty string. Every tag gets the Regular style.
        /// </summary>
        private (string, FontStyle) FormatTag(EntArchElementTaggedValue tag)
        {
            var title = tag.Name ?? "";
            var value = string.IsNullOrEmpty(tag.Value) ? "" : " = " + tag.Value;
            var style = FontStyle.Regular;
            return (title + value, style);
        }

        private void RenderTags(EntArchDiagramObject obj)
        {
            var tags = obj.Element.GetTaggedValuesAsync().Result;
            // With no tagged values the method returns before drawing anything, including the
            // break and the header.
            if (!tags.Any()) return;

            BreakLine();

            // Uses fixed black text rather than a Theme colour.
            TextColor = Color.Black;
            Row += 4;
            VerticAlign = VerticalAlign.None;
            HorizAlign = HorizontalAlign.Center;


            FontStyle |= FontStyle.Italic;
            RenderPrintLine("tags");
            FontStyle &= ~FontStyle.Italic;

            // Each tag adds 3 units of space above it and prints left-aligned with a 5 unit left
            // margin.
            foreach (var tag in tags)
            {
                Row += 3;

                HorizAlign = HorizontalAlign.Left;
                VerticAlign = VerticalAlign.None;

                var (tagText, fontTag) = FormatTag(tag);
                Margin = Rectangle.FromLTRB(5, 0, 0, 0);
                if (fontTag.HasFlag(FontStyle.Underline)) FontStyle |= FontStyle.Underline;
                RenderPrintLine(tagText);
                // The underline is cleared after each tag whether or not it was added.
                FontStyle &= ~FontStyle.Underline;
            }
        }

        private void RenderNotes(EntArchDiagramObject obj)
        {

            var notes = obj.Element.Notes;
            // Empty or whitespace-only notes draw nothing, not even the separator.
            if (string.IsNullOrWhiteSpace(notes)) return;
            // The separator spans the full Contour width at the current Row. Row then moves 1 past
            // it and 13 more before the first note line.
            this.Drawer.Path(new[] { Contour.Location + new Size(0, Row), Contour.Location + new Size(0, Row) + new Size(Contour.Width, 0) },
                           new StyleGroup() { Fill = Color.Black, Stroke = Theme.ElementLine, StrokeOpacity = 100, StrokeWidth = 1 });
            Row += 1;

            Row += 13;
            TextColor = Theme.ElementNotes;
            Margin = Rectangle.FromLTRB(10, 0, 0, 0);
            // Splitting on CRLF, CR and LF treats any line-ending style as a single break, because
            // CRLF is listed first. StringSplitOptions.None keeps blank lines, so each one still
            // takes 3 units of height.
            foreach (var note in notes.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None))
            {
                Row += 3;
                RenderPrintLine(note);
            }
        }

        /// <summary>
        /// Maps the attribute's visibility to the matching canvas toggle; a value outside the four
        /// listed cases is always shown.
        /// </summary>
        private bool IsAttributeShow(EntArchAttribute attribute)
        {
            return attribute.Visibility switch
            {
                Visibility.Public => DiagramCanvas.VisibleClassMembers.VisiblePublic,
                Visibility.Protected => DiagramCanvas.VisibleClassMembers.VisibleProtected,
                Visibility.Private => DiagramCanvas.VisibleClassMembers.VisiblePrivate,
                Visibility.Package => DiagramCanvas.VisibleClassMembers.VisiblePackage,
                _ => true
            };
        }

        /// <summary>
        /// Applies the same visibility mapping to Scope, then also hides operations whose
        /// stereotype starts with "property " (with the trailing space) unless VisibleProperty is
        /// on. A null stereotype counts as not a property, so a public "property get" operation is
        /// hidden when VisibleProperty is false.
        /// </summary>
        private bool IsOperationShow(EntArchOperation operation)
        {
            return operation.Scope switch
            {
                Visibility.Public => DiagramCanvas.VisibleClassMembers.VisiblePublic,
                Visibility.Protected => DiagramCanvas.VisibleClassMembers.VisibleProtected,
                Visibility.Private => DiagramCanvas.VisibleClassMembers.VisiblePrivate,
                Visibility.Package => DiagramCanvas.VisibleClassMembers.VisiblePackage,
                _ => true
            } && (!(operation.Stereotype?.StartsWith("property ") ?? false) ||
                  DiagramCanvas.VisibleClassMembers.VisibleProperty);
        }

        /// <summary>
        /// Runs three passes: own attributes with no stereotype, then attributes per direct base
        /// class when ShowInheritedAttributes is on, then own stereotyped attributes grouped under
        /// a header.
        /// </summary>
        private void RenderAttributes(EntArchDiagramObject obj, IDrawer drawer, Theme theme)
        {
            // Result is read once at assignment, but Where is deferred, so each later Any, foreach
            // or GroupBy reapplies IsAttributeShow to that list. The SelectMany below is also
            // deferred, and Any fetches base-class attributes only until it finds a visible one.
            var objAttributes = obj.Element.GetAttributesAsync().Result.Where(IsAttributeShow);
            var objBaseClasses = obj.Element.GetBaseClassesAsync().Result;
            var objAttributesOfBaseClasses = objBaseClasses.SelectMany(x => x.GetAttributesAsync().Result.Where(IsAttributeShow));

            // The separator test counts base-class attributes whether or not
            // ShowInheritedAttributes is on.
            if (objAttributes.Any() || objAttributesOfBaseClasses.Any())
            {
                drawer.Path(new[] { Contour.Location + new Size(0, Row), Contour.Location + new Size(0, Row) + new Size(Contour.Width, 0) },
                            new StyleGroup() { Fill = Color.Black, Stroke = theme.ElementLine, StrokeOpacity = 100, StrokeWidth = 1 });
                Row += 1;

                TextColor = theme.ElementAttribute;

                // Only unstereotyped own attributes print here; stereotyped ones wait for the
                // grouped pass below.
                foreach (var attribute in objAttributes)
                    if (string.IsNullOrWhiteSpace(attribute.Stereotype))
                    {
                        if (!IsAttributeShow(attribute)) continue;

                        Row += 3;

                        HorizAlign = HorizontalAlign.Left;
                        VerticAlign = VerticalAlign.None;
                        Margin = Rectangle.FromLTRB(5, 0, 0, 0);
                        // The visibility symbol from ToChar goes at margin 5 and the formatted
                        // text at margin 22, so member text lines up in one column whatever the
                        // symbol's width.
                        RenderPrint(attribute.Visibility.ToChar().ToString());

                        var (attributes, fontAttr) = FormatAttribute(attribute);
                        Margin = Rectangle.FromLTRB(22, 0, 0, 0);
                        if (fontAttr.HasFlag(FontStyle.Underline)) FontStyle |= FontStyle.Underline;
                        RenderPrintLine(attributes);
                        FontStyle &= ~FontStyle.Underline;
                    }

                // Only direct base classes from GetBaseClassesAsync are walked. Each one with
                // visible attributes gets 6 units of space and an italic "::Name" header in the
                // stereotype colour, for example "::Entity".
                if (DiagramCanvas.ShowsCompartments.ShowInheritedAttributes)
                {
                    foreach (var baseClass in objBaseClasses)
                    {
                        var objAttrOfParent = baseClass.GetAttributesAsync().Result.Where(IsAttributeShow);
                        // Base classes with no visible attributes are skipped, so no header
                        // appears without lines under it.
                        if (!objAttrOfParent.Any()) continue;

                        Row += 6;
                        TextColor = Theme.ElementTextWithStereotype;
                        HorizAlign = HorizontalAlign.Left;
                        VerticAlign = VerticalAlign.None;
                        Margin = Rectangle.FromLTRB(5, 0, 0, 0);
                        FontStyle |= FontStyle.Italic;
                        RenderPrintLine("::" + baseClass.Name);
                        FontStyle &= ~FontStyle.Italic;

                        TextColor = theme.ElementAttribute;

                        foreach (var attribute in objAttrOfParent)
                        {
                            if (!IsAttributeShow(attribute)) continue;
                            Row += 3;

                            HorizAlign = HorizontalAlign.Left;
                            VerticAlign = VerticalAlign.None;
                            Margin = Rectangle.FromLTRB(5, 0, 0, 0);
                            RenderPrint(attribute.Visibility.ToChar().ToString());

                            var (attributes, fontAttr) = FormatAttribute(attribute);
                            Margin = Rectangle.FromLTRB(22, 0, 0, 0);
                            if (fontAttr.HasFlag(FontStyle.Underline)) FontStyle |= FontStyle.Underline;
                            RenderPrintLine(attributes);
                            FontStyle &= ~FontStyle.Underline;
                        }
                    }
                }

                // Groups by StereotypeEx and skips groups whose key is null or blank. Each
                // remaining group gets 7 units of space and a guillemet header at margin 12.
                var attrForGroup = objAttributes.GroupBy(x => x.StereotypeEx);
                foreach (var gp in attrForGroup)
                {
                    if (string.IsNullOrWhiteSpace(gp.Key)) continue;
                    Row += 7;
                    TextColor = Theme.ElementTextWithStereotype;
                    HorizAlign = HorizontalAlign.Left;
                    VerticAlign = VerticalAlign.None;
                    Margin = Rectangle.FromLTRB(12, 0, 0, 0);
                    RenderPrintLine("«" + gp.Key + "»");

                    TextColor = theme.ElementAttribute;

                    foreach (var attribute in gp)
                    {
                        if (!IsAttributeShow(attribute)) continue;
                        Row += 3;

                        HorizAlign = HorizontalAlign.Left;
                        VerticAlign = VerticalAlign.None;
                        Margin = Rectangle.FromLTRB(5, 0, 0, 0);
                        RenderPrint(attribute.Visibility.ToChar().ToString());

                        var (attributes, fontAttr) = FormatAttribute(attribute);
                        Margin = Rectangle.FromLTRB(22, 0, 0, 0);
                        if (fontAttr.HasFlag(FontStyle.Underline)) FontStyle |= FontStyle.Underline;
                        RenderPrintLine(attributes);
                        FontStyle &= ~FontStyle.Underline;
                    }
                }

                // Adds 7 units of padding after the compartment, only when the separator was
                // drawn.
                Row += 7;
            }
        }

        /// <summary>
        /// A derived static attribute "count" of type "int" with default "0" and bounds "0" and "*"
        /// gives "/count: int = 0 [0..*]" in Underline style. When volatile, " volatile" sits
        /// between the name and the type.
        /// </summary>
        private (string, FontStyle) FormatAttribute(EntArchAttribute attr)
        {
            var derv = attr.IsDerived ? "/" : "";
            var name = attr.Name ?? "";
            // A null Type still leaves the ": " prefix.
            var type = ": " + attr.Type;
            var init = string.IsNullOrEmpty(attr.Default) ? "" : " = " + attr.Default;
            var isConst = attr.IsConst ? " {readOnly}" : "";
            var isId = attr.IsId ? " {id}" : "";
            // Multiplicity is omitted when both bounds are "1", both are empty or both are null.
            // Mixed bounds still print: a null lower and "1" upper give " [..1]".
            var isMult = ((attr.LowerBound == "1" && attr.UpperBound == "1") || (attr.LowerBound == "" && attr.UpperBound == "") ||
                          (attr.LowerBound == null && attr.UpperBound == null))
                ? ""
                : $" [{attr.LowerBound}..{attr.UpperBound}]";
            var isSeq = attr.IsCollection ? " {sequence}" : "";
            var isVolatile = attr.IsVolatile ? " volatile" : "";

            var style = FontStyle.Regular;
            if (attr.IsStatic) style = FontStyle.Underline;
            return (derv + name + isVolatile + type + init + isConst + isId + isMult + isSeq, style);
        }

        /// <summary>
        /// Uses the same three-pass layout and spacing as RenderAttributes, but with the operation
        /// colour and Scope as the visibility symbol.
        /// </summary>
        private void RenderOperations(EntArchDiagramObject obj, IDrawer drawer, Theme theme)
        {
            var objOperations = obj.Element.GetOperationsAsync().Result.Where(IsOperationShow);
            var objBaseClasses = obj.Element.GetBaseClassesAsync().Result;
            var objOperationsOfBaseClasses = objBaseClasses.SelectMany(x => x.GetOperationsAsync().Result.Where(IsOperationShow));


            // This decides whether the operations separator is drawn, checking the base classes'
            // operations as RenderAttributes checks their attributes.
            if (objOperations.Any() || objOperationsOfBaseClasses.Any())
            {
                drawer.Path(new[] { Contour.Location + new Size(0, Row), Contour.Location + new Size(0, Row) + new Size(Contour.Width, 0) },
                            new StyleGroup() { Fill = Color.Black, Stroke = theme.ElementLine, StrokeOpacity = 100, StrokeWidth = 1 });
                Row += 1;

                TextColor = theme.ElementOperation;
                // Only unstereotyped own operations print here; stereotyped ones appear in the
                // grouped pass.
                foreach (var oper in objOperations)
                    if (string.IsNullOrWhiteSpace(oper.Stereotype))
                    {
                        Row += 3;

                        HorizAlign = HorizontalAlign.Left;
                        VerticAlign = VerticalAlign.None;
                        Margin = Rectangle.FromLTRB(5, 0, 0, 0);
                        RenderPrint(oper.Scope.ToChar().ToString());

                        var (operStr, fontOper) = FormatOperation(oper);
                        Margin = Rectangle.FromLTRB(22, 0, 0, 0);
                        if (fontOper.HasFlag(FontStyle.Underline)) FontStyle |= FontStyle.Underline;
                        RenderPrintLine(operStr);
                        FontStyle &= ~FontStyle.Underline;
                    }

                // Lists each direct base class's visible operations under an italic "::Name"
                // header when ShowInheritedOperations is on.
                if (DiagramCanvas.ShowsCompartments.ShowInheritedOperations)
                {
                    foreach (var baseClass in objBaseClasses)
                    {
                        var objOperOfParent = baseClass.GetOperationsAsync().Result.Where(IsOperationShow);
                        if (!objOperOfParent.Any()) continue;
                        Row += 6;
                        TextColor = Theme.ElementTextWithStereotype;
                        HorizAlign = HorizontalAlign.Left;
                        VerticAlign = VerticalAlign.None;
                        Margin = Rectangle.FromLTRB(5, 0, 0, 0);
                        FontStyle |= FontStyle.Italic;
                        RenderPrintLine("::" + baseClass.Name);
                        FontStyle &= ~FontStyle.Italic;

                        TextColor = theme.ElementOperation;

                        foreach (var oper in objOperOfParent)
                        {
                            Row += 3;

                            HorizAlign = HorizontalAlign.Left;
                            VerticAlign = VerticalAlign.None;
                            Margin = Rectangle.FromLTRB(5, 0, 0, 0);
                            RenderPrint(oper.Scope.ToChar().ToString());

                            var (operStr, fontOper) = FormatOperation(oper);
                            Margin = Rectangle.FromLTRB(22, 0, 0, 0);
                            if (fontOper.HasFlag(FontStyle.Underline)) FontStyle |= FontStyle.Underline;
                            RenderPrintLine(operStr);
                            FontStyle &= ~FontStyle.Underline;
                        }
                    }
                }

                // Groups by Stereotype, whereas the attribute pass groups by StereotypeEx; blank
                // keys are skipped.
                var opForGroup = objOperations.GroupBy(x => x.Stereotype);
                foreach (var gp in opForGroup)
                {
                    if (string.IsNullOrWhiteSpace(gp.Key)) continue;
                    Row += 7;
                    TextColor = Theme.ElementTextWithStereotype;
                    HorizAlign = HorizontalAlign.Left;
                    VerticAlign = VerticalAlign.None;
                    Margin = Rectangle.FromLTRB(12, 0, 0, 0);
                    RenderPrintLine("«" + gp.Key + "»");

                    TextColor = theme.ElementOperation;

                    foreach (var oper in gp)
                    {
                        Row += 3;

                        HorizAlign = HorizontalAlign.Left;
                        VerticAlign = VerticalAlign.None;
                        Margin = Rectangle.FromLTRB(5, 0, 0, 0);
                        RenderPrint(oper.Scope.ToChar().ToString());

                        var (operStr, fontOper) = FormatOperation(oper);
                        Margin = Rectangle.FromLTRB(22, 0, 0, 0);
                        if (fontOper.HasFlag(FontStyle.Underline)) FontStyle |= FontStyle.Underline;
                        RenderPrintLine(operStr);
                        FontStyle &= ~FontStyle.Underline;
                    }
                }

                // Adds trailing padding only when the separator was drawn.
                Row += 7;
            }
        }

        /// <summary>
        /// Parameters are listed by type only and fetched synchronously for each operation. "Find"
        /// with parameter types string and int, return type "Item" and IsConst set gives
        /// "Find(string, int): Item {readOnly}"; with no parameters it gives "Find(): Item".
        /// </summary>
        private (string, FontStyle) FormatOperation(EntArchOperation oper)
        {
            var name = oper.Name ?? "";
            var pars = "(" + string.Join(", ", oper.GetParametersAsync().Result.Select(x => x.Type)) + ")";
            var rtyp = ": " + oper.Type;
            var isConst = oper.IsConst ? " {readOnly}" : "";
            var style = FontStyle.Regular;
            if (oper.IsStatic) style = FontStyle.Underline;
            return (name + pars + rtyp + isConst, style);
        }

        /// <summary>
        /// Flags are added in the order root, leaf, specification, then multiplicity, and joined
        /// with a bare comma.
        /// </summary>
        private string FormatDetails(EntArchElement elm)
        {
            var list = new System.Collections.Generic.List<string>();

            if (elm.IsRoot) list.Add("root");
            if (elm.IsLeaf) list.Add("leaf");
            if (elm.IsSpec) list.Add("specification");
            if (!string.IsNullOrEmpty(elm.Multiplicity)) list.Add(elm.Multiplicity);

            return string.Join(',', list);
        }
    }
}
