/*
 * Implements the repository interface as a no-op. Every create, update, delete, move, copy, query
 * and read method ignores its arguments and returns null, either directly or inside an
 * already-completed Task. No member touches a database, a file or a field, so calls have no side
 * effects and the order of calls does not matter. Reads and lookups by id or guid find nothing,
 * and writes report a null result string. Code that receives this class through IEntArchRepo must
 * treat every result as possibly null, including results whose declared type is not nullable.
 */
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;
using Calvovia.EntArch.Repository.Interfaces.Skeleton;
using Calvovia.EntArch.Repository.Repository.EF.Core;

namespace Calvovia.EntArch.Repository.Repository.Empty;

/// <summary>
/// The class declares no fields and no constructor, so it uses the default parameterless
/// constructor and no call can affect what a later call sees. It satisfies IEntArchRepo, so it can
/// be passed wherever that interface is expected. None of the methods below reads its parameters,
/// so passing null arguments does not throw either.
/// </summary>
public class EntArchRepoEmpty : IEntArchRepo
{
    #region
    /// <summary>
    /// Task.FromResult returns a task that has already run to completion, so an await on it
    /// continues synchronously on the caller's thread and no thread-pool work is queued. The entity
    /// is not given an id or stored anywhere; for example, `var r = await repo.CreateAsync(pkg);`
    /// leaves r null and pkg exactly as it was.
    /// </summary>
    public Task<string> CreateAsync(EntArchPackage entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchElement entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchDiagram entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchAttribute entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchOperation entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchParameter entity)
    {
        return Task.FromResult<string>(null);
    }

    /// <summary>
    /// The connector's end elements are never looked up, so this call returns null even when the
    /// source or target element does not exist.
    /// </summary>
    public Task<string> CreateAsync(EntArchConnector entity)
    {
        return Task.FromResult<string>(null);
    }

    /// <summary>
    /// The tagged-value overloads for element, attribute, operation, parameter and connector all
    /// behave the same way. Overload resolution picks one by the static type of the argument, and
    /// every one returns null, so the chosen overload never changes the outcome.
    /// </summary>
    public Task<string> CreateAsync(EntArchElementTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchAttributeTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchOperationTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchParameterTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchConnectorTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchDiagramObject entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchDiagramLink entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchIssue entity)
    {
        return Task.FromResult<string>(null);
    }

    /// <summary>
    /// Delete has nothing to remove and returns null, the same value that Create and Update return.
    /// A caller therefore cannot tell from the result which operation ran or whether the entity
    /// existed.
    /// </summary>
    public Task<string> DeleteAsync(EntArchPackage entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchElement entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchDiagram entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchAttribute entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchOperation entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchParameter entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchConnector entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchElementTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchAttributeTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchOperationTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchParameterTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchConnectorTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchDiagramObject entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchDiagramLink entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchIssue entity)
    {
        return Task.FromResult<string>(null);
    }

    /// <summary>
    /// For lookup by integer id, any id gives a null entity, including 0 and negative values. The
    /// nullable return type marks this as the no-match answer.
    /// </summary>
    public Task<EntArchAttribute?> GetAttributeAsync(int id)
    {
        return Task.FromResult<EntArchAttribute?>(null);
    }

    /// <summary>
    /// The guid overload does not parse or check the string. An empty, malformed or null guid gives
    /// the same null result as a well-formed one.
    /// </summary>
    public Task<EntArchAttribute?> GetAttributeAsync(string guid)
    {
        return Task.FromResult<EntArchAttribute?>(null);
    }

