/*
 * Maps rows of a set of modelling tables to plain Entity Framework Core entity classes, one class
 * per table, with table and column names, keys, indexes and string lengths all given by data
 * annotations. None of the classes holds navigation properties, so rows are tied together only by
 * values such as Object_ID and OperationId, which queries have to join on. Several classes fill a
 * GUID column from a property initializer, either with Guid.NewGuid or with EaGuid.NewEaGuid from
 * the Extensions namespace imported here.
 */
using Calvovia.EntArch.Repository.Extensions;
using Microsoft.EntityFrameworkCore;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

[Serializable]
[System.ComponentModel.DataAnnotations.Schema.Table("t_objectproperties")]
public class TObjectProperties
{
    /// <summary>
    /// An int property with an explicit [Key] is treated by EF Core's convention as generated by
    /// the database on insert, so new rows should leave PropertyID at 0 and read the assigned value
    /// back after SaveChanges.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("PropertyID")]
    [System.ComponentModel.DataAnnotations.Key]
    public int PropertyID { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column("Object_ID")]
    public int ObjectID { set; get; }

    /// <summary>
    /// MaxLength sets the column size for EF Core migrations, but EF Core does not check the length
    /// when saving, so a value over 255 characters is left for the database to reject or cut.
    /// </summary>
    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Property { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Value { set; get; }

    public string? Notes { set; get; }

    /// <summary>
    /// Guid.NewGuid().ToString() yields the 36-character hyphenated form, which fits the
    /// 40-character limit. The initializer runs on every construction, so a new entity already has
    /// a value, and when EF Core loads a row it replaces that value with the stored one.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("ea_guid")]
    [System.ComponentModel.DataAnnotations.MaxLength(40)]
    public string PropertyGUID { set; get; } = Guid.NewGuid().ToString();
}

[Serializable]
[System.ComponentModel.DataAnnotations.Schema.Table("t_objectrequires")]
public class TObjectRequires
{
    /// <summary>
    /// The database column is ReqId while the property is RequireID; LINQ queries use the property
    /// name and EF Core translates it to ReqId.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("ReqId")]
    [System.ComponentModel.DataAnnotations.Key]
    public int RequireID { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column("Object_ID")]
    public int ObjectID { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Requirement { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? ReqType { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    public string? Status { set; get; }

    public string? Notes { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    public string? Stability { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    public string? Difficulty { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    public string? Priority { set; get; }

    /// <summary>
    /// LastUpdate is kept as text of at most 19 characters rather than as a DateTime, so ordering
    /// or comparing it in queries is a string comparison.
    /// </summary>
    [System.ComponentModel.DataAnnotations.MaxLength(19)]
    public string? LastUpdate { set; get; }
}

[Serializable]
[System.ComponentModel.DataAnnotations.Schema.Table("t_objectresource")]
public class TObjectResource
{
    /// <summary>
    /// No property here has [Key] or a name that EF Core's key convention recognises (Id or
    /// TObjectResourceId), so the key, or a keyless mapping, has to be supplied by model
    /// configuration before this table can be used.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("Object_ID")]
    public int ObjectID { set; get; }

    /// <summary>
    /// The required modifier makes every object initializer set Resource and Role, so code cannot
    /// create an instance with them left null; it does not stop an empty string.
    /// </summary>
    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public required string Resource { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public required string Role { set; get; }

    public double? Time { set; get; }

    public string? Notes { set; get; }

    public short? PercentComplete { set; get; }

    public DateTime? DateStart { set; get; }

    public DateTime? DateEnd { set; get; }

    public string? History { set; get; }

    public int? ExpectedHours { set; get; }

    public int? ActualHours { set; get; }
}

[System.ComponentModel.DataAnnotations.Schema.Table("t_objectrisks")]
public class TObjectRisks
{
    /// <summary>
    /// Like TObjectResource, this class has no key that EF Core can find by attribute or naming
    /// convention, and the same holds for TObjectScenarios and TObjectTests below.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("Object_ID")]
    public int ObjectID { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public required string Risk { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(12)]
    public string? RiskType { set; get; }

    public double? Evalue { set; get; }

    public string? Notes { set; get; }
}

[System.ComponentModel.DataAnnotations.Schema.Table("t_objectscenarios")]
public class TObjectScenarios
{
    [System.ComponentModel.DataAnnotations.Schema.Column("Object_ID")]
    public int ObjectID { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public required string Scenario { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(12)]
    public string? ScenarioType { set; get; }

    public double? Evalue { set; get; }

    public string? Notes { set; get; }

    public string? XMLContent { set; get; }

    /// <summary>
    /// [Required] makes ea_guid a non-nullable column, and the initializer gives each new instance
    /// a fresh value. It is not a key, so nothing in this mapping rejects two rows with the same
    /// value.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Required]
    [System.ComponentModel.DataAnnotations.Schema.Column("ea_guid")]
    [System.ComponentModel.DataAnnotations.MaxLength(40)]
    public string EaGuid { set; get; } = Guid.NewGuid().ToString();
}

[System.ComponentModel.DataAnnotations.Schema.Table("t_objecttests")]
public class TObjectTests
{
    [System.ComponentModel.DataAnnotations.Schema.Column("Object_ID")]
    public int ObjectID { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public required string Test { set; get; }

    /// <summary>
    /// Without the required modifier, an initializer that left out TestClass would store the int
    /// default of 0; with it, the compiler demands an explicit value, even if that value is 0.
    /// </summary>
    public required int TestClass { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    public string? TestType { set; get; }

    public string? Notes { set; get; }

    public string? InputData { set; get; }

    public string? AcceptanceCriteria { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(32)]
    public string? Status { set; get; }

    public DateTime? DateRun { set; get; }

    public string? Results { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? RunBy { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? CheckBy { set; get; }
}

/// <summary>
/// /////////////////////////////////////////////////////////////
/// ///////////// Entities - Services //////////////////////////
/// /////////////////////////////////////////////////////////////
/// </summary>
[Serializable]
[System.ComponentModel.DataAnnotations.Schema.Table("t_operation")]
[Index("OperationGUID")]
public sealed class TOperation
{
    /// <summary>
    /// An int with [Key], so the database generates it on insert by convention. TOperationParams
    /// uses the same column name, OperationId, but no navigation or foreign-key attribute links the
    /// two, so they are paired by value in queries.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("OperationId")]
    [System.ComponentModel.DataAnnotations.Key]
    public int OperationID { set; get; }

    [System.ComponentModel.DataAnnotations.Schema.Column("Object_ID")]
    public int ObjectId { set; get; }

    [System.ComponentModel.DataAnnotations.Required]
    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public required string Name { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    public string? Scope { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Type { set; get; }

    /// <summary>
    /// ReturnArray, IsStatic, Abstract and Synchronized hold at most one character, while IsRoot,
    /// IsLeaf and IsQuery further down are nullable ints, so code reading these columns has to
    /// handle both representations.
    /// </summary>
    [System.ComponentModel.DataAnnotations.MaxLength(1)]
    public string? ReturnArray { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(50)] public string? Stereotype { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(1)]
    public string? IsStatic { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    public string? Concurrency { set; get; }

    public string? Notes { set; get; }

    public string? Behaviour { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(1)]
    public string? Abstract { set; get; }

    public string? GenOption { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(1)]
    public string? Synchronized { set; get; }

    public int? Pos { get; set; }

    public int? Const { get; set; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Style { get; set; }

    public int? Pure { get; set; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Throws { get; set; }

    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    public string? Classifier { get; set; }

    public string? Code { get; set; }

    public int? IsRoot { get; set; }

    public int? IsLeaf { get; set; }

    public int? IsQuery { get; set; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? StateFlags { get; set; }

    public string? StyleEx { get; set; }

    /// <summary>
    /// The class-level [Index("OperationGUID")] creates an index over this ea_guid column that is
    /// non-unique by default, which speeds lookups by GUID without making duplicates an error.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("ea_guid")]
    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    [System.ComponentModel.DataAnnotations.Required]
    public string OperationGUID { get; set; } = EaGuid.NewEaGuid();
}

[Serializable]
[System.ComponentModel.DataAnnotations.Schema.Table("t_operationparams")]
public sealed class TOperationParams
{
    /// <summary>
    /// There is no [Key] and no property that the naming convention takes as a key, so the key, or
    /// a keyless mapping, must come from model configuration. OperationId here matches TOperation's
    /// key column by value only.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("OperationId")]
    public int OperationID { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public required string Name { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Type { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Default { set; get; }

    public string? Notes { set; get; }

    /// <summary>
    /// Pos is a non-nullable int, so a parameter created without setting it is stored with position
    /// 0.
    /// </summary>
    public int Pos { set; get; }

    public int? Const { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Style { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(12)]
    public string? Kind { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    public string? Classifier { set; get; }

    public string? StyleEx { set; get; }

    [System.ComponentModel.DataAnnotations.Schema.Column("ea_guid")]
    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    [System.ComponentModel.DataAnnotations.Required]
    public string ParamGuid { set; get; } = EaGuid.NewEaGuid();
}

[Serializable]
[System.ComponentModel.DataAnnotations.Schema.Table("t_operationtag")]
public sealed class TOperationTag
{
    /// <summary>
    /// The explicit Column names map properties to columns that differ in spelling or case, such as
    /// TagValue, which is stored in VALUE.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("PropertyID")]
    [System.ComponentModel.DataAnnotations.Key]
    public int PropertyID { set; get; }

    [System.ComponentModel.DataAnnotations.Schema.Column("ElementID")]
    public int ElementID { set; get; }

    [System.ComponentModel.DataAnnotations.Schema.Column("Property")]
    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Property { set; get; }

    [System.ComponentModel.DataAnnotations.Schema.Column("VALUE")]
    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? TagValue { set; get; }

    [System.ComponentModel.DataAnnotations.Schema.Column("NOTES")]
    public string? Notes { set; get; }

    /// <summary>
    /// Inside this class the simple name EaGuid refers to this string property, so the helper is
    /// reached through its full global:: path; a plain EaGuid.NewEaGuid() would resolve against the
    /// property and fail to compile.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("ea_guid")]
    [System.ComponentModel.DataAnnotations.MaxLength(40)]
    public string EaGuid { set; get; } = global::Calvovia.EntArch.Repository.Extensions.EaGuid.NewEaGuid();
}

[Serializable]
[System.ComponentModel.DataAnnotations.Schema.Table("t_package")]
[Index("PackageGUID")]
public sealed class TPackage
{
    [System.ComponentModel.DataAnnotations.Schema.Column("Package_ID")]
    [System.ComponentModel.DataAnnotations.Key]
    public int PackageID { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Name { set; get; }

    /// <summary>
    /// ParentId is a non-nullable int, so every package row carries a parent value. The column is
    /// not declared as a foreign key, so nothing in this mapping checks that it matches an existing
    /// Package_ID.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("Parent_ID")]
    public int ParentId { set; get; }

    public DateTime? CreatedDate { set; get; }

    public DateTime? ModifiedDate { set; get; }

    public string? Notes { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Xmlpath { set; get; }

    public int? IsControlled { set; get; }

    public DateTime? LastLoadDate { set; get; }

    public DateTime? LastSaveDate { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    public string? Version { set; get; }

    public int? Protected { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? PkgOwner { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    public string? Umlversion { set; get; }

    public int? UseDtd { set; get; }

    public int? LogXml { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? CodePath { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(50)]
    public string? Namespace { set; get; }

    public int? Tpos { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? PackageFlags { set; get; }

    public int? BatchSave { set; get; }

    public int? BatchLoad { set; get; }

    /// <summary>
    /// Indexed through the class-level [Index("PackageGUID")], which is non-unique by default, and
    /// filled by EaGuid.NewEaGuid whenever an instance is constructed.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("ea_guid")]
    [System.ComponentModel.DataAnnotations.MaxLength(40)]
    [System.ComponentModel.DataAnnotations.Required]
    public string PackageGUID { get; set; } = EaGuid.NewEaGuid();
}

[Serializable]
[System.ComponentModel.DataAnnotations.Schema.Table("t_taggedvalue")]
public class TTaggedValue
{
    /// <summary>
    /// A required string of at most 40 characters rather than an integer id like the Object_ID
    /// columns in the other classes, so every initializer has to supply it.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("ElementId")]
    [System.ComponentModel.DataAnnotations.MaxLength(40)]
    public required string ElementID { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(100)]
    public required string BaseClass { set; get; }

    public string? TagValue { set; get; }

    public string? Notes { set; get; }

    /// <summary>
    /// The key is a string, so the database does not generate it. The initializer supplies one from
    /// EaGuid.NewEaGuid when the object is built, and MaxLength(40) limits what that helper or a
    /// caller may put there.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Key]
    [System.ComponentModel.DataAnnotations.Schema.Column("PropertyID")]
    [System.ComponentModel.DataAnnotations.MaxLength(40)]
    public string PropertyID { set; get; } = EaGuid.NewEaGuid();
}

[Serializable]
[System.ComponentModel.DataAnnotations.Schema.Table("t_xref")]
public class TXRef
{
    /// <summary>
    /// EF Core's convention makes a property named Id the primary key, so Id, stored in XrefID,
    /// serves as this table's key without [Key]. Nothing here assigns it, so a new instance starts
    /// with Id null and the caller must supply a value before adding it.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column("XrefID")]
    public string? Id { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Name { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Type { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Visibility { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Namespace { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Requirement { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Constraint { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Behavior { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Partition { set; get; }

    public string? Description { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Client { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Supplier { set; get; }

    [System.ComponentModel.DataAnnotations.MaxLength(255)]
    public string? Link { set; get; }
}
