// Stand-in for DevExpress Data (not available here), written from its callers.
using System;
using System.Collections.Generic;

namespace DevExpress.Data.Filtering
{
    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator(GroupOperatorType operatorType, params CriteriaOperator[] operands)
        {
            OperatorType = operatorType;
            Operands = new List<CriteriaOperator>(operands);
        }

        public GroupOperatorType OperatorType { get; }
        public List<CriteriaOperator> Operands { get; }

        internal override object Evaluate(Func<string, object> getValue)
        {
            bool and = OperatorType == GroupOperatorType.And;
            foreach (CriteriaOperator operand in Operands)
                if (Equals(operand.Evaluate(getValue), true) != and)
                    return !and;
            return and;
        }

        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (CriteriaOperator operand in Operands)
                parts.Add(operand is GroupOperator ? "(" + operand + ")" : operand.ToString());
            return string.Join(OperatorType == GroupOperatorType.And ? " And " : " Or ", parts.ToArray());
        }
    }
}
