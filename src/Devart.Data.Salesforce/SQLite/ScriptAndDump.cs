// Own code: the script and dump bases of the internal SQLite classes (SQLiteScript, SQLiteDump), written from
// their overrides and base calls: a script splits its text into statements with its lexer and runs them on its
// connection; a dump writes the tables (all, or those named) of its connection.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;

namespace Devart.Common
{
	// One statement of a script: its text, where it stands and its kind (its first word).
	internal partial class SqlStatement
	{
		public SqlStatement(string text, int startPosition, int length, int lineNumber, int linePosition, string statementType)
		{
			Text = text;
			StartPosition = startPosition;
			Length = length;
			LineNumber = lineNumber;
			LinePosition = linePosition;
			StatementType = statementType;
		}

		public string Text { get; private set; }
		public int StartPosition { get; private set; }
		public int Length { get; private set; }
		public int LineNumber { get; private set; }
		public int LinePosition { get; private set; }
		public string StatementType { get; private set; }

		public override string ToString()
		{
			return Text;
		}
	}

	internal abstract partial class DbScript
	{
		protected Lexer lexer;
		private string scriptText;

		protected DbScript(Lexer lexer)
		{
			this.lexer = lexer;
		}

		public DbConnection Connection { get; set; }

		public virtual string ScriptText
		{
			get { return scriptText; }
			set
			{
				scriptText = value;
				lexer.Reset(value, null);
			}
		}

		protected int GetDefaultCommandTimeout()
		{
			return 30;
		}

		// The statement at the place given; its text is the block read from a reader (text), else the place's
		// part of the script text.
		protected SqlStatement CreateSqlStatement(int startPosition, int length, int lineNumber, int linePosition, string text, string statementType)
		{
			return new SqlStatement(text ?? scriptText.Substring(startPosition, length), startPosition, length, lineNumber, linePosition, statementType);
		}

		protected string GetStatementType(Token firstToken)
		{
			return firstToken.ToString().ToUpperInvariant();
		}

		// The script is read from the reader given.
		public void Open(TextReader reader)
		{
			scriptText = null;
			lexer.Reset(null, reader);
		}

		// Runs the statements one by one on the connection.
		public void Execute()
		{
			SqlStatement statement;
			while (TryGetNextStatement(out statement))
				using (DbCommand command = Connection.CreateCommand())
				{
					command.CommandText = statement.Text;
					command.CommandTimeout = GetCommandTimeout();
					command.ExecuteNonQuery();
				}
		}
	}

	internal abstract partial class DbDump
	{
		public DbConnection Connection { get; set; }

		// What the dump writes: a header, the tables' structure (with DROP statements before), their data; names
		// quoted.
		public bool GenerateHeader { get; set; } = true;
		public bool BackupSchema { get; set; } = true;
		public bool BackupData { get; set; } = true;
		public bool IncludeDrop { get; set; }
		public bool QuoteIdentifier { get; set; } = true;

		// The tables named in Tables (separated by ';' or ','); none names all.
		protected List<string> InnerTables
		{
			get
			{
				List<string> names = new List<string>();
				if (!string.IsNullOrEmpty(Tables))
					foreach (string name in Tables.Split(';', ','))
						if (name.Trim().Length > 0)
							names.Add(name.Trim());
				return names;
			}
		}

		protected void CheckConnection()
		{
			if (Connection == null || Connection.State != ConnectionState.Open)
				throw new InvalidOperationException(ResourceStrings.GetString("ConnMustOpen"));
		}
	}

	internal abstract partial class ProxyConnection
	{
		// The connection's options (SQLiteScript reads the command timeout from them).
		internal object Console { get { return GetOptions(); } }

		// Whether the database's text is UTF-16.
		internal bool IsUnicode { get { return ((Devart.Data.ConnectionOptions2)GetOptions()).GetUtf16(); } }
	}
}

namespace Devart.Data.SQLite
{
	internal static class SQLiteUtil
	{
		// The encoding of a script read from a stream without a byte-order mark.
		internal static System.Text.Encoding GetDefaultEncoding()
		{
			return System.Text.Encoding.UTF8;
		}
	}
}
