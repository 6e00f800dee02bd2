// Own code: a column of SalesforceLoader, as SalesforceLoaderColumnCollection creates it and the loader reads it
// (a plain column of a type, an external id column, or a reference to another object through its external id).
using Devart.Common;

namespace Devart.Data.Salesforce
{
	public class SalesforceLoaderColumn : DbLoaderColumn
	{
		public SalesforceLoaderColumn(string name, SalesforceType salesforceType)
			: this(name, salesforceType, false)
		{
		}

		public SalesforceLoaderColumn(string name, SalesforceType salesforceType, bool externalId)
			: base(name)
		{
			SalesforceType = salesforceType;
			ExternalId = externalId;
		}

		public SalesforceLoaderColumn(string name, string referencedTable, string referencedColumn)
			: base(name)
		{
			SalesforceType = SalesforceType.String;
			IsReference = true;
			ReferencedTable = referencedTable;
			ReferencedColumn = referencedColumn;
		}

		public SalesforceType SalesforceType { get; set; }

		public bool ExternalId { get; set; }

		public bool IsReference { get; private set; }

		public string ReferencedTable { get; private set; }

		public string ReferencedColumn { get; private set; }

		// A reference whose field may point at objects of several types.
		public bool IsPolymorphicReference { get; private set; }
	}
}
