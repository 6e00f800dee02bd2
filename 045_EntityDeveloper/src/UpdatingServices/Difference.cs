/*
 * Computes schema differences between two sets of database objects, where the source side holds
 * the new state and the target side the old state. A generic list comparison pairs objects with a
 * pluggable mapping delegate. It puts unpaired source objects in the added list and unpaired
 * target objects in the dropped list, then runs a per-type comparer on each pair to decide changed
 * versus unchanged. Column, foreign key, primary key, cursor and package comparers record which
 * parts differ. Cursors and packages nest a child difference tree for their columns or procedures,
 * and several difference types write their own change text through overrides of base text hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EntityDeveloper.UpdatingServices
{
    /// <summary>
    /// Builds the difference record for one matched pair; the source argument holds the new state
    /// and the target the old one, as the old/new text and rename messages in this file show.
    /// </summary>
    public delegate TDifference DbObjectGetDifferenceDelegate<T, TDifference>(T source, T target, ComparisonOptions comparisionOptions)
        where T : DbObject 
        where TDifference : DifferenceBase;

    /// <summary>
    /// Returns true when target is to be treated as the same object as source, so the pair is
    /// compared rather than reported as one add and one drop.
    /// </summary>
    public delegate bool MappingAlgorithmDelegate<T>(T source, T target, ComparisonOptions comparisonOptions);

    /// <summary>
    /// Base for a difference between one source object and one target object; the explicit
    /// IDifference members expose the same pair typed as DbObject.
    /// </summary>
    public abstract class Difference<T> : DifferenceBase, IDifference where T : DbObject
    {
        protected T source;
        protected T target;

        /// <summary>
        /// Fills differenceTree in three passes: pair each source object with its first matching
        /// target, report unmatched targets as dropped, then compare each pair. Results are
        /// appended to the tree's lists, so a tree reused across calls accumulates. Example with
        /// name mapping: source [A, B] and target [B, C] give A added and C dropped, while B is
        /// compared and lands in UnchangedObjects if its difference is Empty and in ChangedObjects
        /// otherwise.
        /// </summary>
        public static void GetListDifferencies<T2>(
            List<T> source,
            List<T> target,
            ComparisonOptions comparisonOptions,
            MappingAlgorithmDelegate<T> mappingAlgorithm,
            DbObjectGetDifferenceDelegate<T, T2> dbObjectCompare,
            DifferenceTree<T, T2> differenceTree)
            where T2 : DifferenceBase
        {
            // Source-to-target pairs in source order; both the dropped check and the comparison
            // pass read this list.
            var mappingObjects = new List<KeyValuePair<T, T>>();

            foreach (var sourceObject in source)
            {
                // The search runs over the whole target list for every source object; only the
                // first match counts, and a target is not removed from the search once it has been
                // paired.
                var targetObject = target.Where(m => mappingAlgorithm(sourceObject, m, comparisonOptions)).FirstOrDefault();

                if (targetObject != null)
                {
                    mappingObjects.Add(new KeyValuePair<T, T>(sourceObject, targetObject));
                }
                else
                {
                    // No target matched, so the object exists only on the new side.
                    differenceTree.AddedObjects.Add(sourceObject);
                }
            }

            foreach (var targetObject in target)
            {
                // List.Find returns a default KeyValuePair when nothing matches, and its Value is
                // null, so a null Value here means no source object was paired with this target.
                if (mappingObjects.Find(m => m.Value == targetObject).Value == null)
                {
                    differenceTree.DroppedObjects.Add(targetObject);
                }
            }

            foreach (var mappingPair in mappingObjects)
            {
                var difference = dbObjectCompare(mappingPair.Key, mappingPair.Value, comparisonOptions);
                // A comparer may return null to leave the pair out of both the changed and the
                // unchanged lists.
                if (difference != null)
                {
                    // Empty is defined by each difference type, so a pair counts as unchanged only
                    // when every part that type tracks matches.
                    if (difference.Empty)
                    {
                        differenceTree.UnchangedObjects.Add(difference);
                    }
                    else 
                    { 
                        differenceTree.ChangedObjects.Add(difference);
                    }
                }
            }
        }


        /// <summary>
        /// Names match when string.Compare returns 0, ignoring case unless CaseSensitive is set;
        /// for example 'OrderId' and 'ORDERID' match with CaseSensitive false but not with it true.
        /// The same check is reused to detect renames and to compare referenced tables.
        /// </summary>
        public static bool MappingByNameAlgorithm<T1>(T1 source, T1 target, ComparisonOptions comparisonOptions)
            where T1 : DbObject
        {
            return string.Compare(source.Name, target.Name, !comparisonOptions.CaseSensitive) == 0;
        }

        public T Source { get { return this.source; } set { this.source = value; } }
        public T Target { get { return this.target; } set { this.target = value; } }
        DbObject IDifference.Source { get { return this.Source; } }
        DbObject IDifference.Target { get { return this.Target; } }
    }

    public partial class DbColumnDifference : Difference<DbColumn>
    {
        /// <summary>
        /// Appended after an element name, with the old (target) value first and the new (source)
        /// value second.
        /// </summary>
        private const string DifferenceContentFormat = "(old='{0}', new='{1}')";

        /// <summary>
        /// Columns are paired by name only, so a renamed column appears as one drop plus one add
        /// until a tree's ResolveRename joins them.
        /// </summary>
        public static MappingAlgorithmDelegate<DbColumn> ColumnsMappingAlgorithm
        {
            get
            {
                return MappingByNameAlgorithm<DbColumn>;
            }
        }

        public static void GetListDifferencies(List<DbColumn> source, List<DbColumn> target, ComparisonOptions comparisonOptions,
            DbColumnDifferenceTree differenceTree)
        {
            GetListDifferencies(source, target, comparisonOptions, ColumnsMappingAlgorithm, GetDifference, differenceTree);
        }

        /// <summary>
        /// Always returns a record, never null, so every name-matched pair lands in either the
        /// changed or the unchanged list.
        /// </summary>
        public static DbColumnDifference GetDifference(DbColumn source, DbColumn target, ComparisonOptions comparisonOptions)
        {
            // Pairs made by GetListDifferencies already share a name, so this is false for them;
            // it becomes true when ResolveRename passes two differently named columns.
            bool renamed = !MappingByNameAlgorithm(source, target, comparisonOptions);
            Dictionary<DbColumnDifferenceElements, DifferenceContent> existingDifferenceValues = new Dictionary<DbColumnDifferenceElements, DifferenceContent>();
            // The dictionary receives old and new text for each element flagged in the returned
            // bit set.
            DbColumnDifferenceElements differences = GetDifferenceInfo(source, target, comparisonOptions, ref existingDifferenceValues);

            DbColumnDifference difference = null;
            difference = new DbColumnDifference();
            difference.renamed = renamed;
            difference.Differences = differences;
            difference.Source = source;
            difference.Target = target;
            difference.DifferenceValues = existingDifferenceValues;
            return difference;
        }

        /// <summary>
        /// Checks each column property in turn. Unless its bit is set in
        /// IgnoreColumnDifferenceElements, a differing property adds that bit to the result and
        /// records source as NewValue and target as OldValue. Each key is added at most once, which
        /// keeps the dictionary and the result bits in step. Some checks are skipped by data type
        /// or key status, as noted at each step.
        /// </summary>
        private static DbColumnDifferenceElements GetDifferenceInfo(DbColumn source, DbColumn target, ComparisonOptions comparisonOptions, ref Dictionary<DbColumnDifferenceElements, DifferenceContent> differenceValues)
        {
            DbColumnDifferenceElements result = DbColumnDifferenceElements.None;

            DifferenceContent newDiff;

            // This reads as 'bit not set': with Collation in the ignore mask, the whole block is
            // skipped.
            if ((comparisonOptions.IgnoreColumnDifferenceElements & DbColumnDifferenceElements.Collation) != DbColumnDifferenceElements.Collation)
            {
                if (source.Collation != target.Collation)
                {
                    // Null and empty both count as no collation, so null against an empty string
                    // differs by != but is not reported.
                    if (!string.IsNullOrEmpty(source.Collation) || !string.IsNullOrEmpty(target.Collation))
                    {
                        result |= DbColumnDifferenceElements.Collation;
                        newDiff = new DifferenceContent()
                        {
                            NewValue = source.Collation,
                            OldValue = target.Collation
                        };
                        differenceValues.Add(DbColumnDifferenceElements.Collation, newDiff);
                    }
                }
            }

            if ((comparisonOptions.IgnoreColumnDifferenceElements & DbColumnDifferenceElements.DefaultValue) != DbColumnDifferenceElements.DefaultValue)
            {
                // Default values are not compared when either column is a primary key, so a key
                // column never reports a default change.
                if (!source.IsPrimaryKey && !target.IsPrimaryKey)
                {
                    // Skips the case where both sides are null or empty.
                    if (!string.IsNullOrEmpty(source.DefaultValue) || !string.IsNullOrEmpty(target.DefaultValue))
                    {
                        if (source.DefaultValue != target.DefaultValue)
                        {
                            result |= DbColumnDifferenceElements.DefaultValue;
                            newDiff = new DifferenceContent()
                            {
                                NewValue = source.DefaultValue,
                                OldValue = target.DefaultValue
                            };
                            differenceValues.Add(DbColumnDifferenceElements.DefaultValue, newDiff);
                        }
                    }
                }
            }

            if ((comparisonOptions.IgnoreColumnDifferenceElements & DbColumnDifferenceElements.Identity) != DbColumnDifferenceElements.Identity
                && source.IsIdentity != target.IsIdentity)
            {
                result |= DbColumnDifferenceElements.Identity;
                newDiff = new DifferenceContent()
                {
                    NewValue = source.IsIdentity.ToString(),
                    OldValue = target.IsIdentity.ToString()
                };
                differenceValues.Add(DbColumnDifferenceElements.Identity, newDiff);

            }

            if ((comparisonOptions.IgnoreColumnDifferenceElements & DbColumnDifferenceElements.IsExpression) != DbColumnDifferenceElements.IsExpression
                && source.IsExpression != target.IsExpression)
            {
                result |= DbColumnDifferenceElements.IsExpression;
                newDiff = new DifferenceContent()
                {
                    NewValue = source.IsExpression.ToString(),
                    OldValue = target.IsExpression.ToString()
                };
                differenceValues.Add(DbColumnDifferenceElements.IsExpression, newDiff);

            }

            if ((comparisonOptions.IgnoreColumnDifferenceElements & DbColumnDifferenceElements.IsUnique) != DbColumnDifferenceElements.IsUnique
                && source.IsUnique != target.IsUnique)
            {
                result |= DbColumnDifferenceElements.IsUnique;
                newDiff = new DifferenceContent()
                {
                    NewValue = source.IsUnique.ToString(),
                    OldValue = target.IsUnique.ToString()
                };
                differenceValues.Add(DbColumnDifferenceElements.IsUnique, newDiff);
            }


            if ((comparisonOptions.IgnoreColumnDifferenceElements & DbColumnDifferenceElements.IsUnsigned) != DbColumnDifferenceElements.IsUnsigned)
            {
                // Signedness is not compared when both columns are decimal, both double or both
                // float; a decimal against an int is still compared.
                if (!((source.DataType == typeof(decimal) && target.DataType == typeof(decimal)) ||
                    (source.DataType == typeof(double) && target.DataType == typeof(double)) ||
                    (source.DataType == typeof(float) && target.DataType == typeof(float))))
                {
                    if (source.IsUnsigned != target.IsUnsigned)
                    {
                        result |= DbColumnDifferenceElements.IsUnsigned;
                        newDiff = new DifferenceContent()
                        {
                            NewValue = source.IsUnsigned.ToString(),
                            OldValue = target.IsUnsigned.ToString()
                        };
                        differenceValues.Add(DbColumnDifferenceElements.IsUnsigned, newDiff);
                    }
                }
            }

            if ((comparisonOptions.IgnoreColumnDifferenceElements & DbColumnDifferenceElements.Nullable) != DbColumnDifferenceElements.Nullable
                && source.Nullable != target.Nullable)
            {
                result |= DbColumnDifferenceElements.Nullable;
                newDiff = new DifferenceContent()
                {
                    NewValue = source.Nullable.ToString(),
                    OldValue = target.Nullable.ToString()
                };
                differenceValues.Add(DbColumnDifferenceElements.Nullable, newDiff);
            }

            if ((comparisonOptions.IgnoreColumnDifferenceElements & DbColumnDifferenceElements.Precision) != DbColumnDifferenceElements.Precision
                && source.Precision != target.Precision)
            {
                result |= DbColumnDifferenceElements.Precision;
                newDiff = new DifferenceContent()
                {
                    NewValue = source.Precision.ToString(),
                    OldValue = target.Precision.ToString()
                };
                differenceValues.Add(DbColumnDifferenceElements.Precision, newDiff);
            }

            // Scale and length are compared unless both columns are DateTime, both DateTimeOffset
            // or both TimeSpan; a DateTime against a string still goes through both checks.
            if ((source.DataType != typeof(DateTime) || target.DataType != typeof(DateTime)) &&
                (source.DataType != typeof(DateTimeOffset) || target.DataType != typeof(DateTimeOffset)) &&
                (source.DataType != typeof(TimeSpan) || target.DataType != typeof(TimeSpan)))
            {
                if ((comparisonOptions.IgnoreColumnDifferenceElements & DbColumnDifferenceElements.Scale) != DbColumnDifferenceElements.Scale
                    && source.Scale != target.Scale)
                {
                    result |= DbColumnDifferenceElements.Scale;
                    newDiff = new DifferenceContent()
                    {
                        NewValue = source.Scale.ToString(),
                        OldValue = target.Scale.ToString()
                    };
                    differenceValues.Add(DbColumnDifferenceElements.Scale, newDiff);
                }

                if ((comparisonOptions.IgnoreColumnDifferenceElements & DbColumnDifferenceElements.MaxLength) != DbColumnDifferenceElements.MaxLength)
                {
                    // Length is not compared when either side is flagged IsLong.
                    if (!source.IsLong && !target.IsLong)
                    {
                        // Only string or binary columns compare MaxLength, and one such side is
                        // enough; two int columns with different MaxLength report nothing.
                        if (source.DataType == typeof(string) || target.DataType == typeof(string) ||
                            source.DataType == typeof(byte[]) || target.DataType == typeof(byte[]))
                        {
                            if (source.MaxLength != target.MaxLength)
                            {
                                result |= DbColumnDifferenceElements.MaxLength;
                                newDiff = new DifferenceContent()
                                {
                                    NewValue = source.MaxLength.ToString(),
                                    OldValue = target.MaxLength.ToString()
                                };
                                differenceValues.Add(DbColumnDifferenceElements.MaxLength, newDiff);
                            }
                        }
                    }
                }
            }
            // Server type names always compare case-insensitively under the invariant culture,
            // whatever CaseSensitive says, so 'int' and 'INT' never differ here.
            if ((comparisonOptions.IgnoreColumnDifferenceElements & DbColumnDifferenceElements.ServerDataType) != DbColumnDifferenceElements.ServerDataType
                && !string.Equals(source.ServerDataType, target.ServerDataType, StringComparison.InvariantCultureIgnoreCase))
            {
                result |= DbColumnDifferenceElements.ServerDataType;
                newDiff = new DifferenceContent()
                {
                    NewValue = source.ServerDataType,
                    OldValue = target.ServerDataType
                };
                differenceValues.Add(DbColumnDifferenceElements.ServerDataType, newDiff);
            }

            if ((comparisonOptions.IgnoreColumnDifferenceElements & DbColumnDifferenceElements.Unicode) != DbColumnDifferenceElements.Unicode
                && source.Unicode != target.Unicode)
            {
                result |= DbColumnDifferenceElements.Unicode;
                newDiff = new DifferenceContent()
                {
                    NewValue = source.Unicode.ToString(),
                    OldValue = target.Unicode.ToString()
                };
                differenceValues.Add(DbColumnDifferenceElements.Unicode, newDiff);
            }

            if ((comparisonOptions.IgnoreColumnDifferenceElements & DbColumnDifferenceElements.Comment) != DbColumnDifferenceElements.Comment)
            {
                // Null and empty comments count as equal, but the recorded values keep the
                // original nulls.
                string sourceComment = source.Comment == null ? "" : source.Comment;
                string targetComment = target.Comment == null ? "" : target.Comment;
                if (sourceComment != targetComment)
                {
                    result |= DbColumnDifferenceElements.Comment;
                    newDiff = new DifferenceContent()
                    {
                        NewValue = source.Comment,
                        OldValue = target.Comment
                    };
                    differenceValues.Add(DbColumnDifferenceElements.Comment, newDiff);
                }
            }
            return result;
        }

        /// <summary>
        /// Private, so instances come only from GetDifference.
        /// </summary>
        private DbColumnDifference() { }

        /// <summary>
        /// Clearing every flagged bit with ResetDifference can turn a changed column into an empty
        /// one, provided the base also reports empty.
        /// </summary>
        public override bool Empty { get { return base.Empty && this.Differences == DbColumnDifferenceElements.None; } }
        /// <summary>
        /// Groups the elements that describe the column's data type; Nullable, DefaultValue,
        /// Identity and the other flags do not count.
        /// </summary>
        public bool TypesDiffer
        {
            get
            {
                return (Differences & DbColumnDifferenceElements.MaxLength) == DbColumnDifferenceElements.MaxLength ||
                (Differences & DbColumnDifferenceElements.Precision) == DbColumnDifferenceElements.Precision ||
                (Differences & DbColumnDifferenceElements.Scale) == DbColumnDifferenceElements.Scale ||
                (Differences & DbColumnDifferenceElements.IsUnsigned) == DbColumnDifferenceElements.IsUnsigned ||
                (Differences & DbColumnDifferenceElements.ServerDataType) == DbColumnDifferenceElements.ServerDataType;
            }
        }
        public bool DefaultsDiffer { get { return (Differences & DbColumnDifferenceElements.DefaultValue) == DbColumnDifferenceElements.DefaultValue; } }
        public bool CommentDiffer { get { return (Differences & DbColumnDifferenceElements.Comment) == DbColumnDifferenceElements.Comment; } }
        public bool NullableDiffer { get { return (Differences & DbColumnDifferenceElements.Nullable) == DbColumnDifferenceElements.Nullable; } }
        public bool IdentityDiffer { get { return (Differences & DbColumnDifferenceElements.Identity) == DbColumnDifferenceElements.Identity; } }

        public DbColumnDifferenceElements Differences { get; private set; }
        /// <summary>
        /// Old and new text per flagged element, filled by GetDifferenceInfo; entries stay here
        /// when ResetDifference clears a bit.
        /// </summary>
        Dictionary<DbColumnDifferenceElements, DifferenceContent> DifferenceValues { get; set; }

        /// <summary>
        /// True only when every bit of the argument is set, so a combined mask needs all of them,
        /// and None always returns true.
        /// </summary>
        public bool CheckDifference(DbColumnDifferenceElements differenceElement)
        {
            return (Differences & differenceElement) == differenceElement;
        }

        /// <summary>
        /// Precondition: the bits are currently set. XOR toggles them, so a set bit is cleared,
        /// while a bit that was not set would become set.
        /// </summary>
        public void ResetDifference(DbColumnDifferenceElements differenceElement)
        {
            Differences ^= differenceElement;
        }

        /// <summary>
        /// Writes each flagged element name, then its old and new values when they were recorded,
        /// with AndText between entries, and returns the number of elements written. For example,
        /// with Nullable and Precision flagged it writes two entries such as Nullable(old='True',
        /// new='False') and returns 2.
        /// </summary>
        protected override int AddMainChangesText(StringBuilder sb)
        {
            int addMainChangesTextCount = 0;
            // Enum.GetValues returns the members sorted by value, which fixes the order of the
            // text.
            foreach (DbColumnDifferenceElements differenceElement in Enum.GetValues(typeof(DbColumnDifferenceElements)))
            {
                // None must be skipped because CheckDifference(None) is always true.
                if (differenceElement != DbColumnDifferenceElements.None)
                {
                    if (CheckDifference(differenceElement))
                    {
                        sb.Append(differenceElement.ToString());
                        if (DifferenceValues != null)
                        {
                            if (DifferenceValues.ContainsKey(differenceElement))
                            {
                                sb.AppendFormat(DifferenceContentFormat, DifferenceValues[differenceElement].OldValue, DifferenceValues[differenceElement].NewValue);
                            }
                        }
                        sb.Append(AndText);
                        ++addMainChangesTextCount;
                    }
                }
            }
            // Strips the separator after the last element; this relies on sb holding only text
            // written here, since AndText.Length characters are removed whenever sb is non-empty.
            if (sb.Length > 0) sb.Remove(sb.Length - AndText.Length, AndText.Length);
            return addMainChangesTextCount;
        }

        protected override void AddRenamedChangesText(StringBuilder sb)
        {
            if (this.Renamed)
            {
                // The old name comes from Target and the new name from Source.
                sb.AppendLine(string.Format("Column '{0}' was renamed to '{1}'.", Target.Name, Source.Name));
            }
        }
    }

    /// <summary>
    /// Shared helper base for constraint comparisons; it holds no state of its own.
    /// </summary>
    public abstract class DbConstraintDifference : Difference<DbConstraint>
    {
        /// <summary>
        /// Returns true when both lists have the same count and every source column finds a target
        /// column with the same name under the options. Order does not matter, so [Id, Code]
        /// matches [code, id] when CaseSensitive is false.
        /// </summary>
        public static bool CompareColumns(List<DbColumn> source, List<DbColumn> target, ComparisonOptions comparisonOptions)
        {
            // Unequal counts fail at once; two empty lists match.
            if (source.Count != target.Count) return false;
            int matchedColumnsCount = 0;
            foreach (var columnSource in source)
            {
                foreach (var columnTarget in target)
                {
                    if (DbColumnDifference.ColumnsMappingAlgorithm(columnSource, columnTarget, comparisonOptions))
                    {
                        ++matchedColumnsCount;
                        // Only the first matching target is counted for each source column.
                        break;
                    }
                }
            }
            return source.Count == matchedColumnsCount;
        }

        protected DbConstraintDifference() { }
    }

    public class DbCursorDifferenceTree : DifferenceTree<DbCursor, DbCursorDifference>
    {
        public DbCursorDifferenceTree(ComparisonOptions comparisonOptions)
            : base(comparisonOptions) 
        { 
        }
    }

    /// <summary>
    /// Difference for a pair of cursors, judged only by a nested column tree built from each side's
    /// Columns.
    /// </summary>
    public class DbCursorDifference : Difference<DbCursor>
    {
        /// <summary>
        /// Compares cursors by their column lists only; the pair is empty only when the base is
        /// empty and the column tree is empty.
        /// </summary>
        public static DbCursorDifference GetDifference(DbCursor source, DbCursor target, ComparisonOptions comparisonOptions)
        {
            DbCursorDifference difference = null;

            // A fresh tree per cursor pair, so columns from different cursors never mix.
            DbColumnDifferenceTree differenceTree = new DbColumnDifferenceTree(comparisonOptions);
            DbColumnDifference.GetListDifferencies(source.Columns, target.Columns, comparisonOptions, differenceTree);

            difference = new DbCursorDifference();
            difference.Source = source;
            difference.Target = target;
            difference.Columns = differenceTree;
            return difference;
        }

        public DbColumnDifferenceTree Columns { get; private set; }

        /// <summary>
        /// The column tree's Empty ignores UnchangedObjects, so a cursor whose columns all match is
        /// empty when the base is.
        /// </summary>
        public override bool Empty { get { return base.Empty && Columns.Empty; } }
    }

    public class DbForeignKeyDifferenceTree : DifferenceTree<DbForeignKey, DbForeignKeyDifference>
    {
        public DbForeignKeyDifferenceTree(ComparisonOptions comparisonOptions)
            : base(comparisonOptions) { }
    }

    /// <summary>
    /// Foreign keys are paired by content rather than by their own name, and the flags record which
    /// parts of a key changed.
    /// </summary>
    public class DbForeignKeyDifference : Difference<DbForeignKey>
    {
        private const string DifferenceContentFormat = "(old='{0}', new='{1}')";
        private const string ColumnsText = "Columns";
        private const string ReferencedColumnsText = "Referenced columns";
        private const string ReferencedTableText = "Referenced table";
        private const string ChangeActionText = "Delete Rule";

        protected DbForeignKeyDifference() { }

        public override bool Empty { get { return base.Empty && !IsColumnsChanged && !IsReferencedTableChanged && !IsReferencedColumnsChanged && !IsDeleteActionChanged; } }
        public virtual bool IsColumnsChanged { get; private set; }
        public virtual bool IsReferencedTableChanged { get; private set; }
        public virtual bool IsReferencedColumnsChanged { get; private set; }
        public virtual bool IsDeleteActionChanged { get; private set; }

        /// <summary>
        /// Clearing this flag can make a key whose only change was its delete rule count as empty.
        /// </summary>
        public void ResetDeleteActionChanged()
        {
            IsDeleteActionChanged = false;
        }

        /// <summary>
        /// With MappingByContentAlgorithm two keys pair only when their columns, referenced table
        /// and referenced columns already match, so for pairs made here only IsDeleteActionChanged
        /// can come out true.
        /// </summary>
        public static void GetListDifferencies(List<DbForeignKey> source, List<DbForeignKey> target, ComparisonOptions comparisonOptions,  DbForeignKeyDifferenceTree differenceTree)
        {
            GetListDifferencies(source, target, comparisonOptions,
                MappingByContentAlgorithm, GetDifference, differenceTree);
        }

        /// <summary>
        /// Computes each flag independently with the same checks the content mapping uses, so for a
        /// pair not matched by content the column and table flags can also be set.
        /// </summary>
        public static DbForeignKeyDifference GetDifference(DbForeignKey source, DbForeignKey target, ComparisonOptions comparisonOptions)
        {
            DbForeignKeyDifference difference = null;
            bool columnsChanged = !DbConstraintDifference.CompareColumns(source.Columns, target.Columns, comparisonOptions);
            bool referencedTableChanged = !MappingByNameAlgorithm(source.ReferencedTable, target.ReferencedTable, comparisonOptions);
            bool referencedColumnsChanged = !DbConstraintDifference.CompareColumns(source.ReferencedColumns, target.ReferencedColumns, comparisonOptions);
            bool deleteAction = !(source.DeleteAction  == target.DeleteAction);
            difference = new DbForeignKeyDifference();
            difference.IsColumnsChanged = columnsChanged;
            difference.IsReferencedTableChanged = referencedTableChanged;
            difference.IsReferencedColumnsChanged = referencedColumnsChanged;
            difference.IsDeleteActionChanged = deleteAction;
            difference.source = source;
            difference.target = target;
            return difference;
        }

        /// <summary>
        /// The &amp;&amp; chain stops at the first failing check, so referenced columns are
        /// compared only when the columns and the referenced table already match.
        /// </summary>
        public static bool MappingByContentAlgorithm(DbForeignKey source, DbForeignKey target, ComparisonOptions comparisonOptions)
        {
            return DbConstraintDifference.CompareColumns(source.Columns, target.Columns, comparisonOptions)
                && MappingByNameAlgorithm(source.ReferencedTable, target.ReferencedTable, comparisonOptions)
                && DbConstraintDifference.CompareColumns(source.ReferencedColumns, target.ReferencedColumns, comparisonOptions);
        }

        /// <summary>
        /// Adds AndText only when sb already holds text, and returns a weighted count: 2 each for
        /// columns and referenced columns, and 1 each for referenced table and delete rule. For
        /// example, a key whose columns and delete rule changed returns 3.
        /// </summary>
        protected override int AddMainChangesText(StringBuilder sb)
        {
            int addMainChangesTextCount = 0;

            if (IsColumnsChanged)
            {
                sb.Append(ColumnsText);
                addMainChangesTextCount += 2;
            }
            if (IsReferencedColumnsChanged)
            {
                if (sb.Length > 0) sb.Append(AndText);
                sb.Append(ReferencedColumnsText);
                addMainChangesTextCount += 2;
            }
            if (IsReferencedTableChanged)
            {
                if (sb.Length > 0) sb.Append(AndText);
                sb.Append(ReferencedTableText);
                ++addMainChangesTextCount;
            }
            if (IsDeleteActionChanged)
            {
                if (sb.Length > 0) sb.Append(AndText);
                sb.Append(ChangeActionText);
                // Shows the old rule from Target first and the new rule from Source second.
                sb.AppendFormat(DifferenceContentFormat, Target.DeleteAction, Source.DeleteAction);
                ++addMainChangesTextCount;
            }
            return addMainChangesTextCount;
        }
    }

    /// <summary>
    /// Difference tree for packages that can join a dropped package and an added package into one
    /// renamed difference.
    /// </summary>
    public class DbPackageDifferenceVisitor : DifferenceTree<DbPackage, DbPackageDifference>
    {
        public DbPackageDifferenceVisitor(ComparisonOptions comparisonOptions)
            : base(comparisonOptions)
        { }

        /// <summary>
        /// Joins the pair only while oldObject is still dropped and newObject still added;
        /// otherwise it returns null.
        /// </summary>
        public override DbPackageDifference ResolveRename(DbPackage oldObject, DbPackage newObject)
        {
            return ResolveRename(oldObject, newObject, DbPackageDifference.GetDifference);
        }

        public override bool CancelRenaming(DbPackageDifference difference, DbPackage target, DbPackage source)
        {
            return base.CancelRenaming(difference, target, source);
        }
    }

    /// <summary>
    /// Difference for a pair of packages, judged by the procedures and functions they contain.
    /// </summary>
    public class DbPackageDifference : Difference<DbPackage>
    {
        private const string ProceduresAndFunctionsText = "Procedures and functions";

        protected DbPackageDifference() { }

        public virtual DbProcedureBaseDifferenceTree ProceduresAndFunctions { get; private set; }

        /// <summary>
        /// The nested tree's Empty ignores unchanged entries, so a package whose members all match
        /// is empty when the base is.
        /// </summary>
        public override bool Empty { get { return base.Empty && ProceduresAndFunctions.Empty; } }

        public static void GetListDifferencies(List<DbPackage> source, List<DbPackage> target, ComparisonOptions comparisonOptions, DbPackageDifferenceVisitor differenceTree)
        {
            GetListDifferencies(source, target, comparisonOptions,
                MappingByNameAlgorithm, GetDifference, differenceTree);
        }

        /// <summary>
        /// Merges each side's procedures and functions into one DbProcedureBase list and compares
        /// the two lists in a fresh nested tree; package names are not compared here.
        /// </summary>
        public static DbPackageDifference GetDifference(DbPackage source, DbPackage target, ComparisonOptions comparisonOptions)
        {
            DbPackageDifference difference = null;
            DbProcedureBaseDifferenceTree differenceTree = new DbProcedureBaseDifferenceTree(comparisonOptions);

            // Union drops items equal under default equality, so an object present in both
            // Procedures and Functions appears once.
            DbProcedureBaseDifference.GetListDifferencies
                (
                    source.Procedures.OfType<DbProcedureBase>().Union(source.Functions.OfType<DbProcedureBase>()).ToList(),
                    target.Procedures.OfType<DbProcedureBase>().Union(target.Functions.OfType<DbProcedureBase>()).ToList(),
                    comparisonOptions,
                    differenceTree
                );

            difference = new DbPackageDifference();
            difference.ProceduresAndFunctions = differenceTree;
            difference.Source = source;
            difference.Target = target;
            return difference;
        }

        /// <summary>
        /// Writes one summary entry, counted as 2, when any procedure or function was added,
        /// dropped or changed.
        /// </summary>
        protected override int AddMainChangesText(StringBuilder sb)
        {
            int addMainChangesTextCount = 0;
            if (!ProceduresAndFunctions.Empty)
            {
                sb.Append(ProceduresAndFunctionsText);
                addMainChangesTextCount = 2;
            }
            return addMainChangesTextCount;
        }

        protected override void AddRenamedChangesText(StringBuilder sb)
        {
            if (this.Renamed)
            {
                // Old name from Target, new name from Source.
                sb.AppendLine(string.Format("Package '{0}' was renamed to '{1}'.", Target.Name, Source.Name));
            }
        }
    }

    /// <summary>
    /// Difference tree for primary keys; it has no rename override, so ResolveRename throws.
    /// </summary>
    public class DbPrimaryKeyDifferenceTree : DifferenceTree<DbPrimaryKey, DbPrimaryKeyDifference>
    {
        public DbPrimaryKeyDifferenceTree(ComparisonOptions comparisonOptions)
            : base(comparisonOptions)
        { 
        }
    }

    /// <summary>
    /// Difference for a pair of primary keys, tracking only whether their column name sets differ.
    /// </summary>
    public class DbPrimaryKeyDifference : Difference<DbPrimaryKey>
    {
        private const string ColumnsText = "Columns";

        protected DbPrimaryKeyDifference() { }

        public override bool Empty { get { return base.Empty && (!ColumnsChanged); } }
        public virtual bool ColumnsChanged { get; set; }

        /// <summary>
        /// Always returns a record; columns compare as an unordered set of names, so reordering key
        /// columns is not a change.
        /// </summary>
        public static DbPrimaryKeyDifference GetDifference(DbPrimaryKey source, DbPrimaryKey target, ComparisonOptions comparisonOptions)
        {
            DbPrimaryKeyDifference difference = null;
            bool columnsChanged = !DbConstraintDifference.CompareColumns(source.Columns, target.Columns, comparisonOptions);
            difference = new DbPrimaryKeyDifference();
            difference.ColumnsChanged = columnsChanged;
            difference.source = source;
            difference.target = target;
            return difference;
        }

        /// <summary>
        /// Writes Columns and returns 2 when the column set changed; otherwise it writes nothing
        /// and returns 0.
        /// </summary>
        protected override int AddMainChangesText(StringBuilder sb)
        {
            int addMainChangesTextCount = 0;
            if (ColumnsChanged)
            {
                sb.Append(ColumnsText);
                addMainChangesTextCount = 2;
            }
            return addMainChangesTextCount;
        }
    }

    /// <summary>
    /// Difference tree for package procedures and functions, joining renames through
    /// DbProcedureBaseDifference.GetDifference.
    /// </summary>
    public class DbProcedureBaseDifferenceTree : DifferenceTree<DbProcedureBase, DbProcedureBaseDifference>
    {
        public DbProcedureBaseDifferenceTree(ComparisonOptions comparisonOptions)
            : base(comparisonOptions)
        {
        }

        public override DbProcedureBaseDifference ResolveRename(DbProcedureBase oldObject, DbProcedureBase newObject)
        {
            return ResolveRename(oldObject, newObject, DbProcedureBaseDifference.GetDifference);
        }

        public override bool CancelRenaming(DbProcedureBaseDifference difference, DbProcedureBase target, DbProcedureBase source)
        {
            return base.CancelRenaming(difference, target, source);
        }
    }
}
