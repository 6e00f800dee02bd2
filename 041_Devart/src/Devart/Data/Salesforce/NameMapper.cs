/*
 * Rewrites table and column names in an expression tree to the metadata's API names, in place,
 * using a visitor with two modes. Without a table name, each qualified column is resolved against
 * its own table, and tables are renamed to their API names. With a table name, every
 * non-expression column is resolved against that object, its table set to the object's name, and
 * tables are left alone.
 */
namespace Devart.Data.Salesforce
{
	using System;
	using Devart.Data.Expressions;

	/// <summary>
	/// Contents methods for update references to columns in SqlExpression to correct objects names.
	/// </summary>
	internal static class NameMapper
	{
		internal static void ApplyNameMapping(IMetadataSource databaseMetadata, SqlExpression statement)
		{
			using (NameMappingVisitor visitor = new NameMappingVisitor(databaseMetadata))
			{
				visitor.Visit(statement);
			}
		}

		internal static void ApplyNameMappingWithAlias(IMetadataSource databaseMetadata, SqlExpression statement, string tableName)
		{
			using (NameMappingVisitor visitor = new NameMappingVisitor(databaseMetadata, tableName))
			{
				visitor.Visit(statement);
			}
		}

		private sealed class NameMappingVisitor : SqlBlankVisitor, IDisposable
		{
			private string newTableName;
			private bool changeColumnTable;
			private IMetadataSource databaseMetadata;

			internal NameMappingVisitor(IMetadataSource databaseMetadata) : this(databaseMetadata, null)
			{
			}

			internal NameMappingVisitor(IMetadataSource databaseMetadata, string tableName)
			{
				this.databaseMetadata = databaseMetadata;
				this.newTableName = tableName;
				this.changeColumnTable = !string.IsNullOrEmpty(tableName);
			}

			public override void Dispose()
			{
				this.databaseMetadata = null;
				this.newTableName = null;
			}

			/// <summary>
			/// The explicit IDisposable member routes using blocks to the override, which drops the
			/// metadata reference.
			/// </summary>
			void IDisposable.Dispose()
			{
				this.Dispose();
			}

			protected override void VisitColumn(SqlColumn column)
			{
				// Unqualified columns are left unchanged unless a table is forced.
				string tableName = this.changeColumnTable ? this.newTableName : column.TableName;
				if (!column.IsExpression && !string.IsNullOrEmpty(tableName))
				{
					IObjectInfo objInfo = this.databaseMetadata.FindObjectByName(tableName);
					IFieldInfo fldInfo = objInfo.GetField(column.Name);
					column.Name = fldInfo.ApiName;

					// The column's table is set to the object name when a table is forced, otherwise to its API name.
					column.TableName = this.changeColumnTable ? objInfo.Name : objInfo.ApiName;
				}
				base.VisitColumn(column);
			}

			protected override void VisitTable(SqlTable table)
			{
				// In forced mode, table nodes keep their names.
				if (!this.changeColumnTable)
				{
					IObjectInfo objInfo = this.databaseMetadata.FindObjectByName(table.Name);
					table.Name = objInfo.ApiName;
				}
				base.VisitTable(table);
			}
		}
	}
}
