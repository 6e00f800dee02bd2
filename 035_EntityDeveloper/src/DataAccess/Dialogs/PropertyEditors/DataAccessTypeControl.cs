/*
 * Shows a drop-down tree for picking a type and reports the choice through SelectedType. The Load
 * handler fills the tree once and sets _loaded. After that, changing any option property rebuilds
 * the tree, and assigning SelectedType reselects the matching node. Clicking a node, or pressing
 * Enter on one, stores that node's Tag and closes whichever host opened the control. The "Custom
 * type..." node has no Tag, so it opens a dialog and raises CustomTypeSelected instead. Options
 * and Model should be set before Load, because FillTree reads them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using DevExpress.XtraEditors;

namespace EntityDeveloper.DataAccess.Dialogs.PropertyEditors
{
    #region DataAccessTypeControl

    /// <summary>
    /// TypeControl
    /// </summary>
    public class DataAccessTypeControl : FixedUserControl
    {
        #region DataAccessTypeControl(editorService)
        /// <summary>
        /// TypeControl
        /// </summary>
        /// <param name="editorService">editor service</param>
        public DataAccessTypeControl(IWindowsFormsEditorService editorService)
        {
            // Simple, complex and enum types are shown by default; the None node, classes, custom
            // entry and integer-only mode stay off until set.
            InitializeComponent();
            _editorService = editorService;
            _showSimpleTypes = true;
            _showComplexTypes = true;
            _showEnumTypes = true;
        }
        #endregion

        #region Methods

        #region OnLoad
        private void OnLoad(object sender, EventArgs e)
        {
            // FillTree runs before _loaded is set, so option setters called before Load only store
            // their values and never touch the empty tree.
            FillTree();
            _loaded = true;
        }
        #endregion

        #region FillTree()
        private void FillTree()
        {
            // Every rebuild starts from an empty tree, so changing an option never duplicates
            // groups.
            _tree.Nodes.Clear();

            TreeNode root;

			// The None node carries the string "(None)" as its Tag, so choosing it yields that
			// string, not null. It is preselected when SelectedType is null, empty or "(None)".
			if (ShowNoneType)
			{
				root = _tree.Nodes.Add("(None)");
				root.Name = "(None)";
				root.Tag = "(None)";
				if (SelectedType == null || (SelectedType is string && (string.IsNullOrEmpty((string)SelectedType) || (string)SelectedType == "(None)")))
					_tree.SelectedNode = root;
			}
			if (ShowSimpleDataAccessTypes)
			{
				root = _tree.Nodes.Add("Data Access types");
				DataAccessType[] values;
				// Integer-only mode lists just these six values and also suppresses every later
				// group, whatever their Show flags say.
				if (IntegerTypesOnly)
				{
					values = new DataAccessType[] {
						DataAccessType.UByte, DataAccessType.Byte,
						DataAccessType.Int16,
						DataAccessType.Int32,
						DataAccessType.Int64, DataAccessType.UInt64
					};
				}
				else
				{
					values = (DataAccessType[])Enum.GetValues(typeof(DataAccessType));
				}
				foreach (DataAccessType type in values)
				{
					TreeNode node = root.Nodes.Add(type.ToString());
					node.Tag = type;
					// A node matches either the enum value or its name as a string; for example,
					// SelectedType "Int32" selects the Int32 node. Groups are filled in order, so
					// a later group's match replaces an earlier one.
					if ((SelectedType is DataAccessType && type == ((DataAccessType)SelectedType)) || (SelectedType is string && type.ToString() == (string)SelectedType))
					{
						_tree.SelectedNode = node;
						root.Expand();
					}
				}
			}
			if (!IntegerTypesOnly && ShowClasses)
			{
				root = _tree.Nodes.Add("Classes");
				// Model must be non-null here whenever classes, complex types or enum types are
				// shown. Items are sorted by Name in each group.
				foreach (DataAccessClass item in Model.Classes.OrderBy(c => c.Name))
				{
					TreeNode node = root.Nodes.Add(item.Name);
					node.Tag = item;
					if ((SelectedType is DataAccessClass && item == (DataAccessClass)SelectedType) || (SelectedType is string && item.Name == (string)SelectedType))
					{
						_tree.SelectedNode = node;
						root.Expand();
					}
				}
			}
            if (!IntegerTypesOnly && ShowComplexTypes)
            {
                root = _tree.Nodes.Add("Complex types");
                foreach (DataAccessComplexType item in Model.ComplexTypes.OrderBy(c => c.Name))
                {
                    TreeNode node = root.Nodes.Add(item.Name);
                    node.Tag = item;
                    if ((SelectedType is DataAccessComplexType && item == (DataAccessComplexType)SelectedType) || (SelectedType is string && item.Name == (string)SelectedType))
                    {
                        _tree.SelectedNode = node;
                        root.Expand();
                    }
                }
            }
			if (!IntegerTypesOnly && ShowEnumTypes)
			{
				root = _tree.Nodes.Add("Enum types");
				foreach (DataAccessEnumType item in Model.EnumTypes.OrderBy(c => c.Name))
				{
					TreeNode node = root.Nodes.Add(item.Name);
					node.Tag = item;
					if ((SelectedType is DataAccessEnumType && item == (DataAccessEnumType)SelectedType) || (SelectedType is string && item.Name == (string)SelectedType))
					{
						_tree.SelectedNode = node;
						root.Expand();
					}
				}
			}
			// The custom node is found by Name, not by Tag. It is selected only when no earlier
			// node matched, so an unrecognised type-name string lands on it.
			if (!IntegerTypesOnly && ShowCustom)
			{
				root = _tree.Nodes.Add("Custom type...");
				root.Name = "custom";
				if (_tree.SelectedNode == null)
					_tree.SelectedNode = root;
			}
        }
        #endregion

        #region _tree_NodeMouseClick
        private void tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A single click commits the choice immediately; there is no separate confirm step.
            OnNodeAction(e.Node);
        }
        #endregion

        #region _tree_PreviewKeyDown
        private void tree_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Return commits the currently highlighted node, the same as clicking it.
            if (e.KeyCode == Keys.Return && _tree.SelectedNode != null)
                OnNodeAction(_tree.SelectedNode);
        }
        #endregion

        #region OnNodeAction(node)
        void OnNodeAction(TreeNode node)
        {
            // Group header nodes have neither a Tag nor the "custom" Name, so clicking them
            // neither selects a type nor closes the drop-down.
            if (node.Tag != null)
            {
                _selectedType = node.Tag;
                CloseDropDown();
            }
            else if (node.Name == "custom")
            {
                // The drop-down closes before the modal dialog opens. The dialog starts from the
                // current SelectedType's text, and Cancel leaves the selection unchanged.
                CloseDropDown();
                CustomTypeDialog dlg = new CustomTypeDialog();
                dlg.TypeName = SelectedType != null ? SelectedType.ToString() : string.Empty;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // A custom choice is kept as a plain type-name string rather than a model
                    // object. Listeners learn of it through the event, because the drop-down is
                    // already closed by this point.
                    _selectedType = dlg.TypeName;
                    CustomTypeSelected(this);
                }
            }
        }
        #endregion

        #region CloseDropDown()
        /// <summary>
        /// The control can be hosted by a property-grid editor service or by a popup container.
        /// Each host is closed only if it is present.
        /// </summary>
        void CloseDropDown()
        {
            if (_editorService != null)
                _editorService.CloseDropDown();

            PopupContainerControl popup = Parent as PopupContainerControl;
            if (popup != null && popup.OwnerEdit != null)
                popup.OwnerEdit.ClosePopup();
        }
        #endregion

        #endregion

        #region Properties

        #region Model
        /// <summary>
        /// Gets or sets the database model.
        /// </summary>
        /// <value>The database model.</value>
        public DataAccessContextModel Model
        {
            get { return _model; }
            set { _model = value; }
        }
        #endregion

        #region SelectedType
        /// <summary>
        /// Gets or sets the active type
        /// </summary>
        /// <value>The active type</value>
        public object SelectedType
        {
            get { return _selectedType; }
            set
            {
                // The value is always stored. After Load, only child nodes are searched, and only
                // by Tag equality. A string name therefore does not reselect a node here, even
                // though FillTree matches by name.
                _selectedType = value;
                if (_loaded)
                {
                    foreach (TreeNode root in _tree.Nodes)
                    {
                        foreach (TreeNode node in root.Nodes)
                        {
                            if (node.Tag.Equals(value))
                                _tree.SelectedNode = node;
                        }
                    }
                }
            }
        }
        #endregion

        #region IntegerTypesOnly
        /// <summary>
        /// Gets or sets a value indicating whether [integer types only].
        /// </summary>
        /// <value><c>true</c> if [integer types only]; otherwise, <c>false</c>.</value>
		public bool IntegerTypesOnly
        {
            get { return _integerTypesOnly; }
            set
            {
                // Every option setter follows this pattern. It rebuilds only on a real change and
                // only once loaded; otherwise OnLoad's first fill picks up the value.
                if (value != _integerTypesOnly)
                {
                    _integerTypesOnly = value;
                    if (_loaded)
                        FillTree();
                }
            }
        }
        #endregion

        #region ShowComplexTypes
		/// <summary>
		/// Gets or sets a value indicating whether [show complex types].
		/// </summary>
		/// <value><c>true</c> if [show complex types]; otherwise, <c>false</c>.</value>
		public bool ShowComplexTypes
		{
			get { return _showComplexTypes; }
			set
			{
				if (value != _showComplexTypes)
				{
					_showComplexTypes = value;
					if (_loaded)
						FillTree();
				}
			}
		}
        #endregion

		#region ShowNoneType
		/// <summary>
		/// Gets or sets a value indicating whether [show none type].
		/// </summary>
		/// <value><c>true</c> if [show none type]; otherwise, <c>false</c>.</value>
		public bool ShowNoneType
		{
			get { return _showNoneType; }
			set
			{
				if (value != _showNoneType)
				{
					_showNoneType = value;
					if (_loaded)
						FillTree();
				}
			}
		}
		#endregion

        #region ShowSimpleDataAccessTypes
        /// <summary>
        /// Gets or sets a value indicating whether [show simple types].
        /// </summary>
        /// <value><c>true</c> if [show simple types]; otherwise, <c>false</c>.</value>
        public bool ShowSimpleDataAccessTypes
        {
            get { return _showSimpleTypes; }
            set
            {
                if (value != _showSimpleTypes)
                {
                    _showSimpleTypes = value;
                    if (_loaded)
                        FillTree();
                }
            }
        }
        #endregion

        #region ShowEnumTypes
		/// <summary>
		/// Gets or sets a value indicating whether [show enum types].
		/// </summary>
		/// <value><c>true</c> if [show enum types]; otherwise, <c>false</c>.</value>
		public bool ShowEnumTypes
		{
			get { return _showEnumTypes; }
			set
			{
				if (value != _showEnumTypes)
				{
					_showEnumTypes = value;
					if (_loaded)
						FillTree();
				}
			}
		}
        #endregion

        #region ShowClasses
        /// <summary>
        /// Gets or sets a value indicating whether [show classes].
        /// </summary>
        /// <value><c>true</c> if [show classes]; otherwise, <c>false</c>.</value>
        public bool ShowClasses
        {
            get { return _showClasses; }
            set
            {
                if (value != _showClasses)
                {
                    _showClasses = value;
                    if (_loaded)
                        FillTree();
                }
            }
        }
        #endregion

		#region ShowCustom
		/// <summary>
		/// Gets or sets a value indicating whether [show custom type].
		/// </summary>
		/// <value><c>true</c> if [show custom type]; otherwise, <c>false</c>.</value>
		public bool ShowCustom
		{
			get { return _showCustom; }
			set
			{
				if (value != _showCustom)
				{
					_showCustom = value;
					if (_loaded)
						FillTree();
				}
			}
		}
		#endregion

        #endregion

        #region Events

        #region CustomTypeSelected
        /// <summary>
        /// Occurs when [custom type selected].
        /// </summary>
        public event TypeControlEvent CustomTypeSelected;
        #endregion

        #endregion

        #region Fields
        private IWindowsFormsEditorService _editorService;
        /// <summary>
        /// Set only in OnLoad. It separates setting options before display from updating an already
        /// built tree.
        /// </summary>
        private Boolean _loaded;
        /// <summary>
        /// Holds a DataAccessType, DataAccessClass, DataAccessComplexType, DataAccessEnumType, the
        /// "(None)" string or a custom type-name string.
        /// </summary>
        private object _selectedType;
        private bool _integerTypesOnly;
        private bool _showSimpleTypes;
        private bool _showComplexTypes;
        private bool _showEnumTypes;
        private bool _showClasses;
        private bool _showCustom;
		private bool _showNoneType;
        private DataAccessContextModel _model;
        #endregion

        #region Windows Form Designer generated code
        private IContainer components;
        private TreeView _tree;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only designer-created components are disposed here; the tree itself is released
            // through the base control's child collection.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tree fills the whole control. Mouse-click and key-preview handlers drive selection,
        /// and Load triggers the first FillTree.
        /// </summary>
        private void InitializeComponent()
        {
            _tree = new TreeView();
            SuspendLayout();
            //
            // _tree
            //
            _tree.BorderStyle = BorderStyle.None;
            _tree.Dock = DockStyle.Fill;
            _tree.FullRowSelect = true;
            _tree.Location = new Point(0, 0);
            _tree.Name = "tree";
            _tree.Size = new Size(150, 150);
            _tree.TabIndex = 0;
            _tree.PreviewKeyDown += new PreviewKeyDownEventHandler(tree_PreviewKeyDown);
            _tree.NodeMouseClick += new TreeNodeMouseClickEventHandler(tree_NodeMouseClick);
            //
            // DataAccessTypeControl
            //
            Controls.Add(_tree);
            Name = "IndexTypeControl";
            Load += new EventHandler(OnLoad);
            ResumeLayout(false);
        }
        #endregion
    }
    #endregion
}
