/*
 * Configures a single-row insert command: it turns off batching, builds the statement text with
 * InsertFormatter, and tells the base class which extra columns to read back after the insert.
 * Read-back columns are chosen only for Employee, Item and TimeActivity rows, and only when
 * particular columns are among those being inserted.
 */
using System;
using System.Collections.Generic;
using Devart.Data;
using Devart.Data.Common;
using Devart.Data.Expressions;

namespace Devart.Data.QuickBooks
{
	#region InsertCommand2

	internal sealed partial class InsertCommand2 : InsertCommandBase<IQuickBooksService, DmlPlan>
	{
		internal InsertCommand2(QuickBooksRestClient provider, SqlInsert insert)
            : base(provider, insert)
		{ }

		#region Overriden

		/// <summary>
		/// With batching off, each inserted row goes out as its own statement.
		/// </summary>
		protected override bool IsBatchSupported { get { return false; } }

		protected override ProviderFormatter CreateInsertTranslator(SqlInsert insert)
		{
			return new InsertFormatter(Provider, insert);
		}

		protected override List<FieldMetadata> GetReadBackColumns(EntityReferences table, SqlDmlStatement insert)
		{
			// This stays null unless a table rule below matches, so other tables and column sets
			// read nothing back.
			List<FieldMetadata> triggerColumns = null;

			// Inserting an Employee with PrimaryAddr_CountrySubDivisionCode reads back
			// PrimaryAddr_City and PrimaryAddr_PostalCode; column names are compared
			// case-insensitively.
			if (table.Name == "Employee" && ((SqlInsert)insert).Columns.Find(c => c.Name.Equals("PrimaryAddr_CountrySubDivisionCode", StringComparison.InvariantCultureIgnoreCase)) != null)
			{
				triggerColumns = new List<FieldMetadata>();
				triggerColumns.Add(table["PrimaryAddr_City"]);
				triggerColumns.Add(table["PrimaryAddr_PostalCode"]);
			}
			// For Item, either SubItem or ParentRefId in the insert is enough to read both of them
			// back.
			if (table.Name == "Item" && ((SqlInsert)insert).Columns.Find(c => c.Name.Equals("SubItem", StringComparison.InvariantCultureIgnoreCase) || c.Name.Equals("ParentRefId", StringComparison.InvariantCultureIgnoreCase)) != null)
			{
				triggerColumns = new List<FieldMetadata>();
				triggerColumns.Add(table["SubItem"]);
				triggerColumns.Add(table["ParentRefId"]);
			}
			// A TimeActivity insert with NameOf reads back both EmployeeRefId and VendorRefId.
			if (table.Name == "TimeActivity" && ((SqlInsert)insert).Columns.Find(c => c.Name.Equals("NameOf", StringComparison.InvariantCultureIgnoreCase)) != null)
			{
				triggerColumns = new List<FieldMetadata>();
				triggerColumns.Add(table["EmployeeRefId"]);
				triggerColumns.Add(table["VendorRefId"]);
			}
			return triggerColumns;
		}
		#endregion
    }

    #endregion
}
