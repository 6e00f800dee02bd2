/*
 * Compares one procedure or function with its counterpart. Its parameters are paired and diffed
 * into a nested parameter tree, and its comment is compared separately and recorded as a flag plus
 * old and new values. Lists of routines are paired by the inherited list helper, which calls
 * GetDifference for each pair. A result is empty only when the base, the parameter tree and the
 * flag set all report no change. The small tree subclass rebuilds a parameter difference through
 * GetDifference when a rename is resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EntityDeveloper.UpdatingServices
{
    public class DbProcedureBaseDifference : Difference<DbProcedureBase>
    {
        // ResourceTexts
        private const string ParametersText = "Parameters";

        protected DbProcedureBaseDifference()
        {
            Differences = DbProcedureBaseDifferenceElements.None;
            DifferenceValues = new Dictionary<DbProcedureBaseDifferenceElements, DifferenceContent>();
        }

        public virtual DbProcedureParameterDifferenceTree Parameters { get; private set; }

        public DbProcedureBaseDifferenceElements Differences { get; private set; }

        /// <summary>
        /// Holds the old and new text for each flagged element. Only GetDifference fills it, with
        /// at most one Comment entry per instance, so Add never meets a duplicate key.
        /// </summary>
        private Dictionary<DbProcedureBaseDifferenceElements, DifferenceContent> DifferenceValues { get; set; }

        public override Boolean Empty
        {
            get { return base.Empty && Parameters.Empty && (Differences == DbProcedureBaseDifferenceElements.None); }
        }

        public static void GetListDifferencies(List<DbProcedureBase> source, List<DbProcedureBase> target, ComparisonOptions comparisonOptions, DbProcedureBaseDifferenceTree differenceTree)
        {
            GetListDifferencies(source, target, comparisonOptions, MappingByNameAlgorithm, GetDifference, differenceTree);
        }

        public static DbProcedureBaseDifference GetDifference(DbProcedureBase source, DbProcedureBase target, ComparisonOptions comparisonOptions)
        {
            DbProcedureBaseDifference result = null;
            DbProcedureParameterDifferenceTree parametersTree = new DbProcedureParameterDifferenceTree(comparisonOptions);

            // Parameters are diffed first so the finished tree can be attached when the result is
            // created.
            DbProcedureParameterDifference.GetListDifferencies(source.Parameters, target.Parameters, comparisonOptions, parametersTree);

            result = new DbProcedureBaseDifference()
            {
                Parameters = parametersTree,
                Source = source,
                Target = target
            };

            // A missing comment and an empty one count as equal, so that case sets no flag, while
            // the recorded values keep the raw strings.
            String sourceDescription = source.Comment == null ? "" : source.Comment;
            String targetDescription = target.Comment == null ? "" : target.Comment;
            if (sourceDescription != targetDescription)
            {
                result.Differences |= DbProcedureBaseDifferenceElements.Comment;
                // Source is the new side and target the old side, matching the rename text below.
                DifferenceContent content = new DifferenceContent() { NewValue = source.Comment, OldValue = target.Comment };
                result.DifferenceValues.Add(DbProcedureBaseDifferenceElements.Comment, content);
            }

            return result;
        }

        protected override int AddMainChangesText(StringBuilder sb)
        {
            int count = 0;
            if (!Parameters.Empty)
            {
                sb.Append(ParametersText);
                // A changed parameter list weighs 2 in the returned count, and each flagged
                // element weighs 1.
                count += 2;
            }
            // Enum.GetValues returns members in ascending value order, so flags are listed in that
            // order. None is skipped because ANDing with zero always matches.
            foreach (DbProcedureBaseDifferenceElements element in Enum.GetValues(typeof(DbProcedureBaseDifferenceElements)))
            {
                if (element != DbProcedureBaseDifferenceElements.None && ((Differences & element) == element))
                {
                    if (sb.Length != 0)
                    {
                        sb.Append(AndText);
                    }
                    sb.Append(element.ToString());
                    if (DifferenceValues != null && DifferenceValues.ContainsKey(element))
                    {
                        // For example, a target comment 'a' and a source comment 'b' produce
                        // Comment(old='a', new='b').
                        sb.AppendFormat("(old='{0}', new='{1}')", DifferenceValues[element].OldValue, DifferenceValues[element].NewValue);
                    }
                    count++;
                }
            }
            return count;
        }

        protected override void AddRenamedChangesText(StringBuilder sb)
        {
            if (Renamed)
            {
                // Target.Name is the old name and Source.Name is the new one.
                sb.AppendLine(String.Format("'{0}' was renamed to '{1}'.", Target.Name, Source.Name));
            }
        }

        public Boolean CommentDiffer
        {
            get { return ((Differences & DbProcedureBaseDifferenceElements.Comment) == DbProcedureBaseDifferenceElements.Comment); }
        }
    }

    public class DbProcedureParameterDifferenceTree : DifferenceTree<DbProcedureParameter, DbProcedureParameterDifference>
    {
        public DbProcedureParameterDifferenceTree(ComparisonOptions comparisonOptions)
            : base(comparisonOptions)
        { 
        }

        public override DbProcedureParameterDifference ResolveRename(DbProcedureParameter oldObject, DbProcedureParameter newObject)
        {
            return ResolveRename(oldObject, newObject, DbProcedureParameterDifference.GetDifference);
        }
    }
}
