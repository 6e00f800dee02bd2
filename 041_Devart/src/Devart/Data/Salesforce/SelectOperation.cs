/*
 * Plans and runs SELECT statements against the remote object API through three paths.
 * SelectOperation classifies the parsed statement with QueryClassifier. It then either hands the
 * whole statement to a temp-table host (schema or table-less queries), or translates it into one
 * remote query text kept in cachedInfo. Otherwise it splits it into per-table remote queries whose
 * results fill temporary tables, and the host runs the rewritten statement over them.
 * AliasResolver gives every input an alias and binds each column to its owner before translation,
 * and TableNameRewriter swaps table names for temp-table names. Construction and every Execute run
 * inside a BeginAccess/EndAccess bracket on the shared cache session.
 */
namespace Devart.Data.Salesforce
{
  using System;
  using System.Collections.Generic;

  using Devart.Data;
  using Devart.Data.Expressions;
  using Devart.Data.Internal.PartnerService;

  /// <summary>
  /// One prepared SELECT: Init picks the execution path once, and Execute replays it with new
  /// parameter values.
  /// </summary>
  internal sealed class SelectOperation : IOperation
  {
    /// <summary>
    /// Delegates with queryAll set to false, so the remote Query call is used rather than QueryAll.
    /// </summary>
    internal SelectOperation(BulkApi service, SqlSelect statement, ParameterInfo[] parameters, bool convertSpecialSymbols)
      : this(service, false, statement, parameters, convertSpecialSymbols) {}

    /// <summary>
    /// queryAll is stored before Init runs, because Init rejects cached tables when it is set.
    /// </summary>
    internal SelectOperation(BulkApi service, bool queryAll, SqlSelect statement, ParameterInfo[] parameters, bool convertSpecialSymbols)
    {
      if (service == null)
        throw new ArgumentNullException("service");
      if (statement == null)
        throw new ArgumentNullException("statement");

      this.service = service;
      this.activeMap = service.GetMetadata();
      this.cache = service.GetCache();

      this.queryAll = queryAll;

      // The finally block ends cache access even when Init throws on an unsupported or invalid
      // statement.
      cache.BeginAccess();
      try
      {
        Init(statement, parameters, convertSpecialSymbols);
      }
      finally
      {
        cache.EndAccess();
      }
    }

    /// <summary>
    /// Releases the temp-table host and the pending query lists; the cache reference is nulled, so
    /// Execute cannot run after this.
    /// </summary>
    public void Dispose()
    {
      if (operation != null)
      {
        operation.Dispose();
        operation = null;
      }
      if (cachedQueries != null)
      {
        cachedQueries.Clear();
        cachedQueries = null;
      }
      if (useCachedQueries != null)
      {
        useCachedQueries.Clear();
        useCachedQueries = null;
      }
      fieldInfo = null;
      parameterConverter = null;

      service = null;
      activeMap = null;
      cache = null;
      cachedInfo = null;
    }
    
    /// <summary>
    /// Checks paths in a fixed order. Schema or table-less queries go straight to the host. A
    /// single translated query is formatted and sent remotely. Otherwise pending temp tables are
    /// filled, stale cached tables are refreshed, and the host runs the prepared statement.
    /// </summary>
    public IResultSet Execute(object[] values, bool recordsAffected = false)
    {
      cache.BeginAccess();
      try
      {
        // The host was prepared with the statement and its parameters, so raw values are passed
        // unchanged.
        if (selectInfoSchema || selectObjectInfo)
          return operation.Execute(values);

        if (cachedInfo != null)
        {
          string query = cachedInfo.QueryText;

          if (parameterConverter != null)
          {
            object[] localValues = parameterConverter.ConvertValues(values);
            // The translated text is used as a composite format string, so {0} takes the first
            // converted value and so on.
            query = string.Format(query, localValues);
          }

          return CreateResultSet(query, cachedInfo.TableName, cachedInfo.Columns, recordsAffected);
        }

        // With recordsAffected set, the fill is skipped and the pending list is kept, so a later
        // normal Execute still loads the temp tables.
        if (!recordsAffected && (useCachedQueries != null) && (useCachedQueries.Count > 0))
        {
          for (int i = 0; i < useCachedQueries.Count; i++)
          {
            PendingQuery query = useCachedQueries[i];
            operation.FillTable(query.TableName, CreateResultSet(query.QueryText, query.TableName, query.Columns, recordsAffected));
          }
          // Cleared after the first fill, so later executions reuse the loaded temp tables without
          // new remote queries.
          useCachedQueries.Clear();
          useCachedQueries = null;
        }

        if (cachedQueries != null && (cachedQueries.Count > 0))
        {
          for (int i = 0; i < cachedQueries.Count; i++)
          {
            PendingQuery query = cachedQueries[i];
            // Every cached table whose status is not Actual is refreshed before the host reads it.
            if (cache.GetStatus(query.TableName) != CacheItemStatus.Actual)
              cache.Refresh(service, query.TableName, false);
          }
        }

        // fieldInfo comes from FilterTables, the only path that reaches this line.
        return operation.Execute(values, fieldInfo);
      }
      finally
      {
        cache.EndAccess();
      }
    }
    
