/*
 * Diffs a table or view against its counterpart. Columns, the primary key, unique keys and foreign
 * keys each go into their own child tree, and the comment is compared unless the options say to
 * ignore it. Lists are paired by the inherited list helper, which calls GetDifference for each
 * pair, and the tree subclass calls GetDifference again when a rename is resolved. A result is
 * empty only when the base, all four trees and the flag set report no change. The change text
 * joins the names of changed trees and flagged elements with the shared separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EntityDeveloper.UpdatingServices
{
    public class DbTableBaseDifferenceTree : DifferenceTree<DbTableBase, DbTableBaseDifference>
    {
        public DbTableBaseDifferenceTree(ComparisonOptions comparisonOptions)
            : base(comparisonOptions)
        { 
        }

        public override DbTableBaseDifference ResolveRename(DbTableBase oldObject, DbTableBase newObject)
        {
            return ResolveRename(oldObject, newObject, DbTableBaseDifference.GetDifference);
        }

        public override Boolean CancelRenaming(DbTableBaseDifference renameDifference, DbTableBase target, DbTableBase source)
        {
            return base.CancelRenaming(renameDifference, target, source);
        }
    }

    public class DbTableBaseDifference : Difference<DbTableBase>
    {   
        // ResourceTexts
        private const string ColumnsText = "Columns";
        private const string PrimaryKeyText = "PrimaryKey";
        private const string ForeignKeyText = "ForeingKey";

        /// <summary>
        /// Starts with no flags and an empty value map, both filled by GetDifference.
        /// </summary>
        public DbTableBaseDifference()
        {
            Differences = DbTableDifferenceElements.None;
            DifferenceValues = new Dictionary<DbTableDifferenceElements, DifferenceContent>();
        }

        public virtual DbColumnDifferenceTree Columns { get; protected set; }
        public virtual DbPrimaryKeyDifferenceTree PrimaryKey { get; protected set; }

        public virtual DbUniqueKeyDifferenceTree UniqueKeys { get; private set; }
        public virtual DbForeignKeyDifferenceTree ForeignKeys { get; private set; }

        public DbTableDifferenceElements Differences { get; private set; }

        private Dictionary<DbTableDifferenceElements, DifferenceContent> DifferenceValues { get; set; }

        public override Boolean Empty
        {
            get { return base.Empty && Columns.Empty && PrimaryKey.Empty && UniqueKeys.Empty && ForeignKeys.Empty && Differences == DbTableDifferenceElements.None; }
        }

        public static void GetListDifferencies(List<DbTableBase> source, List<DbTableBase> target, ComparisonOptions comparisonOptions, DifferenceTree<DbTableBase, DbTableBaseDifference> differenceTree)
        {
            GetListDifferencies(source, target, comparisonOptions, MappingByNameAlgorithm, GetDifference, differenceTree);
        }

        public static DbTableBaseDifference GetDifference(DbTableBase source, DbTableBase target, ComparisonOptions comparisonOptions)
        {
            // When the two sides fail the name mapping, the difference is marked renamed. A pair
            // that passes the mapping gets false.
            Boolean renamed = !MappingByNameAlgorithm(source, target, comparisonOptions);
            DbTableBaseDifference result = null;
            DbColumnDifferenceTree columnsTree = new DbColumnDifferenceTree(comparisonOptions);
            DbPrimaryKeyDifferenceTree primaryKeyTree = new DbPrimaryKeyDifferenceTree(comparisonOptions);

            DbUniqueKeyDifferenceTree uniqueKeyTree = new DbUniqueKeyDifferenceTree(comparisonOptions);
            DbForeignKeyDifferenceTree foreignKeyTree = new DbForeignKeyDifferenceTree(comparisonOptions);

            DbColumnDifference.GetListDifferencies(source.Columns, target.Columns, comparisonOptions, columnsTree);

            // A table has at most one primary key, so the four null cases are handled directly
            // instead of through a list pass. Source only means added, target only means dropped,
            // both means compare, and neither leaves the tree untouched.
            if (source.PrimaryKey != null && target.PrimaryKey == null)
            {
                primaryKeyTree.AddedObjects.Add(source.PrimaryKey);
            }
            else if (source.PrimaryKey == null && target.PrimaryKey != null)
            {
                primaryKeyTree.DroppedObjects.Add(target.PrimaryKey);
            }
            else if (source.PrimaryKey != null && target.PrimaryKey != null)
            {
                DbPrimaryKeyDifference p = DbPrimaryKeyDifference.GetDifference(source.PrimaryKey, target.PrimaryKey, comparisonOptions);
                // A compared key is filed as unchanged or changed according to its Empty value, so
                // it lands in exactly one of the two lists.
                if (p != null)
                {
                    if (p.Empty)
                        primaryKeyTree.UnchangedObjects.Add(p);
                    else
                        primaryKeyTree.ChangedObjects.Add(p);
                }
            }

            // Unique and foreign keys are read only from DbTable. If either side is a view, both
            // trees get no entries.
            if (source is DbTable && target is DbTable)
            {
                DbUniqueKeyDifference.GetListDifferencies(((DbTable)source).UniqueKeys, ((DbTable)target).UniqueKeys, comparisonOptions, uniqueKeyTree);
                DbForeignKeyDifference.GetListDifferencies(((DbTable)source).ForeignKeys, ((DbTable)target).ForeignKeys, comparisonOptions, foreignKeyTree);
            }

            result = new DbTableBaseDifference()
            {
                renamed = renamed,
                source = source,
                target = target,
                Columns = columnsTree,
                PrimaryKey = primaryKeyTree,
                UniqueKeys = uniqueKeyTree,
                ForeignKeys = foreignKeyTree
            };

            // This block is skipped entirely when Comment is among the ignored table elements, so
            // such a difference never carries the Comment flag.
            if ((comparisonOptions.IgnoreTableDifferenceElements & DbTableDifferenceElements.Comment) != DbTableDifferenceElements.Comment)
            {
                // A missing comment equals an empty one. The recorded values keep the raw strings,
                // with source as new and target as old.
                String sourceDescription = source.Comment == null ? "" : source.Comment;
                String targetDescription = target.Comment == null ? "" : target.Comment;
                if (sourceDescription != targetDescription)
                {
                    result.Differences |= DbTableDifferenceElements.Comment;
                    DifferenceContent content = new DifferenceContent() { NewValue = source.Comment, OldValue = target.Comment };
                    result.DifferenceValues.Add(DbTableDifferenceElements.Comment, content);
                }
            }

            return result;
        }

        protected override int AddMainChangesText(StringBuilder sb)
        {
            int count = 0;
            if (Columns != null && !Columns.Empty)
            {
                sb.Append(ColumnsText);
                // Changed columns weigh 2 in the count, while each key tree and each flagged
                // element weighs 1. For example, changed columns plus a comment difference return
                // 3.
                count += 2;
            }
            if (PrimaryKey != null && !PrimaryKey.Empty)
            {
                if (sb.Length > 0)
                {
                    sb.Append(AndText);
                }
                sb.Append(PrimaryKeyText);
                count++;
            }
            if (UniqueKeys != null && !UniqueKeys.Empty)
            {
                if (sb.Length > 0)
                {
                    sb.Append(AndText);
                }
                sb.Append("UniqueKey");
                count++;
            }
            if (ForeignKeys != null && !ForeignKeys.Empty)
            {
                if (sb.Length > 0)
                {
                    sb.Append(AndText);
                }
                sb.Append("ForeignKey");
                count++;
            }

            // None is skipped because ANDing with it always matches. The other flags are listed in
            // ascending enum value order.
            foreach (DbTableDifferenceElements element in Enum.GetValues(typeof(DbTableDifferenceElements)))
            {
                if (element != DbTableDifferenceElements.None && ((Differences & element) == element))
                {
                    if (sb.Length != 0)
                    {
                        sb.Append(AndText);
                    }
                    sb.Append(element.ToString());
                    if (DifferenceValues != null && DifferenceValues.ContainsKey(element))
                    {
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
                // Target holds the old name and Source the new one.
                sb.AppendLine(String.Format("Table '{0}' was renamed to '{1}'.", Target.Name, Source.Name));
            }
        }

        public Boolean CommentDiffer
        {
            get { return ((Differences & DbTableDifferenceElements.Comment) == DbTableDifferenceElements.Comment); }
        }
    }
}
