// Own code (stand-in for the providers' full query engine): writes the SQL of an Entity Framework query tree as
// nested SELECT statements. Provider translators (PgSqlExpressionTranslator, part 009) supply the LIMIT/OFFSET,
// LIKE, typed NULL, quoting and literal rules through the virtual members below.
using System;
using System.Collections.Generic;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Devart.Common.Entity
{
    /// <summary>
    /// ToString renders anew on every call, so it shows the fragment's state at that moment.
    /// </summary>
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

    /// <summary>
    /// Parts are kept as objects and rendered only in WriteSql. A SelectStatement appended here and
    /// changed afterwards, for example given a WHERE, is written with its later state. Other parts
    /// go through StringBuilder.Append(object): their ToString is used, and null adds nothing.
    /// </summary>
    internal class SqlBuilder : SqlFragment
    {
        private readonly List<object> parts = new List<object>();

        public void Append(object part)
        {
            parts.Add(part);
        }

        /// <summary>
        /// Counts parts, not text, so an appended empty string already makes the builder non-empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return parts.Count == 0; }
        }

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

    // The alias a FROM item goes by.
    internal class FromSymbol
    {
        public FromSymbol(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    // The rows of a join: each input's variable name bound to the alias of its FROM item.
    internal class JoinSymbol : FromSymbol
    {
        public JoinSymbol(string name) : base(name)
        {
            Members = new Dictionary<string, FromSymbol>();
        }

        public Dictionary<string, FromSymbol> Members { get; private set; }
    }

    // Nested scopes of variable names bound to FROM aliases.
    internal class SymbolScope
    {
        private readonly List<Dictionary<string, FromSymbol>> scopes = new List<Dictionary<string, FromSymbol>>();

        public void Enter()
        {
            scopes.Add(new Dictionary<string, FromSymbol>());
        }

        public void Exit()
        {
            scopes.RemoveAt(scopes.Count - 1);
        }

        public void Add(string name, FromSymbol symbol)
        {
            scopes[scopes.Count - 1][name] = symbol;
        }

        public FromSymbol Lookup(string name)
        {
            for (int i = scopes.Count - 1; i >= 0; i--)
            {
                FromSymbol symbol;
                if (scopes[i].TryGetValue(name, out symbol))
                    return symbol;
            }
            return null;
        }
    }

    internal class SelectStatement : SqlFragment
    {
        private readonly ExpressionTranslator translator;

        public SelectStatement(ExpressionTranslator translator)
        {
            this.translator = translator;
            Where = new List<SqlFragment>();
            OrderBy = new SqlBuilder();
        }

        public SqlBuilder Columns { get; set; }
        public bool IsDistinct { get; set; }
        public SqlFragment From { get; set; }
        public FromSymbol FromAlias { get; set; }
        public List<SqlFragment> Where { get; private set; }
        public SqlBuilder OrderBy { get; private set; }
        public SqlBuilder GroupBy { get; set; }

        // True when nothing but the FROM item is set yet.
        public virtual bool HasLimit
        {
            get { return false; }
        }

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
            // A join's own alias is not written, because each of its inputs already carries its
            // own AS alias in the FROM text.
            if (FromAlias != null && !(FromAlias is JoinSymbol))
                sql.Append(" AS ").Append(translator.QuoteAlias(FromAlias.Name));
            // Every predicate is parenthesized and joined with AND, so two filters give " WHERE
            // (a) AND (b)".
            for (int i = 0; i < Where.Count; i++)
            {
                sql.Append(i == 0 ? " WHERE " : " AND ");
                sql.Append('(');
                Where[i].WriteSql(sql);
                sql.Append(')');
            }
            if (GroupBy != null)
            {
                sql.Append(" GROUP BY ");
                GroupBy.WriteSql(sql);
            }
            if (!OrderBy.IsEmpty)
            {
                sql.Append(" ORDER BY ");
                OrderBy.WriteSql(sql);
            }
            // A hook where a derived statement writes clauses that must follow ORDER BY.
            WriteTail(sql);
        }

        protected virtual void WriteTail(StringBuilder sql)
        {
        }
    }

    // A part of the query tree as the provider tree carries it.
    internal class StoreTreeNode : SqlExpression
    {
        public StoreTreeNode(DbExpression expression) : base(SqlExpressionKind.Other)
        {
            Expression = expression;
        }

        public DbExpression Expression { get; private set; }
    }

    internal abstract class FunctionTranslator
    {
        protected FunctionTranslator(ExpressionTranslator translator)
        {
            Translator = translator;
        }

        protected ExpressionTranslator Translator { get; private set; }

        // Canonical functions by name; store functions keep their own name.
        public virtual void Translate(SqlBuilder builder, DbFunctionExpression e)
        {
            string name = e.Function.Name;
            // Only the Edm namespace is mapped. Edm names not listed below fall through and are
            // written under their own name.
            if (e.Function.NamespaceName == "Edm")
            {
                switch (name)
                {
                    case "Concat":
                        builder.Append("(");
                        Translator.AppendExpression(builder, e.Arguments[0]);
                        builder.Append(" || ");
                        Translator.AppendExpression(builder, e.Arguments[1]);
                        builder.Append(")");
                        return;
                    case "IndexOf":
                        // strpos takes the searched string first, hence the swapped arguments. It
                        // counts from 1 and gives 0 when nothing is found, e.g. strpos('abc', 'c')
                        // = 3.
                        AppendCall(builder, "strpos", e.Arguments[1], e.Arguments[0]);
                        return;
                    case "StartsWith":
                        builder.Append("(");
                        // Position 1 means the string begins with the prefix: strpos('abcd', 'ab')
                        // = 1.
                        AppendCall(builder, "strpos", e.Arguments[0], e.Arguments[1]);
                        builder.Append(" = 1)");
                        return;
                    case "Contains":
                        builder.Append("(");
                        AppendCall(builder, "strpos", e.Arguments[0], e.Arguments[1]);
                        builder.Append(" > 0)");
                        return;
                    case "EndsWith":
                        // Compares the last length(suffix) characters with the suffix:
                        // right('abcd', 2) = 'cd'.
                        builder.Append("(right(");
                        Translator.AppendExpression(builder, e.Arguments[0]);
                        builder.Append(", ");
                        AppendCall(builder, "length", e.Arguments[1]);
                        builder.Append(") = ");
                        Translator.AppendExpression(builder, e.Arguments[1]);
                        builder.Append(")");
                        return;
                    case "Year":
                    case "Month":
                    case "Day":
                    case "Hour":
                    case "Minute":
                        // The upper-cased canonical name is the EXTRACT field, e.g. Month becomes
                        // MONTH.
                        AppendDatePart(builder, name.ToUpperInvariant(), e.Arguments[0]);
                        return;
                    case "DayOfYear":
                        // DOY is the day of the year, from 1 to 366.
                        AppendDatePart(builder, "DOY", e.Arguments[0]);
                        return;
                    case "Second":
                        // EXTRACT gives the seconds with their fraction.
                        builder.Append("CAST(floor(EXTRACT(SECOND FROM ");
                        Translator.AppendExpression(builder, e.Arguments[0]);
                        // floor comes before the cast because the int cast rounds: 12.75 s gives
                        // 12, not 13.
                        builder.Append(")) AS int)");
                        return;
                    case "Millisecond":
                        // EXTRACT(MILLISECONDS) includes the whole seconds: 12.75 s gives 12750,
                        // and % 1000 keeps 750.
                        builder.Append("(CAST(floor(EXTRACT(MILLISECONDS FROM ");
                        Translator.AppendExpression(builder, e.Arguments[0]);
                        builder.Append(")) AS int) % 1000)");
                        return;
                    case "CurrentDateTime":
                        // LOCALTIMESTAMP is the session's local time, without a zone.
                        builder.Append("LOCALTIMESTAMP");
                        return;
                    case "CurrentUtcDateTime":
                        // The current time in UTC, as a timestamp without a zone.
                        builder.Append("(now() AT TIME ZONE 'UTC')");
                        return;
                    case "CurrentDateTimeOffset":
                        // CURRENT_TIMESTAMP keeps its zone, which matches DateTimeOffset.
                        builder.Append("CURRENT_TIMESTAMP");
                        return;
                    // These canonical names map to PostgreSQL functions that take the same
                    // arguments, e.g. Trim becomes btrim.
                    case "ToUpper": name = "upper"; break;
                    case "ToLower": name = "lower"; break;
                    case "Length": name = "length"; break;
                    case "Trim": name = "btrim"; break;
                    case "LTrim": name = "ltrim"; break;
                    case "RTrim": name = "rtrim"; break;
                    case "Substring": name = "substr"; break;
                    case "Left": name = "left"; break;
                    case "Right": name = "right"; break;
                    case "Replace": name = "replace"; break;
                    case "Reverse": name = "reverse"; break;
                    case "Abs": name = "abs"; break;
                    case "Round": name = "round"; break;
                    case "Ceiling": name = "ceiling"; break;
                    case "Floor": name = "floor"; break;
                    case "Truncate": name = "trunc"; break;
                    case "Power": name = "power"; break;
                }
            }
            // Store functions and the renamed functions above are written unquoted, with their
            // arguments in tree order.
            AppendCall(builder, name, e.Arguments.ToArray());
        }

        // EXTRACT gives a numeric, while the canonical date parts are Int32.
        private void AppendDatePart(SqlBuilder builder, string field, DbExpression argument)
        {
            builder.Append("CAST(EXTRACT(" + field + " FROM ");
            Translator.AppendExpression(builder, argument);
            builder.Append(") AS int)");
        }

        protected void AppendCall(SqlBuilder builder, string name, params DbExpression[] arguments)
        {
            builder.Append(name);
            builder.Append("(");
            for (int i = 0; i < arguments.Length; i++)
            {
                if (i > 0)
                    builder.Append(", ");
                Translator.AppendExpression(builder, arguments[i]);
            }
            builder.Append(")");
        }
    }

    internal abstract class ExpressionTranslator
    {
        private readonly ServerVersionBase dialect;
        private FunctionTranslator functions;
        private ProviderOperators operators;
        private PropertyNameMapper names;
        protected readonly Stack<SelectStatement> selectStatementStack = new Stack<SelectStatement>();
        protected readonly SymbolScope symbolScope = new SymbolScope();
        /// <summary>
        /// Aliases t0, t1, ... keep counting across Translate calls on one instance.
        /// </summary>
        private int aliasCount;

        protected ExpressionTranslator(ServerVersionBase dialect)
        {
            this.dialect = dialect;
            // The outermost scope is entered here and never left, so a top-level Add works without
            // a prior Enter.
            symbolScope.Enter();
        }

        public ServerVersionBase Dialect
        {
            get { return dialect; }
        }

        // Where the values of the query go as parameters.
        public ParameterBinder Binding { get; set; }

        protected abstract FunctionTranslator CreateFunctionTranslator();

        protected abstract ProviderOperators CreateProviderOperators();

        protected abstract PropertyNameMapper ProviderServices();

        protected virtual SelectStatement CreateSelectStatement()
        {
            return new SelectStatement(this);
        }

        protected SqlBuilder CreateSqlBuilder()
        {
            return new SqlBuilder();
        }

        private PropertyNameMapper Names
        {
            // Created on first use and then kept.
            get { return names ?? (names = ProviderServices()); }
        }

        protected ProviderOperators Operators
        {
            get { return operators ?? (operators = CreateProviderOperators()); }
        }

        internal string QuoteAlias(string name)
        {
            return Names.QuoteColumn(name);
        }

        // The SQL of a query command tree.
        public string Translate(DbQueryCommandTree tree)
        {
            // Binding must be set before this call whenever the tree holds constants or
            // parameters.
            SelectStatement select = ToSelect(tree.Query);
            return select.ToString();
        }

        #region Relational nodes

        /// <summary>
        /// Each case returns a select whose FromAlias names its rows for the variables bound over
        /// it.
        /// </summary>
        private SelectStatement ToSelect(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                {
                    SelectStatement select = CreateSelectStatement();
                    var builder = CreateSqlBuilder();
                    builder.Append(TableName(((DbScanExpression)e).Target));
                    select.From = builder;
                    select.FromAlias = new FromSymbol(NewAlias());
                    return select;
                }
                case DbExpressionKind.Filter:
                {
                    var filter = (DbFilterExpression)e;
                    // A WHERE may join the input's own select only when that select has no column
                    // list (the predicate refers to the input's rows), no limit (the WHERE would
                    // run before the limit and change the rows it keeps), and no DISTINCT.
                    // Otherwise the input is wrapped.
                    SelectStatement select = BindInput(filter.Input, s => s.Columns == null && !s.HasLimit && !s.IsDistinct);
                    select.Where.Add(Scalar(filter.Predicate));
                    // Exit only after the predicate is written, because variable names are looked
                    // up while AppendExpression runs, not later.
                    symbolScope.Exit();
                    return select;
                }
                case DbExpressionKind.Project:
                {
                    var project = (DbProjectExpression)e;
                    // A projection does not change which rows a limit keeps, so a limited select
                    // can take columns. A select that already has a column list or DISTINCT
                    // cannot.
                    SelectStatement select = BindInput(project.Input, s => s.Columns == null && !s.IsDistinct);
                    select.Columns = Columns(project.Projection);
                    symbolScope.Exit();
                    return select;
                }
                case DbExpressionKind.Sort:
                {
                    var sort = (DbSortExpression)e;
                    // ORDER BY on a limited select would change which rows the limit keeps.
                    SelectStatement select = BindInput(sort.Input, s => s.Columns == null && !s.HasLimit && !s.IsDistinct);
                    AppendSortKeys(select.OrderBy, sort.SortOrder);
                    symbolScope.Exit();
                    return select;
                }
                case DbExpressionKind.Distinct:
                {
                    SelectStatement select = ToSelect(((DbDistinctExpression)e).Argument);
                    // DISTINCT on a limited select would apply before the limit and change its
                    // rows, so such a select is wrapped first.
                    if (select.IsDistinct || select.HasLimit)
                        select = Wrap(select, NewAlias());
                    select.IsDistinct = true;
                    return select;
                }
                case DbExpressionKind.Limit:
                {
                    var limit = (DbLimitExpression)e;
                    // Limit and Skip are written by the provider translator. Their parts travel as
                    // StoreTreeNode, which VisitInput and TranslateLimitValue unwrap.
                    return (SelectStatement)VisitIsNull(new LimitExpression(new StoreTreeNode(limit.Argument), new StoreTreeNode(limit.Limit)));
                }
                case DbExpressionKind.Skip:
                {
                    var skip = (DbSkipExpression)e;
                    var sortOrder = skip.SortOrder.Select(k => new SortClause(new StoreTreeNode(k.Expression), k.Ascending)).ToList();
                    return (SelectStatement)VisitPropertyBinding(new SkipExpression(new ExpressionBinding(new StoreTreeNode(skip.Input.Expression), skip.Input.VariableName), sortOrder, new StoreTreeNode(skip.Count)));
                }
                case DbExpressionKind.GroupBy:
                    return GroupBy((DbGroupByExpression)e);
                case DbExpressionKind.CrossJoin:
                    // No condition is passed, so no ON clause is written.
                    return (SelectStatement)TranslateJoin(((DbCrossJoinExpression)e).Inputs.Select(i => new ExpressionBinding(new StoreTreeNode(i.Expression), i.VariableName)).ToList(), SqlExpressionKind.CrossJoin, "CROSS JOIN", null);
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.FullOuterJoin:
                {
                    var join = (DbJoinExpression)e;
                    var kind = e.ExpressionKind == DbExpressionKind.InnerJoin ? SqlExpressionKind.InnerJoin : e.ExpressionKind == DbExpressionKind.LeftOuterJoin ? SqlExpressionKind.LeftOuterJoin : SqlExpressionKind.FullOuterJoin;
                    string text = kind == SqlExpressionKind.InnerJoin ? "INNER JOIN" : kind == SqlExpressionKind.LeftOuterJoin ? "LEFT OUTER JOIN" : "FULL OUTER JOIN";
                    var inputs = new List<ExpressionBinding> { new ExpressionBinding(new StoreTreeNode(join.Left.Expression), join.Left.VariableName), new ExpressionBinding(new StoreTreeNode(join.Right.Expression), join.Right.VariableName) };
                    return (SelectStatement)TranslateJoin(inputs, kind, text, new StoreTreeNode(join.JoinCondition));
                }
                case DbExpressionKind.CrossApply:
                case DbExpressionKind.OuterApply:
                {
                    var apply = (DbApplyExpression)e;
                    // The base VisitSetClause throws NotSupportedException; a provider may
                    // override it.
                    return (SelectStatement)VisitSetClause(new RowSetExpression(e.ExpressionKind == DbExpressionKind.CrossApply ? SqlExpressionKind.CrossApply : SqlExpressionKind.OuterApply,
                        new ExpressionBinding(new StoreTreeNode(apply.Input.Expression), apply.Input.VariableName), new ExpressionBinding(new StoreTreeNode(apply.Apply.Expression), apply.Apply.VariableName)));
                }
                case DbExpressionKind.NewInstance:
                {
                    // A collection of values ({1}, the one row Any and All project over): one SELECT per element.
                    var rows = CreateSqlBuilder();
                    var elements = ((DbNewInstanceExpression)e).Arguments;
                    for (int i = 0; i < elements.Count; i++)
                    {
                        // Two elements give "(SELECT a UNION ALL SELECT b)". The derived table
                        // then gets its own alias.
                        rows.Append(i == 0 ? "(SELECT " : " UNION ALL SELECT ");
                        rows.Append(Columns(elements[i]));
                    }
                    rows.Append(")");
                    SelectStatement select = CreateSelectStatement();
                    select.From = rows;
                    select.FromAlias = new FromSymbol(NewAlias());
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
            // A GROUP BY over a select that already projects, limits, de-duplicates or groups
            // would change that select's result, so such a select is wrapped first.
            if (select.Columns != null || select.HasLimit || select.IsDistinct || select.GroupBy != null)
                select = Wrap(select, NewAlias());
            symbolScope.Enter();
            // Keys use the input variable and aggregates use the group variable; both name the
            // same rows.
            symbolScope.Add(group.Input.VariableName, select.FromAlias);
            symbolScope.Add(group.Input.GroupVariableName, select.FromAlias);
            // The result row's properties list the keys first, then the aggregates, matched by
            // position through n.
            var properties = ((RowType)((CollectionType)group.ResultType.EdmType).TypeUsage.EdmType).Properties;
            var columns = CreateSqlBuilder();
            var keys = CreateSqlBuilder();
            int n = 0;
            foreach (DbExpression key in group.Keys)
            {
                if (n > 0)
                {
                    columns.Append(", ");
                    keys.Append(", ");
                }
                SqlBuilder sql = Scalar(key);
                keys.Append(sql);
                columns.Append(sql);
                columns.Append(" AS ");
                columns.Append(Names.GetAlias(properties[n++].Name));
            }
            foreach (DbFunctionAggregate aggregate in group.Aggregates)
            {
                if (n > 0)
                    columns.Append(", ");
                // BigCount becomes count. Other aggregate names are written unquoted as they are,
                // and PostgreSQL folds unquoted names to lower case, e.g. Sum becomes sum.
                string name = aggregate.Function.NamespaceName == "Edm" && aggregate.Function.Name == "BigCount" ? "count" : aggregate.Function.Name;
                columns.Append(name + "(" + (aggregate.Distinct ? "DISTINCT " : ""));
                for (int i = 0; i < aggregate.Arguments.Count; i++)
                {
                    if (i > 0)
                        columns.Append(", ");
                    AppendExpression(columns, aggregate.Arguments[i]);
                }
                columns.Append(") AS ");
                columns.Append(Names.GetAlias(properties[n++].Name));
            }
            symbolScope.Exit();
            select.Columns = columns;
            // With no keys, no GROUP BY is written, so the aggregates run over all rows and give
            // one row.
            if (group.Keys.Count > 0)
                select.GroupBy = keys;
            return select;
        }

        // The select a binding's variable reads from: the input's own when it can take the next clause, else a
        // new one over it. The variable stays bound in a new scope until the caller exits it.
        private SelectStatement BindInput(DbExpressionBinding input, Func<SelectStatement, bool> canExtend)
        {
            SelectStatement select = ToSelect(input.Expression);
            if (!canExtend(select))
                select = Wrap(select, NewAlias());
            symbolScope.Enter();
            symbolScope.Add(input.VariableName, select.FromAlias);
            return select;
        }

        private SelectStatement Wrap(SelectStatement inner, string alias)
        {
            SelectStatement select = CreateSelectStatement();
            var builder = CreateSqlBuilder();
            builder.Append("(");
            // The inner select goes in as a fragment and is rendered only when the outer select is
            // written.
            builder.Append(inner);
            builder.Append(")");
            select.From = builder;
            select.FromAlias = new FromSymbol(alias);
            return select;
        }

        private string NewAlias()
        {
            return "t" + (aliasCount++);
        }

        /// <summary>
        /// A non-empty Table metadata value replaces the set's name, and a non-empty Schema is
        /// prefixed. For example, Schema s and set Orders give quoted s, a dot, then quoted Orders.
        /// </summary>
        private string TableName(EntitySetBase set)
        {
            MetadataProperty property;
            string schema = set.MetadataProperties.TryGetValue("Schema", false, out property) ? property.Value as string : null;
            string table = set.MetadataProperties.TryGetValue("Table", false, out property) ? property.Value as string : null;
            string name = Names.QuoteColumn(string.IsNullOrEmpty(table) ? set.Name : table);
            return string.IsNullOrEmpty(schema) ? name : Names.QuoteColumn(schema) + "." + name;
        }

        private SqlBuilder Columns(DbExpression projection)
        {
            var builder = CreateSqlBuilder();
            var row = projection as DbNewInstanceExpression;
            // A projection that is not a row writes one expression, with no alias.
            if (row == null)
            {
                AppendExpression(builder, projection);
                return builder;
            }
            var properties = ((RowType)row.ResultType.EdmType).Properties;
            for (int i = 0; i < row.Arguments.Count; i++)
            {
                if (i > 0)
                    builder.Append(", ");
                AppendExpression(builder, row.Arguments[i]);
                builder.Append(" AS ");
                builder.Append(Names.GetAlias(properties[i].Name));
            }
            return builder;
        }

        private void AppendSortKeys(SqlBuilder orderBy, IEnumerable<DbSortClause> keys)
        {
            AddSortKeys(orderBy, keys.Select(k => new SortClause(new StoreTreeNode(k.Expression), k.Ascending)).ToList());
        }

        protected void AddSortKeys(SqlBuilder orderBy, IList<SortClause> keys)
        {
            foreach (SortClause key in keys)
            {
                // The comma test reads orderBy itself, so keys added later follow the keys already
                // there. Each key must hold a StoreTreeNode.
                if (!orderBy.IsEmpty)
                    orderBy.Append(", ");
                orderBy.Append(Scalar(((StoreTreeNode)key.Key).Expression));
                orderBy.Append(key.Ascending ? " ASC" : " DESC");
            }
        }

        // The select of an input node (a part of the tree kept in a StoreTreeNode).
        protected SqlFragment VisitInput(SqlExpression input, bool bindVariables)
        {
            return ToSelect(((StoreTreeNode)input).Expression);
        }

        protected SqlFragment VisitInputExpression(SqlExpression input, string variableName, SqlExpression inputExpression, out FromSymbol fromSymbol)
        {
            SelectStatement select = ToSelect(((StoreTreeNode)input).Expression);
            fromSymbol = select.FromAlias;
            return select;
        }

        // Whether a LIMIT or OFFSET can go on the select itself.
        protected bool IsCompatible(SelectStatement select, SqlExpressionKind kind)
        {
            // The same test a Filter applies before adding a WHERE.
            return select.Columns == null && !select.HasLimit && !select.IsDistinct;
        }

        protected SqlFragment WrapInSelect(SelectStatement select, string alias, SqlExpression input, out FromSymbol fromSymbol)
        {
            // The alias "top" is replaced by a fresh one; any other alias is kept.
            SelectStatement wrapped = Wrap(select, alias == "top" ? NewAlias() : alias);
            fromSymbol = wrapped.FromAlias;
            return wrapped;
        }

        protected void AddFromSymbol(SelectStatement select, string name, FromSymbol symbol)
        {
            AddFromSymbol(select, name, symbol, true);
        }

        protected void AddFromSymbol(SelectStatement select, string name, FromSymbol symbol, bool addToScope)
        {
            if (addToScope)
                symbolScope.Add(name, symbol);
        }

        protected SqlFragment TranslateLimitValue(SqlExpression value)
        {
            return Scalar(((StoreTreeNode)value).Expression);
        }

        // FROM input AS t1 <joinText> input AS t2 [ON condition]; each input sees the variables of those before it
        // (LATERAL), and the join's variable reaches each side through its JoinSymbol.
        protected SqlFragment TranslateJoin(IList<ExpressionBinding> inputs, SqlExpressionKind kind, string joinText, SqlExpression condition)
        {
            // The join's own alias is taken but never written; each input gets its own alias
            // below.
            var symbol = new JoinSymbol(NewAlias());
            var from = CreateSqlBuilder();
            // One scope covers all inputs, so later inputs and the ON condition see the variables
            // of earlier ones.
            symbolScope.Enter();
            for (int i = 0; i < inputs.Count; i++)
            {
                if (i > 0)
                    from.Append(" " + joinText + " ");
                DbExpression input = ((StoreTreeNode)inputs[i].Expression).Expression;
                var scan = input as DbScanExpression;
                string alias = NewAlias();
                // A scan goes in as its table; any other input goes in as a derived table.
                if (scan != null)
                    from.Append(TableName(scan.Target));
                else
                {
                    from.Append("(");
                    from.Append(ToSelect(input));
                    from.Append(")");
                }
                from.Append(" AS " + QuoteAlias(alias));
                // Members bind each input variable to its alias, and references through the join's
                // variable resolve here.
                symbol.Members[inputs[i].VariableName] = new FromSymbol(alias);
                symbolScope.Add(inputs[i].VariableName, symbol.Members[inputs[i].VariableName]);
            }
            var store = condition as StoreTreeNode;
            var constant = condition as ConstantExpression;
            // A StoreTreeNode gives ON with its predicate, a boolean constant gives ON true or ON
            // false, and no condition gives no ON clause. A constant whose value is not bool
            // throws InvalidCastException.
            if (store != null)
            {
                from.Append(" ON ");
                from.Append(Scalar(store.Expression));
            }
            else if (constant != null)
                from.Append(" ON " + ((bool)constant.Value ? "true" : "false"));
            // Left only after the condition is written, because its variable names are looked up
            // while writing.
            symbolScope.Exit();
            SelectStatement select = CreateSelectStatement();
            select.From = from;
            select.FromAlias = symbol;
            return select;
        }

        public virtual SqlFragment VisitSetClause(RowSetExpression expression)
        {
            throw new NotSupportedException(expression.ExpressionKind.ToString());
        }

        public abstract SqlFragment VisitPropertyBinding(SkipExpression expression);

        public abstract SqlFragment VisitIsNull(LimitExpression expression);

        #endregion

        #region Scalar nodes

        private SqlBuilder Scalar(DbExpression e)
        {
            var builder = CreateSqlBuilder();
            AppendExpression(builder, e);
            return builder;
        }

        internal void AppendExpression(SqlBuilder builder, DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    // Every constant goes as a parameter, never as literal text.
                    AppendParameter(builder, ((DbConstantExpression)e).Value);
                    return;
                case DbExpressionKind.Null:
                    // The NULL's type goes along so the provider can write the typed form.
                    builder.Append(VisitVariable(new NullExpression(KindOf(e.ResultType), 0)));
                    return;
                case DbExpressionKind.ParameterReference:
                    builder.Append(Binding.ParameterPrefix + ((DbParameterReferenceExpression)e).ParameterName);
                    return;
                case DbExpressionKind.VariableReference:
                {
                    // The variable must be bound in some scope. An unbound name gives a null
                    // symbol and a NullReferenceException.
                    FromSymbol symbol = symbolScope.Lookup(((DbVariableReferenceExpression)e).VariableName);
                    builder.Append(QuoteAlias(symbol.Name));
                    return;
                }
                case DbExpressionKind.Property:
                {
                    var property = (DbPropertyExpression)e;
                    var variable = property.Instance as DbVariableReferenceExpression;
                    // On a join variable, the property names one of the join's inputs and resolves
                    // to that input's alias. With inputs a and b bound to t4 and t5, j.b is
                    // written as "t5".
                    var join = variable != null ? symbolScope.Lookup(variable.VariableName) as JoinSymbol : null;
                    if (join != null)
                    {
                        builder.Append(QuoteAlias(join.Members[property.Property.Name].Name));
                        return;
                    }
                    AppendExpression(builder, property.Instance);
                    builder.Append(".");
                    builder.Append(Names.QuoteColumn(property.Property.Name));
                    return;
                }
                // Every binary operator is parenthesized so the SQL keeps the tree's grouping
                // whatever surrounds it: (a + b) * c becomes ((a + b) * c).
                case DbExpressionKind.Equals: AppendBinary(builder, (DbBinaryExpression)e, " = "); return;
                case DbExpressionKind.NotEquals: AppendBinary(builder, (DbBinaryExpression)e, " <> "); return;
                case DbExpressionKind.LessThan: AppendBinary(builder, (DbBinaryExpression)e, " < "); return;
                case DbExpressionKind.LessThanOrEquals: AppendBinary(builder, (DbBinaryExpression)e, " <= "); return;
                case DbExpressionKind.GreaterThan: AppendBinary(builder, (DbBinaryExpression)e, " > "); return;
                case DbExpressionKind.GreaterThanOrEquals: AppendBinary(builder, (DbBinaryExpression)e, " >= "); return;
                case DbExpressionKind.And: AppendBinary(builder, (DbBinaryExpression)e, " AND "); return;
                case DbExpressionKind.Or: AppendBinary(builder, (DbBinaryExpression)e, " OR "); return;
                case DbExpressionKind.Plus: AppendArithmetic(builder, (DbArithmeticExpression)e, " + "); return;
                case DbExpressionKind.Minus: AppendArithmetic(builder, (DbArithmeticExpression)e, " - "); return;
                case DbExpressionKind.Multiply: AppendArithmetic(builder, (DbArithmeticExpression)e, " * "); return;
                case DbExpressionKind.Divide: AppendArithmetic(builder, (DbArithmeticExpression)e, " / "); return;
                case DbExpressionKind.Modulo: AppendArithmetic(builder, (DbArithmeticExpression)e, " % "); return;
                case DbExpressionKind.UnaryMinus:
                    builder.Append("(-");
                    AppendExpression(builder, ((DbArithmeticExpression)e).Arguments[0]);
                    builder.Append(")");
                    return;
                case DbExpressionKind.Not:
                    builder.Append("NOT (");
                    AppendExpression(builder, ((DbNotExpression)e).Argument);
                    builder.Append(")");
                    return;
                case DbExpressionKind.IsEmpty:
                    builder.Append("(NOT EXISTS (");
                    builder.Append(ToSelect(((DbIsEmptyExpression)e).Argument));
                    builder.Append("))");
                    return;
                case DbExpressionKind.IsNull:
                    builder.Append("(");
                    AppendExpression(builder, ((DbIsNullExpression)e).Argument);
                    builder.Append(" IS NULL)");
                    return;
                case DbExpressionKind.Like:
                {
                    var like = (DbLikeExpression)e;
                    builder.Append("(");
                    AppendExpression(builder, like.Argument);
                    AppendLikeOperator(builder, new LikeExpression(new StoreTreeNode(like.Argument), new StoreTreeNode(like.Pattern), new StoreTreeNode(like.Escape)));
                    AppendExpression(builder, like.Pattern);
                    // ESCAPE is written only when the escape is not a NULL expression.
                    if (like.Escape.ExpressionKind != DbExpressionKind.Null)
                    {
                        builder.Append(" ESCAPE ");
                        AppendExpression(builder, like.Escape);
                    }
                    builder.Append(")");
                    return;
                }
                case DbExpressionKind.Cast:
                {
                    var cast = (DbCastExpression)e;
                    builder.Append("CAST(");
                    AppendExpression(builder, cast.Argument);
                    builder.Append(" AS ");
                    builder.Append(StoreTypeName(cast.ResultType));
                    builder.Append(")");
                    return;
                }
                case DbExpressionKind.Case:
                {
                    var @case = (DbCaseExpression)e;
                    // WHEN and THEN are paired by index, and ELSE is always written.
                    builder.Append("CASE");
                    for (int i = 0; i < @case.When.Count; i++)
                    {
                        builder.Append(" WHEN ");
                        AppendExpression(builder, @case.When[i]);
                        builder.Append(" THEN ");
                        AppendExpression(builder, @case.Then[i]);
                    }
                    builder.Append(" ELSE ");
                    AppendExpression(builder, @case.Else);
                    builder.Append(" END");
                    return;
                }
                case DbExpressionKind.Function:
                {
                    var function = (DbFunctionExpression)e;
                    // The test receives only the namespace and name, with no arguments. A
                    // concatenation then takes exactly two arguments.
                    if (IsConcatFunction(new EdmFunctionExpression(function.Function.NamespaceName, function.Function.Name, new List<SqlExpression>())))
                    {
                        builder.Append("(");
                        AppendExpression(builder, function.Arguments[0]);
                        builder.Append(" || ");
                        AppendExpression(builder, function.Arguments[1]);
                        builder.Append(")");
                        return;
                    }
                    (functions ?? (functions = CreateFunctionTranslator())).Translate(builder, function);
                    return;
                }
                default:
                    throw new NotSupportedException(string.Format("The expression '{0}' is not supported.", e.ExpressionKind));
            }
        }

        private void AppendBinary(SqlBuilder builder, DbBinaryExpression e, string op)
        {
            builder.Append("(");
            AppendExpression(builder, e.Left);
            builder.Append(op);
            AppendExpression(builder, e.Right);
            builder.Append(")");
        }

        private void AppendArithmetic(SqlBuilder builder, DbArithmeticExpression e, string op)
        {
            builder.Append("(");
            AppendExpression(builder, e.Arguments[0]);
            builder.Append(op);
            AppendExpression(builder, e.Arguments[1]);
            builder.Append(")");
        }

        // SQL text of a value the translator writes itself (NULL).
        protected void AppendValue(SqlBuilder builder, object value)
        {
            builder.Append(value);
        }

        // A value of the query goes as a parameter.
        private void AppendParameter(SqlBuilder builder, object value)
        {
            // The parameter's kind comes from the value's CLR type; null and unlisted types go as
            // String.
            DbParameterBase parameter = Binding.AddParameter(new ConstantExpression(value, KindOf(value)));
            builder.Append(Binding.ParameterPrefix + parameter.ParameterName);
        }

        internal static SqlPrimitiveKind KindOf(object value)
        {
            if (value is int) return SqlPrimitiveKind.Int32;
            if (value is long) return SqlPrimitiveKind.Int64;
            if (value is short) return SqlPrimitiveKind.Int16;
            if (value is byte) return SqlPrimitiveKind.Byte;
            if (value is bool) return SqlPrimitiveKind.Boolean;
            if (value is decimal) return SqlPrimitiveKind.Decimal;
            if (value is double) return SqlPrimitiveKind.Double;
            if (value is float) return SqlPrimitiveKind.Single;
            if (value is DateTime) return SqlPrimitiveKind.DateTime;
            if (value is DateTimeOffset) return SqlPrimitiveKind.DateTimeOffset;
            if (value is TimeSpan) return SqlPrimitiveKind.Time;
            if (value is Guid) return SqlPrimitiveKind.Guid;
            if (value is byte[]) return SqlPrimitiveKind.Binary;
            return SqlPrimitiveKind.String;
        }

        internal static SqlPrimitiveKind KindOf(TypeUsage type)
        {
            var primitive = type.EdmType as PrimitiveType;
            if (primitive == null)
                return SqlPrimitiveKind.String;
            SqlPrimitiveKind kind;
            // Relies on SqlPrimitiveKind member names matching PrimitiveTypeKind names; a kind
            // with no match gives String.
            return Enum.TryParse(primitive.PrimitiveTypeKind.ToString(), out kind) ? kind : SqlPrimitiveKind.String;
        }

        private string StoreTypeName(TypeUsage type)
        {
            // Any kind not listed here casts to text.
            switch (KindOf(type))
            {
                case SqlPrimitiveKind.Int16: return "smallint";
                case SqlPrimitiveKind.Int32: return "int";
                case SqlPrimitiveKind.Int64: return "bigint";
                case SqlPrimitiveKind.Decimal: return "numeric";
                case SqlPrimitiveKind.Double: return "double precision";
                case SqlPrimitiveKind.Single: return "real";
                case SqlPrimitiveKind.Boolean: return "boolean";
                case SqlPrimitiveKind.DateTime: return "timestamp";
                case SqlPrimitiveKind.Guid: return "uuid";
                case SqlPrimitiveKind.Binary: return "bytea";
                default: return "text";
            }
        }

        public abstract SqlFragment VisitVariable(NullExpression expression);

        // The SQL of a NULL in a DML statement, typed as the translator writes NULLs.
        public string FormatNullLiteral(NullLiteralExpression node)
        {
            return VisitVariable(new NullExpression(node.PrimitiveTypeKind, node.DatabaseSpecificType)).ToString();
        }

        protected abstract void AppendLikeOperator(SqlBuilder builder, LikeExpression expression);

        protected abstract void AppendCollation(SqlBuilder builder, string collation);

        protected abstract bool IsConcatFunction(SqlExpression expression);

        protected abstract void AppendTypedValue(SqlBuilder builder, object value, TypedExpression expression);

        #endregion
    }
}
