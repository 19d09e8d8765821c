using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Calvovia.EntArch.Repository.Extensions;
using Microsoft.EntityFrameworkCore;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Diagram.
/// <para>Database table: <c>t_diagram</c></para>
/// </summary>
[Serializable]
[Index(nameof(DiagramGUID))]
[Table("t_diagram")]
public sealed class TDiagram()
{
	/// <summary>
	/// This is the unique ID for the diagram. Each diagram must have its own, unique, ID. This column is
	/// flagged as Primary Key and Not Null.
	/// <para>Database ID: <c>t_diagram.Diagram_ID</c></para>
	/// </summary>
	[Key]
	[Column("Diagram_ID")]
	public int DiagramId { get; set; }

	/// <summary>
	/// Each Diagram must be contained within exactly one Package, therefore, this column acts as a foreign key
	/// into T_OBJECT. EA always keeps the T_OBJECT.PDATA1 and T_DIAGRAM.PDATA columns in synch, so you can run
	/// a query that joins against each of those columns and the link will remain valid.
	/// <para>Database ID: <c>t_diagram.Package_ID</c></para>
	/// </summary>
	[Column("Package_ID")]
	public int PackageID { get; set; }

	/// <summary>
	/// Foreign key, related to the Diagram_ID field in this table, holds the parent diagram ID, if the
	/// diagram is nested under another diagram.
	/// <para>Database ID: <c>t_diagram.ParentId</c></para>
	/// </summary>
	[Column("ParentId")]
	public int? ParentId { get; set; }

	/// <summary>
	/// Indicates the type of diagram, the common usage is:
	/// <list type="bullet">
	/// <item><description>Activity;</description></item>
	/// <item><description>Class;</description></item>
	/// <item><description>Component;</description></item>
	/// <item><description>Deployment;</description></item>
	/// <item><description>Mind Map;</description></item>
	/// <item><description>Sequence;</description></item>
	/// <item><description>State;</description></item>
	/// <item><description>Use Case;</description></item>
	/// <item><description>Field Layout;</description></item>
	/// <item><description>Domain Model;</description></item>
	/// <item><description>Analysis;</description></item>
	/// <item><description>CRC;</description></item>
	/// <item><description>Robustness;</description></item>
	/// <item><description>Component Model;</description></item>
	/// <item><description>AD Business Use Case;</description></item>
	/// <item><description>AD Business Process;</description></item>
	/// <item><description>AD Actor Collaboration;</description></item>
	/// <item><description>AD Workflow;</description></item>
	/// <item><description>AD Overview;</description></item>
	/// </list>
	/// <para>Database ID: <c>t_diagram.Diagram_Type</c></para>
	/// </summary>
	[Column("Diagram_Type")]
	[MaxLength(50)]
	public required string Type { get; set; }

	/// <summary>
	/// The diagram name.
	/// <para>Database ID: <c>t_diagram.Name</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Name { get; set; }
	/// <summary>
	/// The author's version for the object (not a database version).
	/// <para>Database ID: <c>t_diagram.Version</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Version { get; set; }
	/// <summary>
	/// Takes the name (login) of the user from OS.
	/// <para>Database ID: <c>t_diagram.Author</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Author { get; set; }

	/// <summary>
	/// Specifies the level of detail for the diagram.
	/// <para>Database ID: <c>t_diagram.ShowDetails</c></para>
	/// </summary>
	public int? ShowDetails { get; set; }

	/// <summary>
	/// Any notes about the diagram.
	/// <para>Database ID: <c>t_diagram.Notes</c></para>
	/// </summary>
	public string? Notes { get; set; }

	/// <summary>
	/// The stereotype of the diagram.
	/// <para>Database ID: <c>t_diagram.Stereotype</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Stereotype { get; set; }

	/// <summary>
	/// Specifies whether public attributes are displayed in the diagram. Takes the value 0, which means 'no',
	/// or 1, which means 'yes'.
	/// <para>Database ID: <c>t_diagram.AttPub</c></para>
	/// </summary>
	public int? AttPub { get; set; }

