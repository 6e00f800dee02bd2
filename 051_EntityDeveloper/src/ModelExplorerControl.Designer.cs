namespace EntityDeveloper
{
  partial class ModelExplorerControl : ModelToolWindow, global::EntityDeveloper.ModelServices.ISelectionProvider
  {
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      DevExpress.Utils.SuperToolTip superToolTip1 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem1 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip2 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem2 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip3 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem3 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip4 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem4 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip5 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem5 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip6 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem6 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip7 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem7 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip8 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem8 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip9 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem9 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip10 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem10 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip11 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem11 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip12 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem12 = new DevExpress.Utils.ToolTipItem();
      this.pmStoreParameter = new DevExpress.XtraBars.PopupMenu(this.components);
      this.btRename = new DevExpress.XtraBars.BarButtonItem();
      this.btDelete = new DevExpress.XtraBars.BarButtonItem();
      this.btCut = new DevExpress.XtraBars.BarButtonItem();
      this.btCopy = new DevExpress.XtraBars.BarButtonItem();
      this.btPaste = new DevExpress.XtraBars.BarButtonItem();
      this.btMigrate = new DevExpress.XtraBars.BarButtonItem();
      this.btValidate = new DevExpress.XtraBars.BarButtonItem();
      this.btPropertiesContext = new DevExpress.XtraBars.BarButtonItem();
      this.barManager = new DevExpress.XtraBars.BarManager(this.components);
      this.barModel = new DevExpress.XtraBars.Bar();
      this.tbbtUpdateFromDatabase = new DevExpress.XtraBars.BarButtonItem();
      this.tbbtUpdateToDatabase = new DevExpress.XtraBars.BarButtonItem();
      this.tbbtGenerateDatabaseScript = new DevExpress.XtraBars.BarButtonItem();
      this.tbbtAddClass = new DevExpress.XtraBars.BarButtonItem();
      this.tbbtAddAssociation = new DevExpress.XtraBars.BarButtonItem();
      this.tbbtAddInheritance = new DevExpress.XtraBars.BarButtonItem();
      this.btAddMethod = new DevExpress.XtraBars.BarButtonItem();
      this.tbbtAddComlpexType = new DevExpress.XtraBars.BarButtonItem();
      this.tbbtAddEnumType = new DevExpress.XtraBars.BarButtonItem();
      this.tbbtAddDiagram = new DevExpress.XtraBars.BarButtonItem();
      this.tbbtAddTemplate = new DevExpress.XtraBars.BarButtonItem();
      this.tbbtAddTemplateFromFile = new DevExpress.XtraBars.BarButtonItem();
      this.tbbtAddBlankTemplate = new DevExpress.XtraBars.BarButtonItem();
      this.btProperties = new DevExpress.XtraBars.BarButtonItem();
      this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      this.btAddProperty = new DevExpress.XtraBars.BarButtonItem();
      this.btAddEnumTypeMember = new DevExpress.XtraBars.BarButtonItem();
      this.btEdit = new DevExpress.XtraBars.BarButtonItem();
      this.btUpdateFromDatabase = new DevExpress.XtraBars.BarButtonItem();
      this.btUpdateToDatabase = new DevExpress.XtraBars.BarButtonItem();
      this.btGenerateDatabaseScript = new DevExpress.XtraBars.BarButtonItem();
      this.btRegenerateStorage = new DevExpress.XtraBars.BarButtonItem();
      this.btAddRootSubMenu = new DevExpress.XtraBars.BarSubItem();
      this.btAddToContextSubMenu = new DevExpress.XtraBars.BarSubItem();
      this.btAddToStorageSubMenu = new DevExpress.XtraBars.BarSubItem();
      this.btAddToBaseClassSubMenu = new DevExpress.XtraBars.BarSubItem();
      this.btAddClass = new DevExpress.XtraBars.BarButtonItem();
      this.btAddComlpexType = new DevExpress.XtraBars.BarButtonItem();
      this.btAddEnumType = new DevExpress.XtraBars.BarButtonItem();
      this.btAddDiagram = new DevExpress.XtraBars.BarButtonItem();
      this.btAddTemplate = new DevExpress.XtraBars.BarButtonItem();
      this.btAddAssociation = new DevExpress.XtraBars.BarButtonItem();
      this.btAddInheritance = new DevExpress.XtraBars.BarButtonItem();
      this.btAddProcedure = new DevExpress.XtraBars.BarButtonItem();
      this.btTransform = new DevExpress.XtraBars.BarButtonItem();
      this.btSelectAssociation = new DevExpress.XtraBars.BarButtonItem();
      this.btSelectRelationCass = new DevExpress.XtraBars.BarButtonItem();
      this.btSelectStorage = new DevExpress.XtraBars.BarButtonItem();
      this.btCreateStorage = new DevExpress.XtraBars.BarButtonItem();
      this.tbbtAddMethod = new DevExpress.XtraBars.BarButtonItem();
      this.btFindInDiagrams = new DevExpress.XtraBars.BarButtonItem();
      this.btAddOnDiagram = new DevExpress.XtraBars.BarButtonItem();
      this.btAddOnDiagramWithRelated = new DevExpress.XtraBars.BarButtonItem();
      this.btMappingDetails = new DevExpress.XtraBars.BarButtonItem();
      this.btMethodResultTypeMappingDetails = new DevExpress.XtraBars.BarButtonItem();
      this.btConfigureBehavior = new DevExpress.XtraBars.BarButtonItem();
      this.btAttributes = new DevExpress.XtraBars.BarButtonItem();
      this.btPreviewData = new DevExpress.XtraBars.BarButtonItem();
      this.btAddDefiningQuery = new DevExpress.XtraBars.BarButtonItem();
      this.btAddCommandText = new DevExpress.XtraBars.BarButtonItem();
      this.btCreateClass = new DevExpress.XtraBars.BarButtonItem();
      this.btAddEntity = new DevExpress.XtraBars.BarButtonItem();
      this.btAddRelation = new DevExpress.XtraBars.BarButtonItem();
      this.btAddColumn = new DevExpress.XtraBars.BarButtonItem();
      this.btAddParameter = new DevExpress.XtraBars.BarButtonItem();
      this.btCreateMethod = new DevExpress.XtraBars.BarButtonItem();
      this.btOpenTemplate = new DevExpress.XtraBars.BarButtonItem();
      this.btShareTemplate = new DevExpress.XtraBars.BarButtonItem();
      this.btCopyTemplate = new DevExpress.XtraBars.BarButtonItem();
      this.btEnabledTemplate = new DevExpress.XtraBars.BarButtonItem();
      this.tvModelExplorer = new Crownwood.DotNetMagic.Controls.TreeControl();
      this.ilClasses = new System.Windows.Forms.ImageList(this.components);
      this.pmRoot = new DevExpress.XtraBars.PopupMenu(this.components);
      this.btOpenDiagram = new DevExpress.XtraBars.BarButtonItem();
      this.btSetDefaultDiagram = new DevExpress.XtraBars.BarButtonItem();
      this.findTimer = new System.Windows.Forms.Timer(this.components);
      this.pmClasses = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmAssociations = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmInheretences = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmMethods = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmComlpexTypes = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmEnumTypes = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmDiagrams = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmTemplates = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmClass = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmProperties = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmRelationProperties = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmColumns = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmEnumTypeMember = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmAssociation = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmInheretence = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmContext = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmMethod = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmStoreRoot = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmStorageGroups = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmEntities = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmRelations = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmFunctions = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmComlpexType = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmEnumType = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmDiagram = new DevExpress.XtraBars.PopupMenu(this.components);
      this.pmTemplate = new DevExpress.XtraBars.PopupMenu(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.pmStoreParameter)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmRoot)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmClasses)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmAssociations)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmInheretences)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmMethods)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmComlpexTypes)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmEnumTypes)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmDiagrams)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmTemplates)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmClass)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmProperties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmRelationProperties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmColumns)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmEnumTypeMember)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmAssociation)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmInheretence)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmContext)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmMethod)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmStoreRoot)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmStorageGroups)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmEntities)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmRelations)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmFunctions)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmComlpexType)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmEnumType)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmDiagram)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmTemplate)).BeginInit();
      this.SuspendLayout();
      // 
      // pmStoreParameter
      // 
      this.pmStoreParameter.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmStoreParameter.Manager = this.barManager;
      this.pmStoreParameter.Name = "pmStoreParameter";
      // 
      // btRename
      // 
      this.btRename.Caption = "Re&name";
      this.btRename.Hint = "Rename";
      this.btRename.ShortcutKeyDisplayString = "F2";
      this.btRename.Id = 11;
      this.btRename.Name = "btRename";
      this.btRename.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRename_ItemClick);
      // 
      // btDelete
      // 
      this.btDelete.Caption = "&Delete";
      this.btDelete.Glyph = global::EntityDeveloper.Properties.Resources.Delete;
      this.btDelete.Hint = "Delete";
      this.btDelete.ShortcutKeyDisplayString = "Del";
      this.btDelete.Id = 15;
      this.btDelete.Name = "btDelete";
      this.btDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btDelete_ItemClick);
      // 
      // btCut
      // 
      this.btCut.Caption = "Cu&t";
      this.btCut.Enabled = false;
      this.btCut.Glyph = global::EntityDeveloper.Properties.Resources.Cut;
      this.btCut.Hint = "Cut";
      this.btCut.ShortcutKeyDisplayString = "Ctrl+X";
      this.btCut.Id = 16;
      this.btCut.Name = "btCut";
      this.btCut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCut_ItemClick);
      // 
      // btCopy
      // 
      this.btCopy.Caption = "Cop&y";
      this.btCopy.Enabled = false;
      this.btCopy.Glyph = global::EntityDeveloper.Properties.Resources.Copy;
      this.btCopy.Hint = "Copy";
      this.btCopy.ShortcutKeyDisplayString = "Ctrl+C";
      this.btCopy.Id = 17;
      this.btCopy.Name = "btCopy";
      this.btCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCopy_ItemClick);
      // 
      // btPaste
      // 
      this.btPaste.Caption = "&Paste";
      this.btPaste.Enabled = false;
      this.btPaste.Glyph = global::EntityDeveloper.Properties.Resources.Paste;
      this.btPaste.Hint = "Paste";
      this.btPaste.ShortcutKeyDisplayString = "Ctrl+V";
      this.btPaste.Id = 18;
      this.btPaste.Name = "btPaste";
      this.btPaste.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btPaste_ItemClick);
      // 
      // btMigrate
      // 
      this.btMigrate.Caption = "Model Re&factoring...";
      this.btMigrate.Glyph = EntityDeveloper.Properties.Resources.ModelRefactoring;
      this.btMigrate.Hint = "Migrate properties";
      this.btMigrate.Id = 16;
      this.btMigrate.Name = "btMigrate";
      this.btMigrate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btMigrate_ItemClick);
      // 
      // btValidate
      // 
      this.btValidate.Caption = "&Validate";
      this.btValidate.Enabled = false;
      this.btValidate.Glyph = global::EntityDeveloper.Properties.Resources.Validate;
      this.btValidate.Hint = "Validate";
      this.btValidate.ShortcutKeyDisplayString = "Ctrl+Alt+V";
      this.btValidate.Id = 8;
      this.btValidate.Name = "btValidate";
      this.btValidate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btValidate_ItemClick);
      // 
      // btPropertiesContext
      // 
      this.btPropertiesContext.Caption = "P&roperties";
      this.btPropertiesContext.Glyph = global::EntityDeveloper.Properties.Resources.LinqProperties;
      this.btPropertiesContext.Id = 21;
      this.btPropertiesContext.ShortcutKeyDisplayString = "F4";
      this.btPropertiesContext.Name = "btPropertiesContext";
      this.btPropertiesContext.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btPropertiesContext_ItemClick);
      // 
      // barManager
      // 
      this.barManager.AllowCustomization = false;
      this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.barModel});
      this.barManager.Controller = this.barAndDockingController;
      this.barManager.DockControls.Add(this.barDockControlTop);
      this.barManager.DockControls.Add(this.barDockControlBottom);
      this.barManager.DockControls.Add(this.barDockControlLeft);
      this.barManager.DockControls.Add(this.barDockControlRight);
      this.barManager.Form = this;
      this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.tbbtUpdateFromDatabase,
            this.tbbtUpdateToDatabase,
            this.tbbtGenerateDatabaseScript,
            this.tbbtAddClass,
            this.tbbtAddAssociation,
            this.tbbtAddInheritance,
            this.tbbtAddComlpexType,
            this.tbbtAddEnumType,
            this.tbbtAddDiagram,
            this.tbbtAddTemplate,
            this.tbbtAddTemplateFromFile,
            this.tbbtAddBlankTemplate,
            this.btProperties,
            this.btValidate,
            this.btAddProperty,
            this.btAddEnumTypeMember,
            this.btEdit,
            this.btRename,
            this.btCut,
            this.btCopy,
            this.btPaste,
            this.btDelete,
            this.btMigrate,
            this.btPropertiesContext,
            this.btUpdateFromDatabase,
            this.btUpdateToDatabase,
            this.btGenerateDatabaseScript,
            this.btRegenerateStorage,
            this.btAddToContextSubMenu,
            this.btAddToStorageSubMenu,
            this.btAddToBaseClassSubMenu,
            this.btAddRootSubMenu,
            this.btAddClass,
            this.btAddComlpexType,
            this.btAddEnumType,
            this.btAddDiagram,
            this.btAddTemplate,
            this.btAddAssociation,
            this.btAddInheritance,
            this.btAddMethod,
            this.btAddProcedure,
            this.btSelectAssociation,
            this.btSelectRelationCass,
            this.btSelectStorage,
            this.btCreateStorage,
            this.tbbtAddMethod,
            this.btFindInDiagrams,
            this.btAddOnDiagram,
            this.btAddOnDiagramWithRelated,
            this.btMappingDetails,
            this.btMethodResultTypeMappingDetails,
            this.btConfigureBehavior,
            this.btAttributes,
            this.btPreviewData,
            this.btAddDefiningQuery,
            this.btAddCommandText,
            this.btCreateClass,
            this.btAddEntity,
            this.btAddRelation,
            this.btAddColumn,
            this.btAddParameter,
            this.btCreateMethod,
            this.btOpenTemplate,
            this.btShareTemplate,
            this.btCopyTemplate,
            this.btEnabledTemplate});
      this.barManager.MaxItemId = 50;
      this.barManager.UseAltKeyForMenu = false;
      this.barManager.UseF10KeyForMenu = false;
      // 
      // barModel
      // 
      this.barModel.BarName = "Custom";
      this.barModel.DockCol = 0;
      this.barModel.DockRow = 0;
      this.barModel.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.barModel.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtUpdateFromDatabase),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtUpdateToDatabase),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtGenerateDatabaseScript),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddClass, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddAssociation),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddInheritance),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddMethod),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddComlpexType),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddEnumType),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddDiagram),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddTemplate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btProperties, true)});
      this.barModel.OptionsBar.AllowQuickCustomization = false;
      this.barModel.OptionsBar.DisableClose = true;
      this.barModel.OptionsBar.DisableCustomization = true;
      this.barModel.OptionsBar.DrawDragBorder = false;
      this.barModel.OptionsBar.UseWholeRow = true;
      this.barModel.Text = "Custom";
      // 
      // tbbtUpdateFromDatabase
      // 
      this.tbbtUpdateFromDatabase.Caption = "&Update Model From Database...";
      this.tbbtUpdateFromDatabase.Description = "Update Model From Database";
      this.tbbtUpdateFromDatabase.Enabled = false;
      this.tbbtUpdateFromDatabase.Glyph = global::EntityDeveloper.Properties.Resources.CreateFromDatabase;
      this.tbbtUpdateFromDatabase.Hint = "Update Model From Database (Ctrl + Alt + U)";
      this.tbbtUpdateFromDatabase.Id = 1;
      this.tbbtUpdateFromDatabase.Name = "tbbtUpdateFromDatabase";
      toolTipItem1.Text = "Update Model From Database (Ctrl+Alt+U)";
      superToolTip1.Items.Add(toolTipItem1);
      this.tbbtUpdateFromDatabase.SuperTip = superToolTip1;
      this.tbbtUpdateFromDatabase.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btUpdateFromDatabase_ItemClick);
      // 
      // tbbtUpdateToDatabase
      // 
      this.tbbtUpdateToDatabase.Caption = "Update Database &From Model...";
      this.tbbtUpdateToDatabase.Description = "Update Database From Model";
      this.tbbtUpdateToDatabase.Enabled = false;
      this.tbbtUpdateToDatabase.Glyph = global::EntityDeveloper.Properties.Resources.UpdateToDatabase;
      this.tbbtUpdateToDatabase.Hint = "Update Database From Model (Ctrl + Alt + F)";
      this.tbbtUpdateToDatabase.Id = 2;
      this.tbbtUpdateToDatabase.Name = "tbbtUpdateToDatabase";
      toolTipItem2.Text = "Update Database From Model (Ctrl+Alt+F)";
      superToolTip2.Items.Add(toolTipItem2);
      this.tbbtUpdateToDatabase.SuperTip = superToolTip2;
      this.tbbtUpdateToDatabase.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btUpdateToDatabase_ItemClick);
      // 
      // tbbtGenerateDatabaseScript
      // 
      this.tbbtGenerateDatabaseScript.Caption = "Generate &Database Script From Model...";
      this.tbbtGenerateDatabaseScript.Description = "Generate Database Script From Model";
      this.tbbtGenerateDatabaseScript.Enabled = false;
      this.tbbtGenerateDatabaseScript.Glyph = global::EntityDeveloper.Properties.Resources.GenerateDatabaseScript;
      this.tbbtGenerateDatabaseScript.Hint = "Generate Database Script From Model (Ctrl + Alt + G)";
      this.tbbtGenerateDatabaseScript.Id = 3;
      this.tbbtGenerateDatabaseScript.Name = "tbbtGenerateDatabaseScript";
      toolTipItem3.Text = "Generate Database Script From Model (Ctrl+Alt+G)";
      superToolTip3.Items.Add(toolTipItem3);
      this.tbbtGenerateDatabaseScript.SuperTip = superToolTip3;
      this.tbbtGenerateDatabaseScript.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btGenerateDatabaseScript_ItemClick);
      // 
      // tbbtAddClass
      // 
      this.tbbtAddClass.Caption = "New &Class...";
      this.tbbtAddClass.Description = "Add Class to Context Model";
      this.tbbtAddClass.Enabled = false;
      this.tbbtAddClass.Glyph = global::EntityDeveloper.Properties.Resources.Addclass;
      this.tbbtAddClass.Hint = "New Class (Alt + C)";
      this.tbbtAddClass.ShortcutKeyDisplayString = "Alt+C";
      this.tbbtAddClass.Id = 4;
      this.tbbtAddClass.Name = "tbbtAddClass";
      toolTipItem4.Text = "Add Class to Context Model (Alt+C)";
      superToolTip4.Items.Add(toolTipItem4);
      this.tbbtAddClass.SuperTip = superToolTip4;
      this.tbbtAddClass.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddClass_ItemClick);
      // 
      // tbbtAddAssociation
      // 
      this.tbbtAddAssociation.Caption = "New &Association...";
      this.tbbtAddAssociation.Description = "Add Association to Context Model";
      this.tbbtAddAssociation.Enabled = false;
      this.tbbtAddAssociation.Glyph = global::EntityDeveloper.Properties.Resources.AddAssaciations;
      this.tbbtAddAssociation.Hint = "New Association (Alt + A)";
      this.tbbtAddAssociation.ShortcutKeyDisplayString = "Alt+A";
      this.tbbtAddAssociation.Id = 5;
      this.tbbtAddAssociation.Name = "tbbtAddAssociation";
      toolTipItem5.Text = "Add Association to Context Model (Alt+A)";
      superToolTip5.Items.Add(toolTipItem5);
      this.tbbtAddAssociation.SuperTip = superToolTip5;
      this.tbbtAddAssociation.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddAssociation_ItemClick);
      // 
      // tbbtAddInheritance
      // 
      this.tbbtAddInheritance.Caption = "New &Inheritance...";
      this.tbbtAddInheritance.Description = "Add Inheritance to Context Model";
      this.tbbtAddInheritance.Enabled = false;
      this.tbbtAddInheritance.Glyph = global::EntityDeveloper.Properties.Resources.AddInheritance;
      this.tbbtAddInheritance.Hint = "New Inheritance (Alt + I)";
      this.tbbtAddInheritance.ShortcutKeyDisplayString = "Alt+I";
      this.tbbtAddInheritance.Id = 6;
      this.tbbtAddInheritance.Name = "tbbtAddInheritance";
      toolTipItem6.Text = "Add Inheritance to Context Model (Alt+I)";
      superToolTip6.Items.Add(toolTipItem6);
      this.tbbtAddInheritance.SuperTip = superToolTip6;
      this.tbbtAddInheritance.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddInheretence_ItemClick);
      // 
      // tbbtAddComlpexType
      // 
      this.tbbtAddComlpexType.Caption = "New &Complex Type";
      this.tbbtAddComlpexType.Description = "Add Complex Type to Context Model";
      this.tbbtAddComlpexType.Enabled = false;
      this.tbbtAddComlpexType.Glyph = global::EntityDeveloper.Properties.Resources.AddComplexType;
      this.tbbtAddComlpexType.Hint = "New Complex Type (Alt + X)";
      this.tbbtAddComlpexType.ShortcutKeyDisplayString = "Alt+X";
      this.tbbtAddComlpexType.Id = 3;
      this.tbbtAddComlpexType.Name = "tbbtAddComlpexType";
      toolTipItem7.Text = "Add Complex Type to Context Model (Alt+X)";
      superToolTip7.Items.Add(toolTipItem7);
      this.tbbtAddComlpexType.SuperTip = superToolTip7;
      this.tbbtAddComlpexType.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddComlpexType_ItemClick);
      // 
      // tbbtAddEnumType
      // 
      this.tbbtAddEnumType.Caption = "New &Enum Type...";
      this.tbbtAddEnumType.Description = "Add Enum Type to Context Model";
      this.tbbtAddEnumType.Enabled = false;
      this.tbbtAddEnumType.Glyph = global::EntityDeveloper.Properties.Resources.AddEnumType;
      this.tbbtAddEnumType.Hint = "New Enum Type (Alt + N)";
      this.tbbtAddEnumType.ShortcutKeyDisplayString = "Alt+N";
      this.tbbtAddEnumType.Id = 3;
      this.tbbtAddEnumType.Name = "tbbtAddEnumType";
      toolTipItem8.Text = "Add Enum Type to Context Model (Alt+N)";
      superToolTip8.Items.Add(toolTipItem8);
      this.tbbtAddEnumType.SuperTip = superToolTip8;
      this.tbbtAddEnumType.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddEnumType_ItemClick);
      // 
      // tbbtAddDiagram
      // 
      this.tbbtAddDiagram.Caption = "New &Diagram";
      this.tbbtAddDiagram.Description = "Add Diagram";
      this.tbbtAddDiagram.Enabled = false;
      this.tbbtAddDiagram.Glyph = global::EntityDeveloper.Properties.Resources.AddDiagram;
      this.tbbtAddDiagram.Hint = "New Diagram (Alt + D)";
      this.tbbtAddDiagram.ShortcutKeyDisplayString = "Alt+D";
      this.tbbtAddDiagram.Id = 4;
      this.tbbtAddDiagram.Name = "tbbtAddDiagram";
      toolTipItem9.Text = "Add Diagram (Alt+D)";
      superToolTip9.Items.Add(toolTipItem9);
      this.tbbtAddDiagram.SuperTip = superToolTip9;
      this.tbbtAddDiagram.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddDiagram_ItemClick);
      // 
      // tbbtAddTemplate
      // 
      this.tbbtAddTemplate.Caption = "New &Template...";
      this.tbbtAddTemplate.Description = "Add Template";
      this.tbbtAddTemplate.Enabled = false;
      this.tbbtAddTemplate.Glyph = global::EntityDeveloper.Properties.Resources.AddTemplate;
      this.tbbtAddTemplate.Hint = "New Template (Alt + R)";
      this.tbbtAddTemplate.ShortcutKeyDisplayString = "Alt+R";
      this.tbbtAddTemplate.Id = 4;
      this.tbbtAddTemplate.Name = "tbbtAddTemplate";
      toolTipItem10.Text = "Add Template (Alt+R)";
      superToolTip10.Items.Add(toolTipItem10);
      this.tbbtAddTemplate.SuperTip = superToolTip10;
      this.tbbtAddTemplate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddTemplate_ItemClick);
      // 
      // tbbtAddTemplateFromFile
      // 
      this.tbbtAddTemplateFromFile.Caption = "New Template From &File...";
      this.tbbtAddTemplateFromFile.Description = "Add template from file on disk";
      this.tbbtAddTemplateFromFile.Enabled = false;
      this.tbbtAddTemplateFromFile.Hint = "Add template from file on disk (Alt + Q)";
      this.tbbtAddTemplateFromFile.ShortcutKeyDisplayString = "Alt+Q";
      this.tbbtAddTemplateFromFile.Id = 5;
      this.tbbtAddTemplateFromFile.Name = "tbbtAddTemplateFromFile";
      this.tbbtAddTemplateFromFile.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddTemplateFromFile_ItemClick);
      // 
      // tbbtAddBlankTemplate
      // 
      this.tbbtAddBlankTemplate.Caption = "New &Blank Template";
      this.tbbtAddBlankTemplate.Description = "Add blank template";
      this.tbbtAddBlankTemplate.Enabled = false;
      this.tbbtAddBlankTemplate.Id = 6;
      this.tbbtAddBlankTemplate.Name = "tbbtAddBlankTemplate";
      this.tbbtAddBlankTemplate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddBlankTemplate_ItemClick);
      // 
      // tbbtAddMethod
      // 
      this.tbbtAddMethod.Caption = "New &Method...";
      this.tbbtAddMethod.Description = "Add Method to Context Model";
      this.tbbtAddMethod.Enabled = false;
      this.tbbtAddMethod.Glyph = global::EntityDeveloper.Properties.Resources.NewMethod;
      this.tbbtAddMethod.ShortcutKeyDisplayString = "Alt+M";
      this.tbbtAddMethod.Id = 36;
      this.tbbtAddMethod.Name = "tbbtAddMethod";
      this.tbbtAddMethod.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddMethod_ItemClick);
      // 
      // btProperties
      // 
      this.btProperties.Caption = "Settings";
      this.btProperties.Description = "Model Settings";
      this.btProperties.Enabled = false;
      this.btProperties.Glyph = global::EntityDeveloper.Properties.Resources.LinqProperties;
      this.btProperties.Hint = "Model Settings";
      this.btProperties.Id = 6;
      this.btProperties.Name = "btProperties";
      toolTipItem11.Text = "Model Settings";
      superToolTip11.Items.Add(toolTipItem11);
      this.btProperties.SuperTip = superToolTip11;
      this.btProperties.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btProperties_ItemClick);
      // 
      // barAndDockingController
      // 
      this.barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
      this.barAndDockingController.LookAndFeel.UseWindowsXPTheme = true;
      // 
      // barDockControlTop
      // 
      this.barDockControlTop.Appearance.BorderColor = System.Drawing.SystemColors.Control;
      this.barDockControlTop.Appearance.Options.UseBorderColor = true;
      // 
      // btAddProperty
      // 
      this.btAddProperty.Caption = "New &Property...";
      this.btAddProperty.Glyph = global::EntityDeveloper.Properties.Resources.NewProperty;
      this.btAddProperty.Hint = "New Property";
      this.btAddProperty.Id = 9;
      this.btAddProperty.Name = "btAddProperty";
      this.btAddProperty.ShortcutKeyDisplayString = "Alt+P";
      this.btAddProperty.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddProperty_ItemClick);
      // 
      // btAddEnumTypeMember
      // 
      this.btAddEnumTypeMember.Caption = "New &Member...";
      this.btAddEnumTypeMember.Glyph = global::EntityDeveloper.Properties.Resources.AddEnumTypeMember;
      this.btAddEnumTypeMember.Hint = "New Member";
      this.btAddEnumTypeMember.Id = 9;
      this.btAddEnumTypeMember.ShortcutKeyDisplayString = "Insert";
      this.btAddEnumTypeMember.Name = "btAddEnumTypeMember";
      this.btAddEnumTypeMember.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddEnumTypeMember_ItemClick);
      // 
      // btEdit
      // 
      this.btEdit.Caption = "&Edit...";
      this.btEdit.AllowAllUp = true;
      this.btEdit.Hint = "Edit";
      this.btEdit.ShortcutKeyDisplayString = "Enter";
      this.btEdit.Id = 10;
      this.btEdit.Name = "btEdit";
      this.btEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btEdit_ItemClick);
      // 
      // btUpdateFromDatabase
      // 
      this.btUpdateFromDatabase.Caption = "&Update Model From Database...";
      this.btUpdateFromDatabase.Description = "Update Model From Database";
      this.btUpdateFromDatabase.Enabled = false;
      this.btUpdateFromDatabase.Glyph = global::EntityDeveloper.Properties.Resources.CreateFromDatabase;
      this.btUpdateFromDatabase.Id = 10;
      this.btUpdateFromDatabase.ShortcutKeyDisplayString = "Ctrl+Alt+U";
      this.btUpdateFromDatabase.Name = "btUpdateFromDatabase";
      this.btUpdateFromDatabase.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btUpdateFromDatabase_ItemClick);
      // 
      // btUpdateToDatabase
      // 
      this.btUpdateToDatabase.Caption = "Update Database &From Model...";
      this.btUpdateToDatabase.Description = "Update Database From Model";
      this.btUpdateToDatabase.Enabled = false;
      this.btUpdateToDatabase.Glyph = global::EntityDeveloper.Properties.Resources.UpdateToDatabase;
      this.btUpdateToDatabase.Id = 20;
      this.btUpdateToDatabase.ShortcutKeyDisplayString = "Ctrl+Alt+F";
      this.btUpdateToDatabase.Name = "btUpdateToDatabase";
      this.btUpdateToDatabase.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btUpdateToDatabase_ItemClick);
      // 
      // btGenerateDatabaseScript
      // 
      this.btGenerateDatabaseScript.Caption = "Generate &Database Script From Model...";
      this.btGenerateDatabaseScript.Description = "Generate Database Script From Model";
      this.btGenerateDatabaseScript.Enabled = false;
      this.btGenerateDatabaseScript.Glyph = global::EntityDeveloper.Properties.Resources.GenerateDatabaseScript;
      this.btGenerateDatabaseScript.Id = 22;
      this.btGenerateDatabaseScript.ShortcutKeyDisplayString = "Ctrl+Alt+G";
      this.btGenerateDatabaseScript.Name = "btGenerateDatabaseScript";
      this.btGenerateDatabaseScript.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btGenerateDatabaseScript_ItemClick);
      // 
      // btRegenerateStorage
      // 
      this.btRegenerateStorage.Caption = "&Regenerate Storage and Mapping";
      this.btRegenerateStorage.Description = "Regenerate Storage and Mapping";
      this.btRegenerateStorage.Enabled = false;
      this.btRegenerateStorage.Id = 23;
      this.btRegenerateStorage.ShortcutKeyDisplayString = "Ctrl+Alt+R";
      this.btRegenerateStorage.Name = "btRegenerateStorage";
      this.btRegenerateStorage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRegenerateStorage_ItemClick);
      // 
      // btAddRootSubMenu
      // 
      this.btAddRootSubMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddClass),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddAssociation),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddInheritance),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddMethod),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddComlpexType),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddEnumType),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddDiagram, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddTemplate, true)});
      this.btAddRootSubMenu.Manager = this.barManager;
      this.btAddRootSubMenu.Caption = "&Add";
      this.btAddRootSubMenu.Enabled = false;
      this.btAddRootSubMenu.Id = 2;
      this.btAddRootSubMenu.Name = "btAddRootSubMenu";
      // 
      // btAddToContextSubMenu
      // 
      this.btAddToContextSubMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddClass),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddAssociation),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddInheritance),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddMethod),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddComlpexType),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddEnumType),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddDiagram, true)});
      this.btAddToContextSubMenu.Manager = this.barManager;
      this.btAddToContextSubMenu.Caption = "&Add";
      this.btAddToContextSubMenu.Enabled = false;
      this.btAddToContextSubMenu.Id = 2;
      this.btAddToContextSubMenu.Name = "btAddToContextSubMenu";
      // 
      // btAddToStorageSubMenu
      // 
      this.btAddToStorageSubMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddEntity),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddProcedure),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddRelation),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddDefiningQuery),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddCommandText)});
      this.btAddToStorageSubMenu.Manager = this.barManager;
      this.btAddToStorageSubMenu.Caption = "&Add";
      this.btAddToStorageSubMenu.Enabled = false;
      this.btAddToStorageSubMenu.Id = 2;
      this.btAddToStorageSubMenu.Name = "btAddToStorageSubMenu";

      // 
      // btAddToBaseClassSubMenu
      // 
      this.btAddToBaseClassSubMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddProperty),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddAssociation),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddInheritance)});
      this.btAddToBaseClassSubMenu.Manager = this.barManager;
      this.btAddToBaseClassSubMenu.Caption = "&Add";
      this.btAddToBaseClassSubMenu.Enabled = false;
      this.btAddToBaseClassSubMenu.Id = 2;
      this.btAddToBaseClassSubMenu.Name = "btAddToBaseClassSubMenu";
      // 
      // btAddClass
      // 
      this.btAddClass.Caption = "New &Class...";
      this.btAddClass.Description = "Add Class to Context Model";
      this.btAddClass.Enabled = false;
      this.btAddClass.Glyph = global::EntityDeveloper.Properties.Resources.Addclass;
      this.btAddClass.ShortcutKeyDisplayString = "Alt+C";
      this.btAddClass.Id = 30;
      this.btAddClass.Name = "btAddClass";
      this.btAddClass.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddClass_ItemClick);
      // 
      // btAddComlpexType
      // 
      this.btAddComlpexType.Caption = "New Complex &Type";
      this.btAddComlpexType.Description = "Add Complex Type to Context Model";
      this.btAddComlpexType.Enabled = false;
      this.btAddComlpexType.Glyph = global::EntityDeveloper.Properties.Resources.AddComplexType;
      this.btAddComlpexType.ShortcutKeyDisplayString = "Alt+X";
      this.btAddComlpexType.Id = 30;
      this.btAddComlpexType.Name = "btAddComlpexType";
      this.btAddComlpexType.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddComlpexType_ItemClick);
      // 
      // btAddEnumType
      // 
      this.btAddEnumType.Caption = "New &Enum Type...";
      this.btAddEnumType.Description = "Add Enum Type to Context Model";
      this.btAddEnumType.Enabled = false;
      this.btAddEnumType.Glyph = global::EntityDeveloper.Properties.Resources.AddEnumType;
      this.btAddEnumType.ShortcutKeyDisplayString = "Alt+N";
      this.btAddEnumType.Id = 30;
      this.btAddEnumType.Name = "btAddEnumType";
      this.btAddEnumType.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddEnumType_ItemClick);
      // 
      // btAddDiagram
      // 
      this.btAddDiagram.Caption = "New &Diagram";
      this.btAddDiagram.Description = "New Diagram";
      this.btAddDiagram.Enabled = false;
      this.btAddDiagram.Glyph = global::EntityDeveloper.Properties.Resources.AddDiagram;
      this.btAddDiagram.ShortcutKeyDisplayString = "Alt+D";
      this.btAddDiagram.Id = 31;
      this.btAddDiagram.Name = "btAddDiagram";
      this.btAddDiagram.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddDiagram_ItemClick);
      // 
      // btAddTemplate
      // 
      this.btAddTemplate.Caption = "New &Template...";
      this.btAddTemplate.Description = "Add Template";
      this.btAddTemplate.Enabled = false;
      this.btAddTemplate.Glyph = global::EntityDeveloper.Properties.Resources.AddTemplate;
      this.btAddTemplate.ShortcutKeyDisplayString = "Alt+R";
      this.btAddTemplate.Id = 32;
      this.btAddTemplate.Name = "btAddTemplate";
      this.btAddTemplate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddTemplate_ItemClick);
      // 
      // btAddAssociation
      // 
      this.btAddAssociation.Caption = "New &Association...";
      this.btAddAssociation.Description = "Add Associations to Context Model";
      this.btAddAssociation.Enabled = false;
      this.btAddAssociation.Glyph = global::EntityDeveloper.Properties.Resources.AddAssaciations;
      this.btAddAssociation.ShortcutKeyDisplayString = "Alt+A";
      this.btAddAssociation.Id = 31;
      this.btAddAssociation.Name = "btAddAssociation";
      this.btAddAssociation.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddAssociation_ItemClick);
      // 
      // btAddInheritance
      // 
      this.btAddInheritance.Caption = "New &Inheritance...";
      this.btAddInheritance.Description = "Add Inheritance to Context Model";
      this.btAddInheritance.Enabled = false;
      this.btAddInheritance.Glyph = global::EntityDeveloper.Properties.Resources.AddInheritance;
      this.btAddInheritance.ShortcutKeyDisplayString = "Alt+I";
      this.btAddInheritance.Id = 32;
      this.btAddInheritance.Name = "btAddInheritance";
      this.btAddInheritance.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddInheretence_ItemClick);
      // 
      // btAddMethod
      // 
      this.btAddMethod.Caption = "New &Method...";
      this.btAddMethod.Description = "Add Method to Context Model";
      this.btAddMethod.Enabled = false;
      this.btAddMethod.Glyph = global::EntityDeveloper.Properties.Resources.NewMethod;
      this.btAddMethod.Hint = "New Method (Alt + M)";
      this.btAddMethod.ShortcutKeyDisplayString = "Alt+M";
      this.btAddMethod.Id = 33;
      this.btAddMethod.Name = "btAddMethod";
      toolTipItem12.Text = "Add Method to Context Model (Alt+M)";
      superToolTip12.Items.Add(toolTipItem12);
      this.btAddMethod.SuperTip = superToolTip12;
      this.btAddMethod.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddMethod_ItemClick);
      // 
      // btAddProcedure
      // 
      this.btAddProcedure.Caption = "New &Procedure...";
      this.btAddProcedure.Description = "Add Procedure to Storage Model";
      this.btAddProcedure.Enabled = false;
      this.btAddProcedure.Glyph = global::EntityDeveloper.Properties.Resources.AddFunction;
      this.btAddProcedure.Id = 30;
      this.btAddProcedure.Name = "btAddProcedure";
      this.btAddProcedure.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddProcedure_ItemClick);
      // 
      // btTransform
      // 
      this.btTransform.Caption = "Model Re&factoring...";
      this.btTransform.Glyph = EntityDeveloper.Properties.Resources.ModelRefactoring;
      this.btTransform.Enabled = true;
      this.btTransform.Id = 41;
      this.btTransform.Name = "btTransform";
      this.btTransform.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btTransform_ItemClick);
      // 
      // btSelectAssociation
      // 
      this.btSelectAssociation.Caption = "Select &association";
      this.btSelectAssociation.Enabled = false;
      this.btSelectAssociation.Id = 32;
      this.btSelectAssociation.Name = "btSelectAssociation";
      this.btSelectAssociation.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btSelectAssociation_ItemClick);
      // 
      // btSelectRelationCass
      // 
      this.btSelectRelationCass.Caption = "Select relation &class";
      this.btSelectRelationCass.Enabled = false;
      this.btSelectRelationCass.Id = 32;
      this.btSelectRelationCass.Name = "btSelectRelationCass";
      this.btSelectRelationCass.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btSelectRelationCass_ItemClick);
      // 
      // btSelectStorage
      // 
      this.btSelectStorage.Caption = "Select &Storage Object";
      this.btSelectStorage.Glyph = global::EntityDeveloper.Properties.Resources.SelectStorageObject;
      this.btSelectStorage.Enabled = false;
      this.btSelectStorage.Id = 32;
      this.btSelectStorage.Name = "btSelectStorage";
      this.btSelectStorage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btSelectStorage_ItemClick);
      // 
      // btCreateStorage
      // 
      this.btCreateStorage.Caption = "Create &Storage and Mapping";
      this.btCreateStorage.Glyph = global::EntityDeveloper.Properties.Resources.CreateStorageObject;
      this.btCreateStorage.Enabled = false;
      this.btCreateStorage.Id = 32;
      this.btCreateStorage.Name = "btCreateStorage";
      this.btCreateStorage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCreateStorage_ItemClick);
      // 
      // btAddOnDiagram
      // 
      this.btAddOnDiagram.Caption = "Add &On Diagram";
      this.btAddOnDiagram.Description = "Add Object On Current Diagram";
      this.btAddOnDiagram.Enabled = false;
      this.btAddOnDiagram.Id = 37;
      this.btAddOnDiagram.Name = "btAddOnDiagram";
      this.btAddOnDiagram.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddOnDiagram_ItemClick);
      // 
      // btAddOnDiagramWithRelated
      // 
      this.btAddOnDiagramWithRelated.Caption = "Add On Diagram &With Related";
      this.btAddOnDiagramWithRelated.Description = "Add Object On Current Diagram";
      this.btAddOnDiagramWithRelated.Enabled = false;
      this.btAddOnDiagramWithRelated.Id = 38;
      this.btAddOnDiagramWithRelated.Name = "btAddOnDiagramWithRelated";
      this.btAddOnDiagramWithRelated.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddOnDiagramWithRelated_ItemClick);
      // 
      // btFindInDiagrams
      // 
      this.btFindInDiagrams.Caption = "&Find In Diagrams";
      this.btFindInDiagrams.Description = "Find Object In Model Diagrams";
      this.btFindInDiagrams.Enabled = false;
      this.btFindInDiagrams.Id = 39;
      this.btFindInDiagrams.Name = "btFindInDiagrams";
      this.btFindInDiagrams.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btFindInDiagrams_ItemClick);
      // 
      // btMappingDetails
      // 
      this.btMappingDetails.Caption = "&Mapping Details...";
      this.btMappingDetails.Enabled = false;
      this.btMappingDetails.Glyph = global::EntityDeveloper.Properties.Resources.MappingDetails;
      this.btMappingDetails.Hint = "Mapping Details...";
      this.btMappingDetails.Id = 37;
      this.btMappingDetails.Name = "btMappingDetails";
      this.btMappingDetails.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btMappingDetails_ItemClick);
      // 
      // btMethodResultTypeMappingDetails
      // 
      this.btMethodResultTypeMappingDetails.Caption = "Result &Mapping Details...";
      this.btMethodResultTypeMappingDetails.Enabled = false;
      this.btMethodResultTypeMappingDetails.Glyph = global::EntityDeveloper.Properties.Resources.MappingDetails;
      this.btMethodResultTypeMappingDetails.Hint = "Method Result Mapping Details...";
      this.btMethodResultTypeMappingDetails.Id = 40;
      this.btMethodResultTypeMappingDetails.Name = "btMethodResultTypeMappingDetails";
      this.btMethodResultTypeMappingDetails.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btMethodResultTypeMappingDetails_ItemClick);
      // 
      // btConfigureBehavior
      // 
      this.btConfigureBehavior.Caption = "Stored Procedure Mappin&g...";
      this.btConfigureBehavior.Enabled = false;
      this.btConfigureBehavior.Glyph = global::EntityDeveloper.Properties.Resources.ConfigureBehavior;
      this.btConfigureBehavior.Hint = "Configure Behavior";
      this.btConfigureBehavior.Id = 38;
      this.btConfigureBehavior.Name = "btConfigureBehavior";
      this.btConfigureBehavior.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btConfigureBehavior_ItemClick);
      // 
      // btAttributes
      // 
      this.btAttributes.Caption = "Attri&butes...";
      this.btAttributes.Hint = "Attributes";
      this.btAttributes.Id = 38;
      this.btAttributes.Name = "btAttributes";
      this.btAttributes.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAttributes_ItemClick);
      // 
      // btPreviewData
      // 
      this.btPreviewData.Caption = "Retr&ieve Data";
      this.btPreviewData.Glyph = global::EntityDeveloper.Properties.Resources.PreviewData;
      this.btPreviewData.Hint = "Preview Data";
      this.btPreviewData.Id = 39;
      this.btPreviewData.Name = "btPreviewData";
      this.btPreviewData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btPreviewData_ItemClick);
      // 
      // btAddDefiningQuery
      // 
      this.btAddDefiningQuery.Caption = "New &Defining Query...";
      this.btAddDefiningQuery.Description = "Add Entity based on Defining Query";
      this.btAddDefiningQuery.Enabled = false;
      this.btAddDefiningQuery.Glyph = global::EntityDeveloper.Properties.Resources.AddDataTable;
      this.btAddDefiningQuery.Id = 30;
      this.btAddDefiningQuery.Name = "btAddDefiningQuery";
      this.btAddDefiningQuery.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddDefiningQuery_ItemClick);
      // 
      // btAddCommandText
      // 
      this.btAddCommandText.Caption = "New Co&mmand Text...";
      this.btAddCommandText.Description = "Add Function based on Command Text";
      this.btAddCommandText.Enabled = false;
      this.btAddCommandText.Glyph = global::EntityDeveloper.Properties.Resources.AddFunction;
      this.btAddCommandText.Id = 30;
      this.btAddCommandText.Name = "btAddCommandText";
      this.btAddCommandText.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddCommandText_ItemClick);
      // 
      // btCreateClass
      // 
      this.btCreateClass.Caption = "Create C&lass";
      this.btCreateClass.Description = "Add Class to Context Model";
      this.btCreateClass.Enabled = false;
      this.btCreateClass.Glyph = global::EntityDeveloper.Properties.Resources.Addclass;
      this.btCreateClass.Id = 30;
      this.btCreateClass.Name = "btCreateClass";
      this.btCreateClass.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCreateClass_ItemClick);
      // 
      // btAddEntity
      // 
      this.btAddEntity.Caption = "New &Table";
      this.btAddEntity.Description = "Add Entity to Storage Model";
      this.btAddEntity.Enabled = false;
      this.btAddEntity.Glyph = global::EntityDeveloper.Properties.Resources.AddDataTable;
      this.btAddEntity.Id = 30;
      this.btAddEntity.Name = "btAddEntity";
      this.btAddEntity.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCreateEntity_ItemClick);
      // 
      // btAddRelation
      // 
      this.btAddRelation.Caption = "New &Constraint...";
      this.btAddRelation.Description = "Add Constraint to Storage Model";
      this.btAddRelation.Enabled = false;
      this.btAddRelation.Glyph = global::EntityDeveloper.Properties.Resources.AddConstraint;
      this.btAddRelation.Id = 30;
      this.btAddRelation.Name = "btAddRelation";
      this.btAddRelation.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddRelation_ItemClick);
      // 
      // btAddColumn
      // 
      this.btAddColumn.Caption = "New &Column...";
      this.btAddColumn.Description = "Add Column to Storage Model";
      this.btAddColumn.Enabled = false;
      this.btAddColumn.Glyph = global::EntityDeveloper.Properties.Resources.AddColumn;
      this.btAddColumn.Id = 30;
      this.btAddColumn.Name = "btAddColumn";
      this.btAddColumn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddColumn_ItemClick);
      // 
      // btAddParameter
      // 
      this.btAddParameter.Caption = "New &Parameter";
      this.btAddParameter.Description = "Add Parameter to Storage Model";
      this.btAddParameter.Enabled = false;
      this.btAddParameter.Glyph = global::EntityDeveloper.Properties.Resources.AddInputParameter;
      this.btAddParameter.Id = 30;
      this.btAddParameter.Name = "btAddParameter";
      this.btAddParameter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddParameter_ItemClick);
      // 
      // btCreateMethod
      // 
      this.btCreateMethod.Caption = "Create &Method";
      this.btCreateMethod.Description = "Add Method to Context Model";
      this.btCreateMethod.Enabled = false;
      this.btCreateMethod.Glyph = global::EntityDeveloper.Properties.Resources.NewMethod;
      this.btCreateMethod.Id = 30;
      this.btCreateMethod.Name = "btCreateMethod";
      this.btCreateMethod.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCreateMethod_ItemClick);
      // 
      // btOpenTemplate
      // 
      this.btOpenTemplate.Caption = "&Open";
      this.btOpenTemplate.Hint = "Open";
      this.btOpenTemplate.ShortcutKeyDisplayString = "Enter";
      this.btOpenTemplate.Id = 32;
      this.btOpenTemplate.Name = "btOpenTemplate";
      this.btOpenTemplate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btEdit_ItemClick);
      // 
      // btShareTemplate
      // 
      this.btShareTemplate.Caption = "Make &Shared";
      this.btShareTemplate.Description = "Shared Template";
      this.btShareTemplate.Id = 32;
      this.btShareTemplate.Name = "btShareTemplate";
      this.btShareTemplate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btShareTemplate_ItemClick);
      // 
      // btCopyTemplate
      // 
      this.btCopyTemplate.Caption = "&Copy to Model Folder";
      this.btCopyTemplate.Description = "Copy template to model folder";
      this.btCopyTemplate.Id = 32;
      this.btCopyTemplate.Name = "btCopyTemplate";
      this.btCopyTemplate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCopyTemplate_ItemClick);
      // 
      // btEnabledTemplate
      // 
      this.btEnabledTemplate.Caption = "&Enable\\Disable";
      this.btEnabledTemplate.Id = 33;
      this.btEnabledTemplate.Name = "btEnabledTemplate";
      this.btEnabledTemplate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btEnabledTemplate_ItemClick);
      // 
      // tvModelExplorer
      // 
      this.tvModelExplorer.AllowDrop = true;
      this.tvModelExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tvModelExplorer.FocusNode = null;
      this.tvModelExplorer.HotBackColor = System.Drawing.Color.Empty;
      this.tvModelExplorer.HotForeColor = System.Drawing.Color.Empty;
      this.tvModelExplorer.IgnoreEnsureDisplayedH = true;
      this.tvModelExplorer.ImageIndex = 0;
      this.tvModelExplorer.ImageList = this.ilClasses;
      this.tvModelExplorer.Location = new System.Drawing.Point(0, 0);
      this.tvModelExplorer.Name = "tvModelExplorer";
      this.barManager.SetPopupContextMenu(this.tvModelExplorer, this.pmRoot);
      this.tvModelExplorer.SelectedImageIndex = 0;
      this.tvModelExplorer.SelectedNode = null;
      this.tvModelExplorer.SelectedNoFocusBackColor = System.Drawing.SystemColors.Control;
      this.tvModelExplorer.Size = new System.Drawing.Size(276, 293);
      this.tvModelExplorer.TabIndex = 0;
      this.tvModelExplorer.AfterExpand += new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.tvModelExplorer_AfterCollapseOrExpand);
      this.tvModelExplorer.Click += new System.EventHandler(this.tvModelExplorer_Click);
      this.tvModelExplorer.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvModelExplorer_DragDrop);
      this.tvModelExplorer.DragOver += new System.Windows.Forms.DragEventHandler(this.tvModelExplorer_DragOver);
      this.tvModelExplorer.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvModelExplorer_DragEnter);
      this.tvModelExplorer.AfterLabelEdit += new Crownwood.DotNetMagic.Controls.LabelEditEventHandler(this.tvModelExplorer_AfterLabelEdit);
      this.tvModelExplorer.BeforeCollapse += new Crownwood.DotNetMagic.Controls.CancelNodeEventHandler(this.tvModelExplorer_BeforeCollapseOrExpand);
      this.tvModelExplorer.BeforeLabelEdit += new Crownwood.DotNetMagic.Controls.LabelEditEventHandler(this.tvModelExplorer_BeforeLabelEdit);
      this.tvModelExplorer.AfterSelectionChanged += new System.EventHandler(this.tvModelExplorer_AfterSelectionChanged);
      this.tvModelExplorer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvModelExplorer_MouseDown);
      this.tvModelExplorer.AfterCollapse += new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.tvModelExplorer_AfterCollapseOrExpand);
      this.tvModelExplorer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tvModelExplorer_KeyPress);
      this.tvModelExplorer.DragLeave += new System.EventHandler(this.tvModelExplorer_DragLeave);
      this.tvModelExplorer.BeforeExpand += new Crownwood.DotNetMagic.Controls.CancelNodeEventHandler(this.tvModelExplorer_BeforeCollapseOrExpand);
      this.tvModelExplorer.NodeDrag += new Crownwood.DotNetMagic.Controls.StartDragEventHandler(this.tvModelExplorer_NodeDrag);
      this.tvModelExplorer.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvModelExplorer_KeyDown);
      this.tvModelExplorer.DoubleClick += new System.EventHandler(this.tvModelExplorer_DoubleClick);
      // 
      // ilClasses
      // 
      this.ilClasses.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // pmRoot
      // 
      this.pmRoot.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddRootSubMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.btUpdateFromDatabase, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btUpdateToDatabase),
            new DevExpress.XtraBars.LinkPersistInfo(this.btGenerateDatabaseScript),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRegenerateStorage, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btValidate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmRoot.Manager = this.barManager;
      this.pmRoot.Name = "pmRoot";
      // 
      // btOpenDiagram
      // 
      this.btOpenDiagram.Caption = "&Open";
      this.btOpenDiagram.Hint = "Open";
      this.btOpenDiagram.Id = 31;
      this.btOpenDiagram.ShortcutKeyDisplayString = "Enter";
      this.btOpenDiagram.Name = "btOpenDiagram";
      this.btOpenDiagram.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btEdit_ItemClick);
      // 
      // btSetDefaultDiagram
      // 
      this.btSetDefaultDiagram.Caption = "&Set as Default Diagram";
      this.btSetDefaultDiagram.Hint = "Set as Default Diagram";
      this.btSetDefaultDiagram.Id = 32;
      this.btSetDefaultDiagram.Name = "btSetDefaultDiagram";
      this.btSetDefaultDiagram.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btSetDefaultDiagram_ItemClick);
      // 
      // findTimer
      // 
      this.findTimer.Interval = 1000;
      this.findTimer.Tick += new System.EventHandler(this.findTimer_Tick);
      // 
      // pmClasses
      // 
      this.pmClasses.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddClass),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btValidate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmClasses.Manager = this.barManager;
      this.pmClasses.Name = "pmClasses";
      // 
      // pmAssociations
      // 
      this.pmAssociations.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddAssociation),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btValidate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmAssociations.Manager = this.barManager;
      this.pmAssociations.Name = "pmAssociations";
      // 
      // pmInheretences
      // 
      this.pmInheretences.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddInheritance),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btValidate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmInheretences.Manager = this.barManager;
      this.pmInheretences.Name = "pmInheretences";
      // 
      // pmMethods
      // 
      this.pmMethods.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddMethod),
            new DevExpress.XtraBars.LinkPersistInfo(this.btValidate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmMethods.Manager = this.barManager;
      this.pmMethods.Name = "pmMethods";
      // 
      // pmComlpexTypes
      // 
      this.pmComlpexTypes.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddComlpexType),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btValidate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmComlpexTypes.Manager = this.barManager;
      this.pmComlpexTypes.Name = "pmComlpexTypes";
      // 
      // pmEnumTypes
      // 
      this.pmEnumTypes.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddEnumType),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btValidate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmEnumTypes.Manager = this.barManager;
      this.pmEnumTypes.Name = "pmEnumTypes";
      // 
      // pmDiagrams
      // 
      this.pmDiagrams.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddDiagram),
            new DevExpress.XtraBars.LinkPersistInfo(this.btValidate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmDiagrams.Manager = this.barManager;
      this.pmDiagrams.Name = "pmDiagrams";
      // 
      // pmTemplates
      // 
      this.pmTemplates.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddTemplate),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddBlankTemplate),
            new DevExpress.XtraBars.LinkPersistInfo(this.tbbtAddTemplateFromFile),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmTemplates.Manager = this.barManager;
      this.pmTemplates.Name = "pmTemplates";
      // 
      // pmClass
      // 
      this.pmClass.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddToBaseClassSubMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCut),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddOnDiagram, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddOnDiagramWithRelated),
            new DevExpress.XtraBars.LinkPersistInfo(this.btFindInDiagrams),
            new DevExpress.XtraBars.LinkPersistInfo(this.btTransform, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btSelectStorage, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCreateStorage),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPreviewData, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btMappingDetails),
            new DevExpress.XtraBars.LinkPersistInfo(this.btConfigureBehavior),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAttributes, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmClass.Manager = this.barManager;
      this.pmClass.Name = "pmClass";
      // 
      // pmProperties
      // 
      this.pmProperties.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCut),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btMigrate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btSelectStorage, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCreateStorage),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAttributes, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmProperties.Manager = this.barManager;
      this.pmProperties.Name = "pmProperties";
      // 
      // pmRelationProperties
      // 
      this.pmRelationProperties.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btSelectAssociation),
            new DevExpress.XtraBars.LinkPersistInfo(this.btSelectRelationCass),
            new DevExpress.XtraBars.LinkPersistInfo(this.btMigrate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAttributes, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmRelationProperties.Manager = this.barManager;
      this.pmRelationProperties.Name = "pmRelationProperties";
      // 
      // pmColumns
      // 
      this.pmColumns.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmColumns.Manager = this.barManager;
      this.pmColumns.Name = "pmColumns";
      // 
      // pmEnumTypeMember
      // 
      this.pmEnumTypeMember.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCut),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAttributes, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmEnumTypeMember.Manager = this.barManager;
      this.pmEnumTypeMember.Name = "pmEnumTypeMember";
      // 
      // pmAssociation
      // 
      this.pmAssociation.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCut),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btSelectStorage, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCreateStorage),
            new DevExpress.XtraBars.LinkPersistInfo(this.btMappingDetails, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmAssociation.Manager = this.barManager;
      this.pmAssociation.Name = "pmAssociation";
      // 
      // pmInheretence
      // 
      this.pmInheretence.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCut),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmInheretence.Manager = this.barManager;
      this.pmInheretence.Name = "pmInheretence";
      // 
      // pmContext
      // 
      this.pmContext.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddToContextSubMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.btUpdateFromDatabase, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btUpdateToDatabase),
            new DevExpress.XtraBars.LinkPersistInfo(this.btGenerateDatabaseScript),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRegenerateStorage, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste),
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAttributes, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btValidate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmContext.Manager = this.barManager;
      this.pmContext.Name = "pmContext";
      // 
      // pmMethod
      // 
      this.pmMethod.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btSelectStorage, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btMethodResultTypeMappingDetails, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAttributes, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmMethod.Manager = this.barManager;
      this.pmMethod.Name = "pmMethod";
      // 
      // pmStoreRoot
      // 
      this.pmStoreRoot.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddToStorageSubMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btValidate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmStoreRoot.Manager = this.barManager;
      this.pmStoreRoot.Name = "pmStoreRoot";
      // 
      // pmStorageGroups
      // 
      this.pmStorageGroups.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddToStorageSubMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.btValidate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmStorageGroups.Manager = this.barManager;
      this.pmStorageGroups.Name = "pmStorageGroups";
      // 
      // pmEntities
      // 
      this.pmEntities.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddColumn),
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCreateClass, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmEntities.Manager = this.barManager;
      this.pmEntities.Name = "pmEntities";
      // 
      // pmRelations
      // 
      this.pmRelations.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmRelations.Manager = this.barManager;
      this.pmRelations.Name = "pmRelations";
      // 
      // pmFunctions
      // 
      this.pmFunctions.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddParameter),
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCreateMethod, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmFunctions.Manager = this.barManager;
      this.pmFunctions.Name = "pmFunctions";
      // 
      // pmComlpexType
      // 
      this.pmComlpexType.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddToBaseClassSubMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCut),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddOnDiagram, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddOnDiagramWithRelated),
            new DevExpress.XtraBars.LinkPersistInfo(this.btFindInDiagrams),
            new DevExpress.XtraBars.LinkPersistInfo(this.btTransform, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAttributes, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmComlpexType.Manager = this.barManager;
      this.pmComlpexType.Name = "pmComlpexType";
      // 
      // pmEnumType
      // 
      this.pmEnumType.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddEnumTypeMember),
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCut),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPaste),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddOnDiagram, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddOnDiagramWithRelated),
            new DevExpress.XtraBars.LinkPersistInfo(this.btFindInDiagrams),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAttributes, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmEnumType.Manager = this.barManager;
      this.pmEnumType.Name = "pmEnumType";
      // 
      // pmDiagram
      // 
      this.pmDiagram.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btOpenDiagram),
            new DevExpress.XtraBars.LinkPersistInfo(this.btSetDefaultDiagram),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmDiagram.Manager = this.barManager;
      this.pmDiagram.Name = "pmDiagram";
      // 
      // pmTemplate
      // 
      this.pmTemplate.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btOpenTemplate),
            new DevExpress.XtraBars.LinkPersistInfo(this.btEnabledTemplate),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCopyTemplate),
            new DevExpress.XtraBars.LinkPersistInfo(this.btShareTemplate),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
      this.pmTemplate.Manager = this.barManager;
      this.pmTemplate.Name = "pmTemplate";
      // 
      // ModelExplorerControl
      // 
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this.tvModelExplorer);
      this.Controls.Add(this.barDockControlLeft);
      this.Controls.Add(this.barDockControlRight);
      this.Controls.Add(this.barDockControlBottom);
      this.Controls.Add(this.barDockControlTop);
      this.Name = "ModelExplorerControl";
      this.Size = new System.Drawing.Size(276, 293);
      ((System.ComponentModel.ISupportInitialize)(this.pmStoreParameter)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmRoot)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmClasses)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmAssociations)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmInheretences)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmMethods)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmComlpexTypes)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmEnumTypes)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmDiagrams)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmTemplates)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmClass)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmProperties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmRelationProperties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmColumns)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmEnumTypeMember)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmAssociation)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmInheretence)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmContext)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmMethod)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmStoreRoot)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmStorageGroups)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmEntities)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmRelations)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmFunctions)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmComlpexType)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmEnumType)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmDiagram)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmTemplate)).EndInit();
      this.ResumeLayout(false);
    }

  }
}
