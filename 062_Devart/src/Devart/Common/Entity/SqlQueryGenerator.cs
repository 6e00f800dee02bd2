/*
 * Writes SQL for EF Core select expressions with a LIMIT/OFFSET tail instead of a TOP prefix, and
 * writes non-null constants inline as literals. GenerateTop writes nothing, so row limits come
 * only from GenerateLimitOffset. VisitSqlConstant picks a literal format from the primitive kind
 * of the constant's CLR type. It falls back to the base generator for nulls and for kinds it has
 * no case for.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity
{
    internal class SqlQueryGenerator : QuerySqlGenerator
    {
        public SqlQueryGenerator(QuerySqlGeneratorDependencies dependencies, IRelationalTypeMappingSource typeMapper, ProviderVersionBase options)
            : base(dependencies)
        {
        }

        /// <summary>
        /// Left empty so that no TOP clause appears; Limit and Offset are written after the query
        /// instead.
        /// </summary>
        protected override void GenerateTop(SelectExpression selectExpression)
        {
        }

        protected override void GenerateLimitOffset(SelectExpression selectExpression)
        {
            ArgumentGuard.ThrowIfNull(selectExpression, "selectExpression");
            // With neither a limit nor an offset, no tail is written at all.
            if (selectExpression.Limit == null && selectExpression.Offset == null)
                return;

            Sql.AppendLine();
            Sql.Append("LIMIT ");
            // An offset needs a LIMIT clause in front of it, so -1 is written when there is no
            // limit. For example, an offset of 10 alone gives "LIMIT -1 OFFSET 10".
            if (selectExpression.Limit != null)
                Visit(selectExpression.Limit);
            else
                Sql.Append("-1");

            if (selectExpression.Offset != null) {
                Sql.Append(" OFFSET ");
                Visit(selectExpression.Offset);
            }
        }

        protected override Expression VisitSqlConstant(SqlConstantExpression sqlConstantExpression)
        {
            object value = sqlConstantExpression.Value;
            // Null constants are left to the base generator.
            if (value == null)
                return base.VisitSqlConstant(sqlConstantExpression);

            switch (ClrTypeMapper.GetPrimitiveTypeFromValueType(sqlConstantExpression.Type)) {
                case PrimitiveTypeKind.String:
                    Sql.Append("'");
                    // Embedded apostrophes are doubled, so it's becomes 'it''s'.
                    Sql.Append(value.ToString().Replace("'", "''"));
                    Sql.Append("'");
                    break;
                case PrimitiveTypeKind.Boolean:
                    // Booleans are written as 1 and 0.
                    Sql.Append((bool)value ? "1" : "0");
                    break;
                case PrimitiveTypeKind.DateTime:
                case PrimitiveTypeKind.DateTimeOffset: {
                    // For a DateTimeOffset, only its DateTime part is written, which is the clock
                    // time without the offset.
                    DateTime dateTime = value is DateTimeOffset ? ((DateTimeOffset)value).DateTime : (DateTime)value;
                    // Milliseconds are appended only when nonzero: 250 ms adds .250, and 0 ms adds
                    // nothing. Ticks below a millisecond are never written.
                    if (dateTime.Millisecond != 0)
                        Sql.Append(string.Format("'{0:D4}-{1:D2}-{2:D2}T{3:D2}:{4:D2}:{5:D2}.{6:D3}'",
                            dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond));
                    else
                        Sql.Append(string.Format("'{0:D4}-{1:D2}-{2:D2}T{3:D2}:{4:D2}:{5:D2}'",
                            dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second));
                    break;
                }
                case PrimitiveTypeKind.Time: {
                    string time;
                    if (value is TimeSpan) {
                        TimeSpan span = (TimeSpan)value;
                        // Spans get three-digit milliseconds; for example, 1 h 5 min 3.5 s gives
                        // '01:05:03.500'.
                        time = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", span.Hours, span.Minutes, span.Seconds, span.Milliseconds);
                    } else {
                        // A DateTime keeps only its time of day, with no fractional seconds.
                        time = ((DateTime)value).ToString("HH:mm:ss");
                    }
                    Sql.Append("'").Append(time).Append("'");
                    break;
                }
                // Each unboxing cast below needs the boxed value to be exactly that CLR type.
                case PrimitiveTypeKind.Int64:
                    Sql.Append(((long)value).ToString(CultureInfo.InvariantCulture));
                    break;
                case PrimitiveTypeKind.Int32:
                    Sql.Append(((int)value).ToString(CultureInfo.InvariantCulture));
                    break;
                case PrimitiveTypeKind.Int16:
                    Sql.Append(((short)value).ToString(CultureInfo.InvariantCulture));
                    break;
                case PrimitiveTypeKind.Byte:
                    Sql.Append(((byte)value).ToString(CultureInfo.InvariantCulture));
                    break;
                case PrimitiveTypeKind.SByte:
                    Sql.Append(((sbyte)value).ToString(CultureInfo.InvariantCulture));
                    break;
                // The invariant culture keeps '.' as the decimal separator whatever the thread
                // culture, so 1.5 is written as 1.5.
                case PrimitiveTypeKind.Decimal:
                    Sql.Append(((decimal)value).ToString(CultureInfo.InvariantCulture));
                    break;
                case PrimitiveTypeKind.Double:
                    Sql.Append(((double)value).ToString(CultureInfo.InvariantCulture));
                    break;
                case PrimitiveTypeKind.Single:
                    Sql.Append(((float)value).ToString(CultureInfo.InvariantCulture));
                    break;
                default:
                    // Other kinds are written by the base generator through their type mapping.
                    base.VisitSqlConstant(sqlConstantExpression);
                    break;
            }
            // Returns the input unchanged; only the SQL text was affected.
            return sqlConstantExpression;
        }
    }
}
