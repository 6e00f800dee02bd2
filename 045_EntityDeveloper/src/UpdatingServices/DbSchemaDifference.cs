/*
 * Diffs one schema against its counterpart by building three child trees: tables with views,
 * procedures with functions, and packages. Each pair of child lists is filled according to
 * ComparisonOptions and passed to the matching list-difference helper, which populates its tree.
 * The schema result is empty only when the base and all three trees are empty. Schema lists are
 * paired by the inherited list helper, and the tree subclass calls GetDifference again when a
 * rename is resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EntityDeveloper.UpdatingServices
{
    public class DbSchemaDifferenceTree : DifferenceTree<DbSchema, DbSchemaDifference>
    {
        public DbSchemaDifferenceTree(ComparisonOptions comparisonOptions)
            : base(comparisonOptions)
        { 
        }

        public override DbSchemaDifference ResolveRename(DbSchema oldObject, DbSchema newObject)
        {
            return ResolveRename(oldObject, newObject, DbSchemaDifference.GetDifference);
        }

        public override Boolean CancelRenaming(DbSchemaDifference difference, DbSchema target, DbSchema source)
        {
            return base.CancelRenaming(difference, target, source);
        }
    }

    public class DbSchemaDifference : Difference<DbSchema>
    {

        // ResourceTexts
        private const string TablesAndViewsText = "Tables and Views";
        private const string ProceduresAndFunctionsText = "Procedures and Functions";
        private const string PackagesText = "Packages";

        protected DbSchemaDifference()
        {
        }

        public virtual DbTableBaseDifferenceTree TablesAndViews { get; private set; }
        public virtual DbProcedureBaseDifferenceTree ProceduresAndFunctions { get; private set; }

        public virtual DifferenceTree<DbPackage, DbPackageDifference> Packages { get; private set; }


        public override Boolean Empty
        {
            get { return base.Empty && TablesAndViews.Empty && ProceduresAndFunctions.Empty && Packages.Empty; }
        }

        public static void GetListDifferencies(List<DbSchema> source, List<DbSchema> target, ComparisonOptions comparisonOptions, DbSchemaDifferenceTree differenceTree)
        {
            GetListDifferencies(source, target, comparisonOptions, MappingByNameAlgorithm, GetDifference, differenceTree);
        }

        public static DbSchemaDifference GetDifference(DbSchema source, DbSchema target, ComparisonOptions comparisonOptions)
        {
            DbSchemaDifference result = null;
            DbTableBaseDifferenceTree tablesAndViewsTree = new DbTableBaseDifferenceTree(comparisonOptions);
            DbProcedureBaseDifferenceTree procedureTree = new DbProcedureBaseDifferenceTree(comparisonOptions);
            // The packages tree is created even when packages are not compared, so Packages is
            // never null on a result built here.
            DbPackageDifferenceVisitor packagesTree = new DbPackageDifferenceVisitor(comparisonOptions);

            List<DbTableBase> sourceTB = new List<DbTableBase>();
            List<DbTableBase> targetTB = new List<DbTableBase>();

            // OfType keeps only DbTableBase elements and drops nulls. Tables are compared
            // regardless of the options.
            sourceTB.AddRange(source.Tables.OfType<DbTableBase>());
            targetTB.AddRange(target.Tables.OfType<DbTableBase>());

            // Views go into the same lists as tables, so the list helper can pair a table and a
            // view on opposite sides just as it pairs two tables.
            if (comparisonOptions.CompareViews)
            {
                sourceTB.AddRange(source.Views.OfType<DbTableBase>());
                targetTB.AddRange(target.Views.OfType<DbTableBase>());
            }

            DbTableBaseDifference.GetListDifferencies(sourceTB, targetTB, comparisonOptions, tablesAndViewsTree);


            List<DbProcedureBase> sourceP = new List<DbProcedureBase>();
            List<DbProcedureBase> targetP = new List<DbProcedureBase>();

            // Procedures and functions share one pair of lists. With both switches off the lists
            // stay empty, and the helper still runs on them.
            if (comparisonOptions.CompareProcedures)
            {
                sourceP.AddRange(source.Procedures.OfType<DbProcedureBase>());
                targetP.AddRange(target.Procedures.OfType<DbProcedureBase>());
            }
            if (comparisonOptions.CompareFunctions)
            {
                sourceP.AddRange(source.Functions.OfType<DbProcedureBase>());
                targetP.AddRange(target.Functions.OfType<DbProcedureBase>());
            }
            DbProcedureBaseDifference.GetListDifferencies(sourceP, targetP, comparisonOptions, procedureTree);

            // When packages are skipped, the tree receives no entries from here.
            if (comparisonOptions.ComparePackages)
            {
                DbPackageDifference.GetListDifferencies(source.Packages, target.Packages, comparisonOptions, packagesTree);
            }

            result = new DbSchemaDifference()
            {
                Source = source,
                Target = target,
                TablesAndViews = tablesAndViewsTree,
                ProceduresAndFunctions = procedureTree,
                Packages = packagesTree,
            };

            return result;
        }

        protected override int AddMainChangesText(StringBuilder sb)
        {
            int count = 0;
            if (TablesAndViews != null && !TablesAndViews.Empty)
            {
                sb.Append(TablesAndViewsText);
                // Each non-empty child tree weighs 2 in the returned count.
                count += 2;
            }
            if (ProceduresAndFunctions != null && !ProceduresAndFunctions.Empty)
            {
                // The separator goes only between items, so a single changed tree yields its label
                // alone.
                if (sb.Length > 0)
                {
                    sb.Append(AndText);
                }
                sb.Append(ProceduresAndFunctionsText);
                count += 2;
            }

            if (Packages != null && !Packages.Empty)
            {
                if (sb.Length > 0)
                {
                    sb.Append(AndText);
                }
                sb.Append(PackagesText);
                count += 2;
            }
            return count;
        }

        protected override void AddRenamedChangesText(StringBuilder sb)
        {
            if (Renamed)
            {
                sb.AppendLine(String.Format("'{0}' was renamed to '{1}'.", Target.Name, Source.Name));
            }
        }
    }
}
