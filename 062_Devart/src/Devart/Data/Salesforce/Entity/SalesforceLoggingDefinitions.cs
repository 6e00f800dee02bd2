/*
 * Logging definitions registered for Salesforce in place of LoggingDefinitions; they keep the
 * relational definitions as they are.
 */
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace Devart.Data.Salesforce.Entity
{
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member
  
  public class SalesforceLoggingDefinitions : RelationalLoggingDefinitions
  {
    public SalesforceLoggingDefinitions()
    {
    }
  }

#pragma warning restore 1591 // Missing XML comment for publicly visible type or member

}
