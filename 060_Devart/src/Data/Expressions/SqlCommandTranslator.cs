/*
 * Converts Entity Framework command trees for queries, inserts, updates and deletes into an
 * in-memory SQL expression tree built from SqlSelect, SqlInsert, SqlUpdate, SqlDelete and their
 * parts, and reports the type of every parameter it meets. Each Translate overload creates a fresh
 * visitor, runs one conversion, reads the collected parameter types and disposes the visitor.
 * Relational nodes first turn their input into a select with ToSelect, then PrepareSelect either
 * merges the new clause into that select or wraps it as a subquery through ScopeInput, which fixes
 * an alias and an explicit, de-duplicated column list. Property references are resolved against
 * the shared scope, the table-to-scan map and the per-subquery rename maps, so inputs must be
 * visited and registered before the predicates and projections that name their variables.
 */
using System;
using System.Collections.Generic;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;

namespace Devart.Data.Expressions
{
  internal static partial class SqlCommandTranslator
  {
    /// <summary>
    /// The visitor is disposed when the method ends, but Dispose leaves parameterTypes intact, so
    /// the dictionary passed out through the out parameter stays filled and usable by the caller.
    /// </summary>
    internal static SqlSelect Translate (DbQueryCommandTree tree, out Dictionary<string, TypeUsage> parameterTypes)
    {
      using (SqlTreeVisitor visitor = new SqlTreeVisitor ())
      {
        SqlSelect result = visitor.ConvertQuery (tree);
        // Read only after conversion, because parameter types are recorded while
        // DbParameterReferenceExpression nodes are visited.
        parameterTypes = visitor.GetParameterTypes ();
        return result;
      }
    }

    /// <summary>
    /// Same visitor pattern as the query overload, ending in ConvertInsert.
    /// </summary>
    internal static SqlInsert Translate (DbInsertCommandTree tree, out Dictionary<string, TypeUsage> parameterTypes)
    {
      using (SqlTreeVisitor visitor = new SqlTreeVisitor ())
      {
        SqlInsert result = visitor.ConvertInsert (tree);
        parameterTypes = visitor.GetParameterTypes ();
        return result;
      }
    }

    /// <summary>
    /// Same visitor pattern, ending in ConvertUpdate.
    /// </summary>
    internal static SqlUpdate Translate (DbUpdateCommandTree tree, out Dictionary<string, TypeUsage> parameterTypes)
    {
      using (SqlTreeVisitor visitor = new SqlTreeVisitor ())
      {
        SqlUpdate result = visitor.ConvertUpdate (tree);
        parameterTypes = visitor.GetParameterTypes ();
        return result;
      }
    }

    /// <summary>
    /// Same visitor pattern, ending in ConvertDelete.
    /// </summary>
    internal static SqlDelete Translate (DbDeleteCommandTree tree, out Dictionary<string, TypeUsage> parameterTypes)
    {
      using (SqlTreeVisitor visitor = new SqlTreeVisitor ())
      {
        SqlDelete result = visitor.ConvertDelete (tree);
        parameterTypes = visitor.GetParameterTypes ();
        return result;
      }
    }

    private sealed partial class SqlTreeVisitor : DbExpressionVisitor<SqlExpression>, IDisposable
    {
      /// <summary>
      /// Name-to-input lookup used when resolving property chains; it is filled by VisitInput,
      /// ScopeInput, group-by bindings and the "target" registration of the modification commands.
      /// </summary>
      private InputScope scope;
      /// <summary>
      /// Maps each SqlTable built from a scan back to its DbScanExpression, so CollectColumns can
      /// list the entity type's members when the table is wrapped in a subquery.
      /// </summary>
      private Dictionary<SqlTable, DbScanExpression> tableScans;
      /// <summary>
      /// For each scoped select whose generated column list needed renaming, maps upper-cased owner
      /// alias plus original column name to the new alias, for example "BID" to "Id0".
      /// </summary>
      private Dictionary<SqlInput, Dictionary<string, string>> columnAliases;
      /// <summary>
      /// Scratch buffer for the names in a property chain: index 0 holds the name nearest the
      /// column and higher indices move out to the variable; a chain of more than ten names does
      /// not fit and throws IndexOutOfRangeException.
      /// </summary>
      private string[] path;
      /// <summary>
      /// Parameter name to EDM type; a name seen twice keeps the type from its last occurrence.
      /// </summary>
      private Dictionary<string, TypeUsage> parameterTypes;

      internal SqlTreeVisitor ()
      {
        this.scope = new InputScope ();
        this.tableScans = new Dictionary<SqlTable, DbScanExpression> ();
        this.columnAliases = new Dictionary<SqlInput, Dictionary<string, string>> ();
        this.path = new string[10];
        this.parameterTypes = new Dictionary<string, TypeUsage> ();
      }

      /// <summary>
      /// Returns the live dictionary, not a copy, so later visits would still change what the
      /// caller holds.
      /// </summary>
      internal Dictionary<string, TypeUsage> GetParameterTypes ()
      {
        return this.parameterTypes;
      }

      internal SqlSelect ConvertQuery (DbQueryCommandTree tree)
      {
        // Only a projection may be the root, which guarantees the result is a SqlSelect with an
        // explicit column list; any other root kind is rejected with its kind in the message.
        if (tree.Query.ExpressionKind != DbExpressionKind.Project)
          throw new NotSupportedException (
            string.Format ("Query type is not supported '{0}'.", (object) tree.Query.ExpressionKind));
        // The cast routes the call straight to the DbProjectExpression overload instead of going
        // through Accept.
        return (SqlSelect) this.Visit ((DbProjectExpression) tree.Query);
      }

