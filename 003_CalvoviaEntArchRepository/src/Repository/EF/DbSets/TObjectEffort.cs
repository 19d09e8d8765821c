using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Object Effort.
/// </summary>
[Serializable]
[Table("t_objecteffort")]
public class TObjectEffort
{
	/// <summary>
	/// The ID of the object to which the project/development effort applies.
	/// <para>Database ID: <c>t_objecteffort.Object_ID</c></para>
	/// </summary>
	[Column("Object_ID")]
	public int ObjectID { get; set; }

	/// <summary>
	/// The development effort.
	/// <para>Database ID: <c>t_objecteffort.Effort</c></para>
	/// </summary>
	[MaxLength(255)]
	public required string Effort { get; set; }

	/// <summary>
	/// The type of the development effort. One of 'LOC', 'Hours', or 'FP'.
	/// <para>Database ID: <c>t_objecteffort.EffortType</c></para>
	/// </summary>
	[MaxLength(12)]
	public string? EffortType { get; set; }

	/// <summary>
	/// The value of the development effort.
	/// <para>Database ID: <c>t_objecteffort.Evalue</c></para>
	/// </summary>
	public double? Evalue { get; set; }

	/// <summary>
	/// Any notes regarding the development effort element.
	/// <para>Database ID: <c>t_objecteffort.Notes</c></para>
	/// </summary>
	public string? Notes { get; set; }
}
