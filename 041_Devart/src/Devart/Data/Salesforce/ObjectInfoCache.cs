/*
 * Caches report metadata by report id and loads a report on its first request through LoadReport.
 * Lookups then return the same object. Each ReportObjectInfo stores its fields under upper-cased
 * names, so field lookups ignore case. A ReportFieldInfo holds values set one by one through
 * internal setters and returns them through the explicit IFieldInfo members. Reports are exposed
 * as queryable but with no DML operations.
 */
using System;
using System.Collections.Generic;

namespace Devart.Data.Salesforce
{
  internal sealed partial class ObjectInfoCache
  {
    /// <summary>
    /// Keys use the dictionary's default comparer, so report ids are matched case-sensitively.
    /// Entries are never removed here.
    /// </summary>
    private Dictionary<string, ReportObjectInfo> reports;
    private SalesforceConnection2 service;

    public ObjectInfoCache(SalesforceConnection2 service)
    {
      if (service == null)
        throw new ArgumentNullException("service");

      this.service = service;

      reports = new Dictionary<string, ReportObjectInfo>();
    }

    /// <summary>
    /// LoadReport is expected to add the entry. If it does not, the indexer throws
    /// KeyNotFoundException. A null reportId throws from ContainsKey.
    /// </summary>
    public IObjectInfo GetObjectInfo(string reportId)
    {
      if (!reports.ContainsKey(reportId))
        LoadReport(reportId);

      return reports[reportId];
    }

    /// <summary>
    /// Example: "Account.Name" becomes "account_name".
    /// </summary>
    private string StandardizeApiName(string name)
    {
      return name.Replace(".", "_").ToLower();
    }

    private sealed class ReportObjectInfo : IObjectInfo
    {
      /// <summary>
      /// Keyed by the field name upper-cased, which gives case-insensitive lookups in FieldExists
      /// and GetField.
      /// </summary>
      private Dictionary<string, IFieldInfo> fields;

      public ReportObjectInfo()
      {
        fields = new Dictionary<string, IFieldInfo>();
      }

      string IObjectInfo.Name
      {
        get { return name; }
      }

      private string name;

      internal void SetObjectName(string value)
      {
        name = value;
      }

      string IObjectInfo.ApiName
      {
        get { return apiName; }
      }

      private string apiName;

      internal void SetApiName(string value)
      {
        apiName = value;
      }

      /// <summary>
      /// Always true, while Operations is always None, which makes every report read-only.
      /// </summary>
      bool IObjectInfo.CanQuery
      {
        get { return true; }
      }

      ICollection<IFieldInfo> IObjectInfo.Fields
      {
        // Returns the dictionary's live value collection, so fields added later appear in it.
        get { return fields.Values; }

      }

      DmlOperations IObjectInfo.Operations
      {
        get { return DmlOperations.None; }
      }

      public bool FieldExists(string name)
      {
        return fields.ContainsKey(name.ToUpper());
      }

      public IFieldInfo GetField(string name)
      {
        if (string.IsNullOrEmpty(name))
          throw new ArgumentNullException("fieldName");

        IFieldInfo field;
        // Upper-casing the name means "amount" finds a field added as "Amount". A miss throws
        // instead of returning null.
        if (!fields.TryGetValue(name.ToUpper(), out field))
          throw new InvalidOperationException(string.Format("Unknown field '{0}' of report '{1}'.", name, this.name));

        return field;
      }

      /// <summary>
      /// Names that differ only in case clash, and Dictionary.Add throws ArgumentException on the
      /// second one. The field keeps the name exactly as given, while the key is upper-cased.
      /// </summary>
      public ReportFieldInfo AddField(string name, string apiName)
      {
        var field = new ReportFieldInfo(this);

        field.SetApiName(apiName);
        field.SetName(name);

        fields.Add(name.ToUpper(), field);

        return field;
      }
    }

    /// <summary>
    /// Every setting keeps its type default (false, 0 or null) until its setter is called. The
    /// enum, picklist and multi-picklist flags and IsSortable are fixed to false, and UniqueKeyName
    /// is fixed to null.
    /// </summary>
    private sealed class ReportFieldInfo : IFieldInfo
    {
      internal ReportObjectInfo parent;

