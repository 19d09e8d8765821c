/*
 * Repository contracts: IEntArchRepoCRUD<T> gives create, update and delete for one entity type,
 * and IEntArchRepoActions copies and moves packages and elements into a target package.
 * IEntArchRepo joins a CRUD set for each entity type with the skeleton, read and action
 * interfaces, plus a raw SQL call. Every write returns a string result through a Task.
 */
using System.Runtime.InteropServices;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;
using Calvovia.EntArch.Repository.Interfaces.Skeleton;


namespace Calvovia.EntArch.Repository.Interfaces.EntArchRepo;

public interface IEntArchRepoActions
{
	/// <summary>
	/// Copies return the new copy together with a string result, while moves return only the
	/// string.
	/// </summary>
	public Task<(string, EntArchPackage)> CopyIntoAsync(EntArchPackage package, EntArchPackage targetPackage);
	public Task<(string, EntArchElement)> CopyIntoAsync(EntArchElement element, EntArchPackage targetPackage);
	
	public Task<string> MoveIntoAsync(EntArchPackage package, EntArchPackage targetPackage);
	public Task<string> MoveIntoAsync(EntArchElement element, EntArchPackage targetPackage);
}

/// <summary>
/// Implemented once per entity type, so CreateAsync, UpdateAsync and DeleteAsync become overloads
/// chosen by the argument's static type.
/// </summary>
[ComVisible(false)]
public interface IEntArchRepoCRUD<T>
{
	Task<string> CreateAsync(T entity);
	Task<string> UpdateAsync(T entity);
	Task<string> DeleteAsync(T entity);
}

/// <summary>
/// Hidden from COM like the CRUD interface. A class implementing it must supply every CRUD overload
/// and every read method listed.
/// </summary>
[ComVisible(false)]
public interface IEntArchRepo
	: IEntArchRepoSkeleton
	, IEntArchRepoCRUD<EntArchPackage>
	, IEntArchRepoCRUD<EntArchElement>
	, IEntArchRepoCRUD<EntArchDiagram>
	, IEntArchRepoCRUD<EntArchAttribute>
	, IEntArchRepoCRUD<EntArchOperation>
	, IEntArchRepoCRUD<EntArchParameter>
	, IEntArchRepoCRUD<EntArchConnector>
	, IEntArchRepoCRUD<EntArchElementTaggedValue>
	, IEntArchRepoCRUD<EntArchAttributeTaggedValue>
	, IEntArchRepoCRUD<EntArchOperationTaggedValue>
	, IEntArchRepoCRUD<EntArchParameterTaggedValue>
	, IEntArchRepoCRUD<EntArchConnectorTaggedValue>
	, IEntArchRepoCRUD<EntArchConnectorConstraint>
	, IEntArchRepoCRUD<EntArchDiagramObject>
	, IEntArchRepoCRUD<EntArchDiagramLink>
	, IEntArchRepoCRUD<EntArchIssue>
	, IEntArchRepoCRUD<EntArchRequirement>
	, IEntArchRepoCRUD<EntArchScenario>
	, IEntArchRepoCRUD<EntArchFile>
	// ElementLeafs 
	, IEntArchRepoCRUD<EntArchAttributeConstraint>
	, IEntArchRepoCRUD<EntArchElementConstraint>
	, IEntArchRepoCRUD<EntArchOperationPost>
	, IEntArchRepoCRUD<EntArchOperationPre>
	, IEntArchRepoCRUD<EntArchEffort>
	, IEntArchRepoCRUD<EntArchMetric>
	, IEntArchRepoCRUD<EntArchRisk>
	, IEntArchRepoCRUD<EntArchResource>
	, IEntArchRepoCRUD<EntArchTest>
	, IEntArchRepoCRUD<EntArchElementCustomProperty> 
	, IEntArchRepoActions
	, IReadConnectors
	, IReadElements
	, IReadDiagrams
	, IReadPackages
	, IReadAttributes
	, IReadOperations
	, IReadElementLeafs
	, IReadOperationLeafs
	, IReadAttributeLeafs
	, IReadConnectorLeafs
	, IReadOperationParameterLeafs
	, IReadDiagramsLeafs
{
	/// <summary>
	/// The only synchronous member: it takes SQL text and returns a string.
	/// </summary>
	public string SQLQuery(string sql);
}
