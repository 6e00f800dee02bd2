// Stand-in for DevExpress Data (not available here), written from its callers.
using System;
using System.Collections;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.Data.Filtering
{
    public class BinaryOperator : CriteriaOperator
    {
        static readonly string[] texts = { "=", "<>", ">", "<", "<=", ">=", "LIKE" };

        public BinaryOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType operatorType)
        {
            LeftOperand = left;
            RightOperand = right;
            OperatorType = operatorType;
        }

        public BinaryOperator(string propertyName, object value, BinaryOperatorType operatorType)
            : this(new OperandProperty(propertyName), new OperandValue(value), operatorType)
        {
        }

        public CriteriaOperator LeftOperand { get; }
        public CriteriaOperator RightOperand { get; }
        public BinaryOperatorType OperatorType { get; }

        internal override object Evaluate(Func<string, object> getValue)
        {
            object left = LeftOperand.Evaluate(getValue);
            object right = RightOperand.Evaluate(getValue);
            if (OperatorType == BinaryOperatorType.Like)
                return left != null && right != null && LikeData.IsMatch(Convert.ToString(left), Convert.ToString(right));
            if (left == null || left is DBNull || right == null || right is DBNull)
                return OperatorType == BinaryOperatorType.Equal ? IsNull(left) && IsNull(right)
                    : OperatorType == BinaryOperatorType.NotEqual && IsNull(left) != IsNull(right);
            int result = Compare(left, right);
            switch (OperatorType)
            {
                case BinaryOperatorType.Equal: return result == 0;
                case BinaryOperatorType.NotEqual: return result != 0;
                case BinaryOperatorType.Greater: return result > 0;
                case BinaryOperatorType.Less: return result < 0;
                case BinaryOperatorType.LessOrEqual: return result <= 0;
                default: return result >= 0;
            }
        }

        static bool IsNull(object value) => value == null || value is DBNull;

        // Numbers (and enums) compare by value, everything else as text or by its own ordering.
        internal static int Compare(object left, object right)
        {
            if (IsNumber(left) && IsNumber(right))
                return Convert.ToDecimal(left).CompareTo(Convert.ToDecimal(right));
            if (left.GetType() == right.GetType() && left is IComparable)
                return ((IComparable)left).CompareTo(right);
            return Comparer.DefaultInvariant.Compare(Convert.ToString(left), Convert.ToString(right));
        }

        static bool IsNumber(object value)
        {
            if (value is Enum)
                return true;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        public override string ToString() => LeftOperand + " " + texts[(int)OperatorType] + " " + RightOperand;
    }
}