    /// <summary>
    /// Returns an empty result carrying the field descriptions when recordsAffected is set, without
    /// contacting the service; otherwise wraps the remote result in a reader labelled with
    /// infoTableName.
    /// </summary>
    private IResultSet CreateResultSet(string query, string infoTableName, FieldInfoCollection fieldInfo, bool recordsAffected = false)
    {
      if (recordsAffected)
        return new EmptyResultSet(0, fieldInfo);

      QueryResult result;
      if (queryAll)
        result = service.QueryAll(query);
      else
        result = service.Query(query);
      return new QueryResultReader(infoTableName, service, fieldInfo, result);
    }

    /// <summary>
    /// Classifies first, then applies rules in order: mixing schema and regular tables fails,
    /// schema queries and table-less queries go to the host, and everything else is checked,
    /// rewritten and sent to a single remote query or to FilterTables.
    /// </summary>
    private void Init(SqlSelect statement, ParameterInfo[] parameters, bool convertSpecialSymbols)
    {
      IObjectInfo[] objects;
      QueryFlags operationType = QueryClassifier.Classify(activeMap, statement, out objects);

      // Both bits of the combined mask must be set for this error.
      if ((operationType & QueryFlags.SelectAndInfo) == QueryFlags.SelectAndInfo)
        throw new InvalidOperationException("Can not query INFORMATION_SCHEMA tables and regular tables at the same time.");

      if ((operationType & QueryFlags.SelectInfoSchema) == QueryFlags.SelectInfoSchema)
      {
        // Schema table names are replaced through the metadata's schema map before the host
        // prepares the statement.
        TableNameRewriter.RenameTables(statement, activeMap.GetSchemaTableMap());
        selectInfoSchema = true;
        operation = cache.CreateTempTableHost();
        operation.Initialize();
        operation.Prepare(statement, parameters);
      }
      else
      if ((operationType & QueryFlags.HasTables) == 0)
      {
        selectObjectInfo = true;
        operation = cache.CreateTempTableHost();
        operation.Initialize();
        operation.Prepare(statement, parameters);
      }
      else
      {
        // Each table must allow querying; the first one that does not is named in the error.
        for (int i = 0; i < objects.Length; i++)
          if (!objects[i].CanQuery)
            throw new InvalidOperationException(String.Format("Table '{0}' does not support SELECT statement.", objects[i].Name));

        // The ID filter rewrite applies only to single-table statements and only when
        // convertSpecialSymbols is set.
        if (objects.Length == 1 && convertSpecialSymbols)
          statement = (SqlSelect)IdFilterRewriter.RewriteForObject(statement, objects[0]);

        // Alias resolution builds a new tree with every table aliased and every column bound to
        // its owner, which the later rewrites and translators rely on.
        statement = AliasResolver.Resolve(activeMap, statement);
        statement = ConstantTypeRewriter.Rewrite(statement, service.UseConstantTypes());

        // there is cached tables in query
        bool containsCachedTables = false;
        // Visits all tables so any cached table triggers the QueryAll error and sets
        // containsCachedTables.
        for (int i = 0; i < objects.Length; ++i)
        {
          bool cached = cache.IsCached(objects[i].Name);
          if (this.queryAll && cached)
            throw new InvalidOperationException(String.Format("Can not query table '{0}' with 'QueryAll' enabled. Please, disable or delete cache for it.", objects[i].Name)); 
          containsCachedTables |= cached;
        }

        // Cached tables or a statement with several selects or a union must run locally over temp
        // tables; only the rest may become one remote query.
        if (containsCachedTables || ((operationType & QueryFlags.UseQueryAll) == QueryFlags.UseQueryAll))
          FilterTables(statement, objects, parameters);
        else
        { 
          FieldInfoCollection fieldInfo;
          // A null result sends the statement to FilterTables instead of the single-query path.
          SqlSelect localStatement = SelectFieldMapper.BuildFieldInfos(activeMap, statement, out fieldInfo);

          if (localStatement != null)
          {
            cachedInfo = new PendingQuery();
            cachedInfo.Columns = fieldInfo;
            // The single-query path reads its table name from a FROM that is a single SqlTable.
            cachedInfo.TableName = ((SqlTable)localStatement.From).Name;
            // Name mapping is applied to localStatement before translation, so the query text
            // carries the mapped names.
            NameMapper.ApplyNameMapping(activeMap, localStatement);
            cachedInfo.QueryText = SqlTranslator.ToSql(localStatement, parameters);
            // Without parameters no converter is made, and Execute sends the text unformatted.
            if (parameters != null && parameters.Length != 0)
              parameterConverter = new ParameterConverter(parameters);
          }
          else
            FilterTables(statement, objects, parameters);
        }
      }
    }

