/*
 * Inserts one record per execution through the service's Create call, then can feed the new row
 * into a local cache or return columns of it. Binding creates an SObjectBuilder and a one-slot
 * records array. ExecuteCore fills that slot from the parameter values and stores the created Id,
 * which InvokeCache and BuildReturningResult then use. A returning clause is answered in one of
 * three ways: by returning the Id itself, by querying the service with prepared text that ends in
 * "WHERE Id = ", or by running a prepared statement on the cache session.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlTypes;
using System.Collections.Generic;

using Expr = Devart.Data.Expressions;
using PartnerService = Devart.Data.Internal.PartnerService;

namespace Devart.Data.Salesforce {
internal sealed class InsertCommand2 : DmlOperation {

 /// <summary>
 /// createOptions is passed unchanged to every Create call.
 /// </summary>
 internal InsertCommand2(BulkApi connection, Expr.SqlInsert statement, ParameterInfo[] parameters, string createOptions) : base(connection, statement, parameters, false) {
  this.createOptions = createOptions;
 }

 /// <summary>
 /// The returning cache statement was AddRef'd in PrepareCachedReturning, so it is disposed here
 /// before the remaining references are dropped.
 /// </summary>
 protected override void ReleaseResources() {
  if (this.returningCache != null) {
   this.returningCache.Dispose();
   this.returningCache = null;
  }

  cacheFields = null;
  this.returningQuery = null;
  this.idValues = null;
  this.returningFields = null;
  records = null;
  builder = null;
  base.ReleaseResources();
 }

 /// <summary>
 /// Only the first SaveResult is checked because exactly one record is sent. A failure surfaces the
 /// first error message as an InvalidOperationException, and success always reports 1 affected row.
 /// </summary>
 protected override int ExecuteCore(object[] values) {
  // The one-element records array is reused on every execution, and the builder may return the
  // same sObject instance with its element text rewritten.
  records[0] = builder.Build(values);
  PartnerService.SaveResult[] results = Service.Create(records, this.createOptions);
  PartnerService.SaveResult result = results[0];
  if (!result.success)
   throw new InvalidOperationException(result.errors[0].message);
  this.insertedId = result.id;
  return 1;
 }

 protected override void InvokeCache(ITempTableHost cache, object[] values) {
  if (this.requery) {
   // cacheQuery ends in "Id = ", so appending the SOQL literal of the new Id completes the WHERE
   // clause.
   string query = this.cacheQuery + SchemaHelper.ToSoqlString(this.insertedId);
   using (QueryResultReader reader = new QueryResultReader(ObjectName, Service, cacheFields, Service.Query(query))) {
    // If the requery finds no row, nothing is written to the cache. Values are copied in
    // cacheFields order, which is unset fields first and then inserted columns, matching the p0,
    // p1, ... parameters built in TransformForCache.
    if (reader.Read()) {
     for (int index = 0; index < this.cacheValues.Length; index++)
      this.cacheValues[index] = reader.IsDBNull(index) ? DBNull.Value : reader.GetValue(index);
     // The result of the cache's Execute is disposed at once; only the write into the cache is
     // needed.
     using (cache.Execute(this.cacheValues)) {
      return;
     }
    }
   }
  }
  else {
   this.cacheValues[0] = this.insertedId;
   base.InvokeCache(cache, this.cacheValues);
  }
 }

 /// <summary>
 /// When no cache is used and the single returning column is the ID field, the known Id is returned
 /// without any round trip; otherwise the prepared query is completed with the Id.
 /// </summary>
 protected override IResultSet BuildReturningResult(int recordsAffected) {
  if (this.returningCache == null) {
   if (this.returnsIdOnly)
    return new SingleValueResultSet(this.returningFields, this.insertedId, recordsAffected);
   else {
    string query = this.returningQuery + SchemaHelper.ToSoqlString(this.insertedId);
    return new QueryResultReader(ObjectName, Service, this.returningFields, Service.Query(query), recordsAffected);
   }
  }
  else {
   // The single slot of idValues feeds the p_id parameter of the prepared cache statement.
   this.idValues[0] = this.insertedId;
   return this.returningCache.Execute(this.idValues);
  }
 }

 protected override void BindStatement(Expr.SqlDmlStatement statement, IObjectInfo objectInfo, ParameterInfo[] parameters) {
  Expr.SqlInsert insert = (Expr.SqlInsert)statement;
  builder = new SObjectBuilder(objectInfo.ApiName, DmlOperation.MapColumns(objectInfo, insert.Columns), insert.Values, parameters);
  records = new PartnerService.sObject[1];
 }

 protected override IObjectInfo GetObjectInfo(Expr.SqlDmlStatement statement) {
  // Rejects objects whose metadata lacks Insert, then validates the returning columns and the
  // inserted values before binding.
  IObjectInfo objectInfo = Service.GetMetaData().GetObject(statement.Table.Name);
  if ((objectInfo.Operations & DmlOperations.Insert) != DmlOperations.Insert)
   throw new InvalidOperationException(string.Format("Table '{0}' does not support INSERT statement.", objectInfo.Name));
  if (statement.HasReturning)
   DmlOperation.ValidateReturning(objectInfo, statement.Returning);
  Expr.SqlInsert insert = (Expr.SqlInsert)statement;
  DmlOperation.ValidateValues(objectInfo, insert.Columns, insert.Values, DmlOperations.Insert, true);
  return objectInfo;
 }

 protected override Expr.SqlDmlStatement TransformForCache(Expr.SqlDmlStatement statement, IObjectInfo objectInfo, string filter, ParameterInfo[] parameters, out ParameterInfo[] cacheParameters) {
  Expr.SqlInsert insert = (Expr.SqlInsert)statement;
  List<IFieldInfo> unsetFields = DmlOperation.GetUnsetFields(objectInfo, insert.Columns);
  // A requery is needed when a filter must be checked against the stored row, or when some fields
  // are not set by the insert and their server values must be fetched. The transformed insert is
  // produced only in that case; otherwise an InvalidOperationException is thrown.
  this.requery = !string.IsNullOrEmpty(filter) || unsetFields != null;
  Expr.SqlInsert result = new Expr.SqlInsert();
  result.Table = (Expr.SqlTable)insert.Table.Clone();
  if (this.requery) {
   int parameterIndex = 0;
   StringBuilder query = new StringBuilder("SELECT ");
   cacheFields = new FieldInfoCollection();

   List<ParameterInfo> newParameters = new List<ParameterInfo>();
   if (unsetFields != null) {
    // Parameter numbers continue across both loops. For example, two unset fields and three
    // inserted columns give p0 and p1 to the unset fields and p2 to p4 to the columns, with five
    // API names in the select list in the same order.
    for (int index = 0; index < unsetFields.Count; index++, parameterIndex++) {
     IFieldInfo field = unsetFields[index];
     string parameterName = "p" + parameterIndex;
     AddParameterColumn(result, objectInfo.Name, field.Name, parameterName);
     newParameters.Add(new ParameterInfo { Name = parameterName, Type = field.DbType });
     if (index > 0)
      query.Append(", ");
     query.Append(field.ApiName);
     cacheFields.Add(field.Name, ObjectName, field.Name, field.DbType);
    }
   }
   for (int columnIndex = 0; columnIndex < insert.Columns.Count; columnIndex++, parameterIndex++) {
    Expr.SqlColumn column = insert.Columns[columnIndex];
    IFieldInfo columnField = objectInfo.GetField(column.Name);
    string columnParameterName = "p" + parameterIndex;
    AddParameterColumn(result, objectInfo.Name, columnField.Name, columnParameterName);
    newParameters.Add(new ParameterInfo { Name = columnParameterName, Type = columnField.DbType });
    // Every column after the first item of the select list gets a preceding comma; when unset
    // fields exist, they always come before the columns.
    if (unsetFields != null || columnIndex > 0)
     query.Append(", ");
    query.Append(columnField.ApiName);
    cacheFields.Add(columnField.Name, ObjectName, columnField.Name, columnField.DbType);
   }
   query.Append(" FROM ");
   query.Append(objectInfo.ApiName);
   query.Append(" WHERE ");
   // The filter is parenthesized so that its own OR operators cannot bind to the Id test, giving
   // for example "SELECT Name, Phone FROM Account WHERE (Industry = 'X') AND Id = ".
   if (!string.IsNullOrEmpty(filter))
    query.Append("(").Append(filter).Append(") AND ");
   query.Append("Id");
   query.Append(" = ");
   this.cacheQuery = query.ToString();

   cacheParameters = newParameters.ToArray();
   this.cacheValues = new object[cacheParameters.Length];
  }
  else { throw new InvalidOperationException(); }
  return result;
 }

 protected override void OnReturning(Expr.SqlDmlStatement statement, IObjectInfo objectInfo, bool useCache) {
  Expr.SqlInsert insert = (Expr.SqlInsert)statement;
  if (useCache)
   this.PrepareCachedReturning(insert.Returning, objectInfo);
  else
   this.PrepareReturningQuery(insert.Returning, objectInfo);
 }

 private void PrepareReturningQuery(Expr.SqlSelect returning, IObjectInfo objectInfo) {
  this.returningFields = new FieldInfoCollection();
  // A single returning column that is the ID field sets returnsIdOnly and returns early, since
  // Create already supplies the Id.
  if (returning.Columns.Count == 1) {
   Expr.SqlColumn column = returning.Columns[0];
   IFieldInfo field = objectInfo.GetField(column.Name);
   this.returningFields.Add(field.Name, objectInfo.Name, column.Alias, field.DbType);
   if (field.IsID) {
    this.returnsIdOnly = true;
    return;
   }
  }
  else {
   foreach (Expr.SqlColumn column in returning.Columns) {
    IFieldInfo field = objectInfo.GetField(column.Name);
    this.returningFields.Add(field.Name, objectInfo.Name, column.Alias, field.DbType);
   }
  }
  
  // Names are mapped on a clone of the returning select. The translated text is expected to end
  // where " WHERE Id = " can be appended, with the Id added at each execution.
  Expr.SqlSelect select = (Expr.SqlSelect)returning.Clone();
  NameMapper.ApplyNameMapping(Service.GetMetaData(), select);
  StringBuilder query = new StringBuilder();
  query.Append(SqlTranslator.ToSql(select));
  query.Append(" WHERE Id = ");
  this.returningQuery = query.ToString();
 }

 private void PrepareCachedReturning(Expr.SqlSelect returning, IObjectInfo objectInfo) {
  // AddRef holds the cache statement for the life of this operation; ReleaseResources disposes it.
  returningCache = Service.GetCacheSession().CreateCustomStatementResult();
  returningCache.AddRef();
  Expr.SqlSelect select = (Expr.SqlSelect)returning.Clone();
  Expr.SqlColumn idColumn = new Expr.SqlColumn();
  idColumn.TableName = objectInfo.Name;
  idColumn.Name = "Id";
  Expr.SqlParameter idParameter = new Expr.SqlParameter();
  idParameter.Name = "p_id";
  // Builds the condition "<object>.Id = p_id" and assigns it as the clone's WHERE clause. The
  // parameter is typed String because the Id from SaveResult is a string.
  Expr.SqlBinary condition = new Expr.SqlBinary();
  condition.Operation = Expr.BinaryOperation.Equals;
  condition.Left = idColumn;
  condition.Right = idParameter;
  select.Where = condition;
  ParameterInfo parameter = new ParameterInfo();
  parameter.Name = idParameter.Name;
  parameter.Type = DbType.String;

  returningCache.Prepare(select, new ParameterInfo[] { parameter });
  idValues = new object[1];
 }

 /// <summary>
 /// Appends a column and its matching parameter together, so that the Columns and Values lists stay
 /// aligned by index, as SObjectBuilder requires.
 /// </summary>
 private static void AddParameterColumn(Expr.SqlInsert insert, string tableName, string columnName, string parameterName) {
  Expr.SqlColumn column = new Expr.SqlColumn();
  column.Name = columnName;
  column.TableName = tableName;
  insert.AddColumn(column);
  Expr.SqlParameter parameter = new Expr.SqlParameter();
  parameter.Name = parameterName;
  insert.AddValue(parameter);
 }

 private PartnerService.sObject[] records;
 private SObjectBuilder builder;
 private string insertedId;
 private bool requery;
 private string cacheQuery;
 private object[] cacheValues;
 private FieldInfoCollection cacheFields;
 private bool returnsIdOnly;
 private string returningQuery;
 private object[] idValues;
 private FieldInfoCollection returningFields;
 private ITempTableHost returningCache;
 private string createOptions;
}

}
