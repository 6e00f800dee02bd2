/*
 * Holds query translation options. NoEscapeLike, UseCSharpNullComparisonBehavior and Optimizations
 * pass through to ConfigAccessor.QueryConfig, while the three collation names live in this
 * object's own fields. CollationRewriter reads those names from
 * MySqlEntityProviderConfig.Instance.QueryOptions and treats null or empty as no collation.
 */
using System.Configuration;
using System.Data.Common;
using Devart.Common.Entity;
using System.ComponentModel;

namespace Devart.Data.MySql.Entity.Configuration
{  
  public class MySqlEntityProviderQueryConfig
  {
    string likeCollation;
    string comparisonCollation;
    string nullStringCollation;

    internal MySqlEntityProviderQueryConfig()
    {
    }

    public bool NoEscapeLike
    {
      get { return ConfigAccessor.QueryConfig.NoEscapeLike; }
      set { ConfigAccessor.QueryConfig.NoEscapeLike = value; }
    }

    public string LikeCollation
    {
      get { return likeCollation; }
      set { likeCollation = value; }
    }

    public string ComparisonCollation
    {
      get { return comparisonCollation; }
      set { comparisonCollation = value; }
    }

    public string NullStringCollation
    {
      get { return nullStringCollation; }
      set { nullStringCollation = value; }
    }

    public bool UseCSharpNullComparisonBehavior
    {
      get { return ConfigAccessor.QueryConfig.UseCSharpNullComparisonBehavior; }
      set { ConfigAccessor.QueryConfig.UseCSharpNullComparisonBehavior = value; }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public QueryOptimizations Optimizations
    {
      // The two flag enums convert by a plain cast, so values carry over by their numbers, not by
      // their names.
      get { return (QueryOptimizations)ConfigAccessor.QueryConfig.Optimizations; }
      set { ConfigAccessor.QueryConfig.Optimizations = (OptimizationFlags)value; }
    }
  }
}
