/*
 * A dialog hosts a ConnectionEditorFrame where the user picks a database provider and edits a
 * connection string. When OK is pressed, it checks them by opening a real connection. The
 * constructors restore window placement from a per-user registry key, then load the provider list
 * and any existing connection into the frame. Closing the form saves the placement back under the
 * same key. Most results reach the caller through properties that forward to the frame;
 * NewConnectionSelected is the exception and reads a flag set in the OK handler.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Microsoft.Win32;

namespace EntityDeveloper {
    public class ConnectionEditorForm : Form {
        private ConnectionEditorFrame connectionEditorFrame;

        /// <summary>
        /// Set in btOK_Click only when the test connection opened and the provider combo box had a
        /// selection. It is never reset to false.
        /// </summary>
        private bool providerChanged;

        private IContainer components;

        internal Button btCancel;

        internal Button btOK;

        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            this.btCancel = new Button();
            this.btOK = new Button();
            this.connectionEditorFrame = new ConnectionEditorFrame();
            this.SuspendLayout();
            this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(223, 404);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(75, 23);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "Cancel";
            this.btCancel.Click += new EventHandler(this.btTest_Click);
            this.btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btOK.DialogResult = DialogResult.OK;
            this.btOK.Location = new Point(143, 404);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(75, 23);
            this.btOK.TabIndex = 1;
            this.btOK.Text = "OK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.connectionEditorFrame.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.connectionEditorFrame.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
            this.connectionEditorFrame.Location = new Point(0, 0);
            this.connectionEditorFrame.Name = "connectionEditorFrame";
            this.connectionEditorFrame.Size = new Size(308, 437);
            this.connectionEditorFrame.TabIndex = 3;
            this.connectionEditorFrame.OkEnabledChanged += new BTChangeEventHandler(this.OnOkEnableChanged);
            base.AutoScaleBaseSize = new Size(5, 14);
            base.CancelButton = this.btCancel;
            base.ClientSize = new Size(308, 436);
            base.Controls.Add(this.btCancel);
            base.Controls.Add(this.btOK);
            base.Controls.Add(this.connectionEditorFrame);
            base.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.MinimumSize = new Size(314, 457);
            base.Name = "ConnectionEditorForm";
            base.ShowIcon = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Connection Editor";
            base.Load += new EventHandler(this.OnLoad);
            base.ResumeLayout(false);
        }
        public ConnectionEditorForm(List<string> supportProviders) {
            this.InitializeComponent();
            // Adds a trailing backslash only when the base path lacks one, so appending the form
            // Name gives a per-form subkey. FormClosed builds the identical path, so saved and
            // restored state match.
            string key = "Software\\Devart\\dotConnect\\Entity Developer" + (("Software\\Devart\\dotConnect\\Entity Developer".EndsWith("\\") ? "" : "\\"));
            EditorHelper.FormStateFromRegistry(Registry.CurrentUser, key + this.Name, this);
            this.ShowInTaskbar = false;
            // A null list becomes an empty one, so the frame always has a list to search in the
            // second constructor.
            if (supportProviders == null) {
                this.connectionEditorFrame.Providers = new List<string>();
            }
            else {
                this.connectionEditorFrame.Providers = supportProviders;
            }
            this.FormClosed += new FormClosedEventHandler(this.ConnectionEditorForm_FormClosed);
        }
        /// <summary>
        /// Runs the list-only constructor first, so Providers is already set before the existing
        /// connection is applied.
        /// </summary>
        public ConnectionEditorForm(Connection connection, List<string> supportProviders)
            : this(supportProviders) {
            // A missing connection or an empty provider name leaves the frame with no selection.
            if (connection != null && connection.ProviderName != null && connection.ProviderName != string.Empty) {
                try {
                    // If the name is not in the supported list, or GetFactory or the connection
                    // string parse throws, the error is shown in a message box and the form is
                    // still created.
                    if (this.connectionEditorFrame.Providers.Contains(connection.ProviderName)) {
                        this.connectionEditorFrame.SelectedProvider = DbProviderFactories.GetFactory(connection.ProviderName);
                        this.connectionEditorFrame.CurrentInvariantProviderName = connection.ProviderName;
                        // The builder comes from the chosen factory, so the assigned string is
                        // parsed with that provider's keywords.
                        this.connectionEditorFrame.ConnectionString = this.connectionEditorFrame.SelectedProvider.CreateConnectionStringBuilder();
                        this.connectionEditorFrame.ConnectionString.ConnectionString = connection.ConnectionString;
                    }
                    else {
                        throw new Exception("Provider " + connection.ProviderName + " not found.");
                    }
                }
                catch (Exception exception) {
                    MessageBox.Show(exception.Message, "Entity Developer for dotConnect", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }
        private string GetCurrentConnectionString() {
            // Returns an empty string instead of null when no builder or string exists yet.
            if (this.connectionEditorFrame.ConnectionString == null || this.connectionEditorFrame.ConnectionString.ConnectionString == null) {
                return string.Empty;
            }
            return this.connectionEditorFrame.ConnectionString.ConnectionString;
        }
        /// <summary>
        /// Wired to the Cancel button, which is also the form's CancelButton, so Escape routes here
        /// too.
        /// </summary>
        private void btTest_Click(object sender, EventArgs e) {
            this.Close();
        }
        /// <summary>
        /// The OK button carries DialogResult.OK, so the form closes after this handler unless
        /// DialogResult is reset to None. The catch below does that on any failure and keeps the
        /// dialog open for editing.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e) {
            DbConnection dbConnection = null;
            try {
                Cursor.Current = Cursors.WaitCursor;
                // When either value is null the try body does nothing, and the button's own
                // DialogResult.OK closes the form without ConnectionSuccess being set.
                if (this.connectionEditorFrame.SelectedProvider != null && this.connectionEditorFrame.ConnectionString != null) {
                    dbConnection = this.connectionEditorFrame.SelectedProvider.CreateConnection();// create connection
                    dbConnection.ConnectionString = this.connectionEditorFrame.ConnectionString.ConnectionString;//set connection string
                    dbConnection.Open(); //connect
                    if (this.connectionEditorFrame.dbProviderComboBox.SelectedItem != null) {
                        // CreateSubKey opens the key, creating it if needed, so the write works on
                        // first use.
                        RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\Devart\\dotConnect\\Entity Developer");
                        regKey.SetValue("Provider", this.connectionEditorFrame.dbProviderComboBox.SelectedItem);
                        providerChanged = true;
                    }
                    ConnectionSuccess = true;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            catch (Exception ex) {
                // This specific exception text gets a friendlier message; any other failure shows
                // the provider's own message.
                if (ex.Message == "ConnectionString property not initialized.")
                {
                    DialogResult = DialogResult.None;
                    MessageBox.Show("Connection properties are not properly initialized.", "Entity Developer for dotConnect", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    DialogResult = DialogResult.None;
                    MessageBox.Show(ex.Message, "Entity Developer for dotConnect", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            finally
            {
                // The connection serves only as a test and is closed on every path; only the
                // builder is kept for the caller.
                if (dbConnection != null) {
                    dbConnection.Close();
                }
                Cursor.Current = Cursors.Default;
            }
        }
        private void OnLoad(object sender, EventArgs e) {
            this.connectionEditorFrame.OnLoad();
        }

        /// <summary>
        /// Saves placement whichever way the form closes, whether OK, Cancel or the window frame.
        /// </summary>
        private void ConnectionEditorForm_FormClosed(object sender, FormClosedEventArgs e) {
            string temp_key = "Software\\Devart\\dotConnect\\Entity Developer" + (("Software\\Devart\\dotConnect\\Entity Developer".EndsWith("\\") ? "" : "\\"));
            EditorHelper.FormStateToRegistry(Registry.CurrentUser, temp_key + this.Name, this);
        }

        internal bool NewConnectionSelected {
            get {
                return this.providerChanged;
            }
        }

        internal string CurrentInvariantProviderName {
            get {
                return this.connectionEditorFrame.CurrentInvariantProviderName;
            }
        }

        internal DbConnectionStringBuilder ConnectionString {
            get {
                return this.connectionEditorFrame.ConnectionString;
            }
        }

        internal bool ConnectionSuccess {
            get {
                return this.connectionEditorFrame.ConnectionSuccess;
            }
            set {
                this.connectionEditorFrame.ConnectionSuccess = value;
            }
        }

        public bool CanChangeProvider {
            get {
                return connectionEditorFrame.CanChangeProvider;
            }
            set {
                connectionEditorFrame.CanChangeProvider = value;
            }
        }

        /// <summary>
        /// The frame raises this event to say whether its current input allows OK; e.change
        /// directly enables or disables the button.
        /// </summary>
        private void OnOkEnableChanged(object sender, BTChangeEventArgs e) {
            this.btOK.Enabled = e.change;
        }
    }
}
