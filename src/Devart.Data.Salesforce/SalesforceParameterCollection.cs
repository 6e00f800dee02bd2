// Own code: the parameters of a Salesforce command; each added parameter learns the collection that holds it.
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.Salesforce
{
	public sealed class SalesforceParameterCollection : DbParameterCollectionBase
	{
		protected internal override DbParameter CreateParameter()
		{
			return new SalesforceParameter();
		}

		public override int Add(object value)
		{
			((SalesforceParameter)value).Parent = this;
			return base.Add(value);
		}
	}
}
