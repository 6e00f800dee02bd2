using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Devart.ObjectModel;
using Devart.Shell;
using DevExpress.XtraBars;
using EntityDeveloper.ModelServices;
using EntityDeveloper.NetShell;
using EntityDeveloper.Project;
using LabelEditEventArgs = Crownwood.DotNetMagic.Controls.LabelEditEventArgs;

namespace EntityDeveloper
{
    // The Model Explorer tool window: the active model as a tree (model, then its classes, complex
    // types, enum types, associations, inheritances, methods, diagrams and templates), with a popup
    // menu per kind of node. Selecting nodes selects the model objects (for the Properties window);
    // nodes can be renamed in place, deleted, cut and copied (as their names); typing finds a node by
    // the start of its name. Model commands of the menus go to the designer's command handlers with
    // the selected object.
    partial class ModelExplorerControl
    {
    private System.Drawing.Size Size;
    private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarManager barManager;
    private DevExpress.XtraBars.Bar barModel;
    private DevExpress.XtraBars.BarButtonItem btAddAssociation;
    private DevExpress.XtraBars.BarButtonItem btAddClass;
    private DevExpress.XtraBars.BarButtonItem btAddColumn;
    private DevExpress.XtraBars.BarButtonItem btAddComlpexType;
    private DevExpress.XtraBars.BarButtonItem btAddCommandText;
    private DevExpress.XtraBars.BarButtonItem btAddDefiningQuery;
    private DevExpress.XtraBars.BarButtonItem btAddDiagram;
    private DevExpress.XtraBars.BarButtonItem btAddEntity;
    private DevExpress.XtraBars.BarButtonItem btAddEnumType;
    private DevExpress.XtraBars.BarButtonItem btAddEnumTypeMember;
    private DevExpress.XtraBars.BarButtonItem btAddInheritance;
    private DevExpress.XtraBars.BarButtonItem btAddMethod;
    private DevExpress.XtraBars.BarButtonItem btAddOnDiagram;
    private DevExpress.XtraBars.BarButtonItem btAddOnDiagramWithRelated;
    private DevExpress.XtraBars.BarButtonItem btAddParameter;
    private DevExpress.XtraBars.BarButtonItem btAddProcedure;
    private DevExpress.XtraBars.BarButtonItem btAddProperty;
    private DevExpress.XtraBars.BarButtonItem btAddRelation;
    private DevExpress.XtraBars.BarSubItem btAddRootSubMenu;
    private DevExpress.XtraBars.BarButtonItem btAddTemplate;
    private DevExpress.XtraBars.BarSubItem btAddToBaseClassSubMenu;
    private DevExpress.XtraBars.BarSubItem btAddToContextSubMenu;
    private DevExpress.XtraBars.BarSubItem btAddToStorageSubMenu;
    private DevExpress.XtraBars.BarButtonItem btAttributes;
    private DevExpress.XtraBars.BarButtonItem btConfigureBehavior;
    private DevExpress.XtraBars.BarButtonItem btCopy;
    private DevExpress.XtraBars.BarButtonItem btCopyTemplate;
    private DevExpress.XtraBars.BarButtonItem btCreateClass;
    private DevExpress.XtraBars.BarButtonItem btCreateMethod;
    private DevExpress.XtraBars.BarButtonItem btCreateStorage;
    private DevExpress.XtraBars.BarButtonItem btCut;
    private DevExpress.XtraBars.BarButtonItem btDelete;
    private DevExpress.XtraBars.BarButtonItem btEdit;
    private DevExpress.XtraBars.BarButtonItem btEnabledTemplate;
    private DevExpress.XtraBars.BarButtonItem btFindInDiagrams;
    private DevExpress.XtraBars.BarButtonItem btGenerateDatabaseScript;
    private DevExpress.XtraBars.BarButtonItem btMappingDetails;
    private DevExpress.XtraBars.BarButtonItem btMethodResultTypeMappingDetails;
    private DevExpress.XtraBars.BarButtonItem btMigrate;
    private DevExpress.XtraBars.BarButtonItem btOpenDiagram;
    private DevExpress.XtraBars.BarButtonItem btOpenTemplate;
    private DevExpress.XtraBars.BarButtonItem btPaste;
    private DevExpress.XtraBars.BarButtonItem btPreviewData;
    private DevExpress.XtraBars.BarButtonItem btProperties;
    private DevExpress.XtraBars.BarButtonItem btPropertiesContext;
    private DevExpress.XtraBars.BarButtonItem btRegenerateStorage;
    private DevExpress.XtraBars.BarButtonItem btRename;
    private DevExpress.XtraBars.BarButtonItem btSelectAssociation;
    private DevExpress.XtraBars.BarButtonItem btSelectRelationCass;
    private DevExpress.XtraBars.BarButtonItem btSelectStorage;
    private DevExpress.XtraBars.BarButtonItem btSetDefaultDiagram;
    private DevExpress.XtraBars.BarButtonItem btShareTemplate;
    private DevExpress.XtraBars.BarButtonItem btTransform;
    private DevExpress.XtraBars.BarButtonItem btUpdateFromDatabase;
    private DevExpress.XtraBars.BarButtonItem btUpdateToDatabase;
    private DevExpress.XtraBars.BarButtonItem btValidate;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Timer findTimer;
    private System.Windows.Forms.ImageList ilClasses;
    private DevExpress.XtraBars.PopupMenu pmAssociation;
    private DevExpress.XtraBars.PopupMenu pmAssociations;
    private DevExpress.XtraBars.PopupMenu pmClass;
    private DevExpress.XtraBars.PopupMenu pmClasses;
    private DevExpress.XtraBars.PopupMenu pmColumns;
    private DevExpress.XtraBars.PopupMenu pmComlpexType;
    private DevExpress.XtraBars.PopupMenu pmComlpexTypes;
    private DevExpress.XtraBars.PopupMenu pmContext;
    private DevExpress.XtraBars.PopupMenu pmDiagram;
    private DevExpress.XtraBars.PopupMenu pmDiagrams;
    private DevExpress.XtraBars.PopupMenu pmEntities;
    private DevExpress.XtraBars.PopupMenu pmEnumType;
    private DevExpress.XtraBars.PopupMenu pmEnumTypeMember;
    private DevExpress.XtraBars.PopupMenu pmEnumTypes;
    private DevExpress.XtraBars.PopupMenu pmFunctions;
    private DevExpress.XtraBars.PopupMenu pmInheretence;
    private DevExpress.XtraBars.PopupMenu pmInheretences;
    private DevExpress.XtraBars.PopupMenu pmMethod;
    private DevExpress.XtraBars.PopupMenu pmMethods;
    private DevExpress.XtraBars.PopupMenu pmProperties;
    private DevExpress.XtraBars.PopupMenu pmRelationProperties;
    private DevExpress.XtraBars.PopupMenu pmRelations;
    private DevExpress.XtraBars.PopupMenu pmRoot;
    private DevExpress.XtraBars.PopupMenu pmStorageGroups;
    private DevExpress.XtraBars.PopupMenu pmStoreParameter;
    private DevExpress.XtraBars.PopupMenu pmStoreRoot;
    private DevExpress.XtraBars.PopupMenu pmTemplate;
    private DevExpress.XtraBars.PopupMenu pmTemplates;
    private DevExpress.XtraBars.BarButtonItem tbbtAddAssociation;
    private DevExpress.XtraBars.BarButtonItem tbbtAddBlankTemplate;
    private DevExpress.XtraBars.BarButtonItem tbbtAddClass;
    private DevExpress.XtraBars.BarButtonItem tbbtAddComlpexType;
    private DevExpress.XtraBars.BarButtonItem tbbtAddDiagram;
    private DevExpress.XtraBars.BarButtonItem tbbtAddEnumType;
    private DevExpress.XtraBars.BarButtonItem tbbtAddInheritance;
    private DevExpress.XtraBars.BarButtonItem tbbtAddMethod;
    private DevExpress.XtraBars.BarButtonItem tbbtAddTemplate;
    private DevExpress.XtraBars.BarButtonItem tbbtAddTemplateFromFile;
    private DevExpress.XtraBars.BarButtonItem tbbtGenerateDatabaseScript;
    private DevExpress.XtraBars.BarButtonItem tbbtUpdateFromDatabase;
    private DevExpress.XtraBars.BarButtonItem tbbtUpdateToDatabase;
    private Crownwood.DotNetMagic.Controls.TreeControl tvModelExplorer;


