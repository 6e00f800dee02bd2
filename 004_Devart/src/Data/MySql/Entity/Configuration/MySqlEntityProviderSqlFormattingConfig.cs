/*
 * Public SQL formatting switches that hold no state. Each property forwards to
 * ConfigAccessor.SqlFormattingConfig, and Enable and Disable call its Activate and Deactivate.
 */
using System;
using System.Configuration;
using Devart.Common.Entity;
using System.ComponentModel;

namespace Devart.Data.MySql.Entity.Configuration
{ 
  public class MySqlEntityProviderSqlFormattingConfig
  {
    internal MySqlEntityProviderSqlFormattingConfig()
    {
    }

    public bool ExtraSpaces
    {
      get { return ConfigAccessor.SqlFormattingConfig.ExtraSpaces; }
      set { ConfigAccessor.SqlFormattingConfig.ExtraSpaces = value; }
    }

    public bool MultilineStatements
    {
      get { return ConfigAccessor.SqlFormattingConfig.MultilineStatements; }
      set { ConfigAccessor.SqlFormattingConfig.MultilineStatements = value; }
    }

    /// <summary>
    /// Backed by the Indents setting of the shared formatting config.
    /// </summary>
    public bool Indenting
    {
      get { return ConfigAccessor.SqlFormattingConfig.Indents; }
      set { ConfigAccessor.SqlFormattingConfig.Indents = value; }
    }

    /// <summary>
    /// Alias for Indenting: reading or writing it goes through Indenting, so both names always show
    /// the same value.
    /// </summary>
    [Obsolete("Use 'Indenting' option.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool Identation
    {
      get { return Indenting; }
      set { Indenting = value; }
    }

    public bool ColumnListStacking
    {
      get { return ConfigAccessor.SqlFormattingConfig.ColumnListStacking; }
      set { ConfigAccessor.SqlFormattingConfig.ColumnListStacking = value; }
    }

    public void Enable()
    {
      ConfigAccessor.SqlFormattingConfig.Activate();
    }

    public void Disable()
    {
      ConfigAccessor.SqlFormattingConfig.Deactivate();
    }
  }
}
