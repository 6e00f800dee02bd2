// Own code: the part of the QuickBooks metadata (057's EntityFieldMapper) that names the entities, missing from
// 057: the name-list and transaction entities, their fields and references, built with 057's field helpers.
using System.Linq;

namespace Devart.Data.QuickBooks
{
	internal sealed partial class EntityFieldMapper
	{
		private readonly QuickBooksRestClient iq;

		internal EntityFieldMapper(QuickBooksRestClient client)
		{
			iq = client;
		}

		private ProviderSettings Entity(string name, bool nameList)
		{
			ProviderSettings table = new ProviderSettings(this);
			table.Name = name;
			// Name-list entities are deactivated (Active = false) rather than deleted.
			table.UseBatch = nameList;
			a(table, true);
			c(table);
			AddTable(table);
			return table;
		}

		protected override void Fill()
		{
			ProviderSettings account = Entity("Account", true);
			a(account, "Name", NativeType.String, true);
			a(account, "AccountType", NativeType.String, true);
			a(account, "CurrentBalance", NativeType.Double, false, true);
			b(account);

			ProviderSettings customer = Entity("Customer", true);
			a(customer, "DisplayName", NativeType.String, true);
			a(customer, "CompanyName", NativeType.String, false);
			a(customer, "GivenName", NativeType.String, false);
			a(customer, "FamilyName", NativeType.String, false);
			a(customer, "PrimaryEmailAddr_Address", "PrimaryEmailAddr.Address", "PrimaryEmailAddr", "Address", NativeType.String, false, true);
			a(customer, "Balance", NativeType.Double, false, true);
			b(customer);

			ProviderSettings vendor = Entity("Vendor", true);
			a(vendor, "DisplayName", NativeType.String, true);
			a(vendor, "CompanyName", NativeType.String, false);
			a(vendor, "Balance", NativeType.Double, false, true);
			b(vendor);

			ProviderSettings item = Entity("Item", true);
			a(item, "Name", NativeType.String, true);
			a(item, "Description", NativeType.String, false);
			a(item, "Type", NativeType.String, false);
			a(item, "UnitPrice", NativeType.Double, false);
			a(item, "IncomeAccountRefId", "IncomeAccountRef.value", "IncomeAccountRef", "value", NativeType.Reference, false);
			b(item);

			ProviderSettings invoice = Entity("Invoice", false);
			a(invoice, "DocNumber", NativeType.String, false);
			a(invoice, "TxnDate", NativeType.Date, false);
			a(invoice, "CustomerRefId", "CustomerRef.value", "CustomerRef", "value", NativeType.Reference, true);
			a(invoice, "TotalAmt", NativeType.Double, false, true);
			QuickBooksColumn line = a(invoice, "Line", NativeType.Array, true, false, false, true);
			line.ArrayObject = "";
			a((ProviderSettings)invoice);

			foreach (ProviderSettings table in Tables.Cast<ProviderSettings>().ToList())
			{
				a(this, (EntityDefinition)table);
				a((EntityMapperBase)this, (EntityDefinition)table);
			}
		}
	}
}
