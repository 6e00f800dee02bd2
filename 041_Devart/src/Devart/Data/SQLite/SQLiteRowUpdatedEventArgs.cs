using System.Data;
using System.Data.Common;
using Devart.Common;
using Devart.Data;
using Devart.Data.SqlTypes;
namespace Devart.Data.SQLite
{
	internal class SQLiteRowUpdatedEventArgs : RowUpdatedEventArgs
	{
		public SQLiteRowUpdatedEventArgs(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) : base(dataRow, command, statementType, tableMapping)
		{
		}

		/// <summary>
		/// Casts the base command: yields null when there is none and throws InvalidCastException
		/// if it is not a SQLiteDbCommand.
		/// </summary>
		public SQLiteDbCommand SQLiteCommand
		{
			get
			{
				return (SQLiteDbCommand)base.Command;
			}
		}
	}
}
