namespace EntityDeveloper.Properties
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("EntityDeveloper.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        private static System.Drawing.Bitmap GetBitmap(string name)
        {
            object obj = ResourceManager.GetObject(name, resourceCulture);
            return (System.Drawing.Bitmap)obj;
        }

        private static System.Drawing.Icon GetIcon(string name)
        {
            object obj = ResourceManager.GetObject(name, resourceCulture);
            return (System.Drawing.Icon)obj;
        }

        public static System.Drawing.Bitmap AboutLogo { get { return GetBitmap("AboutLogo"); } }

        public static System.Drawing.Bitmap AddAssaciations { get { return GetBitmap("AddAssaciations"); } }

        public static System.Drawing.Bitmap Addclass { get { return GetBitmap("Addclass"); } }

        public static System.Drawing.Bitmap AddColumn { get { return GetBitmap("AddColumn"); } }

        public static System.Drawing.Bitmap AddComplexType { get { return GetBitmap("AddComplexType"); } }

        public static System.Drawing.Bitmap AddConstraint { get { return GetBitmap("AddConstraint"); } }

        public static System.Drawing.Bitmap AddDataTable { get { return GetBitmap("AddDataTable"); } }

        public static System.Drawing.Bitmap AddDiagram { get { return GetBitmap("AddDiagram"); } }

        public static System.Drawing.Bitmap AddEnumType { get { return GetBitmap("AddEnumType"); } }

        public static System.Drawing.Bitmap AddEnumTypeMember { get { return GetBitmap("AddEnumTypeMember"); } }

        public static System.Drawing.Bitmap AddFromGallery { get { return GetBitmap("AddFromGallery"); } }

        public static System.Drawing.Bitmap AddFunction { get { return GetBitmap("AddFunction"); } }

        public static System.Drawing.Bitmap AddInheritance { get { return GetBitmap("AddInheritance"); } }

        public static System.Drawing.Bitmap AddInputParameter { get { return GetBitmap("AddInputParameter"); } }

        public static System.Drawing.Bitmap AddTemplate { get { return GetBitmap("AddTemplate"); } }

        public static System.Drawing.Bitmap AppendRow { get { return GetBitmap("AppendRow"); } }

        public static System.Drawing.Bitmap Application { get { return GetBitmap("Application"); } }

        public static System.Drawing.Bitmap ArrowDown { get { return GetBitmap("ArrowDown"); } }

        public static System.Drawing.Bitmap ArrowUp { get { return GetBitmap("ArrowUp"); } }

        public static System.Drawing.Bitmap Associations { get { return GetBitmap("Associations"); } }

        public static System.Drawing.Bitmap Class { get { return GetBitmap("Class"); } }

        public static System.Drawing.Bitmap CloseModel { get { return GetBitmap("CloseModel"); } }

        public static System.Drawing.Bitmap Color { get { return GetBitmap("Color"); } }

        public static System.Drawing.Bitmap Column { get { return GetBitmap("Column"); } }

        public static System.Drawing.Bitmap ComplexType { get { return GetBitmap("ComplexType"); } }

        public static System.Drawing.Bitmap ComplexTypeProperty { get { return GetBitmap("ComplexTypeProperty"); } }

        public static System.Drawing.Bitmap Condition { get { return GetBitmap("Condition"); } }

        public static System.Drawing.Bitmap ConfigureBehavior { get { return GetBitmap("ConfigureBehavior"); } }

        public static System.Drawing.Bitmap ConnectionClosed { get { return GetBitmap("ConnectionClosed"); } }

        public static System.Drawing.Bitmap ConnectionOpen { get { return GetBitmap("ConnectionOpen"); } }

        public static System.Drawing.Bitmap Constraint { get { return GetBitmap("Constraint"); } }

        public static System.Drawing.Bitmap Contents { get { return GetBitmap("Contents"); } }

        public static System.Drawing.Bitmap Copy { get { return GetBitmap("Copy"); } }

        public static System.Drawing.Bitmap CreateFromDatabase { get { return GetBitmap("CreateFromDatabase"); } }

        public static System.Drawing.Bitmap CreateStorageObject { get { return GetBitmap("CreateStorageObject"); } }

        public static string cs_schema { get { return ResourceManager.GetString("cs_schema", resourceCulture); } }

        public static System.Drawing.Bitmap CsFile { get { return GetBitmap("CsFile"); } }

        public static System.Drawing.Bitmap CsProject { get { return GetBitmap("CsProject"); } }

        public static System.Drawing.Bitmap Cut { get { return GetBitmap("Cut"); } }

        public static System.Drawing.Bitmap Database { get { return GetBitmap("Database"); } }

        public static System.Drawing.Bitmap DatabaseExplorer { get { return GetBitmap("DatabaseExplorer"); } }

        public static System.Drawing.Icon DataSchema { get { return GetIcon("DataSchema"); } }

        public static System.Drawing.Bitmap DataTable { get { return GetBitmap("DataTable"); } }

        public static System.Drawing.Bitmap DefaultDiagram { get { return GetBitmap("DefaultDiagram"); } }

        public static System.Drawing.Bitmap Delete { get { return GetBitmap("Delete"); } }

        public static System.Drawing.Bitmap DeleteProperty { get { return GetBitmap("DeleteProperty"); } }

        public static System.Drawing.Bitmap Diagram { get { return GetBitmap("Diagram"); } }

        public static System.Drawing.Bitmap DiagramOptions { get { return GetBitmap("DiagramOptions"); } }

        public static System.Drawing.Bitmap Diagrams { get { return GetBitmap("Diagrams"); } }

        public static System.Drawing.Bitmap DisabledTemplate { get { return GetBitmap("DisabledTemplate"); } }

        public static System.Drawing.Bitmap DllFile { get { return GetBitmap("DllFile"); } }

        public static string empty_t4_schema { get { return ResourceManager.GetString("empty_t4_schema", resourceCulture); } }

        public static System.Drawing.Bitmap EnumType { get { return GetBitmap("EnumType"); } }

        public static System.Drawing.Bitmap EnumType1 { get { return GetBitmap("EnumType1"); } }

        public static System.Drawing.Bitmap EnumTypeMember { get { return GetBitmap("EnumTypeMember"); } }

        public static System.Drawing.Bitmap EnumTypeProperty { get { return GetBitmap("EnumTypeProperty"); } }

        public static System.Drawing.Bitmap EnumTypes { get { return GetBitmap("EnumTypes"); } }

        public static System.Drawing.Bitmap Error { get { return GetBitmap("Error"); } }

        public static System.Drawing.Bitmap Error16 { get { return GetBitmap("Error16"); } }

        public static System.Drawing.Bitmap Error32 { get { return GetBitmap("Error32"); } }

        public static string eSQLSchema { get { return ResourceManager.GetString("eSQLSchema", resourceCulture); } }

        public static System.Drawing.Bitmap FindExistingTemplate { get { return GetBitmap("FindExistingTemplate"); } }

        public static System.Drawing.Bitmap FindExistingTemplateLarge { get { return GetBitmap("FindExistingTemplateLarge"); } }

        public static System.Drawing.Bitmap FolderClosed { get { return GetBitmap("FolderClosed"); } }

        public static System.Drawing.Bitmap FolderOpen { get { return GetBitmap("FolderOpen"); } }

        public static System.Drawing.Bitmap Function { get { return GetBitmap("Function"); } }

        public static System.Drawing.Bitmap Functions { get { return GetBitmap("Functions"); } }

        public static System.Drawing.Bitmap GenerateDatabaseScript { get { return GetBitmap("GenerateDatabaseScript"); } }

        public static System.Drawing.Bitmap GenerateScriptWizardTitle { get { return GetBitmap("GenerateScriptWizardTitle"); } }

        public static System.Drawing.Bitmap Hyperlink { get { return GetBitmap("Hyperlink"); } }

        public static System.Drawing.Bitmap Info { get { return GetBitmap("Info"); } }

        public static System.Drawing.Bitmap Inheritance { get { return GetBitmap("Inheritance"); } }

        public static System.Drawing.Bitmap InheritanceArrow { get { return GetBitmap("InheritanceArrow"); } }

        public static System.Drawing.Bitmap InputParameter { get { return GetBitmap("InputParameter"); } }

        public static System.Drawing.Bitmap InvalidAssociations { get { return GetBitmap("InvalidAssociations"); } }

        public static System.Drawing.Bitmap InvalidClass { get { return GetBitmap("InvalidClass"); } }

        public static System.Drawing.Bitmap InvalidColumn { get { return GetBitmap("InvalidColumn"); } }

        public static System.Drawing.Bitmap InvalidComplexType { get { return GetBitmap("InvalidComplexType"); } }

        public static System.Drawing.Bitmap InvalidEnumType { get { return GetBitmap("InvalidEnumType"); } }

        public static System.Drawing.Bitmap InvalidEnumTypes { get { return GetBitmap("InvalidEnumTypes"); } }

        public static System.Drawing.Bitmap InvalidInheritance { get { return GetBitmap("InvalidInheritance"); } }

        public static System.Drawing.Bitmap InvalidKeyColumn { get { return GetBitmap("InvalidKeyColumn"); } }

        public static System.Drawing.Bitmap InvalidMethods { get { return GetBitmap("InvalidMethods"); } }

        public static System.Drawing.Bitmap InvalidObjects { get { return GetBitmap("InvalidObjects"); } }

        public static System.Drawing.Bitmap InvalidProperty { get { return GetBitmap("InvalidProperty"); } }

        public static System.Drawing.Bitmap InvalidStorageEntity { get { return GetBitmap("InvalidStorageEntity"); } }

        public static System.Drawing.Bitmap InvalidStorageFunction { get { return GetBitmap("InvalidStorageFunction"); } }

        public static System.Drawing.Bitmap InvalidStorageRelation { get { return GetBitmap("InvalidStorageRelation"); } }

        public static System.Drawing.Bitmap InvalidTemplate { get { return GetBitmap("InvalidTemplate"); } }

        public static System.Drawing.Bitmap InvalidTemplates { get { return GetBitmap("InvalidTemplates"); } }

        public static System.Drawing.Bitmap KeyColumn { get { return GetBitmap("KeyColumn"); } }

        public static System.Drawing.Bitmap KeyProperty { get { return GetBitmap("KeyProperty"); } }

        public static System.Drawing.Bitmap Layout { get { return GetBitmap("Layout"); } }

        public static System.Drawing.Bitmap LinqProperties { get { return GetBitmap("LinqProperties"); } }

        public static System.Drawing.Bitmap MappingDetails { get { return GetBitmap("MappingDetails"); } }

        public static System.Drawing.Bitmap Methods { get { return GetBitmap("Methods"); } }

        public static System.Drawing.Bitmap ModelExplorer { get { return GetBitmap("ModelExplorer"); } }

        public static System.Drawing.Bitmap ModelRefactoring { get { return GetBitmap("ModelRefactoring"); } }

        public static string MySQLProviderManifest { get { return ResourceManager.GetString("MySQLProviderManifest", resourceCulture); } }

        public static System.Drawing.Bitmap NewEntityModel { get { return GetBitmap("NewEntityModel"); } }

        public static System.Drawing.Bitmap NewMethod { get { return GetBitmap("NewMethod"); } }

        public static System.Drawing.Bitmap NewModel { get { return GetBitmap("NewModel"); } }

        public static System.Drawing.Bitmap NewProperty { get { return GetBitmap("NewProperty"); } }

        public static System.Drawing.Bitmap Note { get { return GetBitmap("Note"); } }

        public static System.Drawing.Bitmap OpenModel { get { return GetBitmap("OpenModel"); } }

        public static string OracleProviderManifest { get { return ResourceManager.GetString("OracleProviderManifest", resourceCulture); } }

        public static System.Drawing.Bitmap OutputParameter { get { return GetBitmap("OutputParameter"); } }

        public static System.Drawing.Bitmap Overview { get { return GetBitmap("Overview"); } }

        public static System.Drawing.Bitmap Package { get { return GetBitmap("Package"); } }

        public static System.Drawing.Bitmap Packages { get { return GetBitmap("Packages"); } }

        public static System.Drawing.Bitmap Paste { get { return GetBitmap("Paste"); } }

        public static string Points { get { return ResourceManager.GetString("Points", resourceCulture); } }

        public static string PostgreSQLProviderManifest { get { return ResourceManager.GetString("PostgreSQLProviderManifest", resourceCulture); } }

        public static string FirebirdSqlProviderManifest { get { return ResourceManager.GetString("FirebirdSqlProviderManifest", resourceCulture); } }

        public static string MySQLConnectorProviderManifest { get { return ResourceManager.GetString("MySQLConnectorProviderManifest", resourceCulture); } }

        public static System.Drawing.Bitmap PreserveRouting { get { return GetBitmap("PreserveRouting"); } }

        public static System.Drawing.Bitmap PreviewData { get { return GetBitmap("PreviewData"); } }

        public static System.Drawing.Bitmap Primary { get { return GetBitmap("Primary"); } }

        public static System.Drawing.Bitmap Print { get { return GetBitmap("Print"); } }

        public static System.Drawing.Bitmap PrintSetup { get { return GetBitmap("PrintSetup"); } }

        public static System.Drawing.Bitmap Procedure { get { return GetBitmap("Procedure"); } }

        public static System.Drawing.Bitmap Procedures { get { return GetBitmap("Procedures"); } }

        public static string ProjectsControl_CreateNew { get { return ResourceManager.GetString("ProjectsControl_CreateNew", resourceCulture); } }

        public static string ProjectsControl_Open { get { return ResourceManager.GetString("ProjectsControl_Open", resourceCulture); } }

        public static System.Drawing.Bitmap Properties { get { return GetBitmap("Properties"); } }

        public static System.Drawing.Bitmap Property { get { return GetBitmap("Property"); } }

        public static System.Drawing.Icon Query { get { return GetIcon("Query"); } }

        public static System.Drawing.Bitmap Redo { get { return GetBitmap("Redo"); } }

        public static System.Drawing.Bitmap Refresh { get { return GetBitmap("Refresh"); } }

        public static System.Drawing.Bitmap RelationProperty { get { return GetBitmap("RelationProperty"); } }

        public static string CloudProviderManifest { get { return ResourceManager.GetString("CloudProviderManifest", resourceCulture); } }

        public static System.Drawing.Bitmap Save { get { return GetBitmap("Save"); } }

        public static System.Drawing.Bitmap SaveAs { get { return GetBitmap("SaveAs"); } }

        public static System.Drawing.Bitmap SelectStorageObject { get { return GetBitmap("SelectStorageObject"); } }

        public static System.Drawing.Bitmap Sequence { get { return GetBitmap("Sequence"); } }

        public static System.Drawing.Bitmap ShowAllObjects { get { return GetBitmap("ShowAllObjects"); } }

        public static System.Drawing.Bitmap ShowPageMarkup { get { return GetBitmap("ShowPageMarkup"); } }

        public static System.Drawing.Bitmap Solution { get { return GetBitmap("Solution"); } }

        public static System.Drawing.Bitmap SolutionFolderClosed { get { return GetBitmap("SolutionFolderClosed"); } }

        public static System.Drawing.Bitmap SolutionFolderOpen { get { return GetBitmap("SolutionFolderOpen"); } }

        public static string SQLiteProviderManifest { get { return ResourceManager.GetString("SQLiteProviderManifest", resourceCulture); } }

        public static System.Drawing.Bitmap Stamp { get { return GetBitmap("Stamp"); } }

        public static System.Drawing.Bitmap Start { get { return GetBitmap("Start"); } }

        public static string StartPageControl_documentationContentText { get { return ResourceManager.GetString("StartPageControl_documentationContentText", resourceCulture); } }

        public static string StartPageControl_projectsContentText { get { return ResourceManager.GetString("StartPageControl_projectsContentText", resourceCulture); } }

        public static string StartPageControl_resourcesContentText { get { return ResourceManager.GetString("StartPageControl_resourcesContentText", resourceCulture); } }

        public static string StartPageControl_workspaceContentText { get { return ResourceManager.GetString("StartPageControl_workspaceContentText", resourceCulture); } }

        public static string StartPageResource_Devart { get { return ResourceManager.GetString("StartPageResource_Devart", resourceCulture); } }

        public static string StartPageResource_Forum { get { return ResourceManager.GetString("StartPageResource_Forum", resourceCulture); } }

        public static string StartPageResource_ProductHome { get { return ResourceManager.GetString("StartPageResource_ProductHome", resourceCulture); } }

        public static string StartPageResource_Support { get { return ResourceManager.GetString("StartPageResource_Support", resourceCulture); } }

        public static string StartUp_LoadLastProject { get { return ResourceManager.GetString("StartUp_LoadLastProject", resourceCulture); } }

        public static string StartUp_ShowEmpty { get { return ResourceManager.GetString("StartUp_ShowEmpty", resourceCulture); } }

        public static string Startup_ShowStartupPage { get { return ResourceManager.GetString("Startup_ShowStartupPage", resourceCulture); } }

        public static System.Drawing.Bitmap Success16 { get { return GetBitmap("Success16"); } }

        public static System.Drawing.Bitmap Success32 { get { return GetBitmap("Success32"); } }

        public static string t4_cs_schema { get { return ResourceManager.GetString("t4_cs_schema", resourceCulture); } }

        public static string t4_vb_schema { get { return ResourceManager.GetString("t4_vb_schema", resourceCulture); } }

        public static System.Drawing.Bitmap Tables { get { return GetBitmap("Tables"); } }

        public static System.Drawing.Bitmap Template { get { return GetBitmap("Template"); } }

        public static System.Drawing.Bitmap TemplateLarge { get { return GetBitmap("TemplateLarge"); } }

        public static System.Drawing.Bitmap Templates { get { return GetBitmap("Templates"); } }

        public static System.Drawing.Bitmap TreeNodeButtonCollapsed { get { return GetBitmap("TreeNodeButtonCollapsed"); } }

        public static System.Drawing.Bitmap TreeNodeButtonExpanded { get { return GetBitmap("TreeNodeButtonExpanded"); } }

        public static System.Drawing.Bitmap Trigger { get { return GetBitmap("Trigger"); } }

        public static System.Drawing.Bitmap Undo { get { return GetBitmap("Undo"); } }

        public static System.Drawing.Bitmap UpdateFromDatabaseWizardTitle { get { return GetBitmap("UpdateFromDatabaseWizardTitle"); } }

        public static System.Drawing.Bitmap UpdateToDatabase { get { return GetBitmap("UpdateToDatabase"); } }

        public static System.Drawing.Bitmap UpdateToDatabaseWizardTitle { get { return GetBitmap("UpdateToDatabaseWizardTitle"); } }

        public static System.Drawing.Bitmap Validate { get { return GetBitmap("Validate"); } }

        public static string vb_schema { get { return ResourceManager.GetString("vb_schema", resourceCulture); } }

        public static System.Drawing.Bitmap VbFile { get { return GetBitmap("VbFile"); } }

        public static System.Drawing.Bitmap VbProject { get { return GetBitmap("VbProject"); } }

        public static System.Drawing.Bitmap View { get { return GetBitmap("View"); } }

        public static System.Drawing.Bitmap Views { get { return GetBitmap("Views"); } }

        public static System.Drawing.Bitmap Warning { get { return GetBitmap("Warning"); } }

        public static System.Drawing.Bitmap Web { get { return GetBitmap("Web"); } }

        public static string WorkspaceControl_lbStartText { get { return ResourceManager.GetString("WorkspaceControl_lbStartText", resourceCulture); } }

        public static System.Drawing.Bitmap XmlFile { get { return GetBitmap("XmlFile"); } }

        public static System.Drawing.Bitmap ZoomIn { get { return GetBitmap("ZoomIn"); } }

        public static System.Drawing.Bitmap ZoomOut { get { return GetBitmap("ZoomOut"); } }

        public static System.Drawing.Bitmap ZoomToFit { get { return GetBitmap("ZoomToFit"); } }
    }
}
