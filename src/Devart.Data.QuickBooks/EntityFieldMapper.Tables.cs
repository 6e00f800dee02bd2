// Own code: the part of the QuickBooks metadata (057's EntityFieldMapper) that names the entities, missing from
// 057: the name-list and transaction entities, their fields and references, built with 057's field helpers.
using System.Linq;

namespace Devart.Data.QuickBooks
{
	internal sealed partial class EntityFieldMapper
	{
		private readonly QuickBooksRestClient restClient;

		internal EntityFieldMapper(QuickBooksRestClient client)
		{
			restClient = client;
		}

		/// <summary>
		/// The table is registered, with its id and metadata columns, before it is returned, so the
		/// caller's AddColumn calls add to a table already in Tables.
		/// </summary>
		private ProviderSettings Entity(string name, bool nameList)
		{
			ProviderSettings table = new ProviderSettings(this);
			table.Name = name;
			// Name-list entities are deactivated (Active = false) rather than deleted.
			table.UseBatch = nameList;
			AddIdColumns(table, true);
			AddMetaDataColumns(table);
			AddTable(table);
			return table;
		}

		protected override void Fill()
		{
			ProviderSettings account = Entity("Account", true);
			AddColumn(account, "Name", NativeType.String, true);
			AddColumn(account, "AccountType", NativeType.String, true);
			AddColumn(account, "CurrentBalance", NativeType.Double, false, true);
			AddActiveColumn(account);

			ProviderSettings customer = Entity("Customer", true);
			AddColumn(customer, "DisplayName", NativeType.String, true);
			AddColumn(customer, "CompanyName", NativeType.String, false);
			AddColumn(customer, "GivenName", NativeType.String, false);
			AddColumn(customer, "FamilyName", NativeType.String, false);
			// A nested field: the flat column PrimaryEmailAddr_Address stands for the Address
			// member of the PrimaryEmailAddr object.
			AddColumn(customer, "PrimaryEmailAddr_Address", "PrimaryEmailAddr.Address", "PrimaryEmailAddr", "Address", NativeType.String, false, true);
			AddColumn(customer, "Balance", NativeType.Double, false, true);
			AddActiveColumn(customer);

			ProviderSettings vendor = Entity("Vendor", true);
			AddColumn(vendor, "DisplayName", NativeType.String, true);
			AddColumn(vendor, "CompanyName", NativeType.String, false);
			AddColumn(vendor, "Balance", NativeType.Double, false, true);
			AddActiveColumn(vendor);

			ProviderSettings item = Entity("Item", true);
			AddColumn(item, "Name", NativeType.String, true);
			AddColumn(item, "Description", NativeType.String, false);
			AddColumn(item, "Type", NativeType.String, false);
			AddColumn(item, "UnitPrice", NativeType.Double, false);
			AddColumn(item, "IncomeAccountRefId", "IncomeAccountRef.value", "IncomeAccountRef", "value", NativeType.Reference, false);
			AddActiveColumn(item);

			// Invoice is not a name list, so a DELETE removes it instead of deactivating it.
			ProviderSettings invoice = Entity("Invoice", false);
			AddColumn(invoice, "DocNumber", NativeType.String, false);
			AddColumn(invoice, "TxnDate", NativeType.Date, false);
			AddColumn(invoice, "CustomerRefId", "CustomerRef.value", "CustomerRef", "value", NativeType.Reference, true);
			AddColumn(invoice, "TotalAmt", NativeType.Double, false, true);
			QuickBooksColumn line = AddColumn(invoice, "Line", NativeType.Array, true, false, false, true);
			line.ArrayObject = "";
			AddCustomFields(invoice);

			// References are added only after every entity is registered, so each table is visited
			// with the full set in place. ToList iterates a snapshot of that set.
			foreach (ProviderSettings table in Tables.Cast<ProviderSettings>().ToList())
			{
				AddReferences(this, (EntityDefinition)table);
				AddReverseReferences((EntityMapperBase)this, (EntityDefinition)table);
			}
		}
	}
}
