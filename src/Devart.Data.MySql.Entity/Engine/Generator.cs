// Own code (stand-in for the providers' full query engine, under the names part 004's MySqlSqlGenerator
// overrides and calls): writes the SQL of an Entity Framework query tree as nested SELECT statements; the
// MySQL generator supplies LIMIT (LimitClause), CAST, the select fragment, the quoting translator and dialect.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.Linq;
using System.Text;

namespace Devart.Common.Entity
{
    // A piece of SQL text.
    internal abstract class SqlFragment
    {
        public abstract void WriteSql(StringBuilder sql);

        public override string ToString()
        {
            var sql = new StringBuilder();
            WriteSql(sql);
            return sql.ToString();
        }
    }

    // SQL text built from parts.
    internal class CompositeSqlFragment : SqlFragment
    {
        private readonly List<object> parts = new List<object>();

        public void Append(object part)
        {
            parts.Add(part);
        }

        public bool IsEmpty
        {
            get { return parts.Count == 0; }
        }

        /// <summary>
        /// Parts are written only when the SQL is produced. A fragment changed after it was
        /// appended, such as an ORDER BY builder, shows its final content. Non-fragment parts are
        /// written with their ToString(), and null writes nothing.
        /// </summary>
        public override void WriteSql(StringBuilder sql)
        {
            foreach (object part in parts)
            {
                var fragment = part as SqlFragment;
                if (fragment != null)
                    fragment.WriteSql(sql);
                else
                    sql.Append(part);
            }
        }
    }

    internal abstract class SqlBuilderBase : CompositeSqlFragment
    {
    }

    internal class SqlBuilder : SqlBuilderBase
    {
        public SqlBuilder(SqlGeneratorBase generator)
        {
        }
    }

