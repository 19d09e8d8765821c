using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Calvovia.EntArch.Repository.Extensions;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Attribute Tag.
/// </summary>
[Serializable]
[Table("t_attributetag")]
public sealed class TAttributeTag()
{
	/// <summary>
	/// The unique ID of the control tagged value.
	/// <para>Database ID: <c>t_attributetag.PropertyID</c></para>
	/// </summary>
	[Key]
	[Column("PropertyID")]
	public int PropertyId { get; set; }

	/// <summary>
	/// The ID of the element to which this tagged value applies.
	/// <para>Database ID: <c>t_attributetag.ElementID</c></para>
	/// </summary>
	[Column("ElementID")]
	public int ElementId { get; set; }

	/// <summary>
	/// The name or key or identifier of the property.
	/// <para>Database ID: <c>t_attributetag.Property</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Property { get; set; }

	/// <summary>
	/// The value of the tagged value (that is, value of the property).
	/// <para>Database ID: <c>t_attributetag.VALUE</c></para>
	/// </summary>
	[Column("VALUE")]
	[MaxLength(255)]
	public string? TagValue { get; set; }

	/// <summary>
	/// Any notes about the tagged value.
	/// <para>Database ID: <c>t_attributetag.NOTES</c></para>
	/// </summary>
	[Column("NOTES")]
	public string? Notes { get; set; }

	/// <summary>
	/// GUID for the tagged value.
	/// <para>Database ID: <c>t_attributetag.ea_guid</c></para>
	/// </summary>
	[Column("ea_guid")]
	[MaxLength(40)]
	public string EaGuid { get; set; } = global::Calvovia.EntArch.Repository.Extensions.EaGuid.NewEaGuid();
}
