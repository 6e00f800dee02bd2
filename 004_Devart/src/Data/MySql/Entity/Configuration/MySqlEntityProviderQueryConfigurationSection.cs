/*
 * Binds the QueryOptions element to MySqlEntityProviderConfig.Instance.QueryOptions for the three
 * collation names. Construction copies the runtime names into the element, and after the file is
 * read PostDeserialize copies the element's names back. This lets the configuration file set the
 * collations that CollationRewriter applies. A name missing from the file keeps the runtime value
 * it was seeded with.
 */
using System.Configuration;
using Devart.Common.Entity;
using System.ComponentModel;
using Devart.Common;

namespace Devart.Data.MySql.Entity.Configuration
{ 
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class MySqlEntityProviderQueryConfigurationSection : EntityProviderQueryConfigurationSection
  {
    public MySqlEntityProviderQueryConfigurationSection()
    {
      Transfer(MySqlEntityProviderConfig.Instance.QueryOptions, this);
    }

    protected override void PostDeserialize()
    {
      base.PostDeserialize();
      Donate(this, MySqlEntityProviderConfig.Instance.QueryOptions);
    }

    /// <summary>
    /// Donate and Transfer list the same three properties in opposite directions; a collation added
    /// to one has to be added to the other.
    /// </summary>
    private static void Donate(MySqlEntityProviderQueryConfigurationSection donor, MySqlEntityProviderQueryConfig patient)
    {
      patient.LikeCollation = donor.LikeCollation;
      patient.ComparisonCollation = donor.ComparisonCollation;
      patient.NullStringCollation = donor.NullStringCollation;
    }

    private static void Transfer(MySqlEntityProviderQueryConfig donor, MySqlEntityProviderQueryConfigurationSection patient)
    {
      patient.LikeCollation = donor.LikeCollation;
      patient.ComparisonCollation = donor.ComparisonCollation;
      patient.NullStringCollation = donor.NullStringCollation;
    }

    #region LikeCollation

    [ConfigurationProperty("LikeCollation")]
    public string LikeCollation
    {
      get { return (string)this["LikeCollation"]; }
      set { this["LikeCollation"] = value; }
    }

    #endregion

    #region ComparisonCollation

    [ConfigurationProperty("ComparisonCollation")]
    public string ComparisonCollation
    {
      get { return (string)this["ComparisonCollation"]; }
      set { this["ComparisonCollation"] = value; }
    }

    #endregion

    #region NullStringCollation

    [ConfigurationProperty("NullStringCollation")]
    public string NullStringCollation
    {
      get { return (string)this["NullStringCollation"]; }
      set { this["NullStringCollation"] = value; }
    }

    #endregion
  }
}
