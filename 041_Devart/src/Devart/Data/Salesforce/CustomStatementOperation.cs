/*
 * Runs a fixed SOQL-style SELECT text against the connection and wraps the answer in a
 * SalesforceResultSet. The constructor trims the statement and derives the column references from
 * its select list once. Each Execute sends the same text through Query, or through QueryAll when
 * queryAll was requested, and ignores the values passed in.
 */
using System;

using Expr = Devart.Data.Expressions;
using PartnerService = Devart.Data.Internal.PartnerService;

namespace Devart.Data.Salesforce {

internal sealed class CustomStatementOperation : IOperation {

 internal CustomStatementOperation(BulkApi connection, Expr.SqlCustomStatement statement, bool queryAll) {
  this.queryAll = queryAll;
  this.connection = connection;
  text = statement.Text.Trim();
  columns = ParseColumns(text);
 }

 public void Dispose() {
  connection = null;
 }

 public IResultSet Execute(object[] values, bool flag = false) {
  PartnerService.QueryResult result = queryAll ? connection.QueryAll(text) : connection.Query(text);
  return new SalesforceResultSet(connection, columns, result);
 }

 private static SalesforceResultSet.ColumnRef[] ParseColumns(string query) {
  query = query.Trim();
  // The search starts at offset 6 to skip the leading SELECT keyword, so the select list is
  // everything between that keyword and the first " FROM ", matched with the name comparison
  // rules.
  int fromIndex = query.IndexOf(" FROM ", 6, NameQuoting.GetNameComparison());
  string selectList = query.Substring(6, fromIndex - 6).Trim();
  string[] items = selectList.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
  SalesforceResultSet.ColumnRef[] result = new SalesforceResultSet.ColumnRef[items.Length];
  for (int index = 0; index < items.Length; index++) {
   string item = items[index].Trim();
   SalesforceResultSet.ColumnRef column = new SalesforceResultSet.ColumnRef();
   int dotIndex = item.IndexOf('.');
   // A dot after the first character splits an item such as "Account.Name" into table Account and
   // name Name; an item with no dot, or only a leading dot, is kept whole as the name.
   if (dotIndex > 0) {
    column.TableName = item.Substring(0, dotIndex);
    column.Name = item.Substring(dotIndex + 1);
   }
   else column.Name = item;
   result[index] = column;
  }
  return result;
 }

 private bool queryAll;
 private string text;
 private BulkApi connection;
 private SalesforceResultSet.ColumnRef[] columns;
}

}
