using System.Collections.Generic;

namespace EntityDeveloper.DbMetaData.Data
{
	// A foreign key whose referenced table may live in another schema; ColumnNames and
	// RelationColumnNames pair up by index.
	public class CrossSchemaRelationRecord
	{
		private List<string> columnNames = new List<string>();
		private List<string> relationColumnNames = new List<string>();

		public string ConstraintName { get; set; }

		public string RelationConstraintName { get; set; }

		public string SchemaName { get; set; }

		public string RelationSchemaName { get; set; }

		public string TableName { get; set; }

		public string RelationTableName { get; set; }

		public DbChangeAction Update_Rule { get; set; }

		public DbChangeAction Delete_Rule { get; set; }

		public List<string> ColumnNames
		{
			get { return columnNames; }
		}

		public List<string> RelationColumnNames
		{
			get { return relationColumnNames; }
		}
	}
}
