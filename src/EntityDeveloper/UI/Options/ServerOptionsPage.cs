using System;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace EntityDeveloper.Options
{
  // The page of one server in the "ServersOptions" group: its type mapping rules as a tree (a rule
  // with its partial rules under it), with buttons to add, edit and remove rules in the
  // TypeMappingRuleForm. Edits go into the group's edit copy; the dialog's reset puts the server's
  // stock rules back.
  public abstract class ServerOptionsPage : OptionsPageBase
  {
    protected ServersOptionsGroup serversOptionsGroup;
    private ServerOptions serverOptions;

    protected LabelControl lbTypeMappings;
    protected TreeList tvTypeMappings;
    protected FixedButton btAddRule;
    protected FixedButton btEditRule;
    protected FixedButton btRemoveRule;
    private TreeListColumn tlcEnabled;
    private TreeListColumn tlcServerType;
    private TreeListColumn tlcNetType;
    private TreeListColumn tlcRule;
    private RepositoryItemCheckEdit repositoryItemCheckEdit;

    protected ServerOptionsPage()
      : base(EntityDeveloperOptionGroups.ServersOptions)
    {
      InitializeComponent();
      // Before any load there are no options, so Add starts disabled.
      UpdateButtons();
    }

    protected abstract ServerOptions GetServerOptions(ServersOptionsGroup serversOptionsGroup);

    protected override void LoadToOptionsControl(IOptionGroup optionGroup)
    {
      // The group must be a ServersOptionsGroup; any other type throws here.
      serversOptionsGroup = (ServersOptionsGroup)optionGroup;
      serverOptions = GetServerOptions(serversOptionsGroup);
      // A new data source on each load, so the tree shows the group just passed, whether that is
      // the edit copy or the reset group.
      tvTypeMappings.DataSource = new ServerOptionsDataSource(serverOptions);
      UpdateButtons();
    }

    protected override void ResetOptions(IOptionGroup optionGroup)
    {
      GetServerOptions((ServersOptionsGroup)optionGroup).Reset();
    }

    private ServerTypeMappingRule GetRule(TreeListNode node)
    {
      // The hidden tlcRule column carries the rule object; a node without one gives null.
      return node == null ? null : node.GetValue(tlcRule) as ServerTypeMappingRule;
    }

    private void UpdateButtons()
    {
      bool hasRule = GetRule(tvTypeMappings.FocusedNode) != null;
      btAddRule.Enabled = serverOptions != null;
      btEditRule.Enabled = hasRule;
      btRemoveRule.Enabled = hasRule;
    }

    private void tvTypeMappings_AfterFocusNode(object sender, NodeEventArgs e)
    {
      UpdateButtons();
    }

    private void btAddRule_Click(object sender, EventArgs e)
    {
      if (serverOptions == null)
        return;
      ServerTypeMappingRule rule = new ServerTypeMappingRule();
      // The new rule joins the list only after OK; Cancel leaves the rules as they were.
      using (TypeMappingRuleForm form = new TypeMappingRuleForm(serverOptions, true))
      {
        form.Rule = rule;
        if (form.ShowDialog(this) != DialogResult.OK)
          return;
      }
      serverOptions.TypeMappingRules.Add(rule);
      tvTypeMappings.RefreshDataSource();
      UpdateButtons();
    }

    private void btEditRule_Click(object sender, EventArgs e)
    {
      ServerTypeMappingRule rule = GetRule(tvTypeMappings.FocusedNode);
      if (rule == null)
        return;
      using (TypeMappingRuleForm form = new TypeMappingRuleForm(serverOptions, false))
      {
        form.Rule = rule;
        if (form.ShowDialog(this) != DialogResult.OK)
          return;
      }
      // The tree is refreshed only after OK.
      tvTypeMappings.RefreshDataSource();
    }

    private void btRemoveRule_Click(object sender, EventArgs e)
    {
      TreeListNode node = tvTypeMappings.FocusedNode;
      ServerTypeMappingRule rule = GetRule(node);
      if (rule == null)
        return;
      // A partial rule lives in its parent rule's list and a top rule in the server's list.
      // Removing a rule takes its partial rules with it.
      ServerTypeMappingRule parentRule = GetRule(node.ParentNode);
      if (parentRule != null)
        parentRule.PartialRules.Remove(rule);
      else
        serverOptions.TypeMappingRules.Remove(rule);
      tvTypeMappings.RefreshDataSource();
      // Edit and Remove depend on the focused node, which the removal has changed.
      UpdateButtons();
    }

    private void tvTypeMappings_DoubleClick(object sender, EventArgs e)
    {
      // A double-click acts as Edit and does nothing when no rule is focused.
      btEditRule_Click(sender, e);
    }

    private void InitializeComponent()
    {
      this.lbTypeMappings = new LabelControl();
      this.tvTypeMappings = new TreeList();
      this.tlcEnabled = new TreeListColumn();
      this.tlcServerType = new TreeListColumn();
      this.tlcNetType = new TreeListColumn();
      this.tlcRule = new TreeListColumn();
      this.repositoryItemCheckEdit = new RepositoryItemCheckEdit();
      this.btAddRule = new FixedButton();
      this.btEditRule = new FixedButton();
      this.btRemoveRule = new FixedButton();
      ((System.ComponentModel.ISupportInitialize)(this.tvTypeMappings)).BeginInit();
      this.pnlHost.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbTypeMappings
      // 
      this.lbTypeMappings.AutoSize = true;
      this.lbTypeMappings.Location = new System.Drawing.Point(0, 10);
      this.lbTypeMappings.Name = "lbTypeMappings";
      this.lbTypeMappings.TabIndex = 0;
      this.lbTypeMappings.Text = "&Type Mapping Rules:";
      // 
      // tlcEnabled
      // 
      this.tlcEnabled.Caption = " ";
      this.tlcEnabled.ColumnEdit = this.repositoryItemCheckEdit;
      this.tlcEnabled.Name = "tlcEnabled";
      this.tlcEnabled.Visible = true;
      this.tlcEnabled.VisibleIndex = 0;
      this.tlcEnabled.Width = 60;
      // 
      // tlcServerType
      // 
      this.tlcServerType.Caption = "Server Type";
      this.tlcServerType.Name = "tlcServerType";
      this.tlcServerType.OptionsColumn.AllowEdit = false;
      this.tlcServerType.Visible = true;
      this.tlcServerType.VisibleIndex = 1;
      this.tlcServerType.Width = 160;
      // 
      // tlcNetType
      // 
      this.tlcNetType.Caption = ".NET Type";
      this.tlcNetType.Name = "tlcNetType";
      this.tlcNetType.OptionsColumn.AllowEdit = false;
      this.tlcNetType.Visible = true;
      this.tlcNetType.VisibleIndex = 2;
      this.tlcNetType.Width = 96;
      // 
      // tlcRule
      // 
      this.tlcRule.Name = "tlcRule";
      this.tlcRule.Visible = false;
      // 
      // tvTypeMappings
      // 
      this.tvTypeMappings.Columns.AddRange(new TreeListColumn[] { this.tlcEnabled, this.tlcServerType, this.tlcNetType, this.tlcRule });
      this.tvTypeMappings.RepositoryItems.Add(this.repositoryItemCheckEdit);
      this.tvTypeMappings.Location = new System.Drawing.Point(0, 28);
      this.tvTypeMappings.Name = "tvTypeMappings";
      this.tvTypeMappings.OptionsMenu.EnableColumnMenu = false;
      this.tvTypeMappings.OptionsView.ShowIndicator = false;
      this.tvTypeMappings.Size = new System.Drawing.Size(320, 217);
      this.tvTypeMappings.TabIndex = 1;
      this.tvTypeMappings.AfterFocusNode += new NodeEventHandler(this.tvTypeMappings_AfterFocusNode);
      this.tvTypeMappings.DoubleClick += new EventHandler(this.tvTypeMappings_DoubleClick);
      // 
      // btAddRule
      // 
      this.btAddRule.Location = new System.Drawing.Point(329, 28);
      this.btAddRule.Name = "btAddRule";
      this.btAddRule.Size = new System.Drawing.Size(75, 23);
      this.btAddRule.TabIndex = 2;
      this.btAddRule.Text = "&Add";
      this.btAddRule.Click += new EventHandler(this.btAddRule_Click);
      // 
      // btEditRule
      // 
      this.btEditRule.Location = new System.Drawing.Point(329, 57);
      this.btEditRule.Name = "btEditRule";
      this.btEditRule.Size = new System.Drawing.Size(75, 23);
      this.btEditRule.TabIndex = 3;
      this.btEditRule.Text = "&Edit";
      this.btEditRule.Click += new EventHandler(this.btEditRule_Click);
      // 
      // btRemoveRule
      // 
      this.btRemoveRule.Location = new System.Drawing.Point(329, 86);
      this.btRemoveRule.Name = "btRemoveRule";
      this.btRemoveRule.Size = new System.Drawing.Size(75, 23);
      this.btRemoveRule.TabIndex = 4;
      this.btRemoveRule.Text = "&Remove";
      this.btRemoveRule.Click += new EventHandler(this.btRemoveRule_Click);
      // 
      // pnlHost
      // 
      this.pnlHost.Controls.Add(this.lbTypeMappings);
      this.pnlHost.Controls.Add(this.tvTypeMappings);
      this.pnlHost.Controls.Add(this.btAddRule);
      this.pnlHost.Controls.Add(this.btEditRule);
      this.pnlHost.Controls.Add(this.btRemoveRule);
      // 
      // ServerOptionsPage
      // 
      this.Name = "ServerOptionsPage";
      ((System.ComponentModel.ISupportInitialize)(this.tvTypeMappings)).EndInit();
      this.pnlHost.ResumeLayout(false);
      this.pnlHost.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