    /// <summary>
    /// Splits the tables into cached ones, refreshed at Execute, and uncached ones, fetched by
    /// remote queries into new temp tables. It then rewrites the statement to read those temp
    /// tables, prepares the host and builds the result columns.
    /// </summary>
    private void FilterTables(SqlSelect statement, IObjectInfo[] objects, ParameterInfo[] parameters)
    {
      this.operation = this.cache.CreateTempTableHost();
      operation.Initialize();

      List<IObjectInfo> uncachedTables = null;
      // Keys are upper-cased table names, matching TableRenamer's upper-cased lookup, so renaming
      // ignores case.
      Dictionary<string, string> tableNameMap = new Dictionary<string, string>(objects.Length);
      for (int i = 0; i < objects.Length; i++)
      {
        string name = objects[i].Name;
        if (!cache.IsCached(name))
        {
          if (uncachedTables == null)
            uncachedTables = new List<IObjectInfo>();
          uncachedTables.Add(objects[i]);
        }
        else
        {
          if (cachedQueries == null)
            cachedQueries = new List<PendingQuery>();

          // Cached entries carry only a table name; Execute uses it just for the status check and
          // refresh.
          IObjectInfo oi = activeMap.GetObject(name);
          PendingQuery cachedQuery = new PendingQuery();
          cachedQuery.TableName = oi.Name;
          cachedQueries.Add(cachedQuery);
        }
      }

      if (uncachedTables != null)
      {
        // Each pair is a remote select and the columns it returns for one temp table.
        List<KeyValuePair<SqlSelect, FieldInfoCollection>> statements = SelectFieldCollector.CollectSelectFields(activeMap, statement, uncachedTables);

        useCachedQueries = new List<PendingQuery>(statements.Count);
        for (int i = 0; i < statements.Count; i++)
        {
          KeyValuePair<SqlSelect, FieldInfoCollection> item = statements[i];

          // CreateTable returns the temp table's name; every field is relabelled to it so the
          // reader fills that table.
          string table = operation.CreateTable(item.Value);
          // Keyed by the FROM table name of the remote select, so the rename below points the main
          // statement at the temp table.
          tableNameMap[((SqlTable)item.Key.From).Name.ToUpper()] = table;   // to replace it later

          foreach (FieldInfo info in item.Value)
            info.Table = table;

          PendingQuery cachedQuery = new PendingQuery();
          cachedQuery.Columns = item.Value;

          NameMapper.ApplyNameMapping(activeMap, item.Key);
          cachedQuery.QueryText = SqlTranslator.ToSql(item.Key);
          cachedQuery.TableName = table;

          useCachedQueries.Add(cachedQuery);
        }

        // Renaming works on a clone, leaving the tree passed in unchanged.
        statement = (SqlSelect)statement.Clone();

        // Replace table names
        TableNameRewriter.RenameTables(statement, tableNameMap);
      }

      // Prepared after the rename so the host sees temp-table names; with no uncached tables the
      // statement is prepared as given.
      operation.Prepare(statement, parameters);
      fieldInfo = CreateFieldInfo(activeMap, statement.Columns);
    }

    /// <summary>
    /// Builds one FieldInfo per column in order. A plain column with a table name copies that
    /// field's metadata and keeps its alias. Expressions and columns without a table become
    /// read-only entries; for example, COUNT(Id) AS C yields a read-only expression entry aliased
    /// C.
    /// </summary>
    private static FieldInfoCollection CreateFieldInfo(IMetadataSource map, List<SqlColumn> columns)
    {
      FieldInfoCollection fi = new FieldInfoCollection();
      foreach (SqlColumn c in columns)
      {
        FieldInfo info = new FieldInfo();

        if (!c.IsExpression && !String.IsNullOrEmpty(c.TableName))
        {
          IObjectInfo oi = map.GetObject(c.TableName);
          IFieldInfo fieldInfo = oi.GetField(c.Name);
          
          SchemaHelper.CopyField(fieldInfo, info);
          info.Alias = c.Alias;
        }
        else
        {
          info.Name = c.Name;
          info.Alias = c.Alias;
          info.Table = c.TableName;
          info.IsExpression = c.IsExpression;
          info.IsReadOnly = true;
        }

        fi.Add(info);
      }
      return fi;
    }

    #region definitions

    BulkApi service;
    IMetadataSource activeMap;
    CacheSession cache;

    /// <summary>
    /// Result column descriptions for the temp-table path; null on the other paths.
    /// </summary>
    FieldInfoCollection fieldInfo;

