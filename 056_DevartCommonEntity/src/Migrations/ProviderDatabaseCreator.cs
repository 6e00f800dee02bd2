/*
 * Database creator whose operations do nothing: create, create-tables and delete return without
 * effect, and every existence, table, connection and ensure query reports true, so EF Core treats
 * the store as present, reachable and populated. Each async method runs its synchronous twin and
 * wraps the result in an already completed task. The create script is an empty string.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore.Storage;
using Devart.Common;

namespace Devart.Common.Entity.Migrations
{
  internal class ProviderDatabaseCreator : IRelationalDatabaseCreator
  {
    public ProviderDatabaseCreator()
    {
    }

    public void Create()
    {
    }

    /// <summary>
    /// The token is never checked, because the work is synchronous and the task is complete on
    /// return.
    /// </summary>
    public Task CreateAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
      Create();
      return Task.CompletedTask;
    }

    public void CreateTables()
    {
    }

    public Task CreateTablesAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
      CreateTables();
      return Task.CompletedTask;
    }

    public void Delete()
    {
    }

    public Task DeleteAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
      Delete();
      return Task.CompletedTask;
    }

    /// <summary>
    /// Reports true without doing any work, as EnsureDeleted does.
    /// </summary>
    public bool EnsureCreated()
    {
      return true;
    }

    public Task<bool> EnsureCreatedAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
      return Task.FromResult(EnsureCreated());
    }

    public bool EnsureDeleted()
    {
      return true;
    }

    public Task<bool> EnsureDeletedAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
      return Task.FromResult(EnsureDeleted());
    }

    /// <summary>
    /// Delegates to Exists, so it also returns true without opening a connection.
    /// </summary>
    public bool CanConnect()
    {
      return Exists();
    }

    public Task<bool> CanConnectAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
      return Task.FromResult(CanConnect());
    }

    public bool HasTables()
    {
      return true;
    }

    public Task<bool> HasTablesAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
      return Task.FromResult(HasTables());
    }

    public bool Exists()
    {
      return true;
    }

    public Task<bool> ExistsAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
      return Task.FromResult(Exists());
    }

    public string GenerateCreateScript()
    {
      return string.Empty;
    }
  }
}
