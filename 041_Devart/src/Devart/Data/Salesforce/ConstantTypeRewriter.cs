/*
 * Prepares a parsed SELECT tree for a Salesforce query in two independent passes.
 * ConstantTypeRewriter walks the tree in place: wherever a comparison pairs a column with a string
 * constant, it turns the constant into a DateTime or Boolean value that matches the column's type.
 * SelectFieldMapper first runs JoinEliminationVisitor, which builds a new copy of the tree and
 * returns null as soon as it meets any construct it cannot carry over, so a single null means the
 * query is not rewritten at all. Supported joins are folded away: each joined table becomes an
 * owner alias on its columns, and its ON clause is merged into WHERE. On success BuildFieldInfos
 * walks the rewritten select list, creating one field description per column and dropping constant
 * and repeated columns from the list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Devart.Data;

namespace Devart.Data.Salesforce
{
    /// <summary>
    /// Converts constants compared with typed columns into values of that column's type.
    /// </summary>
    internal static class ConstantTypeRewriter
    {
        /// <summary>
        /// The tree is changed in place and the same instance is returned, so a caller holding
        /// sqlSelect already sees the converted constants. localTime is passed on as the normalize
        /// flag of ParseDateTime.
        /// </summary>
        internal static Expressions.SqlSelect Rewrite(Expressions.SqlSelect sqlSelect, bool localTime)
        {
            using (ConstantConvertVisitor optimizer = new ConstantConvertVisitor(localTime))
                optimizer.Visit(sqlSelect);

            return sqlSelect;
        }

        /// <summary>
        /// VisitBinary is the only override that acts on nodes; all other traversal is left to the
        /// base visitor.
        /// </summary>
        private sealed class ConstantConvertVisitor : Expressions.SqlBlankVisitor, IDisposable
        {
            /// <summary>
            /// Copied from Rewrite; chooses how parsed date-time strings are turned into UTC
            /// values.
            /// </summary>
            private bool localTime;
            
            public ConstantConvertVisitor(bool localTime)
            {
                this.localTime = localTime;
            }

            public override void Dispose()
            {
                base.Dispose();
            }

            /// <summary>
            /// Only a direct column-versus-constant pair is converted, in either operand order. A
            /// constant compared with an expression or with another constant is left alone.
            /// </summary>
            protected override void VisitBinary(Expressions.SqlBinary binary)
            {
                Expressions.SqlExpressionType leftType = binary.Left.Type;
                Expressions.SqlExpressionType rightType = binary.Right.Type;

                if (leftType == Expressions.SqlExpressionType.Column)
                {
                    if (rightType == Expressions.SqlExpressionType.Constant)
                        ReplaceConstantValue((Expressions.SqlConstant)binary.Right, (Expressions.SqlColumn)binary.Left);
                }
                else
                    if (rightType == Expressions.SqlExpressionType.Column)
                        if (leftType == Expressions.SqlExpressionType.Constant)
                            ReplaceConstantValue((Expressions.SqlConstant)binary.Left, (Expressions.SqlColumn)binary.Right);

                // The base call continues the walk after this node's constant has been converted.
                base.VisitBinary(binary);
            }

            /// <summary>
            /// Mutates the shared constant node, changing its value and ValueType together, and
            /// only for DateTime, Time, Date and Boolean columns. A constant already of the
            /// column's type, or a column of Unknown type, is skipped. Any other column type keeps
            /// the constant's value and type as they are. Example: Active = 'true' against a
            /// Boolean column leaves a Boolean true with ValueType Boolean.
            /// </summary>
            private void ReplaceConstantValue(Expressions.SqlConstant constant, Expressions.SqlColumn column)
            {
                if (constant.ValueType == column.ColumnType || column.ColumnType == Expressions.SqlDataType.Unknown)
                    return;
                switch (column.ColumnType)
                {
                    // Time columns are parsed exactly like DateTime columns, so their constant
                    // becomes a full DateTime.
                    case Expressions.SqlDataType.DateTime:
                    case Expressions.SqlDataType.Time:
                        constant.Value = ParseDateTime(constant.Value, localTime);
                        constant.ValueType = column.ColumnType;
                        break;
                    case Expressions.SqlDataType.Date:
                        constant.Value = ParseDate(constant.Value);
                        constant.ValueType = column.ColumnType;
                        break;
                    case Expressions.SqlDataType.Boolean:
                        constant.Value = ParseBool(constant.Value);
                        constant.ValueType = column.ColumnType;
                        break;
                }
            }

            /// <summary>
            /// Only string values are parsed; anything else, null included, is returned untouched,
            /// and a string DateTime.Parse cannot read throws FormatException. With normalize true
            /// and a parsed Kind other than Local, the ticks are kept and only relabelled UTC, so a
            /// wall-clock 10:00 is read as 10:00 UTC. Otherwise ToUniversalTime shifts the value,
            /// treating an Unspecified kind as local time; at a local offset of +02:00, 10:00
            /// becomes 08:00 UTC.
            /// </summary>
            private static object ParseDateTime(object value, bool normalize)
            {
                if (value != null && value is String)
                {
                    DateTime dateTime = DateTime.Parse((string)value);

                    // A Local kind, which DateTime.Parse yields when the string carries an offset
                    // or zone marker, is always converted rather than relabelled, since its ticks
                    // have already been moved to local time.
                    bool correctUTCDateTime = normalize && dateTime.Kind != DateTimeKind.Local;
                    if (correctUTCDateTime)
                        dateTime = new DateTime(dateTime.Ticks, DateTimeKind.Utc);
                    else
                        dateTime = dateTime.ToUniversalTime();

                    return dateTime;
                }
                return value;
            }

            /// <summary>
            /// Keeps only the calendar day of the parsed string and marks it UTC without any shift,
            /// so a string with a time of 23:30 still yields midnight of that same day, whatever
            /// localTime is. Non-string values are returned unchanged.
            /// </summary>
            private static object ParseDate(object value)
            {
                if (value != null && value is String)
                {
                    return new DateTime(DateTime.Parse((string)value).Date.Ticks, DateTimeKind.Utc);
                }
                return value;
            }

            /// <summary>
            /// Boolean.Parse accepts only true or false in any letter case, with surrounding
            /// whitespace allowed; strings such as 1 or yes throw FormatException. Non-string
            /// values are returned as they are.
            /// </summary>
            private static object ParseBool(object value)
            {
                if (value != null && value is String)
                    return Boolean.Parse((string)value);
                return value;
            }
        }
    }

    /// <summary>
    /// Flattens joins in a select and builds the field descriptions for its result columns.
    /// </summary>
    internal static class SelectFieldMapper
    {
        /// <summary>
        /// Returns null, with fieldInfos null, when the visitor rejects the query, and callers must
        /// treat that as nothing rewritten. On success the returned select is the visitor's new
        /// tree, not the argument. fieldInfos then holds one entry per column of the source select
        /// list, in order, including columns that are removed from the select list below. request
        /// supplies table and field metadata both to the visitor and to the lookups here.
        /// </summary>
        internal static Expressions.SqlSelect BuildFieldInfos(IMetadataSource request, Expressions.SqlSelect sqlSelect, out FieldInfoCollection fieldInfos)
        {
            fieldInfos = null;
            // Qualified, upper-cased names of the plain columns seen so far, used to find repeats
            // without regard to case.
            HashSet<string> names = new HashSet<string>();

            using (JoinEliminationVisitor transformer = new JoinEliminationVisitor(request))
            {
                // The as cast also turns any non-select result into null.
                sqlSelect = transformer.Visit(sqlSelect) as Expressions.SqlSelect;
                if (sqlSelect != null)
                {
                    fieldInfos = new FieldInfoCollection();
                    // Count is read again on each pass because columns are removed inside the
                    // loop; the i-- after each RemoveAt keeps the next column from being skipped.
                    for (int i = 0; i < sqlSelect.Columns.Count; i++)
                    {
                        Expressions.SqlColumn column = sqlSelect.Columns[i];
                        if (column.IsExpression)
                        {
                            FieldInfo fieldInfo = new FieldInfo();
                            fieldInfo.IsExpression = true;
                            fieldInfo.IsReadOnly = true;

                            // A constant column is not fetched: its value and type travel in the
                            // FieldInfo, and the column leaves the select list. Example: in SELECT
                            // Name, 5 AS K, if the constant has ValueType Int32, K becomes a
                            // constant Int32 field and only Name stays selected.
                            if (column.Expression.Type == Expressions.SqlExpressionType.Constant)
                            {
                                Expressions.SqlConstant constant = (Expressions.SqlConstant)column.Expression;
                                fieldInfo.IsConstant = true;
                                fieldInfo.DbType = GetDbType(constant.ValueType);
                                fieldInfo.Value = constant.Value;
                                sqlSelect.Columns.RemoveAt(i--);
                            }
                            else
                            {
                                // An aggregate's type comes from its aggregation kind or its
                                // argument's metadata, and a calendar function's type comes from
                                // CalendarFunctions by name. Any other expression kind leaves
                                // DbType unset here.
                                if (column.Expression.Type == Expressions.SqlExpressionType.AggregateFunction)
                                {
                                    Expressions.SqlAggregateFunction aggregateFunction = (Expressions.SqlAggregateFunction)column.Expression;
                                    fieldInfo.DbType = GetDbType(request, aggregateFunction);
                                }
                                else
                                    if (column.Expression.Type == Expressions.SqlExpressionType.CoreFunction)
                                    {
                                        Expressions.SqlCoreFunction coreFunction = (Expressions.SqlCoreFunction)column.Expression;
                                        fieldInfo.DbType = CalendarFunctions.GetDbType(coreFunction.Name);
                                    }
                            }
                            fieldInfo.Alias = column.Alias;
                            fieldInfos.Add(fieldInfo);
                        }
                        else
                        {
                            // The owner alias, which the visitor sets for columns of joined
                            // tables, is part of the duplicate key. So Name from the FROM table
                            // and Name reached through a relation count as two different columns.
                            string name = column.Name;
                            if (!string.IsNullOrEmpty(column.OwnerAlias))
                                name = column.OwnerAlias + "." + name;
                            // A repeated column is dropped from the select list but still gets its
                            // own FieldInfo below, so the field list keeps the duplicate while the
                            // column is selected only once.
                            if (!names.Add(name.ToUpper()))
                                sqlSelect.Columns.RemoveAt(i--);

                            // Metadata is looked up by the column's table and bare name, not by
                            // owner alias. The copied description is then given the column's
                            // alias.
                            IObjectInfo objectInfo = request.GetObjectInfo(column.TableName);
                            IFieldInfo baseFieldInfo = objectInfo.GetField(column.Name);

                            FieldInfo fieldInfo = new FieldInfo();
                            SchemaHelper.CopyFieldInfo(baseFieldInfo, fieldInfo);
                            fieldInfo.Alias = column.Alias;
                            fieldInfos.Add(fieldInfo);
                        }
                    }
                }
            }
            return sqlSelect;
        }

        /// <summary>
        /// Count always reports Int32, and Avg and Sum always report Double, whatever the argument.
        /// Every other aggregation takes the DbType of its argument column from metadata, so
        /// MAX(Amount) reports Amount's type. A star or non-column argument falls back to String.
        /// </summary>
        private static DbType GetDbType(IMetadataSource request, Expressions.SqlAggregateFunction aggregateFunction)
        {
            switch (aggregateFunction.AggregationType)
            {
                case Expressions.SqlAggregationType.Count:
                    return DbType.Int32;
                case Expressions.SqlAggregationType.Avg:
                case Expressions.SqlAggregationType.Sum:
                    return DbType.Double;

                default:
                    if (aggregateFunction.Argument.Type == Expressions.SqlExpressionType.Column)
                    {
                        Expressions.SqlColumn column = (Expressions.SqlColumn)aggregateFunction.Argument;
                        if (!column.IsStar)
                        {
                            IObjectInfo objectInfo = request.GetObjectInfo(column.TableName);
                            IFieldInfo fieldInfo = objectInfo.GetField(column.Name);
                            return fieldInfo.DbType;
                        }
                    }
                    return DbType.String;
            }
        }

        /// <summary>
        /// Maps a constant's SQL type one to one onto a DbType, with Unknown reported as String;
        /// any value outside the listed cases throws NotSupportedException.
        /// </summary>
        private static DbType GetDbType(Expressions.SqlDataType sqlDataType)
        {
            switch (sqlDataType)
            {
                case Expressions.SqlDataType.Binary:
                    return DbType.Binary;
                case Expressions.SqlDataType.Boolean:
                    return DbType.Boolean;
                case Expressions.SqlDataType.Byte:
                    return DbType.Byte;
                case Expressions.SqlDataType.Date:
                    return DbType.Date;
                case Expressions.SqlDataType.DateTime:
                    return DbType.DateTime;
                case Expressions.SqlDataType.Decimal:
                    return DbType.Decimal;
                case Expressions.SqlDataType.Double:
                    return DbType.Double;
                case Expressions.SqlDataType.Guid:
                    return DbType.Guid;
                case Expressions.SqlDataType.Int16:
                    return DbType.Int16;
                case Expressions.SqlDataType.Int32:
                    return DbType.Int32;
                case Expressions.SqlDataType.Int64:
                    return DbType.Int64;
                case Expressions.SqlDataType.Single:
                    return DbType.Single;
                case Expressions.SqlDataType.String:
                    return DbType.String;
                case Expressions.SqlDataType.Time:
                    return DbType.Time;
                case Expressions.SqlDataType.Unknown:
                    return DbType.String;
                default:
                    throw new NotSupportedException(string.Format("Unknow data type '{0}'.", sqlDataType));
            }
        }

        /// <summary>
        /// Copies a single, non-distinct select into a join-free form, or returns null from any
        /// visit method that meets something it cannot carry over. Each caller checks for null and
        /// returns null in turn, so one rejection anywhere empties the whole result. Joins are not
        /// rebuilt: VisitJoin only records them and hands back their leftmost table, and
        /// VisitSelect later turns the recorded ON clauses into WHERE terms and owner aliases.
        /// Several fields are context flags, set around particular clauses, that change what the
        /// same visit method accepts.
        /// </summary>
        private sealed class JoinEliminationVisitor : Expressions.SqlTransformVisitor, IDisposable
        {
            /// <summary>
            /// Source of table, field and relationship metadata used while the join conditions are
            /// analysed.
            /// </summary>
            private IMetadataSource request;
            /// <summary>
            /// Nesting depth of select statements; a select reached while another is still being
            /// visited is rejected.
            /// </summary>
            private int selectCount;
            /// <summary>
            /// True while the select list is visited. Constant columns are accepted only there, and
            /// NULL is refused there.
            /// </summary>
            private bool withinColumn;
            /// <summary>
            /// True while GROUP BY items are visited; constants found there are rejected.
            /// </summary>
            private bool withinGroupBy;
            /// <summary>
            /// True while ORDER BY items are visited; constants found there are rejected.
            /// </summary>
            private bool withinOrderBy;
            /// <summary>
            /// True only while a join's ON condition is visited. It enables the capture of the join
            /// column pair and lets a failed part of an AND be dropped instead of failing the whole
            /// condition.
            /// </summary>
            private bool withinCondition;
            /// <summary>
            /// Depth counters for the enclosing NOT and OR nodes. An ON-clause part may be dropped
            /// only when both are zero, because dropping it beneath a NOT or an OR would change
            /// what the condition means.
            /// </summary>
            private int withinNot;
            /// <summary>
            /// Raised on entering an OR node and lowered when that node completes.
            /// </summary>
            private int withinOr;
            /// <summary>
            /// Table names for the join being analysed: rightAlias is the join's right table, and
            /// leftAlias is the table immediately to its left.
            /// </summary>
            private string leftAlias;
            private string rightAlias;
            /// <summary>
            /// Columns of the first left-table = right-table equality found in the current ON
            /// clause; null until one is found, and TryExtractConditions fails if either is still
            /// empty.
            /// </summary>
            private string leftColumnName;
            private string rightColumnName;
            /// <summary>
            /// Every join met in FROM, left joins as well as inner ones, outermost first; null
            /// while the select has none.
            /// </summary>
            private List<Expressions.SqlJoin> innerJoins;
            /// <summary>
            /// Every plain column created by VisitColumn anywhere in the select. Their owner
            /// aliases can only be set once all joins are analysed, and that happens after the rest
            /// of the select has been visited.
            /// </summary>
            private HashSet<Expressions.SqlColumn> columns;

            public JoinEliminationVisitor(IMetadataSource request)
            {
                this.request = request;
                this.columns = new HashSet<Expressions.SqlColumn>();
            }

            /// <summary>
            /// After this call columns is null, so the instance cannot be used for another visit.
            /// </summary>
            public override void Dispose()
            {
                this.request = null;
                if (innerJoins != null)
                {
                    innerJoins.Clear();
                    innerJoins = null;
                }
                columns.Clear();
                columns = null;
            }

            /// <summary>
            /// Accepts any number of inner joins or exactly one left join, and nothing else. For
            /// each join it finds the equality column pair, checks through request that the pair is
            /// a relationship followed outward from the left table, and records the right table's
            /// owner alias. Leftover ON terms, plus an IS NOT NULL term on the related column for
            /// inner joins, are ANDed into sqlCondition. tableAliases is keyed by the upper-cased
            /// right table name, so each joined table name may appear only once, since
            /// Dictionary.Add throws on a repeat.
            /// </summary>
            private bool TryExtractConditions(out Expressions.SqlExpression sqlCondition, out Dictionary<string, string> tableAliases)
            {
                tableAliases = new Dictionary<string, string>();

                int innerJoinCount = 0;
                int leftJoinCount = 0;
                sqlCondition = null;

                // All join types are checked before any ON clause is visited, so an unsupported
                // mix fails without side effects on the join fields.
                for (int i = 0; i < innerJoins.Count; i++)
                {
                    if (innerJoins[i].JoinType == Expressions.SqlJoinType.Inner)
                        innerJoinCount++;
                    else
                        if (innerJoins[i].JoinType == Expressions.SqlJoinType.Left)
                            leftJoinCount++;
                        else
                            return false;
                }
                // Operator precedence reads this as (left and inner joins both present) or (more
                // than one left join).
                if (leftJoinCount > 0 && innerJoinCount > 0 || leftJoinCount > 1)
                    return false;

                for (int i = 0; i < innerJoins.Count; i++)
                {
                    Expressions.SqlJoin innerJoin = innerJoins[i];

                    rightAlias = ((Expressions.SqlTable)innerJoin.Right).Name;
                    // In a chained join the left side is itself a join, and the table taken is
                    // that join's right table, so each ON clause must link its table to the one
                    // joined just before it. Example: in A JOIN B ... JOIN C, the ON clause of the
                    // C join must relate C to B. Table names are used here, not aliases.
                    leftAlias = innerJoin.Left.Type == Expressions.SqlExpressionType.Table ? ((Expressions.SqlTable)innerJoin.Left).Name : ((Expressions.SqlTable)((Expressions.SqlJoin)innerJoin.Left).Right).Name;

                    // The pair is reset before each clause so that a pair from the previous join
                    // cannot satisfy the check below.
                    leftColumnName = null;
                    rightColumnName = null;

                    // withinCondition is set only around this Visit, so VisitBinary captures join
                    // columns here and nowhere else. Example: ON A.BId = B.Id AND B.Active = true
                    // captures BId and Id, drops the equality itself, and returns B.Active = true
                    // as the leftover condition.
                    withinCondition = true;
                    Expressions.SqlExpression condition = Visit(innerJoin.Condition);
                    withinCondition = false;

                    if (string.IsNullOrEmpty(leftColumnName) || string.IsNullOrEmpty(rightColumnName))
                        return false;

                    // Check for pointing
                    IFieldInfo fieldInfo = request.GetObjectInfo(leftAlias).GetField(leftColumnName);
                    // A flagged field rejects the whole select, not only this join.
                    if ((fieldInfo.Flags & FieldFlags.NamePointing) == FieldFlags.NamePointing)
                        return false;

                    string ownerAlias;
                    bool isOut;
                    // Only a relationship that request reports as outgoing from the left table is
                    // accepted. ownerAlias is the name under which the right table's columns are
                    // then addressed.
                    if (!request.GetConnectedTableAlias(leftAlias, rightAlias, leftColumnName, rightColumnName, out ownerAlias, out isOut))
                        return false;
                    if (!isOut)
                        return false;

                    tableAliases.Add(rightAlias.ToUpper(), ownerAlias);

                    // For an inner join, rows without a related record are kept out, as the join
                    // did, by adding RightColumn IS NOT NULL. That column is given ownerAlias
                    // directly, because it is not in the columns set that SetOwnerAliases updates
                    // later. A left join adds no such term.
                    if (innerJoin.JoinType == Expressions.SqlJoinType.Inner)
                    {
                        Expressions.SqlColumn tempExpression = new Expressions.SqlColumn();
                        tempExpression.Name = rightColumnName;
                        tempExpression.TableName = rightAlias;
                        tempExpression.OwnerAlias = ownerAlias;
                        Expressions.SqlUnary tempCondition = new Expressions.SqlUnary();
                        tempCondition.Operation = Expressions.UnaryOperation.IsNotNull;
                        tempCondition.Argument = tempExpression;

                        condition = CombineExpressions(condition, tempCondition, Expressions.BinaryOperation.And);
                    }

                    // Each join's terms are ANDed onto those of earlier joins; a left join whose
                    // ON clause held only the equality adds nothing.
                    sqlCondition = CombineExpressions(sqlCondition, condition, Expressions.BinaryOperation.And);
                }
                return true;
            }

            /// <summary>
            /// Runs after all joins are analysed. Each collected column gets the owner alias of its
            /// table, looked up by upper-cased table name. A column of the FROM table, or of any
            /// table not in the map, gets null, because TryGetValue leaves alias null on a miss.
            /// With no joins every owner alias is cleared.
            /// </summary>
            private void SetOwnerAliases(Dictionary<string, string> tableAliases)
            {
                if (tableAliases != null && tableAliases.Count > 0)
                {
                    foreach (Expressions.SqlColumn column in columns)
                    {
                        string alias;
                        tableAliases.TryGetValue(column.TableName.ToUpper(), out alias);
                        column.OwnerAlias = alias;
                    }
                }
                else
                {
                    foreach (Expressions.SqlColumn column in columns)
                        column.OwnerAlias = null;
                }
            }

            /// <summary>
            /// Either side may be null, and then the other side is returned unchanged; two nulls
            /// give null. Callers rely on this by starting from null when they AND terms together.
            /// </summary>
            private static Expressions.SqlExpression CombineExpressions(Expressions.SqlExpression left, Expressions.SqlExpression right, Expressions.BinaryOperation binaryOperation)
            {
                if (left == null)
                    return right;
                if (right == null)
                    return left;

                Expressions.SqlBinary binary = new Expressions.SqlBinary();
                binary.Operation = binaryOperation;
                binary.Left = left;
                binary.Right = right;
                return binary;
            }

            /// <summary>
            /// FROM is visited after the other clauses and must come before the join analysis,
            /// because visiting it is what fills innerJoins; the extracted conditions are then
            /// ANDed onto the WHERE already copied. Owner aliases are set last, so that columns
            /// from every clause, including the extracted ON terms, receive them.
            /// </summary>
            protected override Expressions.SqlExpression VisitSelect(Expressions.SqlSelect sqlSelect)
            {
                if (sqlSelect.IsDistinct)
                    return null;

                if (selectCount > 0)
                    return null;

                this.selectCount++;

                Expressions.SqlSelect newSqlSelect = new Expressions.SqlSelect();
                if (sqlSelect.Limit != null)
                {
                    newSqlSelect.Limit = Visit(sqlSelect.Limit) as Expressions.SqlLimit;
                    if (newSqlSelect.Limit == null)
                        return null;
                }

                if (sqlSelect.Where != null)
                {
                    newSqlSelect.Where = this.Visit(sqlSelect.Where);
                    if (newSqlSelect.Where == null)
                        return null;
                }

                if (sqlSelect.Having != null)
                {
                    newSqlSelect.Having = this.Visit(sqlSelect.Having);
                    if (newSqlSelect.Having == null)
                        return null;
                }

                // While withinColumn is set, constant columns are accepted and NULL is refused.
                withinColumn = true;

                // Becomes true when any column is a plain column, a calendar function or an
                // aggregate; the formula below is false only for constant columns. So a select of
                // constants alone, such as SELECT 1, 'x', is rejected.
                bool chengeQuery = false;
                for (int i = 0; i < sqlSelect.Columns.Count; i++)
                {
                    Expressions.SqlColumn column = sqlSelect.Columns[i];

                    column = Visit(column) as Expressions.SqlColumn;
                    if (column == null)
                        return null;
                    chengeQuery |= !(column.IsExpression && column.Expression.Type != Expressions.SqlExpressionType.CoreFunction) || 
                        column.Expression.Type == Expressions.SqlExpressionType.AggregateFunction;
                    if (column.IsExpression && column.Expression.Type == Expressions.SqlExpressionType.AggregateFunction)
                    {
                        Expressions.SqlAggregateFunction sqlExpression = (Expressions.SqlAggregateFunction)column.Expression;
                        if (sqlExpression.Argument.Type == Expressions.SqlExpressionType.Column)
                            chengeQuery = true;
                    }

                    newSqlSelect.AddColumn(column);
                }
                withinColumn = false;

                if (!chengeQuery)
                    return null;

                if (sqlSelect.HasOrderBy)
                {
                    withinOrderBy = true;
                    for (int i = 0; i < sqlSelect.OrderBy.Count; i++)
                    {
                        // Only the argument is visited; the sort direction is copied from the
                        // source item.
                        Expressions.SqlExpression orderByExpression = Visit(sqlSelect.OrderBy[i].Argument);
                        if (orderByExpression == null)
                            return null;
                        newSqlSelect.AddOrderBy(orderByExpression, sqlSelect.OrderBy[i].Ascending);
                    }
                    withinOrderBy = false;
                }

                if (sqlSelect.HasGroupBy)
                {
                    withinGroupBy = true;
                    for (int i = 0; i < sqlSelect.GroupBy.Count; i++)
                    {
                        Expressions.SqlExpression groupByExpression = Visit(sqlSelect.GroupBy[i]);
                        if (groupByExpression == null)
                            return null;
                        newSqlSelect.AddGroupBy(groupByExpression);
                    }
                    withinGroupBy = false;
                }

                // When FROM is a join, VisitJoin returns its leftmost table, so the new select
                // reads from that table alone.
                newSqlSelect.From = Visit(sqlSelect.From) as Expressions.SqlTable;
                if (newSqlSelect.From == null)
                    return null;

                Dictionary<string, string> ownerAliases = null;
                if (innerJoins != null)
                {
                    leftAlias = ((Expressions.SqlTable)newSqlSelect.From).Name;
                    Expressions.SqlExpression sqlSelectCondition;
                    if (!TryExtractConditions(out sqlSelectCondition, out ownerAliases))
                        return null;

                    // Join conditions are ANDed with the copied WHERE, or become the WHERE if
                    // there was none.
                    newSqlSelect.Where = CombineExpressions(newSqlSelect.Where, sqlSelectCondition, Expressions.BinaryOperation.And);
                }

                SetOwnerAliases(ownerAliases);

                this.selectCount--;

                return newSqlSelect;
            }

            /// <summary>
            /// Records the join and returns only its left side, so the join node disappears from
            /// the copied FROM. Right, full and cross joins are refused, and the join's right side
            /// must be a table. Nested joins on the left are visited recursively after the outer
            /// join has been recorded, which is why innerJoins lists joins outermost first. The ON
            /// condition is not visited here; TryExtractConditions handles it.
            /// </summary>
            protected override Expressions.SqlExpression VisitJoin(Expressions.SqlJoin sqlJoin)
            {
                if (sqlJoin.JoinType == Expressions.SqlJoinType.Cross || sqlJoin.JoinType == Expressions.SqlJoinType.Full ||
                    sqlJoin.JoinType == Expressions.SqlJoinType.Right)
                    return null;

                if (innerJoins == null)
                    innerJoins = new List<Expressions.SqlJoin>();

                innerJoins.Add(sqlJoin);

                Expressions.SqlTable newJoinRight = Visit(sqlJoin.Right) as Expressions.SqlTable;
                if (newJoinRight == null)
                    return null;

                Expressions.SqlExpression newJoinLeft = Visit(sqlJoin.Left);
                if (newJoinLeft == null)
                    return null;

                return newJoinLeft;
            }
            
            /// <summary>
            /// Copies only the name and alias into a new table node.
            /// </summary>
            protected override Expressions.SqlExpression VisitTable(Expressions.SqlTable sqlTable)
            {
                Expressions.SqlTable table = new Expressions.SqlTable();
                table.Name = sqlTable.Name;
                table.Alias = sqlTable.Alias;
                return table;
            }

            /// <summary>
            /// UNION is never carried over.
            /// </summary>
            protected override Expressions.SqlExpression VisitUnion(Expressions.SqlUnion sqlExpression)
            {
                return null;
            }

            /// <summary>
            /// Only functions that CalendarFunctions recognises are kept, and only with exactly one
            /// argument that is a column; the function is rebuilt around the visited argument. The
            /// same function applied to a constant, or given two arguments, is refused.
            /// </summary>
            protected override Expressions.SqlExpression VisitCoreFunction(Expressions.SqlCoreFunction sqlCoreFunction)
            {
                if (!CalendarFunctions.IsCalendarFunction(sqlCoreFunction.Name))
                    return null;

                if (sqlCoreFunction.Arguments == null || sqlCoreFunction.Arguments.Count != 1 ||
                        sqlCoreFunction.Arguments[0].Type != Expressions.SqlExpressionType.Column)
                    return null;

                Expressions.SqlExpression expression = Visit(sqlCoreFunction.Arguments[0]);
                return new Expressions.SqlCoreFunction(sqlCoreFunction.Name, new List<Devart.Data.Expressions.SqlExpression>() { expression });
            }

            /// <summary>
            /// Accepts only these operand shapes: a logical combination of comparison, LIKE or
            /// unary nodes; a column against a constant, NULL or parameter; a constant, NULL or
            /// parameter against a column, which is swapped; and a calendar function against a
            /// column, constant or parameter. Arithmetic and every other shape return null. A
            /// column compared with a column is never kept; inside an ON clause it only records the
            /// join pair.
            /// </summary>
            protected override Expressions.SqlExpression VisitBinary(Expressions.SqlBinary binary)
            {
                if (binary.IsArithmetic)
                    return null;

                Expressions.SqlExpressionType leftType = binary.Left.Type;
                Expressions.SqlExpressionType rightType = binary.Right.Type;
                Expressions.SqlExpression leftExpression = null;
                Expressions.SqlExpression rightExpression = null;
                Expressions.BinaryOperation operation = binary.Operation;
                // setAlias records whether a join pair had already been captured when this node
                // was entered. It gates both the capture of another pair and the dropping of a
                // failed operand.
                bool setAlias = !string.IsNullOrEmpty(leftColumnName);

                // withinOr is raised before the operands are visited, so nested nodes know they
                // sit beneath an OR.
                if (binary.Operation == Expressions.BinaryOperation.Or)
                    withinOr += 1;

                switch (leftType)
                {
                    case Expressions.SqlExpressionType.Binary:
                    case Expressions.SqlExpressionType.Unary:
                    case Expressions.SqlExpressionType.Like:
                        if ((rightType != Expressions.SqlExpressionType.Binary) && 
                            (rightType != Expressions.SqlExpressionType.Unary) && 
                            (rightType != Expressions.SqlExpressionType.Like))
                            return null;
                        
                        leftExpression = Visit(binary.Left);
                        rightExpression = Visit(binary.Right);
                        if (leftExpression == null || rightExpression == null)
                        {
                            // One failed side may be dropped only inside an ON clause, outside any
                            // OR or NOT, and only when no pair had been captured on entry. In
                            // WHERE any failed side rejects the whole node. If both sides failed,
                            // null is returned either way.
                            if (withinCondition && !setAlias && withinOr == 0 && withinNot == 0)
                                return leftExpression ?? rightExpression;
                            return null;
                        }
                        break;
                    case Expressions.SqlExpressionType.Column:
                        {
                            if (rightType == Expressions.SqlExpressionType.Column)
                            {
                                // Only an equality whose two sides belong to the two tables of the
                                // current join is recorded, in either order, stored as the
                                // left-table column and then the right-table column. Example: with
                                // leftAlias A and rightAlias B, ON B.Id = A.BId gives
                                // leftColumnName BId and rightColumnName Id.
                                if (!setAlias && withinCondition)
                                {
                                    if (binary.Operation == Expressions.BinaryOperation.Equals)
                                    {
                                        Expressions.SqlColumn leftColumn = Visit(binary.Left) as Expressions.SqlColumn;
                                        if (leftColumn == null)
                                            return null;
                                        Expressions.SqlColumn rightColumn = Visit(binary.Right) as Expressions.SqlColumn;
                                        if (rightColumn == null)
                                            return null;
                                        if (leftColumn.TableName.Equals(leftAlias, StringComparison.CurrentCultureIgnoreCase) && 
                                            rightColumn.TableName.Equals(rightAlias, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            leftColumnName = leftColumn.Name;
                                            rightColumnName = rightColumn.Name;
                                        }
                                        else
                                            if (rightColumn.TableName.Equals(leftAlias, StringComparison.CurrentCultureIgnoreCase) && 
                                                leftColumn.TableName.Equals(rightAlias, StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                leftColumnName = rightColumn.Name;
                                                rightColumnName = leftColumn.Name;
                                            }
                                    }
                                }
                                // A comparison between two columns is always removed from the
                                // copy, even after it has been recorded. Outside an ON clause this
                                // rejects the select.
                                return null;
                            }
                            else
                            {
                                // Here a column may be compared only with a constant, NULL or
                                // parameter.
                                if (rightType != Expressions.SqlExpressionType.Constant && rightType != Expressions.SqlExpressionType.Null &&
                                    rightType != Expressions.SqlExpressionType.Parameter)
                                    return null;
                                
                                leftExpression = Visit(binary.Left);
                                if (leftExpression == null)
                                    return null;
                                rightExpression = Visit(binary.Right);
                            }
                            break;
                        }
                    case Expressions.SqlExpressionType.Constant:
                    case Expressions.SqlExpressionType.Parameter:
                    case Expressions.SqlExpressionType.Null:
                        if (rightType != Expressions.SqlExpressionType.Column)
                            return null;
                        
                        // The operands are swapped so the column always comes first, e.g. "5 <
                        // Amount" becomes "Amount > 5". Ordering operators are mirrored so the
                        // comparison keeps its meaning.
                        leftExpression = Visit(binary.Right);
                        if (leftExpression == null)
                            return null;
                        rightExpression = Visit(binary.Left);
                        operation = FilterSanitizer.MirrorOperation(binary.Operation);
                        break;
                    // A calendar function may be compared with a column, constant or parameter,
                    // and both sides must be accepted.
                    case Expressions.SqlExpressionType.CoreFunction:
                        if (rightType != Expressions.SqlExpressionType.Column && 
                            rightType != Expressions.SqlExpressionType.Constant && 
                            rightType != Expressions.SqlExpressionType.Parameter)
                            return null;
                        
                        leftExpression = Visit(binary.Left);
                        if (leftExpression == null)
                            return null;
                        rightExpression = Visit(binary.Right);
                        if (rightExpression == null)
                            return null;
                        break;
                    default:
                        return null;
                }

                // Balances the increment made on entry.
                if (binary.Operation == Expressions.BinaryOperation.Or)
                    withinOr -= 1;

                Expressions.SqlBinary newBinary = new Expressions.SqlBinary();
                // When the operands were swapped this is the mirrored operation; otherwise it is
                // the source operation.
                newBinary.Operation = operation;
                newBinary.Left = leftExpression;
                newBinary.Right = rightExpression;
                return newBinary;
            }

            /// <summary>
            /// CASE expressions are never carried over.
            /// </summary>
            protected override Expressions.SqlExpression VisitCase(Expressions.SqlCase sqlCase)
            {
                return null;
            }

            /// <summary>
            /// A constant argument is refused; a column is accepted only under IS NULL or IS NOT
            /// NULL; a binary or unary argument is visited recursively. Any other argument type,
            /// such as LIKE, is refused. Example: NOT (Name LIKE 'A%') is rejected, though Name
            /// LIKE 'A%' on its own is accepted.
            /// </summary>
            protected override Expressions.SqlExpression VisitUnary(Expressions.SqlUnary unary)
            {
                Expressions.SqlExpression expression = null;

                Expressions.UnaryOperation operation = unary.Operation;
                // withinNot is raised before the argument is visited, so ON-clause parts beneath a
                // NOT are never dropped.
                if (unary.Operation == Expressions.UnaryOperation.Not)
                    withinNot++;

                switch (unary.Argument.Type)
                {
                    case Expressions.SqlExpressionType.Constant:
                        return null;

                    case Expressions.SqlExpressionType.Column:
                        if (operation != Expressions.UnaryOperation.IsNull && operation != Expressions.UnaryOperation.IsNotNull)
                            return null;
                        expression = Visit(unary.Argument);
                        break;
                    case Expressions.SqlExpressionType.Binary:
                    case Expressions.SqlExpressionType.Unary:
                        expression = Visit(unary.Argument);
                        break;
                    default:
                        return null;
                }

                if (unary.Operation == Expressions.UnaryOperation.Not)
                    withinNot--;

                if (expression == null)
                    return null;

                // The source operation is kept, so NOT, IS NULL and IS NOT NULL pass through as
                // they were.
                Expressions.SqlUnary newUnary = new Expressions.SqlUnary();
                newUnary.Argument = expression;
                newUnary.Operation = unary.Operation;
                return newUnary;
            }

            /// <summary>
            /// A star column is refused here, which rejects SELECT *; COUNT(*) is handled by
            /// VisitAggregateFunction. An expression column must wrap an aggregate or a core
            /// function, or a constant while the select list is visited. Plain columns copied here
            /// are registered in columns so that SetOwnerAliases can set their owner alias later;
            /// the owner alias copied now is replaced at that point.
            /// </summary>
            protected override Expressions.SqlExpression VisitColumn(Expressions.SqlColumn sqlColumn)
            {
                if (sqlColumn.IsStar)
                    return null;

                if (sqlColumn.IsExpression)
                {
                    if (sqlColumn.Expression.Type != Expressions.SqlExpressionType.AggregateFunction && 
                        sqlColumn.Expression.Type != Expressions.SqlExpressionType.CoreFunction)
                    {
                        if (!withinColumn || sqlColumn.Expression.Type != Expressions.SqlExpressionType.Constant)
                            return null;
                    }
                }

                Expressions.SqlColumn newSqlColumn = new Expressions.SqlColumn();

                if (sqlColumn.Expression != null)
                {
                    newSqlColumn.Expression = Visit(sqlColumn.Expression);
                    if (newSqlColumn.Expression == null)
                        return null;
                }

                newSqlColumn.Name = sqlColumn.Name;
                newSqlColumn.Alias = sqlColumn.Alias;
                newSqlColumn.TableName = sqlColumn.TableName;
                newSqlColumn.OwnerAlias = sqlColumn.OwnerAlias;

                if (!newSqlColumn.IsExpression)
                    columns.Add(newSqlColumn);

                return newSqlColumn;
            }

            /// <summary>
            /// Constants are refused inside GROUP BY and ORDER BY; anywhere else they are copied
            /// with their value and type.
            /// </summary>
            protected override Expressions.SqlExpression VisitConstant(Expressions.SqlConstant sqlConstant)
            {
                if (withinGroupBy || withinOrderBy)
                    return null;

                Expressions.SqlConstant newSqlConstant = new Expressions.SqlConstant();
                newSqlConstant.Value = sqlConstant.Value;
                newSqlConstant.ValueType = sqlConstant.ValueType;
                return newSqlConstant;
            }

            /// <summary>
            /// EXISTS is never carried over.
            /// </summary>
            protected override Expressions.SqlExpression VisitExists(Expressions.SqlExists sqlExists)
            {
                return null;
            }

            /// <summary>
            /// The argument must come back as a column. When its visit fails, only COUNT over a
            /// plain star column is rescued: a clone of the star column, renamed Id, becomes the
            /// argument, so COUNT(*) turns into COUNT(Id). The clone does not pass through
            /// VisitColumn, so it is not in the columns set. Function or other non-column arguments
            /// are refused. DISTINCT on the aggregate is kept.
            /// </summary>
            protected override Expressions.SqlExpression VisitAggregateFunction(Expressions.SqlAggregateFunction sqlAggregateFunction)
            {
                Expressions.SqlExpression expression = Visit(sqlAggregateFunction.Argument);
                if (expression == null)
                {
                    //Count(*)
                    Expressions.SqlColumn sqlColumn;
                    if (sqlAggregateFunction.AggregationType == Expressions.SqlAggregationType.Count &&
                            sqlAggregateFunction.Argument.Type == Expressions.SqlExpressionType.Column)
                    {
                        sqlColumn = (Expressions.SqlColumn)sqlAggregateFunction.Argument;
                        if (sqlColumn != null && sqlColumn.IsStar && !sqlColumn.IsExpression)
                        {
                            expression = (Expressions.SqlExpression)sqlColumn.Clone();
                            ((Expressions.SqlColumn)expression).Name = "Id";
                        }
                        else
                            return null;
                    }
                    else
                        return null;
                }
                else
                    if (expression as Expressions.SqlColumn == null)
                        return null;

                Expressions.SqlAggregateFunction newSqlAggregateFunction = new Expressions.SqlAggregateFunction();
                newSqlAggregateFunction.Argument = expression;
                newSqlAggregateFunction.AggregationType = sqlAggregateFunction.AggregationType;
                newSqlAggregateFunction.IsDistinct = sqlAggregateFunction.IsDistinct;

                return newSqlAggregateFunction;
            }

            /// <summary>
            /// Only a plain row count is supported; any OFFSET rejects the select. The count itself
            /// is visited, so a constant or parameter count is kept.
            /// </summary>
            protected override Expressions.SqlExpression VisitLimit(Expressions.SqlLimit sqlLimit)
            {
                if (sqlLimit.Offset != null)
                    return null;

                Expressions.SqlExpression sqlExpression = Visit(sqlLimit.Count);
                if (sqlExpression == null)
                    return null;

                Expressions.SqlLimit newSqlLimit = new Expressions.SqlLimit();
                newSqlLimit.Count = sqlExpression;

                return newSqlLimit;
            }

            /// <summary>
            /// Only the parameter name is copied into the new node.
            /// </summary>
            protected override Expressions.SqlExpression VisitParameter(Expressions.SqlParameter sqlParameter)
            {
                Expressions.SqlParameter newSqlParameter = new Expressions.SqlParameter();
                newSqlParameter.Name = sqlParameter.Name;
                return newSqlParameter;
            }

            /// <summary>
            /// A NULL in the select list is refused; anywhere else, as in Col = NULL, a clone is
            /// returned.
            /// </summary>
            protected override Expressions.SqlExpression VisitNull(Expressions.SqlNull sqlNull)
            {
                if (withinColumn)
                    return null;
                else
                    return (Expressions.SqlNull)sqlNull.Clone();
            }

            /// <summary>
            /// Kept only for a plain column matched against a constant or parameter pattern. An
            /// ESCAPE clause is allowed only when it is the single-backslash string constant, and
            /// the rebuilt node has no escape set. Example: Name LIKE 'A%' passes, while
            /// UPPER(Name) LIKE 'A%', or any ESCAPE '!' clause, is refused.
            /// </summary>
            protected override Expressions.SqlExpression VisitLike(Expressions.SqlLike like)
            {
                if (like.Escape != null)
                {
                    bool nonSupportedEscape = like.Escape.Type != Expressions.SqlExpressionType.Constant || 
                        ((Devart.Data.Expressions.SqlConstant)like.Escape).Value as string != "\\";
                    if (nonSupportedEscape)
                        return null;
                }

                if (like.Argument.Type != Expressions.SqlExpressionType.Column)
                    return null;
                if (like.Pattern.Type != Expressions.SqlExpressionType.Constant && like.Pattern.Type != Expressions.SqlExpressionType.Parameter)
                    return null;

                Expressions.SqlColumn sqlColumn = Visit(like.Argument) as Expressions.SqlColumn;
                if (sqlColumn == null || sqlColumn.IsExpression)
                    return null;

                Expressions.SqlExpression sqlPattern = Visit(like.Pattern);
                if (sqlPattern == null)
                    return null;

                Expressions.SqlLike newSqlLike = new Expressions.SqlLike();
                newSqlLike.Argument = sqlColumn;
                newSqlLike.Pattern = sqlPattern;
                return newSqlLike;
            }

            /// <summary>
            /// Rewritten as two comparisons joined by AND, with the same visited argument node used
            /// in both. Example: Amount BETWEEN 10 AND 20 becomes Amount &gt;= 10 AND Amount &lt;=
            /// 20. The argument and the bounds are visited directly, not through VisitBinary, so
            /// its operand-shape rules do not apply to them.
            /// </summary>
            protected override Expressions.SqlExpression VisitBetween(Expressions.SqlBetween sqlBetween)
            {
                Expressions.SqlExpression sqlArgument = Visit(sqlBetween.Argument);
                if (sqlArgument == null)
                    return null;

                Expressions.SqlExpression sqlBegin = Visit(sqlBetween.Begin);
                if (sqlBegin == null)
                    return null;

                Expressions.SqlExpression sqlEnd = Visit(sqlBetween.End);
                if (sqlEnd == null)
                    return null;

                Expressions.SqlBinary newSqlBinary = new Expressions.SqlBinary(Expressions.BinaryOperation.And);
                newSqlBinary.Left = new Expressions.SqlBinary(Expressions.BinaryOperation.GreaterThanOrEquals, sqlArgument, sqlBegin);
                newSqlBinary.Right = new Expressions.SqlBinary(Expressions.BinaryOperation.LessThanOrEquals, sqlArgument, sqlEnd);
                return newSqlBinary;
            }

            /// <summary>
            /// Only a non-empty value list over an argument is supported; a subquery, a null or
            /// empty list, or a null argument rejects the IN. Every value must pass its own visit,
            /// and the node is rebuilt from the visited argument and the values in their source
            /// order.
            /// </summary>
            protected override Expressions.SqlExpression VisitIn(Expressions.SqlIn sqlIn)
            {
                if (sqlIn.IsSubquery)
                    return null;

                if (sqlIn.Expressions == null)
                    return null;

                if (sqlIn.Expressions.Count == 0)
                    return null;

                if (sqlIn.Argument == null)
                    return null;

                Expressions.SqlExpression newSqlExpression = Visit(sqlIn.Argument);
                if (newSqlExpression == null)
                    return null;

                List<Expressions.SqlExpression> newSqlExpressions = new List<Expressions.SqlExpression>(sqlIn.Expressions.Count);
                foreach (Expressions.SqlExpression sqlExpression in sqlIn.Expressions)
                {
                    Expressions.SqlExpression newExpression = Visit(sqlExpression);
                    if (newExpression == null)
                        return null;

                    newSqlExpressions.Add(newExpression);
                }

                return new Devart.Data.Expressions.SqlIn(newSqlExpression, newSqlExpressions, (Expressions.SqlExpression)null);
            }
        }
    }
}
