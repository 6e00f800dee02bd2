// Stand-in for DevExpress Data (not available here), written from its callers.
using System;

namespace DevExpress.Data.Filtering
{
    // A filter condition parsed from text such as "[Kind] = 2 OR [Name] LIKE '%a%'".
    public abstract class CriteriaOperator
    {
        public static CriteriaOperator Parse(string text)
        {
            return string.IsNullOrWhiteSpace(text) ? null : new CriteriaParser(text).ParseAll();
        }

        public static string ToString(CriteriaOperator criteria) => ReferenceEquals(criteria, null) ? "" : criteria.ToString();

        // The value of the condition (or operand) for a row whose columns getValue reads.
        internal abstract object Evaluate(Func<string, object> getValue);
    }
}
