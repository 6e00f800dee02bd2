/*
 * Shows the model's classes as a checkable, lazily loaded tree so the user can choose which model
 * objects go onto a diagram. Model must be set before Initialize, which calls BuildTree; BuildTree
 * feeds a ViewModelDataSource root to InitChildNodes, and deeper levels load only when a node is
 * first expanded. Checking a node pushes its state down to loaded descendants and recomputes every
 * ancestor. GetDiagramObjects then walks the check marks to collect the selected objects.
 * VirtualTreeListData is the base for every node's data: it supplies the node text and children,
 * and reports loading errors instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using EntityDeveloper;
using EntityDeveloper.Common;
using Devart.Common;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using Devart.Shell.Interfaces;

namespace EntityDeveloper.EditorDialogs
{
  internal partial class CustomDiagramFrame : FixedUserControl
  {
    public CustomDiagramFrame()
      : base()
    {
      InitializeComponent();
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    }

    /// <summary>
    /// With no classes in the model, only the centered label is shown and the tree stays empty. The
    /// wait indicator is stopped in the finally block even if building fails.
    /// </summary>
    public void Initialize()
    {
      try
      {
        ServiceManager.Wait.Start();
                
        if (this.Model.Classes.Count == 0)
          this.lbCenter.Visible = true;
        else
        {
          this.tvDatabase.BeginUpdate();
          Application.DoEvents();

          // Grouping starts off on each call, so the first build shows the ungrouped root.
          this.cbGroupBySchemas.Checked = false;

          Vendor vendor = Services.GetVendor(Model);
          if (vendor != null && vendor.ServerInfo.IsSchemasSupported)
          {
            // The caption is built from the vendor's root object name, e.g. "schema" gives "&Group
            // by schemas"; the ampersand makes G the mnemonic.
            this.cbGroupBySchemas.Text = "&Group by " + vendor.ServerInfo.RootObjectName + "s";

            if (ProvidersManager.IsSqlServer(vendor.InvariantName) || !vendor.ServerInfo.IsSchemasSupported)
              this.cbGroupBySchemas.Checked = false;
          }
          else
            this.cbGroupBySchemas.Visible = false;

          Application.DoEvents();

          BuildTree();

          this.tvDatabase.EndUpdate();
          // Sizes the single column to its content once the batched update has ended.
          this.tvDatabase.BestFitColumns();
        }
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

    /// <summary>
    /// Collects from every top-level node, so the result follows the order of the tree's top-level
    /// nodes.
    /// </summary>
    public List<ModelObjectBase> GetDiagramObjects()
    {
      List<ModelObjectBase> result = new List<ModelObjectBase>();

      foreach (DevExpress.XtraTreeList.Nodes.TreeListNode root in tvDatabase.Nodes)
        result.AddRange(GetDiagramObjects(root));

      return result;
    }

    /// <summary>
    /// A single-object node contributes only when fully checked. A checked group node contributes
    /// all of its Objects that are ModelObjectBase, including children never loaded because the
    /// node was never expanded; a group in any other state recurses into its loaded children. Nodes
    /// of other data types add nothing. For example, a collapsed schema group with three classes,
    /// once checked, yields all three.
    /// </summary>
    private List<ModelObjectBase> GetDiagramObjects(DevExpress.XtraTreeList.Nodes.TreeListNode root)
    {
      List<ModelObjectBase> result = new List<ModelObjectBase>();

      object nodeVal = root.GetValue(tlcObjectNode);

      if (nodeVal is IViewModelDataSource)
      {
        if (root.CheckState == CheckState.Checked)
          result.Add(((IViewModelDataSource)nodeVal).ModelObject);
      }
      else if (nodeVal is IVirtualTreeGroupObjects)
      {
        if (root.CheckState == CheckState.Checked)
          result.AddRange(((IVirtualTreeGroupObjects)nodeVal).Objects.OfType<ModelObjectBase>().ToList());
        else
        {
          foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in root.Nodes)
            result.AddRange(GetDiagramObjects(node));
        }
      }

      return result;
    }
    /// <summary>
    /// Clears the tree and reloads the top level from a new root data source, using the current
    /// checkbox state, so all check marks and loaded children are lost. In the ungrouped view the
    /// first node is expanded, which loads its children through BeforeExpand.
    /// </summary>
    private void BuildTree()
    {
      try
      {
        ServiceManager.Wait.Start();

        tvDatabase.ClearNodes();

        InitChildNodes(new ViewModelDataSource(Model, cbGroupBySchemas.Checked), null);

        if (!cbGroupBySchemas.Checked && tvDatabase.Nodes.Count > 0)
          tvDatabase.Nodes.FirstNode.Expanded = true;
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

    public EntityDeveloper.ContextModel Model { get; set; }

    /// <summary>
    /// Toggling grouping rebuilds the whole tree.
    /// </summary>
    private void cbGroupBy_Click(object sender, EventArgs e)
    {
      BuildTree();
    }

    #region Virtual nodes
    /// <summary>
    /// Children load only on the first expansion of a node that has none; a node whose value isn't
    /// VirtualTreeListData gets no children.
    /// </summary>
    private void tvDatabase_BeforeExpand(object sender, DevExpress.XtraTreeList.BeforeExpandEventArgs e)
    {
      if (e.Node.Nodes.Count == 0)
        InitChildNodes(e.Node.GetValue(tlcObjectNode) as VirtualTreeListData, e.Node);
    }

    /// <summary>
    /// A null data source is ignored. Each child becomes a node whose value is the data object
    /// itself, which BeforeExpand and GetDiagramObjects read back. HasChildren is copied from the
    /// data so the expand button shows before anything loads.
    /// </summary>
    private void InitChildNodes(VirtualTreeListData dataSource, DevExpress.XtraTreeList.Nodes.TreeListNode parentNode)
    {
      if (dataSource == null)
        return;

      try
      {
        ServiceManager.Wait.Start();

        tvDatabase.BeginUnboundLoad();
        foreach (VirtualTreeListData node in dataSource.GetGetChildNodes())
        {
          DevExpress.XtraTreeList.Nodes.TreeListNode tmpNode = tvDatabase.AppendNode(node, parentNode);
          tmpNode.StateImageIndex = node.ImageIndex;
          tmpNode.SetValue(tlcObjectNode, node);
          tmpNode.HasChildren = node.HasChildren;
          // A newly loaded node takes its parent's Checked value, so expanding a checked group
          // shows checked children; top-level nodes start unchecked.
          tmpNode.Checked = parentNode != null ? parentNode.Checked : false;
        }
        tvDatabase.EndUnboundLoad();
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }
    #endregion

    /// <summary>
    /// Ctrl+Left/Right moves column focus and stops at the first and last column; plain Left/Right
    /// collapse or expand the focused node. Other keys are left to the tree.
    /// </summary>
    private void tvDatabase_KeyDown(object sender, KeyEventArgs e)
    {
      DevExpress.XtraTreeList.TreeList treeList = sender as DevExpress.XtraTreeList.TreeList;
      if (treeList.FocusedNode == null)
        return;

      if (e.Control)
      {
        if (treeList.FocusedColumn == null)
          return;

        int focusIndex = treeList.FocusedColumn.VisibleIndex;
        if (e.KeyCode == Keys.Left)
        {
          if (focusIndex > 0)
            treeList.FocusedColumn = treeList.GetColumnByVisibleIndex(focusIndex - 1);
          e.Handled = true;
        }
        else if (e.KeyCode == Keys.Right)
        {
          DevExpress.XtraTreeList.Columns.TreeListColumn nextColumn = treeList.GetColumnByVisibleIndex(focusIndex + 1);
          if (nextColumn != null)
            treeList.FocusedColumn = nextColumn;
          e.Handled = true;
        }
      }
      else
      {
        if (e.KeyCode == Keys.Left)
        {
          treeList.FocusedNode.Expanded = false;
          e.Handled = true;
        }
        else if (e.KeyCode == Keys.Right)
        {
          treeList.FocusedNode.Expanded = true;
          e.Handled = true;
        }
      }
    }


    #region Checking

    /// <summary>
    /// The handler detaches itself while it changes states, so its own programmatic check changes
    /// don't re-enter it. An indeterminate state set by the user's click becomes Checked; the state
    /// is then pushed down to loaded descendants and up through every ancestor.
    /// </summary>
    private void tvDatabase_AfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
    {
      if (e.Node != null)
      {
        tvDatabase.AfterCheckNode -= new DevExpress.XtraTreeList.NodeEventHandler(tvDatabase_AfterCheckNode);

        if (e.Node.CheckState == CheckState.Indeterminate)
          e.Node.CheckState = CheckState.Checked;

        InheritChildState(e.Node);
        CalculateParentState(e.Node.ParentNode);

        tvDatabase.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(tvDatabase_AfterCheckNode);
      }
    }

    /// <summary>
    /// Only loaded nodes are updated; children loaded later copy the parent's state in
    /// InitChildNodes. Grandchildren are assigned once here and again by the recursive call, with
    /// the same value.
    /// </summary>
    private void InheritChildState(DevExpress.XtraTreeList.Nodes.TreeListNode node)
    {
      foreach (DevExpress.XtraTreeList.Nodes.TreeListNode n in node.Nodes)
      {
        n.Checked = node.Checked;
        foreach (DevExpress.XtraTreeList.Nodes.TreeListNode chn in n.Nodes)
        {
          chn.Checked = n.Checked;
          InheritChildState(chn);
        }
      }
    }

    /// <summary>
    /// The parent becomes Checked if all children are checked, Unchecked if all are unchecked, and
    /// otherwise Indeterminate, and the loop stops as soon as the states are mixed. For example,
    /// children Checked and Unchecked give Indeterminate. With no child nodes both flags stay true
    /// and Unchecked wins. The call then repeats up to the top level.
    /// </summary>
    private void CalculateParentState(DevExpress.XtraTreeList.Nodes.TreeListNode parent)
    {
      if (parent != null)
      {
        bool allUnchecked = true;
        bool allChecked = true;

        foreach (DevExpress.XtraTreeList.Nodes.TreeListNode n in parent.Nodes)
        {
          switch (n.CheckState)
          {
            case CheckState.Checked:
              allUnchecked = false;
              break;
            case CheckState.Unchecked:
              allChecked = false;
              break;
            case CheckState.Indeterminate:
              allChecked = false;
              allUnchecked = false;
              break;
          }

          if (!allChecked && !allUnchecked)
            break;
        }

        if (allUnchecked)
          parent.CheckState = CheckState.Unchecked;
        else if (allChecked)
          parent.CheckState = CheckState.Checked;
        else
          parent.CheckState = CheckState.Indeterminate;

        CalculateParentState(parent.ParentNode);
      }
    }

    #endregion

    /// <summary>
    /// For a selected node, the cell background is painted in the window color, then a highlight
    /// box only as wide as the measured text plus one pixel, with the text centered vertically
    /// inside it. Setting Handled suppresses the default drawing; unselected nodes draw normally.
    /// </summary>
    private void tvDatabase_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
    {
      if (e.Node.Selected)
      {
        SolidBrush backgroundBrush = GetSolidBrush(SystemColors.Window);
        e.Graphics.FillRectangle(backgroundBrush, e.Bounds);

        SolidBrush bp = GetSolidBrush(SystemColors.Highlight);
        Rectangle rect = new Rectangle(e.EditViewInfo.ContentRect.Left,
          e.EditViewInfo.ContentRect.Top,
          Convert.ToInt32(e.Graphics.MeasureString(e.CellText, e.Appearance.Font).Width + 1.0f),
          e.EditViewInfo.ContentRect.Height);

        e.Graphics.FillRectangle(bp, rect);
        SolidBrush bt = GetSolidBrush(SystemColors.HighlightText);
        StringFormat sf = new StringFormat();
        sf.LineAlignment = StringAlignment.Center;
        e.Graphics.DrawString(e.CellText, e.Appearance.Font, bt, rect, sf);
        e.Handled = true;
      }
    }

    /// <summary>
    /// Resolves the system color through the tree's look-and-feel and returns a new brush on each
    /// call.
    /// </summary>
    private SolidBrush GetSolidBrush(Color systemColor)
    {
      Color value = DevExpress.LookAndFeel.LookAndFeelHelper.GetSystemColor(tvDatabase.LookAndFeel, systemColor);
      return new SolidBrush(value);
    }
  }
}

namespace EntityDeveloper
{
  /// <summary>
  /// Subclasses supply Text and their children. ToString returns Text, which the tree shows for the
  /// node. The parent link is fixed at construction.
  /// </summary>
  internal abstract class VirtualTreeListData : DevExpress.XtraTreeList.TreeList.IVirtualTreeListData
  {
    private VirtualTreeListData parentNode;

    public VirtualTreeListData(VirtualTreeListData parentNode)
    {
      this.parentNode = parentNode;
    }    

    public override string ToString()
    {
      return Text;
    }

    public abstract string Text { get; }

    protected abstract List<VirtualTreeListData> GetGetChildNodesInternal();
    /// <summary>
    /// ShowExceptions is true only for the duration of the call and is reset in finally. Thread
    /// aborts are rethrown; any other exception is shown as an error, preferring the inner
    /// exception's message, and an empty list is returned, so the node ends up with no children.
    /// </summary>
    public List<VirtualTreeListData> GetGetChildNodes()
    {
      try
      {
        DbObjectsProvider.ShowExceptions = true;
        return GetGetChildNodesInternal();
      }
      catch (System.Threading.ThreadAbortException)
      {
        throw;
      }
      catch (Exception ex)
      {
        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner,
          ex.InnerException != null ? ex.InnerException.Message : ex.Message);
        return new List<VirtualTreeListData>();
      }
      finally
      {
        DbObjectsProvider.ShowExceptions = false;
      }
    }

    /// <summary>
    /// Defaults to -1; InitChildNodes uses it as the state image index into ilTree.
    /// </summary>
    public virtual int ImageIndex
    {
      get { return -1; }
    }

    /// <summary>
    /// Defaults to true, so every node shows an expand button until it is expanded.
    /// </summary>
    public virtual bool HasChildren
    {
      get { return true; }
    }

    public VirtualTreeListData ParentNode { get { return parentNode; } }

    #region IVirtualTreeListData Members

    /// <summary>
    /// Every column's cell value is the data object itself.
    /// </summary>
    public void VirtualTreeGetCellValue(DevExpress.XtraTreeList.VirtualTreeGetCellValueInfo info)
    {
      info.CellData = this;
    }

    /// <summary>
    /// Calls GetGetChildNodesInternal directly, so ShowExceptions is not set and exceptions are not
    /// caught here.
    /// </summary>
    public void VirtualTreeGetChildNodes(DevExpress.XtraTreeList.VirtualTreeGetChildNodesInfo info)
    {
      info.Children = new List<DevExpress.XtraTreeList.TreeList.IVirtualTreeListData>();

      foreach (VirtualTreeListData item in GetGetChildNodesInternal())
        info.Children.Add(item);
    }

    /// <summary>
    /// Cell edits are ignored.
    /// </summary>
    public void VirtualTreeSetCellValue(DevExpress.XtraTreeList.VirtualTreeSetCellValueInfo info)
    {
    }

    #endregion
  }
}

namespace EntityDeveloper.EditorDialogs
{
  /// <summary>
  /// Invisible root whose children become the tree's top-level nodes.
  /// </summary>
  internal class ViewModelDataSource : VirtualTreeListData
  {
    public ViewModelDataSource(ContextModel model, bool groupBySchemas)
      : base(null)
    {
      this.groupBySchemas = groupBySchemas;
      this.model = model;
    }

    /// <summary>
    /// When grouped, there is one node per schema from SortBySchemas, and a null or empty key gets
    /// the default name; otherwise there is a single ViewRootModelDataSource node. Nodes are then
    /// sorted by Text using string.CompareTo.
    /// </summary>
    protected override List<VirtualTreeListData> GetGetChildNodesInternal()
    {
      List<VirtualTreeListData> result = new List<VirtualTreeListData>();

      if (groupBySchemas)
      {
        ModelClassesSorter sorter = Services.GetModelDescriptor(model).CreateModelClassesSorter(model);
        string defaultSchemaName = "< Default >";
        if (Services.GetVendor(model) != null)
        {
          string rootObjectName = Services.GetVendor(model).ServerInfo.RootObjectName;
          // Capitalizes the root object name, e.g. "schema" gives "< Default Schema >".
          defaultSchemaName = string.Format("< Default {0} >",
            char.ToUpper(rootObjectName[0], System.Globalization.CultureInfo.InvariantCulture).ToString() + rootObjectName.Substring(1));
        }

        foreach (KeyValuePair<string, List<Class>> pair in sorter.SortBySchemas())
          result.Add(new ViewModelSchemaDataSource(!string.IsNullOrEmpty(pair.Key) ? pair.Key : defaultSchemaName, pair.Value, this));
      }
      else
        result.Add(new ViewRootModelDataSource(model, this));

      result.Sort((VirtualTreeListData p1, VirtualTreeListData p2) => { return p1.Text.CompareTo(p2.Text); });

      return result;
    }

    /// <summary>
    /// Only this root's children are appended to the tree, so this text isn't displayed.
    /// </summary>
    public override string Text
    {
      get { return "root"; }
    }

    private bool groupBySchemas = false;
    private ContextModel model = null;
  }
}
