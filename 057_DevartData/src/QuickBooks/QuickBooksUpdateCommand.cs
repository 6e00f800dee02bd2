/*
 * Handles SQL UPDATE for QuickBooks entities through UpdateCommandBase. It reports that it does
 * not batch, and it delegates each statement to a nested SparseUpdateCommand. It tells the base
 * which columns to read for each row: the keys, SyncToken and RequiredForUpdate properties, plus
 * extra per-entity columns picked from the entity name and the SET list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Common;
using Devart.Data.Expressions;
namespace Devart.Data.QuickBooks
{
	internal sealed partial class QuickBooksUpdateCommand : UpdateCommandBase<IQuickBooksService, DmlPlan>
	{
		internal QuickBooksUpdateCommand(IQuickBooksService service, SqlUpdate statement) : base(service, statement)
		{
		}
		protected override bool AllowsBatching
		{
			get
			{
				// Tells the base class that updates from this command are not batched.
				return false;
			}
		}
		protected override ba CreateUpdateCommand(SqlUpdate statement)
		{
			return new QuickBooksUpdateCommand.SparseUpdateCommand(base.GetService(), statement);
		}
		protected override FieldMetadata[] GetUpdateColumns(EntityReferences entity)
		{
			// Builds the same column set that the delete command uses: the keys, then SyncToken,
			// then every RequiredForUpdate property.
			List<FieldMetadata> list = new List<FieldMetadata>(base.GetKeyColumns(entity))
			{
				entity.GetColumn("SyncToken")
			};
			list.AddRange(entity.GetProperties().Where(field => ((QuickBooksColumn)field).RequiredForUpdate));
			return list.ToArray();
		}
		protected override List<FieldMetadata> GetSpecialColumns(EntityReferences entity, SqlDmlStatement statement)
		{
			// Returns null when no entity rule applies. Entity names are compared ordinally and
			// case-sensitively, while SET column names are compared ignoring case.
			List<FieldMetadata> list = null;
			// For example, UPDATE Employee SET PrimaryAddrCity = ... matches the "PrimaryAddr"
			// prefix. That adds every property whose ParentFieldName is "PrimaryAddr", not just
			// the edited one.
			if (entity.GetName() == "Employee" && ((SqlUpdate)statement).Columns.Find(column => column.Name.StartsWith("PrimaryAddr", StringComparison.InvariantCultureIgnoreCase)) != null)
			{
				list = new List<FieldMetadata>();
				list.AddRange(entity.GetProperties().Where(field => ((QuickBooksColumn)field).ParentFieldName == "PrimaryAddr"));
			}
			else
			{
				// Bill and Transfer add their columns on every update, whatever the SET list
				// contains.
				if (entity.GetName() == "Bill")
				{
					list = new List<FieldMetadata>();
					list.Add(entity.GetColumn("VendorRefId"));
				}
				else
				{
					// Changing either SubItem or ParentRefId pulls in both of them.
					if (entity.GetName() == "Item" && ((SqlUpdate)statement).Columns.Find(column => column.Name.Equals("SubItem", StringComparison.InvariantCultureIgnoreCase) || column.Name.Equals("ParentRefId", StringComparison.InvariantCultureIgnoreCase)) != null)
					{
						list = new List<FieldMetadata>();
						list.Add(entity.GetColumn("SubItem"));
						list.Add(entity.GetColumn("ParentRefId"));
					}
					else
					{
						// Changing NameOf, EmployeeRefId or VendorRefId pulls in both reference
						// ids.
						if (entity.GetName() == "TimeActivity" && ((SqlUpdate)statement).Columns.Find(column => column.Name.Equals("NameOf", StringComparison.InvariantCultureIgnoreCase) || column.Name.Equals("EmployeeRefId", StringComparison.InvariantCultureIgnoreCase) || column.Name.Equals("VendorRefId", StringComparison.InvariantCultureIgnoreCase)) != null)
						{
							list = new List<FieldMetadata>();
							list.Add(entity.GetColumn("EmployeeRefId"));
							list.Add(entity.GetColumn("VendorRefId"));
						}
						else
						{
							if (entity.GetName() == "Transfer")
							{
								list = new List<FieldMetadata>();
								list.Add(entity.GetColumn("FromAccountRefId"));
								list.Add(entity.GetColumn("ToAccountRefId"));
								list.Add(entity.GetColumn("Amount"));
							}
						}
					}
				}
			}
			return list;
		}
	}
}
