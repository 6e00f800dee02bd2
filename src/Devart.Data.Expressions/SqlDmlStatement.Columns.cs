// Own code: the columns and values an INSERT or UPDATE sets, read through their common base (066's JSON body
// builder takes either statement as SqlDmlStatement).
using System.Collections.Generic;

namespace Devart.Data.Expressions
{
	internal abstract partial class SqlDmlStatement
	{
		internal List<SqlColumn> Columns
		{
			get
			{
				SqlInsert insert = this as SqlInsert;
				if (insert != null)
					return insert.Columns;
				SqlUpdate update = this as SqlUpdate;
				return update == null ? null : update.Columns;
			}
		}

		internal List<SqlExpression> Values
		{
			get
			{
				SqlInsert insert = this as SqlInsert;
				if (insert != null)
					return insert.Values;
				SqlUpdate update = this as SqlUpdate;
				return update == null ? null : update.Values;
			}
		}
	}
}