    /// <summary>
    /// When set, Execute sends this one remote query and never touches the host.
    /// </summary>
    PendingQuery cachedInfo;
    /// <summary>
    /// Cached tables the statement reads, checked for freshness before every host execution.
    /// </summary>
    List<PendingQuery> cachedQueries;
    /// <summary>
    /// Remote queries that fill temp tables; consumed by the first Execute without recordsAffected.
    /// </summary>
    List<PendingQuery> useCachedQueries;

    /// <summary>
    /// Temp-table host; stays null on the single remote query path.
    /// </summary>
    ITempTableHost operation;

    bool selectInfoSchema = false;
    bool selectObjectInfo = false;

    ParameterConverter parameterConverter;

    bool queryAll;

    #endregion

    #region internal classes
    
    /// <summary>
    /// TableName is the remote table for the single query and for cached entries, but the temp
    /// table name for fill entries; Columns is null for cached entries.
    /// </summary>
    private sealed class PendingQuery
    {
      internal string TableName;
      internal string QueryText;
      internal FieldInfoCollection Columns;
    }

    #endregion
  }

  /// <summary>
  /// Walks the whole statement tree once and turns its counts into flags. Several selects or any
  /// union set UseQueryAll, schema or marked defining-query tables set SelectInfoSchema, and
  /// regular tables set HasTables.
  /// </summary>
  internal static class QueryClassifier
  {
    internal static QueryFlags Classify(IMetadataSource map, SqlSelect statement, out IObjectInfo[] fromTableObjects)
    {
      using (TableCollector collector = new TableCollector(map))
      {
        collector.Visit(statement);

        QueryFlags result = QueryFlags.None;
        if (collector.starCount > 0)
          result |= QueryFlags.HasStar;

        // A subquery such as WHERE Id IN (SELECT ...) makes selectCount 2, so the statement is
        // flagged even without a union.
        if (collector.selectCount > 1 || collector.unionCount > 0)
          result |= QueryFlags.UseQueryAll;

        if (collector.cachedTableCount > 0)
          result |= QueryFlags.SelectInfoSchema;

        if (collector.uncachedTableCount > 0)
          result |= QueryFlags.HasTables;
          
        // Null when the statement names no regular table.
        fromTableObjects = collector.GetTables();

        return result;
      }
    }

    /// <summary>
    /// Counts selects, unions, star columns and tables across all nesting levels while collecting
    /// distinct regular table objects.
    /// </summary>
    private sealed class TableCollector : SqlBlankVisitor, IDisposable
    {
      internal int selectCount;
      internal int unionCount;
      internal int starCount;
      internal int cachedTableCount;
      internal int uncachedTableCount;

      /// <summary>
      /// A set, so a table joined twice yields one object while uncachedTableCount still counts
      /// two.
      /// </summary>
      private HashSet<IObjectInfo> tables;

      internal TableCollector(IMetadataSource map)
      {
        this.map = map;
      }

      /// <summary>
      /// Copies the set into an array in enumeration order; returns null when no regular table was
      /// seen.
      /// </summary>
      internal IObjectInfo[] GetTables()
      {
        if (tables != null)
        {
          IObjectInfo[] objects = new IObjectInfo[tables.Count];
          int count = 0;
          foreach (IObjectInfo item in tables)
            objects[count++] = item;
          return objects;
        }
        else
          return null;
      }

      #region IDisposable Members

      public override void Dispose()
      {
        map = null;
        if (tables != null)
        {
          tables.Clear();
          tables = null;
        }
      }

      #endregion

      /// <summary>
      /// The explicit interface member routes the using block to the overriding Dispose.
      /// </summary>
      void IDisposable.Dispose()
      {
        this.Dispose();
      }

      protected override void VisitSelect(SqlSelect select)
      {
        this.selectCount++;
        base.VisitSelect(select);
      }

      protected override void VisitColumn(SqlColumn column)
      {
        if (column.IsStar)
          this.starCount++;
        base.VisitColumn(column);
      }

      protected override void VisitUnion(SqlUnion union)
      {
        this.unionCount++;
        base.VisitUnion(union);
      }

      /// <summary>
      /// A defining query counts as a schema table only when it contains the fixed marker string;
      /// any other defining query is rejected. Other tables are sorted by whether the metadata
      /// calls them schema tables.
      /// </summary>
      protected override void VisitTable(SqlTable table)
      {
        if (table.IsDefiningQuery)
        {
          if (table.CustomQuery.IndexOf("{BFD32F32-EEE4-4826-9725-C489B0EE1ACC}") >= 0)
            this.cachedTableCount++;
          else
            throw new NotSupportedException("Defining query is not supported.");
        }
        else
          if (map.IsSchemaTable(table.Name))
            this.cachedTableCount++;
          else
          {
            IObjectInfo info = map.GetObject(table.Name);

            if (tables == null)
              tables = new HashSet<IObjectInfo>();
            tables.Add(info);
            this.uncachedTableCount++;
          }
        base.VisitTable(table);
      }

      private IMetadataSource map;
    }
  }

