/*
 * Models one entry of a reconciliation tree that pairs an original entity with its clone, and
 * turns that pair into what an original, clone and merge pane display. Kind selects the text
 * builder (item, property or plain node), Status decides which side shows which text, colour and
 * icon, and Choice alone drives the merge side. Filter hides a node by its status, scope or group
 * label, checked against a filter's switches. The extension methods walk Children recursively to
 * dump a node list as indented text or as JSON-like fragments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Text.Json;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Reconciliation.Comparators;

namespace Calvovia.EntArch.Reconciliation
{
    /// <summary>
    /// Common base with a protected constructor, so only derived node types can be created.
    /// </summary>
    public abstract class ReconsNode
    {
        protected ReconsNode() { }
    }

    /// <summary>
    /// Class ReconsModelTreeNode decrbes text that icon and status of tree stuct object
    /// </summary>
    public class ReconsTreeNode : ReconsNode
    {
        /// <summary>
        /// Either side may be null; the name and property text builders then fall back to empty
        /// text rather than failing.
        /// </summary>
        public EntArchTreeEntity Original = null;
        public EntArchTreeEntity Clone = null;

        public override string ToString()
        {
            // Produces a debug line such as "Name [ Diff  / Clone] : Order => Orders"; a missing
            // side's name shows as a single space.
            return Label + " [ " + Status.ToString() + "  / " + Choice.ToString() + "] : " + (Original?.Name ?? " ") +
                " => " + (Clone?.Name ?? " ");
        }
        // For item nodes returns item name with type
        public string OriginalItemText => Original?.Name
                    + (((Original is EntArchPackage)) ? " [" + Original.Type + (((Original as EntArchBranchEntity).Stereotype != "") ? (" / " + (Original as EntArchBranchEntity).Stereotype) : "") + "]" : "")
                    + (((Original is EntArchElement)) ? " [" + Original.Type + (((Original as EntArchBranchEntity).Stereotype != "") ? (" / " + (Original as EntArchBranchEntity).Stereotype) : "") + "]" : "")
                    + (((Original is EntArchDiagram)) ? " [" + Original.Type + (((Original as EntArchBranchEntity).Stereotype != "") ? (" / " + (Original as EntArchBranchEntity).Stereotype) : "") + "]" : "");

        /// <summary>
        /// Appends " [Type / Stereotype]" when the entity is a package, element or diagram, and
        /// drops " / Stereotype" when it equals "". For example, name "Order", type "Class" and
        /// stereotype "entity" give "Order [Class / entity]". A null Clone gives "", because
        /// concatenating a null string yields empty.
        /// </summary>
        public string CloneItemText => Clone?.Name
                    + (((Clone is EntArchPackage)) ? " [" + Clone.Type + (((Clone as EntArchBranchEntity).Stereotype != "") ? (" / " + (Clone as EntArchBranchEntity).Stereotype) : "") + "]" : "")
                    + (((Clone is EntArchElement)) ? " [" + Clone.Type + (((Clone as EntArchBranchEntity).Stereotype != "") ? (" / " + (Clone as EntArchBranchEntity).Stereotype) : "") + "]" : "")
                    + (((Clone is EntArchDiagram)) ? " [" + Clone.Type + (((Clone as EntArchBranchEntity).Stereotype != "") ? (" / " + (Clone as EntArchBranchEntity).Stereotype) : "") + "]" : "");

        /// <summary>
        /// The merge side echoes whichever side Choice picked; with no choice it is empty.
        /// </summary>
        public string MergeItemText =>
            Choice == ReconsNodeChoice.Original ? OriginalItemText :
            Choice == ReconsNodeChoice.Clone ? CloneItemText :
            "";

        // For prop node
        public string OriginalPropText => Label + " = " + WebUtility.HtmlDecode(Original?.GetType().GetProperty(Label)?.GetValue(Original, null)?.ToString() ?? "");

        /// <summary>
        /// Reads by reflection the property whose name equals Label and HTML-decodes its text, so
        /// Label must match a public property name exactly. A null entity, an unknown property or a
        /// null value leaves only "Label = ". For example, Label "Notes" holding "a &amp;amp; b"
        /// gives "Notes = a &amp; b".
        /// </summary>
        public string ClonePropText => Label + " = " + WebUtility
            .HtmlDecode(Clone?.GetType().GetProperty(Label)?.GetValue(Clone, null)?.ToString() ?? "");

        public string MergePropText =>
            Choice == ReconsNodeChoice.Original ? OriginalPropText :
            Choice == ReconsNodeChoice.Clone ? ClonePropText :
            "";

        // For mode node
        public string OriginalNodeText => Label;

        public string CloneNodeText => Label;

        /// <summary>
        /// Plain grouping nodes show the same Label on all three sides.
        /// </summary>
        public string MergeNodeText => Label;

        // For all types
        public string OriginalText =>
            Kind == ReconsNodeKind.Item ? OriginalItemText :
            Kind == ReconsNodeKind.Prop ? OriginalPropText :
            Kind == ReconsNodeKind.Node ? OriginalNodeText : "";

        /// <summary>
        /// Kind dispatches to the item, property or node builder; Kind None yields "".
        /// </summary>
        public string CloneText =>
            Kind == ReconsNodeKind.Item ? CloneItemText :
            Kind == ReconsNodeKind.Prop ? ClonePropText :
            Kind == ReconsNodeKind.Node ? CloneNodeText : "";

        public string MergeText =>
            Kind == ReconsNodeKind.Item ? MergeItemText :
            Kind == ReconsNodeKind.Prop ? MergePropText :
            Kind == ReconsNodeKind.Node ? MergeNodeText : "";

        /// <summary>
        /// Decides what the original pane shows for each status. Clone status borrows the clone
        /// text, Insert and None leave the pane blank, and the remaining statuses show the original
        /// text.
        /// </summary>
        public string OriginalStatusText =>
            Status == ReconsNodeStatus.Both ? OriginalText :
            Status == ReconsNodeStatus.Same ? OriginalText :
            Status == ReconsNodeStatus.Diff ? OriginalText :
            Status == ReconsNodeStatus.Orig ? OriginalText :
            Status == ReconsNodeStatus.Clone ? CloneText :
            Status == ReconsNodeStatus.Extra ? OriginalText :
            Status == ReconsNodeStatus.Insert ? "" :
            "";

        /// <summary>
        /// Applies the mirror rule to the clone pane. Orig status borrows the original text, Extra
        /// and None leave the pane blank, and the rest show the clone text.
        /// </summary>
        public string CloneStatusText =>
            Status == ReconsNodeStatus.Both ? CloneText :
            Status == ReconsNodeStatus.Same ? CloneText :
            Status == ReconsNodeStatus.Diff ? CloneText :
            Status == ReconsNodeStatus.Orig ? OriginalText :
            Status == ReconsNodeStatus.Clone ? CloneText :
            Status == ReconsNodeStatus.Extra ? "" :
            Status == ReconsNodeStatus.Insert ? CloneText :
            "";

        public string MergeStatusText => MergeText;

        /// <summary>
        /// Diff is blue on property rows and orange on other rows. Clone status paints the original
        /// side red, Extra green and Insert white; everything else is black.
        /// </summary>
        public Color OriginalColor =>
            Status == ReconsNodeStatus.Both ? Color.Black :
            Status == ReconsNodeStatus.Same ? Color.Black :
            Status == ReconsNodeStatus.Diff ? (Kind == ReconsNodeKind.Prop ? Color.Blue : Color.Orange) :
            Status == ReconsNodeStatus.Orig ? Color.Black :
            Status == ReconsNodeStatus.Clone ? Color.Red :
            Status == ReconsNodeStatus.Extra ? Color.Green :
            Status == ReconsNodeStatus.Insert ? Color.White :
            Color.Black;

        /// <summary>
        /// Sets the clone side colours: Orig red, Extra white and Insert green. Diff is coloured as
        /// on the original side, and everything else is black.
        /// </summary>
        public Color CloneColor =>
            Status == ReconsNodeStatus.Both ? Color.Black :
            Status == ReconsNodeStatus.Same ? Color.Black :
            Status == ReconsNodeStatus.Diff ? (Kind == ReconsNodeKind.Prop ? Color.Blue : Color.Orange) :
            Status == ReconsNodeStatus.Orig ? Color.Red :
            Status == ReconsNodeStatus.Clone ? Color.Black :
            Status == ReconsNodeStatus.Extra ? Color.White :
            Status == ReconsNodeStatus.Insert ? Color.Green :
            Color.Black;

        /// <summary>
        /// An Original choice is green, a Clone choice red, and no choice black.
        /// </summary>
        public Color MergeColor =>
            Choice == ReconsNodeChoice.Original ? Color.Green :
            Choice == ReconsNodeChoice.Clone ? Color.Red :
            Color.Black;

        // Icon indexes
        public int OriginalIcon =>
            Status == ReconsNodeStatus.Both ? (int)TreeNodeIcon.Unknown :
            Status == ReconsNodeStatus.Same ? (int)TreeNodeIcon.Same :
            Status == ReconsNodeStatus.Diff ? (int)TreeNodeIcon.Diff :
            Status == ReconsNodeStatus.Orig ? (int)TreeNodeIcon.Remove :
            Status == ReconsNodeStatus.Clone ? (int)TreeNodeIcon.Remove :
            Status == ReconsNodeStatus.Extra ? (int)TreeNodeIcon.Add :
            Status == ReconsNodeStatus.Insert ? (int)TreeNodeIcon.Selected :
            (int)TreeNodeIcon.Unknown;

        /// <summary>
        /// For Clone status this pane shows the add icon while the original pane shows remove. For
        /// Extra it shows selected against add, and for Insert add against selected. Both and None
        /// fall back to the unknown icon.
        /// </summary>
        public int CloneIcon =>
            Status == ReconsNodeStatus.Both ? (int)TreeNodeIcon.Unknown :
            Status == ReconsNodeStatus.Same ? (int)TreeNodeIcon.Same :
            Status == ReconsNodeStatus.Diff ? (int)TreeNodeIcon.Diff :
            Status == ReconsNodeStatus.Orig ? (int)TreeNodeIcon.Remove :
            Status == ReconsNodeStatus.Clone ? (int)TreeNodeIcon.Add :
            Status == ReconsNodeStatus.Extra ? (int)TreeNodeIcon.Selected :
            Status == ReconsNodeStatus.Insert ? (int)TreeNodeIcon.Add :
            (int)TreeNodeIcon.Unknown;

        /// <summary>
        /// The merge pane icon follows Choice only and ignores Status.
        /// </summary>
        public int MergeIcon =>
            Choice == ReconsNodeChoice.Original ? (int)TreeNodeIcon.Original :
            Choice == ReconsNodeChoice.Clone ? (int)TreeNodeIcon.Clone :
            (int)TreeNodeIcon.Unknown;

        public bool IsSame => (Status == ReconsNodeStatus.Same);

        public bool IsDiff => (Status == ReconsNodeStatus.Diff);

        /// <summary>
        /// Groups statuses the same way Filter's new and deleted switches do.
        /// </summary>
        public bool IsCloneOrInsert => (Status == ReconsNodeStatus.Clone || Status == ReconsNodeStatus.Insert);

        public bool IsOrigOrExtra => (Status == ReconsNodeStatus.Orig || Status == ReconsNodeStatus.Extra);

        public bool IsBasic => (Scope == ReconsNodeScope.Basic);

        public bool IsSpecial => (Scope == ReconsNodeScope.Special);

        public bool IsTechnical => (Scope == ReconsNodeScope.Technical);

        /// <summary>
        /// Holds the sub-nodes; a null list is treated as a leaf by ToTree and ToJson.
        /// </summary>
        public List<ReconsTreeNode> Children = null;

        public ReconsNodeScope Scope = ReconsNodeScope.None;

        public ReconsNodeKind Kind = ReconsNodeKind.None;

        public ReconsNodeStatus Status = ReconsNodeStatus.None;

        public ReconsNodeChoice Choice = ReconsNodeChoice.None;

        /// <summary>
        /// Filter matches group labels such as "Elements" or "connector" exactly; for property rows
        /// this is the property name read by reflection.
        /// </summary>
        public string Label = "Unknown";

        public ReconsTreeNode() : base()    { }

        /// <summary>
        /// Returns false at the first switch that is off and that this node matches, so a node is
        /// shown only if it passes the status, scope and label checks alike. A node with None
        /// status, None scope and an unrecognised label always passes.
        /// </summary>
        public bool Filter(TreeNodeFilter filter)
        {
            // Filter by status group
            if (!filter.ShowUnchanged && (Status == ReconsNodeStatus.Same)) return false;
            if (!filter.ShowChanged && (Status == ReconsNodeStatus.Diff)) return false;
            if (!filter.ShowNew && (Status == ReconsNodeStatus.Clone || Status == ReconsNodeStatus.Insert)) return false;
            if (!filter.ShowDeleted && (Status == ReconsNodeStatus.Orig || Status == ReconsNodeStatus.Extra)) return false;

            // Filter by problem group
            if (!filter.ShowBasicProperties && (Scope == ReconsNodeScope.Basic)) return false;
            if (!filter.ShowSpecialProperties && (Scope == ReconsNodeScope.Special)) return false;
            if (!filter.ShowTechnicalProperties && (Scope == ReconsNodeScope.Technical)) return false;

            // Filter by kind group
            if (!filter.ShowSubElements && (Label == "Elements")) return false;
            if (!filter.ShowSubDiagrams && (Label == "Diagrams")) return false;
            if (!filter.ShowPackages && (Label == "Packages")) return false;
            if (!filter.ShowAttributes && (Label == "Attributes")) return false;
            if (!filter.ShowOperations && (Label == "Operations")) return false;
            // Relations are matched by the lowercase label "connector", unlike the capitalised
            // group labels above.
            if (!filter.ShowRelations && (Label == "connector")) return false;

            return true;
        }
    }

    public static class ReconsTreeNodeExtensions
    {
        /// <summary>
        /// Indent is raised before use, so top-level nodes get 4 spaces and each deeper level 4
        /// more; for example, a child of a root line starts with 8 spaces. A null Children list
        /// concatenates as empty, which ends the recursion.
        /// </summary>
        public static string ToTree(this List<ReconsTreeNode> nodes, int indent = 0)
        {
            indent++;
            string text = "";
            foreach (var node in nodes)
            {
                text = text + new string(' ', 4 * indent) + node.ToString() + Environment.NewLine;
                text = text + node.Children?.ToTree(indent);
            }
            return text;
        }

        /// <summary>
        /// Each node becomes {"Label" : "ToString()"}, plus a "nodes" array of its encoded children
        /// when Children is set. Entries are joined by commas and the outer list is not wrapped in
        /// brackets; an empty list gives "".
        /// </summary>
        public static string ToJson(this List<ReconsTreeNode> nodes)
        {
            string json = "";
            foreach (var node in nodes)
            {
                json = json + "{\"" + JsonEncodedText.Encode(node.Label) + "\" : \"" + JsonEncodedText.Encode(node?.ToString()) + "\"" +
                    ((node.Children != null) ? (", \"nodes\" : [" + node.Children?.ToJson() + "]") : "") +
                        "},";
            }
            // Drops the comma left after the last entry; each nested children array is trimmed by
            // its own recursive call.
            json = json.TrimEnd(',');
            return json;
        }
    }
}