    // The alias a FROM item goes by.
    internal class AliasSymbol
    {
        public AliasSymbol(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    // The rows of a join: each input's variable name bound to the alias of its FROM item.
    internal class JoinSymbol : AliasSymbol
    {
        public JoinSymbol(string name) : base(name)
        {
            Members = new Dictionary<string, AliasSymbol>();
        }

        public Dictionary<string, AliasSymbol> Members { get; private set; }
    }

    // Nested scopes of variable names bound to FROM aliases: EnterScope() enters one, LeaveScope() leaves it.
    internal class SymbolScopes
    {
        /// <summary>
        /// A root scope exists from the start, so Add and Lookup work before any EnterScope call.
        /// Every EnterScope must be matched by a LeaveScope.
        /// </summary>
        private readonly List<Dictionary<string, AliasSymbol>> scopes = new List<Dictionary<string, AliasSymbol>> { new Dictionary<string, AliasSymbol>() };

        public void EnterScope()
        {
            scopes.Add(new Dictionary<string, AliasSymbol>());
        }

        public void LeaveScope()
        {
            scopes.RemoveAt(scopes.Count - 1);
        }

        public void Add(string name, AliasSymbol symbol)
        {
            // A name added again to the same scope replaces the earlier binding.
            scopes[scopes.Count - 1][name] = symbol;
        }

        public AliasSymbol Lookup(string name)
        {
            // The innermost scope is searched first, so an inner binding hides an outer one of the
            // same name. Null means the name is bound in no scope.
            for (int n = scopes.Count - 1; n >= 0; n--)
            {
                AliasSymbol symbol;
                if (scopes[n].TryGetValue(name, out symbol))
                    return symbol;
            }
            return null;
        }
    }

    // A SELECT statement being built.
    internal abstract class SelectStatement : SqlFragment
    {
        private readonly SqlGeneratorBase generator;
        private readonly SqlBuilderBase orderBy;

        protected SelectStatement(SqlGeneratorBase generator)
        {
            this.generator = generator;
            orderBy = generator.NewBuilder();
            Where = new List<SqlFragment>();
        }

        public CompositeSqlFragment Columns { get; set; }
        public bool IsDistinct { get; set; }
        public SqlFragment From { get; set; }
        public AliasSymbol FromAlias { get; set; }
        public List<SqlFragment> Where { get; private set; }
        public CompositeSqlFragment GroupBy { get; set; }

        public SqlBuilderBase GetOrderBy()
        {
            return orderBy;
        }

        public virtual bool HasLimit
        {
            get { return false; }
        }

        /// <summary>
        /// Clauses are written in the order MySQL requires: SELECT, FROM, WHERE, GROUP BY, ORDER
        /// BY, then the tail, which is where LIMIT goes.
        /// </summary>
        public override void WriteSql(StringBuilder sql)
        {
            sql.Append("SELECT ");
            if (IsDistinct)
                sql.Append("DISTINCT ");
            if (Columns == null)
                sql.Append("*");
            else
                Columns.WriteSql(sql);
            sql.Append(" FROM ");
            From.WriteSql(sql);
            // A join's FROM text already carries an alias for each side, so a JoinSymbol's own
            // name is never written.
            if (FromAlias != null && !(FromAlias is JoinSymbol))
                sql.Append(" AS ").Append(generator.Quote(FromAlias.Name));
            // Each predicate is put in its own parentheses. Two predicates give " WHERE (a) AND
            // (b)".
            for (int n = 0; n < Where.Count; n++)
            {
                sql.Append(n == 0 ? " WHERE (" : " AND (");
                Where[n].WriteSql(sql);
                sql.Append(')');
            }
            if (GroupBy != null)
            {
                sql.Append(" GROUP BY ");
                GroupBy.WriteSql(sql);
            }
            if (!orderBy.IsEmpty)
            {
                sql.Append(" ORDER BY ");
                orderBy.WriteSql(sql);
            }
            WriteTail(sql);
        }

        protected virtual void WriteTail(StringBuilder sql)
        {
        }
    }

    // LIMIT offset, count of a select: GetOffset() the offset, GetLimit() the row count.
    internal class LimitClause : SqlFragment
    {
        private readonly SqlFragment offset;
        private readonly SqlFragment limit;

        public LimitClause(SqlFragment offset, SqlFragment limit)
        {
            this.offset = offset;
            this.limit = limit;
        }

        public SqlFragment GetOffset()
        {
            return offset;
        }

        public SqlFragment GetLimit()
        {
            return limit;
        }

        /// <summary>
        /// MySQL takes "LIMIT offset, count". Offset 10 with count 5 gives " LIMIT 10, 5", and a
        /// count alone gives " LIMIT 5".
        /// </summary>
        public override void WriteSql(StringBuilder sql)
        {
            sql.Append(" LIMIT ");
            if (offset != null)
            {
                offset.WriteSql(sql);
                sql.Append(", ");
            }
            if (limit != null)
                limit.WriteSql(sql);
            else
                sql.Append("18446744073709551615");
        }
    }

    internal class SelectFragment : SelectStatement
    {
        private LimitClause limit;

        public SelectFragment(SqlGeneratorBase generator) : base(generator)
        {
        }

        public LimitClause GetLimit()
        {
            return limit;
        }

        public void SetLimit(LimitClause value)
        {
            // Passing null clears the limit, and HasLimit becomes false again.
            limit = value;
        }

        public override bool HasLimit
        {
            get { return limit != null; }
        }

        protected override void WriteTail(StringBuilder sql)
        {
            if (limit != null)
                limit.WriteSql(sql);
        }
    }

    // A part of the query tree as the provider tree carries it.
    internal class StoreNode : TreeExpression
    {
        public StoreNode(DbExpression expression) : base(ExpressionTrait.Operand)
        {
            Expression = expression;
        }

        public DbExpression Expression { get; private set; }
    }

    // An input of a relational node: the expression and the variable its rows go by.
    internal class InputBinding
    {
        public InputBinding(TreeExpression expression, string variableName)
        {
            Expression = expression;
            VariableName = variableName;
        }

        public TreeExpression Expression { get; private set; }
        public string VariableName { get; private set; }
    }

    internal class SortItem
    {
        public SortItem(TreeExpression key, bool ascending)
        {
            Key = key;
            Ascending = ascending;
        }

        public TreeExpression Key { get; private set; }
        public bool Ascending { get; private set; }
    }

    // OUTER/CROSS APPLY (kinds OuterApply/CrossApply).
    internal class ApplyExpression : TreeExpression
    {
        public ApplyExpression(ExpressionTrait kind) : base(kind) { }
    }

    // EXCEPT.
    internal class ExceptExpression : TreeExpression
    {
        public ExceptExpression() : base(ExpressionTrait.Operand) { }
    }

    // INTERSECT.
    internal class IntersectExpression : TreeExpression
    {
        public IntersectExpression() : base(ExpressionTrait.Operand) { }
    }

    // A value written as it is.
    internal class RawValueExpression : ScalarType
    {
        public RawValueExpression(object value, PrimitiveKind kind) : base(ExpressionTrait.Value, kind)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    // SKIP: GetInput() the input, GetCount() the count, GetSortKeys() the sort keys.
    internal class SkipExpression : TreeExpression
    {
        private readonly InputBinding input;
        private readonly TreeExpression count;
        private readonly IList<SortItem> sortKeys;

        public SkipExpression(InputBinding input, IList<SortItem> sortKeys, TreeExpression count) : base(ExpressionTrait.Skip)
        {
            this.input = input;
            this.sortKeys = sortKeys;
            this.count = count;
        }

        public InputBinding GetInput() { return input; }
        public TreeExpression GetCount() { return count; }
        public IList<SortItem> GetSortKeys() { return sortKeys; }
    }

    // LIMIT: GetInput() the input, GetLimit() the row count.
    internal class LimitExpression : TreeExpression
    {
        private readonly TreeExpression input;
        private readonly TreeExpression limit;

        public LimitExpression(TreeExpression input, TreeExpression limit) : base(ExpressionTrait.Limit)
        {
            this.input = input;
            this.limit = limit;
        }

        public TreeExpression GetInput() { return input; }
        public TreeExpression GetLimit() { return limit; }
    }

    // The translator of names (quoting).
    internal abstract class NameTranslator
    {
        protected abstract string Translate(string name);

        public string Quote(string name)
        {
            return Translate(name);
        }
    }

    internal abstract class ExpressionTranslatorBase : NameTranslator
    {
        protected ExpressionTranslatorBase(object context)
        {
            Context = context;
        }

        public object Context { get; private set; }
    }

    // The SQL dialect: names of functions and the concatenation.
    internal abstract class SqlDialect
    {
        public abstract string Concat(string left, string right);
        public abstract string IndexOf(string value, string text);

        public virtual string StoreFunction(string name, string[] arguments)
        {
            return name + "(" + string.Join(", ", arguments) + ")";
        }

        // A canonical function (namespace Edm) as the server spells it; null where the dialect has none.
        public virtual string CanonicalFunction(string name, string[] arguments)
        {
            return null;
        }
    }

    internal abstract class SqlGeneratorBase
    {
        private readonly object context;
        private NameTranslator translator;
        private SqlDialect dialect;
        private int aliasCount;
        protected readonly Stack<SelectStatement> selectStack = new Stack<SelectStatement>();
        protected readonly SymbolScopes symbolScopes = new SymbolScopes();
        private List<DbParameter> parameters;
        private Func<DbParameter> createParameter;

        protected SqlGeneratorBase(object context)
        {
            this.context = context;
        }

        protected object GetContextObject()
        {
            return context;
        }

        protected abstract SelectStatement CreateSelectFragment();
        protected abstract SqlBuilderBase CreateSqlBuilder();
        protected abstract NameTranslator CreateTranslator();
        protected abstract SqlDialect GetDialect();
        protected abstract void WriteCastExpression(CompositeSqlFragment builder, object value, ScalarType type);

        public abstract SqlFragment VisitApplyExpression(ApplyExpression e);
        public abstract SqlFragment VisitExcept(ExceptExpression e);
        public abstract SqlFragment VisitIntersect(IntersectExpression e);
        public abstract SqlFragment VisitLiteral(LiteralExpression e);
        public abstract SqlFragment VisitRawValue(RawValueExpression e);
        public abstract SqlFragment VisitSkip(SkipExpression e);
        public abstract SqlFragment VisitLimit(LimitExpression e);

        internal SqlBuilderBase NewBuilder()
        {
            return CreateSqlBuilder();
        }

        internal string Quote(string name)
        {
            return (translator ?? (translator = CreateTranslator())).Quote(name);
        }

        private SqlDialect Dialect
        {
            get { return dialect ?? (dialect = GetDialect()); }
        }

        // The SQL of a query tree; its values become parameters made by createParameter.
        public string Generate(DbQueryCommandTree tree, List<DbParameter> parameters, Func<DbParameter> createParameter)
        {
            this.parameters = parameters;
            this.createParameter = createParameter;
            // Values met in the tree are added to parameters, which come back in the order they
            // appear in the SQL.
            return ToSelect(tree.Query).ToString();
        }

        #region Relational nodes

        private SelectStatement ToSelect(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                {
                    // Each table scan gets a new alias, for example FROM `Orders` AS `t0`.
                    SelectStatement select = CreateSelectFragment();
                    CompositeSqlFragment from = CreateSqlBuilder();
                    from.Append(TableName(((DbScanExpression)e).Target));
                    select.From = from;
                    select.FromAlias = new AliasSymbol(NewAlias());
                    return select;
                }
                case DbExpressionKind.Filter:
                {
                    var filter = (DbFilterExpression)e;
                    // WHERE is added to the input select only if it has no columns, LIMIT or
                    // DISTINCT. On a limited select, WHERE would filter before the LIMIT and so
                    // change which rows are returned; in those cases the input is wrapped instead.
                    SelectStatement select = BindInput(filter.Input, q => q.Columns == null && !q.HasLimit && !q.IsDistinct);
                    select.Where.Add(Scalar(filter.Predicate));
                    // BindInput entered a scope for the input variable. The scope is left only
                    // after the predicate has been translated, because the predicate refers to
                    // that variable.
                    symbolScopes.LeaveScope();
                    return select;
                }
                case DbExpressionKind.Project:
                {
                    var project = (DbProjectExpression)e;
                    // A LIMIT can stay below a projection, because choosing columns does not
                    // change which rows the LIMIT takes.
                    SelectStatement select = BindInput(project.Input, q => q.Columns == null && !q.IsDistinct);
                    select.Columns = Columns(project.Projection);
                    symbolScopes.LeaveScope();
                    return select;
                }
                case DbExpressionKind.Sort:
                {
                    var sort = (DbSortExpression)e;
                    // ORDER BY on a limited select would change which rows the LIMIT keeps, so a
                    // limited input is wrapped.
                    SelectStatement select = BindInput(sort.Input, q => q.Columns == null && !q.HasLimit && !q.IsDistinct);
                    AppendOrderBy(select.GetOrderBy(), sort.SortOrder.Select(k => new SortItem(new StoreNode(k.Expression), k.Ascending)).ToList());
                    symbolScopes.LeaveScope();
                    return select;
                }
                case DbExpressionKind.Distinct:
                {
                    SelectStatement select = ToSelect(((DbDistinctExpression)e).Argument);
                    // DISTINCT on a limited select would be applied before the LIMIT, so such an
                    // input is wrapped first. An input that is already DISTINCT is wrapped as
                    // well.
                    if (select.IsDistinct || select.HasLimit)
                        select = Wrap(select, NewAlias());
                    select.IsDistinct = true;
                    return select;
                }
                case DbExpressionKind.Limit:
                {
                    var limit = (DbLimitExpression)e;
                    return (SelectStatement)VisitLimit(new LimitExpression(new StoreNode(limit.Argument), new StoreNode(limit.Limit)));
                }
                case DbExpressionKind.Skip:
                {
                    var skip = (DbSkipExpression)e;
                    var keys = skip.SortOrder.Select(k => new SortItem(new StoreNode(k.Expression), k.Ascending)).ToList();
                    return (SelectStatement)VisitSkip(new SkipExpression(new InputBinding(new StoreNode(skip.Input.Expression), skip.Input.VariableName), keys, new StoreNode(skip.Count)));
                }
                case DbExpressionKind.GroupBy:
                    return GroupBy((DbGroupByExpression)e);
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.CrossJoin:
                    return Join(e);
                case DbExpressionKind.CrossApply:
                case DbExpressionKind.OuterApply:
                    return (SelectStatement)VisitApplyExpression(new ApplyExpression(e.ExpressionKind == DbExpressionKind.OuterApply ? ExpressionTrait.OuterApply : ExpressionTrait.CrossApply));
                case DbExpressionKind.NewInstance:
                {
                    // A collection of values ({1}, the one row Any and All project over): one SELECT per element.
                    CompositeSqlFragment rows = CreateSqlBuilder();
                    var elements = ((DbNewInstanceExpression)e).Arguments;
                    for (int n = 0; n < elements.Count; n++)
                    {
                        // Two elements give "(SELECT … UNION ALL SELECT …)", which serves as the
                        // FROM of a new select with its own alias.
                        rows.Append(n == 0 ? "(SELECT " : " UNION ALL SELECT ");
                        rows.Append(Columns(elements[n]));
                    }
                    rows.Append(")");
                    SelectStatement select = CreateSelectFragment();
                    select.From = rows;
                    select.FromAlias = new AliasSymbol(NewAlias());
                    return select;
                }
                default:
                    throw new NotSupportedException(string.Format("The query expression '{0}' is not supported.", e.ExpressionKind));
            }
        }

        // SELECT keys, aggregates FROM input GROUP BY keys; the columns go by the names of the result row.
        private SelectStatement GroupBy(DbGroupByExpression group)
        {
            SelectStatement select = ToSelect(group.Input.Expression);
            // An input with columns, LIMIT, DISTINCT or GROUP BY of its own is wrapped, so the new
            // grouping applies to its rows.
            if (select.Columns != null || select.HasLimit || select.IsDistinct || select.GroupBy != null)
                select = Wrap(select, NewAlias());
            symbolScopes.EnterScope();
            // The input variable and the group variable both name the input's alias, so keys and
            // aggregate arguments resolve to the same rows.
            symbolScopes.Add(group.Input.VariableName, select.FromAlias);
            symbolScopes.Add(group.Input.GroupVariableName, select.FromAlias);
            // The result row lists keys first and then aggregates. n walks both loops in that
            // order, so each column gets its own property name.
            var properties = ((RowType)((CollectionType)group.ResultType.EdmType).TypeUsage.EdmType).Properties;
            CompositeSqlFragment columns = CreateSqlBuilder();
            CompositeSqlFragment keys = CreateSqlBuilder();
            int n = 0;
            foreach (DbExpression key in group.Keys)
            {
                if (n > 0)
                {
                    columns.Append(", ");
                    keys.Append(", ");
                }
                CompositeSqlFragment sql = Scalar(key);
                keys.Append(sql);
                columns.Append(sql);
                columns.Append(" AS ");
                columns.Append(Quote(properties[n++].Name));
            }
            foreach (DbAggregate aggregate in group.Aggregates)
            {
                if (n > 0)
                    columns.Append(", ");
                var function = ((DbFunctionAggregate)aggregate).Function;
                // BigCount is written as COUNT. Other aggregate names are written as they are, for
                // example COUNT(DISTINCT x) when Distinct is set. Only function aggregates are
                // handled.
                string name = function.NamespaceName == "Edm" && function.Name == "BigCount" ? "COUNT" : function.Name;
                columns.Append(name + "(" + (((DbFunctionAggregate)aggregate).Distinct ? "DISTINCT " : ""));
                columns.Append(string.Join(", ", aggregate.Arguments.Select(a => Scalar(a).ToString())));
                columns.Append(") AS ");
                columns.Append(Quote(properties[n++].Name));
            }
            symbolScopes.LeaveScope();
            select.Columns = columns;
            // With no keys there is no GROUP BY, and the whole input forms one group.
            if (group.Keys.Count > 0)
                select.GroupBy = keys;
            return select;
        }

        // FROM left AS t0 INNER|LEFT OUTER|CROSS JOIN right AS t1 ON condition; the join's variable
        // reaches each side through its JoinSymbol.
        private SelectStatement Join(DbExpression e)
        {
            IList<DbExpressionBinding> inputs;
            DbExpression condition = null;
            string kind = " CROSS JOIN ";
            // A cross join can have more than two inputs, and each one after the first is joined
            // with CROSS JOIN.
            if (e.ExpressionKind == DbExpressionKind.CrossJoin)
                inputs = ((DbCrossJoinExpression)e).Inputs;
            else
            {
                var join = (DbJoinExpression)e;
                inputs = new[] { join.Left, join.Right };
                condition = join.JoinCondition;
                kind = e.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : " LEFT OUTER JOIN ";
            }
            // The join symbol takes an alias before its sides do. With a fresh generator, the
            // symbol is t0 and the sides are t1 and t2.
            var symbol = new JoinSymbol(NewAlias());
            CompositeSqlFragment from = CreateSqlBuilder();
            symbolScopes.EnterScope();
            for (int n = 0; n < inputs.Count; n++)
            {
                if (n > 0)
                    from.Append(kind);
                // A table scan is joined by its name. Any other input is joined as a derived table
                // in parentheses.
                var scan = inputs[n].Expression as DbScanExpression;
                string alias = NewAlias();
                if (scan != null)
                    from.Append(TableName(scan.Target));
                else
                {
                    from.Append("(");
                    from.Append(ToSelect(inputs[n].Expression));
                    from.Append(")");
                }
                from.Append(" AS " + Quote(alias));
                symbol.Members[inputs[n].VariableName] = new AliasSymbol(alias);
                // Each side's variable is bound inside the join's own scope, so the ON condition
                // can refer to both sides. The scope is left before returning, and callers reach
                // the sides only through the JoinSymbol's Members.
                symbolScopes.Add(inputs[n].VariableName, symbol.Members[inputs[n].VariableName]);
            }
            if (condition != null)
            {
                from.Append(" ON ");
                from.Append(Scalar(condition));
            }
            symbolScopes.LeaveScope();
            SelectStatement select = CreateSelectFragment();
            select.From = from;
            select.FromAlias = symbol;
            return select;
        }

        private SelectStatement BindInput(DbExpressionBinding input, Func<SelectStatement, bool> canExtend)
        {
            SelectStatement select = ToSelect(input.Expression);
            if (!canExtend(select))
                select = Wrap(select, NewAlias());
            symbolScopes.EnterScope();
            symbolScopes.Add(input.VariableName, select.FromAlias);
            return select;
        }

        private SelectStatement Wrap(SelectStatement inner, string alias)
        {
            SelectStatement select = CreateSelectFragment();
            CompositeSqlFragment from = CreateSqlBuilder();
            from.Append("(");
            from.Append(inner);
            from.Append(")");
            select.From = from;
            select.FromAlias = new AliasSymbol(alias);
            return select;
        }

        private string NewAlias()
        {
            // Aliases run t0, t1, … and are never reset, so they stay distinct across every
            // statement this generator writes.
            return "t" + (aliasCount++);
        }

        private string TableName(EntitySetBase set)
        {
            MetadataProperty property;
            // A non-empty "Table" metadata property takes precedence over the set name. Either
            // way, only the quoted name is written, with no schema.
            string table = set.MetadataProperties.TryGetValue("Table", false, out property) ? property.Value as string : null;
            return Quote(string.IsNullOrEmpty(table) ? set.Name : table);
        }

        private CompositeSqlFragment Columns(DbExpression projection)
        {
            CompositeSqlFragment builder = CreateSqlBuilder();
            var row = projection as DbNewInstanceExpression;
            // A projection that is not a row is written bare, without an alias.
            if (row == null)
            {
                Append(builder, projection);
                return builder;
            }
            var properties = ((RowType)row.ResultType.EdmType).Properties;
            for (int n = 0; n < row.Arguments.Count; n++)
            {
                if (n > 0)
                    builder.Append(", ");
                Append(builder, row.Arguments[n]);
                builder.Append(" AS ");
                // Columns are named after the row's properties, in the row's order, for example
                // `t0`.`Id` AS `Id`.
                builder.Append(Quote(properties[n].Name));
            }
            return builder;
        }

        // The select of an input (a part of the tree in a StoreNode) with the alias its rows go by.
        protected SqlFragment TranslateInput(TreeExpression input, string variableName, TreeExpression inputExpression, out AliasSymbol symbol)
        {
            SelectStatement select = ToSelect(((StoreNode)input).Expression);
            symbol = select.FromAlias;
            return select;
        }

        protected SqlFragment TranslateInput(TreeExpression input, bool bindVariables)
        {
            return ToSelect(((StoreNode)input).Expression);
        }

        // Whether a LIMIT can go on the select itself.
        protected bool CanTakeClause(SelectStatement select, ExpressionTrait kind)
        {
            // A LIMIT can be added only to a select that has no columns, no LIMIT and no DISTINCT
            // yet. Otherwise the caller wraps the select.
            return select.Columns == null && !select.HasLimit && !select.IsDistinct;
        }

        protected SqlFragment WrapSelect(SelectStatement select, string alias, TreeExpression input, out AliasSymbol symbol)
        {
            // The alias "top" is replaced by a new tN alias; any other alias is used as given.
            SelectStatement wrapped = Wrap(select, alias == "top" ? NewAlias() : alias);
            symbol = wrapped.FromAlias;
            return wrapped;
        }

        protected void AddSymbol(SelectStatement select, string name, AliasSymbol symbol)
        {
            AddSymbol(select, name, symbol, true);
        }

        protected void AddSymbol(SelectStatement select, string name, AliasSymbol symbol, bool addToScope)
        {
            // With addToScope false, nothing is bound.
            if (addToScope)
                symbolScopes.Add(name, symbol);
        }

        protected void AppendOrderBy(SqlBuilderBase orderBy, IList<SortItem> keys)
        {
            foreach (SortItem key in keys)
            {
                // Keys are added after any already present, separated by commas, so earlier keys
                // keep priority.
                if (!orderBy.IsEmpty)
                    orderBy.Append(", ");
                orderBy.Append(Scalar(((StoreNode)key.Key).Expression));
                orderBy.Append(key.Ascending ? " ASC" : " DESC");
            }
        }

        protected SqlFragment TranslateScalar(TreeExpression value)
        {
            return Scalar(((StoreNode)value).Expression);
        }

        #endregion

        #region Scalar nodes

        protected SqlFragment TranslateLiteral(LiteralExpression e)
        {
            return Value(e.Value);
        }

        protected SqlFragment TranslateRawValue(RawValueExpression e)
        {
            CompositeSqlFragment builder = CreateSqlBuilder();
            builder.Append(e.Value);
            return builder;
        }

        // Writes a value: the text NULL as it is, anything else as a parameter.
        protected void AppendValue(CompositeSqlFragment builder, object value)
        {
            // Only the exact, case-sensitive text "NULL" becomes the keyword. "null", or any other
            // value, becomes a parameter.
            if (value is string && (string)value == "NULL")
                builder.Append("NULL");
            else
                builder.Append(Value(value));
        }

        private SqlFragment Value(object value)
        {
            DbParameter parameter = createParameter();
            // Names come from the list's count, giving p0, p1, …. A list that already has entries
            // continues from its count, so names in the list stay distinct.
            parameter.ParameterName = "p" + parameters.Count;
            // A null value is sent as DBNull.Value.
            parameter.Value = value ?? DBNull.Value;
            parameters.Add(parameter);
            CompositeSqlFragment builder = CreateSqlBuilder();
            // The ':' marker is the same one used for parameter references in the tree.
            builder.Append(":" + parameter.ParameterName);
            return builder;
        }

        private CompositeSqlFragment Scalar(DbExpression e)
        {
            CompositeSqlFragment builder = CreateSqlBuilder();
            Append(builder, e);
            return builder;
        }

        private void Append(CompositeSqlFragment builder, DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    builder.Append(VisitLiteral(new LiteralExpression(((DbConstantExpression)e).Value, PrimitiveKind.None)));
                    return;
                case DbExpressionKind.Null:
                    builder.Append("NULL");
                    return;
                case DbExpressionKind.ParameterReference:
                    builder.Append(":" + ((DbParameterReferenceExpression)e).ParameterName);
                    return;
                case DbExpressionKind.VariableReference:
                    builder.Append(Quote(symbolScopes.Lookup(((DbVariableReferenceExpression)e).VariableName).Name));
                    return;
                case DbExpressionKind.Property:
                {
                    var property = (DbPropertyExpression)e;
                    var variable = property.Instance as DbVariableReferenceExpression;
                    // A property of a join variable names one side of the join, and that side's
                    // alias is written. For example, j.o becomes `t1`, and j.o.Id becomes
                    // `t1`.`Id`.
                    var join = variable != null ? symbolScopes.Lookup(variable.VariableName) as JoinSymbol : null;
                    if (join != null)
                    {
                        builder.Append(Quote(join.Members[property.Property.Name].Name));
                        return;
                    }
                    Append(builder, property.Instance);
                    builder.Append(".");
                    builder.Append(Quote(property.Property.Name));
                    return;
                }
                // Every comparison and logical operator is fully parenthesized, so nesting never
                // depends on MySQL's operator precedence. For example: ((a = b) AND (c < d)).
                case DbExpressionKind.Equals: Binary(builder, (DbBinaryExpression)e, " = "); return;
                case DbExpressionKind.NotEquals: Binary(builder, (DbBinaryExpression)e, " <> "); return;
                case DbExpressionKind.LessThan: Binary(builder, (DbBinaryExpression)e, " < "); return;
                case DbExpressionKind.LessThanOrEquals: Binary(builder, (DbBinaryExpression)e, " <= "); return;
                case DbExpressionKind.GreaterThan: Binary(builder, (DbBinaryExpression)e, " > "); return;
                case DbExpressionKind.GreaterThanOrEquals: Binary(builder, (DbBinaryExpression)e, " >= "); return;
                case DbExpressionKind.And: Binary(builder, (DbBinaryExpression)e, " AND "); return;
                case DbExpressionKind.Or: Binary(builder, (DbBinaryExpression)e, " OR "); return;
                case DbExpressionKind.Plus: Arithmetic(builder, (DbArithmeticExpression)e, " + "); return;
                case DbExpressionKind.Minus: Arithmetic(builder, (DbArithmeticExpression)e, " - "); return;
                case DbExpressionKind.Multiply: Arithmetic(builder, (DbArithmeticExpression)e, " * "); return;
                case DbExpressionKind.Divide: Arithmetic(builder, (DbArithmeticExpression)e, " / "); return;
                case DbExpressionKind.Not:
                    builder.Append("NOT (");
                    Append(builder, ((DbNotExpression)e).Argument);
                    builder.Append(")");
                    return;
                case DbExpressionKind.IsEmpty:
                    builder.Append("(NOT EXISTS (");
                    builder.Append(ToSelect(((DbIsEmptyExpression)e).Argument));
                    builder.Append("))");
                    return;
                case DbExpressionKind.IsNull:
                    builder.Append("(");
                    Append(builder, ((DbIsNullExpression)e).Argument);
                    builder.Append(" IS NULL)");
                    return;
                case DbExpressionKind.Like:
                {
                    var like = (DbLikeExpression)e;
                    builder.Append("(");
                    Append(builder, like.Argument);
                    builder.Append(" LIKE ");
                    Append(builder, like.Pattern);
                    // ESCAPE is written only when the escape expression is not the null
                    // expression.
                    if (like.Escape.ExpressionKind != DbExpressionKind.Null)
                    {
                        builder.Append(" ESCAPE ");
                        Append(builder, like.Escape);
                    }
                    builder.Append(")");
                    return;
                }
                case DbExpressionKind.Cast:
                {
                    var cast = (DbCastExpression)e;
                    CompositeSqlFragment inner = Scalar(cast.Argument);
                    // The target kind is found by matching the EDM primitive kind's name. Kinds
                    // with no match are treated as String.
                    var type = new CastExpression(null, Kind(cast.ResultType));
                    WriteCastExpression(builder, inner, type);
                    return;
                }
                case DbExpressionKind.Case:
                {
                    var @case = (DbCaseExpression)e;
                    builder.Append("CASE");
                    for (int n = 0; n < @case.When.Count; n++)
                    {
                        builder.Append(" WHEN ");
                        Append(builder, @case.When[n]);
                        builder.Append(" THEN ");
                        Append(builder, @case.Then[n]);
                    }
                    // ELSE is always written.
                    builder.Append(" ELSE ");
                    Append(builder, @case.Else);
                    builder.Append(" END");
                    return;
                }
                case DbExpressionKind.Function:
                {
                    var function = (DbFunctionExpression)e;
                    // All arguments are turned into text before any choice is made, in argument
                    // order.
                    string[] arguments = function.Arguments.Select(a => Scalar(a).ToString()).ToArray();
                    string canonical = function.Function.NamespaceName == "Edm" ? Dialect.CanonicalFunction(function.Function.Name, arguments) : null;
                    // Concat and IndexOf are checked before the dialect's canonical table, so
                    // their entries in that table are never used.
                    if (function.Function.NamespaceName == "Edm" && function.Function.Name == "Concat")
                        builder.Append(Dialect.Concat(arguments[0], arguments[1]));
                    else if (function.Function.NamespaceName == "Edm" && function.Function.Name == "IndexOf")
                        builder.Append(Dialect.IndexOf(arguments[0], arguments[1]));
                    else if (canonical != null)
                        builder.Append(canonical);
                    else if (function.Function.NamespaceName == "Devart.Data.MySql" && function.Function.Name == "collate" && function.Arguments[1] is DbConstantExpression)
                        builder.Append("(" + arguments[0] + " COLLATE " + Quote((string)((DbConstantExpression)function.Arguments[1]).Value) + ")");
                    else if (function.Function.NamespaceName == "Devart.Data.MySql")
                        builder.Append(Dialect.StoreFunction(function.Function.Name, arguments));
                    else
                        builder.Append(function.Function.Name + "(" + string.Join(", ", arguments) + ")");
                    return;
                }
                default:
                    throw new NotSupportedException(string.Format("The expression '{0}' is not supported.", e.ExpressionKind));
            }
        }

        private void Binary(CompositeSqlFragment builder, DbBinaryExpression e, string op)
        {
            builder.Append("(");
            Append(builder, e.Left);
            builder.Append(op);
            Append(builder, e.Right);
            builder.Append(")");
        }

        private void Arithmetic(CompositeSqlFragment builder, DbArithmeticExpression e, string op)
        {
            builder.Append("(");
            Append(builder, e.Arguments[0]);
            builder.Append(op);
            Append(builder, e.Arguments[1]);
            builder.Append(")");
        }

        private static PrimitiveKind Kind(TypeUsage type)
        {
            var primitive = type.EdmType as PrimitiveType;
            PrimitiveKind kind;
            return primitive != null && Enum.TryParse(primitive.PrimitiveTypeKind.ToString(), out kind) ? kind : PrimitiveKind.String;
        }

        #endregion
    }
}

namespace Devart.Data.MySql.Entity
{
    using Devart.Common.Entity;

