/*
 * Adjusts SQL text formatting for SQL Server: aliases pass through unchanged, a query with no
 * source gets an empty FROM, assignments are written as name=value, and stored procedures are
 * called with EXEC.
 */
using System.Collections.Generic;
using Devart.Data.Linq.Engine;

namespace Devart.Data.SqlServer.Linq.Engine
{
	class SqlSqlFormater : SqlFormatter
	{
			
		public SqlSqlFormater(DataSourceInfo info)
			: base(info)
		{	
		}

		protected override string FormatAliasName(string aliaseName)
		{
			return aliaseName;
		}

		protected override string FormatEmptyFrom()
		{
			return string.Empty;
		}

		internal protected override string GetFormatForAssign()
		{
			return "{0}={1}";
		}

		internal protected override string GetFormatForStoredProcedureCall(List<string> procParamNames, List<string> queryParamNames)
		{
			// Both parameter name lists are ignored, and the caller fills the single placeholder.
			return "EXEC {0};";
		}

		internal protected override bool PlanStoredParameters
		{
			get { return true; }
		}


		/// <summary>
		/// String concatenation maps to +, DATALENGTH nodes to LEN and LongCount to COUNT_BIG;
		/// other node types use the base operator.
		/// </summary>
		internal override protected string GetOperator(SqlNodeType nt)
		{
			switch (nt)
			{
				case SqlNodeType.Concat:
					return "+";
				case SqlNodeType.DATALENGTH:
					return "LEN";
				case SqlNodeType.LongCount:
					return "COUNT_BIG";
			}
			return base.GetOperator(nt);
		}
	}
}