  /// <summary>
  /// Renames tables in place across the whole tree, including nested selects.
  /// </summary>
  internal static class TableNameRewriter
  {
    internal static void RenameTables(SqlSelect root, Dictionary<string, string> tableNameMap)
    {
      using (TableRenamer visitor = new TableRenamer(tableNameMap))
      {
        visitor.Visit(root);
      }
    }

    #region TableRenamer
    private sealed class TableRenamer : SqlBlankVisitor, IDisposable
    {
      private Dictionary<string, string> nameMap;

      internal TableRenamer(Dictionary<string, string> nameMap)
      {
        this.nameMap = nameMap;
      }

      #region IDisposable

      public override void Dispose()
      {
        nameMap = null;
      }

      #endregion

      void IDisposable.Dispose()
      {
        this.Dispose();
      }

      /// <summary>
      /// Defining queries are skipped; a name is replaced only when its upper-cased form is a key,
      /// and other names stay as they are.
      /// </summary>
      protected override void VisitTable(SqlTable table)
      {
        if (!table.IsDefiningQuery)
        {
          string name;
          if (nameMap.TryGetValue(table.Name.ToUpper(), out name))
            table.Name = name;
        }

        base.VisitTable(table);
      }
    }
    #endregion
  }

  /// <summary>
  /// Returns a new tree in which every table, subquery and union has an alias and every column
  /// carries its owner alias, type and table name. Stars are expanded where allowed. Unknown or
  /// ambiguous columns and redeclared aliases throw InvalidOperationException.
  /// </summary>
  internal static class AliasResolver
  {
    internal static SqlSelect Resolve(IMetadataSource map, SqlSelect select)
    {
      using (AliasResolvingVisitor visitor = new AliasResolvingVisitor(map))
      {
        return (SqlSelect)visitor.Visit(select);
      }
    }

    #region AliasResolvingVisitor

    /// <summary>
    /// Keeps a chain of AliasScope objects, one per select or union being visited, linked through
    /// parent.
    /// </summary>
    private sealed class AliasResolvingVisitor : SqlBlankTransformVisitor, IDisposable
    {
      private AliasScope scope;
      private IMetadataSource map;

      internal AliasResolvingVisitor(IMetadataSource map)
      {
        this.map = map;
      }

      #region IDisposable Members

      public override void Dispose()
      {
        this.map = null;
        base.Dispose();
      }

      #endregion
      void IDisposable.Dispose()
      {
        this.Dispose();
      }

      /// <summary>
      /// Visits FROM first so its inputs are registered before columns and clauses refer to them.
      /// Columns are resolved only after every clause has been collected. Stars are expanded only
      /// in the outermost select and in FROM or EXISTS subqueries. The result is registered as an
      /// input of the enclosing FROM.
      /// </summary>
      protected override SqlExpression VisitSelect(SqlSelect select)
      {
        string alias = select.Alias;
        // The scope is not swapped yet, so a FROM subquery's alias (S1, S2, …) is reserved in the
        // enclosing scope.
        if (scope != null && scope.inFrom)
          alias = GenerateAlias(select.Alias, "S");

        // Computed from the enclosing scope before it is replaced.
        bool defAlias = scope == null || scope.inFrom || scope.inExists;

        AliasScope oldScope = scope;
        scope = new AliasScope();
        scope.parent = oldScope;
        // A select nested outside a FROM, such as an IN subquery, may resolve columns from
        // enclosing scopes; a FROM subquery sees only its own inputs.
        scope.isScoped = oldScope != null && !oldScope.inFrom;

        SqlSelect result = new SqlSelect();
        result.Alias = alias;
        result.IsDistinct = select.IsDistinct;
        // Set for a select nested in the enclosing FROM, or when the source already was Scoped.
        result.Scoped = select.Scoped || (oldScope != null && !scope.isScoped);
        scope.select = result;

        // visit FROM first to create scope
        if (select.From != null)
        {
          scope.inFrom = true;
          result.From = (SqlInput)Visit(select.From);
          scope.inFrom = false;
        }

        scope.inColumns = true;
        for (int i = 0; i < select.Columns.Count; i++)
          result.AddColumn((SqlColumn)Visit(select.Columns[i]));
        scope.inColumns = false;

        if (select.Where != null)
          result.Where = Visit(select.Where);

        if (select.HasGroupBy)
        {
          for (int i = 0; i < select.GroupBy.Count; i++)
            result.AddGroupBy(Visit(select.GroupBy[i]));
        }

        if (select.Having != null)
          result.Having = Visit(select.Having);

        if (select.HasOrderBy)
        {
          for (int i = 0; i < select.OrderBy.Count; i++)
          {
            OrderItem item = select.OrderBy[i];
            result.AddOrderBy(Visit(item.Argument), item.Ascending);
          }
        }

        if (select.Limit != null)
          result.Limit = (SqlLimit)Visit(select.Limit);

        // Runs after all clauses so every column reference of this select has been collected.
        RenameColumns();

        if (defAlias && result.HasColumns)
          ExpandColumns(result);

        ResolveColumnReferences(result);

        scope = oldScope;

        // Registering happens after the scope is restored, so the subquery becomes an input of the
        // outer select.
        if (scope != null && scope.inFrom)
          scope.AddInput(result);

        return result;
      }

