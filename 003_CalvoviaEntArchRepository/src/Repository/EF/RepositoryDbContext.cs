/*
 * Entity Framework Core context that exposes the repository tables as internal sets and adapts the
 * model to the database in use. Keys are declared first. Then the loop for the provider named in
 * the options folds the names of tables starting with "t_" or "usys_", and of their columns, to
 * lower case for PostgreSQL or upper case for Oracle, keeping a few column names as they are. Any
 * other provider makes model building throw, so this context works only with those two.
 */
using System;
using EaObnorixT3.Models.Repository;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using DbSets = Calvovia.EntArch.Repository.Repository.EF.DbSets;
namespace Calvovia.EntArch.Repository.Repository.EF;

/// <summary>
/// The sets are internal, so code outside this assembly cannot query them directly.
/// </summary>
public class RepositoryDbContext : DbContext
{
    /// <summary>
    /// The options choose the provider, and OnModelCreating later reads that provider's name
    /// through Database.ProviderName to pick the naming rules.
    /// </summary>
    public RepositoryDbContext(DbContextOptions options) : base(options)
    {
    }

    #region Db Sets
    /// <summary>
    /// Each set adds its entity type to the model, and the loops in OnModelCreating walk over these
    /// types.
    /// </summary>
    internal DbSet<DbSets.TAttribute> Attributes { get; set; }

    internal DbSet<DbSets.TAttributeTag> AttributeTaggedValues { get; set; }

    internal DbSet<DbSets.TAttributeConstraint> AttributeConstraints { get; set; }

    internal DbSet<DbSets.TOperation> Operations { get; set; }

    internal DbSet<DbSets.TOperationTag> OperationTaggedValues { get; set; }

    /// <summary>
    /// Unlike the other sets, the pre- and post-condition types are not taken through the DbSets
    /// alias.
    /// </summary>
    internal DbSet<TOperationPres> OperationPreConditions { get; set; }

    internal DbSet<TOperationPosts> OperationPostConditions { get; set; }

    internal DbSet<DbSets.TOperationParams> OperationParameters { get; set; }

    internal DbSet<DbSets.TTaggedValue> TaggedValues { get; set; }

    internal DbSet<DbSets.TObject> Elements { get; set; }

    internal DbSet<DbSets.TObjectConstraint> ElementConstraints { get; set; }

    internal DbSet<DbSets.TObjectProblems> ElementProblems { get; set; }

    internal DbSet<DbSets.TObjectRequires> ElementRequirements { get; set; }

    internal DbSet<DbSets.TObjectProperties> ElementTaggedValues { get; set; }

    internal DbSet<DbSets.TObjectScenarios> ElementScenarios { get; set; }

    internal DbSet<DbSets.TObjectFiles> ElementFiles { get; set; }

    internal DbSet<DbSets.TXRef> XRefs { get; set; }

    internal DbSet<DbSets.TObjectEffort> ElementEfforts { get; set; }

    internal DbSet<DbSets.TObjectMetrics> ElementMetrics { get; set; }

    internal DbSet<DbSets.TObjectRisks> ElementRisks { get; set; }

    internal DbSet<DbSets.TObjectResource> ElementResources { get; set; }

    internal DbSet<DbSets.TObjectTests> ElementTests { get; set; }

    internal DbSet<DbSets.TPackage> Packages { get; set; }

    internal DbSet<DbSets.TDiagram> Diagrams { get; set; }

    internal DbSet<DbSets.TDiagramObjects> DiagramObjects { get; set; }

    internal DbSet<DbSets.TDiagramLinks> DiagramLinks { get; set; }

    internal DbSet<DbSets.TConnector> Connectors { get; set; }

    internal DbSet<DbSets.TConnectorConstraint> ConnectorConstraints { get; set; }

    internal DbSet<DbSets.TConnectorTag> ConnectorTaggedValues { get; set; }

