using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Attribute Constraint.
/// </summary>
[Serializable]
[Table("t_attributeconstraints")]
public class TAttributeConstraint
{
	/// <summary>
	/// The ID of the element, which matches the ID of the parent attribute.
	/// <para>Database ID: <c>t_attributeconstraints.Object_ID</c></para>
	/// </summary>
	#pragma warning disable CA1720 // Identifier contains type name
	[Column("Object_ID")]
	public int? ObjectId { get; set; }
	#pragma warning restore CA1720 // Identifier contains type name

	/// <summary>
	/// The actual constraint.
	/// <para>Database ID: <c>t_attributeconstraints.Constraint</c></para>
	/// </summary>
	[MaxLength(255)]
	public required string Constraint { get; set; }

	/// <summary>
	/// The name of the attribute as it will appear in the diagram or the Features window.
	/// <para>Database ID: <c>t_attributeconstraints.AttName</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? AttName { get; set; }

	/// <summary>
	/// Variably one of the following:
	/// <list type="bullet">
	/// <item><description>Allownull</description></item>
	/// <item><description>Callowdupl</description></item>
	/// <item><description>Casc_Delete</description></item>
	/// <item><description>Caudit</description></item>
	/// <item><description>Cconst (Const Expression)</description></item>
	/// <item><description>Cdelt (Delta Expression)</description></item>
	/// <item><description>Ckey</description></item>
	/// <item><description>Cspop</description></item>
	/// <item><description>Cstart (Start Expression)</description></item>
	/// <item><description>Default</description></item>
	/// <item><description>Derive (Derive Expression)</description></item>
	/// <item><description>End (End Expression)</description></item>
	/// <item><description>Formula</description></item>
	/// <item><description>Lconst</description></item>
	/// <item><description>Set_null</description></item>
	/// </list>
	/// <para>Database ID: <c>t_attributeconstraints.Type</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Type { get; set; }

	/// <summary>
	/// Notes relating to the constraint.
	/// <para>Database ID: <c>t_attributeconstraints.Notes</c></para>
	/// </summary>
	public string? Notes { get; set; }

	/// <summary>
	/// The unique ID for this constraint.
	/// <para>Database ID: <c>t_attributeconstraints.ID</c></para>
	/// </summary>
	public int Id { get; set; }
}
