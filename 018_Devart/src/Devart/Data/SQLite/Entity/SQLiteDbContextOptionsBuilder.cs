using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Devart.Data.SQLite.Entity
{
	/// <summary>
	/// Simplifies the creation of instances of SQLite Entity Provider EF Core Data Contexts.
	/// </summary>
	public class SQLiteDbContextOptionsBuilder : RelationalDbContextOptionsBuilder<SQLiteDbContextOptionsBuilder, SQLiteOptionsExtension>
	{
		/// <summary>
		/// Initializes a <see cref="SQLiteDbContextOptionsBuilder"/>.
		/// </summary>
		/// <param name="optionsBuilder"> The options builder to be configured. </param>
		public SQLiteDbContextOptionsBuilder(DbContextOptionsBuilder optionsBuilder) : base(optionsBuilder) { }
	}
}
