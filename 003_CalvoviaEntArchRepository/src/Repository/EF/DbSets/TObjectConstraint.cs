using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Object Constraint.
/// </summary>
[Serializable]
[Table("t_objectconstraint")]
public class TObjectConstraint
{
	/// <summary>
	/// A foreign key to the object that the constraint belongs to.
	/// <para>Database ID: <c>t_objectconstraint.Object_ID</c></para>
	/// </summary>
	[Column("Object_ID")]
	public int ObjectID { get; set; }

	/// <summary>
	/// The description of the constraint.
	/// <para>Database ID: <c>t_objectconstraint.Constraint</c></para>
	/// </summary>
	[MaxLength(255)]
	public required string Constraint { get; set; }

	/// <summary>
	/// See <see cref="Constraint"/> for more information.
	/// <para>Database ID: <c>t_objectconstraint.ConstraintType</c></para>
	/// </summary>
	[MaxLength(30)]
	public required string ConstraintType { get; set; }

	/// <summary>
	/// The weight (value) of the constraint.
	/// <para>Database ID: <c>t_objectconstraint.Weight</c></para>
	/// </summary>
	public double? Weight { get; set; }

	/// <summary>
	/// Any notes relating to the constraint.
	/// <para>Database ID: <c>t_objectconstraint.Notes</c></para>
	/// </summary>
	public string? Notes { get; set; }

	/// <summary>
	/// The current status of the constraint. Can be "Functional" or "Non-Functional".<br/>
	/// This is currently known to be used by Enterprise Architect.
	/// </summary>
	[MaxLength(50)]
	public string? Status { get; set; }
}
