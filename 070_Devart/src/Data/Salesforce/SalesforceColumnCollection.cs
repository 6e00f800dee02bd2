/*
 * Typed wrapper over a ParameterCollection base that stores SalesforceColumn objects. The two
 * indexers cast what GetParameter returns, by position or by name. Each Add method builds one
 * column and returns the result of Add. The Add methods differ only in which SalesforceColumn
 * constructor they call, and the String ones fix the type to SalesforceType.String.
 */
using System;
using System.Security;

namespace Devart.Data.Salesforce
{
  [global::System.ComponentModel.ListBindable(false)]
  internal class SalesforceColumnCollection : global::Devart.Common.ParameterCollection
  {
    public SalesforceColumn this[int index]
    {
        // The cast throws InvalidCastException if the item at that position is not a
        // SalesforceColumn.
        get { return (SalesforceColumn)GetParameter(index); }
        set { SetParameter(index, value); }
    }

    public SalesforceColumn this[string parameterName]
    {
        get { return (SalesforceColumn)GetParameter(parameterName); }
        set { SetParameter(parameterName, value); }
    }

    public int AddColumn(string parameterName, SalesforceType salesforceType)
    {
        SalesforceColumn column = new SalesforceColumn(parameterName, salesforceType);
        return Add(column);
    }

    public int AddColumnWithFlag(string parameterName, SalesforceType salesforceType, bool isNull)
    {
        SalesforceColumn column = new SalesforceColumn(parameterName, salesforceType, isNull);
        return Add(column);
    }

    public int AddStringColumn(string parameterName)
    {
        SalesforceColumn column = new SalesforceColumn(parameterName, SalesforceType.String);
        return Add(column);
    }

    public int AddStringColumnWithFlag(string parameterName, bool isNull)
    {
        SalesforceColumn column = new SalesforceColumn(parameterName, SalesforceType.String, isNull);
        return Add(column);
    }

    public int AddColumnFromStrings(string parameterName, string sourceColumn, string sourceColumnNullMapping)
    {
        SalesforceColumn column = new SalesforceColumn(parameterName, sourceColumn, sourceColumnNullMapping);
        return Add(column);
    }
  }
}
