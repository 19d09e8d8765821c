using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Calvovia.EntArch.Repository.Extensions;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Connector Tag.
/// </summary>
[Serializable]
[Table("t_connectortag")]
public class TConnectorTag
{
	/// <summary>
	/// The unique ID of the control tagged value.
	/// <para>Database ID: <c>t_connectortag.PropertyID</c></para>
	/// </summary>
	[Key]
	[Column("PropertyID")]
	public int PropertyID { get; set; }

	/// <summary>
	/// The ID of the connector to which this tagged value applies.
	/// <para>Database ID: <c>t_connectortag.ElementID</c></para>
	/// </summary>
	[Column("ElementID")]
	public int ConnectorID { get; set; }

	/// <summary>
	/// The property (key or property name).
	/// <para>Database ID: <c>t_connectortag.Property</c></para>
	/// </summary>
	[Column("Property")]
	[MaxLength(255)]
	public string? Property { get; set; }

	/// <summary>
	/// The value of the property.
	/// <para>Database ID: <c>t_connectortag.VALUE</c></para>
	/// </summary>
	[Column("VALUE")]
	[MaxLength(255)]
	public string? Value { get; set; }

	/// <summary>
	/// Any notes about the tagged value.
	/// <para>Database ID: <c>t_connectortag.NOTES</c></para>
	/// </summary>
	[Column("NOTES")]
	public string? Notes { get; set; }

	/// <summary>
	/// GUID for the tagged value.
	/// <para>Database ID: <c>t_connectortag.ea_guid</c></para>
	/// </summary>
	[Column("ea_guid")]
	[MaxLength(40)]
	public string Guid { get; set; } = EaGuid.NewEaGuid();
}
