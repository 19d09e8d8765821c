using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Object Problems.
/// </summary>
[Table("t_objectproblems")]
public class TObjectProblems
{
	/// <summary>
	/// The date the problem was reported.
	/// <para>Database ID: <c>t_objectproblems.DateReported</c></para>
	/// </summary>
	public DateTime? DateReported { get; set; }

	/// <summary>
	/// The date the problem was resolved.
	/// <para>Database ID: <c>t_objectproblems.DateResolved</c></para>
	/// </summary>
	public DateTime? DateResolved { get; set; }

	/// <summary>
	/// The ID of the object to which this object problem applies.
	/// <para>Database ID: <c>t_objectproblems.Object_ID</c></para>
	/// </summary>
	[Column("Object_ID")]
	public int ObjectID { get; set; }

	/// <summary>
	/// Measure of priority.
	/// <para>Database ID: <c>t_objectproblems.Priority</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Priority { get; set; }

	/// <summary>
	/// A summary of the problem.
	/// <para>Database ID: <c>t_objectproblems.Problem</c></para>
	/// </summary>
	[MaxLength(255)]
	[Column("Problem")]
	public required string Problem { get; set; }

	/// <summary>
	/// Additional notes or a longer description of the problem.
	/// <para>Database ID: <c>t_objectproblems.ProblemNotes</c></para>
	/// </summary>
	[Column("ProblemNotes")]
	public string? ProblemNotes { get; set; }

	/// <summary>
	/// The type of problem that has occurred.
	/// <para>Database ID: <c>t_objectproblems.ProblemType</c></para>
	/// </summary>
	public required string ProblemType { get; set; }

	/// <summary>
	/// The name of the person reporting the problem.
	/// <para>Database ID: <c>t_objectproblems.ReportedBy</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? ReportedBy { get; set; }

	/// <summary>
	/// The name of the person resolving the problem.
	/// <para>Database ID: <c>t_objectproblems.ResolvedBy</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? ResolvedBy { get; set; }

	/// <summary>
	/// Notes from the people trying to resolve the problem.
	/// <para>Database ID: <c>t_objectproblems.ResolverNotes</c></para>
	/// </summary>
	public string? ResolverNotes { get; set; }

	/// <summary>
	/// Indicates the seriousness of the problem.
	/// <para>Database ID: <c>t_objectproblems.Severity</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Severity { get; set; }

	/// <summary>
	/// Specifies whether the problem has been resolved or not.
	/// <para>Database ID: <c>t_objectproblems.Status</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Status { get; set; }

	/// <summary>
	/// The version of the object to which the problem relates.
	/// <para>Database ID: <c>t_objectproblems.Version</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Version { get; set; }
}