      /// <summary>
      /// Each table gets its own or a generated alias such as T1. Only tables without an explicit
      /// alias are also findable by name, so FROM Account lets Account.Name resolve, while FROM
      /// Account a requires a.Name.
      /// </summary>
      protected override SqlExpression VisitTable(SqlTable table)
      {
        bool defAlias = string.IsNullOrEmpty(table.Alias);
        string alias = GenerateAlias(table.Alias, "T");
        SqlTable result = (SqlTable)base.VisitTable(table);
        result.Alias = alias;

        scope.AddInput(result);
        if (defAlias)
          scope.AddTable(result);

        return result;
      }

      /// <summary>
      /// Branches are visited in a fresh scope so their aliases cannot clash with the outer
      /// select's.
      /// </summary>
      protected override SqlExpression VisitUnion(SqlUnion union)
      {
        string alias = GenerateAlias(union.Alias, "U");

        AliasScope oldScope = scope;
        scope = new AliasScope();
        scope.parent = oldScope;

        SqlUnion result = (SqlUnion)base.VisitUnion(union);

        result.Alias = alias;
        result.Scoped = union.Scoped || oldScope != null;

        scope = oldScope;
        if (scope != null && scope.inFrom)
          scope.AddInput(result);
        return result;
      }

      /// <summary>
      /// The select inside EXISTS sees this flag and so expands its stars.
      /// </summary>
      protected override SqlExpression VisitExists(SqlExists exists)
      {
        scope.inExists = true;
        SqlExpression result = base.VisitExists(exists);
        scope.inExists = false;
        return result;
      }

      /// <summary>
      /// Every column visited, in any clause, is recorded in the current scope for RenameColumns.
      /// </summary>
      protected override SqlExpression VisitColumn(SqlColumn column)
      {
        SqlColumn result = (SqlColumn)base.VisitColumn(column);
        scope.AddColumnRef(result);
        return result;
      }

      /// <summary>
      /// Expression columns are skipped. An unscoped select resolves only against itself. A scoped
      /// one walks outward until a column resolves or an unscoped scope has been tried, so a
      /// correlated reference to an outer table resolves there.
      /// </summary>
      private void RenameColumns()
      {
        if (scope.columnRefs == null)
          return;

        if (!scope.isScoped)
        {
          for (int i = 0; i < scope.columnRefs.Count; i++)
          {
            SqlColumn c = scope.columnRefs[i];
            if (c.IsExpression)
              continue;
            if (!ResolveColumn(c, scope))
              UnknownColumnError(c.OwnerAlias, c.Name); 
          }
        }
        else
        {
          for (int i = 0; i < scope.columnRefs.Count; i++)
          {
            SqlColumn c = scope.columnRefs[i];
            if (c.IsExpression)
              continue;
            bool resolved = false;
            for (AliasScope current = this.scope; current != null; current = current.parent)
            {
              resolved = ResolveColumn(c, current);
              if (resolved || !current.isScoped)
                break;
            }
            if (!resolved)
              UnknownColumnError(c.OwnerAlias, c.Name); 
          }
        }
      }

      /// <summary>
      /// A qualified column looks up its owner by alias, then by unaliased table name, and must
      /// exist in it unless it is a star. An unqualified star succeeds untouched for later
      /// expansion. Any other column is searched in every input, and a second match is ambiguous;
      /// for example, Name with two joined tables that both have Name fails.
      /// </summary>
      private bool ResolveColumn(SqlColumn column, AliasScope scope)
      {
        // Verify column name
        if (String.IsNullOrEmpty(column.Name))
          throw new InvalidOperationException("Invalid column object.");

        SqlInput owner = null;
        SqlDataType ownerType = SqlDataType.Unknown;

        if (!String.IsNullOrEmpty(column.OwnerAlias))
        {
          owner = scope.FindInput(column.OwnerAlias);
          if (owner == null)
            owner = scope.FindTable(column.OwnerAlias);
          
          if (owner == null || (!column.IsStar && !GetInputType(owner, column.Name, out ownerType)))
            return false;
        }
        else
        {
          if (column.IsStar)
            return true;

          if (scope.inputsByAlias != null)
          {
            // resolve inputs
            foreach (SqlInput input in scope.inputsByAlias.Values)
            {
              if (GetInputType(input, column.Name, out ownerType))
              {
                if (owner != null)
                  AmbiguousColumnError(column.OwnerAlias, column.Name);
                owner = input;
              }
            }
          }

          if (owner == null)
            return false;
        }

        // Set all properties
        column.OwnerAlias = owner.Alias;
        column.ColumnType = ownerType;
        if (owner.Type == SqlExpressionType.Table)
          column.TableName = ((SqlTable)owner).Name;

        return true;
      }

