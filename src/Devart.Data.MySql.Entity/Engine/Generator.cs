// Own code (stand-in for the providers' full query engine, under the short names part 004's MySqlSqlGenerator
// overrides and calls): writes the SQL of an Entity Framework query tree as nested SELECT statements; the
// MySQL generator supplies LIMIT (JoinClause), CAST, the select fragment, the quoting translator and dialect.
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
    internal abstract class o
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
    internal class i : o
    {
        private readonly List<object> parts = new List<object>();

        public void c(object part)
        {
            parts.Add(part);
        }

        public bool IsEmpty
        {
            get { return parts.Count == 0; }
        }

        public override void WriteSql(StringBuilder sql)
        {
            foreach (object part in parts)
            {
                var fragment = part as o;
                if (fragment != null)
                    fragment.WriteSql(sql);
                else
                    sql.Append(part);
            }
        }
    }

    internal abstract class ao : i
    {
    }

    internal class SqlBuilder : ao
    {
        public SqlBuilder(e4 generator)
        {
        }
    }

    // The alias a FROM item goes by.
    internal class s
    {
        public s(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    // The rows of a join: each input's variable name bound to the alias of its FROM item.
    internal class JoinSymbol : s
    {
        public JoinSymbol(string name) : base(name)
        {
            Members = new Dictionary<string, s>();
        }

        public Dictionary<string, s> Members { get; private set; }
    }

    // Nested scopes of variable names bound to FROM aliases: b() enters one, a() leaves it.
    internal class SymbolScopes
    {
        private readonly List<Dictionary<string, s>> scopes = new List<Dictionary<string, s>> { new Dictionary<string, s>() };

        public void b()
        {
            scopes.Add(new Dictionary<string, s>());
        }

        public void a()
        {
            scopes.RemoveAt(scopes.Count - 1);
        }

        public void Add(string name, s symbol)
        {
            scopes[scopes.Count - 1][name] = symbol;
        }

        public s Lookup(string name)
        {
            for (int n = scopes.Count - 1; n >= 0; n--)
            {
                s symbol;
                if (scopes[n].TryGetValue(name, out symbol))
                    return symbol;
            }
            return null;
        }
    }

    // A SELECT statement being built.
    internal abstract class dq : o
    {
        private readonly e4 generator;
        private readonly ao orderBy;

        protected dq(e4 generator)
        {
            this.generator = generator;
            orderBy = generator.NewBuilder();
            Where = new List<o>();
        }

        public i Columns { get; set; }
        public bool IsDistinct { get; set; }
        public o From { get; set; }
        public s FromAlias { get; set; }
        public List<o> Where { get; private set; }
        public i GroupBy { get; set; }

        public ao k()
        {
            return orderBy;
        }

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
            if (FromAlias != null && !(FromAlias is JoinSymbol))
                sql.Append(" AS ").Append(generator.Quote(FromAlias.Name));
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

    // LIMIT offset, count of a select: b() the offset, a() the row count.
    internal class JoinClause : o
    {
        private readonly o offset;
        private readonly o limit;

        public JoinClause(o offset, o limit)
        {
            this.offset = offset;
            this.limit = limit;
        }

        public o b()
        {
            return offset;
        }

        public o a()
        {
            return limit;
        }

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

    internal class SelectFragment : dq
    {
        private JoinClause limit;

        public SelectFragment(e4 generator) : base(generator)
        {
        }

        public JoinClause a()
        {
            return limit;
        }

        public void a(JoinClause value)
        {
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

    // OUTER/CROSS APPLY (kinds aq/g).
    internal class bw : TreeExpression
    {
        public bw(ExpressionTrait kind) : base(kind) { }
    }

    // EXCEPT.
    internal class b0 : TreeExpression
    {
        public b0() : base(ExpressionTrait.Operand) { }
    }

    // INTERSECT.
    internal class v : TreeExpression
    {
        public v() : base(ExpressionTrait.Operand) { }
    }

    // A value written as it is.
    internal class f : ScalarType
    {
        public f(object value, PrimitiveKind kind) : base(ExpressionTrait.Value, kind)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    // SKIP: a() the input, b() the count, c() the sort keys.
    internal class d5 : TreeExpression
    {
        private readonly InputBinding input;
        private readonly TreeExpression count;
        private readonly IList<SortItem> sortKeys;

        public d5(InputBinding input, IList<SortItem> sortKeys, TreeExpression count) : base(ExpressionTrait.Skip)
        {
            this.input = input;
            this.sortKeys = sortKeys;
            this.count = count;
        }

        public InputBinding a() { return input; }
        public TreeExpression b() { return count; }
        public IList<SortItem> c() { return sortKeys; }
    }

    // LIMIT: c() the input, a() the row count.
    internal class bm : TreeExpression
    {
        private readonly TreeExpression input;
        private readonly TreeExpression limit;

        public bm(TreeExpression input, TreeExpression limit) : base(ExpressionTrait.Limit)
        {
            this.input = input;
            this.limit = limit;
        }

        public TreeExpression c() { return input; }
        public TreeExpression a() { return limit; }
    }

    // The translator of names (quoting).
    internal abstract class fy
    {
        protected abstract string Translate(string name);

        public string Quote(string name)
        {
            return Translate(name);
        }
    }

    internal abstract class ExpressionTranslatorBase : fy
    {
        protected ExpressionTranslatorBase(object context)
        {
            Context = context;
        }

        public object Context { get; private set; }
    }

    // The SQL dialect: names of functions and the concatenation.
    internal abstract class ek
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

    internal abstract class e4
    {
        private readonly object context;
        private fy translator;
        private ek dialect;
        private int aliasCount;
        protected readonly Stack<dq> ti = new Stack<dq>();
        protected readonly SymbolScopes tj = new SymbolScopes();
        private List<DbParameter> parameters;
        private Func<DbParameter> createParameter;

        protected e4(object context)
        {
            this.context = context;
        }

        protected object d()
        {
            return context;
        }

        protected abstract dq CreateSelectFragment();
        protected abstract ao CreateSqlBuilder();
        protected abstract fy CreateTranslator();
        protected abstract ek GetDialect();
        protected abstract void WriteCastExpression(i builder, object value, ScalarType type);

        public abstract o VisitApplyExpression(bw e);
        public abstract o VisitExcept(b0 e);
        public abstract o VisitIntersect(v e);
        public abstract o VisitAe(LiteralExpression e);
        public abstract o VisitF(f e);
        public abstract o VisitBinding(d5 e);
        public abstract o VisitLimit(bm e);

        internal ao NewBuilder()
        {
            return CreateSqlBuilder();
        }

        internal string Quote(string name)
        {
            return (translator ?? (translator = CreateTranslator())).Quote(name);
        }

        private ek Dialect
        {
            get { return dialect ?? (dialect = GetDialect()); }
        }

        // The SQL of a query tree; its values become parameters made by createParameter.
        public string Generate(DbQueryCommandTree tree, List<DbParameter> parameters, Func<DbParameter> createParameter)
        {
            this.parameters = parameters;
            this.createParameter = createParameter;
            return ToSelect(tree.Query).ToString();
        }

        #region Relational nodes

        private dq ToSelect(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                {
                    dq select = CreateSelectFragment();
                    i from = CreateSqlBuilder();
                    from.c(TableName(((DbScanExpression)e).Target));
                    select.From = from;
                    select.FromAlias = new s(NewAlias());
                    return select;
                }
                case DbExpressionKind.Filter:
                {
                    var filter = (DbFilterExpression)e;
                    dq select = BindInput(filter.Input, q => q.Columns == null && !q.HasLimit && !q.IsDistinct);
                    select.Where.Add(Scalar(filter.Predicate));
                    tj.a();
                    return select;
                }
                case DbExpressionKind.Project:
                {
                    var project = (DbProjectExpression)e;
                    dq select = BindInput(project.Input, q => q.Columns == null && !q.IsDistinct);
                    select.Columns = Columns(project.Projection);
                    tj.a();
                    return select;
                }
                case DbExpressionKind.Sort:
                {
                    var sort = (DbSortExpression)e;
                    dq select = BindInput(sort.Input, q => q.Columns == null && !q.HasLimit && !q.IsDistinct);
                    a(select.k(), sort.SortOrder.Select(k => new SortItem(new StoreNode(k.Expression), k.Ascending)).ToList());
                    tj.a();
                    return select;
                }
                case DbExpressionKind.Distinct:
                {
                    dq select = ToSelect(((DbDistinctExpression)e).Argument);
                    if (select.IsDistinct || select.HasLimit)
                        select = Wrap(select, NewAlias());
                    select.IsDistinct = true;
                    return select;
                }
                case DbExpressionKind.Limit:
                {
                    var limit = (DbLimitExpression)e;
                    return (dq)VisitLimit(new bm(new StoreNode(limit.Argument), new StoreNode(limit.Limit)));
                }
                case DbExpressionKind.Skip:
                {
                    var skip = (DbSkipExpression)e;
                    var keys = skip.SortOrder.Select(k => new SortItem(new StoreNode(k.Expression), k.Ascending)).ToList();
                    return (dq)VisitBinding(new d5(new InputBinding(new StoreNode(skip.Input.Expression), skip.Input.VariableName), keys, new StoreNode(skip.Count)));
                }
                case DbExpressionKind.GroupBy:
                    return GroupBy((DbGroupByExpression)e);
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.CrossJoin:
                    return Join(e);
                case DbExpressionKind.CrossApply:
                case DbExpressionKind.OuterApply:
                    return (dq)VisitApplyExpression(new bw(e.ExpressionKind == DbExpressionKind.OuterApply ? ExpressionTrait.aq : ExpressionTrait.g));
                case DbExpressionKind.NewInstance:
                {
                    // A collection of values ({1}, the one row Any and All project over): one SELECT per element.
                    i rows = CreateSqlBuilder();
                    var elements = ((DbNewInstanceExpression)e).Arguments;
                    for (int n = 0; n < elements.Count; n++)
                    {
                        rows.c(n == 0 ? "(SELECT " : " UNION ALL SELECT ");
                        rows.c(Columns(elements[n]));
                    }
                    rows.c(")");
                    dq select = CreateSelectFragment();
                    select.From = rows;
                    select.FromAlias = new s(NewAlias());
                    return select;
                }
                default:
                    throw new NotSupportedException(string.Format("The query expression '{0}' is not supported.", e.ExpressionKind));
            }
        }

        // SELECT keys, aggregates FROM input GROUP BY keys; the columns go by the names of the result row.
        private dq GroupBy(DbGroupByExpression group)
        {
            dq select = ToSelect(group.Input.Expression);
            if (select.Columns != null || select.HasLimit || select.IsDistinct || select.GroupBy != null)
                select = Wrap(select, NewAlias());
            tj.b();
            tj.Add(group.Input.VariableName, select.FromAlias);
            tj.Add(group.Input.GroupVariableName, select.FromAlias);
            var properties = ((RowType)((CollectionType)group.ResultType.EdmType).TypeUsage.EdmType).Properties;
            i columns = CreateSqlBuilder();
            i keys = CreateSqlBuilder();
            int n = 0;
            foreach (DbExpression key in group.Keys)
            {
                if (n > 0)
                {
                    columns.c(", ");
                    keys.c(", ");
                }
                i sql = Scalar(key);
                keys.c(sql);
                columns.c(sql);
                columns.c(" AS ");
                columns.c(Quote(properties[n++].Name));
            }
            foreach (DbAggregate aggregate in group.Aggregates)
            {
                if (n > 0)
                    columns.c(", ");
                var function = ((DbFunctionAggregate)aggregate).Function;
                string name = function.NamespaceName == "Edm" && function.Name == "BigCount" ? "COUNT" : function.Name;
                columns.c(name + "(" + (((DbFunctionAggregate)aggregate).Distinct ? "DISTINCT " : ""));
                columns.c(string.Join(", ", aggregate.Arguments.Select(a => Scalar(a).ToString())));
                columns.c(") AS ");
                columns.c(Quote(properties[n++].Name));
            }
            tj.a();
            select.Columns = columns;
            if (group.Keys.Count > 0)
                select.GroupBy = keys;
            return select;
        }

        // FROM left AS t0 INNER|LEFT OUTER|CROSS JOIN right AS t1 ON condition; the join's variable
        // reaches each side through its JoinSymbol.
        private dq Join(DbExpression e)
        {
            IList<DbExpressionBinding> inputs;
            DbExpression condition = null;
            string kind = " CROSS JOIN ";
            if (e.ExpressionKind == DbExpressionKind.CrossJoin)
                inputs = ((DbCrossJoinExpression)e).Inputs;
            else
            {
                var join = (DbJoinExpression)e;
                inputs = new[] { join.Left, join.Right };
                condition = join.JoinCondition;
                kind = e.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : " LEFT OUTER JOIN ";
            }
            var symbol = new JoinSymbol(NewAlias());
            i from = CreateSqlBuilder();
            tj.b();
            for (int n = 0; n < inputs.Count; n++)
            {
                if (n > 0)
                    from.c(kind);
                var scan = inputs[n].Expression as DbScanExpression;
                string alias = NewAlias();
                if (scan != null)
                    from.c(TableName(scan.Target));
                else
                {
                    from.c("(");
                    from.c(ToSelect(inputs[n].Expression));
                    from.c(")");
                }
                from.c(" AS " + Quote(alias));
                symbol.Members[inputs[n].VariableName] = new s(alias);
                tj.Add(inputs[n].VariableName, symbol.Members[inputs[n].VariableName]);
            }
            if (condition != null)
            {
                from.c(" ON ");
                from.c(Scalar(condition));
            }
            tj.a();
            dq select = CreateSelectFragment();
            select.From = from;
            select.FromAlias = symbol;
            return select;
        }

        private dq BindInput(DbExpressionBinding input, Func<dq, bool> canExtend)
        {
            dq select = ToSelect(input.Expression);
            if (!canExtend(select))
                select = Wrap(select, NewAlias());
            tj.b();
            tj.Add(input.VariableName, select.FromAlias);
            return select;
        }

        private dq Wrap(dq inner, string alias)
        {
            dq select = CreateSelectFragment();
            i from = CreateSqlBuilder();
            from.c("(");
            from.c(inner);
            from.c(")");
            select.From = from;
            select.FromAlias = new s(alias);
            return select;
        }

        private string NewAlias()
        {
            return "t" + (aliasCount++);
        }

        private string TableName(EntitySetBase set)
        {
            MetadataProperty property;
            string table = set.MetadataProperties.TryGetValue("Table", false, out property) ? property.Value as string : null;
            return Quote(string.IsNullOrEmpty(table) ? set.Name : table);
        }

        private i Columns(DbExpression projection)
        {
            i builder = CreateSqlBuilder();
            var row = projection as DbNewInstanceExpression;
            if (row == null)
            {
                Append(builder, projection);
                return builder;
            }
            var properties = ((RowType)row.ResultType.EdmType).Properties;
            for (int n = 0; n < row.Arguments.Count; n++)
            {
                if (n > 0)
                    builder.c(", ");
                Append(builder, row.Arguments[n]);
                builder.c(" AS ");
                builder.c(Quote(properties[n].Name));
            }
            return builder;
        }

        // The select of an input (a part of the tree in a StoreNode) with the alias its rows go by.
        protected o a(TreeExpression input, string variableName, TreeExpression inputExpression, out s symbol)
        {
            dq select = ToSelect(((StoreNode)input).Expression);
            symbol = select.FromAlias;
            return select;
        }

        protected o a(TreeExpression input, bool bindVariables)
        {
            return ToSelect(((StoreNode)input).Expression);
        }

        // Whether a LIMIT can go on the select itself.
        protected bool a(dq select, ExpressionTrait kind)
        {
            return select.Columns == null && !select.HasLimit && !select.IsDistinct;
        }

        protected o a(dq select, string alias, TreeExpression input, out s symbol)
        {
            dq wrapped = Wrap(select, alias == "top" ? NewAlias() : alias);
            symbol = wrapped.FromAlias;
            return wrapped;
        }

        protected void a(dq select, string name, s symbol)
        {
            a(select, name, symbol, true);
        }

        protected void a(dq select, string name, s symbol, bool addToScope)
        {
            if (addToScope)
                tj.Add(name, symbol);
        }

        protected void a(ao orderBy, IList<SortItem> keys)
        {
            foreach (SortItem key in keys)
            {
                if (!orderBy.IsEmpty)
                    orderBy.c(", ");
                orderBy.c(Scalar(((StoreNode)key.Key).Expression));
                orderBy.c(key.Ascending ? " ASC" : " DESC");
            }
        }

        protected o d(TreeExpression value)
        {
            return Scalar(((StoreNode)value).Expression);
        }

        #endregion

        #region Scalar nodes

        protected o a(LiteralExpression e)
        {
            return Value(e.Value);
        }

        protected o a(f e)
        {
            i builder = CreateSqlBuilder();
            builder.c(e.Value);
            return builder;
        }

        // Writes a value: the text NULL as it is, anything else as a parameter.
        protected void a(i builder, object value)
        {
            if (value is string && (string)value == "NULL")
                builder.c("NULL");
            else
                builder.c(Value(value));
        }

        private o Value(object value)
        {
            DbParameter parameter = createParameter();
            parameter.ParameterName = "p" + parameters.Count;
            parameter.Value = value ?? DBNull.Value;
            parameters.Add(parameter);
            i builder = CreateSqlBuilder();
            builder.c(":" + parameter.ParameterName);
            return builder;
        }

        private i Scalar(DbExpression e)
        {
            i builder = CreateSqlBuilder();
            Append(builder, e);
            return builder;
        }

        private void Append(i builder, DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    builder.c(VisitAe(new LiteralExpression(((DbConstantExpression)e).Value, PrimitiveKind.None)));
                    return;
                case DbExpressionKind.Null:
                    builder.c("NULL");
                    return;
                case DbExpressionKind.ParameterReference:
                    builder.c(":" + ((DbParameterReferenceExpression)e).ParameterName);
                    return;
                case DbExpressionKind.VariableReference:
                    builder.c(Quote(tj.Lookup(((DbVariableReferenceExpression)e).VariableName).Name));
                    return;
                case DbExpressionKind.Property:
                {
                    var property = (DbPropertyExpression)e;
                    var variable = property.Instance as DbVariableReferenceExpression;
                    var join = variable != null ? tj.Lookup(variable.VariableName) as JoinSymbol : null;
                    if (join != null)
                    {
                        builder.c(Quote(join.Members[property.Property.Name].Name));
                        return;
                    }
                    Append(builder, property.Instance);
                    builder.c(".");
                    builder.c(Quote(property.Property.Name));
                    return;
                }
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
                    builder.c("NOT (");
                    Append(builder, ((DbNotExpression)e).Argument);
                    builder.c(")");
                    return;
                case DbExpressionKind.IsEmpty:
                    builder.c("(NOT EXISTS (");
                    builder.c(ToSelect(((DbIsEmptyExpression)e).Argument));
                    builder.c("))");
                    return;
                case DbExpressionKind.IsNull:
                    builder.c("(");
                    Append(builder, ((DbIsNullExpression)e).Argument);
                    builder.c(" IS NULL)");
                    return;
                case DbExpressionKind.Like:
                {
                    var like = (DbLikeExpression)e;
                    builder.c("(");
                    Append(builder, like.Argument);
                    builder.c(" LIKE ");
                    Append(builder, like.Pattern);
                    if (like.Escape.ExpressionKind != DbExpressionKind.Null)
                    {
                        builder.c(" ESCAPE ");
                        Append(builder, like.Escape);
                    }
                    builder.c(")");
                    return;
                }
                case DbExpressionKind.Cast:
                {
                    var cast = (DbCastExpression)e;
                    i inner = Scalar(cast.Argument);
                    var type = new CastExpression(null, Kind(cast.ResultType));
                    WriteCastExpression(builder, inner, type);
                    return;
                }
                case DbExpressionKind.Case:
                {
                    var @case = (DbCaseExpression)e;
                    builder.c("CASE");
                    for (int n = 0; n < @case.When.Count; n++)
                    {
                        builder.c(" WHEN ");
                        Append(builder, @case.When[n]);
                        builder.c(" THEN ");
                        Append(builder, @case.Then[n]);
                    }
                    builder.c(" ELSE ");
                    Append(builder, @case.Else);
                    builder.c(" END");
                    return;
                }
                case DbExpressionKind.Function:
                {
                    var function = (DbFunctionExpression)e;
                    string[] arguments = function.Arguments.Select(a => Scalar(a).ToString()).ToArray();
                    string canonical = function.Function.NamespaceName == "Edm" ? Dialect.CanonicalFunction(function.Function.Name, arguments) : null;
                    if (function.Function.NamespaceName == "Edm" && function.Function.Name == "Concat")
                        builder.c(Dialect.Concat(arguments[0], arguments[1]));
                    else if (function.Function.NamespaceName == "Edm" && function.Function.Name == "IndexOf")
                        builder.c(Dialect.IndexOf(arguments[0], arguments[1]));
                    else if (canonical != null)
                        builder.c(canonical);
                    else if (function.Function.NamespaceName == "Devart.Data.MySql" && function.Function.Name == "collate" && function.Arguments[1] is DbConstantExpression)
                        builder.c("(" + arguments[0] + " COLLATE " + Quote((string)((DbConstantExpression)function.Arguments[1]).Value) + ")");
                    else if (function.Function.NamespaceName == "Devart.Data.MySql")
                        builder.c(Dialect.StoreFunction(function.Function.Name, arguments));
                    else
                        builder.c(function.Function.Name + "(" + string.Join(", ", arguments) + ")");
                    return;
                }
                default:
                    throw new NotSupportedException(string.Format("The expression '{0}' is not supported.", e.ExpressionKind));
            }
        }

        private void Binary(i builder, DbBinaryExpression e, string op)
        {
            builder.c("(");
            Append(builder, e.Left);
            builder.c(op);
            Append(builder, e.Right);
            builder.c(")");
        }

        private void Arithmetic(i builder, DbArithmeticExpression e, string op)
        {
            builder.c("(");
            Append(builder, e.Arguments[0]);
            builder.c(op);
            Append(builder, e.Arguments[1]);
            builder.c(")");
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

    internal class MySqlDialect : ek
    {
        public static readonly MySqlDialect Standard = new MySqlDialect();

        public override string Concat(string left, string right)
        {
            return "CONCAT(" + left + ", " + right + ")";
        }

        public override string IndexOf(string value, string text)
        {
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
                    return "(LOCATE(" + arguments[1] + ", " + arguments[0] + ") = 1)";
                case "EndsWith":
                    return "(RIGHT(" + arguments[0] + ", CHAR_LENGTH(" + arguments[1] + ")) = " + arguments[1] + ")";
                case "Contains":
                    return "(LOCATE(" + arguments[1] + ", " + arguments[0] + ") > 0)";
                case "Millisecond":
                    return "(MICROSECOND(" + arguments[0] + ") DIV 1000)";
                case "Truncate":
                    return "TRUNCATE(" + arguments[0] + ", " + (arguments.Length > 1 ? arguments[1] : "0") + ")";
            }
            string function;
            return CanonicalNames.TryGetValue(name, out function) ? base.StoreFunction(function, arguments) : null;
        }

        private static readonly Dictionary<string, string> CanonicalNames = new Dictionary<string, string>
        {
            { "ToUpper", "UPPER" }, { "ToLower", "LOWER" }, { "Trim", "TRIM" }, { "LTrim", "LTRIM" }, { "RTrim", "RTRIM" },
            { "Length", "CHAR_LENGTH" }, { "Substring", "SUBSTRING" }, { "Left", "LEFT" }, { "Right", "RIGHT" }, { "Replace", "REPLACE" }, { "Reverse", "REVERSE" },
            { "Year", "YEAR" }, { "Month", "MONTH" }, { "Day", "DAYOFMONTH" }, { "Hour", "HOUR" }, { "Minute", "MINUTE" }, { "Second", "SECOND" }, { "DayOfYear", "DAYOFYEAR" },
            { "CurrentDateTime", "NOW" }, { "CurrentUtcDateTime", "UTC_TIMESTAMP" }, { "CurrentDateTimeOffset", "NOW" },
            { "Abs", "ABS" }, { "Ceiling", "CEILING" }, { "Floor", "FLOOR" }, { "Round", "ROUND" }, { "Power", "POWER" }
        };

        private static readonly Dictionary<string, string> JsonCastTypes = new Dictionary<string, string>
        {
            { "byte", "UNSIGNED" }, { "sbyte", "SIGNED" }, { "int16", "SIGNED" }, { "int32", "SIGNED" }, { "int64", "SIGNED" },
            { "single", "DOUBLE" }, { "double", "DOUBLE" }, { "decimal", "DECIMAL(65, 30)" }, { "datetime", "DATETIME(6)" }
        };
    }
}
