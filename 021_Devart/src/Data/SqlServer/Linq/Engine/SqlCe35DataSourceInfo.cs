/*
 * Describes a data source to the LINQ engine as a variant of SqlDataSourceInfo, shared through one
 * static instance created when the type loads.
 */
using System.Data.SqlTypes;
using Devart.Data.Utils;
using Devart.Data.Linq.Mapping;
using Devart.Data.Linq.Engine;
using System.Data.Common;

namespace Devart.Data.SqlServer.Linq.Engine
{
	class SqlCe35DataSourceInfo : SqlDataSourceInfo
	{
		private static SqlCe35DataSourceInfo _invariantInfo = new SqlCe35DataSourceInfo();

		public static SqlCe35DataSourceInfo InvariantInfo
		{
			get { return _invariantInfo; }
		}
        
		internal SqlCe35DataSourceInfo() :
			base()
		{ }

		/// <summary>
		/// A default batch size of 0 and no insert output clause are reported in place of the base
		/// values.
		/// </summary>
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