      private void UnknownColumnError(string alias, string columnName)
      {
        if (!String.IsNullOrEmpty(alias))
          columnName = alias + "." + columnName;

        throw new InvalidOperationException(String.Format("Unknown column '{0}'.", columnName));
      }

      private void AmbiguousColumnError(string alias, string columnName)
      {
        if (!String.IsNullOrEmpty(alias))
          columnName = alias + "." + columnName;

        throw new InvalidOperationException(String.Format("Ambiguous column '{0}'.", columnName));
      }

      /// <summary>
      /// Tables check the field in metadata; subqueries match a column alias or name ignoring case;
      /// unions try the left branch, then the right.
      /// </summary>
      private bool GetInputType(SqlInput input, string name, out SqlDataType type)
      {
        type = SqlDataType.Unknown;

        switch (input.Type)
        {
          case SqlExpressionType.Table:
            SqlTable table = (SqlTable)input;
            IObjectInfo info = map.GetObject(table.Name);
            if (info.FieldExists(name))
            {
              IFieldInfo field = info.GetField(name);
              type = ConvertTypes(field.SfType);
              return true;
            }
            else
              return false;

          case SqlExpressionType.Select:
            SqlSelect select = (SqlSelect)input;
            if (select.HasColumns)
            {
              foreach (SqlColumn c in select.Columns)
              {
                string alias = c.Alias ?? c.Name;
                if (String.Equals(name, alias, StringComparison.CurrentCultureIgnoreCase))
                {
                  type = c.ColumnType;
                  return true;
                }
              }
            }
            return false;

          case SqlExpressionType.Union:
            SqlUnion union = (SqlUnion)input;
            return GetInputType(union.Left, name, out type) || GetInputType(union.Right, name, out type);
        }

        throw new NotSupportedException(String.Format("Input type '{0}' is not supported by AliasResolver.", input.Type));
      }

      /// <summary>
      /// Replaces each star in place. For a star at index 1 expanding to 3 columns, i becomes
      /// 1+3=4, the decrement makes 3, and the loop's increment lands on 4, the first column after
      /// the inserted ones.
      /// </summary>
      private void ExpandColumns(SqlSelect select)
      {
        for (int i = 0; i < select.Columns.Count; i++)
        {
          SqlColumn column = select.Columns[i];
          if (column.IsStar)
          {
            select.Columns.RemoveAt(i);

            if (String.IsNullOrEmpty(column.OwnerAlias))
            {
              // insert using all inputs
              if (scope.inputsByAlias != null)
              {
                foreach (SqlInput input in scope.inputsByAlias.Values)
                  i += Expand(input, select.Columns, i);
              }
            }
            else
            {
              // insert using owner substitution
              SqlInput owner = scope.FindInput(column.OwnerAlias);
              i += Expand(owner, select.Columns, i);
            }

            i--; // star should be removed
          }
        }
      }

      /// <summary>
      /// Inserts the input's columns at index and returns how many were added, so the caller can
      /// step past them.
      /// </summary>
      private int Expand(SqlInput input, List<SqlColumn> columns, int index)
      {
        List<SqlColumn> starColumns = GetColumns(input);
        if (starColumns == null)
          throw new InvalidOperationException("No inputs for star expanding.");

        if (index == columns.Count)
          columns.AddRange(starColumns);
        else
          columns.InsertRange(index, starColumns);
        return starColumns.Count;
      }

      /// <summary>
      /// A table yields every metadata field, aliased by its own name and owned by the table alias.
      /// A union yields its left branch's columns, and a select yields its column aliases or names.
      /// A select without columns returns null, which Expand rejects.
      /// </summary>
      private List<SqlColumn> GetColumns(SqlInput input)
      {
        List<SqlColumn> columns = null;

        switch (input.Type)
        {
          case SqlExpressionType.Table:
            SqlTable table = (SqlTable)input;
            IObjectInfo info = map.GetObject(table.Name);
            columns = new List<SqlColumn>(info.Fields.Count);
            foreach (IFieldInfo field in info.Fields)
            {
              SqlColumn column = new SqlColumn();
              column.Name = field.Name;
              column.Alias = field.Name;
              column.TableName = table.Name;
              column.OwnerAlias = table.Alias;
              columns.Add(column);
            }
            break;

          case SqlExpressionType.Union:
          case SqlExpressionType.Select:
            if (input.Type == SqlExpressionType.Union)
              input = ((SqlUnion)input).Left;
            SqlSelect select = (SqlSelect)input;
            if (select.HasColumns)
            {
              columns = new List<SqlColumn>(select.Columns.Count);
              foreach (SqlColumn c in select.Columns)
              {
                SqlColumn column = new SqlColumn();
                column.Name = c.Alias ?? c.Name;
                column.Alias = column.Name;
                column.OwnerAlias = select.Alias;
                columns.Add(column);
              }
            }
            break;

          default:
            throw new NotSupportedException(String.Format("Input type '{0}' is not supported by AliasResolver.", input.Type));
        }

        return columns;
      }

