using Calvovia.EntArch.Repository.Repository.EF;
using Microsoft.EntityFrameworkCore;
using Npgsql;

namespace Backend.Tests;

/// <summary>
/// A PostgreSQL model database of a test's own: created with the model tables, dropped on Dispose.
/// The server comes from ENTARCH_PG.
/// </summary>
public sealed class PgDatabase : IDisposable
{
    public string ConnectionString { get; }

    public PgDatabase(string name)
    {
        var server = Environment.GetEnvironmentVariable("ENTARCH_PG")
                     ?? "Host=localhost;Username=postgres;Password=postgres;Database=entarch";
        ConnectionString = new NpgsqlConnectionStringBuilder(server)
        {
            Database = $"{name}_{Guid.NewGuid():N}".ToLowerInvariant(),
        }.ConnectionString;
        using var context = NewContext();
        context.Database.EnsureCreated();
    }

    public RepositoryDbContext NewContext() =>
        new(new DbContextOptionsBuilder().UseNpgsql(ConnectionString).Options);

    public void Dispose()
    {
        NpgsqlConnection.ClearAllPools();
        using var context = NewContext();
        context.Database.EnsureDeleted();
    }
}