        /// <summary>
        /// The group the designer's model commands are registered under. It must equal
        /// ModelCommands.Group.
        /// </summary>
        private const string ModelCommands = "EdModelCommands";

        /// <summary>
        /// Characters typed for find-by-name. The findTimer clears them.
        /// </summary>
        private readonly StringBuilder findText = new StringBuilder();
        /// <summary>
        /// Expanded groups by their Group name, kept across rebuilds of one model.
        /// </summary>
        private readonly HashSet<string> expandedGroups = new HashSet<string>();
        private ExplorerChangeListener changeListener;
        /// <summary>
        /// True while a rebuild is queued, so a burst of notifications leads to one rebuild.
        /// </summary>
        private bool refreshPending;
        /// <summary>
        /// Built on the first UpdateButtons call. It maps bar items to designer command names.
        /// </summary>
        private Dictionary<BarItem, string> commandItems;

        // The groups of the tree under the model node.
        private enum Group { Classes, ComplexTypes, EnumTypes, Associations, Inheritances, Methods, Diagrams, Templates }

        public ModelExplorerControl()
        {
            InitializeComponent();
            // Needed for in-place rename by F2 or the Rename item.
            tvModelExplorer.LabelEdit = true;
            ModelProject active = ModelProjectManager.Current.ActiveProject;
            // Shows the project active when the window is created, or nothing when no project is
            // open.
            SetModel(active != null ? active.Model : null);
        }

        public override string UIContext
        {
            get { return null; }
        }

        #region Model and tree

