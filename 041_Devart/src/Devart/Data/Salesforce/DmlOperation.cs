/*
 * Base for DML operations that validate and bind a statement once at construction and then execute
 * it per call. The constructor runs Init with cache cleanup suspended. In Init, the subclass's
 * GetObjectInfo validates the statement and resolves the object, and BindStatement prepares the
 * service call. For objects the cache session marks as having triggers, a second statement is
 * prepared against the cache. Execute runs the subclass's ExecuteCore and replays the statement on
 * the cache when one was prepared and at least one record was affected. It then returns either a
 * RETURNING result or an empty result carrying the affected count.
 */
namespace Devart.Data.Salesforce
{
	using System;
	using System.Collections.Generic;
	using Devart.Data.Expressions;




	/// <summary>
	/// DML statement base class.
	/// </summary>
	internal abstract class DmlOperation : IOperation
	{
		private BulkApi service;
		private IMetadataSource database;
		private CacheSession cacheManager;
		/// <summary>
		/// Set in Init from the statement's RETURNING flag; it decides how Execute builds its
		/// result.
		/// </summary>
		private bool isReturning;

		/// <summary>
		/// Non-null only when the cache session reports the object as having triggers; in that case
		/// Execute also runs the statement against the cache.
		/// </summary>
		private ITempTableHost statementExecuter;
		private string tableName;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="service">Service to execute query.</param>
		/// <param name="statement">Internal representation of DML operator.</param>
		/// <param name="parametersInfo">Operator's parameters.</param>
		protected DmlOperation(BulkApi service, SqlDmlStatement statement, ParameterInfo[] parametersInfo, bool ignoreTriggers)
		{
			if (service == null)
				throw new ArgumentNullException("service");
			if (statement == null)
				throw new ArgumentNullException("statement");

			this.service = service;
			this.database = service.MetaData;
			this.cacheManager = service.CacheManager;

			// Cleanup stays suspended for all of Init and is resumed in finally, so an exception
			// while binding still resumes it.
			this.cacheManager.SuspendCleanup();
			try
			{
				this.Init(statement, parametersInfo, ignoreTriggers);
			}
			finally
			{
				this.cacheManager.ResumeCleanup();
			}
		}

		protected BulkApi Service { get { return this.service; } }

		protected string ObjectName { get { return this.tableName; } }

		/// <summary>
		/// The DML statement operation logic.
		/// Must be implemented in inherited classes.
		/// </summary>
		/// <returns>Count of affected records.</returns>
		protected abstract int ExecuteCore(object[] values);

		protected abstract IObjectInfo GetObjectInfo(SqlDmlStatement statement);

		protected abstract void BindStatement(SqlDmlStatement statement, IObjectInfo objectInfo, ParameterInfo[] parametersInfo);

		public IResultSet Execute(object[] values, bool useService = false)
		{
			this.cacheManager.SuspendCleanup();
			try
			{
				int recordsAffected = this.ExecuteCore(values);

				// When nothing was affected, the cache is not touched and no RETURNING rows are
				// built.
				if (recordsAffected == 0)
					return new EmptyResultSet(recordsAffected);

				if (statementExecuter != null)
				{
					// Table metadata is reloaded only for RETURNING statements whose cache status
					// is not Actual, and this happens before the cache statement runs.
					if (this.cacheManager.GetTableLastError(this.tableName) != CacheItemStatus.Actual)
					{
						if (isReturning)
							this.cacheManager.LoadTableMetadata(service, this.tableName, false);
					}

					this.InvokeCache(statementExecuter, values);

				}

				if (isReturning)
					return BuildReturningResult(recordsAffected);
				else
					return new EmptyResultSet(recordsAffected);
			}
			finally
			{
				this.cacheManager.ResumeCleanup();
			}
		}

		/// <summary>
		/// Subclasses can change how the cache statement runs; the base passes the same values
		/// ExecuteCore received.
		/// </summary>
		protected virtual void InvokeCache(ITempTableHost statementResult, object[] values)
		{
			statementResult.ExecuteStatement(values);
		}

		/// <summary>
		/// Subclasses that support RETURNING override this; the base throws.
		/// </summary>
		protected virtual IResultSet BuildReturningResult(int recordsAffected)
		{
			throw new NotSupportedException();
		}



		public void Dispose()
		{
			this.ReleaseResources();
		}

