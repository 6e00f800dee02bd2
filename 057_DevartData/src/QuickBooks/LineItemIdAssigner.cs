/*
 * Flattens line items from query response pages into rows. For each parent record under the
 * table's RequestKey, every line item under its ResponseKey gets the parent id stored under
 * RequestKey + "Id". Except for BillPaymentLineItem and PaymentLineItem, each line item also gets
 * its own id under ResponseKey + "Id", a composite Id and the parent's SyncToken.
 */
using Newtonsoft.Json.Linq;
using Devart.Data;
using Devart.Common;
using Devart.Data.Expressions;

namespace Devart.Data.QuickBooks {
  internal class LineItemIdAssigner : QueryPageReader {

    internal LineItemIdAssigner(DmlPlan plan, ParameterValues values, ProviderSettings table, QuickBooksRestClient client, ColumnCollection columns)
      : base(plan, values, table, client, columns) {
    }

    /// <summary>
    /// Returns null rather than an empty array when the response has no parent records.
    /// </summary>
    protected override JsonArray ExtractItems(JsonValue child) {
      JsonArray items = null;
      JsonArray lineItems = (JsonArray)child[GetTable().RequestKey];
      if (lineItems != null && lineItems.Count > 0) {
        items = new JsonArray();
        foreach (JsonObject parent in lineItems) {
          string id = (string)parent["Id"];
          string syncToken = (string)parent["SyncToken"];
          foreach (JsonObject lineItem in (JsonArray)parent[GetTable().ResponseKey]) {
            lineItem.Add(GetTable().RequestKey + "Id", (JsonValue)id);
            if (GetTable().Name != "BillPaymentLineItem" && GetTable().Name != "PaymentLineItem") {
              if (lineItem["Id"] != null) {
                lineItem.Add(GetTable().ResponseKey + "Id", (JsonValue)(string)lineItem["Id"]);
                // Example: parent Id 45 with line Id 2 stores 2 under the ResponseKey id and sets
                // Id to 45_2, so line Ids stay distinct across parents.
                lineItem["Id"] = (JsonValue)(id + "_" + lineItem["Id"]);
              }
              else {
                // Lines without an Id get a suffix from DetailType: SubTotal, Discount or
                // otherwise 0. A DiscountLineDetail on parent 45 becomes 45_Discount.
                string detailType = (string)lineItem["DetailType"];
                string endId = "0";
                if (detailType == "SubTotalLineDetail")
                  endId = "SubTotal";
                else if (detailType == "DiscountLineDetail")
                  endId = "Discount";

                lineItem.Add(GetTable().ResponseKey + "Id", (JsonValue)endId);
                lineItem["Id"] = (JsonValue)(id + "_" + endId);
              }
              lineItem.Add("SyncToken", (JsonValue)syncToken);
            }
            items.Add(lineItem);
          }
        }
      }

      return items;
    }
  }
}
