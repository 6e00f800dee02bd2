/*
 * String keys that name the application's commands, in loose groups: file, window, help, database,
 * model editing, explorer, diagram, template, storage, undo, zoom, query and find-results
 * commands. Each key is a compile-time constant, so any code that registers or compares commands
 * by name gets the literal value at build time. No two constants here share a value, so each
 * string stands for one command only.
 */
namespace EntityDeveloper.NetShell
{
	internal static class EdCommands
	{
		/// <summary>
		/// The constant name and its value differ here (NewModel holds "NewFile", OpenModel holds
		/// "Open"). When searching the code for a command string, search for the value, not the
		/// name.
		/// </summary>
		internal const string NewModel = "NewFile";
		internal const string OpenModel = "Open";
		internal const string Save = "Save";
		internal const string Print = "Print";
		internal const string PageSetup = "PageSetup";
        internal const string NewQuery = "NewQuery";

		internal const string SaveAll = "SaveAll";
		internal const string SaveAs = "SaveAs";

		internal const string CloseModel = "CloseModel";

		internal const string DatabaseExplorer = "DatabaseExplorer";
		internal const string ModelExplorer = "ModelExplorer";
		internal const string DiagramOverview = "DiagramOverview";

		internal const string Properties = "Properties";
        internal const string FindResults = "FindResults";
		internal const string StartPage = "StartPage";

		internal const string About = "About";
		internal const string Contents = "Contents";
        /// <summary>
        /// Both of these hold values that differ from their constant names, so a text search by
        /// name alone will not find the literal.
        /// </summary>
        internal const string DevartWeb = "DevartSite";
        internal const string FeedbackPage = "ProductFeedbackPage";
		internal const string HxHelp = "HxHelp";

		internal const string UpdateFromDatabase = "UpdateFromDatabase";
		internal const string UpdateToDatabase = "UpdateToDatabase";
		internal const string GenerateDatabaseScript = "GenerateDatabaseScript";
        internal const string RegenerateStorage = "RegenerateStorage";
		internal const string Generate = "Generate";

		internal const string AddClass = "AddClass";
		internal const string AddAssociation = "AddAssociation";
		internal const string AddInheritance = "AddInheritance";

        internal const string Validate = "Validate";

		internal const string ModelSettings = "ModelSettings";

		internal const string AddMethod = "AddMethod";
        internal const string AddComplexType = "AddComplexType";
        internal const string AddDiagram = "AddDiagram";
        internal const string AddTemplate = "AddTemplate";
        internal const string AddBlankTemplate = "AddBlankTemplate";
        internal const string AddTemplateFromFile = "AddTemplateFromFile";
        internal const string AddEnumType = "AddEnumType";
        internal const string AddNote = "AddNote";
        internal const string AddStamp = "AddStamp";

		internal const string EditConnection = "EditConnection";
        internal const string ShowAllObjects = "ShowAllObjects";
        internal const string RefreshObjects = "RefreshObjects";

        internal const string AddToModel = "AddToModel";
        internal const string AddToStorageModel = "AddToStorageModel";
        internal const string AddToModelWithRelatedTables = "AddToModelWithRelatedTables";
        internal const string GroupBySchemas = "GroupBySchemas";
        internal const string GroupByObjects = "GroupByObjects";
        internal const string RetrieveData = "RetrieveData";
        internal const string ResultMappingDetails = "ResultMappingDetails";

        internal const string AddComplexTypeAssociation = "AddComplexTypeAssociation";
        /// <summary>
        /// This is a separate key from AddDiagram: the values differ, so any lookup by string
        /// treats them as two commands.
        /// </summary>
        internal const string AddDiagram2 = "AddDiagram2";
        internal const string AddProperty = "AddProperty";
        internal const string AddRelation = "AddRelation";
        internal const string AddEnumMember = "AddEnumMember";

        internal const string Rename = "Rename";
        internal const string EditAttributes = "EditAttributes";

        internal const string AddOnDiagram = "AddOnDiagram";
        internal const string AddOnDiagramWithRelated = "AddOnDiagramWithRelated";
        internal const string FindOnDiagrams = "FindOnDiagrams";
		internal const string MappingDetails = "MappingDetails";
        internal const string ConfigureBehaviour = "ConfigureBehaviour";

        internal const string MigrateProperties = "MigrateProperties";
        internal const string TransformClasses = "TransformClasses";
        internal const string SelectAssociation = "SelectAssociation";
        internal const string SelectRelationClass = "SelectRelationClass";
        internal const string SelectStorage = "SelectStorage";

        internal const string CreateStorage = "CreateStorage";

        internal const string OpenDiagram = "OpenDiagram";

        internal const string SetAsDefaultDiagram = "SetAsDefaultDiagram";

