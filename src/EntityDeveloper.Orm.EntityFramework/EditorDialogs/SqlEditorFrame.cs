using System;
using System.Data;
using System.Linq;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;
using EntityDeveloper.EntityFramework;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
  // The SQL text editors of the storage model (defining query of an entity, command text of a
  // function), shown in SqlEditorForm: a General page with the object's name and its SQL, a Columns
  // page (the result columns) and a Parameters page. Execute previews the SQL's result through the
  // model's connection.
  internal class SqlEditorFrame : BaseDialogFrame
  {
    private bool modified;
    private bool isNewInstance = true;

    protected TabControl tcPages;
    protected TabPage tpGeneral;
    protected TabPage tpColumns;
    protected TabPage tpParameters;
    protected Label lbName;
    protected TextBox tbName;
    protected Label lbSql;
    protected Control sqlTextBox;
    protected ColumnsPageFrame columnsFrame;
    protected ParametersPageFrame parametersFrame;

    public event EnabledCommitEventHandler EnableExecute;

    public SqlEditorFrame(string caption) : base(caption)
    {
      InitializeComponent();
      // Outside the designer the text box gives way to the shell's code editor.
      if (!DesignMode)
        EntityDeveloper.NetShell.DocumentUtils.CreateCodeEditor(ref sqlTextBox, EntityDeveloper.NetShell.ParserType.Sql, (s, e) => TextChanged(s, e));
      sqlTextBox.Enter += SqlTextBoxEnter;
    }

    public SqlEditorFrame() : this("SQL Editor")
    {
    }

    private void InitializeComponent()
    {
      SuspendLayout();
      tcPages = new TabControl { Name = "tcPages", Dock = DockStyle.Fill };
      tpGeneral = new TabPage("General") { Name = "tpGeneral", UseVisualStyleBackColor = true };
      tpColumns = new TabPage("Columns") { Name = "tpColumns", UseVisualStyleBackColor = true };
      tpParameters = new TabPage("Parameters") { Name = "tpParameters", UseVisualStyleBackColor = true };
      lbName = new Label { Name = "lbName", Text = "&Name: ", Location = new Point(8, 11), AutoSize = true };
      tbName = new TextBox { Name = "tbName", Location = new Point(100, 8), Size = new Size(250, 21) };
      lbSql = new Label { Name = "lbSql", Text = "&SQL:", Location = new Point(8, 38), AutoSize = true };
      sqlTextBox = new VelneNo.Editor.SyntaxEdit
      {
        Name = "sqlTextBox",
        Location = new Point(8, 56),
        Size = new Size(450, 250),
        Font = new Font("Courier New", 10F),
        Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
      };
      sqlTextBox.TextChanged += TextChanged;
      tpGeneral.Controls.AddRange(new Control[] { lbName, tbName, lbSql, sqlTextBox });
      columnsFrame = new ColumnsPageFrame { Dock = DockStyle.Fill };
      tpColumns.Controls.Add(columnsFrame);
      parametersFrame = new ParametersPageFrame { Dock = DockStyle.Fill };
      tpParameters.Controls.Add(parametersFrame);
      tcPages.TabPages.AddRange(new[] { tpGeneral, tpColumns, tpParameters });
      tcPages.Selected += (s, e) => { if (e.TabPage == tpColumns) ColumnsSelected(); };
      Controls.Add(tcPages);
      Name = "SqlEditorFrame";
      Size = new Size(470, 340);
      ResumeLayout(false);
    }

    public EntityContextModel EntityContextModel
    {
      get { return (EntityContextModel)Model; }
    }

    public bool IsNewInstance
    {
      get { return isNewInstance; }
      set { isNewInstance = value; }
    }

    public virtual bool Modified
    {
      get { return modified; }
    }

    protected void SetModified(bool value)
    {
      modified = value;
    }

    // Applies the edit to the model; false keeps the editor open. SqlEditorForm calls it on OK.
    public new virtual bool AcceptChanges()
    {
      return true;
    }

    // Applies the edit after AcceptChanges failed and the user chose to apply it anyway.
    public virtual void ForcedAcceptChanges()
    {
    }

    // The Columns page was opened: subclasses show the columns the SQL returns.
    protected virtual void ColumnsSelected()
    {
    }

    protected virtual new void TextChanged(object sender, EventArgs e)
    {
      SetModified(true);
    }

    // Called when the form is shown: refreshes the state without marking the editor modified.
    public void Init()
    {
      TextChanged(null, null);
      sqlTextBox.Focus();
    }

    protected virtual void OnDisableExecute(bool toDisable)
    {
      if (EnableExecute != null)
        EnableExecute(this, new EnabledAcceptEventArgs(!toDisable));
    }

    // Runs the SQL through the model's connection and shows its result.
    public void Execute_Click(object sender, EventArgs e)
    {
      Vendor vendor = Services.GetVendor(Model);
      if (vendor == null)
      {
        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "No connection or connection invalid.");
        return;
      }
      ServiceManager.Wait.Start();
      try
      {
        if (vendor.Connection.State != ConnectionState.Open)
          vendor.Open();
        DbCommand command = vendor.Connection.CreateCommand();
        command.CommandText = sqlTextBox.Text;
        DbDataAdapter adapter = vendor.ProviderFactory.CreateDataAdapter();
        adapter.SelectCommand = command;
        new CommandPreviewForm(adapter, DialogText).ShowDialogIfDataExists();
      }
      catch (Exception ex)
      {
        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex);
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

    private void SqlTextBoxEnter(object sender, EventArgs e)
    {
      if (sqlTextBox.Text != string.Empty && sqlTextBox.Text.Trim() == string.Empty)
        sqlTextBox.Text = string.Empty;
    }
  }

  // The command text of a function of the storage model (a function whose body the model holds).
  internal class CommandTextFrame : SqlEditorFrame
  {
    private EntityDeveloper.EntityFramework.Storage.StorageFunction function;

    public CommandTextFrame() : base("Command Text Editor")
    {
      Name = "CommandTextFrame";
      lbName.Text = "Function &Name: ";
      tcPages.TabPages.Remove(tpColumns);
    }

    public EntityDeveloper.EntityFramework.Storage.StorageFunction Function
    {
      get { return function; }
      set
      {
        function = value;
        tbName.Text = function.Name;
        tbName.ReadOnly = !IsNewInstance;
        sqlTextBox.Text = function.CommandText ?? string.Empty;
        parametersFrame.Model = Model;
        parametersFrame.ShowParameters(new System.Collections.ObjectModel.Collection<EntityDeveloper.EntityFramework.Storage.StorageParameter>(function.Parameters.Cast<EntityDeveloper.EntityFramework.Storage.StorageParameter>().ToList()));
        SetModified(false);
      }
    }

    public override bool AcceptChanges()
    {
      ForcedAcceptChanges();
      return true;
    }

    public override void ForcedAcceptChanges()
    {
      if (IsNewInstance && tbName.Text != function.Name)
        function.Name = tbName.Text;
      function.CommandText = sqlTextBox.Text;
    }

    protected override void TextChanged(object sender, EventArgs e)
    {
      SetModified(Modified || sender != null);
      if (Model != null)
        OnDisableExecute(string.IsNullOrEmpty(sqlTextBox.Text.Trim()));
    }
  }
}
