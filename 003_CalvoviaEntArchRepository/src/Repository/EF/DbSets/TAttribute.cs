using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Calvovia.EntArch.Repository.Extensions;
using Microsoft.EntityFrameworkCore;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Attribute.
/// <para>Database table: <c>t_attribute</c></para>
/// </summary>
[Serializable]
[Index(nameof(AttributeGUID))]
[Table("t_attribute")]
public sealed class TAttribute()
{
	/// <summary>
	/// This is the unique row ID for each entry in this table.
	/// <para>Database ID: <c>t_attribute.ID</c></para>
	/// </summary>
	[Key]
	[Column("ID")]
	public int AttributeID { get; set; }

	/// <summary>
	/// This is a foreign key to T_OBJECT.ID for the class that the attribute belongs to. Together with the
	/// "Name" column it forms a composite key.
	/// <para>Database ID: <c>t_attribute.Object_ID</c></para>
	/// </summary>
#pragma warning disable CA1720 // Identifier contains type name
	[Column("Object_ID")]
	public int ObjectId { get; set; }

#pragma warning restore CA1720 // Identifier contains type name

	/// <summary>
	/// The name of the attribute as it will appear in the diagram or the Features window.
	/// <para>Database ID: <c>t_attribute.Name</c></para>
	/// </summary>
	[MaxLength(255)]
	public required string Name { get; set; }

	/// <summary>
	/// Specifies the visibility of the attribute - either Public, Private, Protected, or Package.
	/// <para>Database ID: <c>t_attribute.Scope</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Scope { get; set; }

	/// <summary>
	/// The stereotype of the attribute.
	/// <para>Database ID: <c>t_attribute.Stereotype</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Stereotype { get; set; }

	/// <summary>
	/// The attribute containment default value.
	/// <para>Database ID: <c>t_attribute.Containment</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Containment { get; set; }

	/// <summary>
	/// Specifies whether or not the attribute is static.
	/// <para>Database ID: <c>t_attribute.IsStatic</c></para>
	/// </summary>
	public int? IsStatic { get; set; }

	/// <summary>
	/// Specifies if the attribute holds a single value or multiple values.
	/// <para>Database ID: <c>t_attribute.IsCollection</c></para>
	/// </summary>
	public int? IsCollection { get; set; }

	/// <summary>
	/// Specifies if the attribute's multiplicity is ordered or unordered.
	/// <para>Database ID: <c>t_attribute.IsOrdered</c></para>
	/// </summary>
	public int? IsOrdered { get; set; }

	/// <summary>
	/// Specifies if the attribute holds duplicate values.
	/// <para>Database ID: <c>t_attribute.AllowDuplicates</c></para>
	/// </summary>
	public int? AllowDuplicates { get; set; }

	/// <summary>
	/// The minimum number of times the attribute can occur.
	/// <para>Database ID: <c>t_attribute.LowerBound</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? LowerBound { get; set; }

	/// <summary>
	/// The maximum number of times the attribute can occur.
	/// <para>Database ID: <c>t_attribute.UpperBound</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? UpperBound { get; set; }

	/// <summary>
	/// The type of collection.
	/// <para>Database ID: <c>t_attribute.Container</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Container { get; set; }

	/// <summary>
	/// Any notes for the attribute.
	/// <para>Database ID: <c>t_attribute.Notes</c></para>
	/// </summary>
	public string? Notes { get; set; }

	/// <summary>
	/// Specifies if the attribute is derived from another data source.
	/// <para>Database ID: <c>t_attribute.Derived</c></para>
	/// </summary>
	[MaxLength(1)]
	public char? Derived { get; set; }

	/// <summary>
	/// The position of the attribute within the object.
	/// <para>Database ID: <c>t_attribute.Pos</c></para>
	/// </summary>
	public int? Pos { get; set; }

	/// <summary>
	/// Used when scripting and generating code hints for the attribute.
	/// <para>Database ID: <c>t_attribute.GenOption</c></para>
	/// </summary>
	public string? GenOption { get; set; }

	/// <summary>
	/// Used when scripting and generating code hints for the attribute.
	/// <para>Database ID: <c>t_attribute.Length</c></para>
	/// </summary>
	public int? Length { get; set; }

	/// <summary>
	/// Used when scripting, and with the Java generator, to specify the precision when using a decimal type.
	/// <para>Database ID: <c>t_attribute.Precision</c></para>
	/// </summary>
	public int? Precision { get; set; }

	/// <summary>
	/// Used when scripting, and with the Java generator, to specify the scale when using a decimal type.
	/// <para>Database ID: <c>t_attribute.Scale</c></para>
	/// </summary>
	public int? Scale { get; set; }

	/// <summary>
	/// Used when generating code, this flag specifies if the attribute is a constant.
	/// <para>Database ID: <c>t_attribute.Const</c></para>
	/// </summary>
	public int? Const { get; set; }

	/// <summary>
	/// Track formatting and settings.
	/// <para>Database ID: <c>t_attribute.Style</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Style { get; set; }

	/// <summary>
	/// The GUID of the classifier for the attribute.
	/// <para>Database ID: <c>t_attribute.Classifier</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Classifier { get; set; }

	/// <summary>
	/// The default value of the attribute.
	/// <para>Database ID: <c>t_attribute.Default</c></para>
	/// </summary>
	public string? Default { get; set; }

	/// <summary>
	/// The data type of the attribute.
	/// <para>Database ID: <c>t_attribute.Type</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Type { get; set; }

	/// <summary>
	/// Extended style information.
	/// <para>Database ID: <c>t_attribute.StyleEx</c></para>
	/// </summary>
	public string? StyleEx { get; set; }

	/// <summary>
	/// The GUID for this attribute.
	/// <para>NOTE: Required due to null constraint.</para>
	/// <para>Database ID: <c>t_attribute.ea_guid</c></para>
	/// </summary>
	[Required]
	[Column("ea_guid")]
	[MaxLength(50)]
	public string AttributeGUID { get; set; } = EaGuid.NewEaGuid();
}
