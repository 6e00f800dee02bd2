/*
 * Edits a database connection string through a form panel whose input controls each carry a
 * connection keyword in their Tag. PropertyChanged reads the changed control's value and writes it
 * into a builder supplied by the vendor, then shows a copy with secret keywords masked in a
 * read-only box and its tooltip. Host names arrive from a background thread that enumerates data
 * sources and hands each name to the host combo through Invoke, finally removing the placeholder
 * item. Disposing the host combo aborts a scan that is still running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace EntityDeveloper
{
  public class ConnectionUIControl : FixedUserControl, IConnectionUIControl
  {
    /// <summary>
    /// Only the most recently started scan thread is kept, so HostDispose can abort only that one.
    /// </summary>
    private Thread fillHostListThread;
    private const string GettingServerListMessage = "Scanning the network...";
    private const int CB_SHOWDROPDOWN = 0x14F;
    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

    private ConnectionUIControl()
    {
      InitializeComponent();
    }

    public ConnectionUIControl(Vendor vendor)
    {
      InitializeComponent();

      cbHost.Disposed += this.cbHost_Disposed;
      // Placeholder shown until the scan ends; PropertyChanged refuses it as a Host value.
      cbHost.Items.Add(GettingServerListMessage);

      this.vendor = vendor;
      // Holds the real, unmasked values; the text box only ever shows a masked copy.
      connectionStringBuilder = vendor.CreateConnectionStringBuilder();
    }

    public virtual void LoadProperties()
    {
    }

    private void cbHost_Disposed(object sender, EventArgs e)
    {
      HostDispose();
    }

    public void HostDispose()
    {
      if (fillHostListThread != null && fillHostListThread.ThreadState == ThreadState.Running)
      {
        fillHostListThread.Abort();
      }
    }

    protected void FillHostList(DbDataSourceEnumerator enumerator)
    {
      // Each call starts a new thread and overwrites the field.
      fillHostListThread = new Thread(this.FillHostListThreadFunc);
      fillHostListThread.Name = "HostList";
      fillHostListThread.Start(enumerator);
    }

    private void FillHostListThreadFunc(object param)
    {
      try
      {
        if (param != null)
        {
          // Runs off the UI thread; each row's "ServerName" column becomes one combo item.
          DataTable dt = ((DbDataSourceEnumerator) param).GetDataSources();
          foreach (DataRow dr in dt.Rows)
          {
            // Controls must be touched on their owning thread, so each add is marshalled; rows
            // arriving after the combo is disposed are skipped.
            if (cbHost != null && !cbHost.IsDisposed && !cbHost.Disposing)
              cbHost.Invoke(new ComboboxItemDelegate(AddHostItem), dr["ServerName"].ToString());
          }
        }
      }
      catch (Exception)
      {
      }
      finally
      {
        try
        {
          // Runs even when enumeration threw or no enumerator was given; Invoke failures on a
          // disposed combo are swallowed.
          cbHost.Invoke(new ComboboxItemDelegate(RemoveHostItem), GettingServerListMessage);
        }
        catch
        {
        }
      }
    }

    protected delegate void ComboboxItemDelegate(string text);

    protected virtual void AddHostItem(string host)
    {
      cbHost.Items.Add(host);
    }

    void RemoveHostItem(string host)
    {
      // When the placeholder is the last item, no hosts were added, so the list is closed before
      // it becomes empty.
      if (cbHost.Items.Count == 1) 
        HideDropDownList(cbHost);
      cbHost.Items.Remove(host);
    }

    protected void HideDropDownList(ComboBox cbControl)
    {
      // Closes the list without forcing the combo's window: the host scan may end before the panel has one.
      cbControl.DroppedDown = false;
    }

  
    /// <summary>
    /// Keywords whose values are masked in the displayed string; overriders can add more.
    /// </summary>
    public virtual string[] SecurityKeywords { get { return new string[] { "password" }; } }

    protected virtual string GetUsersConnectionString(string connectionString)
    {
      DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
      
      builder.ConnectionString = connectionString;
      // Lookup ignores keyword case; the value's length is kept, so a password "abc" shows as
      // "***".
      foreach (string keyword in SecurityKeywords)
      {
        if (builder.ContainsKey(keyword))
          builder[keyword] = new string('*', (builder[keyword]).ToString().Length);
      }
      
      return builder.ConnectionString;
    }

    /// <summary>
    /// The minimum is lowered first; otherwise the old MinimumSize would clamp the reduced Height.
    /// </summary>
    protected void DecrementHeight(int delta)
    {
      this.MinimumSize = new Size(
        this.MinimumSize.Width,
        this.MinimumSize.Height - delta);
      this.Height -= delta;
    }

    protected virtual void SetProperty(string name, string value)
    {
      connectionStringBuilder[name] = value;
      // Always built from the whole builder, so every change re-masks all secret keywords.
      tbConnectionString.Text = GetUsersConnectionString(connectionStringBuilder.ToString());
      toolTip.SetToolTip(tbConnectionString, tbConnectionString.Text);
    }

    protected void PropertyChanged(object sender, EventArgs arg)
    {
      // Lets subclasses fill controls programmatically without writing into the builder.
      if (loading)
        return;

      Control control = sender as Control;

      if (control == null || control.Tag == null)
        return;
      string propertyName = control.Tag as string;
      if (propertyName == null || propertyName.Length == 0)
        return;

      string propertyValue = null;

      // Other control types leave the value null and nothing is written; a CheckBox yields "True"
      // or "False".
      if (control is TextBox)
        propertyValue = ((TextBox) control).Text;
      else if (control is ComboBox)
        propertyValue = ((ComboBox) control).Text;
      else if (control is NumericUpDown)
        propertyValue = ((NumericUpDown)control).Value.ToString();
      else if (control is CheckBox)
        propertyValue = ((CheckBox)control).Checked.ToString();

      if (propertyName == "Host" && propertyValue == GettingServerListMessage)
          return;

      if (propertyValue != null)
        SetProperty(propertyName, propertyValue);
    }

    /// <summary>
    /// Returns the unmasked builder, secrets included.
    /// </summary>
    public DbConnectionStringBuilder ConnectionStringBuilder
    {
      get { return connectionStringBuilder; }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.tbConnectionString = new DevExpress.XtraEditors.TextEdit();
      this.lbConnectionString = new System.Windows.Forms.Label();
      this.gbConnectionParameters = new System.Windows.Forms.GroupBox();
      this.cbHost = new System.Windows.Forms.ComboBox();
      this.cbDatabase = new System.Windows.Forms.ComboBox();
      this.lbDatabase = new System.Windows.Forms.Label();
      this.cbPersistSecurityInfo = new System.Windows.Forms.CheckBox();
      this.nudPort = new System.Windows.Forms.NumericUpDown();
      this.lbHost = new System.Windows.Forms.Label();
      this.lbPassword = new System.Windows.Forms.Label();
      this.tbPassword = new System.Windows.Forms.TextBox();
      this.lbPort = new System.Windows.Forms.Label();
      this.lbUser = new System.Windows.Forms.Label();
      this.tbUserId = new System.Windows.Forms.TextBox();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.gbConnectionParameters.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
      this.SuspendLayout();
      this.tbConnectionString.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.tbConnectionString.LookAndFeel.UseDefaultLookAndFeel = false;
      this.tbConnectionString.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.tbConnectionString.Location = new System.Drawing.Point(0, 233);
      this.tbConnectionString.Name = "tbConnectionString";
      this.tbConnectionString.Properties.ReadOnly = true;
      this.tbConnectionString.Size = new System.Drawing.Size(291, 21);
      this.tbConnectionString.TabIndex = 12;
      // 
      // lbConnectionString
      // 
      this.lbConnectionString.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.lbConnectionString.AutoSize = true;
      this.lbConnectionString.Location = new System.Drawing.Point(0, 216);
      this.lbConnectionString.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.lbConnectionString.Name = "lbConnectionString";
      this.lbConnectionString.Size = new System.Drawing.Size(92, 13);
      this.lbConnectionString.TabIndex = 11;
      this.lbConnectionString.Text = "&Connection String";
      // 
      // gbConnectionParameters
      // 
      this.gbConnectionParameters.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.gbConnectionParameters.Controls.Add(this.cbHost);
      this.gbConnectionParameters.Controls.Add(this.cbDatabase);
      this.gbConnectionParameters.Controls.Add(this.lbDatabase);
      this.gbConnectionParameters.Controls.Add(this.cbPersistSecurityInfo);
      this.gbConnectionParameters.Controls.Add(this.nudPort);
      this.gbConnectionParameters.Controls.Add(this.lbHost);
      this.gbConnectionParameters.Controls.Add(this.lbPassword);
      this.gbConnectionParameters.Controls.Add(this.tbPassword);
      this.gbConnectionParameters.Controls.Add(this.lbPort);
      this.gbConnectionParameters.Controls.Add(this.lbUser);
      this.gbConnectionParameters.Controls.Add(this.tbUserId);
      this.gbConnectionParameters.Location = new System.Drawing.Point(0, 0);
      this.gbConnectionParameters.Name = "gbConnectionParameters";
      this.gbConnectionParameters.Padding = new System.Windows.Forms.Padding(5);
      this.gbConnectionParameters.Size = new System.Drawing.Size(294, 208);
      this.gbConnectionParameters.TabIndex = 0;
      this.gbConnectionParameters.TabStop = false;
      this.gbConnectionParameters.Text = "Connection Parameters";
      // 
      // cbHost
      // 
      this.cbHost.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.cbHost.FormattingEnabled = true;
      this.cbHost.Location = new System.Drawing.Point(75, 28);
      this.cbHost.Name = "cbHost";
      this.cbHost.Size = new System.Drawing.Size(211, 21);
      this.cbHost.TabIndex = 1;
      this.cbHost.Tag = "Host";
      this.cbHost.TextChanged += new System.EventHandler(this.PropertyChanged);
      // 
      // cbDatabase
      // 
      this.cbDatabase.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.cbDatabase.FormattingEnabled = true;
      this.cbDatabase.Location = new System.Drawing.Point(75, 179);
      this.cbDatabase.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
      this.cbDatabase.Name = "cbDatabase";
      this.cbDatabase.Size = new System.Drawing.Size(211, 21);
      this.cbDatabase.TabIndex = 10;
      this.cbDatabase.Tag = "Database";
      this.cbDatabase.TextChanged += new System.EventHandler(this.PropertyChanged);
      // 
      // lbDatabase
      // 
      this.lbDatabase.AutoSize = true;
      this.lbDatabase.Location = new System.Drawing.Point(8, 182);
      this.lbDatabase.Name = "lbDatabase";
      this.lbDatabase.Size = new System.Drawing.Size(53, 13);
      this.lbDatabase.TabIndex = 9;
      this.lbDatabase.Text = "&Database";
      // 
      // cbPersistSecurityInfo
      // 
      this.cbPersistSecurityInfo.AutoSize = true;
      this.cbPersistSecurityInfo.Location = new System.Drawing.Point(75, 153);
      this.cbPersistSecurityInfo.Name = "cbPersistSecurityInfo";
      this.cbPersistSecurityInfo.Size = new System.Drawing.Size(134, 17);
      this.cbPersistSecurityInfo.TabIndex = 8;
      this.cbPersistSecurityInfo.Tag = "Persist Security Info";
      this.cbPersistSecurityInfo.Text = "Allow sa&ving password";
      this.cbPersistSecurityInfo.UseVisualStyleBackColor = true;
      this.cbPersistSecurityInfo.CheckedChanged += new System.EventHandler(this.PropertyChanged);
      // 
      // nudPort
      // 
      this.nudPort.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.nudPort.Location = new System.Drawing.Point(75, 61);
      this.nudPort.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
      this.nudPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
      this.nudPort.Name = "nudPort";
      this.nudPort.Size = new System.Drawing.Size(211, 21);
      this.nudPort.TabIndex = 3;
      this.nudPort.Tag = "Port";
      this.nudPort.ValueChanged += new System.EventHandler(this.PropertyChanged);
      // 
      // lbHost
      // 
      this.lbHost.AutoSize = true;
      this.lbHost.Location = new System.Drawing.Point(8, 31);
      this.lbHost.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.lbHost.Name = "lbHost";
      this.lbHost.Size = new System.Drawing.Size(29, 13);
      this.lbHost.TabIndex = 0;
      this.lbHost.Text = "&Host";
      // 
      // lbPassword
      // 
      this.lbPassword.AutoSize = true;
      this.lbPassword.Location = new System.Drawing.Point(8, 130);
      this.lbPassword.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.lbPassword.Name = "lbPassword";
      this.lbPassword.Size = new System.Drawing.Size(53, 13);
      this.lbPassword.TabIndex = 6;
      this.lbPassword.Text = "Pass&word";
      // 
      // tbPassword
      // 
      this.tbPassword.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.tbPassword.Location = new System.Drawing.Point(75, 127);
      this.tbPassword.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
      this.tbPassword.Name = "tbPassword";
      this.tbPassword.PasswordChar = '*';
      this.tbPassword.Size = new System.Drawing.Size(211, 21);
      this.tbPassword.TabIndex = 7;
      this.tbPassword.Tag = "Password";
      this.tbPassword.TextChanged += new System.EventHandler(this.PropertyChanged);
      // 
      // lbPort
      // 
      this.lbPort.AutoSize = true;
      this.lbPort.Location = new System.Drawing.Point(8, 63);
      this.lbPort.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.lbPort.Name = "lbPort";
      this.lbPort.Size = new System.Drawing.Size(27, 13);
      this.lbPort.TabIndex = 2;
      this.lbPort.Text = "P&ort";
      // 
      // lbUser
      // 
      this.lbUser.AutoSize = true;
      this.lbUser.Location = new System.Drawing.Point(8, 97);
      this.lbUser.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.lbUser.Name = "lbUser";
      this.lbUser.Size = new System.Drawing.Size(42, 13);
      this.lbUser.TabIndex = 4;
      this.lbUser.Text = "&User Id";
      // 
      // tbUserId
      // 
      this.tbUserId.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.tbUserId.Location = new System.Drawing.Point(75, 94);
      this.tbUserId.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
      this.tbUserId.Name = "tbUserId";
      this.tbUserId.Size = new System.Drawing.Size(211, 21);
      this.tbUserId.TabIndex = 5;
      this.tbUserId.Tag = "User Id";
      this.tbUserId.TextChanged += new System.EventHandler(this.PropertyChanged);
      // 
      // toolTip
      // 
      this.toolTip.ShowAlways = true;
      // 
      // ConnectionUIControl
      // 
      this.Controls.Add(this.gbConnectionParameters);
      this.Controls.Add(this.tbConnectionString);
      this.Controls.Add(this.lbConnectionString);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.Margin = new System.Windows.Forms.Padding(0);
      this.MinimumSize = new System.Drawing.Size(300, 100);
      this.Name = "ConnectionUIControl";
      this.Size = new System.Drawing.Size(300, 260);
      this.gbConnectionParameters.ResumeLayout(false);
      this.gbConnectionParameters.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    protected Vendor vendor;
    protected bool loading;

    private DbConnectionStringBuilder connectionStringBuilder;

    private System.ComponentModel.IContainer components;
    protected System.Windows.Forms.Label lbPort;
    protected System.Windows.Forms.Label lbPassword;
    protected System.Windows.Forms.Label lbHost;
    protected System.Windows.Forms.Label lbUser;
    protected DevExpress.XtraEditors.TextEdit tbConnectionString;
    protected System.Windows.Forms.TextBox tbPassword;
    protected System.Windows.Forms.TextBox tbUserId;
    protected System.Windows.Forms.NumericUpDown nudPort;
    protected System.Windows.Forms.GroupBox gbConnectionParameters;
    protected System.Windows.Forms.Label lbConnectionString;
    protected System.Windows.Forms.ComboBox cbDatabase;
    protected System.Windows.Forms.Label lbDatabase;
    protected System.Windows.Forms.CheckBox cbPersistSecurityInfo;
    protected System.Windows.Forms.ComboBox cbHost;
    protected System.Windows.Forms.ToolTip toolTip;
  }
}
