/*
 * Answers data-view enumeration requests for a Salesforce connection. It locks the provider
 * connection, opens it if needed, and refreshes the cached metadata when DataExplorerCommandTarget
 * reports that it removed this connection string. It then maps the requested type to a schema
 * collection. Root yields one row holding the user id; the supported collections come from
 * GetSchema with string restrictions.
 */
using System;
using System.Data;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;
using System.Data.Common;

namespace Devart.Data.Salesforce.Vs.DDEX
{
  class SalesforceDataObjectEnumerator : DataObjectEnumerator
  {
    internal const string MessageTitle = "dotConnect for Salesforce";

    public override DataReader EnumerateObjects(string typeName, object[] items, object[] restrictionsObj, string sort, object[] parameters)
    {
      if (typeName == null)
      {
        throw new ArgumentNullException("typeName");
      }

      SalesforceConnection conn = this.Connection.GetLockedProviderObject() as SalesforceConnection;

      try
      {
        if (conn.State != ConnectionState.Open)
          (base.Connection).ConnectionSupport.Open(true);

        if (DataExplorerCommandTarget.RemovePendingConnectionString(Connection.EncryptedConnectionString))
        {
            conn.Cache.RefreshMetadata();
        }

        string schemaCollectionName = null;

        // Pluralizes the type name: Column becomes Columns and Index becomes Indexes. An empty
        // name, which is Root, is left unchanged.
        if (!string.IsNullOrEmpty(typeName))
        {
            if (typeName != "Index")
                typeName += "s";
            else
                typeName += "es";
        }

        switch (typeName)
        {
          case SalesforceDataObjectTypes.Root:
            return GetRootValues(conn);

          case SalesforceDataObjectTypes.Table + "s":
          case SalesforceDataObjectTypes.Column + "s":
          case SalesforceDataObjectTypes.Index + "es":
          case SalesforceDataObjectTypes.IndexColumn + "s":
          case SalesforceDataObjectTypes.ForeignKey + "s":
          case SalesforceDataObjectTypes.ForeignKeyColumn + "s":
            schemaCollectionName = typeName;
            break;

          // Any other type is rejected, for example PrimaryKey, which arrives here as PrimaryKeys.
          default:
                throw new System.InvalidOperationException(string.Format("Required enumeration '{0}' is not supported.", typeName));
        }

        return new AdoDotNetDataTableReader(conn.GetSchema(schemaCollectionName, ArrayObj2String(restrictionsObj)));
      }
      finally
      {
        // Runs on every exit, including the Root return and exceptions, and releases the lock
        // taken by GetLockedProviderObject.
        this.Connection.UnlockProviderObject();
      }
    }

    DataReader GetRootValues(SalesforceConnection conn)
    {
      DataTable dt = new DataTable("Root");

      SalesforceConnectionStringBuilder builder = new SalesforceConnectionStringBuilder(conn.ConnectionString);

      dt.Columns.Add("User Id", typeof (string));

      DataRow row = dt.NewRow();
      row["User Id"] = builder.UserId;

      dt.Rows.Add(row);

      return new AdoDotNetDataTableReader(dt);
    }

    string[] ArrayObj2String(object[] objs)
    {
      // Null restrictions pass through as null. Null or DBNull entries become null strings at the
      // same position, and a non-string entry fails the cast.
      if (objs == null)
        return null;

      string[] strs = new string[objs.Length];
      for (int i = 0; i < objs.Length; i++)
      {
        if (objs[i] != null && objs[i] != DBNull.Value)
          strs[i] = (string)objs[i];
      }

      return strs;
    }
  }
}
