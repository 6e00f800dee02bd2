/*
 * Executes a DELETE in two steps: it first queries the Ids of matching records with SOQL, then
 * deletes them through the service in batches of at most 200. Binding happens once, from the base
 * constructor. GetObjectInfo validates the statement, then BindStatement composes the SOQL text.
 * When parameters exist, BindStatement also creates a converter that turns each call's values into
 * SOQL literals for the text's placeholders.
 */
namespace Devart.Data.Salesforce
{
	using System;
	using System.Data;
	using Devart.Data.Expressions;
	using Devart.Data.Internal.PartnerService;


	/// <summary>
	/// DELETE statement.
	/// </summary>
	internal sealed class DeleteOperation : DmlOperation
	{
		/// <summary>
		/// SOQL text composed at bind time; with parameters it holds format placeholders that
		/// ExecuteCore fills in.
		/// </summary>
		private string soqlQuery;
		private ParameterConverter objectSQLComposer;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="service">Service to execute query.</param>
		/// <param name="statement">Internal representation of DELETE operator.</param>
		/// <param name="parameters">Operator's parameters.</param>
		/// <param name="ignoreTriggers">Rewrite the statement for the object before binding.</param>
		internal DeleteOperation(BulkApi service, SqlDelete statement, ParameterInfo[] parameters, bool ignoreTriggers)
			: base(service, statement, parameters, ignoreTriggers)
		{
		}

		protected override void ReleaseResources()
		{
			this.objectSQLComposer = null;
			base.ReleaseResources();
		}

		/// <returns>Count of deleted records.</returns>
		protected override int ExecuteCore(object[] values)
		{
			// Without a converter the composed text is used as is; otherwise the converted
			// literals fill its placeholders.
			string soql = soqlQuery;
			if (this.objectSQLComposer != null)
				soql = string.Format(soqlQuery, this.objectSQLComposer.ConvertValues(values));
			Devart.Data.Internal.PartnerService.QueryResult queryResult = this.Service.ExecuteQuery(soql);
			if (queryResult.size <= 0) return 0;

			int currentBatch = 0;
			int result = 0;
			// A batch holds at most 200 Ids. With 450 matches the reader yields batches of 200,
			// then 200, then a final 50 once the array is shrunk.
			int batchSize = Math.Min(queryResult.size, 200);
			string[] ids = new string[batchSize];
			FieldInfoCollection fieldsInfo = new FieldInfoCollection();
			fieldsInfo.Add("Id", this.ObjectName, "Id", DbType.String);

			QueryResultReader rs = new QueryResultReader(this.ObjectName, this.Service, fieldsInfo, queryResult);
			while (rs.Read())
			{
				sObject sObj = rs.GetCurrentRecord();
				// The same array is reused for every batch and overwritten from index 0.
				ids[currentBatch++] = sObj.Id;
				if (currentBatch >= batchSize)
				{
					currentBatch = 0;
					result += ExecuteBatch(ids);
				}
			}
			if (currentBatch > 0)
			{
				Array.Resize(ref ids, currentBatch);
				result += ExecuteBatch(ids);
			}
			return result;
		}

		/// <returns>Count of deleted records.</returns>
		private int ExecuteBatch(string[] ids)
		{
			// Any failed result throws with its first error message; batches sent before it have
			// already been deleted by then.
			DeleteResult[] result = this.Service.ExecuteDelete(ids);

			foreach (DeleteResult dr in result)
				if (!dr.success) throw new InvalidOperationException(dr.errors[0].message);
			return result.Length;
		}

		/// <summary>
		/// Creates SOQL query based on DELETE statement.
		/// </summary>
		/// <param name="initStatement">Internal representation of DELETE operator.</param>
		protected override void BindStatement(SqlDmlStatement initStatement, IObjectInfo objInfo, ParameterInfo[] parametersInfo)
		{
			SqlExpression where = ((SqlDelete)initStatement).Where;
			// The WHERE clause is cloned first, so name mapping, which rewrites columns in place,
			// leaves the parsed statement unchanged.
			if (where != null)
			{
				where = (SqlExpression)where.Clone();
				NameMapper.ApplyNameMappingWithAlias(Service.MetaData, where, objInfo.Name);
			}
			soqlQuery = SchemaHelper.Compose(where, parametersInfo, objInfo.ApiName);
			if (parametersInfo != null && parametersInfo.Length > 0)
				this.objectSQLComposer = new ParameterConverter(parametersInfo);
		}

		protected override IObjectInfo GetObjectInfo(SqlDmlStatement statement)
		{
			// Runs before BindStatement. It rejects RETURNING, objects without the Delete
			// operation, and a WHERE clause the column rewriter cannot handle.
			if (statement.HasReturning)
				throw new InvalidOperationException("RETURNING is not supported by DELETE statement.");
			IObjectInfo objInfo = this.Service.MetaData.FindObjectByName(statement.Table.Name);

			if ((objInfo.Operations & DmlOperations.Delete) != DmlOperations.Delete)
				throw new InvalidOperationException(string.Format("Table '{0}' does not support DELETE statement.", objInfo.Name));

			SqlDelete sqlDelete = (SqlDelete)statement;
			if (sqlDelete.Where != null)
				if (ExpressionColumnRewriter.RewriteColumnOnly(sqlDelete.Where, true) == null)
					throw new InvalidOperationException("WHERE clause of DELETE statement can't be transformed to SOQL.");
			return objInfo;
		}

	}
}
