/*
 * Formats column values for QuickBooks JSON write requests. JsonColumnFormatter supplies defaults
 * for a few columns and turns a column's JSON array text into request JSON. The result is either a
 * list of formatted primitives or, when the column names another schema table, objects built from
 * that table's columns and nested by each column's parent nodes. ParentRefClause writes the
 * parent-reference fragment for Customer and Department. QuickBooksParameterFormatter quotes and
 * escapes values, negates two balance columns, and can append a minorversion to escaped values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Devart.Data.Expressions;
using Newtonsoft.Json.Linq;

namespace Devart.Data.QuickBooks {
  internal class JsonColumnFormatter : CommandBuilder {
    private const int ObjectPhysicalType = 9;

    /// <summary>
    /// Defaults: Employee PrimaryAddr_City and PrimaryAddr_PostalCode keep the column's own Value,
    /// Item.Description gets a single space, any other column of size 1 gets an empty string, and
    /// everything else gets null.
    /// </summary>
    protected override object GetDefaultValue(ColumnInfo column) {
      if (column == null) {
        return null;
      }

      if (column.Table.Name == "Employee") {
        if (column.Name == "PrimaryAddr_City" ||
            column.Name == "PrimaryAddr_PostalCode") {
          return column.Value;
        }
      }

      if (column.Table.Name == "Item" && column.Name == "Description") {
        return " ";
      }

      if (column.Size == 1) {
        return string.Empty;
      }
      return null;
    }

    protected override string FormatJsonColumn(DmlPlan.Assignment memberInfo, object value) {
      // DBNull or empty text gives an empty array. Because "as string" yields null for
      // non-strings, any value that is not a string also gives "[]".
      if (value is DBNull || (!(value is DBNull) && string.IsNullOrEmpty(value as string))) {
        return "[]";
      }
      JsonArray lineItems = null;
      QuickBooksColumn qbMemberInfo = (QuickBooksColumn)((DmlPlan.ColumnAssignment)memberInfo).Column;
      JsonArray arrayItems;
      // A parse failure is reported as a FormatException that names the column's QuickName.
      try {
        arrayItems = JsonArray.Parse(value.ToString());
      }
      catch {
        throw new FormatException(string.Format("The value of the column {0} has incorrect JSON format.", qbMemberInfo.QuickName));
      }
      int dbType = (int)DbType.String;
      // An empty ArrayObject means a primitive array of strings, because short-circuiting skips
      // TryParse and dbType stays String. A numeric ArrayObject is used as the DbType code. Any
      // other text names a table and goes to FormatArrayItems. Each element here must be a
      // JsonPrimitive.
      if (string.IsNullOrEmpty(qbMemberInfo.ArrayObject) || int.TryParse(qbMemberInfo.ArrayObject, out dbType)) {
        lineItems = new JsonArray();
        foreach (JsonPrimitive jt in arrayItems) {
          lineItems.Add(new JsonPrimitive(FormatValue(jt.Value, (DbType)dbType, qbMemberInfo)));
        }
      }
      else {
        lineItems = FormatArrayItems(qbMemberInfo, arrayItems);
      }
      return lineItems.ToString();
    }

    /// <summary>
    /// Returns an empty array when ArrayObject names no table in the schema. For each input object,
    /// only the table's columns whose QuickName is present are kept. Columns of ObjectPhysicalType
    /// recurse as nested arrays, and objects with no matching keys are dropped.
    /// </summary>
    private JsonArray FormatArrayItems(QuickBooksColumn memberInfo, JsonArray arrayItems) {
      JsonArray lineItems = new JsonArray();
      ProviderSettings metaTable = null;
      if (memberInfo.Schema.Tables.Contains(memberInfo.ArrayObject)) {
        metaTable = (ProviderSettings)memberInfo.Schema.Tables.Get(memberInfo.ArrayObject);
      }
      else {
        return lineItems;
      }

      foreach (JsonObject item in arrayItems) {
        List<KeyValuePair<QuickBooksColumn, object>> lineItemValues = new List<KeyValuePair<QuickBooksColumn, object>>();
        foreach (QuickBooksColumn y in metaTable.Columns) {
          if (item[y.QuickName] != null) {
            object value = null;
            if (y.PhysicalType == ObjectPhysicalType) {
              value = FormatArrayItems(y, (JsonArray)item[y.QuickName]);
            }
            else {
              value = FormatValue(((JsonPrimitive)item[y.QuickName]).Value, y.DbType, y);
            }
            lineItemValues.Add(new KeyValuePair<QuickBooksColumn, object>(y, value));
          }
        }

        if (lineItemValues.Count > 0) {
          JsonObject lineItem = new JsonObject();
          lineItems.Add(lineItem);
          // Plain columns are added flat under their QuickName, while complex-type columns are
          // built into nested objects by GenarateNestedJSON.
          foreach (var c in lineItemValues.GroupBy(x => x.Key.IsComplexType)) {
            if (!c.Key) {
              foreach (var item2 in c) {
                lineItem.Add(item2.Key.QuickName, item2.Value is JsonArray ? (JsonValue)item2.Value : new JsonPrimitive(item2.Value));
              }
            }
            else {
              GenarateNestedJSON(lineItem, c, 0);
            }
          }
        }
      }

      return lineItems;
    }

    /// <summary>
    /// Groups columns by their parent node at depth nodeCount and adds one child object per node.
    /// Columns whose path ends at this depth go into it under ChildFieldName, and deeper ones
    /// recurse with nodeCount + 1. Example: ParentNodes {A, B} with field C skips depth 0 (length
    /// 2, not 1), recurses, and at depth 1 adds C, giving {"A":{"B":{"C":value}}}.
    /// </summary>
    private void GenarateNestedJSON(JsonObject parent, IEnumerable<KeyValuePair<QuickBooksColumn, object>> valueCollection, int nodeCount) {
      foreach (var r in valueCollection.GroupBy(x => x.Key.ParentNodes[nodeCount])) {
        JsonObject child = new JsonObject();
        parent.Add(r.Key, child);
        var subValues = r.Where(x => x.Key.ParentNodes.Length == nodeCount + 1);
        foreach (KeyValuePair<QuickBooksColumn, object> subItem in subValues) {
          child.Add(subItem.Key.ChildFieldName, (subItem.Value is JsonArray) ? (JsonValue)subItem.Value : new JsonPrimitive(subItem.Value));
        }

        if (r.Where(x => x.Key.ParentNodes.Length > nodeCount + 1).Count() > 0) {
          GenarateNestedJSON(child, r.Where(x => x.Key.ParentNodes.Length > nodeCount + 1), nodeCount + 1);
        }
      }
    }

    internal class ParentRefClause : ValueClause {
      public ParentRefClause(int index, ColumnInfo column) : base(index, column) {
      }

      /// <summary>
      /// Reads the parent id from the parameter at Index. For Customer, an empty id gives Job
      /// false, and otherwise Job true with a ParentRef. For Department, an empty id gives a null
      /// ParentRef. Any other table gives an empty string.
      /// </summary>
      public override string BuildParentRefClause(ParameterValues values) {
        string parentId = values.GetParameter(Index).Value as string;
        if (Column.Table.Name == "Customer") {
          if (string.IsNullOrEmpty(parentId)) {
            return "\"Job\": false";
          }
          return "\"Job\": true, \"ParentRef\":{ \"value\": \"" + parentId + "\" }";
        }
        if (Column.Table.Name == "Department") {
          if (string.IsNullOrEmpty(parentId)) {
            return "\"ParentRef\":null";
          }
          return " \"ParentRef\":{ \"value\": \"" + parentId + "\" }";
        }
        return "";
      }
    }
  }

  internal class QuickBooksParameterFormatter : DmlPlan {
    /// <summary>
    /// Appended as the minorversion query parameter when useMinorVersion is set.
    /// </summary>
    private const int MinorVersion = 8;

    private bool useMinorVersion;

    public QuickBooksParameterFormatter() {
      SetDateTimeFormat("yyyy-MM-dd");
      SetTimeFormat("yyyy-MM-ddTHH:mm:ssZ");
    }

    public bool GetUseMinorVersion() {
      return useMinorVersion;
    }

    public void SetUseMinorVersion(bool value) {
      useMinorVersion = value;
    }

    public void AppendFormattedValue(object value, DbType dbType = DbType.String, ColumnInfo dbMember = null) {
      Append(FormatValue(value, dbType, dbMember));
    }

    /// <summary>
    /// Vendor.Balance and Account.CurrentBalance are negated first, so 150 becomes -150. Boolean
    /// and Int32 results are returned bare. Everything else is wrapped in single quotes with inner
    /// quotes backslash-escaped, so O'Neil becomes 'O\'Neil'.
    /// </summary>
    protected override string FormatValue(object value, DbType dbType, ColumnInfo dbMember) {
      if (dbMember != null && ((dbMember.Table.Name == "Vendor" && dbMember.Name == "Balance")
        || (dbMember.Table.Name == "Account" && dbMember.Name == "CurrentBalance"))) {
        value = Convert.ToDecimal(value, CultureInfo.InvariantCulture) * -1;
      }
      var result = base.FormatValue(value, dbType, dbMember);
      if (dbType == DbType.Boolean || dbType == DbType.Int32)
        return result;
      return "'" + result.Replace("'", @"\'") + "'";
    }

    /// <summary>
    /// Any apostrophe left after data escaping becomes %27. The minorversion suffix is added after
    /// escaping, so its &amp; and = stay literal.
    /// </summary>
    public override object BuildEscapedValue(ParameterValues values) {
      var result = (string)base.BuildValue(values);
      result = Uri.EscapeDataString(result);
      result = result.Replace("'", Uri.HexEscape('\''));
      if (GetUseMinorVersion())
        result += string.Format("&minorversion={0}", MinorVersion);
      return result;
    }
  }
}
