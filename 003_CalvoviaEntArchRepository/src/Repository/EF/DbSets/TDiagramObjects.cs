using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Diagram Object.
/// <para>Database table: <c>t_diagramobjects</c></para>
/// </summary>
[Serializable]
[Table("t_diagramobjects")]
public sealed class TDiagramObjects()
{
	/// <summary>
	/// This is a foreign key to T_DIAGRAM.Diagram_ID for the diagram in which this instance of the element is
	/// displayed. The Object_ID defines the actual element that is being displayed, and the Diagram_ID stores
	/// where it is being displayed. Although an element can be deployed across many diagrams, only one
	/// instance of each element (by ID) is allowed within any given Diagram, but using EA you are allowed to
	/// drag in multiple views of the same element onto the same diagram, however all that really happens in
	/// the background is that the second, third, fourth etc views, are just new instances of the same element.
	/// This, together with the Object_ID, creates a composite key - only one instance of each Object_ID is
	/// allowed within a given Diagram_ID.
	/// <para>Database ID: <c>t_diagramobjects.Diagram_ID</c></para>
	/// </summary>
	[Column("Diagram_ID")]
	public int DiagramId { get; set; }

	/// <summary>
	/// This is the unique ID (key) in T_OBJECT of the element whose view is being displayed. This, together
	/// with the Diagram_ID, creates a composite key - only one instance of each Object_ID is allowed within a
	/// given Diagram_ID.
	/// <para>Database ID: <c>t_diagramobjects.Object_ID</c></para>
	/// </summary>
#pragma warning disable CA1720 // Identifier contains type name
	[Column("Object_ID")]
	public int ObjectId { get; set; }
#pragma warning restore CA1720 // Identifier contains type name

	/// <summary>
	/// <para>Database ID: <c>t_diagramobjects.RectTop</c></para>
	/// </summary>
	public int? RectTop { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_diagramobjects.RectLeft</c></para>
	/// </summary>
	public int? RectLeft { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_diagramobjects.RectRight</c></para>
	/// </summary>
	public int? RectRight { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_diagramobjects.RectBottom</c></para>
	/// </summary>
	public int? RectBottom { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_diagramobjects.Sequence</c></para>
	/// </summary>
	public int? Sequence { get; set; }

	/// <summary>
	/// Track formatting and settings.
	/// <para>Database ID: <c>t_diagramobjects.ObjectStyle</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? ObjectStyle { get; set; }

	/// <summary>
	/// This is the unique instance identifier for the element on that diagram. No two elements on the same diagram can have the same instance ID. This column is flagged as Primary Key and Not Null.
	/// <para>Database ID: <c>t_diagramobjects.Instance_ID</c></para>
	/// </summary>
	[Key]
	[Column("Instance_ID")]
	public int InstanceId { get; set; }
}
