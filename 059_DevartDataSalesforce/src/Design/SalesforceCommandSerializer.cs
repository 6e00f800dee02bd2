/*
 * Design-time code serializer for Salesforce commands. The shared command serializer base does the
 * work; this class only names the handled type.
 */
using System;
using Devart.Common;
using Devart.Common.Design;
using System.ComponentModel.Design.Serialization;
using System.Data.Common;

namespace Devart.Data.Salesforce.Design
{
  public class SalesforceCommandSerializer : DbCommandSerializer
  {
    protected override Type GetSerializedType()
    {
      return typeof(SalesforceCommand);
    }
  }
}