    /// <summary>
    /// Collection getters return a null sequence, not an empty one. `foreach (var a in await
    /// repo.GetAttributesAsync(e))` throws NullReferenceException, and calling LINQ `Count()` on
    /// the awaited value throws ArgumentNullException. Adding `??
    /// Enumerable.Empty&lt;EntArchAttribute&gt;()` turns both into zero iterations.
    /// </summary>
    public Task<IEnumerable<EntArchAttribute>?> GetAttributesAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchAttribute>?>(null);
    }

    public Task<EntArchConnector?> GetConnectorAsync(int id)
    {
        return Task.FromResult<EntArchConnector?>(null);
    }

    public Task<EntArchConnector?> GetConnectorAsync(string guid)
    {
        return Task.FromResult<EntArchConnector?>(null);
    }

    public Task<IEnumerable<EntArchConnector>?> GetConnectorsAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchConnector>?>(null);
    }

    /// <summary>
    /// This directional query, its counterpart below and the undirected GetConnectorsAsync above
    /// all return null. Joining the from and to results with Enumerable.Concat therefore throws
    /// ArgumentNullException instead of giving an empty union.
    /// </summary>
    public Task<IEnumerable<EntArchConnector>?> GetConnectorsThatLeadFromAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchConnector>?>(null);
    }

    public Task<IEnumerable<EntArchConnector>?> GetConnectorsThatLeadToAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchConnector>?>(null);
    }

    /// <summary>
    /// The three GetConstraintsAsync overloads differ only in their element type. Each returns null
    /// for its own constraint sequence type, whatever the element, attribute or connector passed.
    /// </summary>
    public Task<IEnumerable<EntArchElementConstraint>?> GetConstraintsAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchElementConstraint>?>(null);
    }

    public Task<IEnumerable<EntArchAttributeConstraint>?> GetConstraintsAsync(EntArchAttribute attribute)
    {
        return Task.FromResult<IEnumerable<EntArchAttributeConstraint>?>(null);
    }

    public Task<IEnumerable<EntArchConnectorConstraint>?> GetConstraintsAsync(EntArchConnector connector)
    {
        return Task.FromResult<IEnumerable<EntArchConnectorConstraint>?>(null);
    }

    public Task<EntArchDiagram?> GetDiagramAsync(string guid)
    {
        return Task.FromResult<EntArchDiagram?>(null);
    }

    public Task<EntArchDiagram?> GetDiagramAsync(int id)
    {
        return Task.FromResult<EntArchDiagram?>(null);
    }

    /// <summary>
    /// The declared result is a sequence of (connector, link) pairs. Here the sequence itself is
    /// null, not a sequence of null pairs, so a caller must check the sequence before
    /// deconstructing any item.
    /// </summary>
    public Task<IEnumerable<(EntArchConnector, EntArchDiagramLink)>?> GetDiagramLinksAsync(EntArchDiagram diagram)
    {
        return Task.FromResult<IEnumerable<(EntArchConnector, EntArchDiagramLink)>?>(null);
    }

    public Task<IEnumerable<EntArchDiagramObject>?> GetDiagramObjectsAsync(EntArchDiagram diagram)
    {
        return Task.FromResult<IEnumerable<EntArchDiagramObject>?>(null);
    }

    public Task<IEnumerable<EntArchDiagram>?> GetDiagramsAsync(EntArchPackage package)
    {
        return Task.FromResult<IEnumerable<EntArchDiagram>?>(null);
    }

    public Task<IEnumerable<EntArchDiagram>?> GetDiagramsAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchDiagram>?>(null);
    }

    /// <summary>
    /// The element detail getters for efforts, files, issues, metrics, requirements, resources,
    /// risks, scenarios and tests all return null sequences. None reads the element, so an element
    /// that was never created gives the same result as any other.
    /// </summary>
    public Task<IEnumerable<EntArchEffort>?> GetEffortsAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchEffort>?>(null);
    }

    public Task<EntArchElement?> GetElementAsync(string guid)
    {
        return Task.FromResult<EntArchElement?>(null);
    }

    public Task<EntArchElement?> GetElementAsync(int id)
    {
        return Task.FromResult<EntArchElement?>(null);
    }

    /// <summary>
    /// Elements are never read by package or by parent element, so both GetElementsAsync overloads
    /// return null regardless of argument.
    /// </summary>
    public Task<IEnumerable<EntArchElement>?> GetElementsAsync(EntArchPackage package)
    {
        return Task.FromResult<IEnumerable<EntArchElement>?>(null);
    }

    public Task<IEnumerable<EntArchElement>?> GetElementsAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchElement>?>(null);
    }

    public Task<IEnumerable<EntArchFile>?> GetFilesAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchFile>?>(null);
    }

    public Task<IEnumerable<EntArchIssue>?> GetIssuesAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchIssue>?>(null);
    }

    public Task<IEnumerable<EntArchMetric>?> GetMetricsAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchMetric>?>(null);
    }

    /// <summary>
    /// GetModelsAsync takes no arguments and still returns null. A caller that starts from the
    /// model list gets no package to pass to GetPackagesAsync, GetElementsAsync or
    /// GetDiagramsAsync.
    /// </summary>
    public Task<IEnumerable<EntArchPackage>?> GetModelsAsync()
    {
        return Task.FromResult<IEnumerable<EntArchPackage>?>(null);
    }

    public Task<EntArchOperation?> GetOperationAsync(int id)
    {
        return Task.FromResult<EntArchOperation?>(null);
    }

    public Task<EntArchOperation?> GetOperationAsync(string guid)
    {
        return Task.FromResult<EntArchOperation?>(null);
    }

    public Task<IEnumerable<EntArchOperation>?> GetOperationsAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchOperation>?>(null);
    }

    public Task<EntArchPackage?> GetPackageAsync(string guid)
    {
        return Task.FromResult<EntArchPackage?>(null);
    }

    public Task<EntArchPackage?> GetPackageAsync(int id)
    {
        return Task.FromResult<EntArchPackage?>(null);
    }

    public Task<IEnumerable<EntArchPackage>?> GetPackagesAsync(EntArchPackage package)
    {
        return Task.FromResult<IEnumerable<EntArchPackage>?>(null);
    }

    /// <summary>
    /// Operation detail getters for parameters and for pre- and post-conditions return null
    /// sequences without reading the operation.
    /// </summary>
    public Task<IEnumerable<EntArchParameter>?> GetParametersAsync(EntArchOperation operation)
    {
        return Task.FromResult<IEnumerable<EntArchParameter>?>(null);
    }

    public Task<IEnumerable<EntArchOperationPost>?> GetPostConditionsAsync(EntArchOperation operation)
    {
        return Task.FromResult<IEnumerable<EntArchOperationPost>?>(null);
    }

    public Task<IEnumerable<EntArchOperationPre>?> GetPreConditionsAsync(EntArchOperation operation)
    {
        return Task.FromResult<IEnumerable<EntArchOperationPre>?>(null);
    }

    public Task<IEnumerable<EntArchRequirement>?> GetRequirementsAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchRequirement>?>(null);
    }

    public Task<IEnumerable<EntArchResource>?> GetResourcesAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchResource>?>(null);
    }

    public Task<IEnumerable<EntArchRisk>?> GetRisksAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchRisk>?>(null);
    }

    public Task<IEnumerable<EntArchScenario>?> GetScenariosAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchScenario>?>(null);
    }

    public Task<IEnumerable<EntArchElementTaggedValue>?> GetTaggedValuesAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchElementTaggedValue>?>(null);
    }

    public Task<IEnumerable<EntArchOperationTaggedValue>?> GetTaggedValuesAsync(EntArchOperation operation)
    {
        return Task.FromResult<IEnumerable<EntArchOperationTaggedValue>?>(null);
    }

    public Task<IEnumerable<EntArchAttributeTaggedValue>?> GetTaggedValuesAsync(EntArchAttribute attribute)
    {
        return Task.FromResult<IEnumerable<EntArchAttributeTaggedValue>?>(null);
    }

    public Task<IEnumerable<EntArchConnectorTaggedValue>?> GetTaggedValuesAsync(EntArchConnector connector)
    {
        return Task.FromResult<IEnumerable<EntArchConnectorTaggedValue>?>(null);
    }

    public Task<IEnumerable<EntArchParameterTaggedValue>?> GetTaggedValuesAsync(EntArchParameter parameter)
    {
        return Task.FromResult<IEnumerable<EntArchParameterTaggedValue>?>(null);
    }

    public Task<IEnumerable<EntArchTest>?> GetTestsAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchTest>?>(null);
    }

    /// <summary>
    /// Moving an element returns a null string, and the element's package is left as it was because
    /// neither argument is read.
    /// </summary>
    public Task<string?> MoveIntoAsync(EntArchElement element, EntArchPackage targetPackage)
    {
        return Task.FromResult<string?>(null);
    }

    /// <summary>
    /// SQLQuery is the only synchronous member: it returns null directly, with no Task. The SQL
    /// text is neither run nor inspected, so an invalid statement behaves the same as a valid one.
    /// </summary>
    public string? SQLQuery(string sql)
    {
        return null;
    }

    /// <summary>
    /// Both arguments are ignored, so the result is null even right after CreateAsync was called
    /// for a diagram object on the same element and diagram. Nothing created earlier can ever be
    /// found.
    /// </summary>
    public Task<EntArchDiagramObject?> TryGetDiagramObjectOnDiagramAsync(EntArchElement element, EntArchDiagram diagram)
    {
        return Task.FromResult<EntArchDiagramObject?>(null);
    }

    /// <summary>
    /// Update returns null and writes the changed entity nowhere. A later GetPackageAsync for the
    /// same id or guid still returns null rather than the updated package.
    /// </summary>
    public Task<string> UpdateAsync(EntArchPackage entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchElement entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchDiagram entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchAttribute entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchOperation entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchParameter entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchConnector entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchElementTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchAttributeTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchOperationTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchParameterTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchConnectorTaggedValue entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchDiagramObject entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchDiagramLink entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchIssue entity)
    {
        return Task.FromResult<string>(null);
    }

    /// <summary>
    /// The constraint, effort, custom property, file, metric, pre- and post-condition, requirement,
    /// resource, risk, scenario and test overloads form a second set of create members. They return
    /// the same null result as the first set.
    /// </summary>
    public Task<string> CreateAsync(EntArchAttributeConstraint entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchConnectorConstraint entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchEffort entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchElementConstraint entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchElementCustomProperty entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchFile entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchMetric entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchOperationPost entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchOperationPre entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchRequirement entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchResource entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchRisk entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchScenario entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> CreateAsync(EntArchTest entity)
    {
        return Task.FromResult<string>(null);
    }

    /// <summary>
    /// The update overloads for this second set of entity types also return null and change nothing
    /// that a later read could see.
    /// </summary>
    public Task<string> UpdateAsync(EntArchAttributeConstraint entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchConnectorConstraint entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchEffort entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchElementConstraint entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchElementCustomProperty entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchFile entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchMetric entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchOperationPost entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchOperationPre entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchRequirement entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchResource entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchRisk entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchScenario entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> UpdateAsync(EntArchTest entity)
    {
        return Task.FromResult<string>(null);
    }

    /// <summary>
    /// The delete overloads for the second set return null as well, so a delete followed by a
    /// create of the same entity gives two null results.
    /// </summary>
    public Task<string> DeleteAsync(EntArchAttributeConstraint entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchConnectorConstraint entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchEffort entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchElementConstraint entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchElementCustomProperty entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchFile entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchMetric entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchOperationPost entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchOperationPre entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchRequirement entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchResource entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchRisk entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchScenario entity)
    {
        return Task.FromResult<string>(null);
    }

    public Task<string> DeleteAsync(EntArchTest entity)
    {
        return Task.FromResult<string>(null);
    }

    /// <summary>
    /// Copying returns a value tuple whose two members are both null. `var (id, copy) = await
    /// repo.CopyIntoAsync(p, target);` sets both id and copy to null. The tuple is a struct, so the
    /// awaited value itself is never null and needs no check; only its members do.
    /// </summary>
    public Task<(string, EntArchPackage)> CopyIntoAsync(EntArchPackage package, EntArchPackage targetPackage)
    {
        return Task.FromResult<(string, EntArchPackage)>((null, null));
    }

    public Task<(string, EntArchElement)> CopyIntoAsync(EntArchElement element, EntArchPackage targetPackage)
    {
        return Task.FromResult<(string, EntArchElement)>((null, null));
    }

    /// <summary>
    /// The package overload of MoveIntoAsync mirrors the element overload: the result is null and
    /// neither package's contents change.
    /// </summary>
    public Task<string?> MoveIntoAsync(EntArchPackage package, EntArchPackage targetPackage)
    {
        return Task.FromResult<string?>(null);
    }

    /// <summary>
    /// The skeleton lists are null, not empty, so reading `.Count` on the awaited list throws
    /// NullReferenceException. Using `?? new List&lt;Pck&gt;()` gives a count of 0 instead.
    /// </summary>
    public Task<List<Pck>> SkeletonPackagesAsync()
    {
        return Task.FromResult<List<Pck>>(null);
    }

    /// <summary>
    /// The element, diagram, attribute and operation skeleton lists follow the same rule as the
    /// package list: each awaited value is a null list.
    /// </summary>
    public Task<List<Elm>> SkeletonElementsAsync()
    {
        return Task.FromResult<List<Elm>>(null);
    }

    public Task<List<Dia>> SkeletonDiagramsAsync()
    {
        return Task.FromResult<List<Dia>>(null);
    }

    public Task<List<Att>> SkeletonAttributesAsync()
    {
        return Task.FromResult<List<Att>>(null);
    }

    public Task<List<Opr>> SkeletonOperationsAsync()
    {
        return Task.FromResult<List<Opr>>(null);
    }

    /// <summary>
    /// Custom properties of any element come back as a null sequence, so this matches the other
    /// element detail getters.
    /// </summary>
    public Task<IEnumerable<EntArchElementCustomProperty>?> GetCustomPropertiesAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchElementCustomProperty>?>(null);
    }

    /// <summary>
    /// This GetDiagramLinksAsync overload is selected by passing a connector instead of a diagram.
    /// It returns plain links rather than (connector, link) pairs, and both overloads return null.
    /// </summary>
    public Task<IEnumerable<EntArchDiagramLink>?> GetDiagramLinksAsync(EntArchConnector connector)
    {
        return Task.FromResult<IEnumerable<EntArchDiagramLink>?>(null);
    }

    /// <summary>
    /// The element overload of GetDiagramObjectsAsync returns null just like the diagram overload,
    /// so neither direction of the element–diagram relation returns any objects.
    /// </summary>
    public Task<IEnumerable<EntArchDiagramObject>?> GetDiagramObjectsAsync(EntArchElement element)
    {
        return Task.FromResult<IEnumerable<EntArchDiagramObject>?>(null);
    }

    /// <summary>
    /// TryGetElementAsync and GetElementAsync(string) give the same null result for any guid, so
    /// switching between them does not change how this class behaves.
    /// </summary>
    public Task<EntArchElement?> TryGetElementAsync(string guid)
    {
        return Task.FromResult<EntArchElement?>(null);
    }

    /// <summary>
    /// The package id is never looked up, so a real package id and 0 both give a null element.
    /// </summary>
    public Task<EntArchElement?> TryGetAssociatedElementAsync(int packageId)
    {
        return Task.FromResult<EntArchElement?>(null);
    }
    #endregion
}
