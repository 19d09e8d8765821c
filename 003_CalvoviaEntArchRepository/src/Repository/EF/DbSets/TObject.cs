using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Calvovia.EntArch.Repository.Extensions;
using Microsoft.EntityFrameworkCore;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Object.
/// <para>Database table: <c>t_object</c></para>
/// </summary>
[Serializable]
[Index(nameof(ObjectGUID))]
[Table("t_object")]
public sealed class TObject()
{
	/// <summary>
	/// <para>Database ID: <c>t_object.Object_ID</c></para>
	/// </summary>
	[Key]
	[Column("Object_ID")]
	public int ObjectId { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_object.Object_Type</c></para>
	/// </summary>
	[Column("Object_Type")]
	[MaxLength(255)]
	public string? Type { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_object.Diagram_ID</c></para>
	/// </summary>
	[Column("Diagram_ID")]
	public int? DiagramID { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.Name</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Name { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.Alias</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Alias { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.Author</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Author { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.Version</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Version { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.Note</c></para>
	/// </summary>
	public string? Note { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.Package_ID</c></para>
	/// </summary>
	[Column("Package_ID")]
	public int PackageID { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.Stereotype</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Stereotype { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.NType</c></para>
	/// </summary>
	public int? Ntype { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.Complexity</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Complexity { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.Effort</c></para>
	/// </summary>
	public int? Effort { get; set; }
	/// <summary>
	/// Track formatting and settings.
	/// <para>Database ID: <c>t_object.Style</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Style { get; set; }
	/// <summary>
	/// User-defined object color (appearance)
	/// <para>Database ID: <c>t_object.backcolor</c></para>
	/// </summary>
	public int? Backcolor { get; set; }
	/// <summary>
	/// Border line style
	/// <para>Database ID: <c>t_object.BorderStyle</c></para>
	/// </summary>
	public int? BorderStyle { get; set; }
	/// <summary>
	/// Border line width
	/// <para>Database ID: <c>t_object.BorderWidth</c></para>
	/// </summary>
	public int? BorderWidth { get; set; }
	/// <summary>
	/// User-defined text color (appearance)
	/// <para>Database ID: <c>t_object.Fontcolor</c></para>
	/// </summary>
	public int? Fontcolor { get; set; }
	/// <summary>
	/// User-defined border color (appearance)
	/// <para>Database ID: <c>t_object.BorderColor</c></para>
	/// </summary>
	public int? Bordercolor { get; set; }
	/// <summary>
	/// The timestamp of the date and time the object was created.
	/// <para>Database ID: <c>t_object.CreatedDate</c></para>
	/// </summary>
	public DateTime? CreatedDate { get; set; }

	/// <summary>
	/// The timestamp of the date and time the object was last altered.
	/// <para>Database ID: <c>t_object.ModifiedDate</c></para>
	/// </summary>
	public DateTime? ModifiedDate { get; set; }
	/// <summary>
	/// A value defined in the Object Properties dialog.
	/// <para>Database ID: <c>t_object.Status</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Status { get; set; }
	/// <summary>
	/// The UML abstract type for the object.
	/// <para>Database ID: <c>t_object.Abstract</c></para>
	/// </summary>
	[MaxLength(1)]
	public string? Abstract { get; set; }
	/// <summary>
	/// Specifies if the object holds tagged values.
	/// <para>Database ID: <c>t_object.Tagged</c></para>
	/// </summary>
	public int? Tagged { get; set; }
	/// <summary>
	/// Package level object properties.
	/// <para>Database ID: <c>t_object.PDATA1</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Pdata1 { get; set; }
	/// <summary>
	/// See <see cref="Pdata1"/> for more information.
	/// <para>Database ID: <c>t_object.PDATA2</c></para>
	/// </summary>
	public string? Pdata2 { get; set; }
	/// <summary>
	/// See <see cref="Pdata1"/> for more information.
	/// <para>Database ID: <c>t_object.PDATA3</c></para>
	/// </summary>
	public string? Pdata3 { get; set; }
	/// <summary>
	/// See <see cref="Pdata1"/> for more information.
	/// <para>Database ID: <c>t_object.PDATA4</c></para>
	/// </summary>
	public string? Pdata4 { get; set; }
	/// <summary>
	/// See <see cref="Pdata1"/> for more information.
	/// <para>Database ID: <c>t_object.PDATA5</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Pdata5 { get; set; }
	/// <summary>
	/// Concurrency mechanism employed by the object.
	/// <para>Database ID: <c>t_object.Concurrency</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Concurrency { get; set; }
	/// <summary>
	/// Specifies the visibility of the object.
	/// <para>Database ID: <c>t_object.Visibility</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Visibility { get; set; }
	/// <summary>
	/// Specifies the persistence of the object.
	/// <para>Database ID: <c>t_object.Persistence</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Persistence { get; set; }
	/// <summary>
	/// Specifies the cardinality of the object when it is included in a diagram.
	/// <para>Database ID: <c>t_object.Cardinality</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Cardinality { get; set; }
	/// <summary>
	/// Code generation language. This is updated with your currently selected language whenever you save an
	/// object.
	/// <para>Database ID: <c>t_object.GenType</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? GenType { get; set; }
	/// <summary>
	/// Name of the file to which code is forward engineered.
	/// <para>Database ID: <c>t_object.GenFile</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? GenFile { get; set; }
	/// <summary>
	/// Specify a header in the top margin for the code generation.
	/// <para>Database ID: <c>t_object.Header1</c></para>
	/// </summary>
	public string? Header1 { get; set; }
	/// <summary>
	/// Specify a header in the bottom margin for the code generation.
	/// <para>Database ID: <c>t_object.Header2</c></para>
	/// </summary>
	public string? Header2 { get; set; }
	/// <summary>
	/// Specifies the development cycle of the object.
	/// <para>Database ID: <c>t_object.Phase</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Phase { get; set; }
	/// <summary>
	/// Used when scripting and generating code hints for the attribute.
	/// <para>Database ID: <c>t_object.Scope</c></para>
	/// </summary>
	[MaxLength(25)]
	public string? Scope { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.GenOption</c></para>
	/// </summary>

	public string? GenOption { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.GenLinks</c></para>
	/// </summary>
	public string? GenLinks { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.Classifier</c></para>
	/// </summary>
	/// <remarks>
	/// <c>Uses Long ID format</c>
	/// </remarks>
	public int? Classifier { get; set; }

	/// <summary>
	/// Appears to be a reserved but undocumented column used by Enterprise Architect.
	/// <para>Database ID: <c>t_object.ParentId</c></para>
	/// </summary>
	[Column("ParentId")]
	public int? ParentId { get; set; }

	/// <summary>
	/// Used for automation interface, scripting, parameter substitution, and so on. For more information on
	/// this column, use the online help - press F1 in the Script Editor in Enterprise Architect.
	/// <para>Database ID: <c>t_object.RunState</c></para>
	/// </summary>
	public string? RunState { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.Classifier_guid</c></para>
	/// </summary>
	[MaxLength(40)]
	public string? Classifier_guid { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.TPos</c></para>
	/// </summary>
	public int? Tpos { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.IsRoot</c></para>
	/// </summary>
	public int? IsRoot { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.IsLeaf</c></para>
	/// </summary>
	public int? IsLeaf { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.IsSpec</c></para>
	/// </summary>
	public int? IsSpec { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.IsActive</c></para>
	/// </summary>
	public int? IsActive { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.StateFlags</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? StateFlags { get; set; }
	/// <summary>
	/// Clipboard format
	/// <para>Database ID: <c>t_object.PackageFlags</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? PackageFlags { get; set; }
	/// <summary>
	/// Multiplicity of component, node, deployment
	/// <para>Database ID: <c>t_object.Multiplicity</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Multiplicity { get; set; }
	/// <summary>
	/// Extended style information
	/// <para>Database ID: <c>t_object.StyleEx</c></para>
	/// </summary>
	public string? StyleEx { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.ActionFlags</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? ActionFlags { get; set; }
	/// <summary>
	/// <para>Database ID: <c>t_object.EventFlags</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? EventFlags { get; set; }

	/// <summary>
	/// The GUID for this object.
	/// <para>NOTE: Required due to null constraint.</para>
	/// <para>Database ID: <c>t_object.ea_guid</c></para>
	/// </summary>
	[Required]
	[Column("ea_guid")]
	[MaxLength(40)]
	public string ObjectGUID { get; set; } = EaGuid.NewEaGuid();
}
