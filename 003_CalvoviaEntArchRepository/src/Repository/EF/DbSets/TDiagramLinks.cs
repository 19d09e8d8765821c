using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Diagram Links.
/// <para>Database table: <c>t_diagramlinks</c></para>
/// </summary>
[Serializable]
[Table("t_diagramlinks")]
public sealed class TDiagramLinks()
{
	/// <summary>
	/// This is a foreign key to T_diagram.Diagram_ID for the diagram that the connector instance is within.
	/// This is together with the connector ID, a composite key.
	/// <para>Database ID: <c>t_diagramlinks.DiagramID</c></para>
	/// </summary>
#pragma warning disable CA1720 // Identifier contains type name
	public int DiagramId { get; set; }
#pragma warning restore CA1720 // Identifier contains type name

	/// <summary>
	/// This is the unique ID of the connector. This, together with the diagram ID, forms a composite key.
	/// <para>Database ID: <c>t_diagramlinks.ConnectorID</c></para>
	/// </summary>
#pragma warning disable CA1720 // Identifier contains type name
	public int ConnectorId { get; set; }
#pragma warning restore CA1720 // Identifier contains type name

	/// <summary>
	/// <para>Database ID: <c>t_diagramlinks.Geometry</c></para>
	/// </summary>
	public string? Geometry { get; set; }

	/// <summary>
	/// Track formatting and settings.
	/// <para>Database ID: <c>t_diagramlinks.Style</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Style { get; set; }

	/// <summary>
	/// This flag determines whether the connector line will flow around the shape, when set to 0,
	/// or be hidden behind, when set to 1.
	/// <para>Database ID: <c>t_diagramlinks.Hidden</c></para>
	/// </summary>
	public int? Hidden { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_diagramlinks.Path</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Path { get; set; }

	/// <summary>
	/// This is the unique instance identifier for the connector on that diagram. No two connectors on the same diagram can have the same instance ID.
	/// This column is flagged as Primary Key and Not Null.
	/// <para>Database ID: <c>t_diagramlinks.Instance_ID</c></para>
	/// </summary>
	[Key]
	[Column("Instance_ID")]
	public int InstanceId { get; set; }
}
