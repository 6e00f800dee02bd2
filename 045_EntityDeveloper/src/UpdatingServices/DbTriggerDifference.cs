using System;
using System.Windows.Forms;
using System.Text;
using System.Collections.Generic;
using Devart.Common;
using EntityDeveloper.DbMetaData;

namespace EntityDeveloper.UpdatingServices
{
  public class DbTriggerDifferenceTree : DifferenceTree<DbTrigger, DbTriggerDifference>
  {
    public DbTriggerDifferenceTree(ComparisonOptions comparisonOptions) :
      base(comparisonOptions)
    {
    }
  }

  public class DbTriggerDifference : Difference<DbTrigger>
  {
    protected DbTriggerDifference()
    {
      Reset();
    }

    #region Properties.

    public override bool Empty
    {
      get
      {
        // A trigger counts as unchanged only when the base finds nothing and the enabled state is
        // the same.
        return base.Empty && !IsEnabledChanged;
      }
    }
    #endregion Properties.

    /// <summary>
    /// Resets to initial state - without any changes.
    /// </summary>
    public void Reset()
    {
      IsEnabledChanged = false;
    }

    #region IsEnabled.

    /// <summary>
    /// Check if Enabled was changed.
    /// </summary>
    public virtual bool IsEnabledChanged
    {
      get { return _IsEnabledChanged; }
      private set { _IsEnabledChanged = value; }
    }
    #endregion IsEnabled.

    #region GetListDifferencies.

    /// <summary>
    /// Gets the list differencies.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="target">The target.</param>
    /// <param name="comparisonOptions">The comparison options.</param>
    /// <param name="differenceTree">The difference tree.</param>
    public static void GetListDifferencies(
        List<DbTrigger> source,
        List<DbTrigger> target,
        ComparisonOptions comparisonOptions,
        DbTriggerDifferenceTree differenceTree)
    {
      // Pairs triggers by name first, then builds a difference for each matched pair.
      GetListDifferencies<DbTriggerDifference>(
          source,
          target,
          comparisonOptions,
          MappingByContentAlgorithm,
          GetDifference,
          differenceTree);
    }
    #endregion GetListDifferencies.

    #region GetDifference.

    ///<summary>
    ///Gets the difference.
    ///</summary>
    ///
    ///<returns>
    ///The difference.
    ///</returns>
    ///
    /// <param name="source">The source.</param>
    /// <param name="target">The target.</param>
    /// <param name="comparisonOptions">The comparison options.</param>
    public static DbTriggerDifference GetDifference(DbTrigger source, DbTrigger target,
        ComparisonOptions comparisonOptions)
    {
      // Only the Enabled flag is compared here; source and target are stored so later text can
      // name both triggers.
      DbTriggerDifference difference =
          new DbTriggerDifference
          {
              IsEnabledChanged = source.Enabled != target.Enabled,
              source = source,
              target = target,
          };
      return difference;
    }
    #endregion GetDifference.

    #region MappingAlgorithm.

    /// <summary>
    /// Mappings the by content algorithm.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="target">The target.</param>
    /// <param name="comparisonOptions">The comparison options.</param>
    /// <returns></returns>
    public static bool MappingByContentAlgorithm(DbTrigger source, DbTrigger target,
        ComparisonOptions comparisonOptions)
    {
      // Triggers are paired by name alone; with case-insensitive options "TrgA" and "trga" map to
      // each other.
      if (comparisonOptions.CaseSensitive)
        return source.Name == target.Name;
      else
        return String.Equals(source.Name, target.Name, StringComparison.OrdinalIgnoreCase);
    }
    #endregion MappingAlgorithm.

    /// <summary>
    /// Returns a counter that grows by 2 for the one change written, not the number of characters
    /// appended.
    /// </summary>
    protected override int AddMainChangesText(StringBuilder sb)
    {
      int length = 0;
      if (IsEnabledChanged)
      {
        sb.Append("Enabled");
        length += 2;
      }
      return length;
    }

    // FIELDS ==================================================================================================

    private bool _IsEnabledChanged;
    private const string _METADATACHANGED_DESCRIPTION = "Enabled";
  }
}
