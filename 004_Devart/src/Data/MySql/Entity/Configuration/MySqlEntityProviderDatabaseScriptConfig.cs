/*
 * Maps the DatabaseScript element and its Schema, Table and ForeignKey children onto
 * MySqlEntityProviderConfig.Instance.DatabaseScript. Schema and Table follow the same exchange:
 * the public constructor copies the current runtime values into the element (Transfer), the
 * configuration framework then overwrites any attributes present in the file, and PostDeserialize
 * copies the element's values back to the runtime object (Donate). An attribute missing from the
 * file therefore round-trips unchanged. ForeignKey uses an element type that has no such exchange
 * in this file.
 */
using Devart.Common.Entity;
using System.ComponentModel;
using System.Configuration;
using Devart.Common;

namespace Devart.Data.MySql.Entity.Configuration
{  
  [EditorBrowsable(EditorBrowsableState.Never)]
  public partial class MySqlEntityProviderDatabaseScriptConfigurationSection : ConfigurationElement
  {
    private MySqlEntityProviderDatabaseScriptConfigurationSection()
    {
    }

    #region Schema

    [ConfigurationProperty("Schema")]
    public MySqlEntityProviderSchemaConfigurationElement Schema
    {
      get { return (MySqlEntityProviderSchemaConfigurationElement)this["Schema"]; }
      set { this["Schema"] = value; }
    }

    #endregion

    #region Table

    [ConfigurationProperty("Table")]
    public MySqlEntityProviderTableConfigurationElement Table
    {
      get { return (MySqlEntityProviderTableConfigurationElement)this["Table"]; }
      set { this["Table"] = value; }
    }

    #endregion

    #region ForeignKey

    [ConfigurationProperty("ForeignKey")]
    public EntityProviderForeignKeyConfigurationElement ForeignKey
    {
      get { return (EntityProviderForeignKeyConfigurationElement)this["ForeignKey"]; }
      set { this["ForeignKey"] = value; }
    }

    #endregion
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public class MySqlEntityProviderSchemaConfigurationElement : EntityProviderSchemaConfigurationElement
  {
    /// <summary>
    /// Runs when the framework creates the element, before attributes are read, so the runtime
    /// CharacterSet and Collate become its starting values.
    /// </summary>
    public MySqlEntityProviderSchemaConfigurationElement()
    {
      Transfer(MySqlEntityProviderConfig.Instance.DatabaseScript.Schema, this);
    }

    protected override void PostDeserialize()
    {
      base.PostDeserialize();

      // Called once the file's attributes are applied; without it, values from the file would
      // never reach the runtime schema settings.
      Donate(this, MySqlEntityProviderConfig.Instance.DatabaseScript.Schema);
    }

    /// <summary>
    /// Donate and Transfer copy the same two properties in opposite directions; a property added to
    /// one has to be added to the other, or it will flow only one way.
    /// </summary>
    static void Donate(MySqlEntityProviderSchemaConfigurationElement donor, MySqlEntityProviderDatabaseScriptConfigurationSection.CopyFromSchemaElement patient)
    {
      patient.CharacterSet = donor.CharacterSet;
      patient.Collate = donor.Collate;
    }

    static void Transfer(MySqlEntityProviderDatabaseScriptConfigurationSection.CopyFromSchemaElement donor, MySqlEntityProviderSchemaConfigurationElement patient)
    {
      patient.CharacterSet = donor.CharacterSet;
      patient.Collate = donor.Collate;
    }

    #region CharacterSet

    [ConfigurationProperty("CharacterSet")]
    public string CharacterSet
    {
      get { return (string)this["CharacterSet"]; }
      set { this["CharacterSet"] = value; }
    }

    #endregion

    #region Collate

    [ConfigurationProperty("Collate")]
    public string Collate
    {
      get { return (string)this["Collate"]; }
      set { this["Collate"] = value; }
    }

    #endregion
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public class MySqlEntityProviderTableConfigurationElement : ConfigurationElement
  {
    /// <summary>
    /// Seeds StorageEngine and Tablespace from the runtime table settings before the file is read.
    /// </summary>
    public MySqlEntityProviderTableConfigurationElement()
    {
      Transfer(MySqlEntityProviderConfig.Instance.DatabaseScript.Table, this);
    }

    protected override void PostDeserialize()
    {
      // Copies StorageEngine and Tablespace to the runtime table settings once the file has been
      // read.
      Donate(this, MySqlEntityProviderConfig.Instance.DatabaseScript.Table);
    }

    static void Donate(MySqlEntityProviderTableConfigurationElement donor, MySqlEntityProviderTableConfig patient)
    {
      patient.StorageEngine = donor.StorageEngine;
      patient.Tablespace = donor.Tablespace;
    }

    static void Transfer(MySqlEntityProviderTableConfig donor, MySqlEntityProviderTableConfigurationElement patient)
    {
      patient.StorageEngine = donor.StorageEngine;
      patient.Tablespace = donor.Tablespace;
    }

    #region StorageEngine

    /// <summary>
    /// When reading the file, the framework converts the attribute text to a MySqlStorageEngine
    /// value.
    /// </summary>
    [ConfigurationProperty("StorageEngine")]
    public MySqlStorageEngine StorageEngine
    {
      get { return (MySqlStorageEngine)this["StorageEngine"]; }
      set { this["StorageEngine"] = value; }
    }

    #endregion

    #region Tablespace

    [ConfigurationProperty("Tablespace")]
    public string Tablespace
    {
      get { return (string)this["Tablespace"]; }
      set { this["Tablespace"] = value; }
    }

    #endregion

  }
}
