/*
 * Static helpers for design-time schema work. They split a semicolon-separated table list that may
 * hold quoted names, turn a TableDirect command into a select over the named table, and read table
 * names from a connection's Tables schema.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Devart.Data.Salesforce.Design
{
  internal sealed class SchemaHelper
  {
    /// <summary>
    /// A semicolon splits only outside `...`, "..." or [...], and quote characters stay in the
    /// parts. For example, a;`b;c`;d gives a, `b;c`, d. A ] closes any open quote. Empty input
    /// gives one empty string, and a trailing ; gives an empty last part.
    /// </summary>
    public static string[] SplitTableList(string value)
    {
			ArrayList list = new ArrayList();
			int position = 0;
			int length = value.Length;
			int start = 0;
			char quote = '\0';
			char savedQuote = quote;
			char current;
			while (position < length)
			{
				current = value[position];
				if (current == ';' && quote == '\0')
				{
					list.Add(value.Substring(start, position - start));
					start = position = position + 1;
				}
				else
				{
					if (quote == '\\')
					{
						quote = savedQuote;
					}
					else if (current == '`' || current == '"' || current == '[' || current == ']')
					{
						if (quote == '\0')
						{
							quote = current;
						}
						else if (quote == current || current == ']')
						{
							quote = '\0';
						}
					}
					position++;
				}
			}
			list.Add(value.Substring(start, position - start));
			return (string[]) list.ToArray(typeof(string));
    }

    /// <summary>
    /// A TableDirect command whose text is T becomes a Text command select * from T, and an empty
    /// table name throws. StoredProcedure throws NotSupportedException, and all other types pass
    /// through unchanged.
    /// </summary>
    public static void PrepareTableCommand(System.Data.IDbCommand command)
    {
      if (command == null)
      {
        throw new ArgumentNullException("command");
      }
      if (command.CommandType == System.Data.CommandType.TableDirect)
      {
        string table = command.CommandText;
        if (string.IsNullOrEmpty(table))
        {
          throw new ArgumentException("table");
        }
        command.CommandText = "select * from " + table;
        command.CommandType = System.Data.CommandType.Text;

        return;
      }
      if (command.CommandType == System.Data.CommandType.StoredProcedure)
      {
        throw new NotSupportedException("StoredProcedure does't supported.");
      }
    }

    /// <summary>
    /// Opens the connection and does not close it. It filters the Tables schema by
    /// connection.Database and collects each row's Name. A null connection gives an empty list.
    /// </summary>
    public static ArrayList GetTableNames(SalesforceConnection connection)
    {
        if (connection != null)
        {
            connection.Open();
            ArrayList list = new ArrayList();
            System.Data.DataTable schema = connection.GetSchema("Tables", new string[] {
                connection.Database
            });
            
            foreach (System.Data.DataRow row in schema.Rows)
            {
                list.Add(row["Name"].ToString());
            }

            return list;
        }
        else
        {
            return new ArrayList();
        }
    }
  }
}
