/*
 * Shows the outcome of the NHibernate import step: a summary line, a Classes tab listing each
 * model class as Success or Error, and an Errors tab with the error log as a tree. OnActivate
 * reads the ErrorLog from Data, builds the summary and class list, and shows the Errors tab only
 * when the log's root has entries. The tree is fed virtually: ErrorLogTreeData wraps each ErrorLog
 * node, and ErrorMessageNode gives one row per message when a node holds more than one.
 */
using System.Collections.Generic;

namespace EntityDeveloper.NHibernate.Dialogs
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Text;
  using System.Windows.Forms;
  using DevExpress.XtraTreeList;
  using DevExpress.XtraTreeList.Columns;
  using DevExpress.XtraTreeList.Nodes;
  using EntityDeveloper.NHibernate;
  using EntityDeveloper.NHibernate.Serialization;
  using Devart.Shell.Utils.ED;

  public class REWizHibernateImportResultFrame : REWizBaseFrame
  {
    #region Constants and Fields

    /// <summary>
    /// Root of the log shown in the tree; set through the ErrorLog property so the tree's data
    /// source stays in step with it.
    /// </summary>
    private ErrorLog _errors;

    private ListViewColumnSorter lvwColumnSorter;
    private IContainer components;
    private TreeList tlErrors;
    private TreeListColumn tlcObjectName;
    private TreeListColumn tlcError;
    private Label lbResult;
    private TabControl tabControl;
    private TabPage pageClasses;
    private ListView lvClasses;
    private ColumnHeader columnHeader1;
    private ColumnHeader columnHeader2;
    private TabPage pageErrors;
    private ImageList imageList;

    #endregion

    public REWizHibernateImportResultFrame()
    {
      this.InitializeComponent();
      // Puts the tree on the Errors tab page, since the designer code adds it to no parent.
      this.tlErrors.Parent = this.pageErrors;

      // This order fixes ImageIndex 0 for Success rows and 1 for Error rows in OnActivate.
      this.imageList.Images.Add(Properties.Resources.Success16);
      this.imageList.Images.Add(Properties.Resources.Error16);

      this.lvwColumnSorter = new ListViewColumnSorter();
      this.lvwColumnSorter.SortColumn = 0;
      this.lvwColumnSorter.Order = SortOrder.Ascending;
      this.lvClasses.ListViewItemSorter = this.lvwColumnSorter;
    }

    public ErrorLog ErrorLog
    {
      get
      {
        return this._errors;
      }
      // Wraps the log in a virtual tree data object, so the tree asks it for rows and cells on
      // demand, then expands every level.
      set
      {
        this._errors = value;
        this.tlErrors.DataSource = new ErrorLogTreeData(value);
        this.tlErrors.ExpandAll();
      }
    }

    public override bool OnActivate()
    {
      ErrorLog = (ErrorLog)Data;
      // Any child log or message at the root counts as an error for the summary and the Errors
      // tab.
      bool error = ErrorLog.Childs.Count > 0 || ErrorLog.Messages.Count > 0;

      StringBuilder sb = new StringBuilder();
      sb.AppendFormat("{0} class(es) was imported",Model.Classes.Count);
      if (!error)
        sb.Append(" without errors.");
      else
        sb.Append(". Some errors occurs. See the list below for details.");
      lbResult.Text = sb.ToString();

      // A page with no parent is removed from the tab control; when errors exist it is attached
      // again, after Classes, so index 1 selects it.
      if (!error)
        this.pageErrors.Parent = null;
      else
      {
        pageErrors.Parent = tabControl;
        tabControl.SelectedIndex = 1;
      }

      // The class list is rebuilt on each activation so a return to this step shows no stale rows.
      lvClasses.Items.Clear();
      foreach (HibernateClass hc in this.Model.Classes)
      {
        ListViewItem lvi = new ListViewItem(hc.Name);
        if (HasError(hc.Name))
        {
          lvi.ImageIndex = 1;
          lvi.SubItems.Add("Error");
        }
        else
        {
          lvi.ImageIndex = 0;
          lvi.SubItems.Add("Success");
        }
        lvClasses.Items.Add(lvi);
      }

      return base.OnActivate();
    }
    
    /// <summary>
    /// Looks two levels down the log, at each child of each child, splits its object name with
    /// BaseClass.ParseClassName and returns true as soon as the parsed schema part equals
    /// className; a log with no such grandchildren gives false.
    /// </summary>
    private bool HasError(string className)
    {
      foreach (ErrorLog log in _errors.Childs)
        foreach (ErrorLog oLog in log.Childs)
        {
          string schema, name, type;
          BaseClass.ParseClassName(oLog.Object.Name, out schema, out name, out type);
          if (schema == className)
            return true;
        }
      return false;
    }

    private void lvClasses_ColumnClick(object sender, ColumnClickEventArgs e)
    {
      // Column 0 is the class name and 1 the status text.
      if (e.Column == this.lvwColumnSorter.SortColumn)
      {
        // Reverse the current sort direction for this column.
        if (lvwColumnSorter.Order == SortOrder.Ascending)
          lvwColumnSorter.Order = SortOrder.Descending;
        else
          lvwColumnSorter.Order = SortOrder.Ascending;
      }
      else
      {
        // Set the column number that is to be sorted; default to ascending.
        lvwColumnSorter.SortColumn = e.Column;
        lvwColumnSorter.Order = SortOrder.Ascending;        
      }

      // Perform the sort with these new sort options.
      this.lvClasses.Sort();
    }

    #region Component Designer generated code

    /// <summary> 
    /// Clean up any resources being used.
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
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.tlErrors = new DevExpress.XtraTreeList.TreeList();
      this.tlcObjectName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.tlcError = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.lbResult = new System.Windows.Forms.Label();
      this.tabControl = new System.Windows.Forms.TabControl();
      this.pageClasses = new System.Windows.Forms.TabPage();
      this.lvClasses = new System.Windows.Forms.ListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.pageErrors = new System.Windows.Forms.TabPage();
      ((System.ComponentModel.ISupportInitialize)(this.tlErrors)).BeginInit();
      this.tabControl.SuspendLayout();
      this.pageClasses.SuspendLayout();
      this.SuspendLayout();
      // 
      // tlErrors
      // 
      this.tlErrors.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcObjectName,
            this.tlcError});
      this.tlErrors.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlErrors.Location = new System.Drawing.Point(0, 0);
      this.tlErrors.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.tlErrors.LookAndFeel.UseDefaultLookAndFeel = false;
      this.tlErrors.LookAndFeel.UseWindowsXPTheme = true;
      this.tlErrors.Name = "tlErrors";
      this.tlErrors.OptionsBehavior.Editable = false;
      this.tlErrors.OptionsView.ShowIndicator = false;
      this.tlErrors.TabIndex = 0;
      // 
      // tlcObjectName
      // 
      this.tlcObjectName.Caption = "Object Name";
      this.tlcObjectName.FieldName = "Object Name";
      this.tlcObjectName.MinWidth = 56;
      this.tlcObjectName.Name = "tlcObjectName";
      this.tlcObjectName.OptionsColumn.AllowMove = false;
      this.tlcObjectName.OptionsColumn.AllowSort = false;
      this.tlcObjectName.OptionsColumn.ShowInCustomizationForm = false;
      this.tlcObjectName.Visible = true;
      this.tlcObjectName.VisibleIndex = 0;
      // 
      // tlcError
      // 
      this.tlcError.Caption = "Error Description";
      this.tlcError.FieldName = "Error Description";
      this.tlcError.Name = "tlcError";
      this.tlcError.OptionsColumn.AllowMove = false;
      this.tlcError.OptionsColumn.AllowMoveToCustomizationForm = false;
      this.tlcError.OptionsColumn.AllowSort = false;
      this.tlcError.OptionsColumn.ShowInCustomizationForm = false;
      this.tlcError.Visible = true;
      this.tlcError.VisibleIndex = 1;
      // 
      // lbResult
      // 
      this.lbResult.AutoSize = true;
      this.lbResult.Location = new System.Drawing.Point(9, 9);
      this.lbResult.Name = "lbResult";
      this.lbResult.Size = new System.Drawing.Size(35, 13);
      this.lbResult.TabIndex = 2;
      this.lbResult.Text = "label2";
      // 
      // tabControl
      // 
      this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tabControl.Controls.Add(this.pageClasses);
      this.tabControl.Controls.Add(this.pageErrors);
      this.tabControl.Location = new System.Drawing.Point(12, 28);
      this.tabControl.Name = "tabControl";
      this.tabControl.SelectedIndex = 0;
      this.tabControl.Size = new System.Drawing.Size(484, 354);
      this.tabControl.TabIndex = 3;
      // 
      // pageClasses
      // 
      this.pageClasses.Controls.Add(this.lvClasses);
      this.pageClasses.Location = new System.Drawing.Point(4, 22);
      this.pageClasses.Name = "pageClasses";
      this.pageClasses.Padding = new System.Windows.Forms.Padding(3);
      this.pageClasses.Size = new System.Drawing.Size(476, 328);
      this.pageClasses.TabIndex = 0;
      this.pageClasses.Text = "Classes";
      this.pageClasses.UseVisualStyleBackColor = true;
      // 
      // lvClasses
      // 
      this.lvClasses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
      this.lvClasses.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lvClasses.Location = new System.Drawing.Point(3, 3);
      this.lvClasses.Name = "lvClasses";
      this.lvClasses.Size = new System.Drawing.Size(470, 322);
      this.lvClasses.SmallImageList = this.imageList;
      this.lvClasses.TabIndex = 0;
      this.lvClasses.UseCompatibleStateImageBehavior = false;
      this.lvClasses.View = System.Windows.Forms.View.Details;
      this.lvClasses.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvClasses_ColumnClick);
      // 
      // columnHeader1
      // 
      this.columnHeader1.Text = "Name";
      this.columnHeader1.Width = 233;
      // 
      // columnHeader2
      // 
      this.columnHeader2.Text = "Status";
      this.columnHeader2.Width = 84;
      // 
      // imageList
      // 
      this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
      this.imageList.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // pageErrors
      // 
      this.pageErrors.Location = new System.Drawing.Point(4, 22);
      this.pageErrors.Name = "pageErrors";
      this.pageErrors.Padding = new System.Windows.Forms.Padding(3);
      this.pageErrors.Size = new System.Drawing.Size(476, 328);
      this.pageErrors.TabIndex = 1;
      this.pageErrors.Text = "Errors";
      this.pageErrors.UseVisualStyleBackColor = true;
      // 
      // REWizHibernateImportResultFrame
      // 
      this.Controls.Add(this.tabControl);
      this.Controls.Add(this.lbResult);
      this.Name = "REWizHibernateImportResultFrame";
      this.HelpKeyword = HelpKeywords.hibernateImportResult;
      this.Size = new System.Drawing.Size(505, 391);
      ((System.ComponentModel.ISupportInitialize)(this.tlErrors)).EndInit();
      this.tabControl.ResumeLayout(false);
      this.pageClasses.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }

  /// <summary>
  /// Adapts one ErrorLog node to the DevExpress virtual tree; each instance answers for its own row
  /// and builds wrappers for its children only when the tree asks.
  /// </summary>
  class ErrorLogTreeData : DevExpress.XtraTreeList.TreeList.IVirtualTreeListData
  {
    #region Properties

    private ErrorLog errorLog;

    public ErrorLog GetErrorLog()
    {
      return this.errorLog;
    }

    #endregion

    #region Constructors and Destructors

    public ErrorLogTreeData(ErrorLog entity)
    {
      this.errorLog = entity;
    }

    #endregion

    #region Implemented Interfaces

    #region IVirtualTreeListData

    /// <summary>
    /// Chooses the cell by the column Name set in the designer. The object column shows "Name
    /// (Type)" when both are non-empty, so Name "Order" and Type "class" give "Order (class)";
    /// otherwise Name if non-empty, else Type. The error column is filled only when the node holds
    /// exactly one message; with more, each message becomes its own child row.
    /// </summary>
    public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
    {
      switch (info.Column.Name)
      {
        case "tlcObjectName":
          if (this.GetErrorLog().Object.Name != "" && this.GetErrorLog().Object.Type != "")
            info.CellData =
              string.Format("{0} ({1})", this.GetErrorLog().Object.Name, this.GetErrorLog().Object.Type);
          else
            if (this.GetErrorLog().Object.Name != "")
              info.CellData = this.GetErrorLog().Object.Name;
            else
              info.CellData = this.GetErrorLog().Object.Type;
          break;
        case "tlcError":
          if (this.GetErrorLog().Messages.Count == 1)
            info.CellData = this.GetErrorLog().Messages[0];
          break;
      }
    }

    /// <summary>
    /// Children are built anew on each request: first one ErrorMessageNode per message when there
    /// are two or more, then one ErrorLogTreeData per child log, in log order.
    /// </summary>
    public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
    {
      info.Children = new List<TreeList.IVirtualTreeListData>();
      if (this.GetErrorLog().Messages.Count > 1)
        for (int i = 0; i < this.GetErrorLog().Messages.Count; i++)
          info.Children.Add(new ErrorMessageNode(this.GetErrorLog(),i));
      foreach (ErrorLog log in this.GetErrorLog().Childs)
        info.Children.Add(new ErrorLogTreeData(log));
    }

    /// <summary>
    /// Left empty because the designer makes the tree not editable.
    /// </summary>
    public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
    {
    }

    #endregion

    #endregion
  }

  /// <summary>
  /// Leaf row for one message of a log that holds several messages.
  /// </summary>
  class ErrorMessageNode : DevExpress.XtraTreeList.TreeList.IVirtualTreeListData
  {
    #region Properties
    private int MessageIndex { get; set; }

    private ErrorLog errorLog;

    public ErrorLog GetErrorLog()
    {
      return this.errorLog;
    }

    #endregion

    #region Constructors and Destructors

    public ErrorMessageNode(ErrorLog entity, int messageIndex)
    {
      this.errorLog = entity;
      this.MessageIndex = messageIndex;
    }
    #endregion

    #region Implemented Interfaces

    #region IVirtualTreeListData

    /// <summary>
    /// Repeats the owning log's object label and shows the message at MessageIndex, which
    /// VirtualTreeGetChildNodes took from the log's message count.
    /// </summary>
    public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
    {
      switch (info.Column.Name)
      {
        case "tlcObjectName":
          if (this.GetErrorLog().Object.Name != "" && this.GetErrorLog().Object.Type != "")
            info.CellData =
              string.Format("{0} ({1})", this.GetErrorLog().Object.Name, this.GetErrorLog().Object.Type);
          else
            if (this.GetErrorLog().Object.Name != "")
              info.CellData = this.GetErrorLog().Object.Name;
            else
              info.CellData = this.GetErrorLog().Object.Type;
          break;
        case "tlcError":
          info.CellData = this.GetErrorLog().Messages[this.MessageIndex];
          break;
      }
    }

    /// <summary>
    /// Message rows have no children.
    /// </summary>
    public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
    {
    }

    public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
    {
    }

    #endregion

    #endregion
  }
}
