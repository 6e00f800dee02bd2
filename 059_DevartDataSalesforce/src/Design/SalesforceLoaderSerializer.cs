/*
 * Code serializer for SalesforceLoader. On Initialize it registers one ChildSerializer, for the
 * public instance Connection property declared on the type that GetSerializedType returns.
 */
using System;
using System.Reflection;
using System.CodeDom;
using Devart.Common.Design;

namespace Devart.Data.Salesforce.Design {
  public class SalesforceLoaderSerializer : Devart.Common.Design.ReferenceSerializer
  {
    #region Implemented Methods
    protected override void Initialize()
    {
      serializers.Add(new Devart.Common.Design.ChildSerializer(this.GetSerializedType().GetProperty("Connection", BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance ))); 
			
    }

    protected override System.Type GetSerializedType()
    {
      return typeof(SalesforceLoader);
    }
    #endregion
  }
}
