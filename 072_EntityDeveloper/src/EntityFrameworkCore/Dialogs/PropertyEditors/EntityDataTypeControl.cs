/*
 * Shows a tree of selectable data types, grouped into folders, for a property-grid drop-down or a
 * DevExpress popup, and records the user's pick. The Load handler builds the tree from the
 * visibility flags, Model and SelectedType, and only then sets loaded. After that, each flag
 * setter rebuilds the tree and the SelectedType setter reselects a node. Clicking a node or
 * pressing Enter resolves it: a tagged node becomes the selected type and closes the host, while
 * the custom entry opens a dialog and raises CustomTypeSelected. SelectedType may hold an
 * EntityDataType, a model type object or a plain type name string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs.PropertyEditors
{
  /// <summary>
  /// A control that provides a tree view to browse primitive types in  the <see cref="EntityDataType"/> enumeration and other types in <see cref="EntityContextModel"/>.
  /// </summary>
  public class EntityDataTypeControl : FixedUserControl
  {

    #region Constructors and Destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityDataTypeControl"/> class.
    /// </summary>
    /// <param name="editorService">The editor service.</param>
    public EntityDataTypeControl(System.Windows.Forms.Design.IWindowsFormsEditorService editorService)
    {
      // The designer code creates the tree and wires the Load, click and key handlers; nothing is
      // populated until Load fires.
      this.InitializeComponent();
      this.editorService = editorService;

      // Primitive, complex and enum folders start visible; the (None), class and custom entries
      // and the integer-only filter start off.
      this.showPrimitiveTypes = true;
      this.showComplexTypes = true;
      this.showEnumTypes = true;
    }
    #endregion

    #region Properties

    /// <summary>
    /// PopulateTypes reads this whenever classes, complex types or enum types are shown, and so
    /// does CollectComplexTypes; the setter does not rebuild the tree, so assign it before the
    /// control loads.
    /// </summary>
    EntityContextModel _model;
    /// <summary>
    /// Gets or sets the <see cref="EntityContextModel"/> that is used by the control to show the types.
    /// </summary>
    /// <value>
    /// The <see cref="EntityContextModel"/> that is used by the control to show the types.
    /// </value>
    public EntityContextModel Model
    {
      get { return _model; }
      set { _model = value; }
    }

    /// <summary>
    /// May be null; CloseDropDown checks it and also closes a DevExpress popup parent, so either
    /// host is closed.
    /// </summary>
    System.Windows.Forms.Design.IWindowsFormsEditorService editorService;

    /// <summary>
    /// Becomes true only after the first PopulateTypes in the Load handler; until then setters just
    /// store values and that first build applies them.
    /// </summary>
    bool loaded = false;
    object selectedType;
    /// <summary>
    /// Gets or sets the type that is currently selected in the <see cref="EntityDataTypeControl"/>.
    /// </summary>
    /// <value>
    /// The type that is currently selected.
    /// </value>
    public object SelectedType
    {
      get { return this.selectedType; }
      set 
      { 
        // After load, only second-level type nodes are scanned, and each one whose Tag equals the
        // value is selected, so a later match overrides an earlier one and no match keeps the old
        // selection. The top-level (None) and custom entries are not compared, and unlike
        // PopulateTypes this uses Equals alone, so a name string does not select an EntityDataType
        // node.
        this.selectedType = value;
        if (loaded)
        {
          foreach (TreeNode folderNode in this.tree.Nodes)
          {
            foreach (TreeNode typeNode in folderNode.Nodes)
            {
              if (typeNode.Tag.Equals(value))
                tree.SelectedNode = typeNode;
            }
          }
        }
      }
    }

    /// <summary>
    /// When true, PopulateTypes puts only five integer types in the primitive folder and leaves out
    /// the class, complex, enum and custom entries.
    /// </summary>
    bool integerTypesOnly = false;
    /// <summary>
    /// Gets or sets the integer types only.
    /// </summary>
    /// <value>
    ///   <c>true</c> if [integer types only]; otherwise, <c>false</c>.
    /// </value>
    public bool IntegerTypesOnly
    {
      get { return integerTypesOnly; }
      set 
      {
        // Assigning the current value skips the rebuild; every flag setter below follows the same
        // pattern.
        if (value != integerTypesOnly)
        {
          integerTypesOnly = value; 
          if (loaded)
            PopulateTypes();
        }
      }
    }

    bool showComplexTypes;

    /// <summary>
    /// Gets or sets a value indicating whether to show the complex types defined in the <see cref="EntityContextModel"/>.
    /// </summary>
    /// <value>
    /// <c>true</c> if show complex types; otherwise, <c>false</c>.
    /// </value>
    public bool ShowComplexTypes
    {
      get { return this.showComplexTypes; }
      set
      {
        if (value != this.showComplexTypes)
        {
          this.showComplexTypes = value;
          if (loaded)
            PopulateTypes();
        }
      }
    }


    bool showNoneType;

    /// <summary>
    /// Gets or sets a value indicating whether to show the "(None)" item.
    /// </summary>
    /// <value>
    /// <c>true</c> if show the "(None)" item; otherwise, <c>false</c>.
    /// </value>
    public bool ShowNoneType
    {
      get { return this.showNoneType; }
      set
      {
        if (value != this.showNoneType)
        {
          this.showNoneType = value;
          if (loaded)
            PopulateTypes();
        }
      }
    }
    bool showPrimitiveTypes;

    /// <summary>
    /// Gets or sets a value indicating whether to show the simple types in the <see cref="EntityDataType"/> enumeration. 
    /// </summary>
    /// <value>
    /// <c>true</c> if showing a simple type; otherwise, <c>false</c>.
    /// </value>
    public bool ShowSimpleEntityDataTypes
    {
      get { return this.showPrimitiveTypes; }
      set 
      {
        if (value != this.showPrimitiveTypes)
        {
          this.showPrimitiveTypes = value;
          if (loaded)
            PopulateTypes();
        }
      }
    }
        
    bool showEnumTypes;
    /// <summary>
    /// Gets or sets a value indicating whether to show enumeration types in the <see cref="EntityContextModel"/>.
    /// </summary>
    /// <value>
    /// <c>true</c> to show enumeration types; otherwise, <c>false</c>.
    /// </value>
    public bool ShowEnumTypes
    {
      get { return this.showEnumTypes; }
      set
      {
        if (value != this.showEnumTypes)
        {
          this.showEnumTypes = value;
          if (loaded)
            PopulateTypes();
        }
      }
    }

    bool showClasses = false;
    /// <summary>
    /// Gets or sets a value indicating whether [show classes].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [show classes]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowClasses
    {
      get { return this.showClasses; }
      set
      {
        if (value != this.showClasses)
        {
          this.showClasses = value;
          if (loaded)
            PopulateTypes();
        }
      }
    }

    bool showCustom = false;
    /// <summary>
    /// Gets or sets a value indicating whether [show custom].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [show custom]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowCustom
    {
      get { return this.showCustom; }
      set
      {
        if (value != this.showCustom)
        {
          this.showCustom = value;
          if (loaded)
            PopulateTypes();
        }
      }
    }
    #endregion

    #region Events

    public event TypeControlEvent CustomTypeSelected = null;

    #endregion

    #region Private Methods

    /// <summary>
    /// Builds the tree first and only then sets loaded, so any flag or selection assigned before
    /// this point is applied by this one build.
    /// </summary>
    private void IndexTypeControlLoad(object sender, System.EventArgs e)
    {
      this.PopulateTypes();
      loaded = true;
    }

    private void PopulateTypes()
    {
      // The tree is rebuilt from scratch, so the selection is restored only by the SelectedType
      // matching below; each match overwrites tree.SelectedNode, so the last matching node wins.
      this.tree.Nodes.Clear();

      TreeNode folderNode;

      if (ShowNoneType)
      {
        folderNode = this.tree.Nodes.Add("(None)");
        folderNode.Name = "(None)";
        folderNode.Tag = "(None)";
        // A null selection, an empty string or the literal "(None)" selects this entry; for
        // example SelectedType == "" lands here.
        if (SelectedType == null || (SelectedType is string && (string.IsNullOrEmpty((string)SelectedType) || (string)SelectedType == "(None)")))
        {
          tree.SelectedNode = folderNode;
        }
      }

      if (ShowSimpleEntityDataTypes)
      {
        folderNode = this.tree.Nodes.Add("Primitive Types");

        EntityDataType[] types;

        // The integer list runs Byte, Int16, Int32, Int64, SByte; otherwise every enum value that
        // is neither spatial nor other is listed in declaration order, which includes None,
        // Currency, DateOnly and TimeOnly.
        if (IntegerTypesOnly)
          types = new EntityDataType[] { EntityDataType.Byte, EntityDataType.Int16, EntityDataType.Int32, EntityDataType.Int64, EntityDataType.SByte };
        else
          types = ((EntityDataType[])Enum.GetValues(typeof(EntityDataType)))
            .Where(type => !type.IsSpatial() && !type.IsOther())
            .ToArray();

        foreach (EntityDataType entityDataType in types)
        {
          TreeNode typeNode = folderNode.Nodes.Add(entityDataType.ToString());
          typeNode.Tag = entityDataType;

          // Matches either the enum value or its name, so SelectedType = "Int32" and SelectedType
          // = EntityDataType.Int32 both select this node and expand its folder.
          if ((SelectedType is EntityDataType && entityDataType == (EntityDataType)SelectedType) 
            || (SelectedType is string && entityDataType.ToString() == (string)SelectedType))
          {
            tree.SelectedNode = typeNode;
            folderNode.Expand();
          }
        }

        //
        // Spatial Types
        //
        folderNode = this.tree.Nodes.Add("Spatial Types");

        // The spatial and other folders sit inside the primitive block, so they appear whenever
        // ShowSimpleEntityDataTypes is true, whatever IntegerTypesOnly is.
        types = ((EntityDataType[])Enum.GetValues(typeof(EntityDataType)))
          .Where(type => type.IsSpatial()).ToArray();

        foreach (EntityDataType entityDataType in types)
        {
          TreeNode typeNode = folderNode.Nodes.Add(entityDataType.ToString());
          typeNode.Tag = entityDataType;

          if ((SelectedType is EntityDataType && entityDataType == (EntityDataType)SelectedType) 
            || (SelectedType is string && entityDataType.ToString() == (string)SelectedType))
          {
            tree.SelectedNode = typeNode;
            folderNode.Expand();
          }
        }

        //
        // Other Types
        //
        folderNode = this.tree.Nodes.Add("Other Types");

        types = ((EntityDataType[])Enum.GetValues(typeof(EntityDataType)))
          .Where(type => type.IsOther()).ToArray();

        foreach (EntityDataType entityDataType in types)
        {
          TreeNode typeNode = folderNode.Nodes.Add(entityDataType.ToString());
          typeNode.Tag = entityDataType;

          if ((SelectedType is EntityDataType && entityDataType == (EntityDataType)SelectedType) 
            || (SelectedType is string && entityDataType.ToString() == (string)SelectedType))
          {
            tree.SelectedNode = typeNode;
            folderNode.Expand();
          }
        }
      }

      // Class, complex and enum folders need IntegerTypesOnly to be false as well as their own
      // flag, and each reads Model.
      if (!IntegerTypesOnly && ShowClasses)
      {
        folderNode = this.tree.Nodes.Add("Classes");

        // Classes are sorted by name and added after the primitive folders, so a string
        // SelectedType equal to both an EntityDataType name and a class name ends on the class
        // node.
        foreach (EntityClass entityClass in Model.Classes.OrderBy(cls => cls.Name))
        {
          TreeNode typeNode = folderNode.Nodes.Add(entityClass.Name);
          typeNode.Tag = entityClass;

          if ((SelectedType is EntityClass && entityClass == SelectedType) 
            || (SelectedType is string && entityClass.Name == (string)SelectedType))
          {
            tree.SelectedNode = typeNode;
            folderNode.Expand();
          }
        }
      }

      if (!IntegerTypesOnly && ShowComplexTypes)
      {
        folderNode = this.tree.Nodes.Add("Complex types");

        // The list holds ComplexType, so each element is cast to EntityComplexType as the loop
        // reads it.
        foreach (EntityComplexType entityComplexType in CollectComplexTypes())
        {
          TreeNode typeNode = folderNode.Nodes.Add(entityComplexType.Name);
          typeNode.Tag = entityComplexType;

          if ((SelectedType is EntityComplexType && entityComplexType == SelectedType) 
            || (SelectedType is string && entityComplexType.Name == (string)SelectedType))
          {
            tree.SelectedNode = typeNode;
            folderNode.Expand();
          }
        }
      }

      if (!IntegerTypesOnly && ShowEnumTypes)
      {
        folderNode = this.tree.Nodes.Add("Enum types");

        foreach (EntityEnumType entityEnumType in Model.EnumTypes.OrderBy(enumType => enumType.Name))
        {
          TreeNode typeNode = folderNode.Nodes.Add(entityEnumType.Name);
          typeNode.Tag = entityEnumType;

          if ((SelectedType is EntityEnumType && entityEnumType == SelectedType) 
            || (SelectedType is string && entityEnumType.Name == (string)SelectedType))
          {
            tree.SelectedNode = typeNode;
            folderNode.Expand();
          }
        }
      }

      // The custom entry has no Tag and is recognised by its Name "custom" in ResolveSelectedNode;
      // it is selected only when nothing earlier matched, so an unknown type name string falls
      // back to it.
      if (!IntegerTypesOnly && ShowCustom)
      {
        folderNode = this.tree.Nodes.Add("Custom type...");
        folderNode.Name = "custom";

        if (this.tree.SelectedNode == null)
          this.tree.SelectedNode = folderNode;
      }
    }

    /// <summary>
    /// When the model descriptor supports complex types they come straight from Model.ComplexTypes;
    /// otherwise they are gathered from method return types, either a single ComplexType or a list
    /// whose ComplexType elements are taken. Contains keeps each type once even if several methods
    /// return it, and the result is sorted by name.
    /// </summary>
    private List<ComplexType> CollectComplexTypes()
    {
      var complexTypes = new List<ComplexType>();
      if (Services.GetModelDescriptor(Model).IsComplexTypeSupported)
      {
        foreach (ComplexType modelComplexType in Model.ComplexTypes)
        {
          complexTypes.Add(modelComplexType);
        }
      }
      else
      {
        foreach (Method method in Model.Methods)
        {
          if (method.ReturnType is ComplexType)
          {
            if (!complexTypes.Contains((ComplexType)method.ReturnType))
              complexTypes.Add((ComplexType)method.ReturnType);
          }
          else if (method.ReturnType is System.Collections.IList)
          {
            foreach (BaseClass sub in (System.Collections.IList)method.ReturnType)
            {
              if (sub is ComplexType && !complexTypes.Contains((ComplexType)sub))
              {
                complexTypes.Add((ComplexType)sub);
              }
            }
          }
        }
      }
      return complexTypes.OrderBy(complexType => complexType.Name).ToList();
    }

    private void TreeNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      this.ResolveSelectedNode(e.Node);
    }

    private void treeKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      // Enter commits the selected node just as a mouse click does; with no selection it is
      // ignored.
      if (e.KeyCode == Keys.Return && this.tree.SelectedNode != null)
      {
        this.ResolveSelectedNode(this.tree.SelectedNode);
      }
    }

    private void ResolveSelectedNode(TreeNode node)
    {
      // Any tagged node commits: every type node and the (None) entry, whose Tag is the string
      // "(None)". Folder headers have neither a Tag nor the custom name, so clicking them changes
      // nothing.
      if (node.Tag != null)
      {
        this.selectedType = node.Tag;
        this.CloseDropDown();
      }
      else if (node.Name == "custom")
      {
        // The drop-down closes before the modal dialog opens; the dialog starts with the current
        // selection's text, or empty when there is none.
        this.CloseDropDown();

        CustomTypeDialog dlg = new CustomTypeDialog();
        dlg.TypeName = SelectedType != null ? SelectedType.ToString() : string.Empty;
        if (dlg.ShowDialog() == DialogResult.OK)
        {
          // The typed name replaces the selection as a string, and listeners are told through
          // CustomTypeSelected; Cancel leaves both unchanged.
          this.selectedType = dlg.TypeName;
          if (CustomTypeSelected != null)
            CustomTypeSelected(this);
        }
      }
    }

    private void CloseDropDown()
    {
      // Both hosts are checked independently, so whichever one holds the control is closed.
      if (editorService != null)
        editorService.CloseDropDown();
      if (this.Parent is DevExpress.XtraEditors.PopupContainerControl)
      {
        DevExpress.XtraEditors.PopupContainerControl pce = (DevExpress.XtraEditors.PopupContainerControl)this.Parent;
        if (pce.OwnerEdit != null)
        {
          pce.OwnerEdit.ClosePopup();
        }
      }
    }

    #endregion

    #region Control View code

    /// <summary>
    /// Designer components are disposed only on explicit disposal; the base then releases the rest.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The tree fills the control without a border; the key, click and Load handlers wired here
    /// drive all population and selection.
    /// </summary>
    private void InitializeComponent()
    {
      this.tree = new System.Windows.Forms.TreeView();
      this.SuspendLayout();
      // 
      // tree
      // 
      this.tree.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tree.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tree.FullRowSelect = true;
      this.tree.Location = new System.Drawing.Point(0, 0);
      this.tree.Name = "tree";
      this.tree.Size = new System.Drawing.Size(150, 150);
      this.tree.TabIndex = 0;
      this.tree.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.treeKeyDown);
      this.tree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TreeNodeMouseClick);
      // 
      // IndexTypeControl
      // 
      this.Controls.Add(this.tree);
      this.Name = "IndexTypeControl";
      this.Load += new System.EventHandler(this.IndexTypeControlLoad);
      this.ResumeLayout(false);
    }

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.TreeView tree;
    #endregion

  }
}