    #endregion

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
        // Parameters and scenarios are keyed on their GUID, so a new name can be saved in place.
        // The other entities have no single identifying column, so every key column counts toward
        // uniqueness, and an update replaces the row (RemoveStoredRow).
        modelBuilder.Entity<DbSets.TOperationParams>()
                .HasKey(e => e.ParamGuid);
        // With this composite key, an operation can hold one row for each distinct pre-condition
        // text, and two rows with the same pair count as the same entity.
        modelBuilder.Entity<TOperationPres>()
                .HasKey(e => new { e.OperationId, e.PreCondition });
        modelBuilder.Entity<TOperationPosts>()
                .HasKey(e => new { e.OperationId, e.PostCondition });
        modelBuilder.Entity<DbSets.TAttributeConstraint>()
                .HasKey(c => new { c.Id, c.Constraint });
        modelBuilder.Entity<DbSets.TObjectConstraint>()
            .HasKey(c => new { c.ObjectID, c.Constraint, c.ConstraintType });
        modelBuilder.Entity<DbSets.TObjectProblems>()
            .HasKey(c => new { c.ObjectID, c.Problem, c.ProblemType });
        modelBuilder.Entity<DbSets.TObjectScenarios>()
            .HasKey(c => c.EaGuid);
        modelBuilder.Entity<DbSets.TObjectFiles>()
            .HasKey(c => new { c.ObjectID, c.FileName });
        modelBuilder.Entity<DbSets.TObjectEffort>()
            .HasKey(c => new { c.ObjectID, c.Effort });
        modelBuilder.Entity<DbSets.TObjectMetrics>()
            .HasKey(c => new { c.ObjectID, c.Metric });
        modelBuilder.Entity<DbSets.TObjectRisks>()
            .HasKey(c => new { c.ObjectID, c.Risk });
        modelBuilder.Entity<DbSets.TObjectResource>()
            .HasKey(c => new { c.ObjectID, c.Resource, c.Role });
        modelBuilder.Entity<DbSets.TObjectTests>()
            .HasKey(c => new { c.ObjectID, c.Test, c.TestClass });
        modelBuilder.Entity<DbSets.TConnectorConstraint>()
            .HasKey(c => new { c.ConnectorId, c.Constraint });

        // The provider name must match one of these strings exactly. The keys above are already
        // set for every provider, and the branches below change only table and column names.
        switch (Database.ProviderName)
        {
            case "Npgsql.EntityFrameworkCore.PostgreSQL":
                foreach (var entity in modelBuilder.Model.GetEntityTypes())
                {
                    var tableName = entity.GetTableName();
                    // GetTableName returns null for an entity that is not mapped to a table, and
                    // such an entity is left as it is.
                    if (tableName == null) continue;

                    // The prefix test is case-sensitive. A table without either prefix keeps its
                    // name, and so do all of its columns.
                    if(!tableName.StartsWith("t_") && !tableName.StartsWith("usys_")) continue;
                    
                    entity.SetTableName(tableName.ToLower());
                    // The name is read again so that the column lookup below uses the table the
                    // entity is now mapped to. With the old name, the lookup would not find the
                    // columns.
                    tableName = entity.GetTableName();
                    if (tableName == null) continue;
                    
                    foreach (var property in entity.GetProperties())
                    {
                        // This is null when the property has no column in this table, and such a
                        // property is skipped below.
                        var propertyName = property.GetColumnName(StoreObjectIdentifier.Table(tableName));
                        // Columns named "Constraint" and "Default" keep their mixed case. The
                        // match is case-sensitive, so a column already mapped as "constraint"
                        // would still be lowercased.
                        // The model's dates are local or unspecified, which Npgsql writes only to
                        // columns without time zone.
                        if (property.ClrType == typeof(DateTime) || property.ClrType == typeof(DateTime?))
                            property.SetColumnType("timestamp without time zone");

                        if(propertyName == null || propertyName == "Constraint" || propertyName == "Default") continue;
                        
                        // For example, a column mapped as "Name" is stored as "name".
                        property.SetColumnName(propertyName.ToLower());
                    }
                }
                break;
            // The Oracle branch mirrors the PostgreSQL one but folds to upper case and changes no
            // column types.
            case "Oracle.EntityFrameworkCore":
                foreach (var entity in modelBuilder.Model.GetEntityTypes())
                {
                    var tableName = entity.GetTableName();
                    if (tableName == null) continue;

                    if(!tableName.StartsWith("t_") && !tableName.StartsWith("usys_")) continue;

                    // For example, a table named "t_example" becomes "T_EXAMPLE".
                    entity.SetTableName(tableName.ToUpper());
                    tableName = entity.GetTableName();
                    if (tableName == null) continue;
                    
                    foreach (var property in entity.GetProperties())
                    {
                        var propertyName = property.GetColumnName(StoreObjectIdentifier.Table(tableName));
                        // Oracle also keeps "Resource" unchanged, along with "Constraint" and
                        // "Default". Like the PostgreSQL test, this match is case-sensitive.
                        if(propertyName == null || propertyName == "Constraint" || propertyName == "Default" || propertyName == "Resource") continue;
                        
                        property.SetColumnName(propertyName.ToUpper());
                    }
                }
                break;
            default:
                // Any other provider name fails when the model is first built, before any query
                // runs.
                throw new InvalidOperationException($"{Database.ProviderName} is not supported");
        }
    }
}