      internal SqlInsert ConvertInsert (DbInsertCommandTree tree)
      {
        // The target table is converted by a separate, short-lived visitor, so its scan is
        // recorded in that visitor's tableScans and discarded with it.
        SqlInsert sqlInsert = new SqlInsert ();
        using (SqlTreeVisitor targetVisitor = new SqlTreeVisitor ())
        {
          sqlInsert.Table = (SqlTable) tree.Target.Expression.Accept (targetVisitor);
          // Registered under the fixed name "target" so set-clause properties whose instance is a
          // variable of that name resolve with a single path segment and get the table's alias and
          // name.
          this.scope.Register ("target", (SqlInput) sqlInsert.Table);
          // When the current provider settings ask to omit nulls, set clauses whose value is a
          // literal null expression are skipped entirely; column and value are always added as a
          // pair, so their positions stay aligned.
          bool omitNulls =
            Devart.Common.Entity.ProviderSettings.GetCurrent ().GetInsertNullBehaviour () == Devart.Common.Entity.InsertNullBehaviour.Omit;
          foreach (DbSetClause setClause in tree.SetClauses)
          {
            if (!omitNulls || setClause.Value.ExpressionKind != DbExpressionKind.Null)
            {
              sqlInsert.AddColumn ((SqlColumn) setClause.Property.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this));
              sqlInsert.AddValue (setClause.Value.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this));
            }
          }
          // A RETURNING projection becomes a nested select over the same target.
          if (tree.Returning != null)
            sqlInsert.Returning = this.CreateReturning (tree.Target, tree.Returning);
        }
        return sqlInsert;
      }

