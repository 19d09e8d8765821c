/*
 * Wraps another IEntArchRepo and keeps one ConcurrentDictionary per entity kind, keyed by Guid, by
 * Id, or by a composite string built from parent id and name fields. Every read still calls the
 * wrapped repository and then passes the result through a GetOrAdd helper, so the cache mostly
 * decides which instance a caller gets back; two reads of the same item yield the same object.
 * Writes go through TryAddAsync, TryUpdateAsync and TryRemoveAsync, which call the repository's
 * CRUD method first and touch the dictionary only after it succeeds. For kinds such as issues,
 * risks, files and the constraints, reads fill a cache but writes pass straight through, so those
 * dictionaries change only on reads. No entry expires. Entries leave only on a delete or on a null
 * single-element read, and they are replaced only on an update.
 */
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;
using Calvovia.EntArch.Repository.Interfaces.Skeleton;
using Calvovia.EntArch.Repository.Repository.EF.Core;
using System.Collections.Concurrent;

namespace Calvovia.EntArch.Repository.Repository.Cache;

/// <summary>
/// Caching decorator over another IEntArchRepo. Writes go to the wrapped repository first, and the
/// cache changes only when that call returns null. Reads fill the cache with whatever the
/// repository returns. Operations without a cache of their own pass straight to the wrapped
/// repository.
/// </summary>
public class EntArchRepoCache(IEntArchRepo entArchRepo)
    : IEntArchRepo
{
    /// <summary>
    /// Every method ends up here. The TryAdd/TryUpdate/TryRemove helpers also cast it to
    /// IEntArchRepoCRUD&lt;T&gt; for the entity type, so the wrapped object must implement that
    /// interface for each kind they handle, or an InvalidCastException is thrown before anything is
    /// cached.
    /// </summary>
    private readonly IEntArchRepo _entArchRepo = entArchRepo;
    /// <summary>
    /// String-keyed caches hold a Guid when their read method calls a Guid-based helper.
    /// Connectors, elements, diagrams, packages, attributes and operations are keyed this way, so a
    /// lookup by numeric id still lands under the entity's Guid.
    /// </summary>
    private ConcurrentDictionary<string, EntArchConnector> _cacheConnectors = [];
    private ConcurrentDictionary<string, EntArchElement> _cacheElements = [];
    private ConcurrentDictionary<string, EntArchDiagram> _cacheDiagrams = [];
    private ConcurrentDictionary<string, EntArchPackage> _cachePackages = [];
    /// <summary>
    /// Models are kept apart from _cachePackages and filled only by GetModelsAsync. A package read
    /// both ways can therefore sit in both dictionaries as different instances, which is why
    /// UpdateAsync(EntArchPackage) refreshes this one as well.
    /// </summary>
    private ConcurrentDictionary<string, EntArchPackage> _cacheModels = [];
    private ConcurrentDictionary<string, EntArchAttribute> _cacheAttributes = [];
    private ConcurrentDictionary<string, EntArchOperation> _cacheOperations = [];
    private ConcurrentDictionary<string, EntArchElementCustomProperty> _cacheCustomProperties = [];
    /// <summary>
    /// Efforts, files, issues, metrics, resources, risks, scenarios, tests and the constraint and
    /// condition kinds are string-keyed by the composite key from GenerateCompositeKey, not by a
    /// Guid.
    /// </summary>
    private ConcurrentDictionary<string, EntArchEffort> _cacheEfforts = [];
    private ConcurrentDictionary<string, EntArchFile> _cacheFiles = [];
    private ConcurrentDictionary<string, EntArchIssue> _cacheIssues = [];
    private ConcurrentDictionary<string, EntArchMetric> _cacheMetrics = [];
    /// <summary>
    /// Int-keyed caches, such as requirements and all tagged-value kinds, use the entity's Id
    /// through the IHaveId helpers.
    /// </summary>
    private ConcurrentDictionary<int, EntArchRequirement> _cacheRequirements = [];
    private ConcurrentDictionary<string, EntArchResource> _cacheResources = [];
    private ConcurrentDictionary<string, EntArchRisk> _cacheRisks = [];
    private ConcurrentDictionary<string, EntArchScenario> _cacheScenarios = [];
    private ConcurrentDictionary<string, EntArchTest> _cacheTests = [];
    private ConcurrentDictionary<string, EntArchParameter> _cacheParameters = [];
    private ConcurrentDictionary<string, EntArchOperationPost> _cachePostConditions = [];
    private ConcurrentDictionary<string, EntArchOperationPre> _cachePreConditions = [];
    private ConcurrentDictionary<int, EntArchOperationTaggedValue> _cacheOperationTaggedValues = [];
    private ConcurrentDictionary<string, EntArchElementConstraint> _cacheElementConstraints = [];
    private ConcurrentDictionary<int, EntArchElementTaggedValue> _cacheElementTaggedValues = [];
    private ConcurrentDictionary<int, EntArchParameterTaggedValue> _cacheParameterTaggedValues = [];
    private ConcurrentDictionary<string, EntArchConnectorConstraint> _cacheConnectorConstraints = [];
    private ConcurrentDictionary<int, EntArchConnectorTaggedValue> _cacheConnectorTaggedValues = [];
    private ConcurrentDictionary<string, EntArchAttributeConstraint> _cacheAttributeConstraints = [];
    private ConcurrentDictionary<int, EntArchAttributeTaggedValue> _cacheAttributeTaggedValues = [];
    /// <summary>
    /// Diagram objects and diagram links are keyed by Id. They are filled by the diagram-based
    /// reads and by the diagram object/link create, update and delete methods.
    /// </summary>
    private ConcurrentDictionary<int, EntArchDiagramObject> _cacheDiagramElements = [];
    private ConcurrentDictionary<int, EntArchDiagramLink> _cacheDiagramConnectors = [];

    /// <summary>
    /// Získá entity ze zadané cache nebo přidá a vrátí zadané entity podle GUID.
    /// </summary>
    /// <typeparam name="T">Typ entity, který implementuje IHaveGuid.</typeparam>
    /// <param name="cache">Cache ke kontrole.</param>
    /// <param name="collection">Kolekce entit k získání nebo přidání.</param>
    /// <returns>Kolekce entit.</returns>
    [Obsolete("Nebude fungovat")]
    private static IEnumerable<T> GetOrAdd<T>(ConcurrentDictionary<string, T> cache, IEnumerable<T> collection)
        where T : IHaveGuid
    {
        // Being an iterator, this runs nothing until the caller enumerates. Each item goes into
        // the cache only when it is reached, and enumerating the result a second time calls
        // GetOrAdd for every item again.
        foreach (var item in collection)
            yield return cache.GetOrAdd(item.Guid, item);
    }

    /// <summary>
    /// Získá entity ze zadané cache nebo přidá a vrátí zadané entity podle ID.
    /// </summary>
    /// <typeparam name="T">Typ entity, který implementuje IHaveId.</typeparam>
    /// <param name="cache">Cache ke kontrole.</param>
    /// <param name="collection">Kolekce entit k získání nebo přidání.</param>
    /// <returns>Kolekce entit.</returns>
    [Obsolete("Nebude fungovat")]
    private static IEnumerable<T> GetOrAdd<T>(ConcurrentDictionary<int, T> cache, IEnumerable<T> collection)
        where T : IHaveId
    {
        // Same lazy behaviour as the Guid iterator, with the key taken from Id.
        foreach (var item in collection)
            yield return cache.GetOrAdd(item.Id, item);
    }

    /// <summary>
    /// Asynchronně vrátí entity ze zadané cache nebo přidá zadané entity s kompozitním klíčem. 
    /// </summary>
    private static async Task<IEnumerable<T>> GetOrAddWithCompositeKeyAsync<T>(ConcurrentDictionary<string, T> cache, Func<Task<IEnumerable<T>>> getCollection)
        where T : IHaveCompositeKey_ParentId_Name
    {
        // The cache holds the items of every parent read so far, so the repository is asked each
        // time for the items of this call's parent.
        var collection = await getCollection();
        // Results are collected into a list right away, so every item is cached before the task
        // completes, and repeated enumeration by the caller does not touch the cache again.
        var items = new List<T>();
        foreach (var item in collection)
        {
            // The first matching pattern wins. An item that fits more than one interface gets the
            // Type_Name key first, then Name_Role, then Name_Class, and any other item falls back
            // to the plain ParentId_Name key.
            var compositeKey = item switch
            {
                IHaveCompositeKey_ParentId_Type_Name typeNameItem => GenerateCompositeKey(typeNameItem),
                IHaveCompositeKey_ParentId_Name_Role resource => GenerateCompositeKey(resource),
                IHaveCompositeKey_ParentId_Name_Class test => GenerateCompositeKey(test),
                _ => GenerateCompositeKey(item)
            };
            // GetOrAdd keeps the first item for a composite key, and the caller gets that cached
            // instance in the item's place.
            items.Add(cache.GetOrAdd(compositeKey, item));
        }

        // The list keeps the repository's order. An empty collection returns an empty list and
        // adds nothing.
        return items;
    }

    /// <summary> 
    /// Získá nebo asynchronně přidá entity GUID do cache.
    /// </summary>
    private static async Task<IEnumerable<T>> GetOrAddAsync<T>(ConcurrentDictionary<string, T> cache, Func<Task<IEnumerable<T>>> getCollection)
        where T : IHaveGuid
    {
        // Same rule as the composite variant.
        var collection = await getCollection();
        // An item with a Guid already present gives the cached instance. The first one wins, and
        // the repository's order is kept.
        return collection.Select(item => cache.GetOrAdd(item.Guid, item)).ToList();
    }

    /// <summary>
    /// Asynchronně získá entity ID z zadané cache nebo přidá zadané entity.
    /// </summary>
    private static async Task<IEnumerable<T>> GetOrAddAsync<T>(ConcurrentDictionary<int, T> cache, Func<Task<IEnumerable<T>>> getCollection)
        where T : IHaveId
    {
        // Id-keyed twin of the Guid version.
        var collection = await getCollection();
        return collection.Select(item => cache.GetOrAdd(item.Id, item)).ToList();
    }

    /// <summary>
    /// Získá nebo přidat entity do cache podle GUID.
    /// </summary>
    private static T GetOrAdd<T>(ConcurrentDictionary<string, T> cache, T entity) where T : IHaveGuid
    {
        // If the Guid is cached, the existing instance is returned and the argument is discarded.
        // A freshly loaded copy with newer data does not replace what is cached. Null (none found)
        // stays null.
        return entity is null ? entity : cache.GetOrAdd(entity.Guid, entity);
    }

    /// <summary>
    /// Získá nebo přidá entity do cache podle identifikace.
    /// </summary>
    [Obsolete("Nebude fungovat")]
    private static T GetOrAdd<T>(ConcurrentDictionary<int, T> cache, T entity) where T : IHaveId
    {
        // This Id overload reads entity.Id with no null test. GetDiagramLinksAsync checks the link
        // for null before calling it.
        return cache.GetOrAdd(entity.Id, entity);
    }

    /// <summary> 
    /// Získá nebo asynchronně přidá entity GUID do cache. 
    /// </summary>
    private static async Task<T> GetOrAddAsync<T>(ConcurrentDictionary<string, T> cache, string guid, Func<Task<T>> getEntity)
        where T : IHaveGuid
    {
        // Null from the repository (the item is gone, e.g. deleted with its parent) drops it from
        // the cache.
        var entity = await getEntity();
        if (entity is null) cache.TryRemove(guid, out _);
        // The entry is stored under the guid that was asked for, not under entity.Guid, so later
        // lookups with the same string find it.
        return entity is null ? entity : cache.GetOrAdd(guid, entity);
    }

    /// <summary>
    /// Asynchronně získá entity ID z zadané cache nebo přidá zadané entity.
    /// </summary>
    private static async Task<T> GetOrAddAsync<T>(ConcurrentDictionary<int, T> cache, int id,
        Func<Task<T>> getEntity) where T : IHaveId
        => cache.GetOrAdd(id, await getEntity());

    /// <summary>
    /// The raw SQL query goes straight to the wrapped repository. Nothing it changes is reflected
    /// in any cache here.
    /// </summary>
    public string SQLQuery(string sql)
    {
        return _entArchRepo.SQLQuery(sql);
    }
    
    /// <summary>
    /// The skeleton reads return lightweight Pck/Elm/Dia/Att/Opr lists straight from the repository
    /// and are never cached.
    /// </summary>
    public Task<List<Pck>?> SkeletonPackagesAsync()
    {
        return _entArchRepo.SkeletonPackagesAsync();
    }

    public Task<List<Elm>?> SkeletonElementsAsync()
    {
        return _entArchRepo.SkeletonElementsAsync();
    }

    public Task<List<Dia>> SkeletonDiagramsAsync()
    {
        return _entArchRepo.SkeletonDiagramsAsync();
    }

    public Task<List<Att>> SkeletonAttributesAsync()
    {
        return _entArchRepo.SkeletonAttributesAsync();
    }

    public Task<List<Opr>> SkeletonOperationsAsync()
    {
        return _entArchRepo.SkeletonOperationsAsync();
    }

    /// <summary>
    /// Custom-property writes pass through unchanged. Neither they nor GetCustomPropertiesAsync use
    /// _cacheCustomProperties.
    /// </summary>
    public Task<string> CreateAsync(EntArchElementCustomProperty entity)
    {
        return _entArchRepo.CreateAsync(entity);
    }

    public Task<string> UpdateAsync(EntArchElementCustomProperty entity)
    {
        return _entArchRepo.UpdateAsync(entity);
    }

    public Task<string> DeleteAsync(EntArchElementCustomProperty entity)
    {
        return _entArchRepo.DeleteAsync(entity);
    }

    /// <summary>
    /// The copy the repository returns is not placed in any cache. It enters _cachePackages or
    /// _cacheElements only when a later read returns it.
    /// </summary>
    public Task<(string, EntArchPackage)> CopyIntoAsync(EntArchPackage package, EntArchPackage targetPackage)
    {
        return _entArchRepo.CopyIntoAsync(package, targetPackage);
    }
    public Task<(string, EntArchElement)> CopyIntoAsync(EntArchElement element, EntArchPackage targetPackage)
    {
        return _entArchRepo.CopyIntoAsync(element, targetPackage);
    }

    /// <summary>
    /// Both the move and the following cache update call the repository. TryUpdateAsync sends the
    /// element to the repository's UpdateAsync before replacing or adding the cached entry under
    /// its Guid.
    /// </summary>
    public async Task<string> MoveIntoAsync(EntArchElement element, EntArchPackage targetPackage)
    {
        var result = await _entArchRepo.MoveIntoAsync(element, targetPackage);
        // A non-null result from the move is returned as is. The update step and the cache are
        // skipped.
        if (result is not null) return result;
        return await TryUpdateAsync(_cacheElements, element);
    }

    /// <summary>
    /// A package move changes neither _cachePackages nor _cacheModels.
    /// </summary>
    public Task<string> MoveIntoAsync(EntArchPackage package, EntArchPackage targetPackage)
    {
        return _entArchRepo.MoveIntoAsync(package, targetPackage);
    }

    /// <summary>
    /// Attribute constraints are cached under their composite key, so two constraints with the same
    /// parent and name share one cached instance.
    /// </summary>
    public async Task<IEnumerable<EntArchAttributeConstraint>> GetConstraintsAsync(EntArchAttribute attribute)
    =>  await GetOrAddWithCompositeKeyAsync(_cacheAttributeConstraints,
        () => _entArchRepo.GetConstraintsAsync(attribute));

    /// <summary>
    /// Attribute tagged values are cached by Id. The attribute's values are fetched on every call,
    /// and each one already cached is swapped for its cached instance.
    /// </summary>
    public async Task<IEnumerable<EntArchAttributeTaggedValue>> GetTaggedValuesAsync(EntArchAttribute attribute)
    => await GetOrAddAsync(_cacheAttributeTaggedValues,
        () => _entArchRepo.GetTaggedValuesAsync(attribute));

    /// <summary>
    /// The tagged value is created in the repository first and then added under its Id. An Id
    /// already present raises InvalidOperationException after the create has succeeded.
    /// </summary>
    public async Task<string> CreateAsync(EntArchAttributeTaggedValue entity)
    => await TryAddAsync(_cacheAttributeTaggedValues, entity);

    public async Task<string> DeleteAsync(EntArchAttributeTaggedValue entity)
    => await TryRemoveAsync(_cacheAttributeTaggedValues, entity);

    public async Task<string> UpdateAsync(EntArchAttributeTaggedValue entity)
    => await TryUpdateAsync(_cacheAttributeTaggedValues, entity);

    /// <summary>
    /// Attribute constraint writes go straight to the repository. The composite-keyed constraint
    /// cache is not touched by them.
    /// </summary>
    public Task<string> CreateAsync(EntArchAttributeConstraint entity) =>
        _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchAttributeConstraint entity) =>
        _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchAttributeConstraint entity) =>
        _entArchRepo.DeleteAsync(entity);

    /// <summary>
    /// The repository is asked on every call. The numeric id only selects the row, and the cache
    /// entry is keyed by the returned attribute's Guid. A null result is returned without caching.
    /// </summary>
    public async Task<EntArchAttribute> GetAttributeAsync(int id)
        => GetOrAdd(_cacheAttributes, await _entArchRepo.GetAttributeAsync(id));

    public async Task<EntArchAttribute> GetAttributeAsync(string guid)
        => GetOrAdd(_cacheAttributes, await _entArchRepo.GetAttributeAsync(guid));

    /// <summary>
    /// This resolves to the lazy IEnumerable GetOrAdd, so the attributes are cached only as the
    /// caller enumerates the result.
    /// </summary>
    public async Task<IEnumerable<EntArchAttribute>> GetAttributesAsync(EntArchElement element)
        => GetOrAdd(_cacheAttributes, await _entArchRepo.GetAttributesAsync(element));

    public async Task<string> CreateAsync(EntArchAttribute entity)
        => await TryAddAsync(_cacheAttributes, entity);

    public async Task<string> UpdateAsync(EntArchAttribute entity)
        => await TryUpdateAsync(_cacheAttributes, entity);

    public async Task<string> DeleteAsync(EntArchAttribute entity)
        => await TryRemoveAsync(_cacheAttributes, entity);

    public async Task<IEnumerable<EntArchConnectorConstraint>> GetConstraintsAsync(EntArchConnector connector)
    => await GetOrAddWithCompositeKeyAsync(_cacheConnectorConstraints, 
        () => _entArchRepo.GetConstraintsAsync(connector));

    public async Task<IEnumerable<EntArchConnectorTaggedValue>> GetTaggedValuesAsync(EntArchConnector connector)
    => await GetOrAddAsync(_cacheConnectorTaggedValues, 
        () => _entArchRepo.GetTaggedValuesAsync(connector));

    public async Task<string> CreateAsync(EntArchConnectorTaggedValue entity)
    => await TryAddAsync(_cacheConnectorTaggedValues, entity);

    public async Task<string> DeleteAsync(EntArchConnectorTaggedValue entity)
    => await TryRemoveAsync(_cacheConnectorTaggedValues, entity);

    public async Task<string> UpdateAsync(EntArchConnectorTaggedValue entity)
    => await TryUpdateAsync(_cacheConnectorTaggedValues, entity);

    public Task<IEnumerable<EntArchDiagramLink>> GetDiagramLinksAsync(EntArchConnector connector) =>
        _entArchRepo.GetDiagramLinksAsync(connector);

    public Task<string> CreateAsync(EntArchConnectorConstraint entity) =>
        _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchConnectorConstraint entity) =>
        _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchConnectorConstraint entity) =>
        _entArchRepo.DeleteAsync(entity);

    /// <summary>
    /// Connector reads follow the same pattern as attributes: a fetch every time, then Guid-keyed
    /// GetOrAdd for the single result or a lazy pass over the list.
    /// </summary>
    public async Task<EntArchConnector> GetConnectorAsync(int id)
        => GetOrAdd(_cacheConnectors, await _entArchRepo.GetConnectorAsync(id));

    public async Task<EntArchConnector> GetConnectorAsync(string guid)
        => GetOrAdd(_cacheConnectors, await _entArchRepo.GetConnectorAsync(guid));

    public async Task<IEnumerable<EntArchConnector>> GetConnectorsAsync(EntArchElement element)
        => GetOrAdd(_cacheConnectors, await _entArchRepo.GetConnectorsAsync(element));

    /// <summary>
    /// Direction-filtered connector queries bypass the cache and return the repository's own
    /// instances.
    /// </summary>
    public Task<IEnumerable<EntArchConnector>> GetConnectorsThatLeadFromAsync(EntArchElement element) =>
        _entArchRepo.GetConnectorsThatLeadFromAsync(element);

    public Task<IEnumerable<EntArchConnector>> GetConnectorsThatLeadToAsync(EntArchElement element) =>
        _entArchRepo.GetConnectorsThatLeadToAsync(element);

    public async Task<string> CreateAsync(EntArchConnector entity)
        => await TryAddAsync(_cacheConnectors, entity);

    public async Task<string> DeleteAsync(EntArchConnector entity)
        => await TryRemoveAsync(_cacheConnectors, entity);

    public async Task<string> UpdateAsync(EntArchConnector entity)
        => await TryUpdateAsync(_cacheConnectors, entity);

    /// <summary>
    /// Each connector is cached by Guid and each link by Id. The pairing of connector and link from
    /// the repository is kept.
    /// </summary>
    public async Task<IEnumerable<(EntArchConnector Connector, EntArchDiagramLink DiagramLink)>> GetDiagramLinksAsync(EntArchDiagram diagram)
    {
        var tupleList = await _entArchRepo.GetDiagramLinksAsync(diagram);
        // Select is lazy, so connectors and links enter their caches only when the caller
        // enumerates, and again on each later enumeration.
        return tupleList.Select(tuple =>
        {
            var c = GetOrAdd(_cacheConnectors, tuple.Connector);
            // A connector can come back without a diagram link. The null link is passed through as
            // null instead of reaching the Id-keyed GetOrAdd.
            var l = tuple.DiagramLink is not null
                ? GetOrAdd(_cacheDiagramConnectors, tuple.DiagramLink) : null;
            return (c, l);
        });
    }

    /// <summary>
    /// Diagram objects of a diagram are cached by Id through the lazy iterator.
    /// </summary>
    public async Task<IEnumerable<EntArchDiagramObject>> GetDiagramObjectsAsync(EntArchDiagram diagram)
        => GetOrAdd(_cacheDiagramElements, await _entArchRepo.GetDiagramObjectsAsync(diagram));

    public async Task<string> CreateAsync(EntArchDiagramLink entity)
    => await TryAddAsync(_cacheDiagramConnectors, entity);

    public async Task<string> UpdateAsync(EntArchDiagramLink entity)
    => await TryUpdateAsync(_cacheDiagramConnectors, entity);

    public async Task<string> DeleteAsync(EntArchDiagramLink entity)
    => await TryRemoveAsync(_cacheDiagramConnectors, entity);

    public async Task<string> CreateAsync(EntArchDiagramObject entity)
    => await TryAddAsync(_cacheDiagramElements, entity);

    public async Task<string> UpdateAsync(EntArchDiagramObject entity)
    => await TryUpdateAsync(_cacheDiagramElements, entity);

    public async Task<string> DeleteAsync(EntArchDiagramObject entity)
    => await TryRemoveAsync(_cacheDiagramElements, entity);

    /// <summary>
    /// Placement lookup goes straight to the repository. A found object is not added to
    /// _cacheDiagramElements.
    /// </summary>
    public Task<EntArchDiagramObject?> TryGetDiagramObjectOnDiagramAsync(EntArchElement element, EntArchDiagram diagram) => _entArchRepo.TryGetDiagramObjectOnDiagramAsync(element, diagram);

    /// <summary>
    /// Diagram reads fetch every time and key the result by its Guid, whether it was looked up by
    /// guid or by id.
    /// </summary>
    public async Task<EntArchDiagram> GetDiagramAsync(string guid)
        => GetOrAdd(_cacheDiagrams, await _entArchRepo.GetDiagramAsync(guid));

    public async Task<EntArchDiagram> GetDiagramAsync(int id)
        => GetOrAdd(_cacheDiagrams, await _entArchRepo.GetDiagramAsync(id));

    public async Task<IEnumerable<EntArchDiagram>> GetDiagramsAsync(EntArchPackage package)
        => GetOrAdd(_cacheDiagrams, await _entArchRepo.GetDiagramsAsync(package));

    public async Task<IEnumerable<EntArchDiagram>> GetDiagramsAsync(EntArchElement element)
        => GetOrAdd(_cacheDiagrams, await _entArchRepo.GetDiagramsAsync(element));

    public async Task<string> CreateAsync(EntArchDiagram entity)
        => await TryAddAsync(_cacheDiagrams, entity);

    public async Task<string> DeleteAsync(EntArchDiagram entity)
        => await TryRemoveAsync(_cacheDiagrams, entity);

    public async Task<string> UpdateAsync(EntArchDiagram entity)
        => await TryUpdateAsync(_cacheDiagrams, entity);

    /// <summary>
    /// Issue writes bypass _cacheIssues. Only GetIssuesAsync fills it.
    /// </summary>
    public Task<string> CreateAsync(EntArchIssue entity) =>
            _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchIssue entity) =>
        _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchIssue entity) =>
        _entArchRepo.DeleteAsync(entity);

    /// <summary>
    /// Element tagged values use the Id-keyed create, update and delete helpers, matching the
    /// Id-keyed read in GetTaggedValuesAsync(EntArchElement).
    /// </summary>
    public async Task<string> CreateAsync(EntArchElementTaggedValue entity)
    => await TryAddAsync(_cacheElementTaggedValues, entity);

    public async Task<string> UpdateAsync(EntArchElementTaggedValue entity) 
    => await TryUpdateAsync(_cacheElementTaggedValues, entity);

    public async Task<string> DeleteAsync(EntArchElementTaggedValue entity) 
    => await TryRemoveAsync(_cacheElementTaggedValues, entity);

    /// <summary>
    /// Requirement writes go straight to the repository, while reads fill the Id-keyed
    /// _cacheRequirements.
    /// </summary>
    public Task<string> CreateAsync(EntArchRequirement entity) =>
        _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchRequirement entity) =>
        _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchRequirement entity) =>
        _entArchRepo.DeleteAsync(entity);

    public Task<string> CreateAsync(EntArchElementConstraint entity) =>
        _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchElementConstraint entity) =>
        _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchElementConstraint entity) =>
        _entArchRepo.DeleteAsync(entity);

    public Task<string> CreateAsync(EntArchScenario entity) =>
        _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchScenario entity) =>
        _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchScenario entity) =>
        _entArchRepo.DeleteAsync(entity);

    public Task<string> CreateAsync(EntArchFile entity) =>
        _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchFile entity) =>
            _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchFile entity) =>
        _entArchRepo.DeleteAsync(entity);

    public Task<string> CreateAsync(EntArchEffort entity) =>
        _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchEffort entity) =>
        _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchEffort entity) =>
        _entArchRepo.DeleteAsync(entity);

    public Task<string> CreateAsync(EntArchMetric entity) =>
        _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchMetric entity) =>
        _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchMetric entity) =>
        _entArchRepo.DeleteAsync(entity);

    public Task<string> CreateAsync(EntArchRisk entity) =>
        _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchRisk entity) =>
        _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchRisk entity) =>
        _entArchRepo.DeleteAsync(entity);

    public Task<string> CreateAsync(EntArchResource entity) =>
        _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchResource entity) =>
        _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchResource entity) =>
        _entArchRepo.DeleteAsync(entity);

    public Task<string> CreateAsync(EntArchTest entity) =>
        _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchTest entity) =>
        _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchTest entity) =>
        _entArchRepo.DeleteAsync(entity);

    #region Generování klíčů

    /// <summary>
    /// For ParentId 12 and Name "Cost" this gives "12_Cost". The key is simple string
    /// concatenation, so the separator is the only boundary between the parts.
    /// </summary>
    private static string GenerateCompositeKey(IHaveCompositeKey_ParentId_Name iHaveCompositeKey) => $"{iHaveCompositeKey.ParentId}_{iHaveCompositeKey.Name}";

    /// <summary>
    /// For ParentId 12, Type "Time" and Name "Cost" this gives "12_Time_Cost". Type sits in the
    /// middle, unlike the Role and Class variants, which append their extra field last.
    /// </summary>
    private static string GenerateCompositeKey(IHaveCompositeKey_ParentId_Type_Name iHaveCompositeKey) => $"{iHaveCompositeKey.ParentId}_{iHaveCompositeKey.Type}_{iHaveCompositeKey.Name}";

    /// <summary>
    /// For ParentId 7, Name "Alice" and Role "Lead" this gives "7_Alice_Lead", so one name with two
    /// roles under one parent yields two entries.
    /// </summary>
    private static string GenerateCompositeKey(IHaveCompositeKey_ParentId_Name_Role resouce) => $"{resouce.ParentId}_{resouce.Name}_{resouce.Role}";

    /// <summary>
    /// For ParentId 7, Name "Login" and Class "Unit" this gives "7_Login_Unit".
    /// </summary>
    private static string GenerateCompositeKey(IHaveCompositeKey_ParentId_Name_Class test) => $"{test.ParentId}_{test.Name}_{test.Class}";

    #endregion 

    /// <summary>
    /// Element constraints go through the composite-key helper. Which GenerateCompositeKey overload
    /// applies depends on the interfaces the constraint type implements.
    /// </summary>
    public async Task<IEnumerable<EntArchElementConstraint>> GetConstraintsAsync(EntArchElement element)
    => await GetOrAddWithCompositeKeyAsync(_cacheElementConstraints,
        () => _entArchRepo.GetConstraintsAsync(element));

    public async Task<IEnumerable<EntArchElementTaggedValue>> GetTaggedValuesAsync(EntArchElement element)
    => await GetOrAddAsync(_cacheElementTaggedValues,
        () => _entArchRepo.GetTaggedValuesAsync(element));

    /// <summary>
    /// Custom properties are returned straight from the repository without caching.
    /// </summary>
    public async Task<IEnumerable<EntArchElementCustomProperty>> GetCustomPropertiesAsync(EntArchElement element)
    {
        return await _entArchRepo.GetCustomPropertiesAsync(element);
    }

    /// <summary>
    /// Efforts, files, issues and metrics of an element share the composite-key read pattern: the
    /// repository is queried for this element, and items whose key is already cached come back as
    /// the cached instance.
    /// </summary>
    public async Task<IEnumerable<EntArchEffort>> GetEffortsAsync(EntArchElement element)
    => await GetOrAddWithCompositeKeyAsync(_cacheEfforts,
        () => _entArchRepo.GetEffortsAsync(element));

    public async Task<IEnumerable<EntArchFile>> GetFilesAsync(EntArchElement element)
    => await GetOrAddWithCompositeKeyAsync(_cacheFiles,
    () => _entArchRepo.GetFilesAsync(element));

    public async Task<IEnumerable<EntArchIssue>> GetIssuesAsync(EntArchElement element)
    => await GetOrAddWithCompositeKeyAsync(_cacheIssues,
        () => _entArchRepo.GetIssuesAsync(element));

    public async Task<IEnumerable<EntArchMetric>> GetMetricsAsync(EntArchElement element)
    => await GetOrAddWithCompositeKeyAsync(_cacheMetrics,
        () => _entArchRepo.GetMetricsAsync(element));

    /// <summary>
    /// Requirements are the one element-owned kind here keyed by Id rather than by a composite key.
    /// </summary>
    public async Task<IEnumerable<EntArchRequirement>> GetRequirementsAsync(EntArchElement element)
    => await GetOrAddAsync(_cacheRequirements,
        () => _entArchRepo.GetRequirementsAsync(element));

    /// <summary>
    /// Resources are keyed through the Name_Role overload when they implement that interface, so
    /// the role is part of identity in the cache.
    /// </summary>
    public async Task<IEnumerable<EntArchResource>> GetResourcesAsync(EntArchElement element)
    => await GetOrAddWithCompositeKeyAsync(_cacheResources,
        () => _entArchRepo.GetResourcesAsync(element));

    public async Task<IEnumerable<EntArchRisk>> GetRisksAsync(EntArchElement element)
    => await GetOrAddWithCompositeKeyAsync(_cacheRisks,
        () => _entArchRepo.GetRisksAsync(element));

    public async Task<IEnumerable<EntArchScenario>> GetScenariosAsync(EntArchElement element)
    => await GetOrAddWithCompositeKeyAsync(_cacheScenarios,
        () => _entArchRepo.GetScenariosAsync(element));

    /// <summary>
    /// Tests are keyed through the Name_Class overload when they implement that interface.
    /// </summary>
    public async Task<IEnumerable<EntArchTest>> GetTestsAsync(EntArchElement element)
    => await GetOrAddWithCompositeKeyAsync(_cacheTests,
        () => _entArchRepo.GetTestsAsync(element));

    /// <summary>
    /// Diagram objects looked up by element bypass _cacheDiagramElements, unlike the diagram-based
    /// overload.
    /// </summary>
    public Task<IEnumerable<EntArchDiagramObject>> GetDiagramObjectsAsync(EntArchElement element) => _entArchRepo.GetDiagramObjectsAsync(element);

    /// <summary>
    /// This guid read uses the null-aware helper. If the repository no longer returns the element,
    /// its cached entry is dropped and null is returned.
    /// </summary>
    public async Task<EntArchElement> GetElementAsync(string guid)
    => await GetOrAddAsync(_cacheElements, guid,
        () => _entArchRepo.GetElementAsync(guid));

    /// <summary>
    /// This overload reads from the repository and leaves _cacheElements untouched.
    /// </summary>
    [Obsolete("Tahle metoda nefunguje přes Cache")]
    public async Task<EntArchElement> GetElementAsync(int id)
    => await _entArchRepo.GetElementAsync(id);

    /// <summary>
    /// Element lists use the eager Guid helper, so every returned element is cached before the task
    /// completes.
    /// </summary>
    public async Task<IEnumerable<EntArchElement>> GetElementsAsync(EntArchPackage package) 
    => await GetOrAddAsync(_cacheElements, 
        () => _entArchRepo.GetElementsAsync(package));

    public async Task<IEnumerable<EntArchElement>> GetElementsAsync(EntArchElement element)
    => await GetOrAddAsync(_cacheElements, 
        () => _entArchRepo.GetElementsAsync(element));

    public async Task<string> CreateAsync(EntArchElement entity)
    => await TryAddAsync(_cacheElements, entity);

    /// <summary>
    /// The repository delete comes first, and then the element's Guid entry is removed. Child items
    /// in other caches are not removed here.
    /// </summary>
    public async Task<string> DeleteAsync(EntArchElement entity)
    => await TryRemoveAsync(_cacheElements, entity);

    public async Task<string> UpdateAsync(EntArchElement entity)
    => await TryUpdateAsync(_cacheElements, entity);

    /// <summary>
    /// TryGetElementAsync skips the cache, so its result may be a different instance from the one
    /// GetElementAsync returns for the same guid.
    /// </summary>
    public Task<EntArchElement> TryGetElementAsync(string guid) =>
        _entArchRepo.TryGetElementAsync(guid);

    /// <summary>
    /// The package's associated element is fetched directly and not cached.
    /// </summary>
    public Task<EntArchElement?> TryGetAssociatedElementAsync(int packageId) =>
        _entArchRepo.TryGetAssociatedElementAsync(packageId);

    /// <summary>
    /// Parameters are Guid-keyed through the eager list helper.
    /// </summary>
    public async Task<IEnumerable<EntArchParameter>> GetParametersAsync(EntArchOperation operation)
    => await GetOrAddAsync(_cacheParameters, () => _entArchRepo.GetParametersAsync(operation));

    /// <summary>
    /// Post- and pre-conditions use the composite-key helper. Their writes pass straight through
    /// and do not touch these caches.
    /// </summary>
    public async Task<IEnumerable<EntArchOperationPost>> GetPostConditionsAsync(EntArchOperation operation)
    => await GetOrAddWithCompositeKeyAsync(_cachePostConditions, () => _entArchRepo.GetPostConditionsAsync(operation));

    public async Task<IEnumerable<EntArchOperationPre>> GetPreConditionsAsync(EntArchOperation operation)
    => await GetOrAddWithCompositeKeyAsync(_cachePreConditions, () => _entArchRepo.GetPreConditionsAsync(operation));

    /// <summary>
    /// Operation and parameter tagged values are Id-keyed and filled eagerly.
    /// </summary>
    public async Task<IEnumerable<EntArchOperationTaggedValue>> GetTaggedValuesAsync(EntArchOperation operation)
    => await GetOrAddAsync(_cacheOperationTaggedValues, () => _entArchRepo.GetTaggedValuesAsync(operation));

    public async Task<IEnumerable<EntArchParameterTaggedValue>> GetTaggedValuesAsync(EntArchParameter parameter)
    => await GetOrAddAsync(_cacheParameterTaggedValues, () => _entArchRepo.GetTaggedValuesAsync(parameter));

    public async Task<string> CreateAsync(EntArchParameter entity)
        => await TryAddAsync(_cacheParameters, entity);

    public async Task<string> DeleteAsync(EntArchParameter entity)
        => await TryRemoveAsync(_cacheParameters, entity);

    public async Task<string> UpdateAsync(EntArchParameter entity)
        => await TryUpdateAsync(_cacheParameters, entity);

    public async Task<string> CreateAsync(EntArchOperationTaggedValue entity)
    => await TryAddAsync(_cacheOperationTaggedValues, entity);

    public async Task<string> UpdateAsync(EntArchOperationTaggedValue entity)
    => await TryUpdateAsync(_cacheOperationTaggedValues, entity);

    public async Task<string> DeleteAsync(EntArchOperationTaggedValue entity)
    => await TryRemoveAsync(_cacheOperationTaggedValues, entity);

    public async Task<string> CreateAsync(EntArchParameterTaggedValue entity)
    => await TryAddAsync(_cacheParameterTaggedValues, entity);

    public async Task<string> UpdateAsync(EntArchParameterTaggedValue entity)
    => await TryUpdateAsync(_cacheParameterTaggedValues, entity);

    public async Task<string> DeleteAsync(EntArchParameterTaggedValue entity)
    => await TryRemoveAsync(_cacheParameterTaggedValues, entity);

    public Task<string> CreateAsync(EntArchOperationPre entity) =>
        _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchOperationPre entity) =>
        _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchOperationPre entity) =>
        _entArchRepo.DeleteAsync(entity);

    public Task<string> CreateAsync(EntArchOperationPost entity) =>
        _entArchRepo.CreateAsync(entity);

    public Task<string> UpdateAsync(EntArchOperationPost entity) =>
        _entArchRepo.UpdateAsync(entity);

    public Task<string> DeleteAsync(EntArchOperationPost entity) =>
        _entArchRepo.DeleteAsync(entity);

    /// <summary>
    /// Operation reads fetch every time and cache under the returned Guid, whether they were looked
    /// up by id or guid.
    /// </summary>
    public async Task<EntArchOperation> GetOperationAsync(int id)
        => GetOrAdd(_cacheOperations, await _entArchRepo.GetOperationAsync(id));

    public async Task<EntArchOperation> GetOperationAsync(string guid)
        => GetOrAdd(_cacheOperations, await _entArchRepo.GetOperationAsync(guid));

    public async Task<IEnumerable<EntArchOperation>> GetOperationsAsync(EntArchElement element)
        => GetOrAdd(_cacheOperations, await _entArchRepo.GetOperationsAsync(element));

    public async Task<string> CreateAsync(EntArchOperation entity)
        => await TryAddAsync(_cacheOperations, entity);

    public async Task<string> DeleteAsync(EntArchOperation entity)
        => await TryRemoveAsync(_cacheOperations, entity);

    public async Task<string> UpdateAsync(EntArchOperation entity)
        => await TryUpdateAsync(_cacheOperations, entity);

    /// <summary>
    /// Package reads fill _cachePackages only. _cacheModels is filled separately by GetModelsAsync.
    /// </summary>
    public async Task<EntArchPackage> GetPackageAsync(string guid)
        => GetOrAdd(_cachePackages, await _entArchRepo.GetPackageAsync(guid));

    public async Task<EntArchPackage> GetPackageAsync(int id)
        => GetOrAdd(_cachePackages, await _entArchRepo.GetPackageAsync(id));

    public async Task<IEnumerable<EntArchPackage>> GetPackagesAsync(EntArchPackage package)
        => GetOrAdd(_cachePackages, await _entArchRepo.GetPackagesAsync(package));

    /// <summary>
    /// Models are cached by Guid through the lazy iterator, so _cacheModels fills as the result is
    /// enumerated.
    /// </summary>
    public async Task<IEnumerable<EntArchPackage>> GetModelsAsync()
        => GetOrAdd(_cacheModels, await _entArchRepo.GetModelsAsync());

    public async Task<string> CreateAsync(EntArchPackage entity)
        => await TryAddAsync(_cachePackages, entity);

    public async Task<string> UpdateAsync(EntArchPackage entity)
    {
        // The repository update and the _cachePackages replacement happen first. The model entry
        // is refreshed only when that succeeded.
        var result = await TryUpdateAsync(_cachePackages, entity);
        // A model is also cached apart from the packages, so GetModelsAsync yields the updated one.
        if (result is null && _cacheModels.ContainsKey(entity.Guid)) _cacheModels[entity.Guid] = entity;
        return result;
    }

    /// <summary>
    /// Only _cachePackages is pruned by this method. _cacheModels is not touched.
    /// </summary>
    public async Task<string> DeleteAsync(EntArchPackage entity)
        => await TryRemoveAsync(_cachePackages, entity);

    #region TryUpdate, TryDelete, TryAdd

        /// <summary>
        /// The key comes from the entity's Guid for string-keyed caches and from its Id for
        /// int-keyed ones. Overload resolution picks the variant from the dictionary's key type.
        /// </summary>
        private Task<string> TryAddAsync<T>(ConcurrentDictionary<string, T> cache, T entity)
        where T : IHaveGuid
        => InternalTryAddAsync(cache, entity, e => e.Guid);

    private Task<string> TryAddAsync<T>(ConcurrentDictionary<int, T> cache, T entity)
        where T : IHaveId
        => InternalTryAddAsync(cache, entity, e => e.Id);

    /// <summary>
    /// Runs the repository create and then adds the entity under its key. The repository call
    /// always comes first, so the cache never holds an entity the repository rejected.
    /// </summary>
    private async Task<string> InternalTryAddAsync<T, TKey>(ConcurrentDictionary<TKey, T> cache, T entity,
        Func<T, TKey> keySelector)
    {
        // A non-null string from the repository counts as failure and is returned unchanged, and
        // the cache is left as is.
        var result = await ((IEntArchRepoCRUD<T>)_entArchRepo).CreateAsync(entity);
        if (result is not null) return result;
        var key = keySelector(entity);
        // TryAdd fails only when the key is already present. The exception is then raised after
        // the repository create has gone through.
        var added = cache.TryAdd(key, entity);
        if (!added) throw new InvalidOperationException($"{entity} is already added!");
        else return null;
    }

    /// <summary>
    /// Removal picks the key the same way as add, Guid or Id by dictionary type.
    /// </summary>
    private Task<string> TryRemoveAsync<T>(ConcurrentDictionary<string, T> cache, T entity)
        where T : IHaveGuid
        => InternalTryRemoveAsync(cache, entity, e => e.Guid);

    private Task<string> TryRemoveAsync<T>(ConcurrentDictionary<int, T> cache, T entity)
        where T : IHaveId
        => InternalTryRemoveAsync(cache, entity, e => e.Id);

    /// <summary>
    /// Runs the repository delete and then drops the key. The result is null whenever the cache
    /// step is reached.
    /// </summary>
    private async Task<string> InternalTryRemoveAsync<T, TKey>(ConcurrentDictionary<TKey, T> cache, T entity,
    Func<T, TKey> keySelector)
    {
        // Cast and call mirror InternalTryAddAsync. A non-null answer leaves the cache untouched.
        var result = await ((IEntArchRepoCRUD<T>)_entArchRepo).DeleteAsync(entity);
        if (result is not null) return result;
        var key = keySelector(entity);
        // Removal is by key only, so whatever instance is cached under that key is removed. An item
        // never cached leaves nothing to remove, and the repository's answer is returned.
        cache.TryRemove(key, out _);
        return result;
    }

    /// <summary>
    /// Update picks the key the same way as add and remove.
    /// </summary>
    private Task<string> TryUpdateAsync<T>(ConcurrentDictionary<string, T> cache, T entity)
        where T : IHaveGuid
        => InternalTryUpdateAsync(cache, entity, e => e.Guid);

    private Task<string> TryUpdateAsync<T>(ConcurrentDictionary<int, T> cache, T entity)
        where T : IHaveId
        => InternalTryUpdateAsync(cache, entity, e => e.Id);

    /// <summary>
    /// Runs the repository update, then either inserts the entity when its key is missing or
    /// replaces the cached value, so after a successful call the cached instance is the object
    /// passed in.
    /// </summary>
    private async Task<string> InternalTryUpdateAsync<T, TKey>(ConcurrentDictionary<TKey, T> cache, T entity,
        Func<T, TKey> keySelector)
    {
        var result = await ((IEntArchRepoCRUD<T>)_entArchRepo).UpdateAsync(entity);
        if (result is not null) return result;

        var key = keySelector(entity);
        // The key is looked up first to choose between insert and replace. For example, an element
        // never read before is simply added under its Guid.
        var founded = cache.TryGetValue(key, out var oldEntity);
        if (!founded)
        {
            // vlož novou hodnotu
            var added = cache.TryAdd(key, entity);
            // TryAdd can fail here only if another caller added the same key between TryGetValue
            // and this call.
            if (!added)
                throw new InvalidOperationException($"{entity} is already added!");
            return null;
        }
        else
        {
            // aktualizuj existující hodnotu
            var updated = cache.TryUpdate(key, entity, oldEntity);
            // TryUpdate replaces the value only if the cached one still equals oldEntity under the
            // default equality comparer. A concurrent replacement or removal after TryGetValue
            // makes it return false and throw.
            if (!updated)
                throw new InvalidOperationException($"{entity} is already removed or was not found!");
            else return null;
        }
    }
    #endregion
}