        protected override void OnModelChanged(ContextModel oldModel, ContextModel newModel)
        {
            if (oldModel != null)
            {
                // The old model's selection service and change listener are dropped first, so its
                // events no longer reach this tree.
                Services.GetSelectionService(oldModel).Unsubscribe(this);
                if (changeListener != null)
                {
                    // The listener is removed through the old model's project. When that project
                    // is no longer found, the field is still cleared.
                    ModelProject oldProject = ModelProjectManager.Current.FindProject(oldModel);
                    if (oldProject != null)
                        oldProject.NotificationMediator.RemoveListener(changeListener);
                    changeListener = null;
                }
            }
            if (newModel != null)
            {
                Services.GetSelectionService(newModel).Subscribe(this);
                ModelProject project = ModelProjectManager.Current.FindProject(newModel);
                if (project != null)
                {
                    changeListener = new ExplorerChangeListener(this);
                    project.NotificationMediator.AddListener(changeListener);
                }
            }
            // Expanded groups belong to one model, so they are reset when the model changes.
            expandedGroups.Clear();
            FillTree();
            UpdateButtons();
        }

        // Edits of the model rebuild the tree once the current message is done.
        private void RequestRefresh()
        {
            // BeginInvoke needs a window handle, so no refresh is queued before one exists.
            if (refreshPending || !IsHandleCreated)
                return;
            refreshPending = true;
            BeginInvoke(new MethodInvoker(delegate
            {
                // The flag is cleared before filling, so a change made during the fill queues
                // another rebuild.
                refreshPending = false;
                FillTree();
            }));
        }

        private void FillTree()
        {
            // The selection is remembered by its object, not its node, because all nodes are
            // recreated below.
            object selected = tvModelExplorer.SelectedNode != null ? tvModelExplorer.SelectedNode.Tag : null;
            tvModelExplorer.Nodes.Clear();
            ContextModel model = Model;
            if (model == null)
            {
                // With no model, the tree is empty and only the root menu is available.
                barManager.SetPopupContextMenu(tvModelExplorer, pmRoot);
                return;
            }
            Node root = new Node(model.Name);
            root.Tag = model;
            tvModelExplorer.Nodes.Add(root);
            // Groups come in a fixed order. The complex type, enum type and method groups appear
            // only when the ORM supports them.
            AddGroup(root, Group.Classes, "Classes", model.Classes.OrderBy(c => c.Name), AddClassNode);
            if (model.GetModelDescriptor().IsComplexTypeSupported)
                AddGroup(root, Group.ComplexTypes, "Complex Types", model.ComplexTypes.OrderBy(c => c.Name), AddClassNode);
            if (model.GetModelDescriptor().GetEnumSupported(model))
                AddGroup(root, Group.EnumTypes, "Enum Types", model.EnumTypes.OrderBy(e => e.Name), AddEnumNode);
            // Associations and inheritances are sorted by their display text, since they are not
            // sorted by name.
            AddGroup(root, Group.Associations, "Associations", model.Associations.OrderBy(a => a.ToString()), AddLeaf);
            AddGroup(root, Group.Inheritances, "Inheritances", model.Inheritances.OrderBy(i => i.ToString()), AddLeaf);
            if (model.GetModelDescriptor().IsMethodSupported)
                AddGroup(root, Group.Methods, "Methods", model.Methods.OrderBy(m => m.Name), AddLeaf);
            AddGroup(root, Group.Diagrams, "Diagrams", model.Settings.Diagrams.OrderBy(d => d.Name), AddLeaf);
            AddGroup(root, Group.Templates, "Templates", model.Settings.Templates.OrderBy(t => t.Name), AddLeaf);
            root.Expand();
            // If the remembered object is gone, for example after a delete, the model node is
            // selected.
            Node toSelect = selected != null ? FindNode(tvModelExplorer.Nodes, selected) : null;
            tvModelExplorer.SelectedNode = toSelect ?? root;
        }

        private void AddGroup<T>(Node root, Group group, string caption, IEnumerable<T> items, Action<Node, object> addItem)
        {
            Node groupNode = new Node(caption);
            // Group nodes carry their Group value as the tag. Selection, menus, edit and search
            // all recognise group nodes by that tag.
            groupNode.Tag = group;
            root.Nodes.Add(groupNode);
            foreach (T item in items)
                addItem(groupNode, item);
            // Keys are Group names, as tvModelExplorer_AfterCollapseOrExpand stores them.
            if (expandedGroups.Contains(group.ToString()))
                groupNode.Expand();
        }

        private static void AddLeaf(Node parent, object item)
        {
            Node node = new Node(GetText(item));
            node.Tag = item;
            parent.Nodes.Add(node);
        }

        private static void AddClassNode(Node parent, object item)
        {
            Node node = new Node(GetText(item));
            node.Tag = item;
            parent.Nodes.Add(node);
            // Complex types come through here as well. Items that are not BaseClass get no child
            // nodes.
            BaseClass cls = item as BaseClass;
            if (cls == null)
                return;
            // Properties come first, then relation properties, each in collection order rather
            // than sorted.
            foreach (Property property in cls.Properties)
                AddLeaf(node, property);
            foreach (RelationProperty property in cls.RelationProperties)
                AddLeaf(node, property);
        }

        private static void AddEnumNode(Node parent, object item)
        {
            Node node = new Node(GetText(item));
            node.Tag = item;
            parent.Nodes.Add(node);
            foreach (EnumTypeMember member in ((EnumType)item).Members)
                AddLeaf(node, member);
        }

