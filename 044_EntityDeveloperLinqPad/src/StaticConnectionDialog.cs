/*
 * Edits a LINQPad IConnectionInfo for a typed data context: the assembly path, the context type
 * name, the app config path, the persist flag and an optional custom provider and connection
 * string. The Load handler builds a SetConnectionFrame and fills the controls from info. From then
 * on, the TextChanged handlers copy each edit straight back into info, and SetButtons reads info
 * to decide whether OK is enabled. OK writes everything once more, saves the frame's selection and
 * disposes its host. Window state is restored from and saved to the registry, keyed by the form's
 * Name.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using Devart.Shell;
using LINQPad.Extensibility.DataContext;
using LINQPad;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.LinqPad
{
    internal class StaticConnectionDialog : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// Created in the Load handler, not the constructor, so it stays null until the form has
        /// loaded; every handler that uses it relies on Load having run.
        /// </summary>
        private SetConnectionFrame connectionFrame;
        private ModelDescriptor modelDescriptor;
        /// <summary>
        /// The connection being edited. Text edits reach it as soon as they happen through the
        /// TextChanged handlers, not only when OK is pressed.
        /// </summary>
        private IConnectionInfo info;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOk;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tpConfiguration;
        private System.Windows.Forms.TabPage tpConnection;
        private System.Windows.Forms.Panel setConnectionFramePanel;
        private System.Windows.Forms.CheckBox chkUseCustomConnection;
        private System.Windows.Forms.Label lbAssemblyPuth;
        private System.Windows.Forms.Button btBrowseAssembly;
        private System.Windows.Forms.TextBox tbAssembly;
        private System.Windows.Forms.OpenFileDialog odAssemblyFile;
        private System.Windows.Forms.OpenFileDialog odConfigurationFile;
        private System.Windows.Forms.ComboBox cbTypeName;
        private System.Windows.Forms.Label lbTypeName;
        private System.Windows.Forms.Label lbAppConfig;
        private System.Windows.Forms.Button btBrowseAppConfig;
        private System.Windows.Forms.TextBox tbAppConfig;
        private System.Windows.Forms.CheckBox chkRememberConnection;
        #endregion

        #region Constructors

        public StaticConnectionDialog(IConnectionInfo info, ModelDescriptor modelDescriptor)
		{
			// Must run first, because it creates the controls and sets Name, which
			// FormStateFromRegistry uses as its registry key.
			InitializeComponent();

			AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            EditorHelper.FormStateFromRegistry(this.Name, this);
            this.info = info;
            this.modelDescriptor = modelDescriptor;
		}

        #endregion

        #region Methods

        /// <summary>
        /// btOk has DialogResult.OK, so the dialog closes after this handler returns. The finally
        /// block disposes the frame host and restores the cursor even if saving throws.
        /// </summary>
        private void btOk_Click(object sender, System.EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                info.CustomTypeInfo.CustomAssemblyPath = tbAssembly.Text;
                info.CustomTypeInfo.CustomTypeName = cbTypeName.Text;
                info.AppConfigPath = tbAppConfig.Text;
                info.Persist = chkRememberConnection.Checked;

                // When unchecked, the provider and connection string are cleared to empty strings,
                // which the Load handler later reads as "no custom connection".
                if (chkUseCustomConnection.Checked)
                {
                    info.DatabaseInfo.Provider = connectionFrame.InvariantProviderName;
                    info.DatabaseInfo.CustomCxString = connectionFrame.ConnectionString;
                }
                else
                {
                    info.DatabaseInfo.Provider = "";
                    info.DatabaseInfo.CustomCxString = "";
                }

                connectionFrame.SaveSelection();
            }
            finally
            {
                connectionFrame.HostDispose();
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// btCancel also carries DialogResult.Cancel and is the form's CancelButton, so Escape ends
        /// the dialog the same way.
        /// </summary>
        private void btCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }
        private void DriverConfigurationForm_Load(object sender, System.EventArgs e)
        {
            connectionFrame = new SetConnectionFrame();
            connectionFrame.CanNext = false;
            connectionFrame.ConnectionString = "";
            connectionFrame.Dock = DockStyle.Fill;
            connectionFrame.Location = new System.Drawing.Point(3, 3);
            connectionFrame.Name = "setConnectionFrame";
            connectionFrame.TabIndex = 1;
            this.setConnectionFramePanel.Controls.Add(connectionFrame);
            // These assignments raise the TextChanged handlers when the text differs, which copy
            // the values back into info; SetButtons then refreshes the OK button in every case.
            this.tbAssembly.Text = info.CustomTypeInfo.CustomAssemblyPath;
            this.cbTypeName.Text = info.CustomTypeInfo.CustomTypeName;
            this.tbAppConfig.Text = info.AppConfigPath;
            SetButtons();
            this.chkRememberConnection.Checked = this.info.Persist;

            // An empty or null stored connection string means no custom connection was saved, so
            // the frame starts disabled.
            if (String.IsNullOrEmpty(info.DatabaseInfo.CustomCxString))
            {
                this.chkUseCustomConnection.Checked = false;
                // Checked is still false at this point, so the assignment above raises no
                // CheckedChanged; the frame is therefore disabled directly here.
                this.connectionFrame.Enabled = this.chkUseCustomConnection.Checked;
            }
            else
            {
                // The saved provider and connection string are pushed into the frame before the
                // box is checked, so that they are already in place when the frame becomes
                // enabled.
                connectionFrame.InvariantProviderName = info.DatabaseInfo.Provider;
                connectionFrame.ConnectionString = info.DatabaseInfo.CustomCxString;
                connectionFrame.CheckProvidersLoaded(this.modelDescriptor);

                // Switching from false to true raises chkUseCustomConnection_CheckedChanged, which
                // enables the frame.
                this.chkUseCustomConnection.Checked = true;
            }            
        }
        private void DriverConfigurationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            EditorHelper.FormStateToRegistry(this.Name, this);
        }
        /// <summary>
        /// Enables or disables the frame to match the box. Providers are loaded only when no
        /// provider name is set yet, so a provider restored in Load does not trigger this call.
        /// </summary>
        private void chkUseCustomConnection_CheckedChanged(object sender, System.EventArgs e)
        {
            connectionFrame.Enabled = chkUseCustomConnection.Checked;
            if (this.connectionFrame.Enabled && String.IsNullOrEmpty(this.connectionFrame.InvariantProviderName))
                this.connectionFrame.CheckProvidersLoaded(this.modelDescriptor);
        }
        private void btBrowseAssembly_Click(object sender, System.EventArgs e)
        {
            // Seeds the file dialog with the current text, so it opens on the assembly already
            // entered.
            odAssemblyFile.FileName = tbAssembly.Text;
            if (odAssemblyFile.ShowDialog() == DialogResult.OK)
            {
                // EndsWith here is case-sensitive, so a path ending in ".DLL" is rejected with the
                // error and the text box keeps its old value.
                if (!String.IsNullOrEmpty(odAssemblyFile.FileName)
                    && !odAssemblyFile.FileName.EndsWith(".dll")
                    && !odAssemblyFile.FileName.EndsWith(".exe"))
                {
                    ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "Unsupported file type.");
                    return;
                }

                // Setting Text raises tbAssembly_TextChanged, which updates info's assembly path.
                // Both GetCustomTypesInAssembly and TryFindConfigfile below read that path, so
                // this step must come first.
                tbAssembly.Text = odAssemblyFile.FileName;

                if (String.IsNullOrEmpty(this.cbTypeName.Text))
                {
                    try
                    {
                        // Fills in the first name returned, or null if the array is empty; any
                        // exception leaves the box empty. An existing type name is never replaced.
                        string[] types = info.CustomTypeInfo.GetCustomTypesInAssembly("Devart.Data.Linq.DataContext");
                        this.cbTypeName.Text = types.FirstOrDefault();
                    }
                    catch
                    {
                        this.cbTypeName.Text = "";
                    }
                }

                if (String.IsNullOrEmpty(this.tbAppConfig.Text))
                {
                    try
                    {
                        // Only guesses a config file when the box is empty, and any IO failure
                        // during the search leaves it empty.
                        tbAppConfig.Text = this.TryFindConfigfile();
                    }
                    catch
                    {
                        this.tbAppConfig.Text = "";
                    }
                }
            }
        }
        private void btBrowseAppConfig_Click(object sender, EventArgs e)
        {
            odConfigurationFile.FileName = tbAppConfig.Text;
            if (odConfigurationFile.ShowDialog() == DialogResult.OK)
            {
                // Same rule as for assemblies: a file name that does not end in ".config" is
                // refused and the box keeps its old text.
                if (!String.IsNullOrEmpty(odConfigurationFile.FileName) && !odConfigurationFile.FileName.EndsWith(".config"))
                {
                    ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "Unsupported file type.");
                    return;
                }

                tbAppConfig.Text = odConfigurationFile.FileName;
            }
        }
        private void tbAssembly_TextChanged(object sender, System.EventArgs e)
        {
            info.CustomTypeInfo.CustomAssemblyPath = tbAssembly.Text;
            SetButtons();
        }
        private void cbTypeName_TextChanged(object sender, System.EventArgs e)
        {
            info.CustomTypeInfo.CustomTypeName = cbTypeName.Text;
            SetButtons();
        }
        /// <summary>
        /// Unlike the other two boxes, this does not call SetButtons, because the config path is
        /// optional for OK.
        /// </summary>
        private void tbAppConfig_TextChanged(object sender, EventArgs e)
        {
            info.AppConfigPath = tbAppConfig.Text;
        }
        /// <summary>
        /// Reads info rather than the controls, so it is correct only after a TextChanged handler
        /// has copied the latest text.
        /// </summary>
        private void SetButtons()
        {
            btOk.Enabled = !String.IsNullOrEmpty(info.CustomTypeInfo.CustomAssemblyPath) &&
                !String.IsNullOrEmpty(info.CustomTypeInfo.CustomTypeName);
        }
        private void cbTypeName_DropDown(object sender, System.EventArgs e)
        {
            // The list is rebuilt each time it drops down. Each early return below leaves it empty
            // while the typed text stays unchanged.
            cbTypeName.Items.Clear();

            string path = info.CustomTypeInfo.CustomAssemblyPath;
            if (path.Length == 0)
            {
                MessageBox.Show("First enter a path to an assembly.");
                return;
            }

            if (!File.Exists(path))
            {
                MessageBox.Show("File '" + path + "' does not exist.");
                return;
            }

            string[] typeNames;
            
            try
            {
                typeNames = info.CustomTypeInfo.GetCustomTypesInAssembly("Devart.Data.Linq.DataContext");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error obtaining custom types: " + ex.Message);
                return;
            }

            if (typeNames.Length == 0)
            {
                MessageBox.Show("There are no public types in that assembly.");
                return;
            }

            cbTypeName.Items.AddRange(typeNames);
        }

        /// <summary>
        /// Search order, for example with C:\bin\App.exe: first C:\bin\App.exe.config. Then any
        /// *.exe.config in C:\bin, skipping names that contain ".vshost.". Then C:\bin\app.config,
        /// and finally web.config in C:\.
        /// </summary>
        private string TryFindConfigfile()
        {
            if (File.Exists(info.CustomTypeInfo.CustomAssemblyPath + ".config"))
                return info.CustomTypeInfo.CustomAssemblyPath + ".config";

            string directory = Path.GetDirectoryName(info.CustomTypeInfo.CustomAssemblyPath);

            string[] configs = Directory.GetFiles(directory, "*.exe.config").Where(s => !s.Contains(".vshost.")).ToArray();
            if (configs.Length == 0)
                configs = Directory.GetFiles(directory, "app.config").ToArray();
            if (configs.Length == 0)
            {
                try
                {
                    // For a root directory Parent is null; the resulting exception is swallowed,
                    // and configs stays empty.
                    configs = (new DirectoryInfo(directory).Parent).GetFiles("web.config").Select(s => s.FullName).ToArray();
                }
                catch { }
            }

            // A result is returned only when exactly one candidate matched. Two or more matches,
            // like none, give an empty string.
            if (configs.Length == 1)
            {
                return configs[0]; 
            }

            return "";
        }

        #endregion

        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer container is disposed here; connectionFrame is handed back by
            // HostDispose in the OK handler.
            if( disposing )
            {
                if(components != null)
                {
					components.Dispose();
                }
            } 
            
			base.Dispose( disposing );
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.btCancel = new System.Windows.Forms.Button();
            this.btOk = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpConfiguration = new System.Windows.Forms.TabPage();
            this.chkRememberConnection = new System.Windows.Forms.CheckBox();
            this.lbAppConfig = new System.Windows.Forms.Label();
            this.btBrowseAppConfig = new System.Windows.Forms.Button();
            this.tbAppConfig = new System.Windows.Forms.TextBox();
            this.cbTypeName = new System.Windows.Forms.ComboBox();
            this.lbTypeName = new System.Windows.Forms.Label();
            this.lbAssemblyPuth = new System.Windows.Forms.Label();
            this.btBrowseAssembly = new System.Windows.Forms.Button();
            this.tbAssembly = new System.Windows.Forms.TextBox();
            this.tpConnection = new System.Windows.Forms.TabPage();
            this.chkUseCustomConnection = new System.Windows.Forms.CheckBox();
            this.setConnectionFramePanel = new System.Windows.Forms.Panel();
            this.odAssemblyFile = new System.Windows.Forms.OpenFileDialog();
            this.odConfigurationFile = new System.Windows.Forms.OpenFileDialog();
            this.tabControl.SuspendLayout();
            this.tpConfiguration.SuspendLayout();
            this.tpConnection.SuspendLayout();
            this.SuspendLayout();
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(464, 437);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btOk
            // 
            this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.Location = new System.Drawing.Point(383, 437);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(75, 23);
            this.btOk.TabIndex = 2;
            this.btOk.Text = "OK";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tpConfiguration);
            this.tabControl.Controls.Add(this.tpConnection);
            this.tabControl.Location = new System.Drawing.Point(5, 5);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(534, 424);
            this.tabControl.TabIndex = 3;
            // 
            // tpConfiguration
            // 
            this.tpConfiguration.Controls.Add(this.chkRememberConnection);
            this.tpConfiguration.Controls.Add(this.lbAppConfig);
            this.tpConfiguration.Controls.Add(this.btBrowseAppConfig);
            this.tpConfiguration.Controls.Add(this.tbAppConfig);
            this.tpConfiguration.Controls.Add(this.cbTypeName);
            this.tpConfiguration.Controls.Add(this.lbTypeName);
            this.tpConfiguration.Controls.Add(this.lbAssemblyPuth);
            this.tpConfiguration.Controls.Add(this.btBrowseAssembly);
            this.tpConfiguration.Controls.Add(this.tbAssembly);
            this.tpConfiguration.Location = new System.Drawing.Point(4, 22);
            this.tpConfiguration.Name = "tpConfiguration";
            this.tpConfiguration.Padding = new System.Windows.Forms.Padding(3);
            this.tpConfiguration.Size = new System.Drawing.Size(526, 398);
            this.tpConfiguration.TabIndex = 0;
            this.tpConfiguration.Text = "Configuration";
            this.tpConfiguration.UseVisualStyleBackColor = true;
            // 
            // chkRememberConnection
            // 
            this.chkRememberConnection.AutoSize = true;
            this.chkRememberConnection.Location = new System.Drawing.Point(20, 170);
            this.chkRememberConnection.Name = "chkRememberConnection";
            this.chkRememberConnection.Size = new System.Drawing.Size(152, 17);
            this.chkRememberConnection.TabIndex = 9;
            this.chkRememberConnection.Text = "&Remember this connection";
            this.chkRememberConnection.UseVisualStyleBackColor = true;
            // 
            // lbAppConfig
            // 
            this.lbAppConfig.AutoSize = true;
            this.lbAppConfig.Location = new System.Drawing.Point(17, 122);
            this.lbAppConfig.Name = "lbAppConfig";
            this.lbAppConfig.Size = new System.Drawing.Size(165, 13);
            this.lbAppConfig.TabIndex = 6;
            this.lbAppConfig.Text = "Application &config file (if required):";
            // 
            // btBrowseAppConfig
            // 
            this.btBrowseAppConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btBrowseAppConfig.Location = new System.Drawing.Point(438, 137);
            this.btBrowseAppConfig.Name = "btBrowseAppConfig";
            this.btBrowseAppConfig.Size = new System.Drawing.Size(80, 23);
            this.btBrowseAppConfig.TabIndex = 8;
            this.btBrowseAppConfig.Text = "Bro&wse...";
            this.btBrowseAppConfig.UseVisualStyleBackColor = true;
            this.btBrowseAppConfig.Click += new System.EventHandler(this.btBrowseAppConfig_Click);
            // 
            // tbAppConfig
            // 
            this.tbAppConfig.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbAppConfig.Location = new System.Drawing.Point(20, 140);
            this.tbAppConfig.Name = "tbAppConfig";
            this.tbAppConfig.Size = new System.Drawing.Size(411, 20);
            this.tbAppConfig.TabIndex = 7;
            this.tbAppConfig.TextChanged += new System.EventHandler(this.tbAppConfig_TextChanged);
            // 
            // cbTypeName
            // 
            this.cbTypeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTypeName.FormattingEnabled = true;
            this.cbTypeName.Location = new System.Drawing.Point(20, 90);
            this.cbTypeName.Name = "cbTypeName";
            this.cbTypeName.Size = new System.Drawing.Size(411, 21);
            this.cbTypeName.TabIndex = 5;
            this.cbTypeName.DropDown += new System.EventHandler(this.cbTypeName_DropDown);
            this.cbTypeName.TextChanged += new System.EventHandler(this.cbTypeName_TextChanged);
            // 
            // lbTypeName
            // 
            this.lbTypeName.AutoSize = true;
            this.lbTypeName.Location = new System.Drawing.Point(17, 72);
            this.lbTypeName.Name = "lbTypeName";
            this.lbTypeName.Size = new System.Drawing.Size(158, 13);
            this.lbTypeName.TabIndex = 4;
            this.lbTypeName.Text = "Full name of typed &DataContext:";
            // 
            // lbAssemblyPuth
            // 
            this.lbAssemblyPuth.AutoSize = true;
            this.lbAssemblyPuth.Location = new System.Drawing.Point(17, 22);
            this.lbAssemblyPuth.Name = "lbAssemblyPuth";
            this.lbAssemblyPuth.Size = new System.Drawing.Size(127, 13);
            this.lbAssemblyPuth.TabIndex = 1;
            this.lbAssemblyPuth.Text = "Path to custom &assembly:";
            // 
            // btBrowseAssembly
            // 
            this.btBrowseAssembly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btBrowseAssembly.Location = new System.Drawing.Point(438, 37);
            this.btBrowseAssembly.Name = "btBrowseAssembly";
            this.btBrowseAssembly.Size = new System.Drawing.Size(80, 23);
            this.btBrowseAssembly.TabIndex = 3;
            this.btBrowseAssembly.Text = "&Browse...";
            this.btBrowseAssembly.UseVisualStyleBackColor = true;
            this.btBrowseAssembly.Click += new System.EventHandler(this.btBrowseAssembly_Click);
            // 
            // tbAssembly
            // 
            this.tbAssembly.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbAssembly.Location = new System.Drawing.Point(20, 40);
            this.tbAssembly.Name = "tbAssembly";
            this.tbAssembly.Size = new System.Drawing.Size(411, 20);
            this.tbAssembly.TabIndex = 2;
            this.tbAssembly.TextChanged += new System.EventHandler(this.tbAssembly_TextChanged);
            // 
            // tpConnection
            // 
            this.tpConnection.Controls.Add(this.chkUseCustomConnection);
            this.tpConnection.Controls.Add(this.setConnectionFramePanel);
            this.tpConnection.Location = new System.Drawing.Point(4, 22);
            this.tpConnection.Name = "tpConnection";
            this.tpConnection.Padding = new System.Windows.Forms.Padding(3);
            this.tpConnection.Size = new System.Drawing.Size(526, 398);
            this.tpConnection.TabIndex = 1;
            this.tpConnection.Text = "Connection";
            this.tpConnection.UseVisualStyleBackColor = true;
            // 
            // chkUseCustomConnection
            // 
            this.chkUseCustomConnection.AutoSize = true;
            this.chkUseCustomConnection.Location = new System.Drawing.Point(10, 10);
            this.chkUseCustomConnection.Name = "chkUseCustomConnection";
            this.chkUseCustomConnection.Size = new System.Drawing.Size(140, 17);
            this.chkUseCustomConnection.TabIndex = 1;
            this.chkUseCustomConnection.Text = "&Use Custom Connection";
            this.chkUseCustomConnection.UseVisualStyleBackColor = true;
            this.chkUseCustomConnection.CheckedChanged += new System.EventHandler(this.chkUseCustomConnection_CheckedChanged);
            // 
            // setConnectionFramePanel
            // 
            this.setConnectionFramePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.setConnectionFramePanel.Location = new System.Drawing.Point(0, 43);
            this.setConnectionFramePanel.Name = "setConnectionFramePanel";
            this.setConnectionFramePanel.Size = new System.Drawing.Size(526, 352);
            this.setConnectionFramePanel.TabIndex = 2;
            // 
            // odAssemblyFile
            // 
            this.odAssemblyFile.DefaultExt = "dll";
            this.odAssemblyFile.Filter = "Assembly files (*.dll;*.exe)|*.dll;*.exe";
            this.odAssemblyFile.Title = "Choose custom assembly";
            // 
            // odConfigurationFile
            // 
            this.odConfigurationFile.DefaultExt = "config";
            this.odConfigurationFile.Filter = "Assembly files (*.config)|*.config";
            this.odConfigurationFile.Title = "Choose application config file";
            // 
            // StaticConnectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(544, 468);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.btCancel);
            this.MinimumSize = new System.Drawing.Size(560, 506);
            this.Name = "StaticDriverConfigurationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Devart LinqConnect Configuration";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DriverConfigurationForm_FormClosed);
            this.Load += new System.EventHandler(this.DriverConfigurationForm_Load);
            this.tabControl.ResumeLayout(false);
            this.tpConfiguration.ResumeLayout(false);
            this.tpConfiguration.PerformLayout();
            this.tpConnection.ResumeLayout(false);
            this.tpConnection.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
