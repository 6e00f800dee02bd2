// Stand-in for DevExpress Data (not available here), written from its callers.
using System;
using System.Globalization;

namespace DevExpress.Data.Filtering
{
    public class OperandValue : CriteriaOperator
    {
        public OperandValue(object value)
        {
            Value = value;
        }

        public object Value { get; }

        internal override object Evaluate(Func<string, object> getValue) => Value;

        public override string ToString()
        {
            if (Value == null)
                return "null";
            if (Value is string)
                return "'" + ((string)Value).Replace("'", "''") + "'";
            if (Value is bool)
                return (bool)Value ? "True" : "False";
            return Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }
}
