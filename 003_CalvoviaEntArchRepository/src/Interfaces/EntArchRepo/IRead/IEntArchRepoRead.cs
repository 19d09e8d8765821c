/*
 * Read contracts for the repository, grouped by the entity queried from: leaf records of elements,
 * connectors, attributes and diagrams, and attributes, connectors, elements and diagrams
 * themselves. Single lookups take either an int id or a string guid. Get methods return the entity
 * type itself, while Try methods return a nullable one for cases where nothing may be found.
 * Method names repeat across groups, so in IEntArchRepo they resolve as overloads by parameter
 * type.
 */
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Factories;

namespace Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;

/// <summary>
/// Leaf records attached to one element, with each list fetched by its own call.
/// </summary>
public interface IReadElementLeafs
{
	// need Element
	public Task<IEnumerable<EntArchElementCustomProperty>> GetCustomPropertiesAsync(EntArchElement element);
	public Task<IEnumerable<EntArchEffort>> GetEffortsAsync(EntArchElement element);
	public Task<IEnumerable<EntArchFile>> GetFilesAsync(EntArchElement element);
	public Task<IEnumerable<EntArchIssue>> GetIssuesAsync(EntArchElement element);
	public Task<IEnumerable<EntArchMetric>> GetMetricsAsync(EntArchElement element);
	public Task<IEnumerable<EntArchRequirement>> GetRequirementsAsync(EntArchElement element);
	public Task<IEnumerable<EntArchResource>> GetResourcesAsync(EntArchElement element);
	public Task<IEnumerable<EntArchRisk>> GetRisksAsync(EntArchElement element);
	public Task<IEnumerable<EntArchScenario>> GetScenariosAsync(EntArchElement element);
	public Task<IEnumerable<EntArchTest>> GetTestsAsync(EntArchElement element);
	public Task<IEnumerable<EntArchElementTaggedValue>> GetTaggedValuesAsync(EntArchElement element);
	public Task<IEnumerable<EntArchElementConstraint>> GetConstraintsAsync(EntArchElement element);

	/// <summary>
	/// Takes only the element, unlike TryGetDiagramObjectOnDiagramAsync, which also takes the
	/// diagram.
	/// </summary>
	public Task<IEnumerable<EntArchDiagramObject>> GetDiagramObjectsAsync(EntArchElement element);
}
/// <summary>
/// Leaf records attached to one connector.
/// </summary>
public interface IReadConnectorLeafs
{
	// need Connector
	public Task<IEnumerable<EntArchConnectorTaggedValue>> GetTaggedValuesAsync(EntArchConnector connector);
	public Task<IEnumerable<EntArchConnectorConstraint>> GetConstraintsAsync(EntArchConnector connector);

	/// <summary>
	/// Returns links alone, whereas the diagram overload pairs each link with its connector.
	/// </summary>
	public Task<IEnumerable<EntArchDiagramLink>> GetDiagramLinksAsync(EntArchConnector connector);
}

public interface IReadAttributeLeafs
{
	// need Attribute
	public Task<IEnumerable<EntArchAttributeTaggedValue>> GetTaggedValuesAsync(EntArchAttribute attribute);
	public Task<IEnumerable<EntArchAttributeConstraint>> GetConstraintsAsync(EntArchAttribute attribute);
}

/// <summary>
/// Queries scoped to one diagram.
/// </summary>
public interface IReadDiagramsLeafs
{
	public Task<IEnumerable<EntArchDiagramObject>> GetDiagramObjectsAsync(EntArchDiagram diagram);
	/// <summary>
	/// Pairs each link with its connector, so callers need no second lookup per link.
	/// </summary>
	public Task<IEnumerable<(EntArchConnector Connector, EntArchDiagramLink DiagramLink)>> GetDiagramLinksAsync(EntArchDiagram diagram);

	/// If it returns Null, it does not exist
	public Task<EntArchDiagramObject?> TryGetDiagramObjectOnDiagramAsync(EntArchElement element, EntArchDiagram diagram);
}


/// <summary>
/// Attributes of an element, or one attribute by id or guid.
/// </summary>
public interface IReadAttributes
{
	// based on element
	public Task<IEnumerable<EntArchAttribute>> GetAttributesAsync(EntArchElement element);

	public Task<EntArchAttribute> GetAttributeAsync(int id);
	public Task<EntArchAttribute> GetAttributeAsync(string guid);
}
/// <summary>
/// The three element-based methods differ by connector direction: any, leading from the element, or
/// leading to it.
/// </summary>
public interface IReadConnectors
{
	// based on element
	public Task<IEnumerable<EntArchConnector>> GetConnectorsAsync(EntArchElement element);
	// based on element
	public Task<IEnumerable<EntArchConnector>> GetConnectorsThatLeadFromAsync(EntArchElement element);
	// based on element
	public Task<IEnumerable<EntArchConnector>> GetConnectorsThatLeadToAsync(EntArchElement element);

	public Task<EntArchConnector> GetConnectorAsync(int id);
	public Task<EntArchConnector> GetConnectorAsync(string guid);
}

/// <summary>
/// Elements under a package or under another element, single lookups, and nullable Try lookups.
/// </summary>
public interface IReadElements
{
	public Task<IEnumerable<EntArchElement>> GetElementsAsync(EntArchPackage package);
	public Task<IEnumerable<EntArchElement>> GetElementsAsync(EntArchElement element);

	public Task<EntArchElement> GetElementAsync(string guid);
	public Task<EntArchElement> GetElementAsync(int id);

	/// <summary>
	/// Nullable counterpart of GetElementAsync(string), for a guid that may not exist.
	/// </summary>
	public Task<EntArchElement?> TryGetElementAsync(string guid);

	/// <summary>
	/// Keyed by a package id and nullable, so a package may have no associated element.
	/// </summary>
	public Task<EntArchElement?> TryGetAssociatedElementAsync(int packageId);
}

/// <summary>
/// Diagrams owned by a package or an element, or one diagram by guid or id.
/// </summary>
public interface IReadDiagrams
{
	public Task<IEnumerable<EntArchDiagram>> GetDiagramsAsync(EntArchPackage package);
	public Task<IEnumerable<EntArchDiagram>> GetDiagramsAsync(EntArchElement element);

	public Task<EntArchDiagram> GetDiagramAsync(string guid);
	public Task<EntArchDiagram> GetDiagramAsync(int id);
}