    internal class MySqlDialect : SqlDialect
    {
        public static readonly MySqlDialect Standard = new MySqlDialect();

        public override string Concat(string left, string right)
        {
            // Two-argument CONCAT is used for Edm Concat.
            return "CONCAT(" + left + ", " + right + ")";
        }

        public override string IndexOf(string value, string text)
        {
            // LOCATE returns a 1-based position, or 0 when the text is absent.
            return "LOCATE(" + value + ", " + text + ")";
        }

        // The functions of MySqlFunctions, MySqlJsonFunctions and MySqlTextFunctions that are no plain call in MySQL.
        public override string StoreFunction(string name, string[] arguments)
        {
            if (name == "like")
                return "(" + arguments[0] + " LIKE " + arguments[1] + (arguments.Length > 2 ? " ESCAPE " + arguments[2] : "") + ")";
            if (name == "json_extract_text")
                return "JSON_UNQUOTE(" + base.StoreFunction("JSON_EXTRACT", arguments) + ")";
            if (name.StartsWith("json_extract_as_", StringComparison.Ordinal))
                return "CAST(JSON_UNQUOTE(" + base.StoreFunction("JSON_EXTRACT", arguments) + ") AS " + JsonCastTypes[name.Substring("json_extract_as_".Length)] + ")";
            if (name.StartsWith("match_against", StringComparison.Ordinal))
            {
                string mode = name.Contains("_in_boolean_mode") ? " IN BOOLEAN MODE" : name.Contains("_with_query_expansion") ? " WITH QUERY EXPANSION" : "";
                // The last argument is the search text and every argument before it is a column.
                // For example, match_against_in_boolean_mode_as_bool(c1, c2, q) becomes (MATCH
                // (c1, c2) AGAINST (q IN BOOLEAN MODE) > 0).
                string match = "MATCH (" + string.Join(", ", arguments.Take(arguments.Length - 1)) + ") AGAINST (" + arguments[arguments.Length - 1] + mode + ")";
                return "(" + match + (name.EndsWith("_as_bool", StringComparison.Ordinal) ? " > 0)" : ")");
            }
            return base.StoreFunction(name, arguments);
        }

