/*
 * Drives the wizard that creates a model, updates it from a database, updates a database from it,
 * or generates a create script. The mode fixed at construction selects the pages and the window
 * title. It also decides where the target server, version, type generator and default schema come
 * from: model-first settings for script generation, the model's vendor otherwise. InitDataSources
 * optionally clears or remaps the model, converts it into a model data source and picks the
 * database source. InitDbDatabaseDifference then compares those two sources, in a direction set by
 * the mode, and prunes the result. Pages share state through the wizard's properties, and two
 * events let the host check and accept a NuGet package.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using Devart.Shell.Controls;
using EntityDeveloper.Common;

using EntityDeveloper.UpdatingServices;
using EntityDeveloper.Common.Diagram;

namespace EntityDeveloper
{
  /// <summary>
  /// Signature shared by both NuGet events; handlers read and fill the shared args.
  /// </summary>
  internal delegate void UpdateWizardNuGetEventHandler(object source, UpdateWizardNuGetEventArgs args);

  /// <summary>
  /// Passes the model to NuGet handlers and carries back their answers: availability, need, package
  /// name, version and prerelease flag.
  /// </summary>
  internal class UpdateWizardNuGetEventArgs : EventArgs
  {
    public UpdateWizardNuGetEventArgs(ContextModel model)
    {
      this.Model = model;
    }

    public ContextModel Model { get; private set; }
    public bool IsAvailable { get; set; }
    public bool IsNeeded { get; set; }
    public string PackageName { get; set; }
    public string Version { get; set; }
    public bool PreRelease { get; set; }
  }

  internal partial class UpdateWizard : Wizard
  {
    #region Variables
    private WizardForm form;
    private ContextModel contextModel;
    private UpdateWizardMode wizardMode;
    private UpdateService updateService;
    private DbDatabaseDifference databaseDifference;
    private DbDataSource databaseDataSource;
    private DbDataSource modelDataSource;
    private bool hasErrors = false;
    #endregion

    #region Constructor
    /// <summary>
    /// Opens in create-model mode with a context model newly built from the descriptor.
    /// </summary>
    public UpdateWizard(ModelDescriptor modelDescriptor)
      : this(modelDescriptor.CreateContextModel(), UpdateWizardMode.CreateNewModel)
    {
    }

    public UpdateWizard(ContextModel contextModel, UpdateWizardMode wizardMode)
    {
      // A null model is rejected at once, because page setup and most properties read Model.
      if (contextModel == null)
        throw new NullReferenceException("ContextModel is null.");
      this.contextModel = contextModel;
      this.wizardMode = wizardMode;
      this.updateService = null;
      this.AddedClasses = new List<Class>();
      this.DefaultModelTemplateLanguage = ModelLanguage.CS;
    }
    #endregion

    #region Pages
    /// <summary>
    /// Builds the page list for the current mode; any other mode throws NotSupportedException.
    /// </summary>
    protected override void AddPages(System.Collections.IList pages)
    {
      switch (wizardMode)
      {
        case UpdateWizardMode.CreateNewModel:
          AddCreateWizardPages(pages);
          break;
        case UpdateWizardMode.UpdateFromDatabase:
          AddUpdateFromDatabaseWizardPages(pages);
          break;
        case UpdateWizardMode.UpdateToDatabase:
          AddUpdateToDatabaseWizardPages(pages);
          break;
        case UpdateWizardMode.GenerateCreateScript:
          AddGenerateDatabaseWizardPages(pages);
          break;
        default:
          throw new NotSupportedException();
      }
    }

    private void AddCreateWizardPages(System.Collections.IList pages)
    {
      pages.Add(new UpdateWizStartPage(this));
      pages.Add(new UpdateWizImportPage(this));
      pages.Add(new UpdateWizImportResultPage(this));
      pages.Add(new UpdateWizConnectionPage(this));
      pages.Add(new UpdateWizDatabaseFirstPage(this));

      // The three synchronization pages are added only when the model's descriptor supports
      // synchronization mapping.
      if (Services.GetModelDescriptor(Model).IsSynchronizationMappingSupported)
      {
        pages.Add(new UpdateWizSynchronizationPage(this));
        pages.Add(new UpdateWizSynchronizationSettingsPage(this));
        pages.Add(new UpdateWizDbObjectNamingRulesPage(this));
      }

      pages.Add(new UpdateWizUpdateTreePage(this));
      pages.Add(new UpdateWizNamingRulesPage(this));
      pages.Add(new UpdateWizModelPropertiesPage(this));
      pages.Add(new UpdateWizExecutingUpdatePage(this));
      pages.Add(new UpdateWizDiagramPage(this));
      pages.Add(new UpdateWizTemplatePage(this));
      pages.Add(new UpdateWizFinishPage(this));
    }

    /// <summary>
    /// Update from the database ends by executing the update on the model, while update to the
    /// database ends with a script page.
    /// </summary>
    private void AddUpdateFromDatabaseWizardPages(System.Collections.IList pages)
    {
      pages.Add(new UpdateWizStartPage(this));
      pages.Add(new UpdateWizConnectionPage(this));
      pages.Add(new UpdateWizSchemasPage(this));
      pages.Add(new UpdateWizComparePage(this));
      pages.Add(new UpdateWizUpdateTreePage(this));
      pages.Add(new UpdateWizExecutingUpdatePage(this));
      pages.Add(new UpdateWizFinishPage(this));
    }


    private void AddUpdateToDatabaseWizardPages(System.Collections.IList pages)
    {
      pages.Add(new UpdateWizStartPage(this));
      pages.Add(new UpdateWizConnectionPage(this));
      pages.Add(new UpdateWizDbObjectNamingRulesPage(this));
      pages.Add(new UpdateWizSchemasPage(this));
      pages.Add(new UpdateWizComparePage(this));
      pages.Add(new UpdateWizUpdateTreePage(this));
      pages.Add(new UpdateWizScriptPage(this));
      pages.Add(new UpdateWizFinishPage(this));
    }

    /// <summary>
    /// Script generation has no connection page or finish page; its server settings come from
    /// model-first settings (see TargetServer).
    /// </summary>
    private void AddGenerateDatabaseWizardPages(System.Collections.IList pages)
    {
      pages.Add(new UpdateWizStartPage(this));
      pages.Add(new UpdateWizSynchronizationSettingsPage(this));
      pages.Add(new UpdateWizDbObjectNamingRulesPage(this));
      pages.Add(new UpdateWizSchemasPage(this));
      pages.Add(new UpdateWizComparePage(this));
      pages.Add(new UpdateWizUpdateTreePage(this));
      pages.Add(new UpdateWizScriptPage(this));
    }
    #endregion

    #region Properties

    public ContextModel Model
    {
      get { return contextModel; }
      set { contextModel = value; }
    }

    /// <summary>
    /// The model is cleared or remapped before conversion, so the model data source reflects those
    /// changes. RecreateModel takes precedence over RegenerateMapping. When MigrateDatabaseServer
    /// is set and a previous server is known, the mapping is migrated from that server instead of
    /// regenerated.
    /// </summary>
    public void InitDataSources()
    {
      if (this.RecreateModel)
        Model.Clear();
      else if (this.RegenerateMapping)
      {
        if (Model.Settings.MigrateDatabaseServer && PrevTargetServer != null)
          Services.GetModelDescriptor(this.Model).CreateModelMapper(this.Model).MigrateDatabaseServer(PrevTargetServer);
        else
          Services.GetModelDescriptor(this.Model).CreateModelMapper(this.Model).RegenerateMapping();
      }

      // Kept on the wizard because the differences rejector in InitDbDatabaseDifference receives
      // it.
      ModelToDbObjectConverterBase converter = Services.GetModelDescriptor(this.Model).CreateModelToDbObjectConverter(this.Model);
      this.ModelToDbObjectConverter = converter;
      converter.Convert(this.TargetServer, this.DefaultSchema, this.DataTypeGenerator);
      this.ModelDataSource = converter.DataSource;

      // Script generation drops schemas with no tables; ToList takes a copy so entries can be
      // removed while looping.
      if (WizardMode == UpdateWizardMode.GenerateCreateScript)
      {
        foreach (DbSchema schema in ModelDataSource.Schemas.ToList())
        {
          if (schema.Tables.Count == 0)
            ModelDataSource.Schemas.Remove(schema);
        }
      }
      
      // Script generation and database recreation compare against an empty source. Otherwise the
      // database is read lazily through the vendor, which is also told whether the descriptor
      // supports methods.
      this.DatabaseDataSource = WizardMode == UpdateWizardMode.GenerateCreateScript ||
        RecreateDatabase
          ? new DbDataSource()
          : new LazyDbDataSource(Services.GetVendor(Model), Services.GetModelDescriptor(Model).IsMethodSupported);
    }

    /// <summary>
    /// Compares the data sources set by InitDataSources and stores the result in
    /// DbDatabaseDifference. The compare page calls this on its worker thread.
    /// </summary>
    public void InitDbDatabaseDifference()
    {
      switch (this.wizardMode)
      {
        // backward and forward comparing for db (to create update script)
        case UpdateWizardMode.UpdateFromDatabase:
          // The database is the first source and the model the second, the reverse of the
          // to-database order below. Functions, procedures and packages are left out when the
          // descriptor does not support methods.
          ComparisonOptions comparisonOptions = new ComparisonOptions(TargetServer.CaseSensitive);
          if (!Services.GetModelDescriptor(Model).IsMethodSupported)
          {
            comparisonOptions.CompareFunctions = false;
            comparisonOptions.CompareProcedures = false;
            comparisonOptions.ComparePackages = false;
          }
          // Comment differences are ignored when the model does not use database comments or the
          // server cannot store them.
          if (!Model.Settings.UseDatabaseComments || !TargetServer.IsCommentSupported)
          {
            comparisonOptions.IgnoreColumnDifferenceElements |= DbColumnDifferenceElements.Comment;
            comparisonOptions.IgnoreTableDifferenceElements |= DbTableDifferenceElements.Comment;
          }
          this.DbDatabaseDifference = DbDatabaseDifference.GetDifference(this.DatabaseDataSource, this.ModelDataSource, comparisonOptions);
          break;
        // forward comparing for db (to genarate db script)
        case UpdateWizardMode.UpdateToDatabase:
        case UpdateWizardMode.GenerateCreateScript:
          ComparisonOptions comparisonOptions1 = new ComparisonOptions(TargetServer.CaseSensitive);
          comparisonOptions1.CompareFunctions = false;
          comparisonOptions1.CompareProcedures = false;
          comparisonOptions1.ComparePackages = false;
          // Assigned rather than OR-ed, so primary keys form the base ignore set. With comments
          // off, for example, it becomes PrimaryKey | Comment.
          comparisonOptions1.IgnoreColumnDifferenceElements = DbColumnDifferenceElements.PrimaryKey;
          if (!Model.Settings.UseDatabaseComments || !TargetServer.IsCommentSupported)
          {
            comparisonOptions1.IgnoreColumnDifferenceElements |= DbColumnDifferenceElements.Comment;
            comparisonOptions1.IgnoreTableDifferenceElements |= DbTableDifferenceElements.Comment;
          }

          this.DbDatabaseDifference = DbDatabaseDifference.GetDifference(this.ModelDataSource, this.DatabaseDataSource, comparisonOptions1);
          if (this.DbDatabaseDifference != null)
          {
            // Extra pruning used only in the to-database modes, before the general rejector below.
            DatabaseUpdateDiffereciesRejector databaseDifferenciesRejector = new DatabaseUpdateDiffereciesRejector();
            databaseDifferenciesRejector.Visit(this.DbDatabaseDifference);
          }
          break;
        default:
          throw new NotSupportedException("Wizard.WizardMode");
      }

      // Every mode then runs the descriptor's own rejector, which also receives the model and the
      // converter.
      if (this.DbDatabaseDifference != null)
      {
        DifferenciesRejector differenciesRejector = Services.GetModelDescriptor(Model).CreateDifferenciesRejector();
        differenciesRejector.Visit(this.DbDatabaseDifference, this.Model, this.ModelToDbObjectConverter);
      }
    }

    public event UpdateWizardNuGetEventHandler NuGetPackagePageShown;

    /// <summary>
    /// Returns null when no handler is attached, so callers must treat null as nothing to install.
    /// Otherwise it returns the args as the handlers left them.
    /// </summary>
    internal UpdateWizardNuGetEventArgs OnNuGetPackagePageShown()
    {
      // if no one handler then exit
      if (this.NuGetPackagePageShown == null)
        return null;

      // create args for the current model
      UpdateWizardNuGetEventArgs args = new UpdateWizardNuGetEventArgs(Model);
      // rise Shwon event
      this.NuGetPackagePageShown(this, args);
      return args;
    }

    public event UpdateWizardNuGetEventHandler NuGetPackagePageAccepted; 

    internal void OnNuGetPackagePageAccepted(UpdateWizardNuGetEventArgs args)
    {
      // if no one handler then exit
      if (this.NuGetPackagePageAccepted == null)
        return;
      // The handler check comes first, so null args are rejected only when someone is listening.
      if (args == null)
        throw new ArgumentNullException("args");

      // A wait cursor is shown while handlers run, and the previous cursor is restored even if a
      // handler throws.
      Cursor oldCursor = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;
      try
      {
        // rise Accepted event
        this.NuGetPackagePageAccepted(this, args);
      }
      finally
      {
        Cursor.Current = oldCursor;
      }
    }
    
    public UpdateService UpdateService
    {
      get { return updateService; }
      set { updateService = value; }
    }

    public DbDatabaseDifference DbDatabaseDifference
    {
      get { return databaseDifference; }
      set { databaseDifference = value; }
    }

    public DbDataSource DatabaseDataSource
    {
      get { return databaseDataSource; }
      set { databaseDataSource = value; }
    }

    public DbDataSource ModelDataSource
    {
      get { return modelDataSource; }
      set { modelDataSource = value; }
    }

    public UpdateWizardMode WizardMode
    {
      get { return wizardMode; }
    }

    public bool IsModelFirstMode { get; set; }

    public override string OwnerCaption
    {
      get
      {
        return "Entity Developer";
      }
    }

    /// <summary>
    /// Script generation takes the server from model-first settings; other modes use the model's
    /// vendor, or null when there is none.
    /// </summary>
    public ServerInfoBase TargetServer
    {
      get
      {
        if (this.WizardMode == UpdateWizardMode.GenerateCreateScript)
          return Model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer;

        if (Services.GetVendor(Model) == null)
          return null;
        return Services.GetVendor(Model).ServerInfo;
      }
    }

    public Version ServerVersion
    {
      get
      {
        // Uses the configured target version, or the first supported version of the server when
        // none is set.
        if (this.WizardMode == UpdateWizardMode.GenerateCreateScript)
        {
          if (!String.IsNullOrEmpty(Model.Settings.ModelFirstSettings.TargetServerInfo.TargetVersion))
            return TargetServer.GetVersion(Model.Settings.ModelFirstSettings.TargetServerInfo.TargetVersion);
          else
            return TargetServer.GetVersion(TargetServer.SupportedVersions.First());
        }
        if (Services.GetVendor(Model) == null)
          return null;
        return Services.GetVendor(Model).ServerVersion;
      }
    }

    /// <summary>
    /// Outside script generation, a generator is built for the vendor's own server and version.
    /// </summary>
    public IBaseDataTypeGenerator DataTypeGenerator
    {
      get
      {
        if (this.WizardMode == UpdateWizardMode.GenerateCreateScript)
          return this.Model.Settings.ModelFirstSettings.TargetServerInfo.DataTypeGenerator;
        else
          return Services.GetVendor(Model).ServerInfo.CreateDataTypeGenerator(Services.GetVendor(Model).ServerVersion);
      }
    }

    /// <summary>
    /// Any failure reading the vendor's schema is rethrown as EDApplicationException, carrying the
    /// inner message when one exists.
    /// </summary>
    public string DefaultSchema
    {
      get
      {
        if (this.WizardMode == UpdateWizardMode.GenerateCreateScript)
          return this.Model.Settings.ModelFirstSettings.TargetSchema;

        try
        {
          return Services.GetVendor(Model) != null ? Services.GetVendor(Model).CurrentSchema : String.Empty;
        }
        catch (Exception ex)
        {
          // if can not open database - report exception
          throw new EDApplicationException(ex.InnerException != null ? ex.InnerException.Message : ex.Message);
        }

      }
    }

    public bool RegenerateMapping { get; set; }

    public ServerInfoBase PrevTargetServer { get; set; }
    
    public bool GenerateDropCommands { get; set; }

    /// <summary>
    /// True only for update to the database with drop commands; InitDataSources then uses an empty
    /// database source.
    /// </summary>
    public bool RecreateDatabase { get { return this.wizardMode == UpdateWizardMode.UpdateToDatabase && this.GenerateDropCommands; } }

    public bool RecreateModel { get; set; }

    public bool HasErrors
    {
      get { return hasErrors; }
      set { hasErrors = value; }
    }

    public bool SplitDiagramsBySchemas
    {
      get;
      set;
    }

    public List<Class> AddedClasses
    {
      get;
      set;
    }

    public ModelLanguage DefaultModelTemplateLanguage
    {
      get;
      set;
    }

    public ModelToDbObjectConverterBase ModelToDbObjectConverter { get; set; }

    public object ErrorLog { get; set; }

    /// <summary>
    /// Used in the form title, so an unknown mode throws here just as in AddPages.
    /// </summary>
    public string WizardName
    {
      get
      {
        switch (WizardMode)
        {
          case UpdateWizardMode.CreateNewModel:
            return "Create Model Wizard";
          case UpdateWizardMode.UpdateFromDatabase:
            return "Update From Database Wizard";
          case UpdateWizardMode.UpdateToDatabase:
            return "Update To Database Wizard";
          case UpdateWizardMode.GenerateCreateScript:
            return "Generate Database Script Wizard";
          default:
            throw new NotSupportedException();
        }
      }
    }
    #endregion

    #region Theme & Form
    /// <summary>
    /// The title reads, for example, "Entity Developer: Update From Database Wizard". Large fonts
    /// raise the minimum size from 595x580 to 780x710.
    /// </summary>
    protected override WizardForm CreateForm()
    {
      form = new WizardForm(this);
      ((System.Windows.Forms.Form)form).ShowIcon = false;
      ((System.Windows.Forms.Form)form).Text = string.Format("{0}: {1}", "Entity Developer", this.WizardName);

      if (StartupInfo.IsLargeFonts())
        ((System.Windows.Forms.Form)form).MinimumSize = new Size(780, 710);
      else
        ((System.Windows.Forms.Form)form).MinimumSize = new Size(595, 580);
      return form;
    }

    internal WizardForm WizardForm
    {
      get
      {
        return form;
      }
    }
    #endregion

  }
}
