/*
 * Sets up the application's commands, menus and toolbars in the shell by running fixed steps
 * against the command, command bar and UI context services from ServiceManager. The order is:
 * register named UI contexts and command groups, remove a few stock shell commands, add the
 * application's commands, create command bars and bind them to contexts, then place buttons and
 * combos into bars. The later steps find the earlier entries only through matching string
 * literals: command names, group names, bar names and context names. Each step reads
 * StartupInfo.IsUnderVs and adds or skips entries with it. The StartPage and Generate commands and
 * their controls use the same condition. The class holds no state of its own; everything it sets
 * up is kept by the shell services.
 */
using System;
using System.Windows.Forms;
using Devart.Shell;

namespace EntityDeveloper.NetShell
{
    /// <summary>
    /// EntityDeveloperUI class contains code for setup of user interface of EntityDeveloper
    /// </summary>
    internal static class EntityDeveloperUI
    {
        /// <summary>
        /// Entry point of the class; the call order matters because each later step refers to
        /// earlier entries by string. Contexts come before bars, because RegisterBars binds bars to
        /// the context names Diagram, Template and AlwaysInactive. Groups come before the commands
        /// that name them. The shell's NewFile and Open are removed before RegisterCommands adds
        /// commands with the same name and group, so the removal cannot hit the new entries. Bars
        /// come before controls, because RegisterControls fills EdModelMenu, EdDiagramToolbar and
        /// the popup bars made in RegisterBars.
        /// </summary>
        internal static void Setup()
        {
            RegisterUIContexts();
            RemoveShellCommands();
            RegisterCommandGroups();
            RegisterCommands();
            RegisterBars();
            RegisterControls();
        }

        /// <summary>
        /// Creates the application's command groups, five of them or six when IsUnderVs is true.
        /// Commands in RegisterCommands and controls in RegisterControls refer to these groups by
        /// exact string, so renaming a group means changing every literal that uses it.
        /// </summary>
        private static void RegisterCommandGroups()
        {
            bool isUnderVs = StartupInfo.IsUnderVs;
            // Type.GUID gives the GuidAttribute value of EntityDeveloperModule when one is
            // declared, so every group here is tied to that one module type.
            Guid moduleId = typeof(EntityDeveloperModule).GUID;
            ICommandService commandService = ServiceManager.Commands;

            commandService.RegisterCommandGroup("EdFileCommands", moduleId);
            commandService.RegisterCommandGroup("EdViewCommands", moduleId);
            // EdHelpCommands exists only when IsUnderVs is true. This matches About and HxHelp,
            // the only commands put in that group, which RegisterCommands adds under the same
            // test.
            if (isUnderVs)
               commandService.RegisterCommandGroup("EdHelpCommands", moduleId);
            commandService.RegisterCommandGroup("EdModelCommands", moduleId);
            commandService.RegisterCommandGroup("EdEditCommands", moduleId);
            commandService.RegisterCommandGroup("EdDiagramCommands", moduleId);
        }

        /// <summary>
        /// Takes stock commands out of the shell's Standard group before the application's own set
        /// is added. Each call looks a command up by name and group and passes the result straight
        /// to RemoveCommand, so both strings must match what the shell registered.
        /// </summary>
        private static void RemoveShellCommands()
        {
            bool isUnderVs = StartupInfo.IsUnderVs;
            ICommandService commandService = ServiceManager.Commands;
            // NewFile and Open are removed here and added again in RegisterCommands under the same
            // name and group, with new menu text, tooltip and number.
            commandService.RemoveCommand(commandService.FindCommand("NewFile", "Standard"));
            commandService.RemoveCommand(commandService.FindCommand("Open", "Standard"));
            // CloseAllWindows is removed only when IsUnderVs is true; otherwise it stays.
            if (isUnderVs)
                commandService.RemoveCommand(commandService.FindCommand("CloseAllWindows", "Standard"));
            // The four outlining commands are removed in both hosts; RegisterBars also binds
            // EditOutliningMenu to the AlwaysInactive context.
            commandService.RemoveCommand(commandService.FindCommand("StartOutlining", "Standard"));
            commandService.RemoveCommand(commandService.FindCommand("StopOutlining", "Standard"));
            commandService.RemoveCommand(commandService.FindCommand("ToggleAllOutlining", "Standard"));
            commandService.RemoveCommand(commandService.FindCommand("ToggleExpansion", "Standard"));
        }

