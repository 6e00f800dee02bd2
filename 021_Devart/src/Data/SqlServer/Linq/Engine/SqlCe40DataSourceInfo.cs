/*
 * Reuses all of SqlDataSourceInfo's dialect settings and overrides only two: the default batch
 * size, which becomes 0, and insert output support, which is turned off.
 */
using System.Linq.Expressions;

using Devart.Data.Linq;
using Devart.Data.Linq.Engine;

namespace Devart.Data.SqlServer.Linq.Engine
{
	internal class SqlCe40DataSourceInfo : SqlDataSourceInfo
	{
		private static SqlCe40DataSourceInfo invariantInfo = new SqlCe40DataSourceInfo();

		internal SqlCe40DataSourceInfo()
		{
		}

		public static new SqlCe40DataSourceInfo InvariantInfo
		{
			get { return invariantInfo; }
		}

		public override int DefaultMaxBatchSize
		{
			get { return 0; }
		}

		public override bool SupportInsertOutput
		{
			get { return false; }
		}
	}
}
