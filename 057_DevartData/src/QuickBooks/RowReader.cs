/*
 * Serves a prepared set of keyed rows to consumers such as BatchBuilder, acting as both the row
 * source and the current row. SetRows loads a dictionary, and each MoveNext copies one row's
 * values into the named fields listed in the column map.
 */
using System.Collections.Generic;
using Devart.Data.Expressions;

namespace Devart.Data.QuickBooks
{
	internal sealed class RowReader : ReaderBase, Devart.Data.IRowSource, Devart.Data.IRow, IEnumerable<Devart.Data.RowField>
	{
		private Dictionary<object, object[]> rows;
		private IEnumerator<KeyValuePair<object, object[]>> enumerator;
		private Dictionary<int, string> columnMap;
		private int position;

		internal RowReader(Devart.Data.IRow source, Dictionary<int, string> columnMap)
		{
			position = 0;
			this.columnMap = columnMap;
			// The field definitions are copied from the source row once here; their values are
			// filled in later by ReadNext.
			RowFields.CopyFields(source, this);
		}

		public void SetRows(Dictionary<object, object[]> rows)
		{
			this.rows = rows;
			position = 0;
			enumerator = rows.GetEnumerator();
		}

		/// <summary>
		/// SetRows must be called first, because the enumerator stays null until then.
		/// </summary>
		public bool ReadNext()
		{
			if (this.enumerator.MoveNext())
			{
				object[] objArray1 = this.enumerator.Current.Value;
				for (int i = 0; i < objArray1.Length; i++)
				{
					// Array positions without an entry in the column map are skipped, so those
					// fields keep their previous values.
					if (this.columnMap.ContainsKey(i))
						base.GetField(this.columnMap[i]).SetValue(objArray1[i]);
				}
				position++;
				return true;
			}
			return false;
		}

		bool Devart.Data.IRowSource.MoveNext()
		{
			return ReadNext();
		}
	}
}