        private static string GetText(object item)
        {
            ModelDiagram diagram = item as ModelDiagram;
            if (diagram != null)
                return diagram.DefaultDiagram ? diagram.Name + " (default)" : diagram.Name;
            ModelTemplate template = item as ModelTemplate;
            if (template != null)
                return template.IsUsed ? template.Name : template.Name + " (disabled)";
            return item.ToString();
        }

        private static Node FindNode(NodeCollection nodes, object tag)
        {
            foreach (Node node in nodes)
            {
                // The static object.Equals also accepts null tags. The search is depth-first and
                // returns the first match.
                if (Equals(node.Tag, tag))
                    return node;
                Node found = FindNode(node.Nodes, tag);
                if (found != null)
                    return found;
            }
            return null;
        }

        private object SelectedObject
        {
            get { return tvModelExplorer.SelectedNode != null ? tvModelExplorer.SelectedNode.Tag : null; }
        }

        // The items that run a designer command (the designer leaves them disabled) are enabled as the
        // command's update handler says for the selected object; the others while a model is shown.
        private void UpdateButtons()
        {
            bool hasModel = Model != null;
            // Built once, because the bar items are fixed and only their enabled state changes.
            if (commandItems == null)
                commandItems = new Dictionary<BarItem, string>
                {
                    { btMigrate, EdCommands.MigrateProperties }, { btValidate, EdCommands.Validate }, { btProperties, EdCommands.ModelSettings },
                    { tbbtUpdateFromDatabase, EdCommands.UpdateFromDatabase }, { btUpdateFromDatabase, EdCommands.UpdateFromDatabase },
                    { tbbtUpdateToDatabase, EdCommands.UpdateToDatabase }, { btUpdateToDatabase, EdCommands.UpdateToDatabase },
                    { tbbtGenerateDatabaseScript, EdCommands.GenerateDatabaseScript }, { btGenerateDatabaseScript, EdCommands.GenerateDatabaseScript },
                    { tbbtAddClass, EdCommands.AddClass }, { btAddClass, EdCommands.AddClass }, { tbbtAddMethod, EdCommands.AddMethod }, { btAddMethod, EdCommands.AddMethod },
                    { tbbtAddAssociation, EdCommands.AddAssociation }, { btAddAssociation, EdCommands.AddAssociation },
                    { tbbtAddInheritance, EdCommands.AddInheritance }, { btAddInheritance, EdCommands.AddInheritance },
                    { tbbtAddComlpexType, EdCommands.AddComplexType }, { btAddComlpexType, EdCommands.AddComplexType },
                    { tbbtAddEnumType, EdCommands.AddEnumType }, { btAddEnumType, EdCommands.AddEnumType },
                    { tbbtAddDiagram, EdCommands.AddDiagram }, { btAddDiagram, EdCommands.AddDiagram },
                    { tbbtAddTemplate, EdCommands.AddTemplate }, { btAddTemplate, EdCommands.AddTemplate },
                    { tbbtAddTemplateFromFile, EdCommands.AddTemplateFromFile }, { tbbtAddBlankTemplate, EdCommands.AddBlankTemplate },
                    { btAddProperty, EdCommands.AddProperty }, { btAddEnumTypeMember, EdCommands.AddEnumMember }, { btRegenerateStorage, EdCommands.RegenerateStorage },
                    { btTransform, EdCommands.TransformClasses }, { btSelectAssociation, EdCommands.SelectAssociation }, { btSelectRelationCass, EdCommands.SelectRelationClass },
                    { btSelectStorage, EdCommands.SelectStorage }, { btCreateStorage, EdCommands.CreateStorage }, { btAddOnDiagram, EdCommands.AddOnDiagram },
                    { btAddOnDiagramWithRelated, EdCommands.AddOnDiagramWithRelated }, { btFindInDiagrams, EdCommands.FindOnDiagrams },
                    { btMappingDetails, EdCommands.MappingDetails }, { btMethodResultTypeMappingDetails, EdCommands.ResultMappingDetails },
                    { btConfigureBehavior, EdCommands.ConfigureBehaviour }, { btAttributes, EdCommands.EditAttributes }, { btPreviewData, EdCommands.RetrieveData },
                    { btAddProcedure, EdCommands.StoreAddProcedure }, { btAddDefiningQuery, EdCommands.StoreAddDefiningQuery }, { btAddCommandText, EdCommands.StoreAddCommandText },
                    { btCreateClass, EdCommands.StoreCreateClass }, { btAddEntity, EdCommands.StoreAddTable }, { btAddRelation, EdCommands.StoreAddConstraint },
                    { btAddColumn, EdCommands.StoreAddColumn }, { btAddParameter, EdCommands.StoreAddParameter }, { btCreateMethod, EdCommands.StoreCreateMethod },
                    { btShareTemplate, EdCommands.MakeTemplateShared }, { btCopyTemplate, EdCommands.CopyTemplateToModelFolder }
                };
            foreach (BarItem item in barManager.Items)
            {
                string command;
                // A command is looked up only when a model is shown and the item has a mapping.
                ICommand found = hasModel && commandItems.TryGetValue(item, out command) ? ServiceManager.Commands.FindCommand(command, ModelCommands) : null;
                if (found != null)
                    ServiceManager.Commands.UpdateCommand(found, SelectedObject);
                // Items without a mapping, or whose command is not registered, are enabled
                // whenever a model is shown.
                item.Enabled = hasModel && (found == null || found.Enabled);
            }
        }

