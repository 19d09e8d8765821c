using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Object File.
/// </summary>
[Table("t_objectfiles")]
public class TObjectFiles
{
	/// <summary>
	/// The foreign key with which this file is associated.
	/// <para>Database ID: <c>t_objectfiles.Object_ID</c></para>
	/// </summary>
	[Column("Object_ID")]
	public int ObjectID { get; set; }

	/// <summary>
	/// The name of the file.
	/// <para>Database ID: <c>t_objectfiles.FileName</c></para>
	/// </summary>
	[MaxLength(255)]
	public required string FileName { get; set; }

	/// <summary>
	/// The type of file.
	/// <para>Database ID: <c>t_objectfiles.Type</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Type { get; set; }

	/// <summary>
	/// Any notes for the object files element.
	/// <para>Database ID: <c>t_objectfiles.Note</c></para>
	/// </summary>
	public string? Note { get; set; }

	/// <summary>
	/// The size of the file in bytes.
	/// <para>Database ID: <c>t_objectfiles.FileSize</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? FileSize { get; set; }

	/// <summary>
	/// The last modified date and time.
	/// <para>Database ID: <c>t_objectfiles.FileDate</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? FileDate { get; set; }
}
