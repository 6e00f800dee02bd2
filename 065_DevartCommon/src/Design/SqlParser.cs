/*
 * Static helpers for designer SQL handling: splitting a script into statements, normalizing a
 * command before it runs, and listing table names from a connection's schema.
 */
#region Using

using System;
using System.Collections;
using System.Data;
using System.Data.Common;

#endregion

namespace Devart.Common.Design
{
    internal sealed class SqlParser
    {
        /// <summary>
        /// Splits on semicolons outside quotes, backticks or brackets; a span closes on the same
        /// quote or on any ']'. The last piece is always added, so "a;'b;c';d" gives "a", "'b;c'",
        /// "d", while "a;" gives "a" and an empty string, and an empty text gives one empty string.
        /// Separators are dropped and pieces are not trimmed.
        /// </summary>
        public static String[] Split(String text)
        {
            ArrayList a = new ArrayList();
            int start = 0, len = text.Length;
            int i = 0;
            char quoteChar = '\0', lastQuote = '\0';
            char c = '\0';

            while (i < len)
            {
                c = text[i];
                if (c == ';' && quoteChar == '\0')
                {
                    a.Add(text.Substring(start, i - start));
                    start = i = i + 1;
                    continue;
                }

                if (quoteChar == '\\')
                    quoteChar = lastQuote;
                else if (c == '`' || c == '"' || c == '\'' || c == '[' || c == ']')
                {
                    if (quoteChar == '\0')
                        quoteChar = c;
                    else if (quoteChar == c || c == ']')
                        quoteChar = '\0';
                }
                i++;
            }
            a.Add(text.Substring(start, i - start));
            return (String[])a.ToArray(typeof(String));
        }

        public static void Check(IDbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            // TableDirect is rewritten into a plain select of the named table, so "Orders" becomes
            // "select * from Orders". Text commands pass through unchanged.
            if (command.CommandType == CommandType.TableDirect)
            {
                String tableName = command.CommandText;
                if (String.IsNullOrEmpty(tableName))
                    throw new ArgumentException("table");

                command.CommandText = "select * from " + tableName;                
                command.CommandType = CommandType.Text;

                return;
            }
			
            if (command.CommandType == CommandType.StoredProcedure)
                throw new NotSupportedException("StoredProcedure doesn't supported.");
        }

        /// <summary>
        /// Opens the given connection and reads the Name column of its Tables schema; a null
        /// connection yields an empty list.
        /// </summary>
        public static ArrayList GetTableNames(DbConnection conn)
        {
	        ArrayList tables = new ArrayList();
	        if (conn != null)
	        {
				conn.Open();
		        DataTable dtSchema = conn.GetSchema("Tables");
		        foreach (DataRow dr in dtSchema.Rows)
			        tables.Add(dr["Name"].ToString());
	        }

			return tables;
        }
    }
}