      /// <summary>
      /// Plain columns with no alias take their name as alias, so outer queries can match them by
      /// name.
      /// </summary>
      private void ResolveColumnReferences(SqlSelect select)
      {
        if (!select.HasColumns)
          return;

        foreach (SqlColumn c in select.Columns)
          if (!c.IsExpression && String.IsNullOrEmpty(c.Alias))
            c.Alias = c.Name;
      }

      /// <summary>
      /// An empty alias is generated; an explicit one must be new in the current scope, compared
      /// ignoring case.
      /// </summary>
      private string GenerateAlias(string alias, string prefix)
      {
        if (String.IsNullOrEmpty(alias))
          alias = GenerateAlias(prefix);
        else if (!scope.ReserveAlias(alias.ToUpper()))
          throw new InvalidOperationException(String.Format("Alias '{0}' redeclared.", alias));

        return alias;
      }

      /// <summary>
      /// Tries T1, T2, … until ReserveAlias accepts one, so with T1 taken the result is T2.
      /// </summary>
      private string GenerateAlias(string prefix)
      {
        int index = 1;
        string alias = prefix.ToUpper();
        while (true)
        {
          if (this.scope.ReserveAlias(alias + index.ToString()))
            return prefix + index.ToString();
          index++;
        }
      }

      /// <summary>
      /// Any type not listed maps to Unknown.
      /// </summary>
      private static SqlDataType ConvertTypes(SalesforceType type)
      {
        switch (type)
        {
          case SalesforceType.Binary:
            return SqlDataType.Binary;
          case SalesforceType.String:
            return SqlDataType.String;
          case SalesforceType.Boolean:
            return SqlDataType.Boolean;
          case SalesforceType.Byte:
            return SqlDataType.Byte;
          case SalesforceType.Int:
            return SqlDataType.Int32;
          case SalesforceType.Double:
            return SqlDataType.Double;
          case SalesforceType.Time:
            return SqlDataType.Time;
          case SalesforceType.Date:
            return SqlDataType.Date;
          case SalesforceType.DateTime:
            return SqlDataType.DateTime;
          default:
            return SqlDataType.Unknown;
        }
      }

      #region AliasScope

      /// <summary>
      /// Per-select state: the aliases reserved, the inputs and unaliased tables visible, the
      /// column references collected, and flags for the clause being visited.
      /// </summary>
      private sealed class AliasScope
      {
        internal AliasScope parent;
        internal SqlSelect select;
        internal bool isScoped;

        internal bool inColumns;
        internal bool inFrom;
        internal bool inExists;

        internal List<SqlColumn> columnRefs;
        internal Dictionary<string, SqlInput> inputsByAlias;
        internal Dictionary<string, SqlTable> tablesByName;
        internal HashSet<string> usedAliases;

        /// <summary>
        /// Upper-cases before storing, so aliases differing only in case collide; returns false on
        /// a duplicate.
        /// </summary>
        internal bool ReserveAlias(string alias)
        {
          if (usedAliases == null)
            usedAliases = new HashSet<string>();
          return usedAliases.Add(alias.ToUpper());
        }

        internal void AddColumnRef(SqlColumn column)
        {
          if (columnRefs == null)
            columnRefs = new List<SqlColumn>();
          columnRefs.Add(column);
        }

        internal void AddInput(SqlInput input)
        {
          if (inputsByAlias == null)
            inputsByAlias = new Dictionary<string, SqlInput>();
          // Dictionary.Add throws if two inputs share an alias ignoring case.
          inputsByAlias.Add(input.Alias.ToUpper(), input);
        }

        internal void AddTable(SqlTable table)
        {
          if (tablesByName == null)
            tablesByName = new Dictionary<string, SqlTable>();
          // Two unaliased uses of the same table in one scope make Dictionary.Add throw.
          tablesByName.Add(table.Name.ToUpper(), table);
        }

        /// <summary>
        /// Returns null when nothing has that alias, letting ResolveColumn fall back to FindTable.
        /// </summary>
        internal SqlInput FindInput(string alias)
        {
          SqlInput input = null;
          if (inputsByAlias != null)
            inputsByAlias.TryGetValue(alias.ToUpper(), out input);
          return input;
        }

        internal SqlTable FindTable(string alias)
        {
          SqlTable table = null;
          if (tablesByName != null)
            tablesByName.TryGetValue(alias.ToUpper(), out table);
          return table;
        }
      }

      #endregion

    }
    #endregion
  }
}
