/*
 * Stores a SQLite-specific index name in the index metadata through a hidden, obsolete extension
 * that returns the same builder for chaining.
 */
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
	public static class SQLiteIndexBuilderExtensions
	{
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("Use HasName() method instead.")]
		public static IndexBuilder ForSQLiteHasName(this IndexBuilder builder, string name)
		{
			// Checks the builder before its Metadata is read; the name itself is stored unchecked.
			Check.NotNull(builder, global::c.ck(775674086));
			builder.Metadata.SQLite().Name = name;
			return builder;
		}
	}
}
