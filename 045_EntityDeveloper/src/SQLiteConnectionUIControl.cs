/*
 * Edits an SQLite connection string through form controls: the database file path, the text
 * encoding, the date/time format, and whether a missing file should be created. LoadProperties
 * copies keys from the inherited ConnectionStringBuilder into the controls. Each control's change
 * or leave handler writes its value back into that builder and refreshes the read-only preview in
 * tbConnectionString. The base class's host, port and user group is hidden, since a file path
 * replaces it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Devart.Shell.Controls;
using static Devart.Shell.ServiceManager;

namespace EntityDeveloper
{
	public class SQLiteConnectionUIControl : ConnectionUIControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox tbDataSource;
		private System.Windows.Forms.Button btBrowse;
		private System.Windows.Forms.RadioButton rbUtf16;
		private System.Windows.Forms.RadioButton rbUtf8;
		private System.Windows.Forms.RadioButton rbTicks;
		private System.Windows.Forms.RadioButton rbIso8601;
		private System.Windows.Forms.GroupBox gbEncoding;
		private System.Windows.Forms.GroupBox dgDateTimeFormat;
    private System.Windows.Forms.GroupBox dgDataSource;
    private CheckBox chbCreateIfNotExist;
    /// <summary>
    /// Connection-string key for the UTF-16 flag. The constructor swaps it before any load, so
    /// LoadProperties and encoding_Changed always use the same key.
    /// </summary>
    private string utf16OptionsName = "utf16";

		public SQLiteConnectionUIControl(Vendor vendor)	: base(vendor)
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
      if (vendor is CustomVendor)
      {
        utf16OptionsName = "useutf16encoding";
        // The designer leaves this box unchecked, so setting false raises no CheckedChanged event.
        // The handler is therefore called directly to write FailIfMissing=True into the builder.
        this.chbCreateIfNotExist.Checked = false;
        this.chbCreateIfNotExist_CheckedChanged(this.chbCreateIfNotExist, null);
      }
		}

    #region Events

    /// <summary>
    /// Existence checks are off so a not-yet-existing file can be chosen for the create-if-missing
    /// option. FilterIndex is 1-based, so 2 selects "All files". Any exception from the dialog is
    /// swallowed.
    /// </summary>
    private void btBrowse_Click(object sender, System.EventArgs e)
    {
      try
      {
        OpenFileDialog fboBrowse = new OpenFileDialog();
        fboBrowse.Filter = "db files (*.db)|*.db|All files (*.*)|*.*";
        fboBrowse.FilterIndex = 2;
        fboBrowse.FileName = this.tbDataSource.Text;
        fboBrowse.CheckFileExists = false;
        fboBrowse.CheckPathExists = false;
        if (fboBrowse.ShowDialog() == DialogResult.OK)
        {
          this.tbDataSource.Text = fboBrowse.FileName;
          // Reuses the Leave handler to push the chosen path into the builder and refresh the
          // preview.
          this.tbDataSource_Leave(sender, e);
        }
      }
      catch
      { }
    }

    #endregion Events

    #region Methods

    public override void LoadProperties()
    {
      if (this.ConnectionStringBuilder.ContainsKey("Data Source"))
        this.tbDataSource.Text = this.ConnectionStringBuilder["Data Source"] as String;
      else
        this.tbDataSource.Text = String.Empty;

      // A missing key means UTF-8. Setting Checked here raises encoding_Changed, which writes the
      // key back into the builder.
      if (this.ConnectionStringBuilder.ContainsKey(this.utf16OptionsName))
        this.rbUtf16.Checked = Convert.ToBoolean(this.ConnectionStringBuilder[this.utf16OptionsName]);
      else
        this.rbUtf16.Checked = false;
      this.rbUtf8.Checked = !this.rbUtf16.Checked;

      // The stored flag is the inverse of the box. An absent key means the file is created, so the
      // box is checked; if that changes its state, the handler writes FailIfMissing=False into the
      // builder.
      if (this.ConnectionStringBuilder.ContainsKey("FailIfMissing"))
        this.chbCreateIfNotExist.Checked = !Convert.ToBoolean(this.ConnectionStringBuilder["FailIfMissing"]);
      else
        this.chbCreateIfNotExist.Checked = true;

      if (this.ConnectionStringBuilder.ContainsKey("DateTimeFormat"))
      {
        // Matching is case-insensitive, so "ticks" also selects Ticks. Any other value leaves
        // neither radio button selected.
        if (String.Equals(this.ConnectionStringBuilder["DateTimeFormat"].ToString(), "Ticks", StringComparison.InvariantCultureIgnoreCase))
        {
          this.rbIso8601.Checked = false;
          this.rbTicks.Checked = true;
        }
        else if (String.Equals(this.ConnectionStringBuilder["DateTimeFormat"].ToString(), "ISO8601", StringComparison.InvariantCultureIgnoreCase))
        {
          this.rbIso8601.Checked = true;
          this.rbTicks.Checked = false;
        }
        else
        {
          this.rbIso8601.Checked = false;
          this.rbTicks.Checked = false;
        }
      }
      else
      {
        // An absent key means ISO-8601, matching datetime_Changed, which removes the key for that
        // choice.
        this.rbIso8601.Checked = true;
        this.rbTicks.Checked = false;
      }

      this.tbConnectionString.Text = GetUsersConnectionString(this.ConnectionStringBuilder.ToString());
    }

    #endregion Methods

    /// <summary>
    /// Both radio buttons share this handler, so one switch calls it twice. Either call ends in the
    /// same state: UTF-8 removes the key, and UTF-16 stores "True".
    /// </summary>
    private void encoding_Changed(object sender, EventArgs e)
    {
      if (this.rbUtf8.Checked)
        this.ConnectionStringBuilder.Remove(this.utf16OptionsName);
      else
        this.ConnectionStringBuilder[this.utf16OptionsName] = this.rbUtf16.Checked.ToString();


      this.tbConnectionString.Text = GetUsersConnectionString(this.ConnectionStringBuilder.ToString());
    }

    /// <summary>
    /// ISO-8601 is expressed by removing the key. Only "Ticks" is ever written.
    /// </summary>
    private void datetime_Changed(object sender, EventArgs e)
    {
      if (this.rbIso8601.Checked)
        this.ConnectionStringBuilder.Remove("DateTimeFormat");
      else
        this.ConnectionStringBuilder["DateTimeFormat"] = "Ticks";

      this.tbConnectionString.Text = GetUsersConnectionString(this.ConnectionStringBuilder.ToString());
    }

    /// <summary>
    /// Runs only on Leave, so text typed into the box is not in the builder until focus moves away
    /// or Browse completes.
    /// </summary>
    private void tbDataSource_Leave(object sender, EventArgs e)
    {
      this.ConnectionStringBuilder["Data Source"] = this.tbDataSource.Text;
      this.tbConnectionString.Text = GetUsersConnectionString(this.ConnectionStringBuilder.ToString());
    }

    private void chbCreateIfNotExist_CheckedChanged(object sender, EventArgs e)
    {
      // Stores a bool, not a string. An unchecked box gives FailIfMissing=True.
      this.ConnectionStringBuilder["FailIfMissing"] = !this.chbCreateIfNotExist.Checked;
      this.tbConnectionString.Text = GetUsersConnectionString(this.ConnectionStringBuilder.ToString());
    }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
    {
      this.gbEncoding = new System.Windows.Forms.GroupBox();
      this.rbUtf16 = new System.Windows.Forms.RadioButton();
      this.rbUtf8 = new System.Windows.Forms.RadioButton();
      this.dgDateTimeFormat = new System.Windows.Forms.GroupBox();
      this.rbTicks = new System.Windows.Forms.RadioButton();
      this.rbIso8601 = new System.Windows.Forms.RadioButton();
      this.dgDataSource = new System.Windows.Forms.GroupBox();
      this.tbDataSource = new System.Windows.Forms.TextBox();
      this.btBrowse = new System.Windows.Forms.Button();
      this.chbCreateIfNotExist = new System.Windows.Forms.CheckBox();
      this.nudPort.BeginInit();
      this.gbConnectionParameters.SuspendLayout();
      this.gbEncoding.SuspendLayout();
      this.dgDateTimeFormat.SuspendLayout();
      this.dgDataSource.SuspendLayout();
      this.SuspendLayout();
      // 
      // tbConnectionString
      // 
      this.tbConnectionString.Location = new System.Drawing.Point(0, 232);
      this.tbConnectionString.Size = new System.Drawing.Size(345, 21);
      // 
      // gbConnectionParameters
      // 
      this.tbPassword.Size = new System.Drawing.Size(251, 21);
      this.tbUserId.Size = new System.Drawing.Size(251, 21);
      this.nudPort.Size = new System.Drawing.Size(251, 21);
      this.gbConnectionParameters.Size = new System.Drawing.Size(334, 208);
      this.gbConnectionParameters.Visible = false;
      this.cbDatabase.Size = new System.Drawing.Size(251, 21);
      this.cbHost.Size = new System.Drawing.Size(251, 21);
      // 
      // gbEncoding
      // 
      this.gbEncoding.Controls.Add(this.rbUtf16);
      this.gbEncoding.Controls.Add(this.rbUtf8);
      this.gbEncoding.Location = new System.Drawing.Point(0, 89);
      this.gbEncoding.Name = "gbEncoding";
      this.gbEncoding.Size = new System.Drawing.Size(146, 98);
      this.gbEncoding.TabIndex = 9;
      this.gbEncoding.TabStop = false;
      this.gbEncoding.Text = "Database E&ncoding";
      // 
      // rbUtf16
      // 
      this.rbUtf16.AutoSize = true;
      this.rbUtf16.Location = new System.Drawing.Point(7, 44);
      this.rbUtf16.Name = "rbUtf16";
      this.rbUtf16.Size = new System.Drawing.Size(60, 17);
      this.rbUtf16.TabIndex = 1;
      this.rbUtf16.TabStop = true;
      this.rbUtf16.Text = "UTF-16";
      this.rbUtf16.UseVisualStyleBackColor = true;
      this.rbUtf16.CheckedChanged += new EventHandler(this.encoding_Changed);
      // 
      // rbUtf8
      // 
      this.rbUtf8.AutoSize = true;
      this.rbUtf8.Checked = true;
      this.rbUtf8.Location = new System.Drawing.Point(7, 21);
      this.rbUtf8.Name = "rbUtf8";
      this.rbUtf8.Size = new System.Drawing.Size(54, 17);
      this.rbUtf8.TabIndex = 0;
      this.rbUtf8.TabStop = true;
      this.rbUtf8.Text = "UTF-8";
      this.rbUtf8.UseVisualStyleBackColor = true;
      this.rbUtf8.CheckedChanged += new EventHandler(this.encoding_Changed);
      // 
      // dgDateTimeFormat
      // 
      this.dgDateTimeFormat.Controls.Add(this.rbTicks);
      this.dgDateTimeFormat.Controls.Add(this.rbIso8601);
      this.dgDateTimeFormat.Location = new System.Drawing.Point(160, 89);
      this.dgDateTimeFormat.Name = "dgDateTimeFormat";
      this.dgDateTimeFormat.Size = new System.Drawing.Size(146, 98);
      this.dgDateTimeFormat.TabIndex = 10;
      this.dgDateTimeFormat.TabStop = false;
      this.dgDateTimeFormat.Text = "Date/Time &Format";
      // 
      // rbTicks
      // 
      this.rbTicks.AutoSize = true;
      this.rbTicks.Location = new System.Drawing.Point(7, 44);
      this.rbTicks.Name = "rbTicks";
      this.rbTicks.Size = new System.Drawing.Size(48, 17);
      this.rbTicks.TabIndex = 1;
      this.rbTicks.TabStop = true;
      this.rbTicks.Text = "Ticks";
      this.rbTicks.UseVisualStyleBackColor = true;
      this.rbTicks.CheckedChanged += new EventHandler(this.datetime_Changed);
      // 
      // rbIso8601
      // 
      this.rbIso8601.AutoSize = true;
      this.rbIso8601.Checked = true;
      this.rbIso8601.Location = new System.Drawing.Point(7, 21);
      this.rbIso8601.Name = "rbIso8601";
      this.rbIso8601.Size = new System.Drawing.Size(71, 17);
      this.rbIso8601.TabIndex = 0;
      this.rbIso8601.TabStop = true;
      this.rbIso8601.Text = "ISO-8601";
      this.rbIso8601.UseVisualStyleBackColor = true;
      this.rbIso8601.CheckedChanged += new EventHandler(this.datetime_Changed);
      // 
      // dgDataSource
      // 
      this.dgDataSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.dgDataSource.Controls.Add(this.chbCreateIfNotExist);
      this.dgDataSource.Controls.Add(this.tbDataSource);
      this.dgDataSource.Controls.Add(this.btBrowse);
      this.dgDataSource.Location = new System.Drawing.Point(0, 0);
      this.dgDataSource.Name = "dgDataSource";
      this.dgDataSource.Size = new System.Drawing.Size(346, 83);
      this.dgDataSource.TabIndex = 7;
      this.dgDataSource.TabStop = false;
      this.dgDataSource.Text = "&Database file name";
      // 
      // tbDataSource
      // 
      this.tbDataSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                                                       | System.Windows.Forms.AnchorStyles.Right)));
      this.tbDataSource.Location = new System.Drawing.Point(6, 20);
      this.tbDataSource.Name = "tbDataSource";
      this.tbDataSource.Size = new System.Drawing.Size(334, 21);
      this.tbDataSource.TabIndex = 7;
      this.tbDataSource.Leave += new System.EventHandler(this.tbDataSource_Leave);
      // 
      // btBrowse
      // 
      this.btBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btBrowse.Location = new System.Drawing.Point(265, 47);
      this.btBrowse.Name = "btBrowse";
      this.btBrowse.Size = new System.Drawing.Size(75, 23);
      this.btBrowse.TabIndex = 9;
      this.btBrowse.Text = "&Browse ...";
      this.btBrowse.UseVisualStyleBackColor = true;
      this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
      // 
      // chbCreateIfNotExist
      // 
      this.chbCreateIfNotExist.AutoSize = true;
      this.chbCreateIfNotExist.Location = new System.Drawing.Point(6, 49);
      this.chbCreateIfNotExist.Name = "chbCreateIfNotExist";
      this.chbCreateIfNotExist.Size = new System.Drawing.Size(222, 17);
      this.chbCreateIfNotExist.TabIndex = 8;
      this.chbCreateIfNotExist.Text = "C&reate a database file if it does not exist";
      this.chbCreateIfNotExist.UseVisualStyleBackColor = true;
      this.chbCreateIfNotExist.CheckedChanged += new System.EventHandler(this.chbCreateIfNotExist_CheckedChanged);
      // 
      // SQLiteConnectionUIControl
      // 
      this.Controls.Add(this.dgDataSource);
      this.Controls.Add(this.dgDateTimeFormat);
      this.Controls.Add(this.gbEncoding);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "SQLiteConnectionUIControl";
      this.Size = new System.Drawing.Size(352, 257);
      this.Controls.SetChildIndex(this.lbConnectionString, 0);
      this.Controls.SetChildIndex(this.gbConnectionParameters, 0);
      this.Controls.SetChildIndex(this.gbEncoding, 0);
      this.Controls.SetChildIndex(this.dgDateTimeFormat, 0);
      this.Controls.SetChildIndex(this.tbConnectionString, 0);
      this.Controls.SetChildIndex(this.dgDataSource, 0);
      this.nudPort.EndInit();
      this.gbConnectionParameters.ResumeLayout(false);
      this.gbConnectionParameters.PerformLayout();
      this.gbEncoding.ResumeLayout(false);
      this.gbEncoding.PerformLayout();
      this.dgDateTimeFormat.ResumeLayout(false);
      this.dgDateTimeFormat.PerformLayout();
      this.dgDataSource.ResumeLayout(false);
      this.dgDataSource.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

		}
		#endregion
	}
}
