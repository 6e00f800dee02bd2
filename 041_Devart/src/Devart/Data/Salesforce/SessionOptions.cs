/*
 * Runs a parsed UPDATE against Salesforce through the partner API, and supplies the converters
 * that turn API values into typed values. UpdateCommand2 first queries the Ids matching the WHERE
 * clause and sends the new field values for those records in update batches, keeping the Ids. When
 * the statement has been transformed for the local cache, it re-reads those records to refresh the
 * cached rows. RETURNING rows come either from a SOQL query or from a cache-side statement.
 * Converters derive from ValueConverter, whose To methods other than ToText throw unless
 * overridden; ConverterRegistry maps each DbType to a shared instance and swaps in the UTC
 * converter for DateTime on request.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;

namespace Devart.Data.Salesforce {
  internal sealed class UpdateCommand2: DmlOperation {
    /// <summary>
    /// A SOQL Id query with format placeholders, filled in ExecuteCore from the converted parameter
    /// values. It is used as is when the command has no parameters.
    /// </summary>
    private string whereQuery;
    private SObjectBuilder objectBuilder;
    private ParameterConverter parameterConverter;
    /// <summary>
    /// Set by TransformForCache. When true, InvokeCache rebuilds cache rows by re-reading the
    /// updated records instead of calling the base implementation.
    /// </summary>
    private bool transformed;
    /// <summary>
    /// SOQL text ending in "Id IN (", to which InvokeCache appends each chunk of quoted Ids and the
    /// closing parenthesis.
    /// </summary>
    private string cacheQueryPrefix;
    private FieldInfoCollection cacheFields;
    /// <summary>
    /// Ids of the records the last ExecuteCore matched, in the order the reader returned them.
    /// </summary>
    private string[] updatedIds;
    /// <summary>
    /// Reused buffer for one cache row, with one slot per cache parameter, overwritten for each
    /// record read.
    /// </summary>
    private object[] cacheRow;
    private bool hasReturning;
    private ParameterInfo[] returningParameters;
    /// <summary>
    /// Raw values for the cache-side returning statement. returningArguments holds the converted
    /// values for the SOQL returning query; BuildReturningResult clears both after each use.
    /// </summary>
    private object[] returningValues;
    private object[] returningArguments;
    private Devart.Data.Expressions.SqlExpression whereFilter;
    private string returningQuery;
    private FieldInfoCollection returningFields;
    private ITempTableHost returningTable;
    private string updateOptions;

    internal UpdateCommand2(BulkApi connection, Devart.Data.Expressions.SqlUpdate update, ParameterInfo[] parameters, string updateOptions, bool flag): base(connection, update, parameters, flag) {
      this.updateOptions = updateOptions;
    }

    /// <summary>
    /// Disposes the cache-side returning statement and drops per-statement state before the base
    /// release.
    /// </summary>
    protected override void ReleaseResources() {
      if (this.returningTable != null) {
        this.returningTable.Dispose();
        this.returningTable = null;
      }
      this.updatedIds = null;
      this.whereQuery = null;
      this.objectBuilder = null;
      this.cacheRow = null;
      this.cacheFields = null;
      this.objectBuilder = null;
      this.parameterConverter = null;
      this.returningParameters = null;
      this.returningValues = null;
      this.returningArguments = null;
      this.whereFilter = null;
      base.ReleaseResources();
    }

    /// <summary>
    /// Returns the number of records the update calls report, or 0 when the Id query matches
    /// nothing. Only Id is read from the query, and each fetched record is given the field values
    /// and the fields-to-null list of one template built from this execution's values.
    /// </summary>
    protected override int ExecuteCore(object[] values) {
      string query = this.whereQuery;
      if (this.hasReturning) this.returningValues = values;
      object[] converted;
      if (this.parameterConverter != null) {
        converted = this.parameterConverter.ConvertValues(values);
        query = string.Format(this.whereQuery, converted);
        if (this.hasReturning) this.returningArguments = converted;
      }
      Devart.Data.Internal.PartnerService.QueryResult result = this.Service.Query(query);
      if (!(result.size > 0)) return 0; else {
        var idIndex = 0;
        this.updatedIds = new string[result.size];
        int batchCount = 0;
        var updated = 0;
        // A batch holds at most 200 records. Example: 450 matches send two batches of 200 inside
        // the loop and leave 50, which Array.Resize trims before the last call so no empty slots
        // are sent.
        int batchSize = System.Math.Min(result.size, 200);
        var batch = new Devart.Data.Internal.PartnerService.sObject[batchSize];
        FieldInfoCollection idFields = new FieldInfoCollection();
        idFields.Add("Id", this.ObjectName, "Id", System.Data.DbType.String);
        QueryResultReader reader = new QueryResultReader(this.ObjectName, this.Service, idFields, result);
        Devart.Data.Internal.PartnerService.sObject template = this.objectBuilder.Build(values);
        while (reader.Read()) {
          Devart.Data.Internal.PartnerService.sObject record = reader.GetCurrentRecord();
          // All records share the template's arrays; only Id differs between them.
          record.Any = template.Any;
          record.fieldsToNull = template.fieldsToNull;
          batch[batchCount++] = record;
          this.updatedIds[idIndex++] = record.Id;
          // The batch array is reused: after a full batch is sent, writing starts again at slot 0.
          if (!(batchCount < batchSize)) {
            batchCount = 0;
            updated += this.UpdateBatch(batch);
          }
        }
        if (batchCount > 0) {
          System.Array.Resize<Devart.Data.Internal.PartnerService.sObject>(ref batch, batchCount);
          updated += this.UpdateBatch(batch);
        }
        return updated;
      }
    }

    /// <summary>
    /// Ids go into IN lists of at most 1000 per query. Example: 2,500 updated Ids run queries with
    /// 1,000, 1,000 and 500 Ids, after which count is 0 and the loop ends. Each returned row is
    /// copied into cacheRow, with nulls as DBNull, and run through the cache statement from
    /// TransformForCache; each Execute result is disposed at once.
    /// </summary>
    protected override void InvokeCache(ITempTableHost cache, object[] values) {
      if (this.transformed) {
        int offset = 0;
        int count = System.Math.Min(1000, this.updatedIds.Length);
        System.Text.StringBuilder idList = new System.Text.StringBuilder();
        while (count > 0) {
          for (int i = 0; i < count; i++, offset++) {
            if (i > 0) idList.Append(", ");
            idList.Append(SchemaHelper.ToSoqlString(this.updatedIds[offset]));
          }
          idList.Append(")");
          count = System.Math.Min(1000, this.updatedIds.Length - offset);
          string query = this.cacheQueryPrefix + idList.ToString();
          idList.Length = 0;
          using (QueryResultReader reader = new QueryResultReader(this.ObjectName, this.Service, this.cacheFields, this.Service.Query(query))) {
            while (reader.Read()) {
              // Reader column i binds to parameter p{i}, because TransformForCache adds the SELECT
              // list, cacheFields and the parameters in the same order.
              for (int column = 0; column < this.cacheRow.Length; column++) this.cacheRow[column] = reader.IsDBNull(column) ? System.DBNull.Value : reader.GetValue(column);
              using (cache.Execute(this.cacheRow)) {
              }
            }
          }
        }
      } else base.InvokeCache(cache, values);
    }

    /// <summary>
    /// Every result is checked. A failure in any record of the batch throws instead of counting
    /// toward the returned total.
    /// </summary>
    private int UpdateBatch(Devart.Data.Internal.PartnerService.sObject[] records) {
      Devart.Data.Internal.PartnerService.SaveResult[] results = this.Service.Update(records, this.updateOptions);
      foreach (Devart.Data.Internal.PartnerService.SaveResult result in results) if (!result.success) throw new System.InvalidOperationException(result.errors[0].message);
      return results.Length;
    }

    /// <summary>
    /// Without a temp table, the prepared SOQL is filled with this execution's converted arguments
    /// when there are any. The finally block clears both per-execution arrays whether or not the
    /// query succeeds.
    /// </summary>
    protected override IResultSet BuildReturningResult(int count) {
      try {
        if (this.returningTable == null) {
          string query = this.returningQuery;
          if (this.returningArguments != null) query = string.Format(this.returningQuery, this.returningArguments);
          return new QueryResultReader(this.ObjectName, this.Service, this.returningFields, this.Service.Query(query), count);
        }
        return this.returningTable.Execute(this.returningValues);
      }
      finally {
        this.returningArguments = null;
        this.returningValues = null;
      }
    }

    /// <summary>
    /// Prepares what each execution needs: the sObject template builder for the SET list, the SOQL
    /// Id query composed from the WHERE clause and the object's API name, and the parameter
    /// converter. Name mapping is applied to a clone, so update.Where, which OnReturning later
    /// passes to PrepareReturningTable, is not changed by it.
    /// </summary>
    protected override void BindStatement(Devart.Data.Expressions.SqlDmlStatement statement, IObjectInfo objectInfo, ParameterInfo[] parameters) {
      Devart.Data.Expressions.SqlUpdate update = (Devart.Data.Expressions.SqlUpdate)statement;
      this.objectBuilder = new SObjectBuilder(objectInfo.Name, DmlOperation.MapColumns(objectInfo, update.Columns), update.Values, parameters);
      Devart.Data.Expressions.SqlExpression where = update.Where;
      if (where != null) {
        where = (Devart.Data.Expressions.SqlExpression)where.Clone();
        NameMapper.ApplyNameMappingWithAlias(this.Service.GetMetaData(), where, objectInfo.Name);
      }
      this.whereQuery = SchemaHelper.Compose(where, parameters, objectInfo.ApiName);
      this.hasReturning = update.HasReturning;
      if (parameters != null && parameters.Length > 0) {
        this.parameterConverter = new ParameterConverter(parameters);
        // The same parameters are kept for the returning setup in OnReturning, which clears them
        // once it has used them.
        if (this.hasReturning) this.returningParameters = parameters;
      }
    }

    /// <summary>
    /// The object's Operations must include the Update flag. RETURNING columns and SET values must
    /// pass validation, and a WHERE clause must be rewritable by RewriteColumnOnly. That rewrite is
    /// kept in whereFilter, which PrepareReturningQuery uses as its filter.
    /// </summary>
    protected override IObjectInfo GetObjectInfo(Devart.Data.Expressions.SqlDmlStatement statement) {
      IObjectInfo objectInfo = this.Service.GetMetaData().GetObject(statement.Table.Name);
      if ((DmlOperations.Update & objectInfo.Operations) != DmlOperations.Update) throw new System.InvalidOperationException(string.Format("Table '{0}' does not support UPDATE statement.", objectInfo.Name));
      if (statement.HasReturning) DmlOperation.ValidateReturning(objectInfo, statement.Returning);
      Devart.Data.Expressions.SqlUpdate update = (Devart.Data.Expressions.SqlUpdate)statement;
      if (update.Where != null) if ((this.whereFilter = ExpressionColumnRewriter.RewriteColumnOnly(update.Where, true)) == null) throw new System.InvalidOperationException("WHERE clause of the UPDATE statement can't be transformed to SOQL.");
      DmlOperation.ValidateValues(objectInfo, update.Columns, update.Values, DmlOperations.Update, false);
      return objectInfo;
    }

    /// <summary>
    /// With a filter or unset fields, builds a cache UPDATE that sets every unset field, then every
    /// updated column, from parameters p0, p1 and so on, and filters on Id = p{idIndex}. Example:
    /// unset fields Id and Name with SET Amount give p0 = Id, p1 = Name, p2 = Amount and idIndex 0.
    /// The prefix selects their API names from the object WHERE (filter) AND Id IN (, and the cache
    /// statement filters on Id = p0.
    /// </summary>
    protected override Devart.Data.Expressions.SqlDmlStatement TransformForCache(Devart.Data.Expressions.SqlDmlStatement statement, IObjectInfo objectInfo, string filter, ParameterInfo[] parameters, out ParameterInfo[] newParameters) {
      Devart.Data.Expressions.SqlUpdate update = (Devart.Data.Expressions.SqlUpdate)statement;
      System.Collections.Generic.List<IFieldInfo> unsetFields = DmlOperation.GetUnsetFields(objectInfo, update.Columns);
      this.transformed = !string.IsNullOrEmpty(filter) || unsetFields != null;
      if (this.transformed) {
        Devart.Data.Expressions.SqlUpdate cacheUpdate = new Devart.Data.Expressions.SqlUpdate();
        cacheUpdate.Table = (Devart.Data.Expressions.SqlTable)update.Table.Clone();
        int index = 0;
        System.Text.StringBuilder query = new System.Text.StringBuilder("SELECT ");
        int idIndex = 0;
        this.cacheFields = new FieldInfoCollection();
        System.Collections.Generic.List<ParameterInfo> parameterList = new System.Collections.Generic.List<ParameterInfo>();
        if (unsetFields != null) {
          for (int i = 0; i < unsetFields.Count; i++, index++) {
            IFieldInfo keyField = unsetFields[i];
            if (keyField.IsID) idIndex = index;
            string keyName = "p" + index.ToString();
            UpdateCommand2.AddParameterColumn(cacheUpdate, objectInfo.Name, keyField.Name, keyName);
            parameterList.Add(new ParameterInfo() {
              Name = keyName, Type = keyField.DbType
            });
            if (i > 0) query.Append(", ");
            query.Append(keyField.ApiName);
            this.cacheFields.Add(keyField.Name, this.ObjectName, keyField.Name, keyField.DbType);
          }
        }
        for (int j = 0; j < update.Columns.Count; j++, index++) {
          Devart.Data.Expressions.SqlColumn column = update.Columns[j];
          IFieldInfo field = objectInfo.GetField(column.Name);
          string parameterName = "p" + index.ToString();
          UpdateCommand2.AddParameterColumn(cacheUpdate, objectInfo.Name, field.Name, parameterName);
          parameterList.Add(new ParameterInfo() {
            Name = parameterName, Type = field.DbType
          });
          if (unsetFields != null || j > 0) query.Append(", ");
          query.Append(field.ApiName);
          this.cacheFields.Add(field.Name, this.ObjectName, field.Name, field.DbType);
        }
        newParameters = parameterList.ToArray();
        this.cacheRow = new object[newParameters.Length];
        query.Append(" FROM ");
        query.Append(objectInfo.ApiName);
        query.Append(" WHERE ");
        // The filter is parenthesised before AND, so an OR inside it can't bind to the Id
        // condition.
        if (!string.IsNullOrEmpty(filter)) query.Append("(").Append(filter).Append(") AND ");
        query.Append("Id");
        query.Append(" IN (");
        this.cacheQueryPrefix = query.ToString();
        Devart.Data.Expressions.SqlColumn idColumn = new Devart.Data.Expressions.SqlColumn();
        idColumn.Name = "Id";
        idColumn.TableName = objectInfo.Name;
        Devart.Data.Expressions.SqlParameter idParameter = new Devart.Data.Expressions.SqlParameter();
        idParameter.Name = "p" + idIndex.ToString();
        Devart.Data.Expressions.SqlBinary condition = new Devart.Data.Expressions.SqlBinary();
        condition.Operation = Devart.Data.Expressions.BinaryOperation.Equals;
        condition.Left = idColumn;
        condition.Right = idParameter;
        cacheUpdate.Where = condition;
        return cacheUpdate;
      } else return base.TransformForCache(statement, objectInfo, filter, parameters, out newParameters);
    }

    /// <summary>
    /// Both prepare methods read the parameters BindStatement stored, and those parameters are
    /// cleared once the returning setup is built.
    /// </summary>
    protected override void OnReturning(Devart.Data.Expressions.SqlDmlStatement statement, IObjectInfo objectInfo, bool useTempTable) {
      Devart.Data.Expressions.SqlUpdate update = (Devart.Data.Expressions.SqlUpdate)statement;
      if (useTempTable) this.PrepareReturningTable(update.Where, update.Returning, objectInfo); else this.PrepareReturningQuery(update.Where, update.Returning, objectInfo);
      this.returningParameters = null;
    }

    /// <summary>
    /// Filters with whereFilter, the column-only rewrite from GetObjectInfo, not with the where
    /// argument. With no WHERE on the update, whereFilter was never set and the query has no
    /// filter. The translated text is used as a format string that BuildReturningResult fills with
    /// converted arguments.
    /// </summary>
    private void PrepareReturningQuery(Devart.Data.Expressions.SqlExpression where, Devart.Data.Expressions.SqlSelect returning, IObjectInfo objectInfo) {
      this.returningFields = new FieldInfoCollection();
      foreach (Devart.Data.Expressions.SqlColumn column in returning.Columns) {
        IFieldInfo field = objectInfo.GetField(column.Name);
        this.returningFields.Add(field.Name, objectInfo.Name, column.Alias, field.DbType);
      }
      Devart.Data.Expressions.SqlSelect select = (Devart.Data.Expressions.SqlSelect)returning.Clone();
      select.Where = this.whereFilter;
      NameMapper.ApplyNameMapping(this.Service.GetMetaData(), select);
      this.returningQuery = SqlTranslator.ToSql(select, this.returningParameters);
    }

    /// <summary>
    /// The statement created here is disposed in ReleaseResources. When the update has no WHERE,
    /// the returning select keeps its own.
    /// </summary>
    private void PrepareReturningTable(Devart.Data.Expressions.SqlExpression where, Devart.Data.Expressions.SqlSelect returning, IObjectInfo objectInfo) {
      this.returningTable = this.Service.GetCacheSession().CreateCustomStatementResult();
      this.returningTable.AddRef();
      Devart.Data.Expressions.SqlSelect select = (Devart.Data.Expressions.SqlSelect)returning.Clone();
      if (where != null) select.Where = where;
      this.returningTable.Prepare(select, this.returningParameters);
    }

    /// <summary>
    /// Adds a column and its parameter value together, so the update's column and value lists stay
    /// the same length and aligned by position.
    /// </summary>
    private static void AddParameterColumn(Devart.Data.Expressions.SqlUpdate update, string tableName, string columnName, string parameterName) {
      Devart.Data.Expressions.SqlColumn column = new Devart.Data.Expressions.SqlColumn();
      column.Name = columnName;
      column.TableName = tableName;
      update.AddColumn(column);
      Devart.Data.Expressions.SqlParameter parameter = new Devart.Data.Expressions.SqlParameter();
      parameter.Name = parameterName;
      update.AddValue(parameter);
    }
  }

  /// <summary>
  /// Raw binary values are expected as Base64 text. A value that isn't a string throws
  /// InvalidCastException, and invalid Base64 throws FormatException.
  /// </summary>
  internal sealed class BinaryConverter: ValueConverter {
    internal BinaryConverter(): base(System.Data.DbType.Binary) {
    }

    internal override object ConvertValue(object value) {
      return System.Convert.FromBase64String((string)value);
    }
  }

  /// <summary>
  /// Each typed conversion throws InvalidOperationException with the ConvertFailed message naming
  /// this converter's DbType and the requested type, unless a subclass overrides it. ToText alone
  /// has a default: null for null, otherwise ToString.
  /// </summary>
  internal abstract class ValueConverter {
    /// <summary>
    /// The source type named in conversion errors; DateTimeConverter also branches on it.
    /// </summary>
    protected System.Data.DbType dbType;
    internal abstract object ConvertValue(object value);
    internal ValueConverter(System.Data.DbType dbType) {
      this.dbType = dbType;
    }

    internal virtual bool ToBoolean(object value) {
      throw new System.InvalidOperationException(string.Format(Devart.Common.MessageResources.GetString("ConvertFailed"), this.dbType, typeof(System.Boolean)));
    }

    internal virtual byte ToByte(object value) {
      throw new System.InvalidOperationException(string.Format(Devart.Common.MessageResources.GetString("ConvertFailed"), this.dbType, typeof(System.Byte)));
    }

    internal virtual char ToChar(object value) {
      throw new System.InvalidOperationException(string.Format(Devart.Common.MessageResources.GetString("ConvertFailed"), this.dbType, typeof(System.Char)));
    }

    internal virtual System.DateTime ToDateTime(object value) {
      throw new System.InvalidOperationException(string.Format(Devart.Common.MessageResources.GetString("ConvertFailed"), this.dbType, typeof(System.DateTime)));
    }

    internal virtual decimal ToDecimal(object value) {
      throw new System.InvalidOperationException(string.Format(Devart.Common.MessageResources.GetString("ConvertFailed"), this.dbType, typeof(System.Decimal)));
    }

    internal virtual double ToDouble(object value) {
      throw new System.InvalidOperationException(string.Format(Devart.Common.MessageResources.GetString("ConvertFailed"), this.dbType, typeof(System.Double)));
    }

    internal virtual float ToSingle(object value) {
      throw new System.InvalidOperationException(string.Format(Devart.Common.MessageResources.GetString("ConvertFailed"), this.dbType, typeof(System.Single)));
    }

    internal virtual System.Guid ToGuid(object value) {
      throw new System.InvalidOperationException(string.Format(Devart.Common.MessageResources.GetString("ConvertFailed"), this.dbType, typeof(System.Guid)));
    }

    internal virtual short ToInt16(object value) {
      throw new System.InvalidOperationException(string.Format(Devart.Common.MessageResources.GetString("ConvertFailed"), this.dbType, typeof(System.Int16)));
    }

    internal virtual int ToInt32(object value) {
      throw new System.InvalidOperationException(string.Format(Devart.Common.MessageResources.GetString("ConvertFailed"), this.dbType, typeof(System.Int32)));
    }

    internal virtual long ToInt64(object value) {
      throw new System.InvalidOperationException(string.Format(Devart.Common.MessageResources.GetString("ConvertFailed"), this.dbType, typeof(System.Int64)));
    }

    internal virtual string ToText(object value) {
      return value == null ? null : value.ToString();
    }
  }

  /// <summary>
  /// Numeric targets map true to 1 and false to 0. ToChar, ToDateTime and ToGuid keep the throwing
  /// base versions.
  /// </summary>
  internal class BooleanConverter: ValueConverter {
    internal BooleanConverter(): base(System.Data.DbType.Boolean) {
    }

    internal override bool ToBoolean(object value) {
      return System.Convert.ToBoolean(value);
    }

    internal override byte ToByte(object value) {
      return this.ToBoolean(value) ? (System.Byte)1 : (System.Byte)0;
    }

    internal override decimal ToDecimal(object value) {
      return this.ToBoolean(value) ? 1m : 0m;
    }

    internal override double ToDouble(object value) {
      return this.ToBoolean(value) ? 1d : 0d;
    }

    internal override float ToSingle(object value) {
      return this.ToBoolean(value) ? 1f : 0f;
    }

    internal override short ToInt16(object value) {
      return this.ToBoolean(value) ? (System.Int16)1 : (System.Int16)0;
    }

    internal override int ToInt32(object value) {
      return this.ToBoolean(value) ? 1 : 0;
    }

    internal override long ToInt64(object value) {
      return this.ToBoolean(value) ? 1L : 0L;
    }

    internal override object ConvertValue(object value) {
      return this.ToBoolean(value);
    }
  }

  /// <summary>
  /// Each conversion goes through Convert.ToByte first, so a value above 255 or below 0 throws
  /// OverflowException. ToChar treats the byte as a character code, so 65 gives 'A'.
  /// </summary>
  internal class ByteConverter: ValueConverter {
    internal ByteConverter(): base(System.Data.DbType.Byte) {
    }

    internal override bool ToBoolean(object value) {
      return this.ToByte(value) != 0;
    }

    internal override byte ToByte(object value) {
      return System.Convert.ToByte(value);
    }

    internal override decimal ToDecimal(object value) {
      return System.Convert.ToDecimal(this.ToByte(value));
    }

    internal override double ToDouble(object value) {
      return System.Convert.ToDouble(this.ToByte(value));
    }

    internal override float ToSingle(object value) {
      return System.Convert.ToSingle(this.ToByte(value));
    }

    internal override short ToInt16(object value) {
      return System.Convert.ToInt16(this.ToByte(value));
    }

    internal override int ToInt32(object value) {
      return System.Convert.ToInt32(this.ToByte(value));
    }

    internal override long ToInt64(object value) {
      return System.Convert.ToInt64(this.ToByte(value));
    }

    internal override char ToChar(object value) {
      return System.Convert.ToChar(this.ToByte(value));
    }

    internal override object ConvertValue(object value) {
      return this.ToByte(value);
    }
  }

  /// <summary>
  /// Date and DateTime share one instance, while Time has its own, whose dbType makes it parse
  /// times. String and StringFixedLength share one instance, and Int16, Int32 and Int64 each get a
  /// separate Int32Converter.
  /// </summary>
  internal static class ConverterRegistry {
    private static UtcDateTimeConverter utcDateTimeConverter;
    private static System.Collections.Generic.Dictionary<System.Data.DbType, ValueConverter> converters;
    static ConverterRegistry() {
      utcDateTimeConverter = new UtcDateTimeConverter();
      DateTimeConverter dateTimeConverter = new DateTimeConverter(System.Data.DbType.DateTime);
      StringConverter stringConverter = new StringConverter();
      converters = new System.Collections.Generic.Dictionary<System.Data.DbType, ValueConverter>();
      converters.Add(System.Data.DbType.Binary, new BinaryConverter());
      converters.Add(System.Data.DbType.Boolean, new BooleanConverter());
      converters.Add(System.Data.DbType.Byte, new ByteConverter());
      converters.Add(System.Data.DbType.Date, dateTimeConverter);
      converters.Add(System.Data.DbType.Time, new DateTimeConverter(System.Data.DbType.Time));
      converters.Add(System.Data.DbType.DateTime, dateTimeConverter);
      converters.Add(System.Data.DbType.Double, new DoubleConverter());
      converters.Add(System.Data.DbType.Int16, new Int32Converter());
      converters.Add(System.Data.DbType.Int32, new Int32Converter());
      converters.Add(System.Data.DbType.Int64, new Int32Converter());
      converters.Add(System.Data.DbType.String, stringConverter);
      converters.Add(System.Data.DbType.StringFixedLength, stringConverter);
    }

    /// <summary>
    /// An unregistered type throws even when utc is set. utc only affects DateTime, so
    /// GetConverter(DbType.Date, true) still returns the shared non-UTC converter.
    /// </summary>
    internal static ValueConverter GetConverter(System.Data.DbType dbType, bool utc = false) {
      ValueConverter converter;
      if (!ConverterRegistry.converters.TryGetValue(dbType, out converter)) throw new System.InvalidOperationException(string.Format("Converter for type '{0}' is not registered.", dbType));
      if (utc && dbType == System.Data.DbType.DateTime) converter = ConverterRegistry.utcDateTimeConverter;
      return converter;
    }
  }

  internal sealed class UtcDateTimeConverter: ValueConverter {
    internal UtcDateTimeConverter(): base(System.Data.DbType.DateTime) {
    }

    internal override System.DateTime ToDateTime(object value) {
      // ToUniversalTime treats a value whose Kind is Local or Unspecified as local time and shifts
      // it; a Utc value comes back unchanged.
      return System.Convert.ToDateTime(value).ToUniversalTime();
    }

    internal override object ConvertValue(object value) {
      return this.ToDateTime(value);
    }
  }

  internal sealed class DateTimeConverter: ValueConverter {
    internal DateTimeConverter(System.Data.DbType dbType = System.Data.DbType.DateTime): base(dbType) {
    }

    internal override System.DateTime ToDateTime(object value) {
      // Time values are parsed as invariant-culture text, with text lacking an offset taken as
      // UTC, and the result has Kind Utc. Text that doesn't parse gives DateTime.MinValue instead
      // of an exception. Date and DateTime use Convert.ToDateTime, which parses strings with the
      // current culture.
      if (this.dbType == System.Data.DbType.Time) {
        try {
          return System.DateTime.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
        } catch (System.FormatException) {
          return System.DateTime.MinValue;
        }
      } else return System.Convert.ToDateTime(value);
    }

    internal override object ConvertValue(object value) {
      return this.ToDateTime(value);
    }
  }

  internal sealed class StringConverter: ValueConverter {
    internal StringConverter(): base(System.Data.DbType.String) {
    }

    internal override bool ToBoolean(object value) {
      return System.Convert.ToBoolean(value);
    }

    internal override byte ToByte(object value) {
      return System.Convert.ToByte(value);
    }

    internal override char ToChar(object value) {
      return System.Convert.ToChar(value);
    }

    internal override System.DateTime ToDateTime(object value) {
      return System.Convert.ToDateTime(value);
    }

    internal override decimal ToDecimal(object value) {
      return System.Convert.ToDecimal(value);
    }

    internal override double ToDouble(object value) {
      // With AllowThousands, "1,234.5" parses as 1234.5 in any culture. Currency symbols and
      // parentheses are rejected with FormatException.
      return System.Double.Parse((string)value, (System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent), System.Globalization.NumberFormatInfo.InvariantInfo);
    }

    internal override float ToSingle(object value) {
      return System.Convert.ToSingle(value);
    }

    internal override System.Guid ToGuid(object value) {
      // The Guid constructor throws FormatException on text that isn't a GUID.
      return new System.Guid((string)value);
    }

    internal override short ToInt16(object value) {
      return System.Convert.ToInt16(value);
    }

    internal override int ToInt32(object value) {
      return System.Convert.ToInt32(value);
    }

    internal override long ToInt64(object value) {
      return System.Convert.ToInt64(value);
    }

    internal override object ConvertValue(object value) {
      return value;
    }
  }

  /// <summary>
  /// Every conversion first parses the value as invariant text, so the raw value must be a string.
  /// Integer targets round to the nearest value with ties to even: "2.5" gives 2 and "3.5" gives 4.
  /// ToBoolean is true for any nonzero result.
  /// </summary>
  internal class DoubleConverter: ValueConverter {
    internal DoubleConverter(): base(System.Data.DbType.Double) {
    }

    internal override bool ToBoolean(object value) {
      return this.ToDouble(value) != 0;
    }

    internal override byte ToByte(object value) {
      return System.Convert.ToByte(this.ToDouble(value));
    }

    internal override decimal ToDecimal(object value) {
      return System.Convert.ToDecimal(this.ToDouble(value));
    }

    internal override double ToDouble(object value) {
      return System.Double.Parse((string)value, (System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent), System.Globalization.NumberFormatInfo.InvariantInfo);
    }

    internal override float ToSingle(object value) {
      return System.Convert.ToSingle(this.ToDouble(value));
    }

    internal override short ToInt16(object value) {
      return System.Convert.ToInt16(this.ToDouble(value));
    }

    internal override int ToInt32(object value) {
      return System.Convert.ToInt32(this.ToDouble(value));
    }

    internal override long ToInt64(object value) {
      return System.Convert.ToInt64(this.ToDouble(value));
    }

    internal override object ConvertValue(object value) {
      return this.ToDouble(value);
    }
  }

}
