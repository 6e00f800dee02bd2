/*
 * Binds the shim connection to the Sugar provider, checks licensing before opening, and supplies
 * typed cloning and command creation. The static constructor runs an assembly version check once,
 * before the type is first used. Changing the connection string closes the connection first, and
 * Open performs its license checks only when the connection is not already open.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing;

using Devart.Data.SqlShim;
using System.Data.Common;

using Devart.Common;

namespace Devart.Data.Sugar
{
  #region SugarConnection

  [LocalizedDescription("SugarConnection_Description")]
  [Designer("Devart.Data.Sugar.Design.SugarConnectionDesigner, Devart.Data.Sugar.Design")]
  [DesignerSerializer("Devart.Data.Sugar.Design.SugarConnectionSerializer, Devart.Data.Sugar.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
  [DesignTimeVisible(true)]
  [LicenseProvider(typeof(DevartLicenseProvider))]
  [ToolboxBitmap(typeof(SugarConnection), "Images.SugarConnection.bmp")]
  [ToolboxItem(true)]
  [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
  public class SugarConnection : SqlShimConnection, IDbConnection, ICloneable
  {
    /// <summary>
    /// Runs once per application domain, before the first instance is created or any static member
    /// is used.
    /// </summary>
    static SugarConnection()
    {
      AssemblyVersionCheck.CheckAssemblyVer();
    }

    public SugarConnection()
      : base((Provider)SugarProvider.Instance)
    {
      // ensure creation of non-runtime license in design-time
      if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
        LicenseManager.IsValid(typeof(SugarConnection));
    }
    
    public SugarConnection(string connectionString)
      : this()
    {
      this.ConnectionString = connectionString;
    }

    /// <summary>
    /// Clone goes through this constructor rather than the public one, so the design-time license
    /// check is not repeated.
    /// </summary>
    internal SugarConnection(SugarConnection connection)
      : base(connection)
    {
    }

    [Category("Data")]
    [Editor("Devart.Data.Sugar.Design.SugarConnectionStringEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Devart.Common.SugarDescription("DbConnectionString_ConnectionString")]
    public new string ConnectionString
    {
      [System.Diagnostics.DebuggerStepThrough]
      get
      {
        return base.ConnectionString;
      }
      set
      {
        // Assigning an equal string does nothing; otherwise the connection is closed before the
        // new string is stored.
        if (base.ConnectionString != value)
        {
          this.Close();
          base.ConnectionString = value;
        }
      }
    }

    public override void Open()
    {
      // An already-open connection returns at once, with no license check and no reopen.
      if (this.State != ConnectionState.Open)
      {
        License license = DevartLicenseProvider.LicenseProvider.GetLicense(
          LicenseManager.CurrentContext, typeof(SugarConnection), this, false);
        // With no license and no installed provider, Open fails before any connection attempt.
        if (license == null && !SugarLibProvider.ProviderInstalled)
          throw new SugarException(
            string.Format(Strings.IncorrectLibraryInstall, "dotConnect for Sugar"));

        if (license is IDevartLicense && ((IDevartLicense)license).Error != null)
          throw new SugarException(((IDevartLicense)license).Error);
        if (license != null)
        {
          // The license is needed only for the checks above and is disposed before connecting.
          license.Dispose();
          license = null;
        }
        base.Open();
      }
    }

    public new SugarConnection Clone()
    {
      return new SugarConnection(this);
    }

    object ICloneable.Clone()
    {
      return this.Clone();
    }

    public new SugarCommand CreateCommand()
    {
      return (SugarCommand)this.CreateDbCommand();
    }

    /// <summary>
    /// DbProviderFactories.GetFactory(connection) reads this, so it returns the Sugar factory for
    /// this connection.
    /// </summary>
    protected override DbProviderFactory DbProviderFactory
    {
      get { return SugarProviderFactory.Instance; }
    }
  }
  #endregion
}
