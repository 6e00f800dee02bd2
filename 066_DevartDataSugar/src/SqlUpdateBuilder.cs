/*
 * Plugs update execution into the service update base class: each update runs through an
 * UpdateRecordChange built from the base's service and the update, and output parameters are
 * reported as not used.
 */
#region Using Directives

using System.Data.Common;
using System.Linq.Expressions;

using Devart.Connectivity;
using Devart.Connectivity.Sql;
using Devart.Data.Expressions;

#endregion

namespace Devart.Data.Sugar
{
    internal sealed partial class SqlUpdateBuilder : Devart.Connectivity.Sql.ServiceUpdateStatement<ISugarSchemaProvider, JsonUpdateBuilder>
	{
		internal SqlUpdateBuilder(ISugarSchemaProvider provider, SqlUpdate update) : base(provider, update)
		{
		}

		protected override StatementExecutor CreateUpdateCommand(SqlUpdate update)
		{
			return new SqlUpdateBuilder.UpdateRecordChange(base.GetService(), update);
		}

		protected override bool UsesOutputParameters
		{
			get
			{
				return false;
			}
		}
	}
}
