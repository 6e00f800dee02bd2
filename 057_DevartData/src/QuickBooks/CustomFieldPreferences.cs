/*
 * Reads custom-field settings out of a preferences JSON object into two lists, one for sales forms
 * and one for purchase forms. Each section path must hold an array with at least two entries. The
 * first entry lists flags with Name and BooleanValue, and the second lists names with Name and
 * StringValue. Each enabled flag whose name contains the section's Use...Custom marker or ends in
 * 1, 2 or 3 is matched by that last character to a name entry, and the trimmed text is stored
 * under that character. A null object or a missing path leaves the lists empty.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Data.QuickBooks
{
  internal class CustomFieldPreferences
  {
    private List<CustomFieldValue> salesFields;
    private List<CustomFieldValue> purchaseFields;

    public List<CustomFieldValue> SalesFields
    {
      get { return salesFields; }
      private set { salesFields = value; }
    }

    public List<CustomFieldValue> PurchaseFields
    {
      get { return purchaseFields; }
      private set { purchaseFields = value; }
    }

    /// <summary>
    /// Private, so instances come only from Parse; both lists start empty and are never null.
    /// </summary>
    private CustomFieldPreferences()
    {
      SalesFields = new List<CustomFieldValue>();
      PurchaseFields = new List<CustomFieldValue>();
    }

    public static CustomFieldPreferences Parse(JsonObject jsonObject)
    {
      CustomFieldPreferences customFields = new CustomFieldPreferences();
      if (jsonObject != null)
      {
        JsonArray customFieldsobj = jsonObject.SelectToken("Preferences.SalesFormsPrefs.CustomField") as JsonArray;
        // Fewer than two entries skips the sales section without error.
        if (customFieldsobj != null && customFieldsobj.Count >= 2)
        {
          JsonArray customFieldName = customFieldsobj[0]["CustomField"] as JsonArray;
          JsonArray customFieldValue = customFieldsobj[1]["CustomField"] as JsonArray;
          foreach (JsonValue d in customFieldName)
          {
            var tempName = (string)d["Name"];
            if ((bool)d["BooleanValue"])
            {
              // The last character of the trimmed name is the field index. Example: an enabled
              // flag named UseSalesCustom2 gives '2', so the first entry whose Name contains
              // SalesCustomName2 supplies the value stored with index "2".
              var tryParseChar = tempName.Trim().Last();
              if (tempName.Contains("UseSalesCustom") || tryParseChar == '1' || tryParseChar == '2' || tryParseChar == '3')
              {
                // Only the first matching name entry is used; if none matches, nothing is added
                // for this flag.
                var cValue = customFieldValue.FirstOrDefault(x => ((string)x["Name"]).Contains("SalesCustomName" + tryParseChar));
                if (cValue != null)
                {
                  string cName = ((string)cValue["StringValue"]).Trim();
                  customFields.SalesFields.Add(new CustomFieldValue(tryParseChar.ToString(), cName));
                }
              }
            }
          }
        }

        // Same steps for purchase forms, matching entries by the PurchaseCustomName prefix.
        customFieldsobj = jsonObject.SelectToken("Preferences.VendorAndPurchasesPrefs.POCustomField") as JsonArray;
        if (customFieldsobj != null && customFieldsobj.Count >= 2)
        {
          JsonArray customFieldName = customFieldsobj[0]["CustomField"] as JsonArray;
          JsonArray customFieldValue = customFieldsobj[1]["CustomField"] as JsonArray;
          foreach (JsonValue tempName in customFieldName)
          {
            var temp = (string)tempName["Name"];
            if ((bool)tempName["BooleanValue"])
            {
              var tryParseChar = temp.Trim().Last();
              if (temp.Contains("UsePurchaseCustom") || tryParseChar == '1' || tryParseChar == '2' || tryParseChar == '3')
              {
                var cValue = customFieldValue.FirstOrDefault(x => ((string)x["Name"]).Contains("PurchaseCustomName" + tryParseChar));
                if (cValue != null)
                {
                  string cName = ((string)cValue["StringValue"]).Trim();
                  customFields.PurchaseFields.Add(new CustomFieldValue(tryParseChar.ToString(), cName));
                }
              }
            }
          }
        }
      }

      return customFields;
    }

    /// <summary>
    /// Immutable pair of the index character, as a string, and the trimmed custom field name.
    /// </summary>
    public class CustomFieldValue
    {
      public readonly string Index;
      public readonly string Value;

      public CustomFieldValue(string index, string value)
      {
        this.Index = index;
        this.Value = value;
      }
    }

  }
}
