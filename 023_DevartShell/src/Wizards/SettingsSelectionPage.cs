/*
 * Shows a checkable tree of user-setting categories read from a registry subtree under
 * HKEY_LOCAL_MACHINE, and on SaveState turns the checked, visible nodes into a list of
 * UserSettingInfo stored as a wizard property. For export the tree is built from the registry when
 * the page reloads. For import the tree stays empty until Browse loads settings from a file,
 * merges them with the registry entries, builds the tree and hides categories that are not among
 * the loaded settings. Checking a node pushes its state down to descendants and recomputes
 * ancestors, and the Next and Finish buttons follow whether anything remains checked.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

using Microsoft.Win32;
using Crownwood.DotNetMagic.Controls;

using Devart.Shell;
using Devart.Shell.Utils;
using Devart.Shell.Wizards;

using CheckState = Crownwood.DotNetMagic.Controls.CheckState;

namespace Devart.Shell.Wizards {
    internal class SettingsSelectionPage : WizardPage {
        /// <summary>
        /// Per-node data kept in Node.Tag; nodes with a null Category are grouping nodes and never
        /// produce a UserSettingInfo.
        /// </summary>
        struct NodeState {
            public static readonly NodeState Empty = new NodeState();
            public string Caption;
            public string Description;
            public string Category;
            public Guid ModuleId;
        }

        #region Fields
        /// <summary>
        /// Set while tcSettings_AfterCheck propagates states, so the check changes it makes itself
        /// do not re-enter the handler.
        /// </summary>
        private bool suppressCheckStateChanges;
        /// <summary>
        /// Set while the tree is rebuilt, so checking the root does not change the wizard buttons
        /// from tcSettings_AfterCheck.
        /// </summary>
        private bool suppressButtonStateUpdate;
        /// <summary>
        /// Settings loaded by btnBrowse_Click in import mode; SetNodeVisibility matches nodes
        /// against it.
        /// </summary>
        private List<UserSettingInfo> settings;
        #endregion

        #region UI Fields
        private TreeControl tcSettings;
        private Label lbDescription;
        private Button btnBrowse;
        private Label lbSettingsDescription;
        private Label lbHelpSelect;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Init
        /// <summary>
        /// Controls must exist before the resource strings and the size-dependent layout are
        /// applied; the tree itself is filled later, in LoadStateInternal or btnBrowse_Click.
        /// </summary>
        public SettingsSelectionPage(IWizard wizard) : base(wizard) {
            this.InitializeComponent();
            this.InitializeStrings();

            this.InitializeDynamicSettings();
        }

        /// <summary>
        /// Centres the help label over the tree and sizes the description label to fill the space
        /// right of it. With the designer values (page 492x294, tree at 40,16 sized 280x220, label
        /// at 329,34) the label gets width 492-40-329 = 123 and height 220-34-16 = 170.
        /// </summary>
        private void InitializeDynamicSettings() {
            SuspendLayout();

            // A height of 0 leaves the height unlimited; the width limit wraps the text inside the
            // tree.
            lbHelpSelect.MaximumSize = new System.Drawing.Size(tcSettings.Width - 10, 0);
            lbHelpSelect.Location = new System.Drawing.Point(tcSettings.Location.X + tcSettings.Width / 2 - lbHelpSelect.Width / 2,
                tcSettings.Location.Y + tcSettings.Height / 2 - lbHelpSelect.Height / 2);

            int lbSetDesWidth = this.Width - tcSettings.Location.X;
            int lbSetDesHeight = this.Height - tcSettings.Location.Y;
            lbSettingsDescription.Size = lbSettingsDescription.MaximumSize = new System.Drawing.Size(
                lbSetDesWidth - lbSettingsDescription.Location.X, tcSettings.Height - lbSettingsDescription.Location.Y - tcSettings.Location.Y);

            ResumeLayout(false);
        }
        #endregion

        #region Tree building
        private void InitSettingsTree() {
            suppressButtonStateUpdate = true;
            try {
                this.tcSettings.Nodes.Clear();
                // OpenSubKey returns null for a missing key, and ArrangeNode then adds nothing.
                string settingsPath = Wizard.GetProperty("UserSettings").ToString();
                ArrangeNode(Registry.LocalMachine.OpenSubKey(settingsPath), this.tcSettings.Nodes);
                tcSettings.ExpandAll();
                // Checking the root raises AfterCheck, which checks every descendant.
                tcSettings.Nodes[0].Checked = true;
            } finally {
                suppressButtonStateUpdate = false;
            }
        }

        /// <summary>
        /// Adds a node for the key, then recurses into each subkey beneath it. When CreateNode
        /// rejects a key, its whole subtree is skipped as well.
        /// </summary>
        private void ArrangeNode(RegistryKey key, NodeCollection nodes) {
            if (key == null)
                return;

            Node node = CreateNode(key);
            if (node == null)
                return;
            nodes.Add(node);

            bool checkVisibility = false;
            // In import mode a node with a category gets its own visibility here; a node without
            // one is judged by its children below.
            if ((ActionType)Wizard.GetProperty("WizardPropertyActionType") == ActionType.Import)
                checkVisibility = SetNodeVisibility(node);

            string[] subKeyNames = key.GetSubKeyNames();
            foreach (string subKeyName in subKeyNames)
                ArrangeNode(key.OpenSubKey(subKeyName), node.Nodes);

            // A grouping node stays visible only if at least one child is visible, so a group with
            // no children ends up hidden.
            if (checkVisibility) {
                bool visibility = false;
                foreach (Node innerNode in node.Nodes) {
                    if (innerNode.Visible) {
                        visibility = true;
                        break;
                    }
                }
                node.Visible = visibility;
            }
        }

        /// <summary>
        /// Shows a category node only if some loaded setting has the same ModuleId and Category.
        /// Returns true for nodes without a category, telling the caller to derive their visibility
        /// from their children.
        /// </summary>
        private bool SetNodeVisibility(Crownwood.DotNetMagic.Controls.Node node) {
            NodeState state = (NodeState)node.Tag;
            bool canCheckNesting = true;
            bool visibility = true;

            if (!string.IsNullOrEmpty(state.Category)) {
                visibility = false;
                canCheckNesting = false;
                
                foreach (UserSettingInfo setting in settings) {
                    if (setting.ModuleId == state.ModuleId && setting.Category == state.Category) {
                        visibility = true;
                        break;
                    }
                }
            }
            node.Visible = visibility;

            return canCheckNesting;
        }

        /// <summary>
        /// Builds a node from the key's Category and ModuleId values. It returns null when ModuleId
        /// is not a valid Guid (the error is traced) or when ModuleId is set without a Category.
        /// </summary>
        private static Node CreateNode(RegistryKey key) {
            NodeState state = NodeState.Empty;

            state.Category = (string)key.GetValue("Category", null);
            string moduleId = (string)key.GetValue("ModuleId", null);
            if (!string.IsNullOrEmpty(moduleId)) {
                try {
                    state.ModuleId = new Guid(moduleId);
                }
                catch (ArgumentException e) {
                    ServiceManager.TraceException(state, e);
                    return null;
                }
            }

            if (string.IsNullOrEmpty(state.Category) && state.ModuleId != Guid.Empty)
                return null;

            // Registry key names are full paths, so this keeps the part after the last backslash,
            // e.g. "...\UserSettings\Editor" gives "Editor", used as the caption and description
            // fallback.
            string keyName = Path.GetFileName(key.Name);

            // Get strings from resource file
            state.Caption = MiscUtils.GetStringResource(key, "Caption", keyName);
            state.Description = MiscUtils.GetStringResource(key, "Description", keyName);

            Node node = new Node();
            node.Tag = state;
            node.Text = state.Caption;
            // The user toggles only checked and unchecked; Mixed is set only by
            // UpdateNodeCheckState.
            node.CheckStates = NodeCheckStates.TwoStateCheck; 

            return node;
        }
        #endregion

        #region Init settings
        /// <summary>
        /// Depth-first collection of nodes that are checked, visible and have a category. Children
        /// of a hidden or unchecked node are still visited.
        /// </summary>
        private void InitSettings(List<UserSettingInfo> settings, Node node) {
            NodeState state = (NodeState)node.Tag;

            if (node.Checked && node.Visible && state.Category != null) {
                UserSettingInfo info = new UserSettingInfo();
                info.Category = state.Category;
                info.ModuleId = state.ModuleId;
                settings.Add(info);
            }
            foreach (Node innerNode in node.Nodes)
                InitSettings(settings, innerNode);
        }
        #endregion

        #region Update node check state
        /// <summary>
        /// Copies the parent's state to every descendant, recursively.
        /// </summary>
        private void UpdateChildrenCheckState(Node parentNode) {
            foreach (Node node in parentNode.Nodes) {
                node.CheckState = parentNode.CheckState;
                UpdateChildrenCheckState(node);
            }
        }

        /// <summary>
        /// Recomputes a node's state from its children, then repeats for each ancestor up to the
        /// root. Hidden children still set the checked/unchecked flags, but only visible ones are
        /// counted.
        /// </summary>
        private void UpdateNodeCheckState(Node node) {
            if (node == null)
                return;
            bool checkedExist = false;
            bool uncheckedExist = false;
            int nodesCount = 0;
            CheckState lastCheckState = CheckState.Unchecked;

            foreach (Node child in node.Nodes) {
                if (child.CheckState == CheckState.Checked)
                    checkedExist = true;
                else if(child.CheckState == CheckState.Unchecked)
                    uncheckedExist = true;
                else if (child.CheckState == CheckState.Mixed) {
                    checkedExist = true;
                    uncheckedExist = true;
                }
                if (child.Visible) {
                    // lastCheckState ends as the last visible child's state; with one visible
                    // child the parent copies it, and with none the parent becomes Unchecked.
                    nodesCount++;
                    lastCheckState = child.CheckState;
                }
                // With two visible children, one checked and one unchecked, the result is already
                // Mixed, so the scan can stop.
                if (checkedExist && uncheckedExist && nodesCount > 1)
                    break;
            }

            if (nodesCount > 1) {
                if (checkedExist && uncheckedExist)
                    node.CheckState = CheckState.Mixed;
                else if (checkedExist)
                    node.CheckState = CheckState.Checked;
                else if (uncheckedExist)
                    node.CheckState = CheckState.Unchecked;
            }
            else
                node.CheckState = lastCheckState;

            UpdateNodeCheckState(node.Parent);
        }
        #endregion

        #region Import View
        /// <summary>
        /// true enables Finish and shows the description label; false hides it and brings the
        /// Browse hint to the front over the empty tree.
        /// </summary>
        private void SetImportView(bool enable) {
            Wizard.SetButtonsState(WizardButtons.Finish, enable);
            lbHelpSelect.Visible = !enable;
            lbDescription.Visible = enable;
            if (!enable)
                lbHelpSelect.BringToFront();
        }
        #endregion

        #region WizardPage Members
        protected override void LoadStateInternal(bool reload) {
            base.LoadStateInternal(reload);

            ActionType actionType = (ActionType)Wizard.GetProperty("WizardPropertyActionType");
            // On a first load with a tree, Next/Finish depends on whether the root is unchecked;
            // on reload or with an empty tree it is enabled.
            bool enableNext = !reload && tcSettings.Nodes.Count != 0 ? 
                tcSettings.Nodes[0].CheckState != CheckState.Unchecked : true;
            UpdateButtonsState(enableNext);

            // Import with no file loaded yet shows Browse and the hint, and disables Finish.
            if (actionType == ActionType.Import && tcSettings.Nodes.Count == 0) {
                btnBrowse.Visible = true;
                SetImportView(false);
            }

            if (!reload)
                return;

            if (actionType == ActionType.Export) {
                Caption = ShellSR.PageSettingsSelectionCaptionExport;
                Description = ShellSR.PageSettingsSelectionDescriptionExport;
            } 
            else {
                Caption = ShellSR.PageSettingsSelectionCaptionImport;
                Description = ShellSR.PageSettingsSelectionDescriptionImport;
            }

            // The import tree is built only after a file is chosen in btnBrowse_Click.
            if (actionType != ActionType.Import)
                InitSettingsTree();
        }

        public override void SaveState() {
            base.SaveState();

            // With an empty tree the property is left as it was.
            if (tcSettings.Nodes.Count != 0) {
                List<UserSettingInfo> settings = new List<UserSettingInfo>();

                InitSettings(settings, tcSettings.Nodes[0]);
                Wizard.SetProperty("WizardPropertyUserSettings", settings);
            }
        }
        #endregion

        #region UI handlers
        private void tcSettings_AfterSelect(TreeControl tc, NodeEventArgs e) {
            lbSettingsDescription.Text = ((NodeState)e.Node.Tag).Description;
        }

        /// <summary>
        /// Propagates a check change down and up the tree; suppressCheckStateChanges absorbs the
        /// AfterCheck events raised by those changes.
        /// </summary>
        private void tcSettings_AfterCheck(TreeControl tc, NodeEventArgs e) {
            if (suppressCheckStateChanges)
                return;

            suppressCheckStateChanges = true;
            try {
                tcSettings.SelectedNode = e.Node;

                UpdateChildrenCheckState(e.Node);
                UpdateNodeCheckState(e.Node.Parent);
                // Refreshes the description label for the node just selected.
                tcSettings.OnAfterSelect(e.Node);

                if (!suppressButtonStateUpdate) {
                    Node node = e.Node;
                    // Climbs from the changed node past unchecked ancestors. E.g. unchecking one
                    // of two checked leaves leaves the parent Mixed, so the walk stops there and
                    // buttons stay enabled; when all nodes are unchecked the walk reaches the
                    // unchecked root and they are disabled.
                    while (node.Parent != null /* not root node */ && node.CheckState == CheckState.Unchecked)
                        node = node.Parent;
                    UpdateButtonsState(node.CheckState != CheckState.Unchecked);
                }
            }
            finally {
                suppressCheckStateChanges = false;
            }
        }

        /// <summary>
        /// Export drives Next and keeps Finish off; import drives Finish and keeps Next off. Other
        /// action types change nothing.
        /// </summary>
        private void UpdateButtonsState(bool enable) {
            ActionType actionType = (ActionType)Wizard.GetProperty("WizardPropertyActionType");
            if (actionType == ActionType.Export) {
                Wizard.SetButtonsState(WizardButtons.Next, enable);
                Wizard.SetButtonsState(WizardButtons.Finish, false);
            }
            else if (actionType == ActionType.Import) {
                Wizard.SetButtonsState(WizardButtons.Next, false);
                Wizard.SetButtonsState(WizardButtons.Finish, enable);
            }
        }

        /// <summary>
        /// Returns without change if the dialog is cancelled. Otherwise it reads the chosen path
        /// and file name from wizard properties and loads the file's settings, then rebuilds the
        /// tree against them.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e) {
            UserSettingsWizard wizard = (UserSettingsWizard)Wizard;
            string currPath = Wizard.GetProperty("WizardPropertySettingsPath").ToString();
            if (!wizard.ShowSettingsDialog(DialogType.OpenDialog, currPath, null))
                return;

            string path = (string)Wizard.GetProperty("WizardPropertyNewSettingsPath");
            string fileName = (string)Wizard.GetProperty("WizardPropertyNewSettingsFileName");
            string userSettings = (string)Wizard.GetProperty("UserSettings");

            settings = UserSettingsManager.GetSettingsFromFile(System.IO.Path.Combine(path, fileName));
            List<UserSettingInfo> allSettings =
                UserSettingsManager.GetSettingsFromRegistry(Registry.LocalMachine.OpenSubKey(userSettings));
            MergeSettings(settings, allSettings);

            InitSettingsTree();          
            SetImportView(true);
        }

        /// <summary>
        /// Space toggles the selected node, which raises AfterCheck and propagates the change.
        /// </summary>
        private void tcSettings_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if (e.KeyCode == Keys.Space && tcSettings.SelectedNode != null)
                tcSettings.SelectedNode.Checked = !tcSettings.SelectedNode.Checked;
        }
        #endregion

        /// <summary>
        /// Replaces each file entry with the registry entry of the same Category, matched on
        /// Category only. Entries for which the found value is empty per UserSettingInfo.IsEmpty
        /// are kept as they were.
        /// </summary>
        private static void MergeSettings(List<UserSettingInfo> currentSettings, List<UserSettingInfo> allSettings) {
            for (int i = 0; i < currentSettings.Count; i++) {
                UserSettingInfo info = allSettings.Find(delegate(UserSettingInfo info1) { return info1.Category == currentSettings[i].Category; });
                if (!UserSettingInfo.IsEmpty(info))
                    currentSettings[i] = info;
            }
        }

        #region VS Generated
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the texts set here are replaced by InitializeStrings.
        /// </summary>
        private void InitializeComponent() {
            this.tcSettings = new Crownwood.DotNetMagic.Controls.TreeControl();
            this.lbDescription = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lbSettingsDescription = new System.Windows.Forms.Label();
            this.lbHelpSelect = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tcSettings
            // 
            this.tcSettings.AutoEdit = false;
            this.tcSettings.FocusNode = null;
            this.tcSettings.HotBackColor = System.Drawing.Color.Empty;
            this.tcSettings.HotForeColor = System.Drawing.Color.Empty;
            this.tcSettings.Location = new System.Drawing.Point(40, 16);
            this.tcSettings.Name = "tcSettings";
            this.tcSettings.SelectedNode = null;
            this.tcSettings.SelectedNoFocusBackColor = System.Drawing.SystemColors.Control;
            this.tcSettings.Size = new System.Drawing.Size(280, 220);
            this.tcSettings.TabIndex = 0;
            this.tcSettings.AfterCheck += new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.tcSettings_AfterCheck);
            this.tcSettings.AfterSelect += new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.tcSettings_AfterSelect);
            this.tcSettings.KeyDown += new KeyEventHandler(tcSettings_KeyDown);
            // 
            // lbDescription
            // 
            this.lbDescription.AutoSize = true;
            this.lbDescription.Location = new System.Drawing.Point(329, 16);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new System.Drawing.Size(0, 13);
            this.lbDescription.TabIndex = 3;
            this.lbDescription.Visible = true;
            this.lbDescription.Text = "Description:";
            this.lbDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(40, 243);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 4;
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Visible = false;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            this.btnBrowse.Text = "B&rowse ...";
            this.btnBrowse.FlatStyle = FlatStyle.System;
            // 
            // lbSettingsDescription
            // 
            this.lbSettingsDescription.AutoSize = false;
            this.lbSettingsDescription.Location = new System.Drawing.Point(329, 34);
            this.lbSettingsDescription.Name = "lbSettingsDescription";
            this.lbSettingsDescription.TabIndex = 5;
            this.lbSettingsDescription.UseMnemonic = false;
            this.lbSettingsDescription.FlatStyle = FlatStyle.System;
            // 
            // lbHelpSelect
            // 
            this.lbHelpSelect.AutoSize = true;
            this.lbHelpSelect.BackColor = System.Drawing.SystemColors.Window;
            this.lbHelpSelect.Location = new System.Drawing.Point(52, 177);
            this.lbHelpSelect.Name = "lbHelpSelect";
            this.lbHelpSelect.Size = new System.Drawing.Size(0, 13);
            this.lbHelpSelect.TabIndex = 6;
            this.lbHelpSelect.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lbHelpSelect.Visible = false;
            this.lbHelpSelect.Text = "Click 'Browse...' button to select settings file.";
            this.lbHelpSelect.FlatStyle = FlatStyle.System;
            // 
            // SettingsSelectionPage
            // 
            this.Controls.Add(this.lbHelpSelect);
            this.Controls.Add(this.lbSettingsDescription);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lbDescription);
            this.Controls.Add(this.tcSettings);
            this.Name = "SettingsSelectionPage";
            this.Size = new System.Drawing.Size(492, 294);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Strings
        /// <summary>
        /// Runs after InitializeComponent, so these resource strings win over the designer texts.
        /// </summary>
        private void InitializeStrings() {
            this.lbDescription.Text = ShellRes.SettingsSelectionPage_lbDescription_Text;
            this.btnBrowse.Text = ShellRes.SettingsSelectionPage_btnBrowse_Text;
            this.lbHelpSelect.Text = ShellRes.SettingsSelectionPage_lbHelpSelect_Text;
        }

        #endregion
    }
}
