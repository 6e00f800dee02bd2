/*
 * Shows a loaded context model as a tree, with a root node for the model and group nodes for
 * classes, associations, inheritances and optionally methods. Toolbar buttons, popup menus, key
 * presses and mouse gestures become model actions through ActionProvider and DialogProvider. Each
 * node's Tag decides its kind via GetSelectedItemType, and that kind picks the popup menu, the
 * editor dialog, whether the label can be renamed and what object SelectedNodeChanged sends.
 * Diagram must be assigned before ContextModel, and ContextModel before NotificationMediator,
 * because each setter uses the value set before it. The mouseDown, lableChanged and
 * isLabelChangedSelect flags are shared by the mouse, expand/collapse and double-click handlers,
 * so double-clicking a class or model node opens its editor instead of toggling it.
 */
namespace EntityDeveloper
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraBars.Docking;

    using Devart.Diagram;
    using EntityDeveloper.Properties;
    using Devart.ObjectModel;

    /// <summary>
    /// Summary description for ProjectExplorerControl.
    /// </summary>
    public partial class ProjectExplorerControl : UserControl
    {
        /// <summary>
        /// Win32 tree-view message that starts in-place label editing on the item whose handle is
        /// passed as lparam; treeView_BeforeLabelEdit posts it to restart an edit.
        /// </summary>
        private const int TVM_EDITLABEL = 0x110E;

        private TreeView treeView;
        private IContainer components;
        private ImageList ilClasses;
        /// <summary>
        /// Model shown in the tree; null when nothing is loaded, and most handlers check it before
        /// acting.
        /// </summary>
        private LinqContextModel contextModel;
        private BarManager barManager;
        private DockPanel properties;
        private Diagram diagram;
        private NotificationMediator notificationMediator;
        private BarDockControl barDockControl;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarDockControl barDockControlBottom;
        private Bar barTools;
        private DevExpress.XtraBars.BarButtonItem btAddClass;
        private DevExpress.XtraBars.BarButtonItem btAddAssociation;
        private DevExpress.XtraBars.BarButtonItem btAddInheritance;
        private DevExpress.XtraBars.BarButtonItem btProperties;
        private DevExpress.XtraBars.BarButtonItem btValidate;
        private DevExpress.XtraBars.BarButtonItem btAddProperty;
        private DevExpress.XtraBars.BarButtonItem btEdit;
        private DevExpress.XtraBars.BarButtonItem btRename;
        private DevExpress.XtraBars.BarButtonItem btDelete;
        private DevExpress.XtraBars.PopupMenu pmRoot;
        private DevExpress.XtraBars.PopupMenu pmClasses;
        private DevExpress.XtraBars.PopupMenu pmProperties;
        private DevExpress.XtraBars.PopupMenu pmAssociations;
        private DevExpress.XtraBars.PopupMenu pmInheretences;
        private PropertiesControl propertiesControl;
        private BarButtonItem btPropertiesContext;
        /// <summary>
        /// Backing delegate for SelectedNodeChanged, invoked from AfterSelect and NodeMouseClick
        /// with the model object behind the selected node.
        /// </summary>
        private EventHandler<NotificationEventArgs> selectedNodeChanged;
        /// <summary>
        /// Built by the NotificationMediator setter from the mediator, the tree, the current model
        /// and this control.
        /// </summary>
        private EntityDeveloper.NotificationEventHandler nsNotificationEventHandler;
        private PopupMenu pmContext;
        private BarButtonItem btAddClassRoot;
        private BarButtonItem btAddAssociationRoot;
        private BarButtonItem btAddInheritanceRoot;
        /// <summary>
        /// True from a mouse press on the tree until the next expand/collapse finishes or a key is
        /// pressed, so the expand/collapse handlers apply the double-click rules only to
        /// mouse-driven toggles.
        /// </summary>
        private bool mouseDown = false;
        /// <summary>
        /// Set true by a single click on a class or model node, flipped by a double click, and
        /// cleared after a mouse-driven toggle; while it is false, BeforeExpand/BeforeCollapse
        /// cancel the toggle.
        /// </summary>
        bool lableChanged = true;
        /// <summary>
        /// Tells treeView_DoubleClick whether to open the editor; it is cleared when a mouse toggle
        /// of a class or model node was allowed, and reset to true after every double click.
        /// </summary>
        bool isLabelChangedSelect = true;
        BarButtonItem btAddMethodContextRoot;
        BarButtonItem btAddMethodRoot;
        PopupMenu pmMehods;

        /// <summary>
        /// Queues a message to the tree view's window and returns without waiting for it to be
        /// handled.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr PostMessage(HandleRef hwnd, int msg, int wparam, IntPtr lparam);

        public ProjectExplorerControl()
        {
            InitializeComponent();
        }

        internal LinqContextModel ContextModel
        {
            get
            {
                return this.contextModel;
            }

            set
            {
                // Reassigning the current model does nothing; a new non-null model rebuilds the
                // tree, while null clears everything. Diagram must already be set, since its
                // diagram control is dereferenced here.
                if (this.contextModel != value && value != null)
                {
                    this.contextModel = value;
                    // Removing before adding keeps a single MouseUp subscription when one model
                    // replaces another.
                    this.diagram.ViewService.DrawService.DiagramControl.MouseUp -= new MouseEventHandler(diagramControl_MouseUp);

                    this.SetModel();
                    // The association and inheritance buttons are not enabled here; SetModel(bool)
                    // enables them from the model's capabilities.
                    this.btAddClass.Enabled = true;
                    this.btAddMethodContextRoot.Enabled = true;
                    this.btAddMethodRoot.Enabled = true;
                    this.btAddClassRoot.Enabled = true;
                    this.btProperties.Enabled = true;
                    this.btPropertiesContext.Enabled = true;
                    this.btValidate.Enabled = true;
                    // Reset so the first mouse toggle of a class or model node in the new tree is
                    // not cancelled by a leftover false value.
                    this.lableChanged = true;

                    this.contextModel.ContextModelModified += new ContextModelModifiedEventHandler(this.OnModelModified);
                    this.diagram.ViewService.DrawService.DiagramControl.MouseUp += new MouseEventHandler(diagramControl_MouseUp);
                }
                else if (value == null)
                {
                    // Without a model no node kinds exist, so the tree is emptied and the model
                    // commands are disabled.
                    this.treeView.Nodes.Clear();
                    btAddClass.Enabled = false;
                    btAddClassRoot.Enabled = false;
                    btProperties.Enabled = false;
                    btPropertiesContext.Enabled = false;
                    btAddAssociation.Enabled = false;
                    btAddAssociationRoot.Enabled = false;
                    btAddInheritance.Enabled = false;
                    btAddInheritanceRoot.Enabled = false;
                    btValidate.Enabled = false;
                    btAddMethodContextRoot.Enabled = false;
                    btAddMethodRoot.Enabled = false;
                    // The root menu becomes the right-click menu again, because ShowClasPopupMenu
                    // only runs on a later selection change.
                    this.barManager.SetPopupContextMenu(this.treeView, this.pmRoot);
                    this.contextModel = null;
                    // The mediator is dropped with the model, so the next NotificationMediator
                    // assignment builds a fresh handler even when the same mediator object is
                    // passed again.
                    this.notificationMediator = null;
                }
            }
        }

        internal Diagram Diagram
        {
            get { return this.diagram; }
            set { this.diagram = value; }
        }

        internal PropertiesControl PropertiesControl
        {
            get { return this.propertiesControl; }
            set { this.propertiesControl = value; }
        }

        internal DockPanel Properties
        {
            get { return this.properties; }
            set { this.properties = value; }
        }

        internal NotificationMediator NotificationMediator
        {
            get { return this.notificationMediator; }
            set
            {
                // Only a different non-null mediator has any effect; null is ignored here and
                // cleared only through ContextModel = null.
                if (this.notificationMediator != value && value != null)
                {
                    this.notificationMediator = value;
                    this.notificationMediator.RemoveListener(this.nsNotificationEventHandler);
                    // The handler captures the contextModel current at this moment, so a model
                    // assigned later reaches it only if the mediator is reassigned afterwards.
                    this.nsNotificationEventHandler =
                        new EntityDeveloper.NotificationEventHandler(
                            this.notificationMediator,
                            this.treeView,
                            this.contextModel,
                            this);
                }
            }
        }

        private void SetModel()
        {
            this.treeView.Nodes.Clear();
            // Image indexes follow the ilClasses order: 0 Layout, 1 Class, 2 Associations, 3
            // Inheritance.
            TreeNode root = this.treeView.Nodes.Add("Root", this.contextModel.Name, 0, 0);
            // Group nodes carry string tags, which GetSelectedItemType classifies as None. They
            // therefore get the root menu, no renaming and no SelectedNodeChanged notification.
            root.Nodes.Add("Classes", "Classes", 1, 1).Tag = "1";
            root.Nodes.Add("Associations", "Associations", 2, 2).Tag = "2";
            root.Nodes.Add("Inheritances", "Inheritances", 3, 3).Tag = "3";
            root.Tag = this.contextModel;
            // Selecting the root here fires AfterSelect, unlike SetSelectedNode. That assigns the
            // model's popup menu and tells listeners about the model.
            this.treeView.SelectedNode = root;

            // The sorter is created once and kept for every later model.
            if (this.treeView.TreeViewNodeSorter == null)
            {
                this.treeView.TreeViewNodeSorter = new Sorter();
            }

            root.Expand();
        }

        /// <summary>
        /// Chooses the menu the bar manager shows on the next right-click on the tree. It runs on
        /// every selection change, so the menu follows the selected node's tag. Group nodes, a
        /// missing model and a missing node all fall to the default root menu.
        /// </summary>
        private void ShowClasPopupMenu(TreeNode fromNode)
        {
            switch (this.GetSelectedItemType(fromNode))
            {
                case SelectedItemType.Association:
                    this.barManager.SetPopupContextMenu(this.treeView, this.pmAssociations);
                    break;

                case SelectedItemType.Inheritance:
                    this.barManager.SetPopupContextMenu(this.treeView, this.pmInheretences);
                    break;

                case SelectedItemType.Property:
                    this.barManager.SetPopupContextMenu(this.treeView, this.pmProperties);
                    break;

                case SelectedItemType.Class:
                    this.barManager.SetPopupContextMenu(this.treeView, this.pmClasses);
                    break;

                case SelectedItemType.Model:
                    this.barManager.SetPopupContextMenu(this.treeView, this.pmContext);
                    break;
                case SelectedItemType.Method:
                    this.barManager.SetPopupContextMenu(this.treeView, this.pmMehods);
                    break;
                default:
                    this.barManager.SetPopupContextMenu(this.treeView, this.pmRoot);
                    break;
            }
        }

        private void ShowPopupMenu(TreeNode fromNode)
        {
            Point point = new Point();

            // Places the menu just under the node. For example, bounds at (20, 40) with height 16
            // give client point (20, 56), which is then converted to screen coordinates. Without a
            // model the point stays (0, 0).
            if (this.contextModel != null)
            {
                point = this.treeView.PointToScreen(
                    new System.Drawing.Point(fromNode.Bounds.Location.X, fromNode.Bounds.Location.Y + fromNode.Bounds.Height));
            }

            // A result of None has no case, so the Apps key shows nothing when no model is loaded
            // or a group node is selected.
            switch (this.GetSelectedItemType(fromNode))
            {
                case SelectedItemType.Association:
                    this.pmAssociations.ShowPopup(this.barManager, point);
                    break;

                case SelectedItemType.Inheritance:
                    this.pmInheretences.ShowPopup(this.barManager, point);
                    break;

                case SelectedItemType.Property:
                    this.pmProperties.ShowPopup(this.barManager, point);
                    break;

                case SelectedItemType.Class:
                    this.pmClasses.ShowPopup(this.barManager, point);
                    break;

                case SelectedItemType.Model:
                    this.pmContext.ShowPopup(this.barManager, point);
                    break;
                case SelectedItemType.NoSelectedItem:
                    this.pmRoot.ShowPopup(this.barManager, point);
                    break;
                case SelectedItemType.Method:
                    this.pmMehods.ShowPopup(this.barManager, point);
                    break;
            }
        }

        /// <summary>
        /// Opens the editor dialog for the node's kind, casting the Tag to it. The model case
        /// passes the control's own model, and any other kind is ignored.
        /// </summary>
        private void OnEditModel(TreeNode selectedmodel)
        {
            switch (this.GetSelectedItemType(selectedmodel))
            {
                case SelectedItemType.Class:
                    DialogProvider.ShowClassEditor((LinqClass)selectedmodel.Tag);
                    break;

                case SelectedItemType.Association:
                    DialogProvider.ShowAssociationEditor((LinqAssociation)selectedmodel.Tag);
                    break;

                case SelectedItemType.Inheritance:
                    DialogProvider.ShowInheritanceEditor((LinqInheritance)selectedmodel.Tag);
                    break;

                case SelectedItemType.Property:
                    DialogProvider.ShowPropertyEditor((LinqProperty)selectedmodel.Tag);
                    break;

                case SelectedItemType.Model:
                    DialogProvider.ShowModelPropertiesDialog(this.contextModel);
                    break;
                case SelectedItemType.Method:
                    DialogProvider.ShowMethodEditor((LinqMethod)selectedmodel.Tag);
                    break;

            }
        }

        /// <summary>
        /// Returns None, not NoSelectedItem, when no model is loaded or no node is given, so
        /// callers treat both as "nothing to act on".
        /// </summary>
        private SelectedItemType GetSelectedItemType(TreeNode selectedModel)
        {
            if (this.contextModel != null && selectedModel != null)
            {
                return GetSelectedItemType(selectedModel.Tag);
            }

            return SelectedItemType.None;
        }

        /// <summary>
        /// The type tests run in order and are false for null, so null is reached only at the
        /// NoSelectedItem check. Any other object, such as a group node's string tag, gives None.
        /// </summary>
        internal static SelectedItemType GetSelectedItemType(object obySelected)
        {
            if (obySelected is LinqClass)
            {
                return SelectedItemType.Class;
            }

            if (obySelected is LinqAssociation)
            {
                return SelectedItemType.Association;
            }

            if (obySelected is LinqInheritance)
            {
                return SelectedItemType.Inheritance;
            }

            if (obySelected is LinqProperty)
            {
                return SelectedItemType.Property;
            }

            if (obySelected is LinqContextModel)
            {
                return SelectedItemType.Model;
            }

            if (obySelected is LinqMethod)
            {
                return SelectedItemType.Method;
            }

            if (obySelected == null)
            {
                return SelectedItemType.NoSelectedItem;
            }

            return SelectedItemType.None;
        }

        /// <summary>
        /// Changes the selection without running treeView_AfterSelect, so neither the popup menu
        /// nor SelectedNodeChanged reacts. The handler is re-attached even though nothing here can
        /// fail between the two steps.
        /// </summary>
        internal void SetSelectedNode(TreeNode node)
        {
            if (this.treeView != null)
            {
                this.treeView.AfterSelect -= new TreeViewEventHandler(this.treeView_AfterSelect);
                this.treeView.SelectedNode = node;
                this.treeView.AfterSelect += new TreeViewEventHandler(this.treeView_AfterSelect);
            }
        }

        /// <summary>
        /// Maps a node to the object listeners should see. Model items give their tag, the root or
        /// a tagless node gives the whole model, and group nodes or a missing model give null,
        /// which suppresses the notification.
        /// </summary>
        private object GetModelItem(TreeNode selectedmodel)
        {
            switch (this.GetSelectedItemType(selectedmodel))
            {
                case SelectedItemType.Class:
                case SelectedItemType.Association:
                case SelectedItemType.Inheritance:
                case SelectedItemType.Property:
                case SelectedItemType.Method:
                    return selectedmodel.Tag;
                case SelectedItemType.Model:
                case SelectedItemType.NoSelectedItem:
                    return this.contextModel;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only classes, properties, methods and the model root may be renamed; associations,
        /// inheritances and group nodes turn in-place editing off.
        /// </summary>
        private void SetLabelEdit(TreeNode selectedNode)
        {
            switch (this.GetSelectedItemType(selectedNode))
            {
                case SelectedItemType.Class:
                case SelectedItemType.Property:
                case SelectedItemType.Model:
                case SelectedItemType.Method:
                    this.treeView.LabelEdit = true;
                    break;
                default:
                    this.treeView.LabelEdit = false;
                    break;
            }
        }

        /// <summary>
        /// Writes the new label to the model object's Name. The Tag is cast to ModelObjectBase, so
        /// only model-object nodes may reach here.
        /// </summary>
        private void EndRenameTreeNode(NodeLabelEditEventArgs e)
        {
            try
            {
                ((ModelObjectBase)e.Node.Tag).Name = e.Label;
                // Cancelling stops the tree view from writing the typed text into the node itself
                // once the name has been written to the model, and EndEdit(false) closes the edit
                // box.
                e.CancelEdit = true;
                e.Node.EndEdit(false);
                this.treeView.LabelEdit = false;
            }
            catch (InvalidOperationException ex)
            {
                // A Name setter that throws InvalidOperationException gets its message shown.
                // Editing then restarts on the selected node so the user can correct the label.
                // Other exception types are not caught here.
                System.Windows.Forms.MessageBox.Show(
                    ex.Message, "Entity Developer for dotConnect", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
                e.CancelEdit = true;
                this.treeView.SelectedNode.BeginEdit();
            }
        }

        private void SetModel(bool isRead)
        {
            // Association and inheritance commands on both the toolbar and the menus follow the
            // model's CanAdd flags.
            this.btAddInheritance.Enabled = this.contextModel.CanAddInheritances;
            this.btAddInheritanceRoot.Enabled = this.contextModel.CanAddInheritances;
            this.btAddAssociation.Enabled = this.contextModel.CanAddAssociations;
            this.btAddAssociationRoot.Enabled = this.contextModel.CanAddAssociations;

            // The utility is given the root node, the model, the "Methods" key and image 6
            // (Methods.png). Its boolean result decides whether both method commands are shown and
            // enabled or hidden and disabled.
            if (EntityDeveloper.Utils.AddNodeIsNotNull(
                this.treeView.Nodes["Root"], this.contextModel, "Methods", 6, 6))
            {
                this.btAddMethodContextRoot.Enabled = true;
                this.btAddMethodRoot.Enabled = true;
                this.btAddMethodContextRoot.Visibility = BarItemVisibility.Always;
                this.btAddMethodRoot.Visibility = BarItemVisibility.Always;
            }
            else
            {
                this.btAddMethodContextRoot.Enabled = false;
                this.btAddMethodRoot.Enabled = false;
                this.btAddMethodContextRoot.Visibility = BarItemVisibility.Never;
                this.btAddMethodRoot.Visibility = BarItemVisibility.Never;
            }

            // Enabled mirrors the result above, so this index assumes a "Methods" node exists
            // under Root whenever the utility returned true. Tag "4" makes it another group node.
            if (this.btAddMethodContextRoot.Enabled)
            {
                this.treeView.Nodes["Root"].Nodes["Methods"].Tag = "4";
            }
        }

        /// <summary>
        /// Add-command handlers share one pattern: any exception from the action is caught and
        /// shown in an error box instead of escaping the click.
        /// </summary>
        private void btAddClass_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                ActionProvider.AddNewClass(this.contextModel);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Entity Developer for dotConnect", System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void btAddAssociation_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // The diagram is passed along with the model.
                ActionProvider.AddAssociation(this.contextModel,this.diagram);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Entity Developer for dotConnect", System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void btAddInheritance_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // The new inheritance is only attached to the model here; ActionProvider receives
                // it together with the diagram.
                LinqInheritance newInheritance =
                    new LinqInheritance { ContextModel = this.contextModel };
                ActionProvider.AddInheritance(newInheritance, this.diagram);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Entity Developer for dotConnect", System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void btAddMethod_Click(object sender, ItemClickEventArgs e)
        {
            try 
            {
                // The new method is only attached to the model and handed to the method editor.
                LinqMethod newMethod = new LinqMethod { ContextModel = this.contextModel };
                DialogProvider.ShowMethodEditor(newMethod);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Entity Developer for dotConnect", System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void btProperties_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Unlike the add commands, this call has no error handling, so an exception from the
            // dialog propagates.
            DialogProvider.ShowProjectPropertiesDialog(this.contextModel, false);
        }

        private void btAddProperty_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Reached from the class menu, so the selected tag is expected to be a LinqClass.
                // Any other tag throws an invalid cast, which the catch below reports like any
                // other failure.
                ActionProvider.AddNewProperty((LinqClass)this.treeView.SelectedNode.Tag);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Entity Developer for dotConnect", System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void btEdit_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.OnEditModel(this.treeView.SelectedNode);
        }

        private void btPropertiesContext_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // An auto-hidden panel is not restored; only its activation below is applied.
            if (this.properties.Visibility != DockVisibility.AutoHide)
            {
                this.properties.Restore();
            }

            this.properties.DockManager.ActivePanel = this.properties;

            if (propertiesControl != null)
            {
                propertiesControl.Focus();
            }

        }

        private void btDelete_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Deletes whatever object the selected node carries, with no confirmation here.
            ActionProvider.DeleteObject(this.contextModel, this.treeView.SelectedNode.Tag);
        }

        private void btRename_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // LabelEdit must be on before BeginEdit starts the editor. treeView_BeforeLabelEdit
            // still runs for method nodes.
            this.treeView.LabelEdit = true;
            this.treeView.SelectedNode.BeginEdit();
        }

        private void btValidate_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Errors and warnings are collected separately; either list being non-empty opens the
            // list dialog.
            List<string> errors = this.contextModel.GetModelErrors();
            List<string> warnings = this.contextModel.GetModelWarnings();

            if (errors.Count > 0 || warnings.Count > 0)
            {
                ErrorListDialog dlg = new ErrorListDialog(errors, warnings);
                dlg.ShowDialog();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("The model is valid. No errors found.", "Entity Developer for dotConnect", System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Information);
            }
        }



        /// <summary>
        /// Handles both BeforeExpand and BeforeCollapse. On a double click on a class label,
        /// MouseDown flips lableChanged from true to false, so the toggle is cancelled and
        /// isLabelChangedSelect becomes true, letting DoubleClick open the editor. After a
        /// single-click toggle, lableChanged is false, so a second click flips it to true: the
        /// toggle goes ahead and DoubleClick skips the editor.
        /// </summary>
        private void treeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            if (this.mouseDown)
            {
                if (e.Node.Tag is LinqClass ||  e.Node.Tag is LinqContextModel)
                {
                    this.isLabelChangedSelect = !lableChanged;
                    e.Cancel = !lableChanged;
                    return;
                }
                else
                {
                    this.isLabelChangedSelect = true;
                }
            }
        }

        /// <summary>
        /// Handles both AfterExpand and AfterCollapse. A mouse toggle also selects the toggled
        /// node. For class or model nodes it clears lableChanged so that a following second click
        /// counts as the second half of a double toggle.
        /// </summary>
        private void treeView_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            if (this.mouseDown)
            {
                this.treeView.SelectedNode = e.Node;

                if ((e.Node.Tag is LinqClass || e.Node.Tag is LinqContextModel) )
                {
                    this.lableChanged = false;
                }
            }
            // Cleared whatever the cause, so a later keyboard or programmatic toggle skips the
            // rules above.
            this.mouseDown = false;
        }

        private void treeView_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // A method node can show text other than its name (its signature after a cancelled
            // edit). The first edit attempt swaps in the plain name and is cancelled. A posted
            // TVM_EDITLABEL then restarts editing after this event returns, and that second
            // attempt finds text equal to Name and proceeds.
            if(e.Node.Tag is LinqMethod)
            {
                if (e.Node.Text != ((LinqMethod)e.Node.Tag).Name)
                {
                    e.Node.Text = ((LinqMethod)e.Node.Tag).Name;
                    e.CancelEdit = true;
                    PostMessage(new HandleRef(this.treeView, this.treeView.Handle), TVM_EDITLABEL, 0, e.Node.Handle);
                }
            }
        }

        private void treeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // A null label means the edit ended without a new label, so nothing is renamed.
            if (e.Label != null)
            {
                this.EndRenameTreeNode(e);
            }
            else
            {
                if (e.Node.Tag is LinqMethod)
                {
                    // After an abandoned edit, a method node goes back to showing its full
                    // signature.
                    e.Node.Text = ((LinqMethod)e.Node.Tag).MethodSignature; 
                }
            }
        }

        /// <summary>
        /// Every selection change retargets the right-click menu and sends the model object behind
        /// the node to SelectedNodeChanged listeners; group nodes send nothing.
        /// </summary>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.ShowClasPopupMenu(this.treeView.SelectedNode);

            var selectedModel = GetModelItem(this.treeView.SelectedNode);
            if (selectedModel != null && selectedNodeChanged != null)
            {
                selectedNodeChanged(this, new NotificationEventArgs(selectedModel));
            }
        }

        private void treeView_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode selectedNode = this.treeView.GetNodeAt(e.X, e.Y);

            // Pressing a different node selects it at once, so AfterSelect sets the matching menu
            // before a right-click menu opens. Label editing is switched off so that this click
            // does not start a rename.
            if (selectedNode != null && this.treeView.SelectedNode != selectedNode)
            {
                this.treeView.SelectedNode = selectedNode;
                this.treeView.LabelEdit = false;
            }
            else if (this.contextModel != null)
            {
                // Pressing the already selected node enables label editing for its kind, which
                // lets the tree view start an in-place rename on that click.
                if (this.treeView.SelectedNode != null)
                {
                    this.SetLabelEdit(this.treeView.SelectedNode);
                }
            }

            this.mouseDown = true;

            if (this.contextModel != null && this.treeView.SelectedNode != null)
            {
                if (this.treeView.SelectedNode.Tag is LinqClass || this.treeView.SelectedNode.Tag is LinqContextModel)
                {
                    // Counts clicks only on class and model nodes: a single click arms
                    // lableChanged, and a double click flips it. BeforeExpand/BeforeCollapse then
                    // use it as traced there.
                    if (e.Clicks == 1)
                    {
                        this.lableChanged = true;
                    }
                    if (e.Clicks == 2)
                    {
                        this.lableChanged = !lableChanged;
                    }
                }
            }
        }

        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Re-sends the selected node's object even when the selection did not change, which
            // AfterSelect alone would not do. MouseDown has already selected the clicked node by
            // now.
            var selectedModel = GetModelItem(this.treeView.SelectedNode);
            if (selectedModel != null && selectedNodeChanged != null)
            {
                selectedNodeChanged(this, new NotificationEventArgs(selectedModel));
            }

            // A click on the model root redraws the whole tree.
            if (this.treeView.SelectedNode.Tag is LinqContextModel)
            {
                this.treeView.Refresh();
            }
        }

        private void treeView_DoubleClick(object sender, EventArgs e)
        {
            // Opens the editor unless a mouse toggle of a class or model node was just allowed;
            // the flag is then re-armed for the next double click.
            if (isLabelChangedSelect)
            {
                this.OnEditModel(((TreeView)sender).SelectedNode);
            }
            this.isLabelChangedSelect = true;

            if (((TreeView)sender).SelectedNode != null && ((TreeView)sender).SelectedNode.Tag is LinqContextModel)
            {
                this.treeView.Refresh();
            }
        }

        private void treeView_KeyDown(object sender, KeyEventArgs e)
        {
            // Keyboard input ends any mouse gesture, so a keyboard expand or collapse is not
            // treated as part of a double click.
            this.mouseDown = false;
            var selectedModel = GetModelItem(this.treeView.SelectedNode);

            // KeyData includes modifiers, so Shift+Delete or Ctrl+F2 match no case.
            switch (e.KeyData)
            {
                case Keys.Apps:
                    {
                        ShowPopupMenu(this.treeView.SelectedNode);
                        break;
                    }
                case Keys.F2:
                    {
                        // F2 renames only node kinds that SetLabelEdit allows.
                        this.SetLabelEdit(this.treeView.SelectedNode);
                        if (this.treeView.LabelEdit)
                        {
                            this.treeView.SelectedNode.BeginEdit();
                        }
                        break;
                    }
                case Keys.Delete:
                    {
                        // The model root and nodes mapped to no object are never deleted from the
                        // keyboard.
                        if (selectedModel != null && !(selectedModel is LinqContextModel))
                        {
                            ActionProvider.DeleteObject(this.contextModel, this.treeView.SelectedNode.Tag);
                        }
                        break;
                    }
                case Keys.Return:
                    {
                        this.OnEditModel(this.treeView.SelectedNode);
                        break;
                    }
                // The numeric-keypad asterisk expands the whole subtree of the model root or a
                // class.
                case Keys.Multiply:
                    {
                        if (selectedModel is LinqContextModel || selectedModel is LinqClass)
                        {
                            this.treeView.SelectedNode.ExpandAll();
                        }
                        break;
                    }
            }
        }

        private void diagramControl_MouseUp(object sender, MouseEventArgs e)
        {
            // After a mouse release on the diagram, a properties grid still showing a method is
            // switched to the context model.
            if (this.propertiesControl != null && this.propertiesControl.SelectedObject is LinqMethod)
            {
                this.propertiesControl.SelectedObject = this.contextModel;
            }
        }

        /// <summary>
        /// Synchronized accessors lock on this instance while a handler is added or removed.
        /// </summary>
        internal event EventHandler<NotificationEventArgs> SelectedNodeChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.selectedNodeChanged += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.selectedNodeChanged -= value;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are disposed only on an explicit dispose, not from a
            // finalizer.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectExplorerControl));
            DevExpress.Utils.SuperToolTip btAddClassSuperTip = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipItem toolTipItem7 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip btAddAssociationSuperTip = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipItem toolTipItem8 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip btAddInheritanceSuperTip = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipItem toolTipItem9 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip btAddMethodSuperTip = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipItem toolTipItem10 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip btPropertiesSuperTip = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipItem toolTipItem11 = new DevExpress.Utils.ToolTipItem();
            this.treeView = new System.Windows.Forms.TreeView();
            this.ilClasses = new System.Windows.Forms.ImageList(this.components);
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.pmRoot = new DevExpress.XtraBars.PopupMenu(this.components);
            this.btAddClassRoot = new DevExpress.XtraBars.BarButtonItem();
            this.btAddAssociationRoot = new DevExpress.XtraBars.BarButtonItem();
            this.btAddInheritanceRoot = new DevExpress.XtraBars.BarButtonItem();
            this.btAddMethodRoot = new DevExpress.XtraBars.BarButtonItem();
            this.btValidate = new DevExpress.XtraBars.BarButtonItem();
            this.btPropertiesContext = new DevExpress.XtraBars.BarButtonItem();
            this.barTools = new DevExpress.XtraBars.Bar();
            this.btAddClass = new DevExpress.XtraBars.BarButtonItem();
            this.btAddAssociation = new DevExpress.XtraBars.BarButtonItem();
            this.btAddInheritance = new DevExpress.XtraBars.BarButtonItem();
            this.btAddMethodContextRoot = new DevExpress.XtraBars.BarButtonItem();
            this.btProperties = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControl = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.btAddProperty = new DevExpress.XtraBars.BarButtonItem();
            this.btEdit = new DevExpress.XtraBars.BarButtonItem();
            this.btRename = new DevExpress.XtraBars.BarButtonItem();
            this.btDelete = new DevExpress.XtraBars.BarButtonItem();
            this.pmClasses = new DevExpress.XtraBars.PopupMenu(this.components);
            this.pmProperties = new DevExpress.XtraBars.PopupMenu(this.components);
            this.pmAssociations = new DevExpress.XtraBars.PopupMenu(this.components);
            this.pmInheretences = new DevExpress.XtraBars.PopupMenu(this.components);
            this.pmContext = new DevExpress.XtraBars.PopupMenu(this.components);
            this.pmMehods = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmClasses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmAssociations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmInheretences)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmContext)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmMehods)).BeginInit();
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.HideSelection = false;
            this.treeView.ImageIndex = 0;
            this.treeView.ImageList = this.ilClasses;
            this.treeView.Location = new System.Drawing.Point(0, 26);
            this.treeView.Name = "tvProjectExplorer";
            this.barManager.SetPopupContextMenu(this.treeView, this.pmRoot);
            this.treeView.SelectedImageIndex = 0;
            this.treeView.ShowNodeToolTips = true;
            this.treeView.Size = new System.Drawing.Size(276, 267);
            this.treeView.TabIndex = 0;
            this.treeView.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCollapse);
            this.treeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_AfterLabelEdit);
            this.treeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeCollapse);
            this.treeView.DoubleClick += new System.EventHandler(this.treeView_DoubleClick);
            this.treeView.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeCollapse);
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseDown);
            this.treeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
            this.treeView.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_BeforeLabelEdit);
            this.treeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeView_KeyDown);
            this.treeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCollapse);
            // 
            // ilClasses
            // 
            this.ilClasses.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilClasses.ImageStream")));
            this.ilClasses.TransparentColor = System.Drawing.Color.Transparent;
            this.ilClasses.Images.SetKeyName(0, "Layout.png");
            this.ilClasses.Images.SetKeyName(1, "Class.png");
            this.ilClasses.Images.SetKeyName(2, "Associations.png");
            this.ilClasses.Images.SetKeyName(3, "Inheritance.png");
            this.ilClasses.Images.SetKeyName(4, "KeyProperty.png");
            this.ilClasses.Images.SetKeyName(5, "Property.png");
            this.ilClasses.Images.SetKeyName(6, "Methods.png");
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.barTools});
            this.barManager.DockControls.Add(this.barDockControl);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btAddClass,
            this.btAddAssociation,
            this.btAddInheritance,
            this.btProperties,
            this.btValidate,
            this.btAddProperty,
            this.btEdit,
            this.btRename,
            this.btDelete,
            this.btPropertiesContext,
            this.btAddClassRoot,
            this.btAddAssociationRoot,
            this.btAddInheritanceRoot,
            this.btAddMethodContextRoot,
            this.btAddMethodRoot});
            this.barManager.MaxItemId = 37;
            this.barManager.UseAltKeyForMenu = false;
            this.barManager.UseF10KeyForMenu = false;
            // 
            // pmRoot
            // 
            this.pmRoot.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddClassRoot),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddAssociationRoot),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddInheritanceRoot),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddMethodRoot),
            new DevExpress.XtraBars.LinkPersistInfo(this.btValidate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
            this.pmRoot.Manager = this.barManager;
            this.pmRoot.Name = "pmRoot";
            // 
            // btAddClassRoot
            // 
            this.btAddClassRoot.Caption = "Add &Class";
            this.btAddClassRoot.Description = "Add Class to Context Model";
            this.btAddClassRoot.Enabled = false;
            this.btAddClassRoot.Glyph = global::EntityDeveloper.Properties.Resources.Addclass;
            this.btAddClassRoot.Id = 30;
            this.btAddClassRoot.Name = "btAddClass";
            this.btAddClassRoot.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddClass_ItemClick);
            // 
            // btAddAssociationRoot
            // 
            this.btAddAssociationRoot.Caption = "Add &Association";
            this.btAddAssociationRoot.Description = "Add Associations to Context Model";
            this.btAddAssociationRoot.Enabled = false;
            this.btAddAssociationRoot.Glyph = global::EntityDeveloper.Properties.Resources.AddAssaciations;
            this.btAddAssociationRoot.Id = 31;
            this.btAddAssociationRoot.Name = "btAddAssociation";
            this.btAddAssociationRoot.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddAssociation_Click);
            // 
            // btAddInheritanceRoot
            // 
            this.btAddInheritanceRoot.Caption = "Add &Inheritance";
            this.btAddInheritanceRoot.Description = "Add Inheritance to Context Model";
            this.btAddInheritanceRoot.Enabled = false;
            this.btAddInheritanceRoot.Glyph = global::EntityDeveloper.Properties.Resources.AddInheritance;
            this.btAddInheritanceRoot.Id = 32;
            this.btAddInheritanceRoot.Name = "btAddInheritance";
            this.btAddInheritanceRoot.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddInheritance_Click);
            // 
            // btAddMethodRoot
            // 
            this.btAddMethodRoot.Caption = "Add &Method";
            this.btAddMethodRoot.Description = "Add Method to Context Model";
            this.btAddMethodRoot.Enabled = false;
            this.btAddMethodRoot.Glyph = global::EntityDeveloper.Properties.Resources.NewMethod;
            this.btAddMethodRoot.Id = 36;
            this.btAddMethodRoot.Name = "tbbtAddMethod";
            this.btAddMethodRoot.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddMethod_Click);
            // 
            // btValidate
            // 
            this.btValidate.Caption = "&Validate";
            this.btValidate.Enabled = false;
            this.btValidate.Hint = "Validate";
            this.btValidate.Id = 8;
            this.btValidate.Name = "btValidate";
            this.btValidate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btValidate_Click);
            // 
            // btPropertiesContext
            // 
            this.btPropertiesContext.Caption = "P&roperties";
            this.btPropertiesContext.Glyph = global::EntityDeveloper.Properties.Resources.LinqProperties;
            this.btPropertiesContext.Id = 21;
            this.btPropertiesContext.Name = "btPropertiesContext";
            this.btPropertiesContext.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btPropertiesContext_ItemClick);
            // 
            // barTools
            // 
            this.barTools.BarName = "Custom";
            this.barTools.DockCol = 0;
            this.barTools.DockRow = 0;
            this.barTools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barTools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddClass),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddAssociation),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddInheritance),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddMethodContextRoot),
            new DevExpress.XtraBars.LinkPersistInfo(this.btProperties, true)});
            this.barTools.OptionsBar.AllowQuickCustomization = false;
            this.barTools.OptionsBar.DisableClose = true;
            this.barTools.OptionsBar.DisableCustomization = true;
            this.barTools.OptionsBar.DrawDragBorder = false;
            this.barTools.OptionsBar.UseWholeRow = true;
            this.barTools.Text = "Custom";
            // 
            // btAddClass
            // 
            this.btAddClass.Caption = "Add &Class";
            this.btAddClass.Description = "Add Class to Context Model";
            this.btAddClass.Enabled = false;
            this.btAddClass.Glyph = global::EntityDeveloper.Properties.Resources.Addclass;
            this.btAddClass.Id = 3;
            this.btAddClass.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.C));
            this.btAddClass.Name = "tbbtAddClass";
            btAddClassSuperTip.FixedTooltipWidth = false;
            toolTipItem7.Text = "Add Class to Context Model (Alt+C)";
            btAddClassSuperTip.Items.Add(toolTipItem7);
            this.btAddClass.SuperTip = btAddClassSuperTip;
            this.btAddClass.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddClass_ItemClick);
            // 
            // btAddAssociation
            // 
            this.btAddAssociation.Caption = "Add &Association ";
            this.btAddAssociation.Description = "Add Association to Context Model";
            this.btAddAssociation.Enabled = false;
            this.btAddAssociation.Glyph = global::EntityDeveloper.Properties.Resources.AddAssaciations;
            this.btAddAssociation.Id = 4;
            this.btAddAssociation.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.A));
            this.btAddAssociation.Name = "tbbtAddAssociation";
            btAddAssociationSuperTip.FixedTooltipWidth = false;
            toolTipItem8.Text = "Add Association to Context Model (Alt+A)";
            btAddAssociationSuperTip.Items.Add(toolTipItem8);
            this.btAddAssociation.SuperTip = btAddAssociationSuperTip;
            this.btAddAssociation.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddAssociation_Click);
            // 
            // btAddInheritance
            // 
            this.btAddInheritance.Caption = "Add &Inheritance";
            this.btAddInheritance.Description = "Add Inheritance to Context Model";
            this.btAddInheritance.Enabled = false;
            this.btAddInheritance.Glyph = global::EntityDeveloper.Properties.Resources.AddInheritance;
            this.btAddInheritance.Id = 5;
            this.btAddInheritance.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.I));
            this.btAddInheritance.Name = "tbbtAddInheritance";
            btAddInheritanceSuperTip.FixedTooltipWidth = false;
            toolTipItem9.Text = "Add Inheritance to Context Model (Alt+I)";
            btAddInheritanceSuperTip.Items.Add(toolTipItem9);
            this.btAddInheritance.SuperTip = btAddInheritanceSuperTip;
            this.btAddInheritance.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddInheritance_Click);
            // 
            // btAddMethodContextRoot
            // 
            this.btAddMethodContextRoot.Caption = "Add &Method";
            this.btAddMethodContextRoot.Description = "Add Method to Context Model";
            this.btAddMethodContextRoot.Enabled = false;
            this.btAddMethodContextRoot.Glyph = global::EntityDeveloper.Properties.Resources.NewMethod;
            this.btAddMethodContextRoot.Id = 33;
            this.btAddMethodContextRoot.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.M));
            this.btAddMethodContextRoot.Name = "btAddMethod";
            btAddMethodSuperTip.FixedTooltipWidth = false;
            toolTipItem10.Text = "Add Method to Context Model (Alt+M)";
            btAddMethodSuperTip.Items.Add(toolTipItem10);
            this.btAddMethodContextRoot.SuperTip = btAddMethodSuperTip;
            this.btAddMethodContextRoot.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddMethod_Click);
            // 
            // btProperties
            // 
            this.btProperties.Caption = "Properties";
            this.btProperties.Description = "Project Options";
            this.btProperties.Enabled = false;
            this.btProperties.Glyph = global::EntityDeveloper.Properties.Resources.LinqProperties;
            this.btProperties.Id = 6;
            this.btProperties.Name = "btProperties";
            btPropertiesSuperTip.FixedTooltipWidth = false;
            toolTipItem11.Text = "Project Options";
            btPropertiesSuperTip.Items.Add(toolTipItem11);
            this.btProperties.SuperTip = btPropertiesSuperTip;
            this.btProperties.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btProperties_Click);
            // 
            // barDockControl
            // 
            this.barDockControl.Appearance.BorderColor = System.Drawing.SystemColors.Control;
            this.barDockControl.Appearance.Options.UseBorderColor = true;
            // 
            // btAddProperty
            // 
            this.btAddProperty.Caption = "Add &Property";
            this.btAddProperty.Glyph = global::EntityDeveloper.Properties.Resources.NewProperty;
            this.btAddProperty.Hint = "Add Property";
            this.btAddProperty.Id = 9;
            this.btAddProperty.Name = "btAddProperty";
            this.btAddProperty.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddProperty_Click);
            // 
            // btEdit
            // 
            this.btEdit.AllowAllUp = true;
            this.btEdit.Caption = "&Edit";
            this.btEdit.Hint = "Edit";
            this.btEdit.Id = 10;
            this.btEdit.Name = "btEdit";
            this.btEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btEdit_Click);
            // 
            // btRename
            // 
            this.btRename.Caption = "Re&name";
            this.btRename.Hint = "Rename";
            this.btRename.Id = 11;
            this.btRename.Name = "btRename";
            this.btRename.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRename_Click);
            // 
            // btDelete
            // 
            this.btDelete.Caption = "&Delete";
            this.btDelete.Glyph = global::EntityDeveloper.Properties.Resources.Delete;
            this.btDelete.Hint = "Delete";
            this.btDelete.Id = 15;
            this.btDelete.Name = "btDelete";
            this.btDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btDelete_Click);
            // 
            // pmClasses
            // 
            this.pmClasses.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddProperty),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddAssociationRoot),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddInheritanceRoot),
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
            this.pmClasses.Manager = this.barManager;
            this.pmClasses.Name = "pmClasses";
            // 
            // pmProperties
            // 
            this.pmProperties.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
            this.pmProperties.Manager = this.barManager;
            this.pmProperties.Name = "pmProperties";
            // 
            // pmAssociations
            // 
            this.pmAssociations.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
            this.pmAssociations.Manager = this.barManager;
            this.pmAssociations.Name = "pmAssociations";
            // 
            // pmInheretences
            // 
            this.pmInheretences.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
            this.pmInheretences.Manager = this.barManager;
            this.pmInheretences.Name = "pmInheretences";
            // 
            // pmContext
            // 
            this.pmContext.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddClassRoot),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddAssociationRoot),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddInheritanceRoot),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddMethodRoot),
            new DevExpress.XtraBars.LinkPersistInfo(this.btValidate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
            this.pmContext.Manager = this.barManager;
            this.pmContext.Name = "pmContext";
            // 
            // pmMehods
            // 
            this.pmMehods.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRename),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btPropertiesContext, true)});
            this.pmMehods.Manager = this.barManager;
            this.pmMehods.Name = "pmMethods";
            // 
            // ProjectExplorerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControl);
            this.Name = "ProjectExplorerControl";
            this.Size = new System.Drawing.Size(276, 293);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmClasses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmAssociations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmInheretences)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmContext)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmMehods)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
