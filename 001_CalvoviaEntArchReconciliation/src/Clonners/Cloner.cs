/*
 * Copies a branch of a repository in passes that share one list of original/clone pairs. The clone
 * pass walks the original tree depth-first, copies each entity in memory, inserts each copy into
 * its copied parent, and reports every pair through the sibling callback. Connectors between the
 * copied elements are cloned in their own pass. The insert pass then walks the copied tree
 * top-down and stores each node under its new owner. Later passes look up pairs by kind and
 * original Guid to connect copied connectors and to repoint diagram objects and links from
 * originals to clones. Every repository call blocks on Result or Wait, so a failed call surfaces
 * as an AggregateException on the calling thread.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.Own;
using Microsoft.Extensions.Logging;
using System.Reflection.Emit;

namespace Calvovia.EntArch.Reconciliation.Clonners;



public static class Cloner
{
    public const String ReferenceType = "Dependency";          // in repoDependncyTypeName
    public const String ReferenceStereotype = "Cloned";
    public const Char SiblinkSplitter = ';';
    /// <summary>
    /// One logger is shared by every method. It is null until a caller assigns it, and while it is
    /// null the null-conditional calls skip all logging.
    /// </summary>
    public static ILogger? _logger;

    // metoda pro rekurzivni klonovani podstromu
    public static EntArchBranchEntity CloneBranchChildren(this EntArchBranchEntity original, EntityKind kind,
        int deep, Action<EntArchWhatever, EntArchWhatever> sibling) =>
            original switch
            {
                EntArchPackage package => PackageClone(package, kind, deep, sibling),
                EntArchElement element => ElementClone(element, kind, deep, sibling),
                EntArchDiagram diagram => DiagramClone(diagram, deep, sibling),
                EntArchAttribute attribute => AttributeClone(attribute, deep, sibling),
                EntArchOperation operation => OperationClone(operation, kind, deep, sibling),
                _ => original
            };
            

    /// <summary>
    /// Clones the connectors that touch the elements in original, which must itself enumerate its
    /// children. Connectors are only copied and paired here, not connected. InsertConnectors later
    /// joins each copy to the copied ends and skips a copy whose other end lies outside the set.
    /// </summary>
    public static List<EntArchConnector> CloneConnectors(this EntArchBranchEntity original,
            Action<EntArchWhatever, EntArchWhatever> sibling)
    {
        _logger?.LogInformation("CloneConnectors starting");

        var result = new List<EntArchConnector>();     // vysledny seznam klonu spojovacich konektoru

        // The cast is checked before any connector is read, so a non-enumerable original throws
        // InvalidCastException without side effects.
        var source = original as IEnumerable<EntArchBranchEntity> ??
                     throw new InvalidCastException("Original must be IEnumerable!");
        // Only members of the sequence that are elements contribute connectors; packages, diagrams
        // and other members add none.
        var elementList = source.Where(x => x is EntArchElement).Cast<EntArchElement>().ToList();
        // A connector between two listed elements is returned by both of them. Deduplicating by Id
        // keeps the first one, so each connector is cloned and paired once. Example: elements A
        // and B sharing connector 7 give [7, 7], which reduces to [7].
        var orgConns = elementList.SelectMany(x => x.GetConnectorsAsync().Result)
            .Cast<EntArchConnector>()
            .DistinctBy(x => x.Id)
            .ToList();
        foreach (var org in orgConns)           // nesmi se vrtat v kolekci ktera se meni. proto se vytvori toList
        {
            _logger?.LogDebug("ConnectorClone {connector}", org.ToString());
            var cln = (EntArchConnector)org.Clone();
            result.Add(cln);
            // The pair is recorded under the original connector, which is how InsertConnectors and
            // CleanDiagramLinks later find this copy.
            sibling(org, cln);
        }

        _logger?.LogInformation("CloneConnectors finished");
        return result;
    }

    /// <summary>
    /// Lazily yields elements in source order, keeping the first element for each key; HashSet.Add
    /// returns false for a key already seen, which filters repeats out. Keys are compared by the
    /// default equality of TKey, and each enumeration starts with an empty set.
    /// </summary>
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source,
        Func<TSource, TKey> keySelector)
    {
        var seenKeys = new HashSet<TKey>();
        foreach (var element in source)
        {
            if (seenKeys.Add(keySelector(element)))
                yield return element;
        }
    }

    // original - tento objekt bude takze nakopirovan
    // target je kam
    // param je zda tam be mel nakopirovat i sebe, nebo jenom jeho podstrom
    // jestli include je true, nakopiruje se vcetne sebe
    // jestli false, tak nakopiruje jen podstrom (pouzije se v rekurzi a u referencni relace)
    public static string InsertBranchChildren(this EntArchBranchEntity clone, EntArchBranchEntity target,
        bool include) =>
            clone switch
            {
                EntArchPackage package => PackageInsert(package, (EntArchPackage)target, include),
                EntArchElement element => ElementInsert(element, (EntArchPackage)target, include),
                EntArchDiagram diagram => DiagramInsert(diagram, (EntArchPackage)target, include),
                EntArchAttribute attribute => AttributeInsert(attribute, (EntArchElement)target, include),
                EntArchOperation operation => OperationInsert(operation, (EntArchElement)target, include),
                _ => "wrong entity type"
            };

    /// <summary>
    /// Connects each cloned connector to the clones of its original's start and end elements, found
    /// through the element pairs. This needs the element clones to be in the list already. A pair
    /// whose objects are not both connectors, or whose ends have no clone, is logged and skipped,
    /// and that copy stays unconnected.
    /// </summary>
    public static string InsertConnectors(List<Siblink> siblinks)
    {
        _logger?.LogInformation("InsertConnectors starting");

        // Only connector pairs are processed here; the other pairs serve only as lookups for the
        // connector ends.
        foreach (var siblink in siblinks.Where(x => x.Kind == "cnc"))
        {
            if (siblink.OrgObj is not EntArchConnector org || siblink.ClnObj is not EntArchConnector cln)
            {
                _logger?.LogError("Connector siblinks mismatch");
                continue;
            }

            // SingleOrDefault gives null when an end element has no clone, but it throws if two
            // element pairs share that original Guid. The cast throws if a paired clone is not an
            // element.
            var clnStart =
                FindCloneElementAccordingOriginal(siblinks, org.StartElement).Cast<EntArchElement>().SingleOrDefault();
            var clnEnd =
                FindCloneElementAccordingOriginal(siblinks, org.EndElement).Cast<EntArchElement>().SingleOrDefault();
            if (clnStart == null || clnEnd == null)
            {
                _logger?.LogError("Connector cloned end not found");
                continue;
            }

            cln.ConnectAsync(clnStart, clnEnd).Wait();
            _logger?.LogDebug("InsertClone {connector}", cln.ToString());
        }

        _logger?.LogInformation("InsertConnectors finished");
        return null;
    }

    // vlozi sebe a do sebe korektni EntArchElements z Siblinks.
    public static void CleanConnectorsInsert(List<Siblink> siblinks)
    {
        _logger?.LogInformation("CleanConnectorsInsert starting");

        foreach (var siblink in siblinks)
        {
            // A copy InsertConnectors skipped (an end outside the copied set) was never stored.
            if (siblink.Kind == "cnc")
                if (siblink.ClnObj is EntArchConnector { Repository: not null } cln)
                {
                    _logger?.LogInformation("CleanConnectorsInsert siblink {siblink}", siblink.ToString());
                    // Copies the Ids of the end elements set by InsertConnectors into the stored
                    // id fields and writes the connector back, so this pass must follow
                    // InsertConnectors.
                    cln.StartId = cln.StartElement.Id;
                    cln.EndId = cln.EndElement.Id;
                    cln.UpdateAsync().Wait();
                    _logger?.LogInformation("CleanConnectorsInsert connector {connecotr}", cln.ToString());
                }
        }

        _logger?.LogInformation("CleanConnectorsInsert finished");
    }

    /// <summary>
    /// For each cloned diagram, repoints its objects to cloned elements and its links to cloned
    /// connectors. An object or link whose target was not cloned keeps pointing at the original.
    /// </summary>
    public static void CleanDiagramInsertClone(List<Siblink> siblinks)
    {
        _logger?.LogInformation("CleanDiagramInsertClone starting");

        foreach (var siblink in siblinks)
        {
            if (siblink.Kind == "dgr")
                if (siblink.ClnObj is EntArchDiagram dia)
                {
                    _logger?.LogInformation("CleanDiagramInsertClone siblink {siblink}", siblink.ToString());
                    // Both helpers read the Id of the clone found in the pair list, so the clones
                    // of elements and connectors must already be recorded there.
                    CleanDiagramObjects(siblinks, dia);
                    CleanDiagramLinks(siblinks, dia);
                }
        }

        _logger?.LogInformation("CleanDiagramInsertClone finished");
    }

    /*
     * Uvnitr je dulezite, co se deje s ukazateli na nove objekty.
     * a tak neni metoda void, ale vraci isertovany objekt, kteremu se ukazatele zmeni.
     * pokud ne, tak se cely puvodni podstrom zkopiruje, ale pak se do neho insertuje puvodni, a ne ten klon.
     */

    private static EntArchPackage PackageClone(EntArchPackage original, EntityKind kind, int deep,
        Action<EntArchWhatever, EntArchWhatever> sibling)
    {
        _logger?.LogInformation("PackageClone {package} starting", original.ToString());

        EntArchPackage cpy = (EntArchPackage)original.Clone();
        sibling(original, cpy);
        // deep counts the levels still to copy, and at zero only this package itself is copied.
        // Each child gets deep - 1, so deep 2 copies the package, its children and their children.
        // A negative deep never reaches zero and copies the whole subtree.
        if (deep == 0)
            return cpy;

        // Each child kind is copied only when its flag is set, and the same kind is passed down. A
        // kind without Packages therefore also stops the walk into subpackages.
        if (kind.HasFlag(EntityKind.Packages))
        {
            _ = cpy.GetPackagesAsync().Result;         // prazdny test na existenci potomku, aby se Insert vratil ID
            foreach (var item in original.GetPackagesAsync().Result)
            {
                // The child is cloned together with its own subtree before it is inserted, so the
                // copy is assembled bottom-up in memory.
                var clone = PackageClone(item, kind, deep - 1, sibling);
                cpy.InsertAsync(clone).Wait();
            }
        }

        if (kind.HasFlag(EntityKind.Elements))
        {
            _ = cpy.GetElementsAsync().Result;
            foreach (var item in original.GetElementsAsync().Result)
            {
                var clone = ElementClone(item, kind, deep - 1, sibling);
                cpy.InsertAsync(clone).Wait();
            }
        }

        if (kind.HasFlag(EntityKind.Diagrams))
        {
            _ = cpy.GetDiagramsAsync().Result;
            foreach (var item in original.GetDiagramsAsync().Result)
            {
                var clone = DiagramClone(item, deep - 1, sibling);
                cpy.InsertAsync(clone).Wait();
            }
        }

        _logger?.LogInformation("PackageClone {package} finished", original.ToString());
        return cpy;
    }

    private static EntArchElement ElementClone(EntArchElement original, EntityKind kind, int deep,
        Action<EntArchWhatever, EntArchWhatever> sibling)
    {
        _logger?.LogInformation("ElementClone {element} starting", original.ToString());

        var cpy = (EntArchElement)original.Clone();
        sibling(original, cpy);
        // Tagged values are copied before the depth check, so an element reached at depth zero
        // still keeps its tagged values.
        _ = cpy.GetTaggedValuesAsync().Result;
        foreach (var org in original.GetTaggedValuesAsync().Result)
        {
            var cln = (EntArchElementTaggedValue)org.Clone();
            sibling(org, cln);
            cpy.InsertAsync(cln).Wait();
        }

        // Example: with deep 1 on a package, its child elements get deep 0. They keep their tagged
        // values but get no nested elements, diagrams, attributes or operations.
        if (deep == 0)
            return cpy;

        if (kind.HasFlag(EntityKind.Elements))
        {
            _ = cpy.GetElementsAsync().Result;
            foreach (var item in original.GetElementsAsync().Result)
            {
                var clone = ElementClone(item, kind, deep - 1, sibling);
                cpy.InsertAsync(clone).Wait();
            }
        }

        if (kind.HasFlag(EntityKind.Diagrams))
        {
            _ = cpy.GetDiagramsAsync().Result;
            foreach (var item in original.GetDiagramsAsync().Result)
            {
                var clone = DiagramClone(item, deep - 1, sibling);
                cpy.InsertAsync(clone).Wait();
            }
        }

        if (kind.HasFlag(EntityKind.Attributes))
        {
            _ = cpy.GetAttributesAsync().Result;
            foreach (var item in original.GetAttributesAsync().Result)
            {
                // Each attribute copies its tagged values and constraints whatever depth it
                // receives.
                var clone = AttributeClone(item, deep - 1, sibling);
                cpy.InsertAsync(clone).Wait();
            }
        }

        if (kind.HasFlag(EntityKind.Operations))
        {
            _ = cpy.GetOperationsAsync().Result;
            foreach (var item in original.GetOperationsAsync().Result)
            {
                // The operation receives kind, so its parameters are copied only when the
                // Parameters flag is set.
                var clone = OperationClone(item, kind, deep - 1, sibling);
                cpy.InsertAsync(clone).Wait();
            }
        }

        _logger?.LogInformation("ElementClone {element} finished", original.ToString());

        return cpy;
    }

    private static EntArchDiagram DiagramClone(EntArchDiagram original, int deep,
        Action<EntArchWhatever, EntArchWhatever> sibling)
    {
        _logger?.LogInformation("DiagramClone {diagram} starting", original.ToString());

        EntArchDiagram cpy = (EntArchDiagram)original.Clone();
        sibling(original, cpy);
        _ = cpy.GetDiagramObjectsAsync().Result;
        foreach (var item in original.GetDiagramObjectsAsync().Result)
        {
            _logger?.LogDebug("DiagramObjectClone {diaobj}", item.ToString());
            // The copied object still names the original element; CleanDiagramObjects later sets
            // it to the cloned element's Id.
            var clnItem = (EntArchDiagramObject)item.Clone();
            sibling(item, clnItem);
            cpy.InsertAsync(clnItem).Wait();
        }

        _ = cpy.GetDiagramLinksAsync().Result;
        // Each pair holds the connector shown and its link (null where none is stored, so nothing
        // to copy). Only the link is copied here, and the connector is remapped later through the
        // "cnc" pairs.
        foreach (var (org, link) in original.GetDiagramLinksAsync().Result)
        {
            if (link == null) continue;
            _logger?.LogDebug("DiagramLinkClone {dialnk}", (org, link).ToString());
            var clnLink = (EntArchDiagramLink)link.Clone();
            sibling(link, clnLink);
            cpy.InsertAsync(clnLink).Wait();
        }

        // This check comes after all copying, so a diagram at depth zero still gets every object
        // and every non-null link.
        if (deep == 0)
            return cpy;

        _logger?.LogInformation("DiagramClone {diagram} finished", original.ToString());
        return cpy;
    }

    private static EntArchAttribute AttributeClone(EntArchAttribute original, int deep,
        Action<EntArchWhatever, EntArchWhatever> sibling)
    {
        _logger?.LogInformation("AttributeClone {attribute} starting", original.ToString());

        var cpy = (EntArchAttribute)original.Clone();
        sibling(original, cpy);
        _ = cpy.GetTaggedValuesAsync().Result;
        foreach (var org in original.GetTaggedValuesAsync().Result)
        {
            var cln = (EntArchAttributeTaggedValue)org.Clone();
            sibling(org, cln);
            cpy.InsertAsync(cln).Wait();
        }

        foreach (var org in original.GetConstraintsAsync().Result)
        {
            var cln = (EntArchAttributeConstraint)org.Clone();
            sibling(org, cln);
            cpy.InsertAsync(cln).Wait();
        }

        // Everything an attribute owns is copied above, so reaching depth zero here leaves nothing
        // out.
        if (deep == 0)
            return cpy;

        _logger?.LogInformation("AttributeClone {attribute} finished", original.ToString());

        return cpy;
    }

    private static EntArchOperation OperationClone(EntArchOperation original, EntityKind kind, int deep,
        Action<EntArchWhatever, EntArchWhatever> sibling)
    {
        _logger?.LogInformation("OperationClone {operation} starting", original.ToString());

        var cpy = (EntArchOperation)original.Clone();
        sibling(original, cpy);
        _ = cpy.GetTaggedValuesAsync().Result;
        foreach (var org in original.GetTaggedValuesAsync().Result)
        {
            var cln = (EntArchOperationTaggedValue)org.Clone();
            sibling(org, cln);
            cpy.InsertAsync(cln).Wait();
        }

        // The depth check comes after this block, so parameters are copied at any depth whenever
        // the flag is set.
        if (kind.HasFlag(EntityKind.Parameters))
        {
            _ = cpy.GetParametersAsync().Result;
            foreach (var item in original.GetParametersAsync().Result)
            {
                var clone = ParameterClone(item, deep - 1, sibling);
                cpy.InsertAsync(clone).Wait();
            }
        }

        if (deep == 0)
            return cpy;

        _logger?.LogInformation("OperationClone {operation} starting", original.ToString());
        return cpy;
    }

    private static EntArchParameter ParameterClone(EntArchParameter original, int deep,
        Action<EntArchWhatever, EntArchWhatever> sibling)
    {
        _logger?.LogInformation("ParameterClone {parameter} starting", original.ToString());

        var cpy = (EntArchParameter)original.Clone();
        sibling(original, cpy);
        // Each tagged value is paired through sibling before it is inserted, the same as with the
        // other owners.
        foreach (var org in original.GetTaggedValuesAsync().Result)
        {
            var cln = (EntArchParameterTaggedValue)org.Clone();
            sibling(org, cln);
            cpy.InsertAsync(cln).Wait();
        }

        if (deep == 0)
            return cpy;


        _logger?.LogInformation("ParameterClone {parameter} finished", original.ToString());
        return cpy;
    }

    //clone - objek k vlozeni
    //target - vlozi sebe a do sebe
    private static string PackageInsert(EntArchPackage clone, IOwnPackages target, bool include)
    {
        _logger?.LogInformation("PackageInsert {package} starting", clone.ToString());

        // With include set, the clone is stored under target and then becomes the owner of its own
        // children. Without it, the clone's children are stored directly under target. Example: P
        // with children Q and R, inserted under T with include false, stores Q and R under T and
        // leaves P out.
        if (include)
        {
            _ = target.GetPackagesAsync().Result;                // nacte svoje potomky
            target.InsertAsync(clone).Wait();
            target = clone;
        }
        else
        {
            _logger?.LogDebug("Package itself is not copied / included");
        }

        // target is not null here, so this test only binds it. The element and diagram checks
        // below depend on whether the current owner also implements those interfaces.
        if (target is { } packageOwner)
            foreach (var item in clone.GetPackagesAsync().Result)
                _ = PackageInsert(item, packageOwner, true);

        if (target is IOwnElements elementOwner)
            foreach (var item in clone.GetElementsAsync().Result)
                _ = ElementInsert(item, elementOwner, true);

        if (target is IOwnDiagrams diagramOwner)
            foreach (var item in clone.GetDiagramsAsync().Result)
                _ = DiagramInsert(item, diagramOwner, true);

        _logger?.LogInformation("PackageInsert {package} finished", clone.ToString());
        return "";
    }

    private static string ElementInsert(EntArchElement clone, IOwnElements target, bool include)
    {
        _logger?.LogInformation("ElementInsert {element} starting", clone.ToString());

        if (include)
        {
            _ = target.GetElementsAsync().Result;                // nacte svoje potomky
            target.InsertAsync(clone).Wait();
            target = clone;

            // Tagged values are inserted only after the element itself is stored and only with
            // include set. Without it, the clone's own tagged values are not written.
            foreach (var item in clone.GetTaggedValuesAsync().Result)
            {
                clone.InsertAsync(item).Wait();
            }

        }
        else
        {
            _logger?.LogDebug("Element itself is not copied / included");
        }

        if (target is { } elementOwner)
            foreach (var item in clone.GetElementsAsync().Result)
                _ = ElementInsert(item, elementOwner, true);

        if (target is IOwnDiagrams diagramOwner)
            foreach (var item in clone.GetDiagramsAsync().Result)
                _ = DiagramInsert(item, diagramOwner, true);

        // Attributes and operations are always inserted with include true here; with include false
        // their insert methods do nothing but log.
        if (target is IOwnAttributes attributeOwner)
            foreach (var item in clone.GetAttributesAsync().Result)
                AttributeInsert(item, attributeOwner, true);

        if (target is IOwnOperations operationOwner)
            foreach (var item in clone.GetOperationsAsync().Result)
                OperationInsert(item, operationOwner, true);

        _logger?.LogInformation("ElementInsert {element} finished", clone.ToString());

        return "";
    }

    private static string DiagramInsert(EntArchDiagram clone, IOwnDiagrams target, bool include)
    {
        _logger?.LogInformation("DiagramInsert {diagram} starting", clone.ToString());

        if (include)
        {
            _ = target.GetDiagramsAsync().Result;
            target.InsertAsync(clone).Wait();
            // Objects and links are written only after the diagram itself is stored. With include
            // false, nothing of the diagram is stored.
            foreach (var item in clone.GetDiagramObjectsAsync().Result)
            {
                clone.InsertAsync(item).Wait();
                _logger?.LogDebug("DiagramObjectInsert {diaobj}", item.ToString());
            }

            foreach (var item in clone.GetDiagramLinksAsync().Result)
            {
                // Only the link half of each pair is inserted; the first half is the connector
                // that the link refers to.
                clone.InsertAsync(item.Item2).Wait();
                _logger?.LogDebug("DiagramLinkInsert {dialnk}", item.ToString());
            }
        }
        else
        {
            _logger?.LogDebug("Diagram itself is not copied / included");
        }

        _logger?.LogInformation("DiagramInsert {diagram} finished", clone.ToString());
        return "";
    }

    private static string AttributeInsert(EntArchAttribute clone, IOwnAttributes target, bool include)
    {
        _logger?.LogInformation("AttributeInsert {attribute} starting", clone.ToString());

        if (include)
        {
            _ = target.GetAttributesAsync().Result;
            target.InsertAsync(clone).Wait();

            foreach (var item in clone.GetTaggedValuesAsync().Result)
            {
                clone.InsertAsync(item).Wait();
            }

            foreach (var item in clone.GetConstraintsAsync().Result)
                clone.InsertAsync(item).Wait();

        }
        else
        {
            _logger?.LogDebug("Attribute itself is not copied / included");
        }

        _logger?.LogInformation("AttributeInsert {attribute} finished", clone.ToString());

        return "";
    }

    private static string OperationInsert(EntArchOperation clone, IOwnOperations target, bool include)
    {
        _logger?.LogInformation("OperationInsert {operation} starting", clone.ToString());

        if (include)
        {
            _ = target.GetOperationsAsync().Result;
            target.InsertAsync(clone).Wait();
            // Each parameter is stored, together with its tagged values, before the operation's
            // own tagged values are inserted.
            if (clone is IOwnParameters parameterOwner)
                foreach (var item in clone.GetParametersAsync().Result)
                    ParameterInsert(item, parameterOwner, true);


            foreach (var item in clone.GetTaggedValuesAsync().Result)
                clone.InsertAsync(item).Wait();

        }
        else
        {
            _logger?.LogDebug("Operation itself is not copied / included");
        }

        _logger?.LogInformation("OperationInsert {operation} finished", clone.ToString());
        return "";
    }

    private static string ParameterInsert(EntArchParameter clone, IOwnParameters target, bool include)
    {
        _logger?.LogInformation("ParameterInsert {parameter} starting", clone.ToString());

        if (include)
        {
            _ = target.GetParametersAsync().Result;
            target.InsertAsync(clone).Wait();
            foreach (var item in clone.GetTaggedValuesAsync().Result)
                clone.InsertAsync(item).Wait();
        }
        else
        {
            _logger?.LogDebug("Parameter itself is not copied / included");
        }

        _logger?.LogInformation("ParameterInsert {parameter} finished", clone.ToString());
        return "";
    }

    // metoda pro spravu ukazatelu na elementy
    private static void CleanDiagramObjects(List<Siblink> siblinks, EntArchDiagram diagram)
    {
        // Works on a cloned diagram whose objects still name the original elements. Each object
        // whose element has a clone gets that clone's Id and is written back. Example: an object
        // showing element A, cloned as A2, gets A2.Id, while an object showing element X outside
        // the copied branch keeps X.
        foreach (var diaobj in diagram.GetDiagramObjectsAsync().Result)
        {
            _logger?.LogDebug("CleanDiagramObjects {diaobj}", diaobj.ToString());
            var orgElement = diaobj.Element;
            // FirstOrDefault takes the first matching pair. A clone that is not an element becomes
            // null through as, and the object is then left unchanged.
            var clnElement =
                FindCloneElementAccordingOriginal(siblinks, orgElement).FirstOrDefault() as EntArchElement;
            if (clnElement != null)
            {
                _logger?.LogTrace("CleanDiagramObjects set {diaobj} ElementId to {}", diaobj.ToString(),
                    clnElement.Id);
                diaobj.ElementID = clnElement.Id;
                diaobj.UpdateAsync().Wait();
            }
        }
    }

    // metoda pro spravu ukazatelu na spojovaci konektory
    private static void CleanDiagramLinks(List<Siblink> siblinks, EntArchDiagram diagram)
    {
        foreach (var dialnk in diagram.GetDiagramLinksAsync().Result)
        {
            _logger?.LogDebug("CleanDiagramLinks {dialnk}", dialnk.ToString());
            // Item1 is the connector the copied link still refers to, and Item2 is the link
            // itself. Only Item2 is changed and written back.
            var orgConnector = dialnk.Item1;
            var clnConnector =
                FindCloneConnectorAccordingOriginal(siblinks, orgConnector).FirstOrDefault() as EntArchConnector;
            if (clnConnector != null)
            {
                _logger?.LogTrace("CleanDiagramLinks set {dialnk} ConnectorId to {}", dialnk.ToString(),
                    clnConnector.Id);
                dialnk.Item2.ConnectorID = clnConnector.Id;
                dialnk.Item2.UpdateAsync().Wait();
            }
        }
    }

    /// <summary>
    /// The query is lazy. It keeps pairs of kind "elm" whose original Guid matches orig, and the
    /// exception for a pair without a clone object is raised only when a caller enumerates that
    /// pair.
    /// </summary>
    private static IEnumerable<EntArchWhatever> FindCloneElementAccordingOriginal(List<Siblink> siblinks,
        EntArchElement orig) =>
        siblinks.Where(x => x.Kind == "elm").Where(x => x.OrgKey == orig.Guid)
            .Select(x => x.ClnObj ?? throw new Exception("Odkaz na klon musí být v Siblinks platný"));

    /// <summary>
    /// Works like the element lookup above, but over connector pairs of kind "cnc"; it is also lazy
    /// and throws only on enumeration.
    /// </summary>
    private static IEnumerable<EntArchWhatever> FindCloneConnectorAccordingOriginal(List<Siblink> siblinks,
        EntArchConnector orig) =>
        siblinks.Where(x => x.Kind == "cnc").Where(x => x.OrgKey == orig.Guid)
            .Select(x => x.ClnObj ?? throw new Exception("Odkaz na klon musí být v Siblinks platný"));

}
