/*
 * Hands DbDataViewSupport a fixed resource name, this class's assembly and null for its third
 * argument, and adds no members.
 */
using Microsoft.VisualStudio.Data;
using Devart.Common.Vs.DDEX;

namespace Devart.Data.Salesforce.Vs.DDEX
{
  // class SalesforceDataViewSupport
  internal class SalesforceDataViewSupport : DbDataViewSupport
  {
    public SalesforceDataViewSupport()
      : base("Devart.Data.Salesforce.Vs.SalesforceDataViewSupport", typeof(SalesforceDataViewSupport).Assembly,
        null
        )
    {
    }
  }
}
