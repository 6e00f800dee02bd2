// Stand-in for DevExpress Data (not available here), written from its callers.
using System;

namespace DevExpress.Data.Filtering.Helpers
{
    // Tells whether a row fits a filter condition.
    public class ExpressionEvaluator
    {
        readonly CriteriaOperator criteria;

        public ExpressionEvaluator(CriteriaOperator criteria)
        {
            this.criteria = criteria;
        }

        // getValue reads a column of the row by name; no condition fits every row.
        public bool Fit(Func<string, object> getValue)
        {
            return ReferenceEquals(criteria, null) || Equals(criteria.Evaluate(getValue), true);
        }
    }
}