        // The canonical functions that LINQ's string, date and math members become.
        public override string CanonicalFunction(string name, string[] arguments)
        {
            switch (name)
            {
                case "StartsWith":
                    // The second argument must be found at position 1 of the first: LOCATE('ab',
                    // 'abc') = 1.
                    return "(LOCATE(" + arguments[1] + ", " + arguments[0] + ") = 1)";
                case "EndsWith":
                    // CHAR_LENGTH counts characters rather than bytes, so multibyte text compares
                    // the right number of trailing characters.
                    return "(RIGHT(" + arguments[0] + ", CHAR_LENGTH(" + arguments[1] + ")) = " + arguments[1] + ")";
                case "Contains":
                    return "(LOCATE(" + arguments[1] + ", " + arguments[0] + ") > 0)";
                case "Millisecond":
                    // MICROSECOND gives 0 to 999999, so 123456 gives 123.
                    return "(MICROSECOND(" + arguments[0] + ") DIV 1000)";
                case "Truncate":
                    // With no digit count, TRUNCATE cuts to 0 decimals.
                    return "TRUNCATE(" + arguments[0] + ", " + (arguments.Length > 1 ? arguments[1] : "0") + ")";
            }
            string function;
            // Null means the dialect has no spelling for the function, and the caller then writes
            // it as a plain call.
            return CanonicalNames.TryGetValue(name, out function) ? base.StoreFunction(function, arguments) : null;
        }