        // The popup menu for the kind of the node.
        private PopupMenu GetPopupMenu(Node node)
        {
            if (Model == null || node == null)
                return pmRoot;
            object tag = node.Tag;
            if (tag is Group)
            {
                // Templates falls to the default case.
                switch ((Group)tag)
                {
                    case Group.Classes: return pmClasses;
                    case Group.ComplexTypes: return pmComlpexTypes;
                    case Group.EnumTypes: return pmEnumTypes;
                    case Group.Associations: return pmAssociations;
                    case Group.Inheritances: return pmInheretences;
                    case Group.Methods: return pmMethods;
                    case Group.Diagrams: return pmDiagrams;
                    default: return pmTemplates;
                }
            }
            if (tag is ContextModel) return pmContext;
            // Order matters: ComplexType is tested before BaseClass and RelationProperty before
            // Property. A subtype would otherwise get its base type's menu.
            if (tag is ComplexType) return pmComlpexType;
            if (tag is BaseClass) return pmClass;
            if (tag is RelationProperty) return pmRelationProperties;
            if (tag is Property) return pmProperties;
            if (tag is EnumType) return pmEnumType;
            if (tag is EnumTypeMember) return pmEnumTypeMember;
            if (tag is Association) return pmAssociation;
            if (tag is Inheritance) return pmInheretence;
            if (tag is Method) return pmMethod;
            if (tag is ModelDiagram) return pmDiagram;
            if (tag is ModelTemplate) return pmTemplate;
            return pmRoot;
        }

        // Runs a designer command on the selected object.
        private void InvokeCommand(string commandName)
        {
            // The selected object may be a Group or null. The command's own check decides what it
            // accepts.
            ServiceManager.Commands.InvokeCommand(commandName, ModelCommands, SelectedObject);
        }

        private void EditObject(object obj)
        {
            ModelDialogProvider dialogs = Model.GetDialogProvider();
            // ComplexType is tested before Class for the same reason as in GetPopupMenu.
            if (obj is ComplexType) dialogs.ShowComplexTypeEditor((ComplexType)obj);
            else if (obj is Class) dialogs.ShowClassEditor((Class)obj);
            else if (obj is Property) dialogs.ShowPropertyEditor((Property)obj);
            else if (obj is EnumType) dialogs.ShowEnumTypeEditor((EnumType)obj);
            else if (obj is EnumTypeMember) dialogs.ShowEnumTypeMemberEditor((EnumTypeMember)obj);
            else if (obj is Association) dialogs.ShowAssociationEditor((Association)obj);
            else if (obj is Inheritance) dialogs.ShowInheritanceEditor((Inheritance)obj);
            else if (obj is Method) dialogs.ShowMethodEditor((Method)obj);
            else if (obj is ContextModel) dialogs.ShowModelSettingsDialog();
        }

        // A diagram or template opens in its document window; anything else opens its editor.
        private void OpenObject(object obj)
        {
            ModelProject project = Project;
            // Diagrams and templates need the project. Without one they do nothing, while model
            // objects still open their editors.
            if (obj is ModelDiagram && project != null)
                project.OpenDiagram((ModelDiagram)obj);
            else if (obj is ModelTemplate && project != null)
                TemplateDocumentFactoryService.Instance.OpenDocument(project, (ModelTemplate)obj);
            else if (obj is ModelObjectBase || obj is ContextModel)
                EditObject(obj);
        }

        #endregion

        #region Clipboard and delete

        private object[] SelectedModelObjects
        {
            get
            {
                List<object> result = new List<object>();
                foreach (Node node in tvModelExplorer.SelectedNodes)
                    if (node.Tag is ModelObjectBase)
                        result.Add(node.Tag);
                return result.ToArray();
            }
        }

        internal bool CopyToClipboardEnabled()
        {
            return SelectedModelObjects.Length > 0;
        }

        // What Copy took: copies of the selected classes, made as the diagram's paste between models
        // makes them (ModelActionProvider.CopyObjects), kept in a model of their own.
        private static List<object> copiedClasses;

        // The selected classes are copied for Paste, and their names, one a line, go to the clipboard.
        internal bool CopyToClipboard()
        {
            object[] objects = SelectedModelObjects;
            if (objects.Length == 0)
                return false;
            // Copies are made now, so later edits of the source classes do not change what Paste
            // adds.
            copiedClasses = Services.GetActionProvider(Model).CopyObjects(objects).Select(o => o.ModelObject).OfType<Class>().Cast<object>().ToList();
            Clipboard.SetText(string.Join(Environment.NewLine, objects.Select(o => o.ToString()).ToArray()));
            return true;
        }

        internal bool CutToClipboard()
        {
            // The delete runs only after a successful copy, and it still asks for confirmation. If
            // the user declines, the copy is kept.
            return CopyToClipboard() && DeleteNodes();
        }

        internal bool PasteFromClipboardEnabled()
        {
            return Model != null && copiedClasses != null && copiedClasses.Count > 0;
        }

