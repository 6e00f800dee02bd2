using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Devart.Diagram;
using Devart.Shell;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.NetShell;
using EntityDeveloper.Project;
using EntityDeveloper.UpdatingServices;

namespace EntityDeveloper
{
    // The Database Explorer tool window (View > Database Explorer): the database of the active
    // model's connection as a tree (its schemas, their tables and views, their columns), read
    // from the database when the connection's node is first expanded. Its popup menu holds the
    // EdModelCommands 051 declares for it: Add To Model (with related tables, to the storage model),
    // Refresh, Show All Objects, Change View (group by schemas or by objects) and Edit Connection
    // Properties, which the Model menu holds too; its tables are dragged onto a diagram.
    internal class DatabaseExplorerControl : ModelToolWindow
    {
        private const string PopupName = "EdDbExplorerPopup";

        private static DatabaseExplorerControl current;

        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private LazyDbDataSource dataSource;
        private bool showAllObjects;
        private bool groupByObjects;

        public DatabaseExplorerControl()
        {
            current = this;
            tree.BeforeExpand += Tree_BeforeExpand;
            tree.MouseUp += Tree_MouseUp;
            tree.ItemDrag += Tree_ItemDrag;
            Controls.Add(tree);
            ModelProject active = ModelProjectManager.Current.ActiveProject;
            SetModel(active != null ? active.Model : null);
        }

        internal TreeView Tree
        {
            get { return tree; }
        }

        protected override void OnModelChanged(ContextModel oldModel, ContextModel newModel)
        {
            RefreshObjects();
        }

        // The model's node (with its connection's provider) holds the database, read when it is
        // first expanded; a model with no connection gets one through Edit Connection Properties.
        private void RefreshObjects()
        {
            tree.Nodes.Clear();
            dataSource = null;
            ContextModel model = Model;
            if (model == null)
                return;
            bool connected = model.Connection != null && !string.IsNullOrEmpty(model.Connection.ProviderName);
            TreeNode connection = tree.Nodes.Add(model.Name + " (" + (connected ? model.Connection.ProviderName : "no connection") + ")");
            if (!connected)
                return;
            connection.Tag = model.Connection;
            connection.Nodes.Add(string.Empty);
        }

        private void Tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            Connection connection = e.Node.Tag as Connection;
            if (connection == null || e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Tag != null || e.Node.Nodes[0].Text.Length > 0)
                return;
            e.Node.Nodes.Clear();
            try
            {
                Vendor vendor = ProvidersManager.GetVendor(connection);
                vendor.Open();
                try
                {
                    dataSource = new LazyDbDataSource(vendor, showAllObjects);
                    if (groupByObjects)
                        AddObjects(e.Node, dataSource.Schemas, true);
                    else
                        foreach (DbSchema schema in dataSource.Schemas)
                        {
                            TreeNode schemaNode = e.Node.Nodes.Add(string.IsNullOrEmpty(schema.Name) ? "(default)" : schema.Name);
                            schemaNode.Tag = schema;
                            AddObjects(schemaNode, new[] { schema }, false);
                        }
                }
                finally
                {
                    vendor.Close();
                }
            }
            catch (System.Exception ex)
            {
                dataSource = null;
                e.Node.Nodes.Add(string.Empty);
                e.Cancel = true;
                ServiceManager.Messages.ShowError(this, ex.Message);
            }
        }

        // The tables and views of the schemas (with Show All Objects their procedures and functions
        // too), in a folder each; grouped by objects their names carry the schema.
        private void AddObjects(TreeNode parent, IEnumerable<DbSchema> schemas, bool withSchema)
        {
            AddObjects(parent.Nodes.Add("Tables"), schemas.SelectMany(s => s.Tables), withSchema);
            AddObjects(parent.Nodes.Add("Views"), schemas.SelectMany(s => s.Views), withSchema);
            if (!showAllObjects)
                return;
            AddObjects(parent.Nodes.Add("Procedures"), schemas.SelectMany(s => s.Procedures), withSchema);
            AddObjects(parent.Nodes.Add("Functions"), schemas.SelectMany(s => s.Functions), withSchema);
        }

        private static void AddObjects(TreeNode parent, IEnumerable<DbSchemaObject> objects, bool withSchema)
        {
            foreach (DbSchemaObject dbObject in objects)
            {
                DbSchema schema = dbObject.Schema;
                TreeNode node = parent.Nodes.Add(withSchema && schema != null && !string.IsNullOrEmpty(schema.Name) ? schema.Name + "." + dbObject.Name : dbObject.Name);
                node.Tag = dbObject;
                DbTableBase table = dbObject as DbTableBase;
                if (table != null)
                    foreach (DbColumn column in table.Columns)
                        node.Nodes.Add(column.Name + " (" + column.ServerDataType + ")").Tag = column;
            }
        }