	/// <summary>
	/// Specifies whether private attributes are displayed in the diagram. Takes the value 0, which means 'no',
	/// or 1, which means 'yes'.
	/// <para>Database ID: <c>t_diagram.AttPri</c></para>
	/// </summary>
	public int? AttPri { get; set; }

	/// <summary>
	/// Specifies whether protected attributes are displayed in the diagram. Takes the value 0, which means
	/// 'no', or 1, which means 'yes'.
	/// <para>Database ID: <c>t_diagram.AttPro</c></para>
	/// </summary>
	public int? AttPro { get; set; }

	/// <summary>
	/// The orientation of the diagram. Options are 'P' (portrait) or 'L' (landscape).
	/// <para>Database ID: <c>t_diagram.Orientation</c></para>
	/// </summary>
	[MaxLength(1)]
	public string? Orientation { get; set; }

	/// <summary>
	/// Specifies the horizontal resolution of the diagram.
	/// <para>Database ID: <c>t_diagram.cx</c></para>
	/// </summary>
	public int? Cx { get; set; }

	/// <summary>
	/// Specifies the vertical resolution of the diagram.
	/// <para>Database ID: <c>t_diagram.cy</c></para>
	/// </summary>
	public int? Cy { get; set; }

	/// <summary>
	/// The percentage magnification percentage of the diagram, that is, by default, shows 100%.
	/// <para>Database ID: <c>t_diagram.Scale</c></para>
	/// </summary>
	public int? Scale { get; set; }

	/// <summary>
	/// The timestamp of the date and time the diagram was created.
	/// <para>Database ID: <c>t_diagram.CreatedDate</c></para>
	/// </summary>
	public DateTime? CreatedDate { get; set; }

	/// <summary>
	/// The timestamp of the date and time the diagram was last altered.
	/// <para>Database ID: <c>t_diagram.ModifiedDate</c></para>
	/// </summary>
	public DateTime? ModifiedDate { get; set; }

	/// <summary>
	/// The path to the diagram directory relative (or absolute, if not in root of project) to the root of the
	/// project.
	/// <para>Database ID: <c>t_diagram.Htmlpath</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Htmlpath { get; set; }

	/// <summary>
	/// Specifies whether absolute links are shown to another model within the diagram. Takes the value 0,
	/// which means 'no', or 1, which means 'yes'.
	/// <para>Database ID: <c>t_diagram.ShowForeign</c></para>
	/// </summary>
	public int? ShowForeign { get; set; }

	/// <summary>
	/// Specifies whether the page border is displayed or not. Takes the value 0, which means 'no', or 1, which
	/// means 'yes'.
	/// <para>Database ID: <c>t_diagram.ShowBorder</c></para>
	/// </summary>
	public int? ShowBorder { get; set; }

	/// <summary>
	/// Specifies whether objects of the package are displayed within the diagram's relevant package, as
	/// opposed to having to open the package. Takes the value 0, which means 'no', or 1, which means 'yes'.
	/// <para>Database ID: <c>t_diagram.ShowPackageContents</c></para>
	/// </summary>
	public int? ShowPackageContents { get; set; }

	/// <summary>
	/// Holds the GUID of a linked diagram that will be displayed in the content area instead of the current
	/// diagram.
	/// <para>Database ID: <c>t_diagram.Pdata</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Pdata { get; set; }

	/// <summary>
	/// Specifies if the diagram has been locked for editing. Can be 0 for no or 1 for yes.
	/// <para>Database ID: <c>t_diagram.locked</c></para>
	/// </summary>
	public int? Locked { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_diagram.TPos</c></para>
	/// </summary>
	public int? Tpos { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_diagram.Swimlanes</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Swimlanes { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_diagram.StyleEx</c></para>
	/// </summary>
	public string? StyleEx { get; set; }

	/// <summary>
	/// The GUID for this diagram.
	/// <para>NOTE: Required due to null constraint.</para>
	/// <para>Database ID: <c>t_diagram.ea_guid</c></para>
	/// </summary>
	[Required]
	[Column("ea_guid")]
	[MaxLength(40)]
	public string DiagramGUID { get; set; } = EaGuid.NewEaGuid();
}
