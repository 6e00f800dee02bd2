// Stand-in for DevExpress Data (not available here), written from its callers.
using System;

namespace DevExpress.Data.Filtering
{
    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator(UnaryOperatorType operatorType, CriteriaOperator operand)
        {
            OperatorType = operatorType;
            Operand = operand;
        }

        public UnaryOperatorType OperatorType { get; }
        public CriteriaOperator Operand { get; }

        internal override object Evaluate(Func<string, object> getValue)
        {
            object value = Operand.Evaluate(getValue);
            if (OperatorType == UnaryOperatorType.IsNull)
                return value == null || value is DBNull;
            return !Equals(value, true);
        }

        public override string ToString() => OperatorType == UnaryOperatorType.IsNull ? Operand + " Is Null" : "Not (" + Operand + ")";
    }
}
