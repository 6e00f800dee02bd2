/*
 * Holds the switches that steer a schema comparison: which object kinds beyond tables are
 * compared, whether names compare case-sensitively, and which column and table difference flags
 * are ignored.
 */
using System;

namespace EntityDeveloper.UpdatingServices
{
    public class ComparisonOptions
    {
        /// <summary>
        /// Defaults to comparing every object kind and ignoring no difference flags, so the caller
        /// only has to choose case sensitivity.
        /// </summary>
        public ComparisonOptions(Boolean caseSensitive)
        {
            CompareViews = true;
            CompareFunctions = true;
            CompareProcedures = true;
            ComparePackages = true;
            CaseSensitive = caseSensitive;
            IgnoreColumnDifferenceElements = DbColumnDifferenceElements.None;
            IgnoreTableDifferenceElements = DbTableDifferenceElements.None;
        }

        public Boolean CompareViews { get; set; }

        public Boolean CompareProcedures { get; set; }

        public Boolean CompareFunctions { get; set; }

        public Boolean ComparePackages { get; set; }

        public Boolean CaseSensitive { get; set; }

        public DbColumnDifferenceElements IgnoreColumnDifferenceElements { get; set; }

        public DbTableDifferenceElements IgnoreTableDifferenceElements { get; set; }

    }
}