        // The tables and views of the selected node: itself, or all under a folder or schema.
        private List<DbTableBase> SelectedTables
        {
            get
            {
                TreeNode node = tree.SelectedNode;
                if (node == null || dataSource == null)
                    return new List<DbTableBase>();
                if (node.Tag is DbTableBase)
                    return new List<DbTableBase> { (DbTableBase)node.Tag };
                return node.Nodes.Cast<TreeNode>().SelectMany(n => n.Tag is DbTableBase ? new[] { n } : n.Nodes.Cast<TreeNode>())
                    .Select(n => n.Tag).OfType<DbTableBase>().ToList();
            }
        }

        private void Tree_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            tree.SelectedNode = tree.GetNodeAt(e.Location) ?? tree.SelectedNode;
            ServiceManager.CommandBars[PopupName].ShowPopup(tree.PointToScreen(e.Location), null);
        }

        private void Tree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            DbTableBase table = ((TreeNode)e.Item).Tag as DbTableBase;
            if (table == null)
                return;
            DataObject data = new DataObject();
            data.SetData(typeof(DbTableBase[]), new[] { table });
            tree.DoDragDrop(data, DragDropEffects.Copy);
        }

        // The classes of the tables (and with related, of the tables they refer to and that refer
        // to them) that aren't in the model yet join it through its builder, as Update Model From
        // Database adds them, with the associations of their foreign keys, as one undo step;
        // storage only, only the storage model takes them. Gives the classes added.
        internal List<BaseClass> AddToModel(IList<DbTableBase> tables, bool withRelated, bool storageOnly)
        {
            ContextModel model = Model;
            ModelBuilder builder = Services.GetModelBuilder(model);
            List<DbTable> all = dataSource.Schemas.SelectMany(s => s.Tables).ToList();
            List<DbTableBase> wanted = tables.ToList();
            if (withRelated)
                wanted.AddRange(tables.OfType<DbTable>().SelectMany(t => t.ForeignKeys.Select(fk => fk.ReferencedTable)
                    .Concat(all.Where(o => o.ForeignKeys.Any(fk => fk.ReferencedTable == t)))).ToList());
            List<DbTableBase> added = new List<DbTableBase>();
            Vendor vendor = Services.GetVendor(model);
            bool open = vendor.Connection.State == System.Data.ConnectionState.Open;
            try
            {
                dataSource.Vendor.Open();
                if (!open)
                    vendor.Open();
                Services.GetUndoHelper(model).ExecuteInTransaction("Add To Model", () =>
                {
                    builder.UpdateStorageModelOnly = storageOnly;
                    builder.BeginUpdate();
                    try
                    {
                        foreach (DbTableBase table in wanted.Distinct().Where(t => !builder.IsMapped(t)))
                        {
                            builder.AddTable(table);
                            added.Add(table);
                        }
                        foreach (DbForeignKey foreignKey in all.SelectMany(t => t.ForeignKeys).Where(fk => added.Contains(fk.Table) || added.Contains(fk.ReferencedTable)))
                            builder.AddForeignKey(foreignKey);
                    }
                    finally
                    {
                        builder.EndUpdate();
                    }
                    return added.Count > 0;
                });
            }
            finally
            {
                dataSource.Vendor.Close();
                if (!open)
                    vendor.Close();
            }
            return builder.Journal.Select(j => j.Object).OfType<BaseClass>().Distinct().ToList();
        }

        #region Commands

        // The popup menu, its Change View submenu and Edit Connection Properties on the Model menu,
        // built into the shell's UI cache with the module's other bars.
        internal static void SetupUI()
        {
            ICommandBarService bars = ServiceManager.CommandBars;
            bars.AddCommandBar(CommandBarType.PopupMenu, PopupName, null, null, -1, false, null, null, Guid.Empty);
            string[] commands = { "AddToModel", "AddToModelWithRelatedTables", "AddToStorageModel", "RefreshObjects", "ShowAllObjects" };
            for (int i = 0; i < commands.Length; i++)
                bars.AddBarControl(CommandBarControlType.Button, commands[i], "EdModelCommands", PopupName, i * 10, null);
            bars.AddCommandBar(CommandBarType.Menu, "EdDbExplorerViewMenu", "Change View", PopupName, 60, true, "DbExplorerViewSubMenu", "EdModelCommands", Guid.Empty);
            bars.AddBarControl(CommandBarControlType.Button, "GroupBySchemas", "EdModelCommands", "EdDbExplorerViewMenu", 0, null);
            bars.AddBarControl(CommandBarControlType.Button, "GroupByObjects", "EdModelCommands", "EdDbExplorerViewMenu", 10, null);
            bars.AddBarControl(CommandBarControlType.Button, "EditConnection", "EdModelCommands", PopupName, 70, null);
            bars.AddBarControl(CommandBarControlType.Button, "EditConnection", "EdModelCommands", "EdModelMenu", 40, null);
        }

        internal static void RegisterCommandHandlers(CommandTargetHelper target)
        {
            target.RegisterCommandHandlers("EditConnection", "EdModelCommands", EditConnection_Invoke, EntityDeveloper.NetShell.EntityDeveloperModule.ActiveProject_Update);
            target.RegisterCommandHandlers("AddToModel", "EdModelCommands", AddToModel_Invoke, AddToModel_Update);
            target.RegisterCommandHandlers("AddToModelWithRelatedTables", "EdModelCommands", AddToModel_Invoke, AddToModel_Update);
            target.RegisterCommandHandlers("AddToStorageModel", "EdModelCommands", AddToModel_Invoke, AddToModel_Update);
            target.RegisterCommandHandlers("RefreshObjects", "EdModelCommands", View_Invoke, View_Update);
            target.RegisterCommandHandlers("ShowAllObjects", "EdModelCommands", View_Invoke, View_Update);
            target.RegisterCommandHandlers("GroupBySchemas", "EdModelCommands", View_Invoke, View_Update);
            target.RegisterCommandHandlers("GroupByObjects", "EdModelCommands", View_Invoke, View_Update);
            target.RegisterCommandHandlers("DbExplorerViewSubMenu", "EdModelCommands", null, View_Update);
        }

        // The connection editor on the active model's connection; a changed connection is the
        // model's, as one undo step, and the explorer shows its database.
        private static void EditConnection_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            ModelProject project = ModelProjectManager.Current.ActiveProject;
            if (project == null)
                return;
            ContextModel model = project.Model;
            using (ConnectionEditorForm form = new ConnectionEditorForm(model.Connection, Services.GetModelDescriptor(model).GetDatabaseProviders()))
                if (form.ShowDialog(ServiceManager.Windows.DialogOwner) == DialogResult.OK && form.NewConnectionSelected &&
                    Services.GetActionProvider(model).ConnectionChanged(form.CurrentInvariantProviderName, form.ConnectionString.ConnectionString) && current != null)
                    current.RefreshObjects();
        }

        private static void AddToModel_Update(ICommand command, ref CommandStatus status, object instance)
        {
            command.Enabled = current != null && current.Model != null && current.SelectedTables.Count > 0 &&
                (command.Name != "AddToStorageModel" || Services.GetModelDescriptor(current.Model).IsStorageModelSupported);
        }

        // The selected tables' classes join the model and the active diagram of the model.
        private static void AddToModel_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            if (current == null || current.Model == null)
                return;
            List<BaseClass> classes = current.AddToModel(current.SelectedTables, command.Name == "AddToModelWithRelatedTables", command.Name == "AddToStorageModel");
            EdDocument document = ServiceManager.Documents.ActiveDocument as EdDocument;
            if (classes.Count > 0 && document != null && document.Project != null && document.Project.Model == current.Model)
                DiagramUtils.AddOnDiagram(document.Diagram, current.Model, classes, new List<EnumType>(), false);
        }

        private static void View_Update(ICommand command, ref CommandStatus status, object instance)
        {
            command.Enabled = current != null && current.Model != null;
            if (command.Name == "ShowAllObjects")
                command.Checked = current != null && current.showAllObjects;
            else if (command.Name == "GroupBySchemas" || command.Name == "GroupByObjects")
                command.Checked = current != null && current.groupByObjects == (command.Name == "GroupByObjects");
        }

        // Refresh reads the database again; the view commands read it the way they say.
        private static void View_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            if (current == null)
                return;
            if (command.Name == "ShowAllObjects")
                current.showAllObjects = !current.showAllObjects;
            else if (command.Name == "GroupBySchemas" || command.Name == "GroupByObjects")
                current.groupByObjects = command.Name == "GroupByObjects";
            current.RefreshObjects();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && current == this)
                current = null;
            base.Dispose(disposing);
        }

        // Tables dragged from the explorer onto a diagram join its model (as Add To Model adds them)
        // and show where they are dropped.
        internal class DropHandler : Devart.Diagram.CommandHandler
        {
            public DropHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

            public override Type[] SupportedCommands() { return new[] { typeof(DragDropCommand) }; }

            protected override void OnCommandValidate(object sender, CommandValidateEventArgs e)
            {
                e.IsSupported = current != null && current.Model == ((ContextController)Controller).ContextModel &&
                    ((DragDropCommand)e.Command).EventArgs.Data.GetDataPresent(typeof(DbTableBase[]));
            }

            protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
            {
                DragDropCommand drop = (DragDropCommand)e.Command;
                ContextController context = (ContextController)Controller;
                e.Result = !drop.Drop || Services.GetUndoHelper(context.ContextModel).ExecuteInTransaction("Drop", () =>
                {
                    List<BaseClass> classes = current.AddToModel((DbTableBase[])drop.EventArgs.Data.GetData(typeof(DbTableBase[])), false, false);
                    ((ModelDiagramSyncService)ControllerService.GetService<DiagramSyncService>()).AddDomainClasses(classes, false);
                    foreach (BaseClass cls in classes)
                        context.ModifyShapeObjectLocation(cls, drop.Location);
                    return classes.Count > 0;
                });
            }
        }
    }
}
