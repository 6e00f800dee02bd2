// Own code: writes the SQLite text of Entity Framework query and modification trees. Every relational node is a
// SELECT over its input as a named subquery; a row nested in a row (joins) goes as flattened columns named
// "outer_inner". Constants in queries are literals (part 016's SQLiteLiteralFormatter), values of inserts and
// updates parameters (part 016's SQLiteParameterFactory).
using System;
using System.Collections.Generic;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.Linq;
using System.Text;
using Devart.Common;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
    /// <summary>
    /// Scalar visits return expression text, and relational visits return a parenthesized SELECT.
    /// The instance keeps the modification target and group variables, so one generator serves one
    /// command tree.
    /// </summary>
    internal class SQLiteSqlGenerator : DbExpressionVisitor<string>
    {
        private readonly EntityCommandFactory factory;
        private readonly List<DbParameterBase> parameters;
        // The target variable of a modification and the table it names.
        private string targetVariable;
        private string targetTable;

        public SQLiteSqlGenerator(EntityCommandFactory factory, List<DbParameterBase> parameters)
        {
            this.factory = factory;
            this.parameters = parameters;
        }

        public static string Quote(string name)
        {
            // Table and column names are quoted only when needed.
            return SQLiteSqlUtilities.QuoteIfNeeded(name);
        }

        // Aliases are always quoted: the tree's variable names may be keywords.
        private static string Alias(string name)
        {
            return SQLiteUtils.QuoteName(name);
        }

        public static string TableName(EntitySetBase set)
        {
            MetadataProperty property;
            string table = set.MetadataProperties.TryGetValue("Table", false, out property) ? property.Value as string : null;
            // Same naming rule as the provider services' Name; the two must name tables alike.
            return Quote(string.IsNullOrEmpty(table) ? set.Name : table);
        }

        public string GenerateQuery(DbQueryCommandTree tree)
        {
            return Select(tree.Query);
        }

        public string GenerateModification(DbModificationCommandTree tree)
        {
            // References to the target variable are written as the table name, so predicates read
            // Table.Col rather than an alias that an UPDATE or DELETE does not declare.
            targetVariable = tree.Target.VariableName;
            // The target must be a plain scan of an entity set.
            targetTable = TableName(((DbScanExpression)tree.Target.Expression).Target);
            var sql = new StringBuilder();
            var insert = tree as DbInsertCommandTree;
            var update = tree as DbUpdateCommandTree;
            var delete = tree as DbDeleteCommandTree;
            if (insert != null)
            {
                List<DbSetClause> clauses = insert.SetClauses.Cast<DbSetClause>().ToList();
                sql.Append("INSERT INTO ").Append(targetTable);
                // An insert with no set clauses, such as an entity with only an identity key, uses
                // DEFAULT VALUES.
                if (clauses.Count == 0)
                    sql.Append(" DEFAULT VALUES");
                else
                    sql.Append(" (").Append(string.Join(", ", clauses.Select(c => Quote(((DbPropertyExpression)c.Property).Property.Name))))
                        .Append(") VALUES (").Append(string.Join(", ", clauses.Select(c => Value(c.Value)))).Append(")");
                // Generated values are read back by a second statement in the same command text,
                // e.g. "INSERT INTO T (a) VALUES (:p1);\nSELECT T.Id FROM T WHERE rowid =
                // last_insert_rowid()"; last_insert_rowid() refers to the last insert on this
                // connection.
                if (insert.Returning != null)
                    sql.Append(";\nSELECT ").Append(Returning(insert.Returning)).Append(" FROM ").Append(targetTable).Append(" WHERE rowid = last_insert_rowid()");
            }
            else if (update != null)
            {
                // The predicate is built once and reused for the trailing SELECT of a Returning.
                string predicate = update.Predicate.Accept(this);
                sql.Append("UPDATE ").Append(targetTable).Append(" SET ");
                sql.Append(string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(c => Quote(((DbPropertyExpression)c.Property).Property.Name) + " = " + Value(c.Value))));
                sql.Append(" WHERE ").Append(predicate);
                if (update.Returning != null)
                    sql.Append(";\nSELECT ").Append(Returning(update.Returning)).Append(" FROM ").Append(targetTable).Append(" WHERE ").Append(predicate);
            }
            else
            {
                sql.Append("DELETE FROM ").Append(targetTable).Append(" WHERE ").Append(delete.Predicate.Accept(this));
            }
            return sql.ToString();
        }

        private string Returning(DbExpression returning)
        {
            // Returning must be a row constructor; each argument becomes one column of the row
            // read back.
            var row = (DbNewInstanceExpression)returning;
            return string.Join(", ", row.Arguments.Select(a => a.Accept(this)));
        }

        // A value set by an insert or update: a parameter (equal values share one), or NULL.
        private string Value(DbExpression value)
        {
            var constant = value as DbConstantExpression;
            if (constant == null)
                return value.Accept(this);
            // The ':' prefix makes this a SQLite named parameter with the name the factory gave.
            return ":" + factory.Parameters.Add(parameters, constant.Value, constant.ResultType).ParameterName;
        }

        // The FROM item of a collection: a table, or a subquery.
        private string Source(DbExpression e)
        {
            var scan = e as DbScanExpression;
            if (scan != null)
                return TableName(scan.Target);
            // Everything but a scan is nested as a subquery, which then needs the alias that From
            // adds.
            return "(" + Select(e) + ")";
        }

        private string From(DbExpressionBinding binding)
        {
            // The alias is the binding's variable name, so references to that variable inside the
            // node resolve to it.
            return " FROM " + Source(binding.Expression) + " AS " + Alias(binding.VariableName);
        }

        // A SELECT statement of a collection-valued expression.
        public string Select(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    return "SELECT * FROM " + Source(e);
                case DbExpressionKind.Filter:
                    {
                        var filter = (DbFilterExpression)e;
                        return "SELECT *" + From(filter.Input) + " WHERE " + filter.Predicate.Accept(this);
                    }
                case DbExpressionKind.Project:
                    {
                        var project = (DbProjectExpression)e;
                        return "SELECT " + Columns(project.Projection) + From(project.Input);
                    }
                case DbExpressionKind.Sort:
                    {
                        var sort = (DbSortExpression)e;
                        return "SELECT *" + From(sort.Input) + OrderBy(sort.SortOrder);
                    }
                case DbExpressionKind.Skip:
                    {
                        var skip = (DbSkipExpression)e;
                        // SQLite takes OFFSET only after LIMIT, and LIMIT -1 means no limit:
                        // skipping 10 gives "... LIMIT -1 OFFSET 10". The skip carries its own
                        // sort order, which is written here.
                        return "SELECT *" + From(skip.Input) + OrderBy(skip.SortOrder) + " LIMIT -1 OFFSET " + skip.Count.Accept(this);
                    }
                case DbExpressionKind.Limit:
                    {
                        var limit = (DbLimitExpression)e;
                        // Inner aliases are not visible outside, so a fixed alias names the
                        // subquery. A limit over a skip nests as SELECT * FROM (... LIMIT -1
                        // OFFSET 10) AS "Limit" LIMIT 5.
                        return "SELECT * FROM " + Source(limit.Argument) + " AS " + Alias("Limit") + " LIMIT " + limit.Limit.Accept(this);
                    }
                case DbExpressionKind.Distinct:
                    return "SELECT DISTINCT * FROM " + Source(((DbDistinctExpression)e).Argument) + " AS " + Alias("Distinct");
                case DbExpressionKind.UnionAll:
                case DbExpressionKind.Intersect:
                case DbExpressionKind.Except:
                    {
                        var binary = (DbBinaryExpression)e;
                        string op = e.ExpressionKind == DbExpressionKind.UnionAll ? " UNION ALL " : e.ExpressionKind == DbExpressionKind.Intersect ? " INTERSECT " : " EXCEPT ";
                        // Both sides are SELECT *, so their columns pair by position.
                        return "SELECT * FROM " + Source(binary.Left) + op + "SELECT * FROM " + Source(binary.Right);
                    }
                case DbExpressionKind.GroupBy:
                    {
                        var group = (DbGroupByExpression)e;
                        // Aggregates refer to the group variable; mapping it to the input variable
                        // makes them resolve to the input's alias. The mapping stays for the
                        // generator's lifetime.
                        groupVariables[group.Input.GroupVariableName] = group.Input.VariableName;
                        var columns = new List<string>();
                        // Keys come first, then aggregates, in the order of the result row's
                        // properties. n runs across both loops, so one key and two aggregates use
                        // properties 0, 1 and 2.
                        var row = (RowType)((CollectionType)group.ResultType.EdmType).TypeUsage.EdmType;
                        int n = 0;
                        foreach (DbExpression key in group.Keys)
                            columns.Add(key.Accept(this) + " AS " + Quote(row.Properties[n++].Name));
                        foreach (DbAggregate aggregate in group.Aggregates)
                            columns.Add(Aggregate(aggregate) + " AS " + Quote(row.Properties[n++].Name));
                        // A grouping with neither keys nor aggregates still needs a column, hence
                        // "1 AS X".
                        string sql = "SELECT " + (columns.Count == 0 ? "1 AS X" : string.Join(", ", columns))
                            + " FROM " + Source(group.Input.Expression) + " AS " + Alias(group.Input.VariableName);
                        // Without keys there is no GROUP BY, and the aggregates give one row over
                        // the whole input.
                        if (group.Keys.Count > 0)
                            sql += " GROUP BY " + string.Join(", ", group.Keys.Select(k => k.Accept(this)));
                        return sql;
                    }
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.FullOuterJoin:
                    {
                        var join = (DbJoinExpression)e;
                        string kind = e.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : " LEFT OUTER JOIN ";
                        if (e.ExpressionKind == DbExpressionKind.FullOuterJoin)
                            throw new NotSupportedException("SQLite has no FULL OUTER JOIN.");
                        // The columns of both sides are flattened as var_col so their names stay
                        // distinct: left variable a with column Id gives the column a_Id.
                        return "SELECT " + JoinColumns(new[] { join.Left, join.Right }) + From(join.Left) + kind + Source(join.Right.Expression) + " AS " + Alias(join.Right.VariableName)
                            + " ON " + join.JoinCondition.Accept(this);
                    }
                case DbExpressionKind.CrossJoin:
                    {
                        var join = (DbCrossJoinExpression)e;
                        // A cross join lists its inputs separated by commas, each with its alias.
                        return "SELECT " + JoinColumns(join.Inputs) + " FROM " + string.Join(", ", join.Inputs.Select(i => Source(i.Expression) + " AS " + Alias(i.VariableName)));
                    }
                case DbExpressionKind.NewInstance:
                    {
                        // A collection of constants ({1}): one SELECT per element.
                        var collection = (DbNewInstanceExpression)e;
                        return string.Join(" UNION ALL ", collection.Arguments.Select(a => a is DbNewInstanceExpression ? "SELECT " + Columns(a) : "SELECT " + a.Accept(this) + " AS X"));
                    }
                case DbExpressionKind.Element:
                    // The parentheses of the scalar subquery come from the caller.
                    return Select(((DbElementExpression)e).Argument);
                default:
                    throw new NotSupportedException(string.Format("The expression '{0}' is not supported by the SQLite provider.", e.ExpressionKind));
            }
        }

        /// <summary>
        /// Maps a group variable name to the input variable name of its GroupBy.
        /// </summary>
        private readonly Dictionary<string, string> groupVariables = new Dictionary<string, string>();

        private string OrderBy(IList<DbSortClause> keys)
        {
            // Ascending is SQLite's default, so only DESC is written; a collation, when set, goes
            // before it.
            return " ORDER BY " + string.Join(", ", keys.Select(k => k.Expression.Accept(this) + (string.IsNullOrEmpty(k.Collation) ? "" : " COLLATE " + k.Collation) + (k.Ascending ? "" : " DESC")));
        }

        // The columns of a projection: the arguments of a row, or the one value as X.
        private string Columns(DbExpression projection)
        {
            var row = projection as DbNewInstanceExpression;
            // Anything but a row constructor becomes one column named X.
            if (row == null || !(row.ResultType.EdmType is RowType))
                return projection.Accept(this) + " AS X";
            var properties = ((RowType)row.ResultType.EdmType).Properties;
            var columns = new List<string>();
            for (int i = 0; i < row.Arguments.Count; i++)
                AddColumns(columns, row.Arguments[i], properties[i].Name);
            return string.Join(", ", columns);
        }

        private void AddColumns(List<string> columns, DbExpression value, string name)
        {
            var nested = value as DbNewInstanceExpression;
            // A nested row constructor adds its name as a prefix: {A = {B = x}} gives the column
            // A_B.
            if (nested != null && nested.ResultType.EdmType is RowType)
            {
                var properties = ((RowType)nested.ResultType.EdmType).Properties;
                for (int i = 0; i < nested.Arguments.Count; i++)
                    AddColumns(columns, nested.Arguments[i], name + "_" + properties[i].Name);
                return;
            }
            // A structured value, such as an entity variable, expands into one column per
            // flattened member, each renamed name_member.
            if (value.ResultType.EdmType is StructuralType)
            {
                string path = value.Accept(this);
                foreach (string column in Flatten((StructuralType)value.ResultType.EdmType, ""))
                    columns.Add(Member(path, column) + " AS " + Quote(name + "_" + column));
                return;
            }
            columns.Add(value.Accept(this) + " AS " + Quote(name));
        }

        private string JoinColumns(IEnumerable<DbExpressionBinding> inputs)
        {
            var columns = new List<string>();
            foreach (DbExpressionBinding input in inputs)
            {
                // The binding's variable must be of a structured type, or the cast fails.
                var type = (StructuralType)input.VariableType.EdmType;
                foreach (string column in Flatten(type, ""))
                    columns.Add(Alias(input.VariableName) + "." + Quote(column) + " AS " + Quote(input.VariableName + "_" + column));
            }
            return string.Join(", ", columns);
        }

        // The column names of a row or entity: nested rows go as prefix_name.
        private static IEnumerable<string> Flatten(StructuralType type, string prefix)
        {
            foreach (EdmMember member in type.Members)
            {
                // Navigation properties have no column.
                if (member is NavigationProperty)
                    continue;
                var nested = member.TypeUsage.EdmType as StructuralType;
                if (nested != null)
                {
                    foreach (string column in Flatten(nested, prefix + member.Name + "_"))
                        yield return column;
                }
                else
                {
                    yield return prefix + member.Name;
                }
            }
        }

        // A column of a path: "var"."prefix_col" for a path "var".{prefix}.
        private static string Member(string path, string column)
        {
            // Visit(DbPropertyExpression) marks a nested row as ".{prefix}", and this joins the
            // mark and the column into one name. For the path "j".{a_b} and column Id, Substring
            // drops ".{" and "}" and gives "j". followed by the column a_b_Id.
            int brace = path.IndexOf(".{", StringComparison.Ordinal);
            if (brace < 0)
                return path + "." + Quote(column);
            return path.Substring(0, brace) + "." + Quote(path.Substring(brace + 2, path.Length - brace - 3) + "_" + column);
        }

        private string Aggregate(DbAggregate aggregate)
        {
            // Only function aggregates are handled; any other kind fails the cast.
            var function = (DbFunctionAggregate)aggregate;
            // BigCount and Average become SQLite's COUNT and AVG; other names are used
            // upper-cased.
            string name = function.Function.Name.ToUpperInvariant();
            if (name == "BIGCOUNT")
                name = "COUNT";
            else if (name == "AVERAGE")
                name = "AVG";
            // Without arguments the aggregate counts rows with "*"; only the first argument is
            // written.
            string argument = function.Arguments.Count == 0 ? "*" : function.Arguments[0].Accept(this);
            return name + "(" + (function.Distinct ? "DISTINCT " : "") + argument + ")";
        }

        public override string Visit(DbExpression expression)
        {
            throw new NotSupportedException(string.Format("The expression '{0}' is not supported by the SQLite provider.", expression.ExpressionKind));
        }

        public override string Visit(DbConstantExpression expression)
        {
            // Constants in queries become inline literals; only set-clause values of modifications
            // become parameters.
            return factory.Literals.Format(expression.Value, expression.ResultType);
        }

        public override string Visit(DbNullExpression expression)
        {
            return "NULL";
        }

        public override string Visit(DbVariableReferenceExpression expression)
        {
            // Inside a modification, the target variable names the table itself.
            if (expression.VariableName == targetVariable)
                return targetTable;
            string variable;
            return Alias(groupVariables.TryGetValue(expression.VariableName, out variable) ? variable : expression.VariableName);
        }

        public override string Visit(DbParameterReferenceExpression expression)
        {
            // The name matches the SQLiteParameter that CreateCommand adds for each tree
            // parameter.
            return ":" + expression.ParameterName;
        }

        // "var"."col"; a property of a nested row goes as a path "var".{row} until its column: "var"."row_col".
        public override string Visit(DbPropertyExpression expression)
        {
            string instance = expression.Instance.Accept(this);
            if (expression.Property.TypeUsage.EdmType is StructuralType)
            {
                int brace = instance.IndexOf(".{", StringComparison.Ordinal);
                // The first nested property opens a path "var".{a}, and deeper ones extend it
                // inside the braces: "var".{a} then b gives "var".{a_b}.
                return brace < 0 ? instance + ".{" + expression.Property.Name + "}" : instance.Substring(0, instance.Length - 1) + "_" + expression.Property.Name + "}";
            }
            // A scalar property closes the path into a column.
            return Member(instance, expression.Property.Name);
        }

        public override string Visit(DbComparisonExpression expression)
        {
            string op;
            switch (expression.ExpressionKind)
            {
                case DbExpressionKind.Equals: op = " = "; break;
                case DbExpressionKind.NotEquals: op = " <> "; break;
                case DbExpressionKind.LessThan: op = " < "; break;
                case DbExpressionKind.LessThanOrEquals: op = " <= "; break;
                case DbExpressionKind.GreaterThan: op = " > "; break;
                // The remaining kind is GreaterThanOrEquals.
                default: op = " >= "; break;
            }
            return "(" + expression.Left.Accept(this) + op + expression.Right.Accept(this) + ")";
        }

        public override string Visit(DbArithmeticExpression expression)
        {
            if (expression.ExpressionKind == DbExpressionKind.UnaryMinus)
                return "(-" + expression.Arguments[0].Accept(this) + ")";
            string op;
            switch (expression.ExpressionKind)
            {
                case DbExpressionKind.Plus: op = " + "; break;
                case DbExpressionKind.Minus: op = " - "; break;
                case DbExpressionKind.Multiply: op = " * "; break;
                case DbExpressionKind.Divide: op = " / "; break;
                // The remaining kind is Modulo.
                default: op = " % "; break;
            }
            return "(" + expression.Arguments[0].Accept(this) + op + expression.Arguments[1].Accept(this) + ")";
        }

        public override string Visit(DbAndExpression expression)
        {
            return "(" + expression.Left.Accept(this) + " AND " + expression.Right.Accept(this) + ")";
        }

        public override string Visit(DbOrExpression expression)
        {
            return "(" + expression.Left.Accept(this) + " OR " + expression.Right.Accept(this) + ")";
        }

        public override string Visit(DbNotExpression expression)
        {
            return "(NOT " + expression.Argument.Accept(this) + ")";
        }

        public override string Visit(DbIsNullExpression expression)
        {
            return "(" + expression.Argument.Accept(this) + " IS NULL)";
        }

        public override string Visit(DbIsEmptyExpression expression)
        {
            return "(NOT EXISTS (" + Select(expression.Argument) + "))";
        }

        public override string Visit(DbElementExpression expression)
        {
            return "(" + Select(expression.Argument) + ")";
        }

        public override string Visit(DbLikeExpression expression)
        {
            // A NULL escape expression means no ESCAPE clause.
            return Like(expression.Argument.Accept(this), expression.Pattern.Accept(this), expression.Escape is DbNullExpression ? null : expression.Escape.Accept(this));
        }

        private static string Like(string argument, string pattern, string escape)
        {
            return "(" + argument + " LIKE " + pattern + (escape == null ? "" : " ESCAPE " + escape) + ")";
        }

        public override string Visit(DbCaseExpression expression)
        {
            var sql = new StringBuilder("CASE");
            for (int i = 0; i < expression.When.Count; i++)
                sql.Append(" WHEN ").Append(expression.When[i].Accept(this)).Append(" THEN ").Append(expression.Then[i].Accept(this));
            // ELSE is always written, since the tree always has an Else.
            sql.Append(" ELSE ").Append(expression.Else.Accept(this)).Append(" END");
            return sql.ToString();
        }

        public override string Visit(DbCastExpression expression)
        {
            string type;
            // Booleans and all integer kinds cast to INTEGER; String, DateTime, Guid, Time and the
            // rest cast to TEXT. A non-primitive result type fails the cast.
            switch (((PrimitiveType)expression.ResultType.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean:
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16:
                case PrimitiveTypeKind.Int32:
                case PrimitiveTypeKind.Int64: type = "INTEGER"; break;
                case PrimitiveTypeKind.Single:
                case PrimitiveTypeKind.Double: type = "REAL"; break;
                case PrimitiveTypeKind.Decimal: type = "NUMERIC"; break;
                case PrimitiveTypeKind.Binary: type = "BLOB"; break;
                default: type = "TEXT"; break;
            }
            return "CAST(" + expression.Argument.Accept(this) + " AS " + type + ")";
        }

        public override string Visit(DbFunctionExpression expression)
        {
            List<string> args = expression.Arguments.Select(a => a.Accept(this)).ToList();
            string name = expression.Function.Name;
            // Canonical Edm functions are translated; store functions declared in the manifest are
            // written under their own name.
            if (expression.Function.NamespaceName == "Edm")
                return Canonical(name, args);
            // The store function like is written as the LIKE operator, with an optional third
            // argument as its escape.
            if (name == "like")
                return Like(args[0], args[1], args.Count > 2 ? args[2] : null);
            return name + "(" + string.Join(", ", args) + ")";
        }

        private static string Canonical(string name, List<string> a)
        {
            switch (name)
            {
                case "ToUpper": return "upper(" + a[0] + ")";
                case "ToLower": return "lower(" + a[0] + ")";
                case "Length": return "length(" + a[0] + ")";
                case "Trim": return "trim(" + a[0] + ")";
                case "LTrim": return "ltrim(" + a[0] + ")";
                case "RTrim": return "rtrim(" + a[0] + ")";
                case "Concat": return "(" + a[0] + " || " + a[1] + ")";
                // substr counts from 1, as the canonical Substring does.
                case "Substring": return "substr(" + a[0] + ", " + a[1] + ", " + a[2] + ")";
                case "Left": return "substr(" + a[0] + ", 1, " + a[1] + ")";
                // A negative start counts from the end: Right('abcde', 2) gives substr('abcde',
                // -2), which is 'de'.
                case "Right": return "substr(" + a[0] + ", -" + a[1] + ")";
                case "Replace": return "replace(" + a[0] + ", " + a[1] + ", " + a[2] + ")";
                // instr takes the string searched first, so the arguments swap; both count from 1
                // and give 0 when not found.
                case "IndexOf": return "instr(" + a[1] + ", " + a[0] + ")";
                case "Contains": return "(instr(" + a[0] + ", " + a[1] + ") > 0)";
                // The prefix text is written twice, so it is evaluated twice.
                case "StartsWith": return "(substr(" + a[0] + ", 1, length(" + a[1] + ")) = " + a[1] + ")";
                case "EndsWith": return "(substr(" + a[0] + ", -length(" + a[1] + ")) = " + a[1] + ")";
                case "Abs": return "abs(" + a[0] + ")";
                case "Round": return a.Count == 1 ? "round(" + a[0] + ")" : "round(" + a[0] + ", " + a[1] + ")";
                // strftime returns text, so '03' is cast to the integer 3.
                case "Year": return "CAST(strftime('%Y', " + a[0] + ") AS INTEGER)";
                case "Month": return "CAST(strftime('%m', " + a[0] + ") AS INTEGER)";
                case "Day": return "CAST(strftime('%d', " + a[0] + ") AS INTEGER)";
                case "Hour": return "CAST(strftime('%H', " + a[0] + ") AS INTEGER)";
                case "Minute": return "CAST(strftime('%M', " + a[0] + ") AS INTEGER)";
                case "Second": return "CAST(strftime('%S', " + a[0] + ") AS INTEGER)";
                // datetime('now') is UTC; 'localtime' converts it.
                case "CurrentDateTime": return "datetime('now', 'localtime')";
                case "CurrentUtcDateTime": return "datetime('now')";
                // The new value is 16 random bytes as a BLOB, not formatted text.
                case "NewGuid": return "randomblob(16)";
                case "Count":
                case "BigCount": return "COUNT(" + (a.Count == 0 ? "*" : a[0]) + ")";
                case "Sum": return "SUM(" + a[0] + ")";
                case "Min": return "MIN(" + a[0] + ")";
                case "Max": return "MAX(" + a[0] + ")";
                case "Avg": return "AVG(" + a[0] + ")";
                default: throw new NotSupportedException(string.Format("The function 'Edm.{0}' is not supported by the SQLite provider.", name));
            }
        }

        public override string Visit(DbNewInstanceExpression expression)
        {
            // A constructor used as a value, such as a collection of constants, becomes a scalar
            // subquery.
            return "(" + Select(expression) + ")";
        }

        /// <summary>
        /// Relational expressions used as values are nested as parenthesized subqueries.
        /// </summary>
        public override string Visit(DbExceptExpression expression) { return Sub(expression); }
        public override string Visit(DbIntersectExpression expression) { return Sub(expression); }
        public override string Visit(DbUnionAllExpression expression) { return Sub(expression); }
        public override string Visit(DbDistinctExpression expression) { return Sub(expression); }
        public override string Visit(DbFilterExpression expression) { return Sub(expression); }
        public override string Visit(DbProjectExpression expression) { return Sub(expression); }
        public override string Visit(DbScanExpression expression) { return Sub(expression); }
        public override string Visit(DbLimitExpression expression) { return Sub(expression); }

        private string Sub(DbExpression expression)
        {
            return "(" + Select(expression) + ")";
        }

        /// <summary>
        /// Apply, quantifiers, type tests and references are not supported and throw.
        /// </summary>
        public override string Visit(DbApplyExpression expression) { return Visit((DbExpression)expression); }
        public override string Visit(DbCrossJoinExpression expression) { return Sub(expression); }
        public override string Visit(DbJoinExpression expression) { return Sub(expression); }
        public override string Visit(DbGroupByExpression expression) { return Sub(expression); }
        public override string Visit(DbSkipExpression expression) { return Sub(expression); }
        public override string Visit(DbSortExpression expression) { return Sub(expression); }
        public override string Visit(DbQuantifierExpression expression) { return Visit((DbExpression)expression); }
        public override string Visit(DbIsOfExpression expression) { return Visit((DbExpression)expression); }
        /// <summary>
        /// Treat adds no SQL; its argument's text is used as it is.
        /// </summary>
        public override string Visit(DbTreatExpression expression) { return expression.Argument.Accept(this); }
        public override string Visit(DbOfTypeExpression expression) { return Visit((DbExpression)expression); }
        public override string Visit(DbRefExpression expression) { return Visit((DbExpression)expression); }
        public override string Visit(DbRefKeyExpression expression) { return Visit((DbExpression)expression); }
        public override string Visit(DbDerefExpression expression) { return Visit((DbExpression)expression); }
        public override string Visit(DbEntityRefExpression expression) { return Visit((DbExpression)expression); }
        public override string Visit(DbRelationshipNavigationExpression expression) { return Visit((DbExpression)expression); }
    }
}
