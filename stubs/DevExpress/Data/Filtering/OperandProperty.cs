// Stand-in for DevExpress Data (not available here), written from its callers.
using System;

namespace DevExpress.Data.Filtering
{
    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }

        internal override object Evaluate(Func<string, object> getValue) => getValue(PropertyName);

        public override string ToString() => "[" + PropertyName + "]";
    }
}