      internal ReportFieldInfo(ReportObjectInfo parent)
      {
        if (parent == null)
          throw new ArgumentNullException("parent");

        this.parent = parent;
      }

      string IFieldInfo.Name
      {
        get { return name; }
      }

      private string name;

      internal void SetName(string value)
      {
        name = value;
      }

      string IFieldInfo.ApiName
      {
        get { return apiName; }
      }

      private string apiName;

      internal void SetApiName(string value)
      {
        apiName = value;
      }

      bool IFieldInfo.IsID
      {
        get { return isID; }
      }

      private bool isID;

      internal void SetIsId(bool value)
      {
        isID = value;
      }

      DmlOperations IFieldInfo.Operations
      {
        get { return operations; }
      }

      private DmlOperations operations;

      internal void SetOperations(DmlOperations value)
      {
        operations = value;
      }

      bool IFieldInfo.IsNullable
      {
        get { return isNullable; }
      }

      private bool isNullable;

      internal void SetIsNullable(bool value)
      {
        isNullable = value;
      }

      bool IFieldInfo.IsComputed
      {
        get { return isComputed; }
      }

      private bool isComputed;

      internal void SetIsComputed(bool value)
      {
        isComputed = value;
      }

      bool IFieldInfo.IsUnique
      {
        get { return isUnique; }
      }

      private bool isUnique;

      internal void SetIsUnique(bool value)
      {
        isUnique = value;
      }

      SalesforceType IFieldInfo.SfType
      {
        get { return sfType; }
      }

      private SalesforceType sfType;

      internal void SetSfType(SalesforceType value)
      {
        sfType = value;
      }

      System.Data.DbType IFieldInfo.DbType
      {
        get { return dbType; }
      }

      private System.Data.DbType dbType;

      internal void SetDbType(System.Data.DbType value)
      {
        dbType = value;
      }

      int IFieldInfo.Length
      {
        get { return length; }
      }

      private int length;

      internal void SetLength(int value)
      {
        length = value;
      }

      int IFieldInfo.Precision
      {
        get { return precision; }
      }

      private int precision;

      internal void SetPrecision(int value)
      {
        precision = value;
      }

      int IFieldInfo.Scale
      {
        get { return scale; }
      }

      private int scale;

      internal void SetScale(int value)
      {
        scale = value;
      }

      bool IFieldInfo.HasDefault
      {
        get { return hasDefault; }
      }

      private bool hasDefault;

      internal void SetHasDefault(bool value)
      {
        hasDefault = value;
      }

      string IFieldInfo.DefaultValue
      {
        get { return defaultValue; }
      }

      private string defaultValue;
      
      internal void SetDefaultValue(string value)
      {
        defaultValue = value;
      }

      FieldFlags IFieldInfo.Flags
      {
        get { return flags; }
      }

      private FieldFlags flags;

      internal void SetFlags(FieldFlags value)
      {
        flags = value;
      }

      bool IFieldInfo.IsPolymorphic
      {
        get { return false; }
      }

      bool IFieldInfo.IsEnum
      {
        get { return false; }
      }

      public bool IsSortable
      {
        get { return false; }
      }

      bool IFieldInfo.IsPicklist
      {
        get { return false; }
      }

      bool IFieldInfo.IsMultiPicklist
      {
        get { return false; }
      }

      PicklistEntry[] IFieldInfo.PicklistEntries
      {
        get { return picklistEntries; }
      }

      private PicklistEntry[] picklistEntries;

      internal void SetPicklistEntries(PicklistEntry[] value)
      {
        picklistEntries = value;
      }

      string IFieldInfo.UniqueKeyName
      {
        get { return null; }
      }

      IObjectInfo IFieldInfo.Parent
      {
        get { return this.parent; }
      }

      IEnumerable<IRelationshipInfo> IFieldInfo.Relationships
      {
        get { throw null; }
      }

      public bool IsFilterable
      {
        get { return isFilterable; }
      }

      private bool isFilterable;

      internal void SetIsFilterable(bool value)
      {
        isFilterable = value;
      }
    }
  }
}