		/// <summary>
		/// Frees used resources.
		/// </summary>
		protected virtual void ReleaseResources()
		{
			// Subclasses override this to drop their own state and then call the base version. The
			// base disposes the cache statement and clears the service and cache references, which
			// Execute needs, so the object is not reusable after Dispose.
			if (this.statementExecuter != null)
			{
				this.statementExecuter.Dispose();
				this.statementExecuter = null;
			}

			this.service = null;
			this.database = null;
			this.cacheManager = null;
		}

		/// <summary>
		/// Initializes DML statement operation.
		/// </summary>
		private void Init(SqlDmlStatement statement, ParameterInfo[] parametersInfo, bool ignoreTriggers)
		{
			// GetObjectInfo runs first because it validates the statement and supplies the object
			// whose name the later steps use.
			IObjectInfo objectInfo = this.GetObjectInfo(statement);
			tableName = objectInfo.Name;
			// With ignoreTriggers, IdFilterRewriter narrows a simple conjunctive WHERE to its Id
			// equality. The rewritten form is what gets bound and cached.
			if (ignoreTriggers)
				statement = (SqlDmlStatement)IdFilterRewriter.RewriteForObject(statement, objectInfo);

			this.BindStatement(statement, objectInfo, parametersInfo);

			if (this.cacheManager.IsTableWithTriggers(objectInfo.Name))
			{
				this.statementExecuter = this.cacheManager.CreateStatementResult();
				this.statementExecuter.Container();

				string apexCode = this.cacheManager.ApexTableCode(objectInfo.Name);
				// Subclasses may reshape the statement and its parameter list for the cache using
				// the object's trigger code; the default returns both unchanged.
				SqlDmlStatement newStatement = TransformForCache(statement, objectInfo, apexCode, parametersInfo, out parametersInfo);

				this.statementExecuter.PrepareStatement(newStatement, parametersInfo);
			}

			// Assigns isReturning and tests it in one step; OnReturning is told whether a cache
			// statement exists.
			if (this.isReturning = statement.HasReturning)
				this.OnReturning(statement, objectInfo, this.statementExecuter != null);
		}

		protected virtual SqlDmlStatement TransformForCache(SqlDmlStatement initStatement, IObjectInfo objInfo, string triggerApexCode, ParameterInfo[] parameters, out ParameterInfo[] parametersInfo)
		{
			parametersInfo = parameters;
			return initStatement;
		}

		protected virtual void OnReturning(SqlDmlStatement statement, IObjectInfo objectInfo, bool hasTrigger)
		{
		}

		/// <summary>
		/// Returns clones with field names replaced by API names, leaving the given columns
		/// unchanged.
		/// </summary>
		protected static List<SqlColumn> MapColumns(IObjectInfo objInfo, List<SqlColumn> columns)
		{
			List<SqlColumn> apiColumns = new List<SqlColumn>(columns.Count);
			foreach (SqlColumn column in columns)
			{
				SqlColumn apiColumn = (SqlColumn)column.Clone();
				IFieldInfo fld = objInfo.GetField(apiColumn.Name);
				apiColumn.Name = fld.ApiName;
				apiColumns.Add(apiColumn);
			}
			return apiColumns;
		}

		/// <summary>
		/// Accepts only a plain column list from the same table: no WHERE, GROUP BY, ORDER BY,
		/// DISTINCT or LIMIT, and no expression columns. Table names are compared
		/// case-insensitively using the current culture.
		/// </summary>
		protected static void ValidateReturning(IObjectInfo objInfo, SqlSelect select)
		{
			if (select.From.Type != SqlExpressionType.Table)
				throw new NotSupportedException("RETURNING clause is not supported. Reason: FROM clause.");
			if (select.Where != null)
				throw new NotSupportedException("RETURNING clause is not supported. Reason: WHERE clause.");
			if (select.HasGroupBy)
				throw new NotSupportedException("RETURNING clause is not supported. Reason: GROUP BY clause.");
			if (select.HasOrderBy)
				throw new NotSupportedException("RETURNING clause is not supported. Reason: ORDER BY clause.");
			if (select.IsDistinct)
				throw new NotSupportedException("RETURNING clause is not supported. Reason: SELECT DISTINCT.");
			if (select.Limit != null)
				throw new NotSupportedException("RETURNING clause is not supported. Reason: LIMIT clause.");

			SqlTable table = (SqlTable)select.From;
			if (!string.Equals(table.Name, objInfo.Name, StringComparison.CurrentCultureIgnoreCase))
				throw new NotSupportedException("RETURNING table name does not match table name used in DML statement.");

			foreach (SqlColumn column in select.Columns)
			{
				if (column.IsExpression || (!string.IsNullOrEmpty(column.TableName) && !string.Equals(column.TableName, objInfo.Name, StringComparison.CurrentCultureIgnoreCase)))
					throw new NotSupportedException("RETURNING clause is not supported. Reason: invalid column.");
				if (!objInfo.FieldExists(column.Name))
					throw new InvalidOperationException(string.Format("Unknown column '{0}'.", column.Name));
			}
		}