        /// <summary>
        /// Length maps to CHAR_LENGTH because MySQL's LENGTH counts bytes. Day maps to DAYOFMONTH.
        /// </summary>
        private static readonly Dictionary<string, string> CanonicalNames = new Dictionary<string, string>
        {
            { "ToUpper", "UPPER" }, { "ToLower", "LOWER" }, { "Trim", "TRIM" }, { "LTrim", "LTRIM" }, { "RTrim", "RTRIM" },
            { "Length", "CHAR_LENGTH" }, { "Substring", "SUBSTRING" }, { "Left", "LEFT" }, { "Right", "RIGHT" }, { "Replace", "REPLACE" }, { "Reverse", "REVERSE" },
            { "Year", "YEAR" }, { "Month", "MONTH" }, { "Day", "DAYOFMONTH" }, { "Hour", "HOUR" }, { "Minute", "MINUTE" }, { "Second", "SECOND" }, { "DayOfYear", "DAYOFYEAR" },
            { "CurrentDateTime", "NOW" }, { "CurrentUtcDateTime", "UTC_TIMESTAMP" }, { "CurrentDateTimeOffset", "NOW" },
            { "Abs", "ABS" }, { "Ceiling", "CEILING" }, { "Floor", "FLOOR" }, { "Round", "ROUND" }, { "Power", "POWER" }
        };

        /// <summary>
        /// DECIMAL(65, 30) uses MySQL's largest precision and scale. DATETIME(6) keeps
        /// microseconds.
        /// </summary>
        private static readonly Dictionary<string, string> JsonCastTypes = new Dictionary<string, string>
        {
            { "byte", "UNSIGNED" }, { "sbyte", "SIGNED" }, { "int16", "SIGNED" }, { "int32", "SIGNED" }, { "int64", "SIGNED" },
            { "single", "DOUBLE" }, { "double", "DOUBLE" }, { "decimal", "DECIMAL(65, 30)" }, { "datetime", "DATETIME(6)" }
        };
    }
}
