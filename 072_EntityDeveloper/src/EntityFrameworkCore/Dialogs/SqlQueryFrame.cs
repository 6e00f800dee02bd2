/*
 * Edits the raw SQL query of a class that implements IRawSQLQuery. The constructor shows the
 * stored query, or a SELECT generated from the class's property columns and table when none is
 * stored. Commit first runs the query against the model's vendor, compares the result columns with
 * the class's properties and offers to regenerate them, then writes the text back. While editing,
 * text changes refresh the modified flag and, when empty queries are disallowed, the
 * commit-enabled state.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using System.Data.Common;
using EntityDeveloper.EditorDialogs;
using static Devart.Shell.ServiceManager;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
	internal class SqlQueryFrame : SqlEditorFrame
	{

		private BaseClass queryClass;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Empty queries are disallowed by default, so empty text disables committing. The query
		/// class is cast to IRawSQLQuery, so a class without it throws here.
		/// </summary>
		public SqlQueryFrame(EntityContextModel model, BaseClass queryClass, bool allowEmpty = false)
			: base("SQL Query Editor")
		{

			InitializeComponent();
			Name = "SQLQueryFrame";

			// The model must be set before the text is assigned, because BuildQueryText looks up
			// the vendor through it and OnSqlTextChanged checks it.
			base.Model = model;
			this.SetEmptyQueryAllowed(allowEmpty);

			base.Model = model;
			this.queryClass = queryClass;

			this.SetModified(false);

			sqlTextBox.Text = this.BuildQueryText(queryClass);
			// Text equal to the stored query counts as unmodified, which undoes any flag the
			// assignment may have raised; generated text leaves the flag as is.
			if (sqlTextBox.Text == ((IRawSQLQuery)queryClass).RawSQLQuery)
			{
				this.SetModified(false);
			}

			HelpKeyword = HelpKeywords.SqlQueryEditor;
		}

		public override bool Commit()
		{
			// Regeneration comes before the text is stored. If it stops early for a missing
			// vendor, the text is still stored and Commit still returns true.
			this.RegeneratePropertiesIfNeeded();

			this.UpdateModel();
			return true;
		}

		public override void UpdateModel()
		{
			this.ApplyQueryText();
		}

		private void ApplyQueryText()
		{
			((IRawSQLQuery)this.queryClass).RawSQLQuery = sqlTextBox.Text;
		}

		/// <summary>
		/// Asks only when the properties don't match the query. The wording depends on whether the
		/// class has properties yet. On "yes" with a vendor present, the old properties are removed
		/// and the generated ones are moved in, each reparented to the query class.
		/// </summary>
		private void RegeneratePropertiesIfNeeded()
		{
			EntityClass query;
			if (!PropertiesMatchQuery(out query))
			{

				string question;
				if (this.queryClass.Properties.Count == 0)
				{
					question = "Do you want to generate the Properties collection of the object?";
				}
				else
				{
					question = "Do you want to regenerate the Properties collection of the object?";
				}

				if (Messages.AskQuestion(Windows.DialogOwner, question, "Confirmation"))
				{
					if (Services.GetVendor(this.Model) == null)
					{
						Messages.ShowError(Windows.DialogOwner, "No connection or connection invalid.");
						return;
					}

					this.queryClass.Properties.Clear();
					foreach (EntityProperty property in query.Properties)
					{
						property.ParentClass = this.queryClass;
						this.queryClass.Properties.Add(property);
					}
				}
			}
		}

		/// <summary>
		/// Returns false only on a proven mismatch. A missing vendor or a failed query (after its
		/// error is shown) returns true, so neither prompts regeneration. Empty text matches only a
		/// class with no properties. The comparison is positional: a result with 3 columns against
		/// 2 properties fails on the count. Otherwise each index must agree on name, type and used
		/// column name.
		/// </summary>
		private bool PropertiesMatchQuery(out EntityClass queryResult)
		{
			// Built before any check so the caller can take the generated properties on a
			// mismatch.
			queryResult = new EntityClass();

			if (sqlTextBox.Text == string.Empty)
			{
				return this.queryClass.Properties.Count == 0;
			}

			try
			{
				if (Services.GetVendor(this.Model) == null)
				{
					return true;
				}

				if (Services.GetVendor(this.Model).Connection.State != ConnectionState.Open)
				{
					Services.GetVendor(this.Model).Open();
				}

				DbTableBase query = DbObjectsProvider.GetQueryResultSet(Services.GetVendor(this.Model), sqlTextBox.Text);

				EntityDeveloper.EntityFrameworkCore.UpdatingServices.EfCoreModelBuilder builder = new EntityDeveloper.EntityFrameworkCore.UpdatingServices.EfCoreModelBuilder(this.Model);

				foreach (DbColumn column in query.Columns)
				{
					builder.AddColumnInternal(queryResult, column);
				}

				if (query.PrimaryKey != null)
				{
					builder.MarkPrimaryKeyProperties(query.PrimaryKey, queryResult);
				}

				if (query.Columns.Count != this.queryClass.Properties.Count)
				{
					return false;
				}

				for (int i = 0; i < queryResult.Properties.Count; i++)
				{
					EntityProperty generated = queryResult.Properties[i] as EntityProperty;
					EntityProperty existing = this.queryClass.Properties[i] as EntityProperty;

					if (existing.Name != generated.Name || existing.Type != generated.Type || existing.GetColumn(null).GetUsedName() != generated.GetColumn(null).GetUsedName())
					{
						return false;
					}
				}

				return true;

			}
			catch (Exception ex)
			{
				Messages.ShowError(Windows.DialogOwner, ex);
			}
			return true;
		}

		protected override void OnSqlTextChanged(object sender, EventArgs e)
		{

			// Once set, modified stays true. A null sender, as from FocusEditor, refreshes the
			// commit state without marking a change.
			this.SetModified(this.IsModified() || sender != null);
			if (this.Model != null)
			{
				if (!this.IsEmptyQueryAllowed())
				{
					// Whitespace-only text counts as empty here.
					this.RaiseEnabledCommit(string.IsNullOrEmpty(sqlTextBox.Text.Trim()));
				}
			}
		}

		public BaseClass GetEditedClass()
		{
			return this.queryClass;
		}

		/// <summary>
		/// Gets the RawSQLQuery of the specified entity
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns>Generated readable RawSQLQuery</returns>
		private string BuildQueryText(BaseClass entity)
		{
			// A stored non-empty query is returned unchanged, and a class with no properties
			// returns its stored query even when that is empty.
			if (((IRawSQLQuery)entity).RawSQLQuery != string.Empty || entity.Properties.Count == 0)
			{
				return ((IRawSQLQuery)entity).RawSQLQuery;
			}

			if (Services.GetVendor(this.Model) == null)
			{
				return string.Empty;
			}

			ServerInfoBase serverInfo = Services.GetVendor(this.Model).ServerInfo;
			StringBuilder sql = new StringBuilder("SELECT ");
			bool isFirstColumn = true;
			// Example: properties mapped to columns Id and Name, schema dbo and table Orders give
			// "SELECT Id, Name", a line break, then "  FROM dbo.Orders", provided QuoteIfNeed
			// leaves those names unquoted.
			foreach (string columnName in entity.Properties.OfType<EntityProperty>().Select(p => p.GetColumn(null).GetUsedName()))
			{
				if (isFirstColumn)
				{
					isFirstColumn = false;
				}
				else
				{
					sql.Append(", ");
				}
				sql.Append(serverInfo.QuoteIfNeed(columnName));
			}
			sql.AppendLine();
			sql.Append("  FROM ");

			// A class that is not an EntityClass, or one with no table name, is selected from by
			// its class name instead.
			if (entity is EntityClass)
			{
				if (!string.IsNullOrEmpty(((EntityClass)entity).Schema))
				{
					sql.Append(serverInfo.QuoteIfNeed(((EntityClass)entity).Schema));
					sql.Append(".");
				}
				if (!string.IsNullOrEmpty(((EntityClass)entity).Table))
				{
					sql.Append(serverInfo.QuoteIfNeed(((EntityClass)entity).Table));
				}
				else
				{
					sql.Append(serverInfo.QuoteIfNeed(entity.Name));
				}
			}
			else
			{
				sql.Append(serverInfo.QuoteIfNeed(entity.Name));
			}

			return sql.ToString();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Only creates the component container that Dispose releases.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