        internal const string OpenTemplate = "OpenTemplate";
        internal const string DisableTemplate = "DisableTemplate";
        internal const string EnableTemplate = "EnableTemplate";
        internal const string CopyTemplateToModelFolder = "CopyTemplateToModelFolder";
        internal const string MakeTemplateShared = "MakeTemplateShared";

        internal const string StoreAddTable = "StoreAddTable";
        internal const string StoreAddProcedure = "StoreAddProcedure";
        internal const string StoreAddConstraint = "StoreAddConstraint";
        internal const string StoreAddDefiningQuery = "StoreAddDefiningQuery";
        internal const string StoreAddCommandText = "StoreAddCommandText";
        internal const string StoreAddColumn = "StoreAddColumn";
        internal const string StoreAddParameter = "StoreAddParameter";
        internal const string StoreCreateClass = "StoreCreateClass";
        internal const string StoreCreateMethod = "StoreCreateMethod";
		internal const string ShowEditor = "ShowEditor";

        /// <summary>
        /// Submenu keys share one set of strings with the command keys. Each is kept distinct from
        /// every command value in this class.
        /// </summary>
        internal const string DbExplorerViewSubMenu = "DbExplorerViewSubMenu";
        internal const string ModelAddSubMenu = "ModelAddSubMenu";

        internal const string Undo = "Undo";
        internal const string UndoListPopup = "UndoListPopup";
        internal const string Redo = "Redo";
        internal const string RedoListPopup = "RedoListPopup";

		/// <summary>
		/// FindInModel holds the shorter value "Find", not its own name.
		/// </summary>
		internal const string FindInModel = "Find";

        /// <summary>
        /// The values of these diagram view commands carry a "Diagram" suffix (Layout is
        /// "LayoutDiagram", Zoom is "ZoomDiagram") that the constant names leave out. Keep this in
        /// mind when matching a name to its string.
        /// </summary>
        internal const string Layout = "LayoutDiagram";
        internal const string Zoom = "ZoomDiagram";

        internal const string ZoomToFit = "ZoomToFitDiagram";
        internal const string ActualZoom = "ActualZoomDiagram";
        internal const string ZoomIn = "ZoomInDiagram";
        internal const string ZoomOut = "ZoomOutDiagram";

        internal const string ShowPrintMarkup = "ShowPrintMarkupDiagram";

        /// <summary>
        /// There are three submenu keys for the diagram, shape and zoom menus. As with the submenus
        /// above, their values stay distinct from the command values.
        /// </summary>
        internal const string DiagramSubMenu = "DiagramSubMenu";
        internal const string ShapeSubMenu = "ShapeSubMenu";
        internal const string ZoomSubMenu = "ZoomSubMenu";

        internal const string ExportAsImage = "ExportAsImage";

        internal const string CollapseAll = "CollapseAll";
        internal const string ExpandAll = "ExpandAll";
        internal const string DiagramOptions = "DiagramOptions";

        internal const string Collapse = "Collapse";
        internal const string Expand = "Expand";

        internal const string BringToFront = "BringToFront";
        internal const string SendToBack = "SendToBack";
        internal const string AlignToGrid = "AlignToGrid";
        internal const string ChooseColor = "ChooseColor";
        internal const string BestFit = "BestFit";
        internal const string SetHyperlink = "SetHyperlink";
        internal const string AutoRoute = "AutoRoute";

        /// <summary>
        /// These are fixed zoom-level keys. The number in each name is repeated in its value
        /// (Zoom75 holds "Zoom75"), so keep both sides in step when adding or renaming a level.
        /// </summary>
        internal const string Zoom400 = "Zoom400";
        internal const string Zoom300 = "Zoom300";
        internal const string Zoom200 = "Zoom200";
        internal const string Zoom150 = "Zoom150";
        internal const string Zoom125 = "Zoom125";
        internal const string Zoom100 = "Zoom100";
        internal const string Zoom75 = "Zoom75";
        internal const string Zoom66 = "Zoom66";
        internal const string Zoom50 = "Zoom50";
        internal const string Zoom33 = "Zoom33";
        internal const string Zoom25 = "Zoom25";
        internal const string Zoom10 = "Zoom10";

        internal const string DeleteFromDiagram = "DeleteFromDiagram";
        internal const string IncludeRelatedToDiagram = "IncludeRelatedToDiagram";

        internal const string RunQuery = "RunQuery";
        internal const string OpenQuery = "OpenQuery";
        internal const string ChangeQueryType = "ChangeQueryType";
        internal const string ChangeQuerySource = "ChangeQuerySource";

        /// <summary>
        /// These keys navigate the find results: go to a result, go to the next or previous one,
        /// and clear the list.
        /// </summary>
        internal const string GotoResult = "GotoResult";
        internal const string GotoNextResult = "GotoNextResult";
        internal const string GotoPrevResult = "GotoPrevResult";
        internal const string ClearResults = "ClearResults";
	}
}
