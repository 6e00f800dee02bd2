/*
 * Creates the Salesforce connection UI control, connection properties and connection support when
 * Visual Studio data tools request those base types, deferring any other type to
 * AdoDotNetProviderObjectFactory.
 */
using System;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;
using System.Runtime.InteropServices;

namespace Devart.Data.Salesforce.Vs.DDEX
{
  [Guid("ACB855DF-0724-4828-9C73-C92845C9BA67")]
  internal class SalesforceProviderObjectFactory : AdoDotNetProviderObjectFactory
  {
    public SalesforceProviderObjectFactory()
    {
    }

    /// <summary>
    /// Each request yields a new instance; nothing is cached here.
    /// </summary>
    public override object CreateObject(Type objType)
    {
      if (objType == typeof(DataConnectionUIControl))
        return new SalesforceConnectionUIControl();
      if (objType == typeof(DataConnectionProperties))
        return new SalesforceConnectionProperties();
      if (objType == typeof(DataConnectionSupport))
        return new SalesforceConnectionSupport();

      return base.CreateObject(objType);
    }
  }
}
