/*
 * Presents a tree from which the user picks a type for a property: a "(None)" entry, NHibernate's
 * simple types, the model's classes, complex types and enum types, and a "Custom type..." entry,
 * each group shown according to its flag. Init rebuilds the tree and selects the node matching
 * SelectedType, which may be the object itself or its name as a string. The Load handler runs Init
 * once and then sets canHandleMouse; after that, changing a flag rebuilds the tree at once and
 * setting SelectedType reselects. A click or Enter stores the node's Tag and closes the
 * surrounding drop-down, while the custom entry instead opens CustomTypeDialog and raises
 * CustomTypeSelected.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Class=EntityDeveloper.Class;

#endregion
// ReSharper disable CheckNamespace
namespace EntityDeveloper.NHibernate.Dialogs.PropertyEditors
// ReSharper restore CheckNamespace
{

  public class HibernateTypeControl : FixedUserControl {
    #region Fields

    /// <summary>
    /// False until the control has loaded and built its tree; while false, property setters only
    /// store values and leave the tree alone.
    /// </summary>
    private bool canHandleMouse = false;

    /// <summary>
    /// When true, only eight integer NHibernate types are listed, and the class, complex, enum and
    /// custom groups are left out.
    /// </summary>
    private bool integerTypesOnly = false;

    private IWindowsFormsEditorService editorService;

    private object selectedType;

    private bool showSimpleHibernateTypes = true;

    private bool showComplexTypes = true;

    private bool showEnumTypes = true;

    private bool showClasses;

    private bool showCustom = false;

    private bool showNoneType;

    /// <summary>
    /// Must be set before Init runs with classes, complex types or enum types shown, since Init
    /// reads its collections.
    /// </summary>
    private HibernateContextModel model;

    /// <summary>
    /// Raised only after a custom type name has been accepted in the dialog.
    /// </summary>
    private TypeControlEvent customTypeSelected;

    private IContainer components;

    private TreeView tree;

    #endregion

    #region Properties

    public HibernateContextModel Model
    {
      get { return model; }

      set { model = value; }
    }

    public object SelectedType {
      get { return selectedType; }

      set {
        selectedType = value;

        // Only second-level nodes are searched, so "(None)" and "Custom type..." are never chosen
        // here; if several nodes match, the last one wins.
        if (canHandleMouse) {
          foreach (TreeNode node in tree.Nodes)

            foreach (TreeNode childNode in node.Nodes) {
              if (childNode.Tag.Equals(value))
                tree.SelectedNode = childNode;
            }
        }
      }
    }

    public bool IntegerTypesOnly {
      get { return integerTypesOnly; }

      set {
        // Each flag setter rebuilds only when the value changes and the tree already exists;
        // before loading, the first Init picks the new value up.
        if (value != integerTypesOnly) {
          integerTypesOnly = value;
          if (canHandleMouse) {
            Init();
          }
        }
      }
    }

    public bool ShowComplexTypes {
      get { return showComplexTypes; }

      set {
        if (value != showComplexTypes) {
          showComplexTypes = value;
          if (canHandleMouse) {
            Init();
          }
        }
      }
    }

    public bool ShowNoneType {
      get { return showNoneType; }

      set {
        if (value != showNoneType) {
          showNoneType = value;
          if (canHandleMouse) {
            Init();
          }
        }
      }
    }

    public bool ShowSimpleHibernateTypes {
      get { return showSimpleHibernateTypes; }

      set {
        if (value != showSimpleHibernateTypes) {
          showSimpleHibernateTypes = value;
          if (canHandleMouse) {
            Init();
          }
        }
      }
    }

    public bool ShowEnumTypes {
      get { return showEnumTypes; }

      set {
        if (value != showEnumTypes) {
          showEnumTypes = value;
          if (canHandleMouse) {
            Init();
          }
        }
      }
    }

    public bool ShowClasses {
      get { return showClasses; }

      set {
        if (value != showClasses) {
          showClasses = value;
          if (canHandleMouse) {
            Init();
          }
        }
      }
    }

    public bool ShowCustom {
      get { return showCustom; }
      set {
        if (value != showCustom) {
          showCustom = value;
          if (canHandleMouse) {
            Init();
          }
        }
      }
    }
    #endregion

    #region Events

    public event TypeControlEvent CustomTypeSelected {
      add { customTypeSelected += value; }
      remove { customTypeSelected -= value; }
    }

    #endregion

    public HibernateTypeControl(IWindowsFormsEditorService editorService) {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      this.editorService = editorService;
      // Restates the field defaults; showClasses, showCustom and showNoneType stay false unless
      // set.
      showSimpleHibernateTypes = true;
      showComplexTypes = true;
      showEnumTypes = true;
    }

    #region Event Handlers

    /// <summary>
    /// The tree is built once on load, and only after that are later property changes applied to it
    /// directly.
    /// </summary>
    private void IndexTypeControl_Load(object sender, EventArgs e) {
      Init();
      canHandleMouse = true;
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Each group match assigns tree.SelectedNode, so when SelectedType matches in more than one
    /// group the last group added wins; e.g. a string naming both a class and an enum type selects
    /// the enum type node.
    /// </summary>
    private void Init() {

      tree.Nodes.Clear();

      if (ShowNoneType) {
        TreeNode noneNode = tree.Nodes.Add("(None)");
        noneNode.Name = "(None)";
        noneNode.Tag = "(None)";
        // A null or empty SelectedType, or the string "(None)", selects this node.
        if (SelectedType == null || (SelectedType is string && (string.IsNullOrEmpty((string) SelectedType) || (string)SelectedType == "(None)")))
          tree.SelectedNode = noneNode;
      }

      if (ShowSimpleHibernateTypes) {

        TreeNode typesNode = tree.Nodes.Add("NHibernate types");

        HibernateType[] types;

        if (integerTypesOnly)
          types = new HibernateType[]{HibernateType.Byte, HibernateType.Int16, HibernateType.Int32, HibernateType.Int64,
            HibernateType.SByte, HibernateType.UInt16, HibernateType.UInt32, HibernateType.UInt64};
        else
          types = (HibernateType[])Enum.GetValues(typeof(HibernateType));

        foreach (HibernateType value in types) {
          TreeNode typeNode = typesNode.Nodes.Add(value.ToString());
          typeNode.Tag = value;

          // A match by value or by name also expands the group so the selected node is visible.
          if (
            (SelectedType is HibernateType && (value == (HibernateType) SelectedType)) ||
              (SelectedType is String && value.ToString() == (String)SelectedType)) {
            tree.SelectedNode = typeNode;
            typesNode.Expand();
          }

        }
      }

      if (!IntegerTypesOnly) {
        if (ShowClasses) {
          TreeNode classesNode = tree.Nodes.Add("Classes");

          // Classes are listed by name; a match compares the instance by reference, or the name
          // when SelectedType is a string.
          foreach (HibernateClass hc in Model.Classes.OrderBy(c => c.Name)) {
            TreeNode n = classesNode.Nodes.Add(hc.Name);
            n.Tag = hc;

            if ((SelectedType is HibernateClass && ((object)hc == SelectedType)) ||
                (SelectedType is String && hc.Name == (String)SelectedType)) {
              tree.SelectedNode = n;
              classesNode.Expand();
            }
          }
        }

        if (ShowComplexTypes) {
          TreeNode complexTypesNode = tree.Nodes.Add("Complex types");

          foreach (HibernateComplexType hct in Model.ComplexTypes.OrderBy(c => c.Name)) {
            TreeNode n = complexTypesNode.Nodes.Add(hct.Name);
            n.Tag = hct;

            if ((SelectedType is HibernateComplexType && ((object)hct == SelectedType)) ||
                (SelectedType is String && hct.Name == (String)SelectedType)) {
              tree.SelectedNode = n;
              complexTypesNode.Expand();
            }
          }
        }

        if (ShowEnumTypes) {
          TreeNode enumTypesNode = tree.Nodes.Add("Enum types");

          foreach (HibernateEnumType het in Model.EnumTypes.OrderBy(c => c.Name)) {
            TreeNode n = enumTypesNode.Nodes.Add(het.Name);
            n.Tag = het;

            if ((SelectedType is HibernateEnumType && ((object)het == SelectedType)) ||
                (SelectedType is String && het.Name == (String)SelectedType)) {
              tree.SelectedNode = n;
              enumTypesNode.Expand();
            }
          }
        }
      }

      // The custom entry has no Tag, which is how HandleNodeClick tells it apart; it becomes the
      // selection only when nothing else matched.
      if (!IntegerTypesOnly && ShowCustom) {

        TreeNode customNode = tree.Nodes.Add("Custom type...");
        customNode.Name = "custom";

        if (tree.SelectedNode == null)
          tree.SelectedNode = customNode;
      }

    }

    private void tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e) {
      HandleNodeClick(e.Node);
    }


    /// <summary>
    /// Enter acts like a click on the current node.
    /// </summary>
    private void tree_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
      if (e.KeyCode == Keys.Return && tree.SelectedNode != null) {
        HandleNodeClick(tree.SelectedNode);
      }
    }

    /// <summary>
    /// Group headers have neither a Tag nor the "custom" name, so clicking them does nothing.
    /// Choosing "(None)" stores the string "(None)". The field is written rather than the property,
    /// so the tree is not searched again.
    /// </summary>
    private void HandleNodeClick(TreeNode node) {
      if (node.Tag != null) {
        selectedType = node.Tag;
        CloseDropDown();
      } else
      if (node.Name == "custom") {
        // The drop-down is closed before the modal dialog opens; on OK the typed name becomes
        // SelectedType as a string.
        CloseDropDown();

        CustomTypeDialog dlg = new CustomTypeDialog();
        // A null SelectedType is passed to the dialog as an empty name.
        dlg.TypeName = SelectedType != null ? SelectedType.ToString() : string.Empty;
        DialogResult result = dlg.ShowDialog();
        if (result == DialogResult.OK) {
          selectedType = dlg.TypeName;
          customTypeSelected(this);
        }
      }
    }

    /// <summary>
    /// Closes whichever host is present: the property grid's editor service, a DevExpress popup
    /// container, or both.
    /// </summary>
    private void CloseDropDown() {
      if (editorService != null)
        editorService.CloseDropDown();
      if (Parent is DevExpress.XtraEditors.PopupContainerControl) {
        DevExpress.XtraEditors.PopupContainerControl edit = (DevExpress.XtraEditors.PopupContainerControl)Parent;
        if (edit.OwnerEdit != null)
          edit.OwnerEdit.ClosePopup();
      }
    }

    #endregion

    #region Component Designer generated code

    /// <summary>
    ///   Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    ///   Required method for Designer support - do not modify
    ///   the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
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
      this.tree.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.tree_PreviewKeyDown);
      this.tree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tree_NodeMouseClick);
      //
      // IndexTypeControl
      //
      this.Controls.Add(this.tree);
      this.Name = "IndexTypeControl";
      this.Load += new System.EventHandler(this.IndexTypeControl_Load);
      this.ResumeLayout(false);

    }

    #endregion

  }

}