        // New copies of the copied classes (with the associations between them) join the model
        // shown, with the storage they carry, as the diagram's paste adds them.
        internal bool PasteFromClipboard()
        {
            if (!PasteFromClipboardEnabled())
                return false;
            // The first copy's model is taken as the source for all the copies.
            ContextModel copy = ((Class)copiedClasses[0]).Model;
            // Each paste copies the kept classes again, so the same copy can be pasted more than
            // once.
            return Services.GetActionProvider(Model).PasteObjects(Services.GetActionProvider(copy).CopyObjects(copiedClasses), true);
        }

        internal bool GetDeleteNodesEnabled()
        {
            // A diagram or template can be deleted only as the focused node.
            return SelectedModelObjects.Length > 0 || SelectedObject is ModelDiagram || SelectedObject is ModelTemplate;
        }

        // Deletes the selected objects in one undo step, after the user confirms.
        internal bool DeleteNodes()
        {
            ContextModel model = Model;
            object[] objects = SelectedModelObjects;
            object selected = SelectedObject;
            if (model == null || (objects.Length == 0 && !(selected is ModelDiagram) && !(selected is ModelTemplate)))
                return false;
            if (!ServiceManager.Messages.AskQuestion(ServiceManager.Windows.DialogOwner, "Are you sure you want to delete the selected objects?"))
                return true;
            ModelProject project = Project;
            // A diagram or template is deleted alone, even when other nodes are selected. Its
            // document is removed first, and if that is refused, the item stays. Neither removal
            // is an undo step.
            if (selected is ModelDiagram)
            {
                if (project != null && !DiagramDocumentFactoryService.Current.RemoveDocument(project, (ModelDiagram)selected))
                    return true;
                model.Settings.Diagrams.Remove((ModelDiagram)selected);
                return true;
            }
            if (selected is ModelTemplate)
            {
                if (project != null && !TemplateDocumentFactory.Instance.RemoveDocument(project, (ModelTemplate)selected))
                    return true;
                model.Settings.Templates.Remove((ModelTemplate)selected);
                return true;
            }
            ModelActionProvider actions = model.GetActionProvider();
            try
            {
                Services.GetUndoHelper(model).ExecuteInTransaction("Delete", delegate
                {
                    bool deleted = false;
                    foreach (object obj in objects)
                        deleted |= actions.DeleteObject(obj, false);
                    return deleted;
                });
            }
            catch (Exception ex)
            {
                // A failed delete is reported, and the method still returns true.
                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex);
            }
            return true;
        }

        #endregion

        #region ISelectionProvider

        // Another view selected an object: its node is selected and shown.
        void ISelectionProvider.SelectObject(object obj)
        {
            Node node = obj != null ? FindNode(tvModelExplorer.Nodes, obj) : null;
            if (node == null)
                return;
            tvModelExplorer.SelectedNode = node;
            tvModelExplorer.EnsureDisplayed(node);
        }

        void ISelectionProvider.SelectObjects(object[] objects)
        {
            if (objects != null && objects.Length > 0)
                ((ISelectionProvider)this).SelectObject(objects[0]);
        }

        #endregion

        #region Tree events

        private void tvModelExplorer_AfterSelectionChanged(object sender, EventArgs e)
        {
            UpdateButtons();
            object selected = SelectedObject;
            if (Window != null)
                Window.SelectedObject = selected is Group ? null : selected;
            ContextModel model = Model;
            if (model != null && selected != null && !(selected is Group))
                Services.GetSelectionService(model).SelectObjects(this, new object[] { selected });
        }

        private void tvModelExplorer_DoubleClick(object sender, EventArgs e)
        {
            object selected = SelectedObject;
            if (selected != null && !(selected is Group))
                OpenObject(selected);
        }

        private void tvModelExplorer_Click(object sender, EventArgs e)
        {
            // Focus goes to the tree so that key handling and find-by-name work after a click.
            ActiveControl = tvModelExplorer;
        }

