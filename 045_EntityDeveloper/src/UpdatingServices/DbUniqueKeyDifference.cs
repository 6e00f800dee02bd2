/*
 * Diffs unique keys, which are paired by their column lists rather than by their names. The only
 * change a pair tracks is whether its columns differ. Together with the base, that flag decides
 * whether the difference is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EntityDeveloper.UpdatingServices
{
    public class DbUniqueKeyDifferenceTree : DifferenceTree<DbUniqueKey, DbUniqueKeyDifference>
    {
        public DbUniqueKeyDifferenceTree(ComparisonOptions comparisonOptions)
            : base(comparisonOptions)
        { 
        }
    }

    public class DbUniqueKeyDifference : Difference<DbUniqueKey>
    {
        // ResourceTexts
        private const string ColumnsText = "Columns";

        protected DbUniqueKeyDifference()
        {
        }

        public override Boolean Empty
        {
            get { return base.Empty && !IsColumnsChanged; }
        }

        public virtual Boolean IsColumnsChanged { get; private set; }

        public static void GetListDifferencies(List<DbUniqueKey> source, List<DbUniqueKey> target, ComparisonOptions comparisonOptions, DbUniqueKeyDifferenceTree differenceTree)
        {
            // Content mapping means names play no part in pairing, so two keys over the same
            // columns match even if they are named differently.
            GetListDifferencies(source, target, comparisonOptions, MappingByContentAlgorithm, GetDifference, differenceTree);
        }

        public static DbUniqueKeyDifference GetDifference(DbUniqueKey source, DbUniqueKey target, ComparisonOptions comparisonOptions)
        {
            DbUniqueKeyDifference result = null;
            // For pairs accepted by MappingByContentAlgorithm this comes out false, since that
            // mapping accepted them by the same column check.
            Boolean isColumnsChanged = !DbConstraintDifference.CompareColumns(source.Columns, target.Columns, comparisonOptions);

            result = new DbUniqueKeyDifference()
            {
                IsColumnsChanged = isColumnsChanged,
                source = source,
                target = target
            };

            return result;
        }


        public static Boolean MappingByContentAlgorithm(DbUniqueKey source, DbUniqueKey target, ComparisonOptions comparisonOptions)
        {
            return DbConstraintDifference.CompareColumns(source.Columns, target.Columns, comparisonOptions);
        }

        protected override int AddMainChangesText(StringBuilder sb)
        {
            int count = 0;
            if (IsColumnsChanged)
            {
                sb.Append(ColumnsText);
                // Changed columns weigh 2 in the returned count. With no change, it returns 0 and
                // appends nothing.
                count += 2;
            }
            return count;
        }
    }
}