		/// <summary>
		/// Each value must be NULL, a constant or a parameter. Each column must name an existing
		/// field whose Operations share at least one flag with the requested ones.
		/// </summary>
		protected static void ValidateValues(IObjectInfo objInfo, List<SqlColumn> columns, List<SqlExpression> values, DmlOperations operations, bool checkAll)
		{
			if (columns == null || columns.Count != values.Count)
				throw new InvalidOperationException("DML statement is not supported. Number of columns does not match with number of values.");

			HashSet<IFieldInfo> fields = null;
			if (checkAll)
				fields = new HashSet<IFieldInfo>();

			for (int i = 0; i < columns.Count; ++i)
			{
				SqlColumn column = columns[i];
				SqlExpressionType exprType = values[i].Type;
				if (exprType != SqlExpressionType.Null && exprType != SqlExpressionType.Constant && exprType != SqlExpressionType.Parameter)
					throw new NotSupportedException(string.Format("Unsupported expression type '{0}'.", exprType));

				if (column.IsExpression)
					throw new NotSupportedException("Invalid column.");

				if (!objInfo.FieldExists(column.Name))
					throw new InvalidOperationException(string.Format("Unknown column '{0}'.", column.Name));

				IFieldInfo field = objInfo.GetField(column.Name);
				if ((field.Operations & operations) == 0)
					throw new InvalidOperationException(string.Format("Column '{0}' is read-only and cannot be used in the {1} statement.", column.Name, (operations != DmlOperations.Insert) ? "update" : "insert"));

				if (exprType == SqlExpressionType.Null && !field.IsNullable)
					throw new InvalidOperationException(string.Format("Column '{0}' do not accept NULL values.", column.Name));
				if (checkAll)
					fields.Add(field);
			}

			// With checkAll, an unset field counts as required if it is not nullable, not
			// computed, has no default and supports all requested operations. An insert that omits
			// such a field throws "Required column ... is missing".
			if (checkAll)
				foreach (IFieldInfo fld in objInfo.Fields)
				{
					if (!fields.Contains(fld) && !fld.IsNullable && !fld.IsComputed && !fld.HasDefault && (fld.Operations & operations) == operations)
						throw new InvalidOperationException(string.Format("Required column '{0}' is missing.", fld.Name));
				}
		}

		/// <summary>
		/// Lists unset fields that are computed, have a default, or whose Operations equal Delete
		/// exactly, with the object's Id field placed first. For example, unset Id, a computed
		/// field C and a plain field P give [Id, C]. Returns null when no such field exists, even
		/// if Id is unset.
		/// </summary>
		protected static List<IFieldInfo> GetUnsetFields(IObjectInfo objInfo, List<SqlColumn> columns)
		{
			HashSet<IFieldInfo> fields = new HashSet<IFieldInfo>();
			for (int i = 0; i < columns.Count; ++i)
			{
				SqlColumn column = columns[i];
				IFieldInfo field = objInfo.GetField(column.Name);
				fields.Add(field);
			}

			IFieldInfo idInfo = null;
			List<IFieldInfo> resultFields = null;
			foreach (IFieldInfo fld in objInfo.Fields)
			{
				if (!fields.Contains(fld))
				{
					if (fld.IsID)
					{
						idInfo = fld;
						continue;
					}

					if (!fld.IsComputed && !fld.HasDefault && fld.Operations != DmlOperations.Delete)
						continue;

					if (resultFields == null)
						resultFields = new List<IFieldInfo>();
					resultFields.Add(fld);
				}
			}
			if (resultFields != null && idInfo != null)
				resultFields.Insert(0, idInfo);

			return resultFields;
		}
	}
}