        private void tvModelExplorer_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            Node node = tvModelExplorer.GetNodeAt(e.Location);
            // A right click selects the node under the mouse, so the buttons and commands act on
            // it. On empty space the selection stays and the root menu is used.
            if (node != null)
                tvModelExplorer.SelectedNode = node;
            UpdateButtons();
            // The bar manager shows the tree's context menu on the button's release: the node's one.
            barManager.SetPopupContextMenu(tvModelExplorer, GetPopupMenu(node));
        }

        private void tvModelExplorer_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    DeleteNodes();
                    // Delete is marked handled even when nothing was deleted.
                    e.Handled = true;
                    break;
                case Keys.F2:
                    if (tvModelExplorer.SelectedNode != null)
                        tvModelExplorer.SelectedNode.BeginEdit();
                    e.Handled = true;
                    break;
                case Keys.Enter:
                    // Enter opens the node the same way a double click does.
                    tvModelExplorer_DoubleClick(sender, EventArgs.Empty);
                    e.Handled = true;
                    break;
            }
        }

        // Typing selects the next node whose text starts with what was typed within the last second.
        private void tvModelExplorer_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters such as Backspace or Enter are not added to the search text.
            if (char.IsControl(e.KeyChar))
                return;
            findText.Append(e.KeyChar);
            // Restarting the timer measures the pause from the last key.
            findTimer.Stop();
            findTimer.Start();
            // The search starts from the top each time, not from the current node.
            Node node = FindNodeByText(tvModelExplorer.Nodes, findText.ToString());
            if (node != null)
            {
                tvModelExplorer.SelectedNode = node;
                tvModelExplorer.EnsureDisplayed(node);
            }
            e.Handled = true;
        }

        private static Node FindNodeByText(NodeCollection nodes, string text)
        {
            foreach (Node node in nodes)
            {
                // Group captions never match, but their children are searched. The match is by
                // prefix, ignoring case in the current culture.
                if (node.Text.StartsWith(text, StringComparison.CurrentCultureIgnoreCase) && !(node.Tag is Group))
                    return node;
                Node found = FindNodeByText(node.Nodes, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        private void findTimer_Tick(object sender, EventArgs e)
        {
            findTimer.Stop();
            findText.Length = 0;
        }

        // Only model objects, diagrams and templates are renamed; the model keeps its file name.
        private void tvModelExplorer_BeforeLabelEdit(TreeControl tc, LabelEditEventArgs e)
        {
            object tag = e.Node.Tag;
            // The model node and everything that is neither a model object nor a diagram are
            // cancelled. A diagram is edited without its "(default)" suffix.
            if (!(tag is ModelObjectBase || tag is ModelDiagram) || tag is ContextModel)
                e.Cancel = true;
            else if (tag is ModelDiagram)
                e.Node.Text = ((ModelDiagram)tag).Name;
        }

        private void tvModelExplorer_AfterLabelEdit(TreeControl tc, LabelEditEventArgs e)
        {
            object tag = e.Node.Tag;
            // A null label means the edit was cancelled, so only the display text is restored.
            if (e.Label == null || Model == null)
            {
                e.Node.Text = GetText(tag);
                return;
            }
            string name = e.Label;
            try
            {
                ModelDiagram diagram = tag as ModelDiagram;
                // A diagram is renamed directly, outside undo. A model object is renamed as one
                // "Rename" undo step.
                if (diagram != null)
                    diagram.Name = name;
                else
                    Services.GetUndoHelper(Model).ExecuteInTransaction("Rename", delegate
                    {
                        ((ModelObjectBase)tag).Name = name;
                        return true;
                    });
            }
            catch (Exception ex)
            {
                // Cancel keeps the old label. The error message comes from the setter or the
                // transaction.
                e.Cancel = true;
                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex.Message);
            }
            // The text is rebuilt from the object, so suffixes return and a rejected name shows
            // the stored one.
            e.Node.Text = GetText(tag);
        }

        // A typed search ends when the tree changes shape.
        private void tvModelExplorer_BeforeCollapseOrExpand(TreeControl tc, CancelNodeEventArgs e)
        {
            // Expanding or collapsing ends any typed search.
            findTimer_Tick(this, EventArgs.Empty);
        }

        // Expanded groups stay expanded when the tree is rebuilt.
        private void tvModelExplorer_AfterCollapseOrExpand(TreeControl tc, NodeEventArgs e)
        {
            if (!(e.Node.Tag is Group))
                return;
            if (e.Node.Expanded)
                expandedGroups.Add(e.Node.Tag.ToString());
            else
                expandedGroups.Remove(e.Node.Tag.ToString());
        }

        // Model objects are dragged (onto a diagram) as the selected objects, and as their names.
        private void tvModelExplorer_NodeDrag(TreeControl tc, StartDragEventArgs e)
        {
            object[] objects = SelectedModelObjects;
            if (objects.Length == 0)
                return;
            DataObject data = new DataObject();
            // DataObject.SetData(Type, object) uses the type's full name as the format, so drop
            // targets read the objects by typeof(object[]).
            data.SetData(typeof(object[]), objects);
            data.SetText(string.Join(Environment.NewLine, objects.Select(o => o.ToString()).ToArray()));
            // Only Copy is offered, so nothing is removed from the model by a drag.
            tvModelExplorer.DoDragDrop(data, DragDropEffects.Copy);
        }

        // Files dropped on the explorer open in the shell (models, templates, queries).
        private void tvModelExplorer_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted, and DragOver repeats the same test.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void tvModelExplorer_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void tvModelExplorer_DragLeave(object sender, EventArgs e)
        {
            // Leaving during a drag also ends a typed search.
            findTimer_Tick(this, EventArgs.Empty);
        }

        private void tvModelExplorer_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files == null)
                return;
            foreach (string file in files)
                ServiceManager.UIShell.OpenEditor(file, null, Guid.Empty, null, null, null);
        }

        #endregion

        #region Menu items

        private void btRename_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (tvModelExplorer.SelectedNode != null)
                tvModelExplorer.SelectedNode.BeginEdit();
        }

        private void btDelete_ItemClick(object sender, ItemClickEventArgs e) { DeleteNodes(); }
        private void btCut_ItemClick(object sender, ItemClickEventArgs e) { CutToClipboard(); }
        private void btCopy_ItemClick(object sender, ItemClickEventArgs e) { CopyToClipboard(); }
        private void btPaste_ItemClick(object sender, ItemClickEventArgs e) { PasteFromClipboard(); }

        // Edit, Open Diagram and Open Template.
        private void btEdit_ItemClick(object sender, ItemClickEventArgs e)
        {
            object selected = SelectedObject;
            if (selected != null && !(selected is Group))
                OpenObject(selected);
        }

        private void btPropertiesContext_ItemClick(object sender, ItemClickEventArgs e)
        {
            EntityDeveloperModule.ActivatePropertiesToolWindow();
        }

        private void btOpenDiagram_ItemClick(object sender, ItemClickEventArgs e) { OpenObject(SelectedObject); }
        private void btOpenTemplate_ItemClick(object sender, ItemClickEventArgs e) { OpenObject(SelectedObject); }

        private void btSetDefaultDiagram_ItemClick(object sender, ItemClickEventArgs e)
        {
            ModelDiagram diagram = SelectedObject as ModelDiagram;
            if (diagram == null || Model == null)
                return;
            foreach (ModelDiagram d in Model.Settings.Diagrams)
                d.DefaultDiagram = d == diagram;
            RequestRefresh();
        }

        private void btEnabledTemplate_ItemClick(object sender, ItemClickEventArgs e)
        {
            ModelTemplate template = SelectedObject as ModelTemplate;
            if (template != null)
                InvokeCommand(template.IsUsed ? EdCommands.DisableTemplate : EdCommands.EnableTemplate);
        }

        private void btShareTemplate_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.MakeTemplateShared); }
        private void btCopyTemplate_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.CopyTemplateToModelFolder); }
        private void btMigrate_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.MigrateProperties); }
        private void btTransform_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.TransformClasses); }
        private void btValidate_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.Validate); }
        private void btProperties_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.ModelSettings); }
        private void btUpdateFromDatabase_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.UpdateFromDatabase); }
        private void btUpdateToDatabase_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.UpdateToDatabase); }
        private void btGenerateDatabaseScript_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.GenerateDatabaseScript); }
        private void btRegenerateStorage_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.RegenerateStorage); }
        private void btAddClass_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddClass); }
        private void btAddAssociation_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddAssociation); }
        private void btAddInheretence_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddInheritance); }
        private void btAddMethod_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddMethod); }
        private void btAddComlpexType_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddComplexType); }
        private void btAddEnumType_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddEnumType); }
        private void btAddDiagram_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddDiagram); }
        private void btAddTemplate_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddTemplate); }
        private void btAddTemplateFromFile_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddTemplateFromFile); }
        private void btAddBlankTemplate_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddBlankTemplate); }
        private void btAddProperty_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddProperty); }
        private void btAddEnumTypeMember_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddEnumMember); }
        private void btAddProcedure_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.StoreAddProcedure); }
        private void btSelectAssociation_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.SelectAssociation); }
        private void btSelectRelationCass_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.SelectRelationClass); }
        private void btSelectStorage_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.SelectStorage); }
        private void btCreateStorage_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.CreateStorage); }
        private void btFindInDiagrams_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.FindOnDiagrams); }
        private void btAddOnDiagram_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddOnDiagram); }
        private void btAddOnDiagramWithRelated_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.AddOnDiagramWithRelated); }
        private void btMappingDetails_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.MappingDetails); }
        private void btMethodResultTypeMappingDetails_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.ResultMappingDetails); }
        private void btConfigureBehavior_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.ConfigureBehaviour); }
        private void btAttributes_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.EditAttributes); }
        private void btPreviewData_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.RetrieveData); }
        private void btAddDefiningQuery_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.StoreAddDefiningQuery); }
        private void btAddCommandText_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.StoreAddCommandText); }
        private void btCreateClass_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.StoreCreateClass); }
        private void btCreateEntity_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.StoreAddTable); }
        private void btAddRelation_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.StoreAddConstraint); }
        private void btAddColumn_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.StoreAddColumn); }
        private void btAddParameter_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.StoreAddParameter); }
        private void btCreateMethod_ItemClick(object sender, ItemClickEventArgs e) { InvokeCommand(EdCommands.StoreCreateMethod); }

        #endregion

        // Rebuilds the tree after edits of the model (undo and redo included).
        private sealed class ExplorerChangeListener : INotificationListener
        {
            private readonly ModelExplorerControl owner;

            public ExplorerChangeListener(ModelExplorerControl owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Only finished changes and transaction ends rebuild the tree. RequestRefresh merges
            /// them into one rebuild.
            /// </summary>
            void INotificationListener.PorpertyChanging(DomModelPropertyChangingEventArgs e) { }
            void INotificationListener.PropertyChanged(DomModelPropertyChangedEventArgs e) { owner.RequestRefresh(); }
            void INotificationListener.ListChanged(DomModelCollectionChangedEventArgs e) { owner.RequestRefresh(); }
            void INotificationListener.TransactionStarting() { }
            void INotificationListener.TransactionStarted() { }
            void INotificationListener.TransactionEnding(TranscationEndingEventArgs e) { }
            void INotificationListener.TransactionEnded(TranscationEndedEventArgs e) { owner.RequestRefresh(); }
            void INotificationListener.EventGroupStarted() { }
            void INotificationListener.EventGroupEnded() { }
        }
    }
}
