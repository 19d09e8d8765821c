using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Object Metric.
/// </summary>
[Table("t_objectmetrics")]
public class TObjectMetrics
{
	/// <summary>
	/// The ID of the object to which the metric applies.
	/// <para>Database ID: <c>t_objectmetrics.Object_ID</c></para>
	/// </summary>
	[Column("Object_ID")]
	public int ObjectID { get; set; }

	/// <summary>
	/// The object metric.
	/// <para>Database ID: <c>t_objectmetrics.Metric</c></para>
	/// </summary>
	[MaxLength(255)]
	public required string Metric { get; set; }

	/// <summary>
	/// The type of metric. One of 'LOC', 'TechRisk', or 'EntRisk'.
	/// <para>Database ID: <c>t_objectmetrics.MetricType</c></para>
	/// </summary>
	[MaxLength(12)]
	public required string MetricType { get; set; }

	/// <summary>
	/// The value of the metric.
	/// <para>Database ID: <c>t_objectmetrics.Evalue</c></para>
	/// </summary>
	public double? Evalue { get; set; }

	/// <summary>
	/// Any notes regarding the object metric.
	/// <para>Database ID: <c>t_objectmetrics.Notes</c></para>
	/// </summary>
	public string? Notes { get; set; }
}