      internal SqlUpdate ConvertUpdate (DbUpdateCommandTree tree)
      {
        // Same steps as ConvertInsert, plus a WHERE predicate; the null-omission check reads the
        // same insert setting.
        SqlUpdate sqlUpdate = new SqlUpdate ();
        using (SqlTreeVisitor targetVisitor = new SqlTreeVisitor ())
        {
          sqlUpdate.Table = (SqlTable) tree.Target.Expression.Accept (targetVisitor);
          this.scope.Register ("target", (SqlInput) sqlUpdate.Table);
          bool omitNulls =
            Devart.Common.Entity.ProviderSettings.GetCurrent ().GetInsertNullBehaviour () == Devart.Common.Entity.InsertNullBehaviour.Omit;
          foreach (DbSetClause setClause in tree.SetClauses)
          {
            if (!omitNulls || setClause.Value.ExpressionKind != DbExpressionKind.Null)
            {
              sqlUpdate.AddColumn ((SqlColumn) setClause.Property.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this));
              sqlUpdate.AddValue (setClause.Value.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this));
            }
          }
          // Visited after "target" is registered so predicate columns resolve against the table.
          sqlUpdate.Where = tree.Predicate.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this);
          if (tree.Returning != null)
            sqlUpdate.Returning = this.CreateReturning (tree.Target, tree.Returning);
        }
        return sqlUpdate;
      }

      internal SqlDelete ConvertDelete (DbDeleteCommandTree tree)
      {
        // A delete needs only the target table and its predicate; there are no set clauses.
        SqlDelete sqlDelete = new SqlDelete ();
        using (SqlTreeVisitor targetVisitor = new SqlTreeVisitor ())
        {
          sqlDelete.Table = (SqlTable) tree.Target.Expression.Accept (targetVisitor);
          this.scope.Register ("target", (SqlInput) sqlDelete.Table);
          sqlDelete.Where = tree.Predicate.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this);
        }
        return sqlDelete;
      }

      /// <summary>
      /// Columns are built before From, resolving through the "target" entry already in scope; the
      /// target expression is then visited again by this visitor, producing a second SqlTable that
      /// is recorded in this visitor's tableScans. The returning expression must be a
      /// DbNewInstanceExpression or the cast throws.
      /// </summary>
      private SqlSelect CreateReturning (DbExpressionBinding target, DbExpression returning)
      {
        SqlSelect sqlSelect = new SqlSelect ();
        this.AddColumns (sqlSelect, (DbNewInstanceExpression) returning);
        sqlSelect.From = (SqlInput) target.Expression.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this);
        return sqlSelect;
      }

      public void Dispose ()
      {
        // Clears and drops the per-translation state so the visitor cannot be reused;
        // parameterTypes is left alone because the Translate methods hand it out.
        this.tableScans.Clear ();
        this.columnAliases.Clear ();
        this.scope = (InputScope) null;
        this.tableScans = (Dictionary<SqlTable, DbScanExpression>) null;
        this.columnAliases = (Dictionary<SqlInput, Dictionary<string, string>>) null;
        this.path = (string[]) null;
      }

      public override SqlExpression Visit (DbExpression expression)
      {
        // Generic entry point: double dispatch through Accept picks the overload matching the
        // node's concrete type.
        return expression.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this);
      }

      public override SqlExpression Visit (
        DbNewInstanceExpression expression)
      {
        // A row constructor met on its own becomes a select with columns but no From.
        SqlSelect sqlSelect = new SqlSelect ();
        this.AddColumns (sqlSelect, expression);
        return (SqlExpression) sqlSelect;
      }

      public override SqlExpression Visit (
        DbParameterReferenceExpression expression)
      {
        SqlParameter sqlParameter = new SqlParameter ();
        sqlParameter.Name = expression.ParameterName;
        // Indexer assignment rather than Add, so a parameter used more than once does not throw.
        this.parameterTypes[sqlParameter.Name] = expression.ResultType;
        return (SqlExpression) sqlParameter;
      }

      public override SqlExpression Visit (DbScanExpression expression)
      {
        MetadataProperty definingQueryProperty;
        string tableName = (string) null;
        // An entity set with a non-empty DefiningQuery string keeps a null table name and carries
        // that query as CustomQuery; otherwise the name comes from the "Table" metadata property
        // and falls back to the set's own name, so a set "Orders" without a Table entry yields
        // Name "Orders".
        expression.Target.MetadataProperties.TryGetValue ("DefiningQuery", false, out definingQueryProperty);
        string definingQuery = definingQueryProperty.Value as string;
        if (string.IsNullOrEmpty (definingQuery))
        {
          MetadataProperty tableProperty;
          if (expression.Target.MetadataProperties.TryGetValue ("Table", false, out tableProperty))
            tableName = tableProperty.Value as string;
          if (string.IsNullOrEmpty (tableName))
            tableName = expression.Target.Name;
        }
        SqlTable sqlTable = new SqlTable ();
        sqlTable.Name = tableName;
        sqlTable.CustomQuery = definingQuery;
        // Recorded so a later ScopeInput on a select over this table can enumerate the scanned
        // entity type's members.
        this.tableScans.Add (sqlTable, expression);
        return (SqlExpression) sqlTable;
      }

      public override SqlExpression Visit (DbNullExpression expression)
      {
        return (SqlExpression) new SqlNull ();
      }

      public override SqlExpression Visit (DbConstantExpression expression)
      {
        // The constant's type must be primitive; the cast rejects anything else, and GetDataType
        // throws for primitive kinds it does not map.
        PrimitiveTypeKind primitiveTypeKind =
          ((PrimitiveType) expression.ResultType.EdmType).PrimitiveTypeKind;
        return (SqlExpression) new SqlConstant ()
        {
          Value = expression.Value,
          ValueType = SqlTreeVisitor.GetDataType (primitiveTypeKind)
        };
      }

      public override SqlExpression Visit (
        DbPropertyExpression expression)
      {
        SqlColumn sqlColumn = new SqlColumn ();
        sqlColumn.Name = expression.Property.Name;
        // A property with no instance is emitted as a bare column name with no owner.
        if (expression.Instance == null)
          return (SqlExpression) sqlColumn;
        // Starts at -1 so the first pre-increment writes index 0.
        int pathIndex = -1;
        DbExpression instance = expression.Instance;
        // Walks from the column outward through nested properties. For x.A.Id the path becomes
        // ["A", "x"] and pathIndex ends at 1.
        while (instance.ExpressionKind == DbExpressionKind.Property)
        {
          DbPropertyExpression dbPropertyExpression = (DbPropertyExpression) instance;
          this.path[++pathIndex] = dbPropertyExpression.Property.Name;
          instance = dbPropertyExpression.Instance;
        }
        // The chain must end in a variable reference; any other root, such as a function result,
        // is rejected.
        if (instance.ExpressionKind == DbExpressionKind.VariableReference)
          this.path[++pathIndex] = ((DbVariableReferenceExpression) instance).VariableName;
        else
          throw new InvalidOperationException ();
        // pathIndex == 0 means the column hangs directly off a variable, for example x.Id.
        if (pathIndex == 0)
        {
          // An unscoped select is still being merged into and has no alias of its own, so the
          // column is attributed to that select's From input instead; only a scoped input supplies
          // the owner alias, and a table also supplies its name.
          SqlInput sqlInput = this.scope.Find (this.path[pathIndex]);
          if (sqlInput != null)
          {
            if (!sqlInput.Scoped && sqlInput.Type == SqlExpressionType.Select)
              sqlInput = ((SqlSelect) sqlInput).From;
            if (sqlInput.Scoped)
            {
              sqlColumn.OwnerAlias = sqlInput.Alias;
              if (sqlInput.Type == SqlExpressionType.Table)
                sqlColumn.TableName = ((SqlTable) sqlInput).Name;
            }
          }
        }
        else
        {
          // Searches from the outermost name (highest index) inward; for path ["A", "x"] the
          // variable "x" is checked before "A".
          SqlSelect sqlSelect = (SqlSelect) null;
          int index = -1;
          for (; pathIndex >= 0; --pathIndex)
          {
            SqlInput sqlInput = this.scope.Find (this.path[pathIndex]);
            if (sqlInput == null || !sqlInput.Scoped)
            {
              // Names that are unknown or not yet scoped are passed over, but the first unscoped
              // select met and its path position are remembered as a fallback.
              if (sqlSelect == null && sqlInput != null && sqlInput.Type == SqlExpressionType.Select)
              {
                sqlSelect = (SqlSelect) sqlInput;
                index = pathIndex;
              }
            }
            else
            {
              // The first scoped input found owns the column; a table ends the search at once
              // because its column names are never renamed.
              sqlColumn.OwnerAlias = sqlInput.Alias;
              if (sqlInput.Type == SqlExpressionType.Table)
              {
                sqlColumn.TableName = ((SqlTable) sqlInput).Name;
                break;
              }
              Dictionary<string, string> dictionary;
              // For a scoped select that has a rename map, the names inside it are tried as owner
              // prefixes: with "A" left at index 0 and column "Id", the key "AID" is looked up,
              // and a hit such as "Id0" replaces the column name.
              if (sqlInput.Type != SqlExpressionType.Select || pathIndex <= 0 ||
                  !this.columnAliases.TryGetValue (sqlInput, out dictionary))
                break;
              --pathIndex;
              for (; pathIndex >= 0; --pathIndex)
              {
                string upper = (this.path[pathIndex] + sqlColumn.Name).ToUpper ();
                string str;
                if (dictionary.TryGetValue (upper, out str))
                {
                  sqlColumn.Name = str;
                  break;
                }
              }
              break;
            }
          }
          // Fallback when nothing scoped owned the column: if the remembered unscoped select reads
          // from a scoped select, that inner select's alias becomes the owner and its rename map
          // is searched with the names inside the remembered position.
          if (string.IsNullOrEmpty (sqlColumn.TableName) && string.IsNullOrEmpty (sqlColumn.OwnerAlias) &&
              (sqlSelect != null && sqlSelect.From.Scoped) && sqlSelect.From.Type == SqlExpressionType.Select)
          {
            sqlColumn.OwnerAlias = sqlSelect.From.Alias;
            Dictionary<string, string> dictionary;
            if (this.columnAliases.TryGetValue (sqlSelect.From, out dictionary))
            {
              --index;
              for (; index >= 0; --index)
              {
                string upper = (this.path[index] + sqlColumn.Name).ToUpper ();
                string str;
                if (dictionary.TryGetValue (upper, out str))
                {
                  sqlColumn.Name = str;
                  break;
                }
              }
            }
          }
        }
        return (SqlExpression) sqlColumn;
      }

      public override SqlExpression Visit (
        DbComparisonExpression expression)
      {
        // Comparison, AND and OR all pass their two operands and their expression kind unchanged;
        // the kind alone decides the operator.
        return this.TranslateBinary (expression.Left, expression.Right, expression.ExpressionKind);
      }

      public override SqlExpression Visit (DbAndExpression expression)
      {
        return this.TranslateBinary (expression.Left, expression.Right, expression.ExpressionKind);
      }

      public override SqlExpression Visit (DbOrExpression expression)
      {
        return this.TranslateBinary (expression.Left, expression.Right, expression.ExpressionKind);
      }

      public override SqlExpression Visit (DbNotExpression expression)
      {
        return this.CreateUnary (expression.Argument, expression.ExpressionKind);
      }

      public override SqlExpression Visit (DbCaseExpression expression)
      {
        SqlCase sqlCase = new SqlCase ();
        // When and Then are filled in step, one pair per index, so the two lists stay parallel;
        // Else is set only when present.
        for (int index = 0; index < expression.When.Count; ++index)
        {
          sqlCase.When.Add (expression.When[index].Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this));
          sqlCase.Then.Add (expression.Then[index].Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this));
        }
        if (expression.Else != null)
          sqlCase.Else = expression.Else.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this);
        return (SqlExpression) sqlCase;
      }

      public override SqlExpression Visit (DbIsNullExpression expression)
      {
        // IS NULL is built directly instead of through CreateUnary; the operation is the same.
        return (SqlExpression) new SqlUnary ()
        {
          Operation = UnaryOperation.IsNull,
          Argument = expression.Argument.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this)
        };
      }

      public override SqlExpression Visit (
        DbIsEmptyExpression expression)
      {
        // IS EMPTY becomes NOT EXISTS over the argument turned into a select; no alias is given
        // because nothing outside refers to it.
        SqlExists sqlExists = new SqlExists ();
        sqlExists.Argument = this.ToSelect (expression.Argument, (string) null);
        return (SqlExpression) new SqlUnary ()
        {
          Argument = (SqlExpression) sqlExists,
          Operation = UnaryOperation.Not
        };
      }

      public override SqlExpression Visit (DbCastExpression expression)
      {
        // Casts emit no SQL cast: the argument is translated as it stands and takes the place of
        // the cast.
        return expression.Argument.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this);
      }

      private SqlExpression CreateUnary (DbExpression argument, DbExpressionKind kind)
      {
        return (SqlExpression) new SqlUnary ()
        {
          // GetUnaryOperation throws for every kind other than Not and IsNull.
          Operation = SqlTreeVisitor.GetUnaryOperation (kind),
          Argument = argument.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this)
        };
      }

      private static DbParameterReferenceExpression GetParameterReference (DbExpression expression)
      {
        // Peels any number of casts, so Cast(Cast(@p)) yields the reference to @p; any other kind
        // returns null.
        if (expression.ExpressionKind == DbExpressionKind.ParameterReference)
          return (DbParameterReferenceExpression) expression;
        if (expression.ExpressionKind == DbExpressionKind.Cast)
          return SqlTreeVisitor.GetParameterReference (((DbCastExpression) expression).Argument);
        return (DbParameterReferenceExpression) null;
      }

      private static UnaryOperation GetUnaryOperation (DbExpressionKind kind)
      {
        // Not and IsNull are the only accepted kinds; everything else reaches the throw.
        if (kind != DbExpressionKind.IsNull)
        {
          if (kind == DbExpressionKind.Not)
            return UnaryOperation.Not;
        }
        else
          return UnaryOperation.IsNull;
        throw new NotSupportedException (string.Format ("Unsupported unary expression '{0}'.", (object) kind));
      }

      private static BinaryOperation GetBinaryOperation (DbExpressionKind kind)
      {
        // Comparison, logical and arithmetic kinds map one to one; any other kind is rejected with
        // its name in the message.
        switch (kind)
        {
          case DbExpressionKind.LessThan:
            return BinaryOperation.Less;
          case DbExpressionKind.LessThanOrEquals:
            return BinaryOperation.LessOrEqual;
          case DbExpressionKind.NotEquals:
            return BinaryOperation.NotEqual;
          case DbExpressionKind.GreaterThan:
            return BinaryOperation.Greater;
          case DbExpressionKind.GreaterThanOrEquals:
            return BinaryOperation.GreaterOrEqual;
          case DbExpressionKind.Equals:
            return BinaryOperation.Equal;
          case DbExpressionKind.And:
            return BinaryOperation.And;
          case DbExpressionKind.Or:
            return BinaryOperation.Or;
          case DbExpressionKind.Plus:
            return BinaryOperation.Add;
          case DbExpressionKind.Minus:
            return BinaryOperation.Subtract;
          case DbExpressionKind.Multiply:
            return BinaryOperation.Multiply;
          case DbExpressionKind.Divide:
            return BinaryOperation.Divide;
          default:
            throw new NotSupportedException (
              string.Format ("Unsupported binary expression '{0}'.", (object) kind));
        }
      }

      private static SqlDataType GetDataType (PrimitiveTypeKind typeKind)
      {
        // Maps an EDM primitive kind to the SQL tree's data type; kinds not listed throw
        // NotSupportedException.
        switch (typeKind)
        {
          case PrimitiveTypeKind.Binary:
            return SqlDataType.Binary;
          case PrimitiveTypeKind.Boolean:
            return SqlDataType.Boolean;
          case PrimitiveTypeKind.Byte:
            return SqlDataType.Byte;
          case PrimitiveTypeKind.DateTime:
          case PrimitiveTypeKind.SByte:
          case PrimitiveTypeKind.DateTimeOffset:
            return SqlDataType.Date;
          case PrimitiveTypeKind.Decimal:
            return SqlDataType.Decimal;
          case PrimitiveTypeKind.Double:
            return SqlDataType.Double;
          case PrimitiveTypeKind.Guid:
            return SqlDataType.Guid;
          case PrimitiveTypeKind.Int16:
            return SqlDataType.Int16;
          case PrimitiveTypeKind.Int32:
            return SqlDataType.Int32;
          case PrimitiveTypeKind.Int64:
            return SqlDataType.Int64;
          case PrimitiveTypeKind.Single:
            return SqlDataType.Single;
          case PrimitiveTypeKind.String:
            return SqlDataType.String;
          case PrimitiveTypeKind.Time:
            return SqlDataType.Time;
          default:
            throw new NotSupportedException (
              string.Format ("Type '{0}' is not supported.", (object) typeKind));
        }
      }

      public override SqlExpression Visit (
        DbProjectExpression expression)
      {
        // The input becomes a select registered under its variable name; PrepareSelect folds the
        // projection into it unless it already has columns or is DISTINCT, so Project over Filter
        // over Scan ends as a single SELECT with WHERE.
        SqlSelect sqlSelect = this.ToSelect (expression.Input.Expression, expression.Input.VariableName);
        SqlSelect result = this.PrepareSelect (sqlSelect, expression.ExpressionKind);
        this.AddColumns (result, (DbNewInstanceExpression) expression.Projection);
        return (SqlExpression) result;
      }

      public override SqlExpression Visit (DbSortExpression expression)
      {
        SqlSelect sqlSelect1 = this.ToSelect (expression.Input.Expression, expression.Input.VariableName);
        SqlSelect sqlSelect2 = this.PrepareSelect (sqlSelect1, expression.ExpressionKind);
        // Replacing the list cannot drop earlier ordering: a merge is only allowed when there is
        // none, and a wrapping select starts empty.
        sqlSelect2.OrderBy = new List<OrderItem> (expression.SortOrder.Count);
        foreach (DbSortClause dbSortClause in expression.SortOrder)
          sqlSelect2.AddOrderBy (dbSortClause.Expression.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this),
            dbSortClause.Ascending);
        return (SqlExpression) sqlSelect2;
      }

      public override SqlExpression Visit (
        DbFilterExpression expression)
      {
        SqlSelect sqlSelect = this.ToSelect (expression.Input.Expression, expression.Input.VariableName);
        SqlSelect result = this.PrepareSelect (sqlSelect, expression.ExpressionKind);
        // Visited after PrepareSelect so the predicate's columns resolve against the input as
        // registered and, if it was wrapped, scoped.
        result.Where = expression.Predicate.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this);
        return (SqlExpression) result;
      }

      public override SqlExpression Visit (DbCrossJoinExpression expression)
      {
        // A cross join is built from the first two inputs only, with no condition.
        return this.CreateJoin (expression.Inputs[0], expression.Inputs[1], expression.ExpressionKind, (DbExpression) null);
      }

      public override SqlExpression Visit (DbJoinExpression expression)
      {
        return this.CreateJoin (expression.Left, expression.Right, expression.ExpressionKind, expression.JoinCondition);
      }

      public override SqlExpression Visit (
        DbDistinctExpression expression)
      {
        SqlSelect sqlSelect = this.ToSelect (expression.Argument, (string) null);
        SqlSelect result = this.PrepareSelect (sqlSelect, expression.ExpressionKind);
        // Once DISTINCT is set, a later projection cannot merge into this select and forces a
        // subquery.
        result.IsDistinct = true;
        return (SqlExpression) result;
      }

      public override SqlExpression Visit (
        DbUnionAllExpression expression)
      {
        return this.CreateUnion ((DbBinaryExpression) expression, SqlUnionType.Union);
      }

      public override SqlExpression Visit (
        DbExceptExpression expression)
      {
        return this.CreateUnion ((DbBinaryExpression) expression, SqlUnionType.Except);
      }

      public override SqlExpression Visit (
        DbIntersectExpression expression)
      {
        return this.CreateUnion ((DbBinaryExpression) expression, SqlUnionType.Intersect);
      }

      public override SqlExpression Visit (
        DbGroupByExpression expression)
      {
        // Required, because the result row supplies every output alias: the first Keys.Count
        // properties name the keys and the rest name the aggregates in order.
        RowType rowType = SqlTreeVisitor.GetRowType (expression.ResultType, true);
        DbGroupExpressionBinding input = expression.Input;
        SqlSelect sqlSelect = this.ToSelect (input.Expression, input.VariableName);
        // The group variable points at the same select as the input variable, so aggregate
        // arguments written against the group variable resolve too.
        this.scope.Register (input.GroupVariableName, (SqlInput) sqlSelect);
        SqlSelect result = this.PrepareSelect (sqlSelect, expression.ExpressionKind);
        for (int index = 0; index < expression.Keys.Count; ++index)
        {
          SqlExpression sqlExpression = expression.Keys[index].Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this);
          result.AddGroupBy (sqlExpression);
          SqlColumn sqlColumn1 = new SqlColumn ();
          sqlColumn1.Alias = rowType.Properties[index].Name;
          // A plain column key keeps its name, table and owner and only gains the alias; any other
          // key expression is wrapped in a new column. For key c.Cat and row property K1 the
          // output is Cat AS K1.
          if (sqlExpression.Type == SqlExpressionType.Column)
          {
            SqlColumn sqlColumn2 = (SqlColumn) sqlExpression;
            sqlColumn1.Name = sqlColumn2.Name;
            sqlColumn1.TableName = sqlColumn2.TableName;
            sqlColumn1.OwnerAlias = sqlColumn2.OwnerAlias;
          }
          else
            sqlColumn1.Expression = sqlExpression;
          result.AddColumn (sqlColumn1);
        }
        int aggregateIndex = 0;
        int propertyIndex = expression.Keys.Count;
        // Aggregates take the row properties after the keys: with one key and COUNT(c.Id) the
        // aggregate gets property index 1 as its alias. Only function aggregates are accepted.
        while (aggregateIndex < expression.Aggregates.Count)
        {
          DbFunctionAggregate functionAggregate = expression.Aggregates[aggregateIndex] as DbFunctionAggregate;
          if (functionAggregate == null)
            throw new NotSupportedException (
              string.Format ("Unsupported aggregate type '{0}'", (object) expression.Aggregates[aggregateIndex].GetType ()));
          SqlColumn sqlColumn = new SqlColumn ();
          sqlColumn.Expression = this.CreateAggregate (functionAggregate);
          sqlColumn.Alias = rowType.Properties[propertyIndex].Name;
          result.AddColumn (sqlColumn);
          ++aggregateIndex;
          ++propertyIndex;
        }
        return (SqlExpression) result;
      }

      public override SqlExpression Visit (
        DbElementExpression expression)
      {
        SqlSelect result = this.ToSelect (expression.Argument, (string) null);
        // Scoping gives the element select an alias and an explicit column list so it can stand as
        // a nested source.
        this.ScopeInput ((SqlInput) result);
        return (SqlExpression) result;
      }

      public override SqlExpression Visit (DbLimitExpression expression)
      {
        SqlSelect sqlSelect = this.ToSelect (expression.Argument, (string) null);
        SqlSelect result = this.PrepareSelect (sqlSelect, expression.ExpressionKind);
        // An existing SqlLimit is kept so an Offset set by an earlier Skip survives; Skip(10)
        // followed by Limit(5) yields one select with Offset 10 and Count 5.
        SqlLimit sqlLimit = result.Limit ?? new SqlLimit ();
        sqlLimit.Count = expression.Limit.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this);
        result.Limit = sqlLimit;
        return (SqlExpression) result;
      }

      public override SqlExpression Visit (DbSkipExpression expression)
      {
        SqlSelect sqlSelect = this.ToSelect (expression.Input.Expression, expression.Input.VariableName);
        SqlSelect result = this.PrepareSelect (sqlSelect, expression.ExpressionKind);
        // Skip always carries its own sort order, which replaces the list; CanMerge only merges a
        // Skip into a select that has no limit yet.
        result.OrderBy = new List<OrderItem> (expression.SortOrder.Count);
        foreach (DbSortClause dbSortClause in expression.SortOrder)
          result.AddOrderBy (dbSortClause.Expression.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this),
            dbSortClause.Ascending);
        SqlLimit sqlLimit = result.Limit ?? new SqlLimit ();
        sqlLimit.Offset = expression.Count.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this);
        result.Limit = sqlLimit;
        return (SqlExpression) result;
      }

      public override SqlExpression Visit (DbLikeExpression expression)
      {
        SqlLike sqlLike = new SqlLike ();
        sqlLike.Argument = this.Visit (expression.Argument);
        sqlLike.Pattern = this.Visit (expression.Pattern);
        // The escape is dropped when missing or when it is a literal null expression.
        if (expression.Escape != null && expression.Escape.ExpressionKind != DbExpressionKind.Null)
          sqlLike.Escape = this.Visit (expression.Escape);
        return (SqlExpression) sqlLike;
      }

      /// <summary>
      /// Accepts a row type or a collection of rows; with required set, anything else throws,
      /// otherwise null is returned.
      /// </summary>
      private static RowType GetRowType (TypeUsage typeUsage, bool required)
      {
        RowType rowType = typeUsage.EdmType as RowType;
        if (rowType == null)
        {
          CollectionType collectionType = typeUsage.EdmType as CollectionType;
          if (collectionType != null)
            rowType = collectionType.TypeUsage.EdmType as RowType;
          if (rowType == null & required)
            throw new NotSupportedException (string.Format ("Unexpected MetadataType '{0}'.", (object) typeUsage));
        }
        return rowType;
      }

      private SqlExpression CreateAggregate (DbFunctionAggregate aggregate)
      {
        // Exactly one argument is accepted; the function name is mapped case-insensitively and
        // DISTINCT is carried over.
        if (aggregate.Arguments.Count != 1)
          throw new InvalidOperationException ("Unsupported number of arguments.");
        return (SqlExpression) new SqlAggregateFunction ()
        {
          AggregationType = SqlTreeVisitor.GetAggregationType (aggregate.Function.Name),
          Argument = aggregate.Arguments[0].Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this),
          IsDistinct = aggregate.Distinct
        };
      }

      private SqlSelect ToSelect (DbExpression expression, string alias)
      {
        // The visited input is registered under the alias; a select comes back as is so the caller
        // may merge into it.
        SqlInput sqlInput = this.VisitInput (expression, alias);
        if (sqlInput.Type == SqlExpressionType.Select)
          return (SqlSelect) sqlInput;
        SqlSelect sqlSelect = new SqlSelect ();
        // A union is scoped before being used as a From, since its column collection insists on a
        // scoped union; a table or join is wrapped in a new select with no columns.
        if (sqlInput.Type == SqlExpressionType.Union)
          this.ScopeInput (sqlInput);
        sqlSelect.From = sqlInput;
        return sqlSelect;
      }

      private SqlInput VisitInput (DbExpression expression, string alias)
      {
        SqlInput input = (SqlInput) expression.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this);
        // The alias from the binding overwrites whatever alias the input had, so scope lookups by
        // variable name find it.
        input.Alias = alias;
        this.scope.Register (input);
        return input;
      }

      private void AddColumns (SqlSelect select, DbNewInstanceExpression instance)
      {
        // Aliases come from the row type by position; when the result is not a row type, columns
        // get no alias.
        RowType rowType = SqlTreeVisitor.GetRowType (instance.ResultType, false);
        for (int index = 0; index < instance.Arguments.Count; ++index)
        {
          DbExpression dbExpression1 = instance.Arguments[index];
          SqlColumn sqlColumn = (SqlColumn) null;
          SqlExpression sqlExpression = dbExpression1.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this);
          if (sqlExpression.Type == SqlExpressionType.Column)
          {
            // A column result is used as the select column itself and receives the alias; any
            // other expression is wrapped in a new column.
            sqlColumn = (SqlColumn) sqlExpression;
          }
          else
          {
            sqlColumn = new SqlColumn ();
            sqlColumn.Expression = sqlExpression;
          }
          if (rowType != null)
            sqlColumn.Alias = rowType.Properties[index].Name;
          select.AddColumn (sqlColumn);
        }
      }

      private SqlExpression CreateJoin (DbExpressionBinding left, DbExpressionBinding right, DbExpressionKind kind, DbExpression condition)
      {
        SqlJoin sqlJoin = new SqlJoin ();
        sqlJoin.JoinType = SqlTreeVisitor.GetJoinType (kind);
        // The left side is visited and, if it is a select or union, scoped before the right side,
        // so the right side can already resolve names on the left.
        sqlJoin.Left = this.VisitInput (left.Expression, left.VariableName);
        if (sqlJoin.Left.Type == SqlExpressionType.Select ||
            sqlJoin.Left.Type == SqlExpressionType.Union)
          this.ScopeInput (sqlJoin.Left);
        sqlJoin.Right = this.VisitInput (right.Expression, right.VariableName);
        // A nested join on the right is wrapped in a select that takes over its alias, then scoped
        // so it gets its own column list.
        if (sqlJoin.Right.Type == SqlExpressionType.Join)
        {
          SqlSelect sqlSelect = new SqlSelect ();
          sqlSelect.From = sqlJoin.Right;
          ((SqlInput) sqlSelect).Alias = sqlJoin.Right.Alias;
          sqlJoin.Right = (SqlInput) sqlSelect;
          this.ScopeInput ((SqlInput) sqlSelect);
        }
        else if (sqlJoin.Right.Type == SqlExpressionType.Select ||
                 sqlJoin.Right.Type == SqlExpressionType.Union)
          this.ScopeInput (sqlJoin.Right);
        // The condition is visited last, once both sides are registered in scope.
        if (condition != null)
          sqlJoin.Condition = condition.Accept<SqlExpression> ((DbExpressionVisitor<SqlExpression>) this);
        return (SqlExpression) sqlJoin;
      }

      private SqlExpression CreateUnion (DbBinaryExpression expression, SqlUnionType unionType)
      {
        // Both operands become selects without an alias; the union only gets an alias later,
        // through VisitInput.
        return (SqlExpression) new SqlUnion ()
        {
          UnionType = unionType,
          Left = this.ToSelect (expression.Left, (string) null),
          Right = this.ToSelect (expression.Right, (string) null)
        };
      }

      private void ScopeInput (SqlInput input)
      {
        // Marks the input scoped and re-registers it, removing the old entry first so it is not
        // registered twice.
        input.Scoped = true;
        this.scope.Unregister (input);
        this.scope.Register (input);
        if (input.Type != SqlExpressionType.Select)
          return;
        SqlSelect sqlSelect = (SqlSelect) input;
        // A select that already has columns keeps them; this also makes a second call for the same
        // select return before columnAliases.Add could throw.
        if (sqlSelect.HasColumns)
          return;
        Dictionary<string, SqlColumn> columns = new Dictionary<string, SqlColumn> ();
        // Columns come from the From input into one dictionary keyed by upper-cased alias, so
        // clashing names get suffixes; for a join of a and b that both have Id the output is Id
        // and Id0.
        if (this.CollectColumns (columns, sqlSelect.From))
        {
          Dictionary<string, string> dictionary = new Dictionary<string, string> ();
          foreach (SqlColumn sqlColumn in columns.Values)
          {
            // Only renamed columns enter the map, keyed by owner alias plus name, so b.Id becomes
            // the entry "BID" to "Id0".
            if (sqlColumn.Name != sqlColumn.Alias)
              dictionary.Add ((sqlColumn.OwnerAlias + sqlColumn.Name).ToUpper (), sqlColumn.Alias);
          }
          this.columnAliases.Add (sqlSelect, dictionary);
        }
        sqlSelect.AddRangeOfColumns ((ICollection<SqlColumn>) columns.Values);
      }

      private bool CollectColumns (Dictionary<string, SqlColumn> columns, SqlInput input)
      {
        // Returns true when any column had to be renamed; for a join the left side is collected
        // first, so right-side duplicates take the suffixes.
        bool renamed = false;
        switch (input.Type)
        {
          case SqlExpressionType.Table:
            renamed = this.CollectColumns (columns, (SqlTable) input);
            break;
          case SqlExpressionType.Select:
            renamed = this.CollectColumns (columns, (SqlSelect) input);
            break;
          case SqlExpressionType.Join:
            SqlJoin sqlJoin = (SqlJoin) input;
            renamed |= this.CollectColumns (columns, sqlJoin.Left);
            renamed |= this.CollectColumns (columns, sqlJoin.Right);
            break;
          case SqlExpressionType.Union:
            SqlUnion sqlUnion = (SqlUnion) input;
            renamed |= this.CollectColumns (columns, sqlUnion);
            break;
          default:
            throw new NotSupportedException (string.Format ("Unsupported input expression '{0}'.", (object) input.Type));
        }
        return renamed;
      }

      private bool CollectColumns (Dictionary<string, SqlColumn> columns, SqlTable table)
      {
        bool renamed = false;
        // Columns are the members of the scanned entity type, each owned by the table's alias.
        foreach (EdmMember edmMember in this.tableScans[table].Target.ElementType.Members)
        {
          SqlColumn sqlColumn = new SqlColumn ();
          sqlColumn.Name = edmMember.Name;
          sqlColumn.OwnerAlias = ((SqlInput) table).Alias;
          sqlColumn.TableName = table.Name;
          int suffix = 0;
          string alias = sqlColumn.Name;
          // The suffix is appended to the growing alias: "Id" taken gives "Id0", and if "ID0" is
          // also taken the next try is "Id01".
          while (columns.ContainsKey (alias.ToUpper ()))
          {
            alias += suffix++;
            renamed = true;
          }
          sqlColumn.Alias = alias;
          columns.Add (alias.ToUpper (), sqlColumn);
        }
        return renamed;
      }

      private bool CollectColumns (Dictionary<string, SqlColumn> columns, SqlUnion union)
      {
        // A union must already be scoped, which ToSelect and CreateJoin ensure before collection.
        if (!((SqlInput) union).Scoped)
          throw new InvalidOperationException ("UNION conversion failed.");
        bool renamed = false;
        // Column names come from the left operand's select list, using each alias or else the
        // name, owned by the union's alias; if the left side is not a select or has no columns,
        // nothing is collected.
        if (union.Left.Type == SqlExpressionType.Select)
        {
          SqlSelect sqlSelect = (SqlSelect) union.Left;
          if (sqlSelect.HasColumns)
          {
            foreach (SqlColumn column in sqlSelect.Columns)
            {
              SqlColumn sqlColumn = new SqlColumn ();
              sqlColumn.Name = column.Alias ?? column.Name;
              sqlColumn.OwnerAlias = ((SqlInput) union).Alias;
              int suffix = 0;
              string alias = sqlColumn.Name;
              while (columns.ContainsKey (alias.ToUpper ()))
              {
                alias += suffix++;
                renamed = true;
              }
              sqlColumn.Alias = alias;
              columns.Add (alias.ToUpper (), sqlColumn);
            }
          }
        }
        return renamed;
      }

      private bool CollectColumns (Dictionary<string, SqlColumn> columns, SqlSelect select)
      {
        // A nested select contributes its output names, alias first, owned by its own alias, and
        // must already be scoped.
        if (!((SqlInput) select).Scoped)
          throw new InvalidOperationException ("SELECT conversion failed.");
        bool renamed = false;
        if (select.HasColumns)
        {
          foreach (SqlColumn column in select.Columns)
          {
            SqlColumn sqlColumn = new SqlColumn ();
            sqlColumn.Name = column.Alias ?? column.Name;
            sqlColumn.OwnerAlias = ((SqlInput) select).Alias;
            int suffix = 0;
            string alias = sqlColumn.Name;
            while (columns.ContainsKey (alias.ToUpper ()))
            {
              alias += suffix++;
              renamed = true;
            }
            sqlColumn.Alias = alias;
            columns.Add (alias.ToUpper (), sqlColumn);
          }
        }
        return renamed;
      }

      private SqlSelect PrepareSelect (SqlSelect select, DbExpressionKind kind)
      {
        // Merging returns the same select; otherwise the select is scoped and becomes the From of
        // a new empty select, that is, a subquery.
        if (SqlTreeVisitor.CanMerge (select, kind))
          return select;
        this.ScopeInput ((SqlInput) select);
        return new SqlSelect () {From = (SqlInput) select};
      }

      private static bool CanMerge (SqlSelect select, DbExpressionKind kind)
      {
        switch (kind)
        {
          case DbExpressionKind.Filter:
            // A filter merges only while the select has no WHERE, no projection and no limit, so
            // the predicate is never applied after a projection.
            return select.Where == null && !select.HasColumns && select.Limit == null;
          case DbExpressionKind.Project:
            // A projection cannot be added to a select that already projects or is DISTINCT.
            return !select.HasColumns && !select.IsDistinct;
          case DbExpressionKind.Limit:
            // Limit merges only if its count is still free; Skip merges only when there is no limit.
            return select.Limit == null || select.Limit.Count == null;
          case DbExpressionKind.Skip:
            return select.Limit == null;
          case DbExpressionKind.Sort:
            // Ordering merges only before any projection, grouping or existing order.
            return !select.HasColumns && !select.HasGroupBy && !select.HasOrderBy;
          case DbExpressionKind.Distinct:
            // DISTINCT does not merge into an ordered select.
            return !select.HasOrderBy;
          case DbExpressionKind.GroupBy:
            // Grouping needs a select with no columns, grouping, order or limit yet.
            return !select.HasColumns && !select.HasGroupBy && !select.HasOrderBy && select.Limit == null;
          default:
            // Any other node kind reaching PrepareSelect is rejected.
            throw new NotSupportedException (string.Format ("Expression '{0}' is not supported on this stage.",
              (object) kind));
        }
      }

      private static SqlJoinType GetJoinType (DbExpressionKind kind)
      {
        // Only the four listed join kinds are supported.
        switch (kind)
        {
          case DbExpressionKind.LeftOuterJoin:
            return SqlJoinType.LeftOuter;
          case DbExpressionKind.InnerJoin:
            return SqlJoinType.Inner;
          case DbExpressionKind.CrossJoin:
            return SqlJoinType.Cross;
          case DbExpressionKind.FullOuterJoin:
            return SqlJoinType.FullOuter;
          default:
            throw new NotSupportedException (string.Format ("Unsupported join expression '{0}'.", (object) kind));
        }
      }

      private static SqlAggregationType GetAggregationType (string functionName)
      {
        // Case-insensitive; BIGCOUNT and COUNT both become a plain count.
        switch (functionName.ToUpper ())
        {
          case "AVG":
            return SqlAggregationType.Avg;
          case "BIGCOUNT":
          case "COUNT":
            return SqlAggregationType.Count;
          case "MIN":
            return SqlAggregationType.Min;
          case "MAX":
            return SqlAggregationType.Max;
          case "SUM":
            return SqlAggregationType.Sum;
          default:
            throw new NotSupportedException (
              string.Format ("Unsupported aggregate function '{0}'.", (object) functionName));
        }
      }

      public override SqlExpression Visit (DbVariableReferenceExpression expression)
      {
        // Variable references are only read by name inside property chains and are never visited
        // themselves.
        throw new NotSupportedException ();
      }

      public override SqlExpression Visit (DbTreatExpression expression)
      {
        // These node kinds have no translation; meeting any of them aborts the whole conversion
        // with NotSupportedException.
        throw new NotSupportedException ();
      }

      public override SqlExpression Visit (DbRelationshipNavigationExpression expression)
      {
        throw new NotSupportedException ();
      }

      public override SqlExpression Visit (DbRefExpression expression)
      {
        throw new NotSupportedException ();
      }

      public override SqlExpression Visit (DbQuantifierExpression expression)
      {
        throw new NotSupportedException ();
      }

      public override SqlExpression Visit (DbOfTypeExpression expression)
      {
        throw new NotSupportedException ();
      }

      public override SqlExpression Visit (DbIsOfExpression expression)
      {
        throw new NotSupportedException ();
      }

      public override SqlExpression Visit (DbRefKeyExpression expression)
      {
        throw new NotSupportedException ();
      }

      public override SqlExpression Visit (DbEntityRefExpression expression)
      {
        throw new NotSupportedException ();
      }

      public override SqlExpression Visit (DbFunctionExpression expression)
      {
        throw new NotSupportedException ();
      }

      public override SqlExpression Visit (DbDerefExpression expression)
      {
        throw new NotSupportedException ();
      }

      public override SqlExpression Visit (DbArithmeticExpression expression)
      {
        throw new NotSupportedException ();
      }

      public override SqlExpression Visit (DbApplyExpression expression)
      {
        throw new NotSupportedException ();
      }
    }
  }
}
