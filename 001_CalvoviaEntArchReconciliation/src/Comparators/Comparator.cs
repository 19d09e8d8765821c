/*
 * Compares an original model tree with a cloned copy and turns the result into reconciliation
 * nodes; it also lists clone-tracking tuples and compares diagram objects. BuildCompareTree starts
 * one comparison per cloned branch: it finds the branch's original through the siblink list and
 * calls CompareTree with two lookups that capture that list. CompareTree pairs the entries of one
 * level through those lookups and asks the CompareTreeEntityProperties overloads for one row per
 * compared field. For each pair it also calls CompareTreeEntityChildren, which calls CompareTree
 * again for each child collection, so the same lookups travel down the whole subtree. Pairs get
 * Same or Diff, unpaired originals Extra or Orig, unpaired clones Insert or Clone, and any
 * non-Same status below turns its parents Diff. All methods are static and keep no fields, and
 * every repository read blocks on .Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvovia.EntArch.Reconciliation.Clonners;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Reconciliation.Comparators;

/// <summary>
/// offers functions tio compare multiple entitys with each other and detemine similariy and differnces
/// in the entitys and their sub-children
/// </summary>
public class Comparator
{ /// <summary>
    /// compares two trees and creats a new tree containing all 
    /// information about the similarities and differences
    /// </summary>
    /// <param name="originals">wedges of nodes from the orginal tree</param>
    /// <param name="clones">wedges of nodes from the clone tree</param>
    /// <param name="label">the label of the reons-tree</param>
    /// <param name="origSibling">a function to find the sibling in the orginals given a clone</param>
    /// <param name="cloneSibling">a function to find the sibling in the clones given an orginal</param>
    /// <returns>a Reconliation-tree containing infomation about the similarities and differences between the original and the given clone</returns>
    public static List<ReconsTreeNode> CompareTree(
        IEnumerable<EntArchTreeEntity> originals,
        IEnumerable<EntArchTreeEntity> clones,
        string label,
        Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> origSibling,
        Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> cloneSibling
        )
    {
        // Holds the item nodes of this level. Each original adds exactly one node in the first
        // loop, whether paired or not. After that, only clones the first loop could not account
        // for are added. At the end the list is replaced by a list holding at most one collection
        // node that wraps these items.
        var nodes = new List<ReconsTreeNode>();
        // A repository may map its rows anew on each pass, and pairs are compared by reference
        // below, so each side is read once.
        originals = originals.ToList();
        clones = clones.ToList();

        //nodes in the original-tree
        foreach (var original in originals)
        {
            // The lookup returns null when it recognises the entity type but finds no partner. In
            // that case the original is reported with all its property rows marked Extra and no
            // children are compared.
            var pair = cloneSibling(original, clones);
            
            //if there is no node of the same kind in the clone it is marked as a added item
            if (pair == null)
            {
                // With the clone side null, every row compares a present value with null and comes
                // out Diff, or Same where that property is itself null. The loop then overwrites
                // every row with Extra, so the rows read as belonging to this original alone,
                // whatever the comparison gave.
                var children = CompareTreeEntityProperties(original, null);
                foreach (var x in children) x.Status = ReconsNodeStatus.Extra;
                // Label is the collection label of this call, not a per-item name. Every item made
                // by one call shares it, e.g. each attribute item under an element carries
                // "Attributes", as its parent collection node does.
                nodes.Add(new ReconsTreeNode
                {

                    Original = original,
                    Clone = null,
                    Label = label,
                    Status = ReconsNodeStatus.Extra,
                    Kind = ReconsNodeKind.Item,
                    Children = children
                }
                );

                continue;
            }
            // The lookup's answer is accepted only if it is one of the clones passed in, compared
            // with ==. SingleOrDefault throws InvalidOperationException if that same object
            // appears twice in clones. An answer from outside this collection leads to the Orig
            // branch below.
            var clone = clones.SingleOrDefault(x => x == pair);

            //if there is no clone with the same identifier in the orginal, but there is one with the same 
            //name it only belongs to the original
            if (clone == null)
            {
                // Orig differs from Extra only in the status written. Here the lookup did name a
                // partner, but that partner is not among the clones given for this level, so the
                // original is still reported on its own, with property rows only and no child
                // collections.
                var children = CompareTreeEntityProperties(original, null);
                foreach (var x in children) x.Status = ReconsNodeStatus.Orig;
                var reconsNode = new ReconsTreeNode
                {
                    Original = original,
                    Clone = null,
                    Label = label,
                    Status = ReconsNodeStatus.Orig,
                    Kind = ReconsNodeKind.Item,
                    Children = children
                };

                nodes.Add(reconsNode);
                continue;
            }

            //both trees have an similar value
            //we compare the tree entitys own properties
            var innerChildren = CompareTreeEntityProperties(original, clone);

            //and we compare the children of the tree enitys
            innerChildren.AddRange(CompareTreeEntityChildren(
                original,
                clone,
                origSibling,
                cloneSibling));

            // An item is Diff as soon as any row or nested collection node is not Same, so an
            // Extra, Orig, Insert or Clone entry anywhere below also counts. Example: all property
            // rows are Same, but one attribute exists only in the clone; the "Attributes"
            // collection node becomes Diff, and so does this item.
            var node = new ReconsTreeNode
            {
                Original = original,
                Clone = clone,
                Label = label,
                Status = innerChildren.Where(x => x.Status != ReconsNodeStatus.Same).Any() ? ReconsNodeStatus.Diff : ReconsNodeStatus.Same,
                Kind = ReconsNodeKind.Item,
                Children = innerChildren
            };
            nodes.Add(node);
        }

        //nodes in the clone-tree
        foreach (var clone in clones)
        {
            // The reverse lookup asks, for each clone, which original it belongs to. Each clone
            // adds at most one node here; clones that the first loop already covered through their
            // original add none.
            var pair = origSibling(clone, originals);

            //if there is no complement in the orginal, this clone only belongs to the clone
            if (pair == null)
            {
                // Insert marks a clone for which the reverse lookup knows no original at all. Its
                // rows compare null with the clone's values and are then overwritten with Insert,
                // the mirror of the Extra case above.
                var children = CompareTreeEntityProperties(null, clone);
                foreach (var x in children) x.Status = ReconsNodeStatus.Insert;
                nodes.Add(new ReconsTreeNode
                {
                    Original = null,
                    Clone = clone,
                    Label = label,
                    Status = ReconsNodeStatus.Insert,
                    Kind = ReconsNodeKind.Item,
                    Children = children
                }
                );

                continue;
            }
            // Same == match as in the first loop, and it throws the same way if the original
            // appears twice. When the original is found, the loop adds nothing for this clone,
            // because that pair already got its node from the first loop.
            var original = originals.SingleOrDefault(x => x == pair);
            
            //if there is no clone with the same identifier as in the orginal, but there is one with the same
            //name, this clone is new and betongs only to the clones
            if (original == null)
            {
                // Clone marks a clone whose partner the lookup named, but which is not among the
                // originals passed in for this level. It mirrors Orig: rows are overwritten and no
                // child collections are compared.
                var children = CompareTreeEntityProperties(null, clone);
                foreach (var x in children) x.Status = ReconsNodeStatus.Clone;
                nodes.Add(new ReconsTreeNode
                {
                    Original = null,
                    Clone = clone,
                    Label = label,
                    Status = ReconsNodeStatus.Clone,
                    Kind = ReconsNodeKind.Item,
                    Children = children
                }
                );

                continue;
            }
        }

        //optional: to allow for mutiple kinds of trees in one reconsilitaion tree,
        //put trees of unique kinds into a collection node
        if (nodes.Count > 0)
        {
            // The wrapper is a Node-kind entry with no Original or Clone. It carries the label and
            // all items of this level, with the same Diff rule as an item. An empty level returns
            // an empty list, so an element with no operations gets no "Operations" node, and
            // callers always get zero or one element back.
            nodes = new List<ReconsTreeNode>
            {
                new ReconsTreeNode
                {
                    Original = null,
                    Clone = null,
                    Label = label,
                    Status = nodes.Where(x => x.Status != ReconsNodeStatus.Same).Any() ? ReconsNodeStatus.Diff : ReconsNodeStatus.Same,
                    Kind = ReconsNodeKind.Node,
                    Children = nodes
                }
            };
        }
        return nodes;
    }


    #region Compare Diagram
    /// <summary>
    /// an special case for diagrams where an diagram itself has children
    /// </summary>
    public static List<ReconsDiagramNode> CompareDiagram(
        List<EntArchDiagramObject> original, 
        List<EntArchDiagramObject> clone)
    {
        // Collects one flat node per original object, then one per clone not accounted for. Unlike
        // CompareTree there is no collection node, no label and no property rows, only a status
        // per object pair or single object.
        List<ReconsDiagramNode> diag = new();
        foreach (var old in original)
        {
            // A diagram object is matched through its element's "Dependency" connectors with
            // stereotype "Cloned", one for each time the element was cloned. An element without
            // one counts as Extra. The lookup blocks on .Result.
            var pairs = old.Element.GetConnectorsAsync(false).Result.Where(x => x.Type == "Dependency" && x.Stereotype == "Cloned").ToList();
            // Extra means the original's element has no "Cloned" dependency at all, so no clone
            // was ever recorded for it. Its diagram object is reported without a partner.
            if(pairs.Count == 0)
            {
                diag.Add(new ReconsDiagramNode
                {
                    Original = old,
                    Clone = null,
                    Status = ReconsNodeStatus.Extra
                });
                continue;
            }


            // On the original side the clone is the StartId of one of those connectors, picked
            // among the given clone objects. Element must be an EntArchBranchEntity, or the cast
            // throws. SingleOrDefault throws if two clone objects show the same element.
            var cl = clone.SingleOrDefault(x => pairs.Any(pair => ((EntArchBranchEntity)x.Element).Id == pair.StartId));
            // Orig means the connectors show the element was cloned, but none of the clone objects
            // passed in shows any of those cloned elements.
            if(cl == null)
            {
                diag.Add(new ReconsDiagramNode
                {
                    Original = old,
                    Clone = null,
                    Status = ReconsNodeStatus.Orig
                });
                continue;
            }
            
            //there is/are clone/s 
            var nodeStatus = CompareDiagramObject(old, cl);
            // A pair's status comes only from the bounds check in CompareDiagramObject. Which
            // diagram the objects sit on, and anything else about them, does not count.
            diag.Add(new ReconsDiagramNode()
            {
                Original = old,
                Clone = cl,
                Status = nodeStatus
            });
        }

        // A clone whose original is found by EndId adds nothing in this loop, whatever the first
        // loop decided for that original. Only clones with no connector, or with one pointing
        // outside the given originals, are reported here.
        foreach(var cle in clone)
        {
            // On the clone side the connector is the one starting at the clone's element. The
            // original is found by EndId, the opposite end from the lookup above.
            var pair = cle.Element.GetConnectorsAsync(false).Result.SingleOrDefault(x => x.Type == "Dependency" && x.Stereotype == "Cloned" && x.StartId == cle.ElementID);
            // Insert means the clone's element has no outgoing "Cloned" dependency, so it was not
            // produced by cloning. SingleOrDefault throws if the element starts two such
            // connectors.
            if(pair == null)
            {
                diag.Add(new ReconsDiagramNode
                {
                    Original = null,
                    Clone = cle,
                    Status = ReconsNodeStatus.Insert
                });
                continue;
            }

            // The same cast as in the first loop applies: every original object's Element must be
            // an EntArchBranchEntity. SingleOrDefault throws if two original objects show the
            // element at EndId.
            var ori = original.SingleOrDefault(x => ((EntArchBranchEntity)x.Element).Id == pair.EndId);
            // Clone means the connector names an original element, but no original object passed
            // in shows it. It is the mirror of the Orig case in the first loop.
            if(ori == null)
            {
                diag.Add(new ReconsDiagramNode
                {
                    Original = null,
                    Clone = cle,
                    Status = ReconsNodeStatus.Clone
                });
                continue;
            }
        }

        return diag;
    }

    /// <summary>
    /// Only the four bounds are compared, and the result is only ever Same or Diff. Example: Left
    /// 100 and 100, Top 40 and 60 gives Diff; an object with equal bounds is Same even if its other
    /// settings differ.
    /// </summary>
    public static ReconsNodeStatus CompareDiagramObject(EntArchDiagramObject original, EntArchDiagramObject clone)
    {
        var status = ReconsNodeStatus.Same;
        if (original.Left != clone.Left)
            status = ReconsNodeStatus.Diff;
        if (original.Top != clone.Top)
            status = ReconsNodeStatus.Diff;
        if (original.Right != clone.Right)
            status = ReconsNodeStatus.Diff;
        if (original.Bottom != clone.Bottom)
            status = ReconsNodeStatus.Diff;
        return status;
    }
    #endregion

    /// <summary>
    /// fetches all tree-entity siblings of the given tree-entity collcetion
    /// </summary>
    /// <param name="clones">a wedge of clones from wich all siblings are to be fetched from</param>
    /// <returns>a collection containing the siblings</returns>
    public static List<(string, string, string)> GetSiblings(IEnumerable<EntArchTreeEntity> clones) =>
        clones.SelectMany(c => c switch
        {
            EntArchPackage p => GetPackageSiblings(p),
            EntArchElement e => GetElementSiblings(e),
            EntArchDiagram d => GetDiagramSiblings(d),
            _ => throw new NotImplementedException()
        }).ToList();

    /// <summary>
    /// fetches the siblings of a package
    /// </summary>
    /// <param name="package">the package to fetch the siblings from</param>
    /// recursivly calls the function on all the packages chilren and returns all information about the siblings
    public static List<(string, string, string)> GetPackageSiblings(EntArchPackage package)
    {
        // Pre-order walk: the package's own tuple comes first, then everything under its
        // sub-packages, then its elements, then its diagrams. Example: a package P holding element
        // E, whose Cloned connector has one note line, and diagram D gives [P's tuple, E's line,
        // D's tuple].
        List<(string, string, string)> collection = new();
        // The package's tuple is the literal tag "pck" followed by its Version and Guid, in that
        // order.
        collection.Add(("pck", package.Version, package.Guid));
        // Every entity returned by these loaders goes through GetSiblings, which throws
        // NotImplementedException for anything that is not a package, element or diagram.
        collection.AddRange(GetSiblings(package.GetPackagesAsync(false).Result));
        collection.AddRange(GetSiblings(package.GetElementsAsync(false).Result));
        collection.AddRange(GetSiblings(package.GetDiagramsAsync(false).Result));
        return collection;
    }

    /// <summary>
    /// Every non-empty line of the connector notes, split on Environment.NewLine, becomes one
    /// tuple. A notes text written with a different line ending stays one line.
    /// </summary>
    private static List<(string, string, string)> ParseElementClonedInformation(string notes) =>
        notes.Split([Environment.NewLine],StringSplitOptions.RemoveEmptyEntries).Select(x => ParseLineClonedInformation(x)).ToList();

    /// <summary>
    /// Fields are returned exactly as split, without trimming. If Environment.NewLine is "\n" and
    /// the notes use "\r\n", the "\r" stays at the end of the third field.
    /// </summary>
    private static (string, string, string) ParseLineClonedInformation(string line)
    {
        // Each line must contain at least two ';' separators, or indexing throws
        // IndexOutOfRangeException; the caller drops the empty trailing line of the notes. Fields
        // after the third are ignored, so "a;b;c;d" gives ("a", "b", "c").
        var res = line.Split(';');

        return (res[0], res[1], res[2]);
    } 


    /// <summary>
    /// fetches the siblings of an element
    /// adds the information about the cloned element whereto this element belongs
    /// </summary>
    /// <param name="element">the element to fetch the siblings from</param>
    /// recursivly calls the functon on all packages children and returns all information about the siblings
    public static List<(string, string, string)> GetElementSiblings(EntArchElement element)
    {
        // An element's list starts empty. Its own entries, if any, come from the connector notes,
        // and the rest come from the walk below.
        List<(string, string, string)> collection = new();

        
        // Unlike packages and diagrams, an element adds no tuple of its own. Its entries come only
        // from the notes of its single outgoing "Cloned" connector. SingleOrDefault throws if there
        // are two such connectors, and an element without one adds nothing.
        var connector = element.GetConnectorsAsync(false).Result.SingleOrDefault(c => c.Stereotype == "Cloned" && c.StartId == element.Id);
        // Unlike the lookups in CompareDiagram, this filter does not check that the connector type
        // is "Dependency". Any connector with stereotype "Cloned" that starts at this element
        // counts.
        if (connector != null)
        {
            // Notes must not be null here, since the parser calls Split on it directly. Each
            // non-empty line becomes one tuple, in the order the lines appear.
            collection.AddRange(ParseElementClonedInformation(connector.Notes));
        }
        
        // Only nested elements and diagrams are walked. Other child kinds of an element add no
        // tuples.
        collection.AddRange(GetSiblings(element.GetElementsAsync(false).Result));
        collection.AddRange(GetSiblings(element.GetDiagramsAsync(false).Result));
        return collection;
    }

    /// <summary>
    /// fetches the siblings of an diagram
    /// </summary>
    /// <param name="diagram">the dgiagram to fetch the siblings from</param>
    public static List<(string, string, string)> GetDiagramSiblings(EntArchDiagram diagram)
    {
        // A diagram adds exactly one tuple, tagged "dgr" and followed by its Version and Guid, and
        // nothing below it is walked.
        List<(string, string, string)> collection = new();
        collection.Add(("dgr", diagram.Version, diagram.Guid));
        //with the current version of the code every diagram is alone
        return collection;
    }


    /// <summary>
    /// bulds the reconciliation-tree
    /// </summary>
    /// <param name="BranchesToCompare">a collection of the the clones and their identified orginals</param>
    /// <returns>a reconcilitation tree containig all branches with their differences</returns>
    public static List<ReconsTreeNode> BuildCompareTree(Dictionary<EntArchBranchEntity,List<Siblink>> BranchesToCompare)
    {
        // Collects one CompareTree result per branch that has a root siblink. Branches without one
        // are left out, so the result can be shorter than the dictionary.
        List<ReconsTreeNode> list = new();
        // Each entry pairs a cloned branch with the siblinks for its subtree. That one list is
        // captured by both lookups and used at every depth of the comparison. Output order follows
        // the dictionary's enumeration order.
        foreach (var (cln, sib) in BranchesToCompare)
        {
            // The original is loaded from the clone's own repository, so both trees must live in
            // the same repository for the key lookup to find it.
            IEntArchRepo repo = cln.Repository;

            // CompareTree takes collections, so the single clone is wrapped in a one-item list.
            // This is why the collection node below always exists.
            List<EntArchBranchEntity> clones = new() { cln };

            // The first siblink whose ClnKey equals the clone's Guid gives the original's key; any
            // later matches are ignored. Example: siblinks [(OrgKey "g1", ClnKey "g9")] and a
            // clone with Guid "g9" give key "g1".
            var key = sib.FirstOrDefault(x => x.ClnKey == cln.Guid)?.OrgKey;
            if (key == null)
            {
                // A clone branch with no root siblink produces no node at all, not even an Insert.
                continue;
            }

            // The loader is chosen by the clone's runtime type and reused with the same key, so a
            // package clone only ever pairs with a package. Any other type throws a plain
            // Exception, which stops the whole build.
            List<EntArchBranchEntity> orginals =
            [
                cln switch
                {
                    EntArchPackage pck => repo.GetPackageAsync(key).Result,
                    EntArchElement elm => repo.GetElementAsync(key).Result,
                    EntArchDiagram dgr => repo.GetDiagramAsync(key).Result,
                    _ => throw new Exception("Unknown type"),
                }
            ];
            // An original deleted since the copy was made is not found, so the clone compares as Insert.
            orginals.RemoveAll(x => x == null);

            // The label is empty because this wrapper is discarded below. First() takes the
            // collection node, which always exists because the clones list has one entry.
            list.Add(
                CompareTree(orginals, clones, "", 
                (clone, originals) => GetOriginalSibling(clone, originals, sib),
                (org, clones) => GetCloneSibling(org, clones, sib)).First());
        }
        // Unwraps each collection node to its first child, which is the item node of the original
        // (of the clone alone when the original is gone), so callers get one item per branch.
        return list.Select(x => x.Children.First()).ToList();

        //finds the original belonging to the given clone
        static EntArchTreeEntity GetOriginalSibling(EntArchTreeEntity clone, IEnumerable<EntArchTreeEntity> originals, List<Siblink> siblinks)
        {
            // Branch entities, parameters and tagged values are paired by Guid through the siblink
            // list, attribute constraints by their attributes' Ids (which the siblinks hold for
            // them) and their names. No entry for the key (an item added later) or no candidate
            // carrying it (an item removed) gives null, as does any other type: reported as having
            // no partner.
            if (clone is IHaveGuid branch)
            {
                // The siblink is found by the clone's Guid, and its OrgKey is then searched among
                // the candidates. Example: a clone "g9" with siblink (OrgKey "g1", ClnKey "g9")
                // returns the candidate whose Guid is "g1", or null if none has it.
                var siblink = siblinks.FirstOrDefault(s => s.ClnKey == branch.Guid);
                // FirstOrDefault returns the first candidate if two share the Guid. Every
                // candidate is cast to IHaveGuid, so the collection must hold only such entities.
                return originals.FirstOrDefault(o => ((IHaveGuid)o).Guid == siblink?.OrgKey);
            }
            if (clone is ITaggedValue tgv)
            {
                // Tagged values are checked only after IHaveGuid, so an entity implementing both
                // interfaces is paired by the IHaveGuid branch. Here the Guid comes from
                // ITaggedValue.
                var siblink = siblinks.FirstOrDefault(s => s.ClnKey == tgv.Guid);
                return originals.FirstOrDefault(o => ((ITaggedValue)o).Guid == siblink?.OrgKey);
            }
            if (clone is EntArchAttributeConstraint acn)
            {
                // The Kind filter keeps only constraint siblinks, so a key string from another
                // kind with the same text is never taken. The constraint's Id is compared as text,
                // through ToString on both sides.
                var siblink = siblinks.FirstOrDefault(s => s.Kind == Siblink.KindEntArchAttributeConstraint && s.ClnKey == acn.Id.ToString());
                // Name must match as well. If a constraint is renamed in the clone, neither lookup
                // finds a partner: the original is reported as Extra and the clone as Insert.
                return originals.FirstOrDefault(o => ((EntArchAttributeConstraint)o).Id.ToString() == siblink?.OrgKey && o.Name == acn.Name);
            }
            // Any type not listed above is never paired. In CompareTree such originals come out
            // Extra and such clones Insert.
            return null;
        }

        //finds the clone belonging to the given original
        static EntArchTreeEntity GetCloneSibling(EntArchTreeEntity original, IEnumerable<EntArchTreeEntity> clones, List<Siblink> siblinks)
        {
            // This mirrors GetOriginalSibling in the other direction: the siblink is found by
            // OrgKey and the candidate by ClnKey.
            if (original is IHaveGuid branch)
            {
                // If one original has several siblinks, only the first listed one is used, so it
                // names at most one clone.
                var siblink = siblinks.FirstOrDefault(s => s.OrgKey == branch.Guid);
                return clones.FirstOrDefault(c => ((IHaveGuid)c).Guid == siblink?.ClnKey);
            }
            if (original is ITaggedValue tgv)
            {
                var siblink = siblinks.FirstOrDefault(s => s.OrgKey == tgv.Guid);
                // Same cast rule as above: every clone candidate here must implement ITaggedValue.
                return clones.FirstOrDefault(c => ((ITaggedValue)c).Guid == siblink?.ClnKey);
            }
            if (original is EntArchAttributeConstraint acn)
            {
                var siblink = siblinks.FirstOrDefault(s => s.Kind == Siblink.KindEntArchAttributeConstraint && s.OrgKey == acn.Id.ToString());
                // Id and Name must both match, exactly as in the reverse lookup, so the two
                // directions agree on which constraints pair.
                return clones.FirstOrDefault(c => ((EntArchAttributeConstraint)c).Id.ToString() == siblink?.ClnKey && c.Name == acn.Name);
            }
            return null;
        }
    }

    #region EntityProperties
    /// <summary>
    /// Dispatches on the runtime type of whichever side is present. For a one-sided entity the cast
    /// of the null side stays null, so each property row compares a value with null. Such a row is
    /// Diff unless that property is itself null on the present side. Any type not listed throws
    /// KeyNotFoundException. A new entity type therefore needs a case here, or CompareTree fails
    /// on it.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityProperties(EntArchTreeEntity original, EntArchTreeEntity clone) => (original ?? clone) switch
    {
        EntArchPackage => CompareTreeEntityProperties((EntArchPackage)original, (EntArchPackage)clone),
        EntArchElement => CompareTreeEntityProperties((EntArchElement)original, (EntArchElement)clone),
        EntArchDiagram => CompareTreeEntityProperties((EntArchDiagram)original, (EntArchDiagram)clone),
        EntArchAttribute => CompareTreeEntityProperties((EntArchAttribute)original, (EntArchAttribute)clone),
        EntArchOperation => CompareTreeEntityProperties((EntArchOperation)original, (EntArchOperation)clone),
        EntArchParameter => CompareTreeEntityProperties((EntArchParameter)original, (EntArchParameter)clone),
        EntArchElementTaggedValue => CompareTreeEntityProperties((EntArchElementTaggedValue)original, (EntArchElementTaggedValue)clone),
        EntArchAttributeTaggedValue => CompareTreeEntityProperties((EntArchAttributeTaggedValue)original, (EntArchAttributeTaggedValue)clone),
        EntArchAttributeConstraint => CompareTreeEntityProperties((EntArchAttributeConstraint)original, (EntArchAttributeConstraint)clone),
        EntArchOperationTaggedValue => CompareTreeEntityProperties((EntArchOperationTaggedValue)original, (EntArchOperationTaggedValue)clone),
        EntArchParameterTaggedValue => CompareTreeEntityProperties((EntArchParameterTaggedValue)original, (EntArchParameterTaggedValue)clone),
        _ => throw new KeyNotFoundException(),
    };

    #endregion

    #region EntityChildren
    public static List<ReconsTreeNode> CompareTreeEntityChildren(EntArchTreeEntity original, EntArchTreeEntity clone, Func<EntArchTreeEntity, IReadOnlyCollection<EntArchTreeEntity>, EntArchTreeEntity> origSibling, Func<EntArchTreeEntity, IReadOnlyCollection<EntArchTreeEntity>, EntArchTreeEntity> cloneSibling)
    {
        // The typed overloads and CompareTree expect lookups over IEnumerable, but this method
        // receives lookups over IReadOnlyCollection. These adapters copy the siblings into a list
        // first. The list holds the same references, so a result still matches by == in
        // CompareTree.
        Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> origLookup = (entity, siblings) => origSibling(entity, siblings.ToList());
        Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> cloneLookup = (entity, siblings) => cloneSibling(entity, siblings.ToList());

        // Dispatch goes by the original's runtime type, with the clone converted by as.
        // CompareTree calls this only for pairs. Diagrams, tagged values and constraints fall to
        // the default case and get no child collections, so their items hold property rows only.
        return original switch
        {
            EntArchPackage o => CompareTreeEntityChildren(o, clone as EntArchPackage, origLookup, cloneLookup),
            EntArchElement o => CompareTreeEntityChildren(o, clone as EntArchElement, origLookup, cloneLookup),
            EntArchAttribute o => CompareTreeEntityChildren(o, clone as EntArchAttribute, origLookup, cloneLookup),
            EntArchOperation o => CompareTreeEntityChildren(o, clone as EntArchOperation, origLookup, cloneLookup),
            EntArchParameter o => CompareTreeEntityChildren(o, clone as EntArchParameter, origLookup, cloneLookup),
            _ => new()
        };
    }


    #region Attributes
    /// <summary>
    /// Each row is Kind Prop with Choice None, and compares one field with ==. Name through Alias
    /// are Basic; FQStereotype, StereotypeEx and StyleEx are Technical; the rest are Special.
    /// Example: if only UpperBound differs, that row is Diff and makes the attribute item Diff.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityProperties(EntArchAttribute original, EntArchAttribute clone) =>
    [ 
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Name",          Status = original?.Name          == clone?.Name          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic      },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Type",          Status = original?.Type          == clone?.Type          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic      },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Stereotype",    Status = original?.Stereotype    == clone?.Stereotype    ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic      },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Notes",         Status = original?.Notes         == clone?.Notes         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic      },

        new ReconsTreeNode { Original = original, Clone = clone, Label = "TreePos",       Status = original?.TreePos       == clone?.TreePos       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic      },

        new ReconsTreeNode { Original = original, Clone = clone, Label = "Alias",         Status = original?.Alias         == clone?.Alias         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic      },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "AllowDuplicates", Status = original?.AllowDuplicates == clone?.AllowDuplicates ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "ClassifierId",  Status = original?.ClassifierId  == clone?.ClassifierId  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Container",     Status = original?.Container     == clone?.Container     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Containment",   Status = original?.Containment   == clone?.Containment   ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Default",       Status = original?.Default       == clone?.Default       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "FQStereotype",  Status = original?.FQStereotype  == clone?.FQStereotype  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical  },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "IsCollection",  Status = original?.IsCollection  == clone?.IsCollection  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "IsConst",       Status = original?.IsConst       == clone?.IsConst       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "IsDerived",     Status = original?.IsDerived     == clone?.IsDerived     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "IsId",          Status = original?.IsId          == clone?.IsId          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "IsOrdered",     Status = original?.IsOrdered     == clone?.IsOrdered     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "IsStatic",      Status = original?.IsStatic      == clone?.IsStatic      ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Length",        Status = original?.Length        == clone?.Length        ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "LowerBound",    Status = original?.LowerBound    == clone?.LowerBound    ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Precision",     Status = original?.Precision     == clone?.Precision     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "RedefinedProperty", Status = original?.RedefinedProperty == clone?.RedefinedProperty ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Scale",         Status = original?.Scale         == clone?.Scale         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "StereotypeEx",  Status = original?.StereotypeEx  == clone?.StereotypeEx  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical  },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Style",         Status = original?.Style         == clone?.Style         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "StyleEx",       Status = original?.StyleEx       == clone?.StyleEx       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical  },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "SubsettedProperty", Status = original?.SubsettedProperty == clone?.SubsettedProperty ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "UpperBound",    Status = original?.UpperBound    == clone?.UpperBound    ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Visibility",    Status = original?.Visibility    == clone?.Visibility    ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,  Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special    },
    ];

    /// <summary>
    /// Adds at most two collection nodes, "Tagged Values" before "Constraints". Constraints are
    /// paired by Id and Name through the siblinks, so a renamed constraint shows up once as Extra
    /// and once as Insert.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityChildren(EntArchAttribute original, EntArchAttribute clone, Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> origSibling, Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> cloneSibling)
    {
        var children = new List<ReconsTreeNode>();
        // Both sides are loaded with .Result, so the calling thread blocks until each list
        // arrives.
        children.AddRange(CompareTree(
            original.GetTaggedValuesAsync(false).Result,
            clone.GetTaggedValuesAsync(false).Result,
            "Tagged Values",
            origSibling,
            cloneSibling));
        children.AddRange(CompareTree(
            original.GetConstraintsAsync(false).Result,
            clone.GetConstraintsAsync(false).Result,
            "Constraints",
            origSibling,
            cloneSibling));

        return children;
    }

    #endregion
    #region Attribute Tagged Value
    /// <summary>
    /// Tagged value rows compare Name, Value and Notes, all Basic. There are no child collections
    /// for these.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityProperties(EntArchAttributeTaggedValue original, EntArchAttributeTaggedValue clone) =>
    [ 
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Name",        Status = original?.Name        == clone?.Name        ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Value",       Status = original?.Value       == clone?.Value       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Notes",       Status = original?.Notes       == clone?.Notes       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
    ];

    #endregion
    #region Attribute Constraint
    /// <summary>
    /// Constraint rows compare Name, Type and Notes, all Basic.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityProperties(EntArchAttributeConstraint original, EntArchAttributeConstraint clone) =>
    [ 
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Name",        Status = original?.Name        == clone?.Name        ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Type",        Status = original?.Type        == clone?.Type        ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Notes",       Status = original?.Notes       == clone?.Notes       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
    ];

    #endregion
    #region Diagram
    /// <summary>
    /// Diagram rows compare only Name, Type and Stereotype. The diagram's contents are not part of
    /// the tree comparison.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityProperties(EntArchDiagram original, EntArchDiagram clone) =>
    [ 
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Name",        Status = original?.Name        == clone?.Name        ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Type",        Status = original?.Type        == clone?.Type        ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Stereotype",  Status = original?.Stereotype  == clone?.Stereotype  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
    ];

    /// <summary>
    /// Returns an empty list, matching the dispatcher, which has no diagram case either. A diagram
    /// item's children are therefore its three property rows only.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityChildren(EntArchDiagram original, EntArchDiagram clone, Func<EntArchTreeEntity, IReadOnlyCollection<EntArchTreeEntity>, EntArchTreeEntity> origSibling, Func<EntArchTreeEntity, IReadOnlyCollection<EntArchTreeEntity>, EntArchTreeEntity> cloneSibling)
    {
        return new List<ReconsTreeNode>();
    }

    #endregion
    #region Element
    /// <summary>
    /// Stereotype is Technical here, while every other overload files it under Basic. Row order
    /// follows the Add calls, so the first four rows of every element item are Name, Type,
    /// Stereotype and Notes.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityProperties(EntArchElement original, EntArchElement clone)
    {
        var children = new List<ReconsTreeNode>();
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Name",            Status = original?.Name             == clone?.Name             ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Type",            Status = original?.Type             == clone?.Type             ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Stereotype",      Status = original?.Stereotype       == clone?.Stereotype       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Notes",           Status = original?.Notes            == clone?.Notes            ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });

        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "TreePos",         Status = original?.TreePos          == clone?.TreePos          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });

        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Abstract",        Status = original?.Abstract         == clone?.Abstract         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "ActionFlags",     Status = original?.ActionFlags      == clone?.ActionFlags      ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Alias",           Status = original?.Alias            == clone?.Alias            ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "AssociationClassConnectorID",      Status = original?.AssociationClassConnectorID       == clone?.AssociationClassConnectorID  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Author",          Status = original?.Author           == clone?.Author           ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "ClassifierID",    Status = original?.ClassifierID     == clone?.ClassifierID     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "ClassifierName",  Status = original?.ClassifierName   == clone?.ClassifierName   ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "ClassifierType",  Status = original?.ClassifierType   == clone?.ClassifierType   ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Complexity",      Status = original?.Complexity       == clone?.Complexity       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "CompositeDiagram", Status = original?.CompositeDiagram  == clone?.CompositeDiagram  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Difficulty",      Status = original?.Difficulty       == clone?.Difficulty       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "ExtensionPoints", Status = original?.ExtensionPoints  == clone?.ExtensionPoints  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "GenFile",         Status = original?.GenFile          == clone?.GenFile          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Genlinks",        Status = original?.Genlinks         == clone?.Genlinks         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "GenType",         Status = original?.GenType          == clone?.GenType          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Header1",         Status = original?.Header1          == clone?.Header1          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Header2",         Status = original?.Header2          == clone?.Header2          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsActive",        Status = original?.IsActive         == clone?.IsActive         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsComposite",     Status = original?.IsComposite      == clone?.IsComposite      ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsLeaf",          Status = original?.IsLeaf           == clone?.IsLeaf           ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsNew",           Status = original?.IsNew            == clone?.IsNew            ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsRoot",          Status = original?.IsRoot           == clone?.IsRoot           ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsSpec",          Status = original?.IsSpec           == clone?.IsSpec           ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Locked",          Status = original?.Locked           == clone?.Locked           ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "MetaType",        Status = original?.MetaType         == clone?.MetaType         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "MiscData",        Status = original?.MiscData         == clone?.MiscData         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Multiplicity",    Status = original?.Multiplicity     == clone?.Multiplicity     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Persistence",     Status = original?.Persistence      == clone?.Persistence      ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Phase",           Status = original?.Phase            == clone?.Phase            ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Priority",        Status = original?.Priority         == clone?.Priority         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "PropertyType",   Status = original?.PropertyType     == clone?.PropertyType     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "PropertyTypeName", Status = original?.PropertyTypeName   == clone?.PropertyTypeName ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "RunState",       Status = original?.RunState         == clone?.RunState         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        // The label "Status" compares the element's own Status property. The Status on the left of
        // each initializer is the row's reconciliation status, a different member.
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Status",          Status = original?.Status           == clone?.Status           ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "StereotypeEx",    Status = original?.StereotypeEx     == clone?.StereotypeEx     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "StyleEx",        Status = original?.StyleEx          == clone?.StyleEx          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Subtype",         Status = original?.Subtype          == clone?.Subtype          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Tablespace",      Status = original?.Tablespace       == clone?.Tablespace       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Tag",             Status = original?.Tag              == clone?.Tag              ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Version",         Status = original?.Version          == clone?.Version          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Visibility",      Status = original?.Visibility       == clone?.Visibility       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });

        return children;
    }

    /// <summary>
    /// Adds up to five collection nodes in a fixed order: Elements, Diagrams, Attributes,
    /// Operations, Tagged Values. Nested elements come back through CompareTree and this method
    /// again, so the recursion follows the element nesting to any depth.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityChildren(EntArchElement original, EntArchElement clone, Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> origSibling, Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> cloneSibling)
    {
        var children = new List<ReconsTreeNode>();
        // The element loaders are called one after another and each blocks on .Result, so a deep
        // tree costs two blocking reads per child list per level.
        children.AddRange(CompareTree(original.GetElementsAsync(false).Result, clone.GetElementsAsync(false).Result, "Elements", origSibling, cloneSibling));
        children.AddRange(CompareTree(original.GetDiagramsAsync(false).Result, clone.GetDiagramsAsync(false).Result, "Diagrams", origSibling, cloneSibling));
        children.AddRange(CompareTree(original.GetAttributesAsync(false).Result, clone.GetAttributesAsync(false).Result, "Attributes", origSibling, cloneSibling));
        children.AddRange(CompareTree(original.GetOperationsAsync(false).Result, clone.GetOperationsAsync(false).Result, "Operations", origSibling, cloneSibling));
        children.AddRange(CompareTree(original.GetTaggedValuesAsync(false).Result, clone.GetTaggedValuesAsync(false).Result, "Tagged Values", origSibling, cloneSibling));

        return children;
    }

    #endregion
    #region Element TaggedValue
    /// <summary>
    /// Element tagged values compare Name, Value and Notes, all Basic.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityProperties(EntArchElementTaggedValue original, EntArchElementTaggedValue clone) =>
    [ 
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Name",        Status = original?.Name        == clone?.Name        ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Value",       Status = original?.Value       == clone?.Value       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Notes",       Status = original?.Notes       == clone?.Notes       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
    ];

    #endregion
    #region Operations
    /// <summary>
    /// Rows run from Name through Concurrency as Basic, except Code, which is Special. The flag
    /// fields are Special, and the style, stereotype and signature-related fields are Technical.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityProperties(EntArchOperation original, EntArchOperation clone)
    {
        var children = new List<ReconsTreeNode>();
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Name",        Status = original?.Name     == clone?.Name      ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Type",        Status = original?.Type     == clone?.Type      ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Stereotype",  Status = original?.Stereotype == clone?.Stereotype  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Notes",       Status = original?.Notes    == clone?.Notes     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });

        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "TreePos",     Status = original?.TreePos  == clone?.TreePos   ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });

        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Abstract",    Status = original?.Abstract == clone?.Abstract  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Behaviour",   Status = original?.Behaviour == clone?.Behaviour ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Code",        Status = original?.Code     == clone?.Code      ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Concurrency", Status = original?.Concurrency == clone?.Concurrency ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "FQStereotype", Status = original?.FQStereotype == clone?.FQStereotype ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsConst",     Status = original?.IsConst  == clone?.IsConst   ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsLeaf",      Status = original?.IsLeaf   == clone?.IsLeaf    ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsPure",      Status = original?.IsPure   == clone?.IsPure    ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsQuery",     Status = original?.IsQuery  == clone?.IsQuery   ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsRoot",      Status = original?.IsRoot   == clone?.IsRoot    ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsStatic",    Status = original?.IsStatic == clone?.IsStatic  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsSynchronized", Status = original?.IsSynchronized == clone?.IsSynchronized ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Special       });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "ReturnIsArray", Status = original?.ReturnIsArray == clone?.ReturnIsArray ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "StateFlags",  Status = original?.StateFlags == clone?.StateFlags ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "StereotypeEx", Status = original?.StereotypeEx == clone?.StereotypeEx ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Style",       Status = original?.Style    == clone?.Style     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "StyleEx",     Status = original?.StyleEx  == clone?.StyleEx   ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Throws",      Status = original?.Throws   == clone?.Throws    ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });
        // The label "Scope" compares the operation's own Scope property, while the Scope set to
        // Technical is the row's grouping member.
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Scope",       Status = original?.Scope    == clone?.Scope     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Technical     });

        return children;
    }

    /// <summary>
    /// Adds "Tagged Values" before "Parameters". Each paired parameter is compared again through
    /// its own overload, which adds the parameter's tagged values.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityChildren(EntArchOperation original, EntArchOperation clone, Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> origSibling, Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> cloneSibling)
    {
        var children = new List<ReconsTreeNode>();
        children.AddRange(CompareTree(original.GetTaggedValuesAsync(false).Result, clone.GetTaggedValuesAsync(false).Result, "Tagged Values", origSibling, cloneSibling));
        // Parameters go through the same lookups as any other entry, so a parameter without a
        // matching siblink is reported as Extra or Insert.
        children.AddRange(CompareTree(original.GetParametersAsync(false).Result, clone.GetParametersAsync(false).Result, "Parameters", origSibling, cloneSibling));

        return children;
    }
    #endregion
    #region Operation Parameter
    /// <summary>
    /// Every parameter row is filed under Basic, unlike attributes and operations, which split
    /// their fields into Basic, Special and Technical.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityProperties(EntArchParameter original, EntArchParameter clone)
    {
        var children = new List<ReconsTreeNode>();
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Name",        Status = original?.Name          == clone?.Name          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Type",        Status = original?.Type          == clone?.Type          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Stereotype",  Status = original?.Stereotype    == clone?.Stereotype    ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Notes",       Status = original?.Notes         == clone?.Notes         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });

        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "TreePos",     Status = original?.TreePos       == clone?.TreePos       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });

        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Alias",       Status = original?.Alias         == clone?.Alias         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "ClassifierId",Status = original?.ClassifierId  == clone?.ClassifierId  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Default",     Status = original?.Default       == clone?.Default       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsConst",     Status = original?.IsConst       == clone?.IsConst       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        // The label "Kind" compares the parameter's own Kind property. Kind = ReconsNodeKind.Prop
        // on the same line is the row's node kind.
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Kind",        Status = original?.Kind          == clone?.Kind          ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "StereotypeEx",Status = original?.StereotypeEx  == clone?.StereotypeEx  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Style",       Status = original?.Style         == clone?.Style         ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "StyleEx",     Status = original?.StyleEx       == clone?.StyleEx       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic         });

        return children;
    }
    
    /// <summary>
    /// A parameter's only child collection is its tagged values, so at most one node is added.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityChildren(EntArchParameter original, EntArchParameter clone, Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> origSibling, Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> cloneSibling)
    {
        var children = new List<ReconsTreeNode>();
        // This is the only loader here called in its parameterless form rather than with false.
        children.AddRange(CompareTree(original.GetTaggedValuesAsync().Result, clone.GetTaggedValuesAsync().Result, "Tagged Values", origSibling, cloneSibling));

        return children;
    }

    #endregion
    #region Operation TaggedValue
    /// <summary>
    /// Operation tagged values compare Name, Value and Notes, all Basic.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityProperties(EntArchOperationTaggedValue original, EntArchOperationTaggedValue clone) =>
    [ 
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Name",        Status = original?.Name        == clone?.Name        ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Value",       Status = original?.Value       == clone?.Value       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Notes",       Status = original?.Notes       == clone?.Notes       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
    ];

    #endregion
    #region Operation Parameter TaggedValue
    /// <summary>
    /// Parameter tagged values compare Name, Value and Notes, all Basic. These are the deepest
    /// entries reached by the tree comparison.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityProperties(EntArchParameterTaggedValue original, EntArchParameterTaggedValue clone) =>
    [ 
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Name",        Status = original?.Name        == clone?.Name        ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Value",       Status = original?.Value       == clone?.Value       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
        new ReconsTreeNode { Original = original, Clone = clone, Label = "Notes",       Status = original?.Notes       == clone?.Notes       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic },
    ];

    #endregion
    #region Package
    /// <summary>
    /// Every package row is Basic. Name, Type, Notes, Stereotype and Alias come first, then the
    /// remaining fields in alphabetical order.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityProperties(EntArchPackage original, EntArchPackage clone)
    {
        var children = new List<ReconsTreeNode>();
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Name",            Status = original?.Name        == clone?.Name        ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Type",            Status = original?.Type        == clone?.Type        ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Notes",           Status = original?.Notes       == clone?.Notes       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Stereotype",      Status = original?.Stereotype  == clone?.Stereotype  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Alias",           Status = original?.Alias       == clone?.Alias       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});

        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "BatchLoad",      Status = original?.BatchLoad   == clone?.BatchLoad   ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "BatchSave",      Status = original?.BatchSave   == clone?.BatchSave   ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "CodePath",       Status = original?.CodePath    == clone?.CodePath    ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Flags",          Status = original?.Flags       == clone?.Flags       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsControlled",   Status = original?.IsControlled== clone?.IsControlled? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsModel",       Status = original?.IsModel     == clone?.IsModel     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsNamespace",   Status = original?.IsNamespace == clone?.IsNamespace ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsProtected",   Status = original?.IsProtected == clone?.IsProtected ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "IsVersionControlled", Status = original?.IsVersionControlled == clone?.IsVersionControlled ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff, Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "LogXML",        Status = original?.LogXML      == clone?.LogXML      ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "Owner",         Status = original?.Owner       == clone?.Owner       ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "StereotypeEx",  Status = original?.StereotypeEx== clone?.StereotypeEx? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "TreePos",       Status = original?.TreePos     == clone?.TreePos     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "UMLVersion",     Status = original?.UMLVersion  == clone?.UMLVersion  ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "UseDTD",        Status = original?.UseDTD      == clone?.UseDTD      ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});
        children.Add(new ReconsTreeNode(){ Original = original, Clone = clone, Label = "XMLPath",        Status = original?.XMLPath     == clone?.XMLPath     ? ReconsNodeStatus.Same : ReconsNodeStatus.Diff,   Choice = ReconsNodeChoice.None, Kind = ReconsNodeKind.Prop, Scope = ReconsNodeScope.Basic});

        return children;
    }

    /// <summary>
    /// Adds up to three collection nodes in a fixed order, "Packages", "Elements", "Diagrams". A
    /// package has no tagged value collection here.
    /// </summary>
    public static List<ReconsTreeNode> CompareTreeEntityChildren(EntArchPackage original, EntArchPackage clone, Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> origSibling, Func<EntArchTreeEntity, IEnumerable<EntArchTreeEntity>, EntArchTreeEntity> cloneSibling)
    {
        var children = new List<ReconsTreeNode>();
        // Sub-packages recurse through CompareTree and back into this overload, so the whole
        // package hierarchy under a cloned branch is compared with one siblink list.
        children.AddRange(CompareTree(original.GetPackagesAsync(false).Result, clone.GetPackagesAsync(false).Result, "Packages", origSibling, cloneSibling));
        children.AddRange(CompareTree(original.GetElementsAsync(false).Result, clone.GetElementsAsync(false).Result, "Elements", origSibling, cloneSibling));
        children.AddRange(CompareTree(original.GetDiagramsAsync(false).Result, clone.GetDiagramsAsync(false).Result, "Diagrams", origSibling, cloneSibling));

        return children;
    }
    #endregion
    #endregion
}
