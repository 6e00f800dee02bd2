/*
 * Translates Entity Framework command trees for queries, inserts, updates and deletes into this
 * library's SQL expression tree, and reports the type of every parameter met along the way. Each
 * entry point creates a SqlTreeBuilder, runs the matching Build method, reads the parameter-type
 * map the builder filled, then disposes the builder. The builder is a visitor that walks
 * DbExpression nodes recursively. Each relational step (filter, sort, project, group, limit, skip,
 * distinct) either merges into the current SqlSelect or, through ScopeSelect, seals it as an
 * aliased subquery under a new outer select. All visits on one builder share an alias registry of
 * inputs, a map from scanned tables to their scan expressions (used to list columns), per-subquery
 * column-rename maps and a scratch buffer for property chains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;

namespace Devart.Data.Expressions
{
  internal static class CommandTreeTranslator
  {
        /// <summary>
        /// Returns the root SELECT. The out map is the builder's own dictionary; Dispose does not
        /// clear it, so it stays usable after the using block ends.
        /// </summary>
        internal static SqlSelect TranslateQuery(DbQueryCommandTree commandTree, out Dictionary<string, TypeUsage> parametersTypes)
    {
      using (SqlTreeBuilder visitor = new SqlTreeBuilder())
      {
        SqlSelect result = visitor.BuildQuery(commandTree);

        parametersTypes = visitor.GetParameterTypes();
        return result;
      }
    }

        /// <summary>
        /// Same pattern as TranslateQuery: the builder converts the tree, then hands over the
        /// parameter types it recorded.
        /// </summary>
        internal static SqlInsert TranslateInsert(DbInsertCommandTree commandTree, out Dictionary<string, TypeUsage> parametersTypes)
    {
      using (SqlTreeBuilder visitor = new SqlTreeBuilder())
      {
        SqlInsert result = visitor.BuildInsert(commandTree);

        parametersTypes = visitor.GetParameterTypes();
        return result;
      }
    }

    /// <summary>
    /// Same pattern as TranslateQuery, for UPDATE trees.
    /// </summary>
    internal static SqlUpdate TranslateUpdate(DbUpdateCommandTree commandTree, out Dictionary<string, TypeUsage> parametersTypes)
    {
      using (SqlTreeBuilder visitor = new SqlTreeBuilder())
      {
        SqlUpdate result = visitor.BuildUpdate(commandTree);

        parametersTypes = visitor.GetParameterTypes();
        return result;
      }
    }

    /// <summary>
    /// Same pattern as TranslateQuery, for DELETE trees; the parameter types come from the WHERE
    /// predicate.
    /// </summary>
    internal static SqlDelete TranslateDelete(DbDeleteCommandTree commandTree, out Dictionary<string, TypeUsage> parametersTypes)
    {
      using (SqlTreeBuilder visitor = new SqlTreeBuilder())
      {
        SqlDelete result = visitor.BuildDelete(commandTree);

        parametersTypes = visitor.GetParameterTypes();
        return result;
      }
    }

    /// <summary>
    /// Visitor that returns a SqlExpression for each supported DbExpression kind and throws
    /// NotSupportedException for the rest. Its fields hold state shared across one translation, so
    /// a builder instance serves one command tree.
    /// </summary>
    private sealed class SqlTreeBuilder : DbExpressionVisitor<SqlExpression>, IDisposable
    {
      /// <summary>
      /// Maps binding variable names to the SqlInput they denote. Visit(DbPropertyExpression) looks
      /// names up here to decide which alias and table a column belongs to.
      /// </summary>
      private AliasRegistry initBindings;
      /// <summary>
      /// Records the scan that produced each SqlTable so CollectColumns can list the entity set's
      /// members when a subquery needs an explicit column list.
      /// </summary>
      private Dictionary<SqlTable, DbScanExpression> targets;
      /// <summary>
      /// For a scoped subquery whose columns had to be renamed to avoid clashes, maps the
      /// upper-cased (inner owner alias + original column name) to the alias the column got, e.g.
      /// "T2ID" -&gt; "ID0".
      /// </summary>
      private Dictionary<SqlInput, Dictionary<string, string>> normalization;
      /// <summary>
      /// Scratch buffer for Visit(DbPropertyExpression). Index 0 holds the owner nearest the
      /// column, and the highest used index holds the variable name at the root of the chain.
      /// </summary>
      private string[] pathes;
      /// <summary>
      /// Parameter name to EDM type, filled as parameters are visited and possibly refined by
      /// VisitBinary.
      /// </summary>
      private Dictionary<string, TypeUsage> parametersTypes;

      internal SqlTreeBuilder()
      {
        initBindings = new AliasRegistry();
        targets = new Dictionary<SqlTable, DbScanExpression>();
        normalization = new Dictionary<SqlInput, Dictionary<string, string>>();
        pathes = new string[10];
        parametersTypes = new Dictionary<string, TypeUsage>();
      }

      /// <summary>
      /// Hands out the live dictionary rather than a copy, so later visits on this builder would
      /// still add to it.
      /// </summary>
      internal Dictionary<string, TypeUsage> GetParameterTypes()
      {
        return parametersTypes;
      }

      /// <summary>
      /// Only a projection is accepted as the root of a query. Any other root kind throws before
      /// anything is visited.
      /// </summary>
      internal SqlSelect BuildQuery(DbQueryCommandTree commandTree)
      {
        if (commandTree.Query.ExpressionKind != DbExpressionKind.Project)
          throw new NotSupportedException(string.Format("Query type is not supported '{0}'.", commandTree.Query.ExpressionKind));

        return (SqlSelect)Visit((DbProjectExpression)commandTree.Query);
      }

      /// <summary>
      /// The target scan is translated by a throw-away builder, so it is recorded in that builder's
      /// targets and not in this one's. The resulting table is registered under the name "target",
      /// so that the set-clause properties resolve against it.
      /// </summary>
      internal SqlInsert BuildInsert(DbInsertCommandTree commandTree)
      {
        SqlInsert insert = new SqlInsert();
        using (SqlTreeBuilder scopedVisitor = new SqlTreeBuilder())
        {
          insert.Table = (SqlTable)commandTree.Target.Expression.Accept(scopedVisitor);
          initBindings.Register("target", insert.Table);
          // When the settings service reports the Omit behaviour, assignments of a literal null
          // are skipped. Column and value are dropped together, so the two lists stay
          // index-aligned; e.g. (A = 1, B = null) yields only column A with value 1.
          bool omitNullInsert = Devart.Common.Entity.ServiceLocator.GetSettings().GetInsertNullBehaviour() == Devart.Common.Entity.InsertNullBehaviour.Omit;
          foreach (DbModificationClause modificationClause in commandTree.SetClauses)
          {
            DbSetClause setClause = (DbSetClause)modificationClause;
            if (!omitNullInsert || setClause.Value.ExpressionKind != DbExpressionKind.Null)
            {
              // AddColumn and AddValue are always called as a pair, so the i-th column receives
              // the i-th value.
              insert.AddColumn((SqlColumn)setClause.Property.Accept(this));
              insert.AddValue(setClause.Value.Accept(this));
            }
          }

          // The RETURNING part becomes its own SELECT over the target, built by
          // ConvertReturningClause.
          if (commandTree.Returning != null)
          {
            insert.Returning = ConvertReturningClause(commandTree.Target, commandTree.Returning);
          }
        }
        return insert;
      }

      /// <summary>
      /// Mirrors BuildInsert, and then adds a WHERE. The same insert-null setting decides whether
      /// null assignments are dropped from the SET list here too.
      /// </summary>
      internal SqlUpdate BuildUpdate(DbUpdateCommandTree commandTree)
      {
        SqlUpdate update = new SqlUpdate();
        using (SqlTreeBuilder scopedVisitor = new SqlTreeBuilder())
        {
          update.Table = (SqlTable)commandTree.Target.Expression.Accept(scopedVisitor);
          initBindings.Register("target", update.Table);
          bool omitNullInsert = Devart.Common.Entity.ServiceLocator.GetSettings().GetInsertNullBehaviour() == Devart.Common.Entity.InsertNullBehaviour.Omit;
          foreach (DbModificationClause modificationClause in commandTree.SetClauses)
          {
            DbSetClause setClause = (DbSetClause)modificationClause;
            if (!omitNullInsert || setClause.Value.ExpressionKind != DbExpressionKind.Null)
            {
              update.AddColumn((SqlColumn)setClause.Property.Accept(this));
              update.AddValue(setClause.Value.Accept(this));
            }
          }

          // The predicate is translated after "target" is registered, so that its property
          // references can find the target table.
          update.Where = commandTree.Predicate.Accept(this);

          if (commandTree.Returning != null)
          {
            update.Returning = ConvertReturningClause(commandTree.Target, commandTree.Returning);
          }
        }
        return update;
      }

      /// <summary>
      /// Only the table and the WHERE predicate are produced. A delete tree's RETURNING clause, if
      /// any, is not read.
      /// </summary>
      internal SqlDelete BuildDelete(DbDeleteCommandTree commandTree)
      {
        SqlDelete delete = new SqlDelete();
        using (SqlTreeBuilder scopedVisitor = new SqlTreeBuilder())
        {
          delete.Table = (SqlTable)commandTree.Target.Expression.Accept(scopedVisitor);
          initBindings.Register("target", delete.Table);

          delete.Where = commandTree.Predicate.Accept(this);
        }
        return delete;
      }

      /// <summary>
      /// The projection is converted first, while "target" is already registered by the caller. The
      /// target scan is then visited by this builder, which also records it in this builder's
      /// targets.
      /// </summary>
      private SqlSelect ConvertReturningClause(DbExpressionBinding source, DbExpression returning)
      {
        SqlSelect select = new SqlSelect();
        
        ConvertProjection(select, (DbNewInstanceExpression)returning);
        
        select.From = (SqlInput)source.Expression.Accept(this);

        return select;
      }

      #region IDisposable Members

      /// <summary>
      /// Drops the shared lookup state. parametersTypes is deliberately left intact so that the map
      /// returned by GetParameterTypes survives disposal.
      /// </summary>
      public void Dispose()
      {
        targets.Clear();
        targets = null;

        normalization.Clear();
        normalization = null;

        pathes = null;

        initBindings = null;
      }

      #endregion

      /// <summary>
      /// Double dispatch: Accept routes to the typed Visit overload for the node's concrete kind.
      /// </summary>
      public override SqlExpression Visit(DbExpression expression)
      {
        return expression.Accept(this);
      }

      /// <summary>
      /// A bare row constructor becomes a SELECT that has columns but no FROM input.
      /// </summary>
      public override SqlExpression Visit(DbNewInstanceExpression expression)
      {
        SqlSelect result = new SqlSelect();

        ConvertProjection(result, expression);

        return result;
      }

      /// <summary>
      /// The indexer overwrites any earlier entry, so a parameter referenced several times keeps
      /// its last recorded type, or the column type later set by VisitBinary.
      /// </summary>
      public override SqlExpression Visit(DbParameterReferenceExpression expression)
      {
        SqlParameter result = new SqlParameter();
        result.Name = expression.ParameterName;
        parametersTypes[result.Name] = expression.ResultType;
        return result;
      }

      /// <summary>
      /// A non-empty DefiningQuery takes precedence. The table name then stays null, and the query
      /// text travels in CustomQuery. Otherwise the "Table" metadata is used, and if it is empty,
      /// the entity set name.
      /// </summary>
      public override SqlExpression Visit(DbScanExpression expression)
      {
        MetadataProperty prop;

        string tableName = null;
        string definingQuery = null;

        expression.Target.MetadataProperties.TryGetValue("DefiningQuery", false, out prop);
        definingQuery = prop.Value as string;
        if (String.IsNullOrEmpty(definingQuery))
        {
          if (expression.Target.MetadataProperties.TryGetValue("Table", false, out prop))
          {
            tableName = prop.Value as string;
          }
          if (String.IsNullOrEmpty(tableName))
          {
            tableName = expression.Target.Name;
          }
        }

        SqlTable result = new SqlTable();
        result.Name = tableName;
        result.CustomQuery = definingQuery;
        // Each scan creates a new SqlTable, and it is recorded here for later column listing by
        // CollectColumns(SqlTable).
        targets.Add(result, expression);

        return result;
      }

      public override SqlExpression Visit(DbNullExpression expression)
      {
        return new SqlNull(); 
      }

      public override SqlExpression Visit(DbConstantExpression expression)
      {
        // The cast assumes a primitive EDM type; a non-primitive constant fails the cast with
        // InvalidCastException.
        PrimitiveTypeKind typeKind = ((PrimitiveType)expression.ResultType.EdmType).PrimitiveTypeKind;
        return new SqlConstant()
        {
          Value = expression.Value,
          ValueType = ToSqlParameterType(typeKind)
        };
      }

      /// <summary>
      /// Resolves which input owns the column by walking the property chain back to its variable.
      /// It then sets OwnerAlias and TableName, and may rename the column through a subquery's
      /// normalization map.
      /// </summary>
      public override SqlExpression Visit(DbPropertyExpression expression)
      {
        SqlColumn column = new SqlColumn();
        column.Name = expression.Property.Name;

        // With no instance expression there is no owner to resolve, so only the bare property name
        // is returned.
        if (expression.Instance == null)
          return column;

        // Worked example: for v.B.C, the loop stores pathes[0] = "B", and the variable step below
        // stores pathes[1] = "v", leaving chainPos = 1.
        int chainPos = -1;
        DbExpression currentExpression = expression.Instance;
        while (currentExpression.ExpressionKind == DbExpressionKind.Property)
        {
          DbPropertyExpression propertyExpression = (DbPropertyExpression)currentExpression;
          pathes[++chainPos] = propertyExpression.Property.Name;
          currentExpression = propertyExpression.Instance;
        }

        // Every chain must end at a variable reference; any other root, such as a parameter or
        // constant, throws InvalidOperationException.
        if (currentExpression.ExpressionKind == DbExpressionKind.VariableReference)
          pathes[++chainPos] = ((DbVariableReferenceExpression)currentExpression).VariableName;
        else
          throw new InvalidOperationException();
        
        // Single-step case v.C: the variable's input is looked up. An unscoped SELECT is
        // transparent, so its FROM input is used instead. Only a scoped input supplies an alias; a
        // table also supplies its name.
        if (chainPos == 0)
        {
          SqlInput propertyOwner = initBindings.Find(pathes[chainPos]);
          if (propertyOwner != null)
          {
            // skip not input select
            if (!propertyOwner.Scoped && propertyOwner.Type == SqlExpressionType.Select)
                propertyOwner = ((SqlSelect)propertyOwner).From;
            if (propertyOwner.Scoped)
            {
              column.OwnerAlias = propertyOwner.Alias;
              if (propertyOwner.Type == SqlExpressionType.Table)
              {
                column.TableName = ((SqlTable)propertyOwner).Name;
              }
            }
          }
        }
        else
        {
          // Multi-step case: owners are tried from the root variable inward. The first scoped
          // table sets alias and table name. The first scoped SELECT sets the alias and may rename
          // the column through its normalization map.
          SqlSelect propertyCollector = null;
          int searchInCollectorPos = -1;
          for (; chainPos >= 0; chainPos--)
          {
            SqlInput propertyOwner = initBindings.Find(pathes[chainPos]);            
            if (propertyOwner != null && propertyOwner.Scoped)
            {
              column.OwnerAlias = propertyOwner.Alias;
              if (propertyOwner.Type == SqlExpressionType.Table)
              {
                column.TableName = ((SqlTable)propertyOwner).Name;
                break;
              }
              else
              {
                Dictionary<string, string> norms;
                // Rename lookup: the names below the subquery are tried as keys. E.g. pathes =
                // ["T2", "X"], X a scoped select with map {"T2ID": "ID0"}: "T2" + "ID" gives
                // "T2ID", so the column becomes ID0.
                if (propertyOwner.Type == SqlExpressionType.Select && chainPos > 0 && normalization.TryGetValue(propertyOwner, out norms))
                {
                  chainPos--;
                  for (; chainPos >= 0; chainPos--)
                  {
                    string propName = (pathes[chainPos] + column.Name).ToUpper();
                    string norm;
                    if (norms.TryGetValue(propName, out norm))
                    {
                      column.Name = norm;
                      break;
                    }
                  }
                }
                // Any scoped non-table owner ends the walk, whether or not a rename was found.
                break;
              }
            }
            else
            {
              // reamap columns from new selects
              if (propertyCollector == null && propertyOwner != null && propertyOwner.Type == SqlExpressionType.Select)
              {
                propertyCollector = (SqlSelect)propertyOwner;
                searchInCollectorPos = chainPos;
              }
            }
          }

          // Fallback when no owner set an alias or table: if the remembered SELECT reads from a
          // scoped subquery, that subquery supplies the alias. The rename is searched among the
          // names below the remembered position.
          if (String.IsNullOrEmpty(column.TableName) && String.IsNullOrEmpty(column.OwnerAlias))
          {
            if (propertyCollector != null
              && propertyCollector.From.Scoped && propertyCollector.From.Type == SqlExpressionType.Select)
            {
              column.OwnerAlias = propertyCollector.From.Alias;
              Dictionary<string, string> pcNormMap;
              if (normalization.TryGetValue(propertyCollector.From, out pcNormMap))
              {
                searchInCollectorPos--;
                for (; searchInCollectorPos >= 0; searchInCollectorPos--)
                {
                  string columnSerch = (pathes[searchInCollectorPos] + column.Name).ToUpper();
                  string resultColumnName;
                  if (pcNormMap.TryGetValue(columnSerch, out resultColumnName))
                  {
                    column.Name = resultColumnName;
                    break;
                  }
                }
              }
            }
          }
        }

        return column;
      }

      /// <summary>
      /// Comparison, AND and OR share VisitBinary; the expression kind selects the SQL operator.
      /// </summary>
      public override SqlExpression Visit(DbComparisonExpression expression)
      {
        return VisitBinary(expression.Left, expression.Right, expression.ExpressionKind);
      }

      public override SqlExpression Visit(DbAndExpression expression)
      {
        return VisitBinary(expression.Left, expression.Right, expression.ExpressionKind);
      }
      
      public override SqlExpression Visit(DbOrExpression expression)
      {
        return VisitBinary(expression.Left, expression.Right, expression.ExpressionKind);
      }

      /// <summary>
      /// NOT is mapped through ConvertUnaryOperator.
      /// </summary>
      public override SqlExpression Visit(DbNotExpression expression)
      {
        return VisitUnary(expression.Argument, expression.ExpressionKind);
      }

      /// <summary>
      /// When and Then are paired by index; ELSE is set only if the tree has one.
      /// </summary>
      public override SqlExpression Visit(DbCaseExpression expression)
      {
        SqlCase sqlCase = new SqlCase();
        for (int i = 0; i < expression.When.Count; i++ )
        {
          sqlCase.When.Add(expression.When[i].Accept(this));
          sqlCase.Then.Add(expression.Then[i].Accept(this));
        }
        if (expression.Else != null)
        {
          sqlCase.Else = expression.Else.Accept(this);
        }
        return sqlCase;
      }

      public override SqlExpression Visit(DbIsNullExpression expression)
      {
        return new SqlUnary() {
          Operation = UnaryOperation.IsNull,
          Argument = expression.Argument.Accept(this)
        };
      }

      /// <summary>
      /// IS EMPTY is expressed as NOT EXISTS over a SELECT built from the argument.
      /// </summary>
      public override SqlExpression Visit(DbIsEmptyExpression expression)
      {
        SqlExists exists = new SqlExists();
        exists.Argument = CreateSelect(expression.Argument, null);

        SqlUnary result = new SqlUnary();
        result.Argument = exists;
        result.Operation = UnaryOperation.Not;

        return result;
      }

      /// <summary>
      /// Casts are dropped: the argument is translated unchanged, and no conversion appears in the
      /// SQL tree.
      /// </summary>
      public override SqlExpression Visit(DbCastExpression expression)
      {
        return expression.Argument.Accept(this);
      }

      /// <summary>
      /// The operator is converted before the argument is visited, so an unsupported kind throws
      /// before any parameter is recorded.
      /// </summary>
      private SqlExpression VisitUnary(DbExpression expression, DbExpressionKind kind)
      {
        SqlUnary unary = new SqlUnary();
        unary.Operation = ConvertUnaryOperator(kind);
        unary.Argument = expression.Accept(this);

        return unary;
      }

      /// <summary>
      /// Both operands are visited first, so that any parameter has its type recorded. Then, if one
      /// side is a property and the other a parameter (possibly inside casts), and both are
      /// DateTime, the parameter takes the property's TypeUsage. The right side is checked as the
      /// property first.
      /// </summary>
      private SqlExpression VisitBinary(DbExpression left, DbExpression right, DbExpressionKind kind)
      {
        SqlBinary sqlBinary = new SqlBinary();
        sqlBinary.Operation = ConvertBinaryOperator(kind);
        sqlBinary.Left = left.Accept(this);
        sqlBinary.Right = right.Accept(this);

        DbParameterReferenceExpression leftReference = null;
        DbPropertyExpression rightProperty = null;
        
        if (right.ExpressionKind == DbExpressionKind.Property)
        {
          leftReference = TryParameterReference(left);
          rightProperty = (DbPropertyExpression)right;
        }
        else
          if (left.ExpressionKind == DbExpressionKind.Property)
          {
            leftReference = TryParameterReference(right);
            rightProperty = (DbPropertyExpression)left;
          }
        if (leftReference != null && rightProperty != null)
        {
          // Example: @p0 (DateTime) = OrderDate (DateTime) sets parametersTypes["p0"] to
          // OrderDate's TypeUsage, carrying that column's facets instead of the parameter's own.
          PrimitiveType leftResultType = leftReference.ResultType.EdmType as PrimitiveType;
          if (leftResultType != null && leftResultType.PrimitiveTypeKind == PrimitiveTypeKind.DateTime &&
            rightProperty.Property != null && rightProperty.Property.TypeUsage != null)
          {
            leftResultType = rightProperty.Property.TypeUsage.EdmType as PrimitiveType;
            if (leftResultType != null && leftResultType.PrimitiveTypeKind == PrimitiveTypeKind.DateTime)
              parametersTypes[leftReference.ParameterName] = rightProperty.Property.TypeUsage;
          }
        }

        return sqlBinary;
      }

      private static DbParameterReferenceExpression TryParameterReference(DbExpression expression)
      {
        if (expression.ExpressionKind == DbExpressionKind.ParameterReference)
          return (DbParameterReferenceExpression)expression;
        if (expression.ExpressionKind == DbExpressionKind.Cast)
          return TryParameterReference(((DbCastExpression)expression).Argument);
        return null;
      }
         
      /// <summary>
      /// Only NOT and IS NULL are mapped; other kinds throw NotSupportedException.
      /// </summary>
      private static UnaryOperation ConvertUnaryOperator(DbExpressionKind kind)
      {
        switch (kind)
        {
          case DbExpressionKind.Not:
            return UnaryOperation.Not;
          case DbExpressionKind.IsNull:
            return UnaryOperation.IsNull;
          default:
            throw new NotSupportedException(string.Format("Unsupported unary expression '{0}'.", kind));
        }
      }

      /// <summary>
      /// Comparison, logical and arithmetic kinds map one to one; every other kind throws
      /// NotSupportedException.
      /// </summary>
      private static BinaryOperation ConvertBinaryOperator(DbExpressionKind kind)
      {
        switch (kind)
        {
          case DbExpressionKind.Equals:
            return BinaryOperation.Equals;
          case DbExpressionKind.NotEquals:
            return BinaryOperation.NotEquals;
          case DbExpressionKind.And:
            return BinaryOperation.And;
          case DbExpressionKind.GreaterThan:
            return BinaryOperation.GreaterThan;
          case DbExpressionKind.GreaterThanOrEquals:
            return BinaryOperation.GreaterThanOrEquals;
          case DbExpressionKind.LessThan:
            return BinaryOperation.LessThan;
          case DbExpressionKind.LessThanOrEquals:
            return BinaryOperation.LessThanOrEquals;
          case DbExpressionKind.Or:
            return BinaryOperation.Or;
          case DbExpressionKind.Plus:
            return BinaryOperation.Plus;
          case DbExpressionKind.Minus:
            return BinaryOperation.Minus;
          case DbExpressionKind.Multiply:
            return BinaryOperation.Multiply;
          case DbExpressionKind.Divide:
            return BinaryOperation.Divide;
          default:
            throw new NotSupportedException(string.Format("Unsupported binary expression '{0}'.", kind));
        }
      }

      /// <summary>
      /// Maps an EDM primitive kind to the SQL tree's data type. Several kinds share one target
      /// type, and kinds not listed throw NotSupportedException.
      /// </summary>
      private static SqlDataType ToSqlParameterType(PrimitiveTypeKind type)
      {
        switch (type)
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
            return SqlDataType.DateTime;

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
            throw new NotSupportedException(string.Format("Type '{0}' is not supported.", type));
        }
      }

      /// <summary>
      /// E.g. a projection over a filter: the filter's SELECT has a WHERE but no columns and no
      /// DISTINCT, so it collapses, and the columns are added to the same SELECT.
      /// </summary>
      public override SqlExpression Visit(DbProjectExpression expression)
      {
        SqlSelect result = CreateSelect(expression.Input.Expression, expression.Input.VariableName);

        result = ScopeSelect(result, expression.ExpressionKind);

        ConvertProjection(result, (DbNewInstanceExpression)expression.Projection);
        
        return result;
      }

      /// <summary>
      /// An ORDER BY can merge only into a SELECT without columns, GROUP BY or ORDER BY; otherwise
      /// the input is wrapped. A fresh OrderBy list replaces whatever the SELECT held.
      /// </summary>
      public override SqlExpression Visit(DbSortExpression expression)
      {
        SqlSelect result = CreateSelect(expression.Input.Expression, expression.Input.VariableName);

        result = ScopeSelect(result, expression.ExpressionKind);

        result.OrderBy = new List<OrderItem>(expression.SortOrder.Count);
        foreach (DbSortClause column in expression.SortOrder)
        {
          result.AddOrderBy(column.Expression.Accept(this), column.Ascending);
        }

        return result;
      }

      /// <summary>
      /// The input is bound under the filter's variable name, so that the predicate's properties
      /// resolve to it.
      /// </summary>
      public override SqlExpression Visit(DbFilterExpression expression)
      {
        SqlSelect result = CreateSelect(expression.Input.Expression, expression.Input.VariableName);
        result = ScopeSelect(result, expression.ExpressionKind);

        result.Where = expression.Predicate.Accept(this);

        return result;
      }

      /// <summary>
      /// A cross join is translated as a join of Inputs[0] and Inputs[1] with no condition.
      /// </summary>
      public override SqlExpression Visit(DbCrossJoinExpression expression)
      {
        return VisitJoin(expression.Inputs[0], expression.Inputs[1], expression.ExpressionKind, null);
      }

      public override SqlExpression Visit(DbJoinExpression expression)
      {
        return VisitJoin(expression.Left, expression.Right, expression.ExpressionKind, expression.JoinCondition);
      }

      /// <summary>
      /// The argument has no binding variable, so the input gets a null alias. DISTINCT merges
      /// unless the SELECT already orders its rows.
      /// </summary>
      public override SqlExpression Visit(DbDistinctExpression expression)
      {
        SqlSelect result = CreateSelect(expression.Argument, null);

        result = ScopeSelect(result, expression.ExpressionKind);

        result.IsDistinct = true;

        return result;
      }

      public override SqlExpression Visit(DbUnionAllExpression expression)
      {
        return VisitUnion(expression, SqlUnionType.Union);
      }

      public override SqlExpression Visit(DbExceptExpression expression)
      {
        return VisitUnion(expression, SqlUnionType.Except);
      }

      public override SqlExpression Visit(DbIntersectExpression expression)
      {
        return VisitUnion(expression, SqlUnionType.Intersect);
      }

      /// <summary>
      /// Builds one SELECT that holds GROUP BY, the key columns and the aggregate columns. Output
      /// names come from the result row type: keys first, then aggregates.
      /// </summary>
      public override SqlExpression Visit(DbGroupByExpression expression)
      {
        // result type
        RowType resultRowType = ExtractRowType(expression.ResultType, true);

        // instantiate and fill select fro binding
        DbGroupExpressionBinding input = expression.Input;
        SqlSelect result = CreateSelect(input.Expression, input.VariableName);
        // The group variable is bound to the same SELECT as the input variable, and this happens
        // before scoping, so aggregate arguments that refer to the group resolve to the input.
        initBindings.Register(input.GroupVariableName, result);
        
        result = ScopeSelect(result, expression.ExpressionKind);

        // create or extract keys
        for (int i = 0; i < expression.Keys.Count; i++)
        {
          // Each key goes into GROUP BY and also into the select list under the row type's i-th
          // name. A plain column is copied field by field; any other key is carried as an
          // expression.
          SqlExpression groupKey = expression.Keys[i].Accept(this);
          result.AddGroupBy(groupKey);

          SqlColumn resultColumn = new SqlColumn();
          resultColumn.Alias = (resultRowType.Properties[i]).Name;
          if (groupKey.Type == SqlExpressionType.Column)
          {
            SqlColumn column = (SqlColumn)groupKey;
            resultColumn.Name = column.Name;
            resultColumn.TableName = column.TableName;
            resultColumn.OwnerAlias = column.OwnerAlias;
          }
          else
          {
            resultColumn.Expression = groupKey;
          }

          result.AddColumn(resultColumn);
        }
        
        // create aggregates
        for (int i = 0, j = expression.Keys.Count; i < expression.Aggregates.Count; i++, j++)
        {
          // Only function aggregates are supported; any other aggregate type throws
          // NotSupportedException.
          DbFunctionAggregate aggregate = expression.Aggregates[i] as DbFunctionAggregate;
          if (aggregate == null)
            throw new NotSupportedException(string.Format("Unsupported aggregate type '{0}'",
              (expression.Aggregates[i]).GetType()));

          SqlColumn resultColumn = new SqlColumn();
          resultColumn.Expression = ConvertAggregate(aggregate);
          resultColumn.Alias = (resultRowType.Properties[j]).Name;
          result.AddColumn(resultColumn);
        }

        return result;
      }

      /// <summary>
      /// The SELECT is scoped at once, without the merge check, which gives it an explicit column
      /// list and registers it as a subquery.
      /// </summary>
      public override SqlExpression Visit(DbElementExpression expression)
      {
        SqlSelect result = CreateSelect(expression.Argument, null);
        MakeSelectScoped(result);
        return result;
      }

      public override SqlExpression Visit(DbLimitExpression expression)
      {
        SqlSelect result = CreateSelect(expression.Argument, null);

        result = ScopeSelect(result, expression.ExpressionKind);

        // Reusing an existing limit keeps an offset set by a preceding Skip. E.g. Skip then Limit:
        // the skip's SELECT has Limit.Count null, so it collapses, and one SELECT ends with both
        // Offset and Count.
        SqlLimit limit = result.Limit ?? new SqlLimit();
        limit.Count = expression.Limit.Accept(this);
        result.Limit = limit;

        return result;
      }

      /// <summary>
      /// Skip carries its own sort order, which is attached before the offset. It merges only into
      /// a SELECT that has no limit yet.
      /// </summary>
      public override SqlExpression Visit(DbSkipExpression expression)
      {
        SqlSelect result = CreateSelect(expression.Input.Expression, expression.Input.VariableName);

        result = ScopeSelect(result, expression.ExpressionKind);

        result.OrderBy = new List<OrderItem>(expression.SortOrder.Count);
        foreach (DbSortClause column in expression.SortOrder)
        {
          result.AddOrderBy(column.Expression.Accept(this), column.Ascending);
        }

        SqlLimit limit = result.Limit ?? new SqlLimit();
        limit.Offset = expression.Count.Accept(this);
        result.Limit = limit;

        return result;
      }

      /// <summary>
      /// ESCAPE is emitted only when present and not a literal null.
      /// </summary>
      public override SqlExpression Visit(DbLikeExpression expression)
      {
        SqlLike like = new SqlLike();
        like.Argument = Visit(expression.Argument);
        like.Pattern = Visit(expression.Pattern);

        if (expression.Escape != null &&
            expression.Escape.ExpressionKind != DbExpressionKind.Null)
          like.Escape = Visit(expression.Escape);

        return like;
      }

      /// <summary>
      /// Accepts a row type directly or as a collection's element type. Otherwise it returns null,
      /// or throws when shouldFailIfNull is set.
      /// </summary>
      private static RowType ExtractRowType(TypeUsage type, bool shouldFailIfNull)
      {
        RowType result = type.EdmType as RowType;
        if (result == null)
        {
          CollectionType collectionType = type.EdmType as CollectionType;
          if (collectionType != null)
            result = collectionType.TypeUsage.EdmType as RowType;

          if (result == null && shouldFailIfNull)
            throw new NotSupportedException(string.Format("Unexpected MetadataType '{0}'.", type));
        }
        return result;
      }

      /// <summary>
      /// Only single-argument aggregates are accepted; the DISTINCT flag is carried over.
      /// </summary>
      private SqlExpression ConvertAggregate(DbFunctionAggregate aggregate)
      {
        if (aggregate.Arguments.Count != 1)
          throw new InvalidOperationException("Unsupported number of arguments.");

        SqlAggregateFunction function = new SqlAggregateFunction();
        function.AggregationType = ConvertAggregationType(aggregate.Function.Name);
        function.Argument = aggregate.Arguments[0].Accept(this);
        function.IsDistinct = aggregate.Distinct;
        return function;
      }

      /// <summary>
      /// Matching is case-insensitive through ToUpper, and BIGCOUNT and COUNT both become Count.
      /// </summary>
      private static SqlAggregationType ConvertAggregationType(string name)
      {
        switch (name.ToUpper())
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
            throw new NotSupportedException(string.Format("Unsupported aggregate function '{0}'.", name));
        }
      }

      /// <summary>
      /// A SELECT input is returned itself, so the caller can merge into it. A union is scoped
      /// first, and any other input (table or join) is placed as FROM of a new SELECT.
      /// </summary>
      private SqlSelect CreateSelect(DbExpression inputCommand, string name)
      {
        SqlInput input = CreateScopedInput(inputCommand, name);

        if (input.Type == SqlExpressionType.Select)
          return (SqlSelect)input;

        SqlSelect result = new SqlSelect();
        if (input.Type == SqlExpressionType.Union)
          MakeSelectScoped(input);
        result.From = input;

        return result;
      }

      /// <summary>
      /// The alias is set from the binding variable before registering, so the registry entry
      /// carries it. A SELECT returned here is re-aliased even if it already had a name.
      /// </summary>
      private SqlInput CreateScopedInput(DbExpression inputCommand, string name)
      {
        SqlInput result = (SqlInput)inputCommand.Accept(this);
        result.Alias = name;
        initBindings.Register(result);
        return result;
      }

      /// <summary>
      /// Column results are reused as they are, and other expressions are wrapped in a column. When
      /// the result type is not a row type, the columns keep no alias.
      /// </summary>
      private void ConvertProjection(SqlSelect result, DbNewInstanceExpression projection)
      {
        RowType resultRowType = ExtractRowType(projection.ResultType, false);
        for (int i = 0; i < projection.Arguments.Count; i++)
        {
          DbExpression argument = projection.Arguments[i];
          SqlColumn column = null;
          SqlExpression converted = argument.Accept(this);
          if (converted.Type == SqlExpressionType.Column)
          {
            column = (SqlColumn)converted;
          }
          else
          {
            column = new SqlColumn();
            column.Expression = converted;
          }

          if (resultRowType != null)
              column.Alias = resultRowType.Properties[i].Name;

          result.AddColumn(column);
        }
      }

      /// <summary>
      /// Both sides are registered under their variable names before the condition is visited. A
      /// SELECT or union on either side becomes a scoped subquery, while a join on the right is
      /// wrapped in an aliased, scoped SELECT.
      /// </summary>
      private SqlExpression VisitJoin(DbExpressionBinding left, DbExpressionBinding right, DbExpressionKind kind, DbExpression condition)
      {
        SqlJoin sqlJoin = new SqlJoin();
        sqlJoin.JoinType = ConvertJoinType(kind);

        sqlJoin.Left = CreateScopedInput(left.Expression, left.VariableName);
        if (sqlJoin.Left.Type == SqlExpressionType.Select || sqlJoin.Left.Type == SqlExpressionType.Union)
        {
          MakeSelectScoped(sqlJoin.Left);
        }

        sqlJoin.Right = CreateScopedInput(right.Expression, right.VariableName);
        if (sqlJoin.Right.Type == SqlExpressionType.Join)
        {
          SqlSelect newRightSelect = new SqlSelect();
          newRightSelect.From = sqlJoin.Right;
          newRightSelect.Alias = sqlJoin.Right.Alias;
          sqlJoin.Right = newRightSelect;
          MakeSelectScoped(newRightSelect);
        }
        else if (sqlJoin.Right.Type == SqlExpressionType.Select || sqlJoin.Right.Type == SqlExpressionType.Union)
        {
          MakeSelectScoped(sqlJoin.Right);
        }

        if (condition != null)
          sqlJoin.Condition = condition.Accept(this);

        return sqlJoin;
      }

      /// <summary>
      /// Both branches go through CreateSelect with no alias; the union itself is aliased by
      /// whoever binds it.
      /// </summary>
      private SqlExpression VisitUnion(DbBinaryExpression expression, SqlUnionType unionType)
      {
        SqlUnion result = new SqlUnion();
        result.UnionType = unionType;
        result.Left = CreateSelect(expression.Left, null);
        result.Right = CreateSelect(expression.Right, null);
        
        return result;
      }

      /// <summary>
      /// Marks the input scoped, then removes and re-adds it in the registry. A SELECT without
      /// columns gets an explicit list from its FROM source; if clashes forced renames, a
      /// normalization map for it is stored.
      /// </summary>
      private void MakeSelectScoped(SqlInput select)
      {
        select.Scoped = true;
        
        initBindings.Unregister(select);
        initBindings.Register(select);

        if (select.Type == SqlExpressionType.Select)
        {
          SqlSelect sqlSelect = (SqlSelect)select;
          
          // After the first call the SELECT has columns, so later calls return here, and at most
          // one normalization map is stored per SELECT.
          if (sqlSelect.HasColumns)
            return;

          Dictionary<string, SqlColumn> columns = new Dictionary<string, SqlColumn>();
          if (CollectColumns(columns, sqlSelect.From))
          {
            Dictionary<string, string> normalization = new Dictionary<string, string>();
            foreach (SqlColumn column in columns.Values)
            {
              // Only renamed columns are recorded. E.g. T1.ID keeps "ID", and T2.ID becomes "ID0",
              // giving the entry "T2ID" -> "ID0".
              if (column.Name != column.Alias)
                normalization.Add((column.OwnerAlias + column.Name).ToUpper(), column.Alias);
            }
            this.normalization.Add(sqlSelect, normalization);
          }

          sqlSelect.AddRangeOfColumns(columns.Values);
        }
      }

      /// <summary>
      /// Returns true if any column had to be renamed. For a join, the left side is collected
      /// first, so its columns keep their original names.
      /// </summary>
      private bool CollectColumns(Dictionary<string, SqlColumn> result, SqlInput input)
      {
        bool hasAliasConflicts = false;
        switch (input.Type)
        {
          case SqlExpressionType.Table:
            hasAliasConflicts = CollectColumns(result, (SqlTable)input);
            break;
          case SqlExpressionType.Select:
            hasAliasConflicts = CollectColumns(result, (SqlSelect)input);
            break;
          case SqlExpressionType.Join:
            SqlJoin join = (SqlJoin)input;
            hasAliasConflicts |= CollectColumns(result, join.Left);
            hasAliasConflicts |= CollectColumns(result, join.Right);
            break;
          case SqlExpressionType.Union:
            SqlUnion union = (SqlUnion)input;
            hasAliasConflicts |= CollectColumns(result, union);
            break;
          default:
            throw new NotSupportedException(string.Format("Unsupported input expression '{0}'.", input.Type));
        }
        return hasAliasConflicts;
      }

      /// <summary>
      /// Lists the members of the scanned entity set as columns. The table must have been scanned
      /// by this builder; otherwise the dictionary lookup throws KeyNotFoundException.
      /// </summary>
      private bool CollectColumns(Dictionary<string, SqlColumn> result, SqlTable table)
      {
        bool hasAliasConflicts = false;
        foreach (EdmMember member in (targets[table].Target.ElementType.Members))
        {
          SqlColumn column = new SqlColumn();
          column.Name = member.Name;
          column.OwnerAlias = table.Alias;
          column.TableName = table.Name;

          int nameRetryPos = 0;
          string columnAlias = column.Name;
          // Clashes are detected case-insensitively, and digits are appended cumulatively: "ID"
          // becomes "ID0", and a further clash turns that into "ID01".
          while (result.ContainsKey(columnAlias.ToUpper()))
          {
            columnAlias = columnAlias + nameRetryPos++;
            hasAliasConflicts = true;
          }
          column.Alias = columnAlias;
          result.Add(columnAlias.ToUpper(), column);
        }

        return hasAliasConflicts;
      }

      /// <summary>
      /// The union's columns are taken from its left branch only, named by alias or name and owned
      /// by the union's alias. A non-SELECT left branch contributes none.
      /// </summary>
      private bool CollectColumns(Dictionary<string, SqlColumn> result, SqlUnion union)
      {
        if (!union.Scoped)
          throw new InvalidOperationException("UNION conversion failed.");

        bool hasAliasConflicts = false;
        if (union.Left.Type == SqlExpressionType.Select)
        {
          SqlSelect left = (SqlSelect)union.Left;
          if (left.HasColumns)
          {
            foreach (SqlColumn leftColumn in left.Columns)
            {
              SqlColumn column = new SqlColumn();
              column.Name = (leftColumn.Alias ?? leftColumn.Name);
              column.OwnerAlias = union.Alias;

              int nameRetryPos = 0;
              string columnAlias = column.Name;
              while (result.ContainsKey(columnAlias.ToUpper()))
              {
                columnAlias = columnAlias + nameRetryPos++;
                hasAliasConflicts = true;
              }
              column.Alias = columnAlias;
              result.Add(columnAlias.ToUpper(), column);
            }
          }
        }

        return hasAliasConflicts;
      }

      /// <summary>
      /// Re-exposes a scoped subquery's output columns under the subquery's alias, by output alias
      /// or, failing that, name, renaming on clashes as above.
      /// </summary>
      private bool CollectColumns(Dictionary<string, SqlColumn> result, SqlSelect select)
      {
        if (!select.Scoped)
          throw new InvalidOperationException("SELECT conversion failed.");

        bool hasAliasConflicts = false;
        if (select.HasColumns)
        {
          foreach (SqlColumn resultColumn in select.Columns)
          {
            SqlColumn column = new SqlColumn();
            column.Name = (resultColumn.Alias ?? resultColumn.Name);
            column.OwnerAlias = select.Alias;

            int nameRetryPos = 0;
            string columnAlias = column.Name;
            while (result.ContainsKey(columnAlias.ToUpper()))
            {
              columnAlias = columnAlias + nameRetryPos++;
              hasAliasConflicts = true;
            }
            column.Alias = columnAlias;
            result.Add(columnAlias.ToUpper(), column);
          }
        }

        return hasAliasConflicts;
      }

      /// <summary>
      /// If the SELECT can absorb the next step, it is returned as is. Otherwise it is sealed as a
      /// scoped subquery, and a new empty SELECT reading from it is returned.
      /// </summary>
      private SqlSelect ScopeSelect(SqlSelect sqlSelect, DbExpressionKind kind)
      {
        if (CanCollapse(sqlSelect, kind))
          return sqlSelect;

        MakeSelectScoped(sqlSelect);

        SqlSelect result = new SqlSelect();
        result.From = sqlSelect;
        return result;
      }

      /// <summary>
      /// Decides whether a step of the given kind can be added to an existing SELECT without
      /// changing its meaning. E.g. Limit over a SELECT whose Limit.Count is already set cannot
      /// merge, so the SELECT is wrapped. Kinds not listed throw NotSupportedException.
      /// </summary>
      private static bool CanCollapse(SqlSelect sqlSelect, DbExpressionKind kind)
      {
        switch (kind)
        {
          case DbExpressionKind.Filter:
            // An existing WHERE or a limit blocks a merge rather than being combined with AND.
            return (sqlSelect.Where == null) && !sqlSelect.HasColumns && sqlSelect.Limit == null;
          case DbExpressionKind.Project:
            return !sqlSelect.HasColumns && !sqlSelect.IsDistinct;
          case DbExpressionKind.Limit:
            return sqlSelect.Limit == null || sqlSelect.Limit.Count == null;
          case DbExpressionKind.Skip:
            return sqlSelect.Limit == null;
          case DbExpressionKind.Sort:
            return !sqlSelect.HasColumns && !sqlSelect.HasGroupBy && !sqlSelect.HasOrderBy;
          case DbExpressionKind.Distinct:
            return !sqlSelect.HasOrderBy;
          case DbExpressionKind.GroupBy:
            return !sqlSelect.HasColumns && !sqlSelect.HasGroupBy && !sqlSelect.HasOrderBy && sqlSelect.Limit == null;
          default:
            throw new NotSupportedException(string.Format("Expression '{0}' is not supported on this stage.", kind));
        }
      }

      /// <summary>
      /// Maps the four join kinds; any other kind throws NotSupportedException.
      /// </summary>
      private static SqlJoinType ConvertJoinType(DbExpressionKind kind)
      {
        switch (kind)
        {
          case DbExpressionKind.FullOuterJoin:
            return SqlJoinType.Full;
          case DbExpressionKind.CrossJoin:
            return SqlJoinType.Cross;			
          case DbExpressionKind.InnerJoin:
            return SqlJoinType.Inner;
          case DbExpressionKind.LeftOuterJoin:
            return SqlJoinType.Left;
          default:
            throw new NotSupportedException(string.Format("Unsupported join expression '{0}'.", kind));
        }
      }

      /// <summary>
      /// Expands IN into a left-nested OR of equalities, translating the item afresh for each
      /// element. For [a, b, c]: (x=a), then (x=a) OR (x=b), then ((x=a) OR (x=b)) OR (x=c). An
      /// empty list returns null.
      /// </summary>
      public override SqlExpression Visit(DbInExpression expression)
      {
        SqlBinary newBinary = null;
        SqlBinary newBinary2 = null;
        foreach (DbExpression expressionItem in expression.List)
        {
          SqlBinary binary = new SqlBinary();
          binary.Operation = BinaryOperation.Equals;
          binary.Left = expression.Item.Accept(this);
          binary.Right = expressionItem.Accept(this);

          if (newBinary != null)
          {
            newBinary = new SqlBinary(BinaryOperation.Or, newBinary, binary);
          }
          else
          if (newBinary2 != null)
          {
            newBinary = new SqlBinary(BinaryOperation.Or, newBinary2, binary);
            newBinary2 = null;
          }
          else
          newBinary2 = binary;
        }
        return newBinary != null ? newBinary : newBinary2;
      }

      /// <summary>
      /// Variable references are consumed inside Visit(DbPropertyExpression) and are never visited
      /// on their own. This overload and every one below throws NotSupportedException.
      /// </summary>
      public override SqlExpression Visit(DbVariableReferenceExpression expression)
      {
        throw new NotSupportedException();
      }

      public override SqlExpression Visit(DbTreatExpression expression)
      {
        throw new NotSupportedException();
      }

      public override SqlExpression Visit(DbRelationshipNavigationExpression expression)
      {
        throw new NotSupportedException();
      }

      public override SqlExpression Visit(DbRefExpression expression)
      {
        throw new NotSupportedException();
      }

      public override SqlExpression Visit(DbQuantifierExpression expression)
      {
        throw new NotSupportedException();
      }

      public override SqlExpression Visit(DbOfTypeExpression expression)
      {
        throw new NotSupportedException();
      }

      public override SqlExpression Visit(DbIsOfExpression expression)
      {
        throw new NotSupportedException();
      }

      public override SqlExpression Visit(DbRefKeyExpression expression)
      {
        throw new NotSupportedException();
      }

      public override SqlExpression Visit(DbEntityRefExpression expression)
      {
        throw new NotSupportedException();
      }

      public override SqlExpression Visit(DbFunctionExpression expression)
      {
        throw new NotSupportedException();
      }

      public override SqlExpression Visit(DbDerefExpression expression)
      {
        throw new NotSupportedException();
      }

      public override SqlExpression Visit(DbArithmeticExpression expression)
      {
        throw new NotSupportedException();
      }

      public override SqlExpression Visit(DbApplyExpression expression)
      {
        throw new NotSupportedException();
      }


    }
  }
}
