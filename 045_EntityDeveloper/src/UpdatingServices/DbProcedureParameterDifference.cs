/*
 * Diffs a single procedure parameter against its counterpart by comparing sign, length, direction,
 * position, precision, scale and server data type, and stores the outcome as a flag set.
 * Parameters are paired by name once any leading '@', '$' or ':' has been stripped, so names with
 * different prefixes still match. Callers can test and flip individual flags, and the set flags
 * are rendered as a separator-joined list for the change text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EntityDeveloper.UpdatingServices
{
    public class DbProcedureParameterDifference : Difference<DbProcedureParameter>
    {
        protected DbProcedureParameterDifference()
        {
        }

        public override Boolean Empty
        {
            get { return base.Empty && (Differences == DbProcedureParameterDifferenceElements.None); }
        }

        public DbProcedureParameterDifferenceElements Differences { get; private set; }

        public static void GetListDifferencies(List<DbProcedureParameter> source, List<DbProcedureParameter> target, ComparisonOptions comparisonOptions, DifferenceTree<DbProcedureParameter, DbProcedureParameterDifference> differenceTree)
        {
            GetListDifferencies(source, target, comparisonOptions, MappingByNameAlgorithm, GetDifference, differenceTree);
        }

        public static DbProcedureParameterDifference GetDifference(DbProcedureParameter source, DbProcedureParameter target, ComparisonOptions comparisonOptions)
        {
            DbProcedureParameterDifference result = null;
            // Each mismatching property turns on its flag. Equal parameters yield None, which
            // leaves the difference Empty if the base agrees.
            DbProcedureParameterDifferenceElements elements = GetDifferenceInfo(source, target);

            result = new DbProcedureParameterDifference();

            result.Source = source;
            result.Target = target;
            result.Differences = elements;
            return result;
        }

        private static DbProcedureParameterDifferenceElements GetDifferenceInfo(DbProcedureParameter source, DbProcedureParameter target)
        {
            DbProcedureParameterDifferenceElements result = DbProcedureParameterDifferenceElements.None;

            if (source.IsUnsigned != target.IsUnsigned)
                result |= DbProcedureParameterDifferenceElements.IsUnsigned;

            if (source.Length != target.Length)
                result |= DbProcedureParameterDifferenceElements.Length;

            if (source.ParameterDirection != target.ParameterDirection)
                result |= DbProcedureParameterDifferenceElements.ParameterDirection;

            if (source.Position != target.Position)
                result |= DbProcedureParameterDifferenceElements.Position;

            if (source.Precision != target.Precision)
                result |= DbProcedureParameterDifferenceElements.Precision;

            if (source.Scale != target.Scale)
                result |= DbProcedureParameterDifferenceElements.Scale;

            // Type names compare case-insensitively, so VARCHAR against varchar sets no flag.
            if (!String.Equals(source.ServerDataType, target.ServerDataType, StringComparison.InvariantCultureIgnoreCase))
                result |= DbProcedureParameterDifferenceElements.ServerDataType;

            return result;
        }

        public Boolean CheckDifference(DbProcedureParameterDifferenceElements differenceElement)
        {
            // Returns true only when every bit of the argument is set, so passing None always
            // returns true.
            return ((Differences & differenceElement) == differenceElement);
        }

        public void ResetDifference(DbProcedureParameterDifferenceElements differenceElement)
        {
            // XOR flips the given bits, so it clears an element only when that element is
            // currently set. Check it with CheckDifference first.
            Differences ^= differenceElement;
        }

        protected override int AddMainChangesText(StringBuilder sb)
        {
            int count = 0;

            foreach (DbProcedureParameterDifferenceElements element in Enum.GetValues(typeof(DbProcedureParameterDifferenceElements)))
            {
                if (element != DbProcedureParameterDifferenceElements.None && CheckDifference(element))
                {
                    sb.Append(element.ToString());
                    // Each element is followed by the separator, and the trailing one is cut off
                    // afterwards. For example, Length and Scale become Length, separator, Scale.
                    sb.Append(AndText);
                    count++;
                }
            }

            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - AndText.Length, AndText.Length);
            }
            // Each flagged element adds 1 to the count.
            return count;
        }

        protected override void AddRenamedChangesText(StringBuilder sb)
        {
            if (Renamed)
            {
                sb.AppendLine(String.Format("Parameter '{0}' was renamed to '{1}'.", Target.Name, Source.Name));
            }
        }

        public static Boolean MappingByNameAlgorithm<T1>(T1 source, T1 target, ComparisonOptions comparisonOptions) where T1 : DbObject
        {
            // TrimStart removes every leading prefix character, so '@@id', ':id' and 'id' all
            // become 'id'. The remaining names are then compared with ordinal ==, whatever
            // comparisonOptions holds.
            String sSource = source.Name.TrimStart(new char[] { '@', '$', ':' });
            String sTarget = target.Name.TrimStart(new char[] { '@', '$', ':' });
            return (sSource == sTarget);
        }
    }
}
