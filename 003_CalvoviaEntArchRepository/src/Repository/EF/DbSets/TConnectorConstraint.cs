using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Connector Constraint.
/// </summary>
[Table("t_connectorconstraint")]
public class TConnectorConstraint
{
	/// <summary>
	/// The unique ID of this constraint.
	/// <para>Database ID: <c>t_connectorconstraint.ConnectorID</c></para>
	/// </summary>
	[Column("ConnectorID")]
	public int ConnectorId { get; set; }

	/// <summary>
	/// The actual constraint.
	/// <para>Database ID: <c>t_connectorconstraint.Constraint</c></para>
	/// </summary>
	[Column("Constraint")]
	[MaxLength(255)]
	public required string Constraint { get; set; }

	/// <summary>
	/// The type of the constraint.
	/// <para>Database ID: <c>t_connectorconstraint.ConstraintType</c></para>
	/// </summary>
	[Column("ConstraintType")]
	[MaxLength(50)]
	public string? ConstraintType { get; set; }

	/// <summary>
	/// Notes relating to the constraint.
	/// <para>Database ID: <c>t_connectorconstraint.Notes</c></para>
	/// </summary>
	[Column("Notes")] public string? Notes { get; set; }
}
