using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices.Database
{
	// A table made again from its design in place of its live copy, keeping its rows: each design
	// column with the live column it is filled from.
	public sealed class RecreateTableScriptAction : ScriptAction
	{
		public RecreateTableScriptAction(DbTable table, DbTable liveTable)
			: base(ScriptActionType.Create, table)
		{
			LiveTable = liveTable;
			CopiedColumns = new List<KeyValuePair<DbColumn, DbColumn>>();
		}

		public DbTable LiveTable { get; private set; }

		public List<KeyValuePair<DbColumn, DbColumn>> CopiedColumns { get; private set; }
	}
}
