/*
 * Wraps a statement that runs against the cache session rather than a DML object. The constructor
 * prepares it once, and each Execute call runs the prepared statement with new parameter values.
 */
namespace Devart.Data.Salesforce
{
	using System;
	using Devart.Data.Expressions;

	/// <summary>
	/// Custom operation.
	/// </summary>
	internal sealed class CustomStatementOperation2 : IOperation
	{
		private ITempTableHost statementResult;


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="service">Service to execute query.</param>
		/// <param name="statement">Internal representation of function.</param>
		/// <param name="parameters">Params for function.</param>
		internal CustomStatementOperation2(BulkApi service, SqlCustomStatement statement, ParameterInfo[] parameters)
		{
			if (service == null)
				throw new ArgumentNullException("service");
			if (statement == null)
				throw new ArgumentNullException("statement");

			// Cache cleanup is suspended while the statement result is created and prepared. It is
			// resumed in the finally block even if preparation throws.
			CacheSession initial = service.CacheManager;
			initial.SuspendCleanup();
			try
			{
				this.statementResult = initial.CreateCustomStatementResult();
				this.statementResult.Container();
				this.statementResult.PrepareStatement(statement, parameters);
			}
			finally
			{
				initial.ResumeCleanup();
			}
		}

		public void Dispose()
		{
			if (this.statementResult != null)
			{
				this.statementResult.Dispose();
				this.statementResult = null;
			}

		}

		/// <summary>
		/// useService is not used; the values go straight to the prepared statement.
		/// </summary>
		public IResultSet Execute(object[] values, bool useService = false)
		{
			return this.statementResult.ExecuteStatement(values);
		}
	}
}