        /// <summary>
        /// Adds every command the application defines. Each call passes, in order: a command name,
        /// a group, a category string, the menu text, a longer text, an integer, and
        /// CommandBehaviour flags. The group is either one created in RegisterCommandGroups or the
        /// shell's Standard group. The name and group pair is the key RegisterControls uses later,
        /// so both strings must stay identical in the two methods. An ampersand in menu text marks
        /// the next letter as the keyboard access key, as in Windows Forms menus; for example,
        /// "Cl&amp;ose Model" underlines the o.
        /// </summary>
        private static void RegisterCommands()
        {
            bool isUnderVs = StartupInfo.IsUnderVs;
            ICommandService commandService = ServiceManager.Commands;

            // FILE COMMANDS
            commandService.AddCommand("NewFile", "Standard", "File", "&New Model...", "Create New Model", 1100, CommandBehaviour.None);
            commandService.AddCommand("Open", "Standard", "File", "Open &Model...", "Open Model", 1102, CommandBehaviour.None);
            // CloseModel uses DelayedExec, as most commands do. The View commands, Find, and the
            // re-added NewFile and Open use None.
            commandService.AddCommand("CloseModel", "EdFileCommands", "File", "Cl&ose Model", "Close Model", -1, CommandBehaviour.DelayedExec);
            // VIEW COMMANDS
            commandService.AddCommand("DatabaseExplorer", "EdViewCommands", "View", "&Database Explorer", "Show Database Explorer window", 1200, CommandBehaviour.None);
            commandService.AddCommand("ModelExplorer", "EdViewCommands", "View", "&Model Explorer", "Show Model Explorer window", 1201, CommandBehaviour.None);
            commandService.AddCommand("DiagramOverview", "EdViewCommands", "View", "Diagram Over&view", "Show Diagram Overview window", 1215, CommandBehaviour.None);
            commandService.AddCommand("Properties", "EdViewCommands", "View", "&Properties Window", "Show Properties tool window", 26, CommandBehaviour.None);
            commandService.AddCommand("FindResults", "EdViewCommands", "View", "&Find Results", "Show Find Results tool window", 31, CommandBehaviour.None);
            // StartPage is added only outside the VS host, and RegisterControls places its View
            // menu button under the same condition.
            if (!isUnderVs)
                commandService.AddCommand("StartPage", "EdViewCommands", "View", "&Start Page", "Show Start Page", 25, CommandBehaviour.None);
            // About and HxHelp go into EdHelpCommands, which exists only when IsUnderVs is true.
            // The two separate if statements repeat the test used for that group registration.
            if (isUnderVs)
                commandService.AddCommand("About", "EdHelpCommands", "Help", "About", "About", -1, CommandBehaviour.None);
            if (isUnderVs)
                commandService.AddCommand("HxHelp", "EdHelpCommands", "Help", "Entity Developer &Help", "Entity Developer Help", -1, CommandBehaviour.None);

            // MODEL COMMANDS
            commandService.AddCommand("UpdateFromDatabase", "EdModelCommands", "Model", "&Update Model From Database...", "Update Model From Database", 1101, CommandBehaviour.DelayedExec);
            commandService.AddCommand("UpdateToDatabase", "EdModelCommands", "Model", "Update Database &From Model...", "Update Database From Model", 1109, CommandBehaviour.DelayedExec);
            commandService.AddCommand("GenerateDatabaseScript", "EdModelCommands", "Model", "Generate &Database Script From Model...", "Generate Database Script From Model", 1110, CommandBehaviour.DelayedExec);
            commandService.AddCommand("RegenerateStorage", "EdModelCommands", "Model", "&Regenerate Storage and Mapping", "Regenerate Storage", -1, CommandBehaviour.DelayedExec);

            commandService.AddCommand("AddClass", "EdModelCommands", "Model", "New &Class...", "New Class", 1202, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddAssociation", "EdModelCommands", "Model", "New &Association...", "New Association", 1203, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddInheritance", "EdModelCommands", "Model", "New &Inheritance...", "New Inheritance", 1204, CommandBehaviour.DelayedExec);
            // AddMethod is the only command carrying SingleUse. Flags are combined with bitwise
            // OR, as ZoomDiagram does with MultiCombo.
            commandService.AddCommand("AddMethod", "EdModelCommands", "Model", "New &Method...", "New Method", 1208, CommandBehaviour.SingleUse | CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddComplexType", "EdModelCommands", "Model", "New Complex &Type", "New Complex Type", 1207, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddEnumType", "EdModelCommands", "Model", "New &Enum Type...", "New Enum Type", 1224, CommandBehaviour.DelayedExec);
            // AddComplexTypeAssociation repeats the menu text, longer text and number 1203 of
            // AddAssociation; only the command name tells the two apart.
            commandService.AddCommand("AddComplexTypeAssociation", "EdModelCommands", "Model", "New &Association...", "New Association", 1203, CommandBehaviour.DelayedExec);

            commandService.AddCommand("AddNote", "EdModelCommands", "Model", "New &Note", "New Note", 1225, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddStamp", "EdModelCommands", "Model", "New &Stamp", "New Stamp", 1226, CommandBehaviour.DelayedExec);

            commandService.AddCommand("AddDiagram", "EdModelCommands", "Model", "New Diag&ram", "New Diagram", 1222, CommandBehaviour.DelayedExec);
            // AddDiagram2 likewise repeats AddDiagram's text and number 1222 under a second name.
            commandService.AddCommand("AddDiagram2", "EdModelCommands", "Model", "New Diag&ram", "New Diagram", 1222, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddTemplate", "EdModelCommands", "Model", "New T&emplate...", "New Template", 1223, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddBlankTemplate", "EdModelCommands", "Model", "New &Blank Template", "New Blank Template", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddTemplateFromFile", "EdModelCommands", "Model", "New Template From &File", "New Template From File", -1, CommandBehaviour.DelayedExec);

            commandService.AddCommand("Validate", "EdModelCommands", "Model", "&Validate", "Validate", 1217, CommandBehaviour.DelayedExec);
            // Generate is registered only outside the VS host, and both of its controls in
            // RegisterControls use the same !isUnderVs test.
            if (!isUnderVs)
                commandService.AddCommand("Generate", "EdModelCommands", "Model", "&Generate Code", "Generate Code", 1244, CommandBehaviour.DelayedExec);

            commandService.AddCommand("ModelSettings", "EdModelCommands", "Model", "&Settings", "Model Settings", 1205, CommandBehaviour.DelayedExec);
            commandService.AddCommand("EditConnection", "EdModelCommands", "Model", "&Edit Connection Properties", "Edit Connection Properties", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("ShowAllObjects", "EdModelCommands", "Model", "&Show All Objects", "Show All Objects", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("RefreshObjects", "EdModelCommands", "Model", "&Refresh", "Refresh", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddToModel", "EdModelCommands", "Model", "Add To &Model", "Add To Model", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddToModelWithRelatedTables", "EdModelCommands", "Model", "Add To Model With Related", "Add To Model With Related Tables", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddToStorageModel", "EdModelCommands", "Model", "Add To &Storage Model", "Add To Storage Model", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("GroupBySchemas", "EdModelCommands", "Model", "Group by S&chemas", "Group by Schemas", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("GroupByObjects", "EdModelCommands", "Model", "Group by &Objects", "Group by Objects", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("RetrieveData", "EdModelCommands", "Model", "Retr&ieve Data", "Retrieve Data", -1, CommandBehaviour.DelayedExec);
            // Submenu entries such as DbExplorerViewSubMenu and ModelAddSubMenu pass null where
            // other commands pass a category like "Model". The diagram context entries further
            // down do the same.
            commandService.AddCommand("DbExplorerViewSubMenu", "EdModelCommands", null, "Change View", "Change View", -1, CommandBehaviour.DelayedExec);

            // From AddProperty through ModelAddSubMenu, most commands pass an empty longer text
            // and -1. None of this run of commands is placed on a bar in RegisterControls.
            commandService.AddCommand("AddProperty", "EdModelCommands", "Model", "New Property", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddRelation", "EdModelCommands", "Model", "New Relation", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddEnumMember", "EdModelCommands", "Model", "New Enum Member", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("Rename", "EdModelCommands", "Model", "Rename", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("EditAttributes", "EdModelCommands", "Model", "Attributes", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddOnDiagram", "EdModelCommands", "Model", "Add On Diagram", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AddOnDiagramWithRelated", "EdModelCommands", "Model", "Add On Diagram With Related", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("FindOnDiagrams", "EdModelCommands", "Model", "Find On Diagrams", "", -1, CommandBehaviour.DelayedExec);

            commandService.AddCommand("MappingDetails", "EdModelCommands", "Model", "Mapping Details", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("ResultMappingDetails", "EdModelCommands", "Model", "Result Mapping Details...", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("ConfigureBehaviour", "EdModelCommands", "Model", "Stored Procedure Mapping", "", -1, CommandBehaviour.DelayedExec);
            // MigrateProperties and TransformClasses share the menu text "Model Refactoring...",
            // and OpenDiagram and OpenTemplate both read "Open". Only the command name
            // distinguishes them.
            commandService.AddCommand("MigrateProperties", "EdModelCommands", "Model", "Model Refactoring...", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("TransformClasses", "EdModelCommands", "Model", "Model Refactoring...", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("SelectAssociation", "EdModelCommands", "Model", "Select Association", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("SelectRelationClass", "EdModelCommands", "Model", "Select Relation Class", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("SelectStorage", "EdModelCommands", "Model", "Select Storage", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("CreateStorage", "EdModelCommands", "Model", "Create Storage and Mapping", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("OpenDiagram", "EdModelCommands", "Model", "Open", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("SetAsDefaultDiagram", "EdModelCommands", "Model", "Set as Default Diagram", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("OpenTemplate", "EdModelCommands", "Model", "Open", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("DisableTemplate", "EdModelCommands", "Model", "Disable", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("EnableTemplate", "EdModelCommands", "Model", "Enable", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("CopyTemplateToModelFolder", "EdModelCommands", "Model", "Copy to Model Folder", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("MakeTemplateShared", "EdModelCommands", "Model", "Make Shared", "", -1, CommandBehaviour.DelayedExec);
            
            // STORE MODEL
            commandService.AddCommand("StoreAddTable", "EdModelCommands", "Model", "New Table", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("StoreAddProcedure", "EdModelCommands", "Model", "New Procedure", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("StoreAddConstraint", "EdModelCommands", "Model", "New Constraint", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("StoreAddDefiningQuery", "EdModelCommands", "Model", "New Defining Query", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("StoreAddCommandText", "EdModelCommands", "Model", "New Command Text", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("StoreAddColumn", "EdModelCommands", "Model", "New Column", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("StoreAddParameter", "EdModelCommands", "Model", "New Parameter", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("StoreCreateClass", "EdModelCommands", "Model", "Create Class", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("StoreCreateMethod", "EdModelCommands", "Model", "Create Method", "", -1, CommandBehaviour.DelayedExec);

            commandService.AddCommand("ShowEditor", "EdModelCommands", "Model", "Edit", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("ModelAddSubMenu", "EdModelCommands", null, "Add", "Add", -1, CommandBehaviour.DelayedExec);

            // EDIT COMMANDS
            commandService.AddCommand("Find", "EdEditCommands", "Edit", "F&ind in Model...", "Find in model", 1218, CommandBehaviour.None);
           
            // DIAGRAM COMMANDS

            commandService.AddCommand("LayoutDiagram", "EdDiagramCommands", "View", "&Layout Diagram", "Layout Diagram", 1206, CommandBehaviour.DelayedExec);
            // ZoomDiagram is the only command with MultiCombo, and RegisterControls shows it as an
            // MRUCombo on EdDiagramToolbar rather than as a button.
            commandService.AddCommand("ZoomDiagram", "EdDiagramCommands", "View", "&Zoom Diagram", "Zoom Diagram", -1, CommandBehaviour.DelayedExec | CommandBehaviour.MultiCombo);
            commandService.AddCommand("ZoomToFitDiagram", "EdDiagramCommands", "View", "Zoom To &Fit", "Zoom To Fit", 1211, CommandBehaviour.DelayedExec);
            commandService.AddCommand("ActualZoomDiagram", "EdDiagramCommands", "View", "&Actual Zoom", "Actual Zoom", 1212, CommandBehaviour.DelayedExec);
            commandService.AddCommand("ZoomInDiagram", "EdDiagramCommands", "View", "Zoom &In", "Zoom In", 1213, CommandBehaviour.DelayedExec);
            commandService.AddCommand("ZoomOutDiagram", "EdDiagramCommands", "View", "Zoom &Out", "Zoom Out", 1214, CommandBehaviour.DelayedExec);
            commandService.AddCommand("ShowPrintMarkupDiagram", "EdDiagramCommands", "View", "Show Print &Markup", "Show Print Markup", 1216, CommandBehaviour.DelayedExec);

            commandService.AddCommand("DiagramSubMenu", "EdDiagramCommands", null, "Diagram", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("ShapeSubMenu", "EdDiagramCommands", null, "Shape", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("ZoomSubMenu", "EdDiagramCommands", null, "Zoom", "", -1, CommandBehaviour.DelayedExec);

            commandService.AddCommand("ExportAsImage", "EdDiagramCommands", "View", "Export As Image...", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("CollapseAll", "EdDiagramCommands", "View", "Collapse All", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("ExpandAll", "EdDiagramCommands", "View", "Expand All", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("DiagramOptions", "EdDiagramCommands", "View", "Options", "", -1, CommandBehaviour.DelayedExec);

            commandService.AddCommand("Collapse", "EdDiagramCommands", null, "Collapse", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("Expand", "EdDiagramCommands", null, "Expand", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("BringToFront", "EdDiagramCommands", null, "Bring to Front", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("SendToBack", "EdDiagramCommands", null, "Send to Back", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AlignToGrid", "EdDiagramCommands", null, "Align to Grid", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("ChooseColor", "EdDiagramCommands", null, "Color...", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("BestFit", "EdDiagramCommands", null, "BestFit", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("SetHyperlink", "EdDiagramCommands", null, "Hyperlink...", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("AutoRoute", "EdDiagramCommands", null, "Auto Route", "", -1, CommandBehaviour.DelayedExec);

            // Each fixed zoom level is its own command whose name carries the percentage in its
            // menu text; for example, Zoom125 reads "125%". Adding a level means adding one more
            // command with a new name.
            commandService.AddCommand("Zoom400", "EdDiagramCommands", null, "400%", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("Zoom300", "EdDiagramCommands", null, "300%", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("Zoom200", "EdDiagramCommands", null, "200%", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("Zoom150", "EdDiagramCommands", null, "150%", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("Zoom125", "EdDiagramCommands", null, "125%", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("Zoom100", "EdDiagramCommands", null, "100%", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("Zoom75", "EdDiagramCommands", null, "75%", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("Zoom66", "EdDiagramCommands", null, "66%", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("Zoom50", "EdDiagramCommands", null, "50%", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("Zoom33", "EdDiagramCommands", null, "33%", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("Zoom25", "EdDiagramCommands", null, "25%", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("Zoom10", "EdDiagramCommands", null, "10%", "", -1, CommandBehaviour.DelayedExec);

            commandService.AddCommand("DeleteFromDiagram", "EdDiagramCommands", null, "Re&move from Diagram", "", -1, CommandBehaviour.DelayedExec);
            commandService.AddCommand("IncludeRelatedToDiagram", "EdDiagramCommands", null, "Include Related", "", -1, CommandBehaviour.DelayedExec);

            // MODEL RESULTS
            commandService.AddCommand("GotoResult", "EdModelCommands", "Model", "&Go To Location", "Go to the location on the current line", 60, CommandBehaviour.DelayedExec);
            commandService.AddCommand("GotoPrevResult", "EdModelCommands", "Model", "Go To &Previous Location", "Go to the previous location in the list", 61, CommandBehaviour.DelayedExec);
            commandService.AddCommand("GotoNextResult", "EdModelCommands", "Model", "Go To &Next Location", "Go to the next location in the list", 62, CommandBehaviour.DelayedExec);
            commandService.AddCommand("ClearResults", "EdModelCommands", "Model", "C&lear All", "Clear All", 63, CommandBehaviour.DelayedExec);

        }

        /// <summary>
        /// Registers four named contexts, each with a GUID taken from EdUIContexts. RegisterBars
        /// passes three of these names (Diagram, Template and AlwaysInactive) to
        /// SetCommandBarAutoVisibility, so they must be registered before that method runs.
        /// </summary>
        private static void RegisterUIContexts()
        {
            IUIContextsService service = ServiceManager.UIContexts;

            service.RegisterUIContext("Diagram", EdUIContexts.DiagramContextGuid);
            service.RegisterUIContext("Template", EdUIContexts.TemplateContextGuid);
            service.RegisterUIContext("PreviewData", EdUIContexts.PreviewDataGuid);
            service.RegisterUIContext("AlwaysInactive", EdUIContexts.AlwaysInactiveContextGuid);
        }

        /// <summary>
        /// Creates the application's bars, then ties bar visibility to contexts. Each AddCommandBar
        /// call passes: a bar type, a bar name, a caption such as "Mode&amp;l", another bar name,
        /// an integer, a bool, two more names and a GUID. Only the PopupBar calls fill the two
        /// extra names, and every call here passes Guid.Empty.
        /// </summary>
        private static void RegisterBars()
        {
            bool isUnderVs = StartupInfo.IsUnderVs;
            ICommandBarService service = ServiceManager.CommandBars;
            IUIContextsService context = ServiceManager.UIContexts;

            // Menus
            service.AddCommandBar(CommandBarType.MainMenu, "EdModelMenu", "Mode&l", "CRMainMenu", 525, false, null, null, Guid.Empty);

            // Toolbars
            service.AddCommandBar(CommandBarType.ToolbarHidden, "ToolbarStandard", "Standard", null, 0, true, null, null, Guid.Empty);
            service.AddCommandBar(CommandBarType.ToolbarHidden, "EdEditToolbar", "Edit", null, 5, false, null, null, Guid.Empty);
            service.AddCommandBar(CommandBarType.ToolbarHidden, "EdDiagramToolbar", "Diagram", null, 10, false, null, null, Guid.Empty);
            service.AddCommandBar(CommandBarType.ToolbarHidden, "EdModelToolbar", "Model", null, 21, false, null, null, Guid.Empty);

            // Custom menus
            service.AddCommandBar(CommandBarType.PopupMenu, "EdQueryPopup", null, null, -1, false, null, null, Guid.Empty);

            // Predefined popup bars
            service.AddCommandBar(CommandBarType.PopupBar, "PopupUndoList", null, null, 0, false, "UndoListPopup", "Standard", Guid.Empty);
            service.AddCommandBar(CommandBarType.PopupBar, "PopupRedoList", null, null, 0, false, "RedoListPopup", "Standard", Guid.Empty);

            // Only VSE commandbars
            if (isUnderVs)
            {
                // EdTextPopup is created only in the VS host.
                service.AddCommandBar(CommandBarType.PopupMenu, "EdTextPopup", null, null, -1, false, null, null, Guid.Empty);
            }

            // Context visibility
            context.SetCommandBarAutoVisibility("CREditMenu", "Diagram");
            context.SetCommandBarAutoVisibility("CREditMenu", "Template");
            context.SetCommandBarAutoVisibility("EdEditToolbar", "Diagram");
            context.SetCommandBarAutoVisibility("EdEditToolbar", "Template");
            context.SetCommandBarAutoVisibility("EdDiagramToolbar", "Diagram");
            context.SetCommandBarAutoVisibility("EdModelMenu", "Diagram");
            context.SetCommandBarAutoVisibility("EdModelToolbar", "Diagram");

            // EditOutliningMenu is bound to the AlwaysInactive context, which goes with the
            // removal of the outlining commands in RemoveShellCommands.
            context.SetCommandBarAutoVisibility("EditOutliningMenu", "AlwaysInactive");
        }

        /// <summary>
        /// Places controls for commands into bars. Each call passes: a control type, a command name
        /// and group identifying the command as in RegisterCommands, the target bar, an integer,
        /// and an optional popup bar name. Within each bar the integers rise in the order the calls
        /// are listed, with gaps left between them.
        /// </summary>
        private static void RegisterControls()
        {
            bool isUnderVs = StartupInfo.IsUnderVs;
            ICommandBarService service = ServiceManager.CommandBars;

            // command in ide menus
            if (!isUnderVs)
            {
                service.AddBarControl(CommandBarControlType.Button, "NewFile", "Standard", "CRFileMenu", 500, null);
                service.AddBarControl(CommandBarControlType.Button, "CloseModel", "EdFileCommands", "CRFileMenu", 540, null);
            }

            service.AddBarControl(CommandBarControlType.Button, "SaveAll", "EdFileCommands", "CRFileMenu", 1525, null);
            service.AddBarControl(CommandBarControlType.Button, "Find", "EdEditCommands", "CREditMenu", 2200, null);
            // View menu entries count up from a base of 2000 (2000, 2003, 2006, 2008, 2025, 2030),
            // leaving gaps between neighbours.
            service.AddBarControl(CommandBarControlType.Button, "DatabaseExplorer", "EdViewCommands", "CRViewMenu", 2000, null);
            service.AddBarControl(CommandBarControlType.Button, "ModelExplorer", "EdViewCommands", "CRViewMenu", 2000 + 3, null);
            service.AddBarControl(CommandBarControlType.Button, "DiagramOverview", "EdViewCommands", "CRViewMenu", 2000 + 6, null);
            service.AddBarControl(CommandBarControlType.Button, "Properties", "EdViewCommands", "CRViewMenu", 2000 + 8, null);
            service.AddBarControl(CommandBarControlType.Button, "FindResults", "EdViewCommands", "CRViewMenu", 2000 + 25, null);
            if (!isUnderVs)
                service.AddBarControl(CommandBarControlType.Button, "StartPage", "EdViewCommands", "CRViewMenu", 2000 + 30, null);

            // The non-VS host also gets New, Open and Save buttons at 0, 10 and 20 in
            // ToolbarStandard. SaveAll at 25 is added in both hosts and follows them.
            if (!isUnderVs)
            {
                service.AddBarControl(CommandBarControlType.Button, "NewFile", "Standard", "ToolbarStandard", 0, null);
                service.AddBarControl(CommandBarControlType.Button, "Open", "Standard", "ToolbarStandard", 10, null);
                service.AddBarControl(CommandBarControlType.Button, "Save", "Standard", "ToolbarStandard", 20, null);
            }

            service.AddBarControl(CommandBarControlType.Button, "SaveAll", "Standard", "ToolbarStandard", 25, null);
            // Undo and Redo are Combo controls whose last argument names the popup bars created in
            // RegisterBars.
            service.AddBarControl(CommandBarControlType.Combo, "Undo", "Standard", "EdEditToolbar", 10, "PopupUndoList");
            service.AddBarControl(CommandBarControlType.Combo, "Redo", "Standard", "EdEditToolbar", 15, "PopupRedoList");
            service.AddBarControl(CommandBarControlType.Button, "ZoomToFitDiagram", "EdDiagramCommands", "EdDiagramToolbar", 5, null);
            service.AddBarControl(CommandBarControlType.Button, "ActualZoomDiagram", "EdDiagramCommands", "EdDiagramToolbar", 10, null);
            // ZoomDiagram sits as an MRU combo at 15, between the fit and actual-size buttons (5,
            // 10) and the zoom in and out buttons (20, 25).
            service.AddBarControl(CommandBarControlType.MRUCombo, "ZoomDiagram", "EdDiagramCommands", "EdDiagramToolbar", 15, null);
            service.AddBarControl(CommandBarControlType.Button, "ZoomInDiagram", "EdDiagramCommands", "EdDiagramToolbar", 20, null);
            service.AddBarControl(CommandBarControlType.Button, "ZoomOutDiagram", "EdDiagramCommands", "EdDiagramToolbar", 25, null);
            service.AddBarControl(CommandBarControlType.Button, "LayoutDiagram", "EdDiagramCommands", "EdDiagramToolbar", 40, null);
            // DiagramOverview belongs to EdViewCommands, yet it also appears on the diagram
            // toolbar, at 120, after the layout button at 40.
            service.AddBarControl(CommandBarControlType.Button, "DiagramOverview", "EdViewCommands", "EdDiagramToolbar", 120, null);
            service.AddBarControl(CommandBarControlType.Button, "ShowPrintMarkupDiagram", "EdDiagramCommands", "EdDiagramToolbar", 220, null);


            // Model menu numbers are grouped by hundreds. Database sync uses 0 to 30, new elements
            // 100 plus n, diagrams and templates 200 plus n, validation and code generation 300
            // plus n, and settings 400 plus n. For example, AddClass gets 100 + 5 = 105 and
            // AddStamp 100 + 40 = 140, so another element command can take a free value in that
            // range.
            service.AddBarControl(CommandBarControlType.Button, "UpdateFromDatabase", "EdModelCommands", "EdModelMenu", 0, null);
            service.AddBarControl(CommandBarControlType.Button, "UpdateToDatabase", "EdModelCommands", "EdModelMenu", 20, null);
            service.AddBarControl(CommandBarControlType.Button, "GenerateDatabaseScript", "EdModelCommands", "EdModelMenu", 30, null);

            service.AddBarControl(CommandBarControlType.Button, "AddClass", "EdModelCommands", "EdModelMenu", 100 + 5, null);
            service.AddBarControl(CommandBarControlType.Button, "AddAssociation", "EdModelCommands", "EdModelMenu", 100 + 10, null);
            service.AddBarControl(CommandBarControlType.Button, "AddInheritance", "EdModelCommands", "EdModelMenu", 100 + 15, null);
            service.AddBarControl(CommandBarControlType.Button, "AddMethod", "EdModelCommands", "EdModelMenu", 100 + 20, null);
            service.AddBarControl(CommandBarControlType.Button, "AddComplexType", "EdModelCommands", "EdModelMenu", 100 + 25, null);
            service.AddBarControl(CommandBarControlType.Button, "AddEnumType", "EdModelCommands", "EdModelMenu", 100 + 30, null);
            service.AddBarControl(CommandBarControlType.Button, "AddNote", "EdModelCommands", "EdModelMenu", 100 + 35, null);
            service.AddBarControl(CommandBarControlType.Button, "AddStamp", "EdModelCommands", "EdModelMenu", 100 + 40, null);

            service.AddBarControl(CommandBarControlType.Button, "AddDiagram", "EdModelCommands", "EdModelMenu", 200 + 5, null);
            service.AddBarControl(CommandBarControlType.Button, "AddTemplate", "EdModelCommands", "EdModelMenu", 200 + 15, null);

            service.AddBarControl(CommandBarControlType.Button, "Validate", "EdModelCommands", "EdModelMenu", 300 + 5, null);
            // Generate is placed only under the same condition that registered it, that is,
            // outside the VS host.
            if (!isUnderVs)
                service.AddBarControl(CommandBarControlType.Button, "Generate", "EdModelCommands", "EdModelMenu", 300 + 15, null);

            service.AddBarControl(CommandBarControlType.Button, "ModelSettings", "EdModelCommands", "EdModelMenu", 400 + 5, null);

            // command in Model Toolbar
            service.AddBarControl(CommandBarControlType.Button, "UpdateFromDatabase", "EdModelCommands", "EdModelToolbar", 0, null);
            service.AddBarControl(CommandBarControlType.Button, "UpdateToDatabase", "EdModelCommands", "EdModelToolbar", 20, null);
            service.AddBarControl(CommandBarControlType.Button, "GenerateDatabaseScript", "EdModelCommands", "EdModelToolbar", 30, null);

            service.AddBarControl(CommandBarControlType.Button, "AddClass", "EdModelCommands", "EdModelToolbar", 100 + 5, null);
            service.AddBarControl(CommandBarControlType.Button, "AddAssociation", "EdModelCommands", "EdModelToolbar", 100 + 10, null);
            service.AddBarControl(CommandBarControlType.Button, "AddInheritance", "EdModelCommands", "EdModelToolbar", 100 + 15, null);
            service.AddBarControl(CommandBarControlType.Button, "AddMethod", "EdModelCommands", "EdModelToolbar", 100 + 20, null);
            service.AddBarControl(CommandBarControlType.Button, "AddComplexType", "EdModelCommands", "EdModelToolbar", 100 + 25, null);
            service.AddBarControl(CommandBarControlType.Button, "AddEnumType", "EdModelCommands", "EdModelToolbar", 100 + 30, null);
            service.AddBarControl(CommandBarControlType.Button, "AddNote", "EdModelCommands", "EdModelToolbar", 100 + 35, null);
            service.AddBarControl(CommandBarControlType.Button, "AddStamp", "EdModelCommands", "EdModelToolbar", 100 + 40, null);

            service.AddBarControl(CommandBarControlType.Button, "AddDiagram", "EdModelCommands", "EdModelToolbar", 200 + 5, null);
            service.AddBarControl(CommandBarControlType.Button, "AddTemplate", "EdModelCommands", "EdModelToolbar", 200 + 15, null);

            service.AddBarControl(CommandBarControlType.Button, "Validate", "EdModelCommands", "EdModelToolbar", 300 + 5, null);
            // Same test as the Generate registration; in the VS host neither the command nor its
            // buttons are added.
            if (!isUnderVs)
                service.AddBarControl(CommandBarControlType.Button, "Generate", "EdModelCommands", "EdModelToolbar", 300 + 15, null);

            service.AddBarControl(CommandBarControlType.Button, "ModelSettings", "EdModelCommands", "EdModelToolbar", 400 + 5, null);
        }
    }
}
