/*
 * Passes the base class a fixed resource name and this class's assembly, and adds no members.
 */
using Microsoft.VisualStudio.Data;

namespace Devart.Data.Salesforce.Vs.DDEX
{
  internal class SalesforceDataObjectSupport : DataObjectSupport
  {
    public SalesforceDataObjectSupport(): base("Devart.Data.Salesforce.Vs.SalesforceDataObjectSupport", typeof(SalesforceDataObjectSupport).Assembly) 
    {
    }
  }
}
