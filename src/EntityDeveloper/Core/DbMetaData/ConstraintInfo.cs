using System.Collections.Generic;

namespace EntityDeveloper.DbMetaData.Data
{
	// A constraint gathered from its rows, with its columns in row order.
	public class ConstraintInfo
	{
		private List<DbColumn> columns = new List<DbColumn>();

		public string Name { get; set; }

		public ConstraintType Type { get; set; }

		public string TableName { get; set; }

		public List<DbColumn> Columns
		{
			get { return columns; }
		}
	}
}
