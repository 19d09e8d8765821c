using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EaObnorixT3.Models.Repository;

/// <summary>
///     Attributes of type operation.
/// </summary>
[Serializable]
[Table("t_operationposts")]
public sealed class TOperationPosts
{
    /// <summary>
    ///     Foreign key of t_operation table.
    /// </summary>
    [Column("OperationId")]
    public int OperationId { get; set; }

    /// <summary>
    ///     Name of attribute
    /// </summary>
    [MaxLength(255)]
    public required string PostCondition { get; set; }

    /// <summary>
    ///     Type of attribute.
    /// </summary>
    [MaxLength(255)]
    public string? Type { get; set; } // Optional

    /// <summary>
    ///     Optional notes.
    /// </summary>
    public string? Notes { get; set; }
}
