/*
 * Runs ASP.NET data-source selects against SQLite and, when automatic paging is on, pages and
 * sorts on the server by rewriting the select text. The view's OnSelecting stores the requested
 * window in the owner's paging fields, registers a count query and rewrites the command text.
 * Commands from the nested provider factory read those fields when they execute a reader and
 * return just the requested page. OnSelected then sets both fields back to -1. The owner's two
 * fields are the only link between the view and the commands, so the selecting event must come
 * before execution and the selected event after it.
 */
namespace Devart.Data.SQLite.Web
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Data.Common;
	using System.Drawing;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	using Devart.Common;
	using Devart.Common.Web;

	/// <summary>
	/// Represents a SQLite database for SQLiteDataSourceControl system.
	/// </summary>
	[ToolboxBitmap(typeof(SQLiteDataSource))]
	[Designer("Devart.Data.SQLite.Design.SQLiteDataSourceDesigner, Devart.Data.SQLite.Design, Version=6.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701")]
	[DescriptionAttribute("Connect to SQLite database")]
	public class SQLiteDataSource : DbSqlDataSource
	{
		#region Inner classes

		/// <summary>
		/// Command handed out by the data source's provider factory; it keeps a reference to the
		/// owning data source so it can read the paging window at execution time.
		/// </summary>
		private class SQLiteSqlDataSourceCommand : SQLiteCommand
		{
			private readonly SQLiteDataSource owner;
			/// <summary>
			/// True only while ExecuteDbDataReader is running on this command, so a nested call
			/// made during paging does not start paging again.
			/// </summary>
			private bool invoked = false;

			public SQLiteSqlDataSourceCommand(SQLiteDataSource owner)
				: base()
			{
				this.owner = owner;
			}

			/// <summary>
			/// When a paging window is set, returns a reader over only that page; otherwise runs
			/// the command as written.
			/// </summary>
			protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
			{
				// A nested call, such as one made from inside ExecutePageReader, skips the paging
				// check and runs the command text directly.
				if (this.invoked)
					return base.ExecuteDbDataReader(behavior);

				this.invoked = true;

				try
				{
					// A start index of -1 means OnSelecting has not set a window, or OnSelected
					// has already cleared it.
					if (this.owner.PagingStartRowIndex != -1)
						return this.ExecutePageReader(behavior, owner.PagingStartRowIndex, owner.PagingMaximumRows);
					else
						return base.ExecuteDbDataReader(behavior);
				}
				finally
				{
					// Cleared in finally so the guard is reset even when execution throws, leaving
					// the command usable again.
					this.invoked = false;
				}
			}
		}

		/// <summary>
		/// Factory that the data source hands out in place of the standard one, so commands it
		/// creates can see the paging state.
		/// </summary>
		private class SQLiteDataSourceProviderFactory : SQLiteProviderFactory
		{
			private readonly SQLiteDataSource owner;

			public SQLiteDataSourceProviderFactory(SQLiteDataSource owner)
			{
				this.owner = owner;
			}

			public override DbCommand CreateCommand()
			{
				// The connection string is parsed again on every call, so each new command picks
				// up the current DefaultCommandTimeout.
				SQLiteConnectionStringBuilder connBuilder = new SQLiteConnectionStringBuilder(owner.ConnectionString);
				SQLiteCommand command = new SQLiteDataSource.SQLiteSqlDataSourceCommand(owner);
				command.CommandTimeout = connBuilder.DefaultCommandTimeout;
				return command;
			}

			public override DbParameter CreateParameter()
			{
				return base.CreateParameter();
			}
		}

		/// <summary>
		/// View that prepares paged and sorted selects before the base view runs them.
		/// </summary>
		private class SQLiteDataSourceView : DbSqlDataSourceView
		{
			private readonly SQLiteDataSource owner;

			public SQLiteDataSourceView(SQLiteDataSource owner, string name, HttpContext context)
				: base(owner, name, context)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Only DataPagingMode.Auto changes the command; with Disabled or Manual the arguments
			/// pass to the base unchanged.
			/// </summary>
			protected override void OnSelecting(SqlDataSourceSelectingEventArgs e)
			{
				if (base.Paging == DataPagingMode.Auto)
				{
					// Paging works by wrapping and parsing SQL text, so stored-procedure commands
					// are rejected.
					if (base.SelectCommandType == SqlDataSourceCommandType.Text)
					{
						// Setting PagingStartRowIndex and PagingMaximumRows causes query rewriting and returning required page data.
						// Also it causes row count query execution.
						this.owner.PagingStartRowIndex = e.Arguments.StartRowIndex;
						this.owner.PagingMaximumRows = e.Arguments.MaximumRows;

						// The count query wraps the text before it is rewritten. For example,
						// "select * from t" gives "select count(*) from (select * from t) a".
						this.SetRecordCountCommand(new SQLiteCommand("select count(*) from (" + e.Command.CommandText + ") a", (SQLiteConnection)e.Command.Connection));

						// Any ORDER BY in the original text is kept while parsing unless a sort
						// expression is given, so pages follow the original ordering.
						SQLiteSelectStatement selectStatement = SQLiteSelectStatement.Parse(e.Command.CommandText, string.IsNullOrEmpty(e.Arguments.SortExpression) ? default(ParserBehavior) : ParserBehavior.SkipOrderBy);

						// A sort expression from the bound control replaces every ORDER BY item
						// with that single expression.
						if (!string.IsNullOrEmpty(e.Arguments.SortExpression))
						{
							selectStatement.OrderBy.Clear();
							selectStatement.OrderBy.Add(e.Arguments.SortExpression, false);
						}

						// Writing the parsed statement back replaces the original text that the
						// command will execute.
						e.Command.CommandText = selectStatement.ToString();
					}
					else
						throw new NotSupportedException("Automatic server-side paging and sorting supported only for SqlDataSourceCommandType.Text.");
				}

				base.OnSelecting(e);
			}

			/// <summary>
			/// Runs after the select has executed, so the window is cleared only after the paged
			/// reader has used it.
			/// </summary>
			protected override void OnSelected(SqlDataSourceStatusEventArgs e)
			{
				// Resetting PagingStartRowIndex and PagingMaximumRows values as only execution of select statement uses this properties.
				// Don't move it to another event handler, as OnSelect event called several times.
				this.owner.PagingStartRowIndex = -1;
				this.owner.PagingMaximumRows = -1;

				base.OnSelected(e);
			}
		}
		#endregion

		/// <summary>
		/// -1 means no paging. OnSelecting sets real values and OnSelected resets them, so they
		/// hold values only while a select is in progress.
		/// </summary>
		int PagingStartRowIndex = -1;
		int PagingMaximumRows = -1;
		
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the SQLiteDataSource class.
		/// </summary>
		public SQLiteDataSource()
			: base()
		{
			// Both of the first two constructors fix the provider name. The three-argument
			// constructor passes the given name on to the base instead.
			ProviderName = "Devart.Data.SQLite";
		}

		/// <summary>
		/// Initializes a new instance of the SQLiteDataSource class.
		/// </summary>
		/// <param name="connectionString">A connection string for connection to a SQLite database.</param>
		/// <param name="selectCommand">A SQL select statement for getting data.</param>
		public SQLiteDataSource(string connectionString, string selectCommand)
			: base(connectionString, selectCommand)
		{
			ProviderName = "Devart.Data.SQLite";
		}

		/// <summary>
		/// Initializes a new instance of the SQLiteDataSource class.
		/// </summary>
		/// <param name="providerName">The invariant name of the data provider that
		/// describes the type of connection represented by the connection string.</param>
		/// <param name="connectionString">A connection string for connection to a SQLite database.</param>
		/// <param name="selectCommand">A SQL select statement for getting data.</param>
		public SQLiteDataSource(string providerName, string connectionString, string selectCommand)
			: base(providerName, connectionString, selectCommand)
		{}

		#endregion

		#region Protected methods

		/// <summary>
		/// A new factory is made on each call, bound to this instance so its commands can read this
		/// instance's paging fields.
		/// </summary>
		protected override DbProviderFactory GetDbProviderFactory()
		{
			return new SQLiteDataSourceProviderFactory(this);
		}

		#endregion

		#region Public properties
#pragma warning disable 1591
		
		/// <summary>
		/// Overridden to add design-time attributes; the value is stored in the base class.
		/// </summary>
		[Category("Data"), DefaultValue("Devart.Data.SQLite"), Browsable(true), Bindable(false), PersistenceMode(PersistenceMode.Attribute)]
		public override string ProviderName
		{
			get { return base.ProviderName; }
			set { base.ProviderName = value; }
		}

		[Editor("Devart.Data.SQLite.Design.SQLiteDataSourceSqlCacheDependencyEditor, Devart.Data.SQLite.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"), DefaultValue("")]
		public override string SqlCacheDependency
		{
			get { return base.SqlCacheDependency; }
			set
			{
				base.SqlCacheDependency = value;
			}
		}


		[Editor("Devart.Common.Design.DbSqlDataSourceCommandTextEditor, Devart.Data.SQLite.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"), DefaultValue("")]
		public new string SelectCommand
		{
			get { return base.SelectCommand; }
			set { base.SelectCommand = value; }
		}

		[Editor("Devart.Common.Design.DbSqlDataSourceCommandTextEditor, Devart.Data.SQLite.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"), DefaultValue("")]
		public new string UpdateCommand
		{
			get { return base.UpdateCommand; }
			set { base.UpdateCommand = value; }
		}

		[Editor("Devart.Common.Design.DbSqlDataSourceCommandTextEditor, Devart.Data.SQLite.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"), DefaultValue("")]
		public new string InsertCommand
		{
			get { return base.InsertCommand; }
			set { base.InsertCommand = value; }
		}

		[Editor("Devart.Common.Design.DbSqlDataSourceCommandTextEditor, Devart.Data.SQLite.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"), DefaultValue("")]
		public new string DeleteCommand
		{
			get { return base.DeleteCommand; }
			set { base.DeleteCommand = value; }
		}

		[Editor("Devart.Common.Design.DbSqlDataSourceCommandParametersEditor, Devart.Data.SQLite.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"), MergableProperty(false), PersistenceMode(PersistenceMode.InnerProperty)]
		public new ParameterCollection SelectParameters
		{
			get { return base.SelectParameters; }
		}

		/// <summary>
		/// Follows the ComponentModel ShouldSerialize convention: the designer persists the
		/// collection only when it holds at least one parameter. The three methods below do the
		/// same for the other collections.
		/// </summary>
		private bool ShouldSerializeSelectParameters()
		{
			return (SelectParameters.Count > 0);
		}

		[Editor("Devart.Common.Design.DbSqlDataSourceCommandParametersEditor, Devart.Data.SQLite.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"), MergableProperty(false), PersistenceMode(PersistenceMode.InnerProperty)]
		public new ParameterCollection UpdateParameters
		{
			get { return base.UpdateParameters; }
		}

		private bool ShouldSerializeUpdateParameters()
		{
			return (UpdateParameters.Count > 0);
		}

		[Editor("Devart.Common.Design.DbSqlDataSourceCommandParametersEditor, Devart.Data.SQLite.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"), MergableProperty(false), PersistenceMode(PersistenceMode.InnerProperty)]
		public new ParameterCollection InsertParameters
		{
			get { return base.InsertParameters; }
		}

		private bool ShouldSerializeInsertParameters()
		{
			return (InsertParameters.Count > 0);
		}

		[Editor("Devart.Common.Design.DbSqlDataSourceCommandParametersEditor, Devart.Data.SQLite.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"), MergableProperty(false), PersistenceMode(PersistenceMode.InnerProperty)]
		public new ParameterCollection DeleteParameters
		{
			get { return base.DeleteParameters; }
		}

		private bool ShouldSerializeDeleteParameters()
		{
			return (DeleteParameters.Count > 0);
		}

		[Editor("Devart.Common.Design.DbSqlDataSourceConnectionStringEditor, Devart.Data.SQLite.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"), DefaultValue("")]
		public override string ConnectionString
		{
			get { return base.ConnectionString; }
			set { base.ConnectionString = value; }
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Each view is created with this instance as owner, so its paging settings reach the
		/// commands made by this data source's factory.
		/// </summary>
		protected override SqlDataSourceView CreateDataSourceView(string viewName)
		{
			return new SQLiteDataSourceView(this, viewName, Context);
		}

		#endregion
#pragma warning restore 1591
	}
}
