namespace EntityDeveloper.DbMetaData.Data
{
	// One row of a key query: the constraint and one of its columns.
	public class ConstraintRecordData
	{
		public string Name { get; set; }

		public string Type { get; set; }

		public string TableName { get; set; }

		public string ColumnName { get; set; }
	}
}
