/*
 * A Windows Forms dialog that edits a provider name, a connection string, naming settings and
 * three schema flags held in private fields. Callers fill the fields through the Set methods
 * before showing the dialog, and OnFormLoad copies them into two frames and the check boxes.
 * Clicking OK copies the frames' and check boxes' state back into the fields, which callers then
 * read through the Get methods. Window state is handed to EditorHelper on construction and on
 * close, keyed by the form's Name.
 */
using System;
using System.Data.Common;
using System.Windows.Forms;
using EntityDeveloper.EditorDialogs;
using Devart.LinqConnect.Design;

namespace EntityDeveloper.LinqPad
{
    internal partial class ConnectionDialog : Form
    {
        public ConnectionDialog(ModelDescriptor modelDescriptor)
        {
            InitializeComponent();

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            // Name here is the designer's "DynamicDriverConfigurationForm", so saved state is
            // keyed by that string and not by the class name.
            EditorHelper.FormStateFromRegistry(Name, this);

            // Kept until OnFormLoad, which passes it to CheckProvidersLoaded once the connection
            // frame exists.
            _modelDescriptor = modelDescriptor;
        }

        public string GetInvariantProviderName()
        {
            return invariantProviderName;
        }

        public void SetInvariantProviderName(string value)
        {
            invariantProviderName = value;
        }

        public string GetConnectionString()
        {
            return connection;
        }

        public void SetConnectionString(string value)
        {
            connection = value;
        }

        public DatabaseFirstSettings GetNamingSettings()
        {
            return databaseFirstSettings;
        }

        public void SetNamingSettings(DatabaseFirstSettings value)
        {
            databaseFirstSettings = value;
        }

        public bool GetIncludeAllSchemas()
        {
            return includeAllSchemas;
        }

        public void SetIncludeAllSchemas(bool value)
        {
            includeAllSchemas = value;
        }

        public bool GetIncludeRoutines()
        {
            return includeRoutines;
        }

        public void SetIncludeRoutines(bool value)
        {
            includeRoutines = value;
        }

        public bool GetIncludeViews()
        {
            return includeViews;
        }

        public void SetIncludeViews(bool value)
        {
            includeViews = value;
        }

        /// <summary>
        /// The fields change only here, so closing through Cancel leaves the caller's values as
        /// they were; the button's DialogResult closes the form after this handler returns.
        /// </summary>
        void OnOkButtonClick(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                SetInvariantProviderName(setConnectionFrame.InvariantProviderName);
                SetConnectionString(setConnectionFrame.ConnectionString);

                SetIncludeRoutines(chkIncludeRoutines.Checked);
                SetIncludeViews(chkIncludeViews.Checked);
                SetIncludeAllSchemas(chkIncludeAllSchemas.Checked);

                // AcceptChanges runs before DatabaseFirstSettings is read, so the stored settings
                // include the edits made on the Naming Rules tab.
                databaseFirstNamingRulesFrame.AcceptChanges();

                SetNamingSettings(databaseFirstNamingRulesFrame.DatabaseFirstSettings);

                setConnectionFrame.SaveSelection();
            }
            finally
            {
                // In finally, HostDispose and the cursor reset happen even when reading a frame's
                // value throws.
                setConnectionFrame.HostDispose();
                Cursor.Current = Cursors.Default;
            }
        }

        void OnCancelButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        void OnFormLoad(object sender, EventArgs e)
        {
            // The frames are built at load time rather than in InitializeComponent and are docked
            // into the empty panels laid out by the designer.
            setConnectionFrame = new SetConnectionFrame
            {
                CanNext = false,
                ConnectionString = "",
                Dock = DockStyle.Fill,
                Location = new System.Drawing.Point(3, 3),
                Name = "setConnectionFrame",
                TabIndex = 1
            };

            setConnectionFramePanel.Controls.Add(setConnectionFrame);

            databaseFirstNamingRulesFrame = new DatabaseFirstNamingRulesFrame
            {
                Dock = DockStyle.Fill,
                Location = new System.Drawing.Point(3, 3),
                MemberGroupText = "&Members' Names",
                MinimumSize = new System.Drawing.Size(510, 356),
                Name = "databaseFirstNamingRulesFrame",
                ObjectGroupText = "Object &Names",
                Size = new System.Drawing.Size(543, 366),
                TabIndex = 0
            };

            databaseFirstNamingRulesFramePanel.Controls.Add(databaseFirstNamingRulesFrame);

            // Attaching the handler before InvariantProviderName is assigned lets the check boxes'
            // Enabled states follow the provider if that assignment raises SelectedIndexChanged.
            setConnectionFrame.cbConnection.SelectedIndexChanged += OnInvariantProviderNameChanged; // before

            setConnectionFrame.InvariantProviderName = GetInvariantProviderName();
            setConnectionFrame.ConnectionString = GetConnectionString();
            setConnectionFrame.CheckProvidersLoaded(_modelDescriptor);
            databaseFirstNamingRulesFrame.Init(GetNamingSettings());

            // These come after the provider handler may have run, so they set the check states
            // from the fields whatever the handler chose, while Enabled stays as the handler left
            // it.
            chkIncludeAllSchemas.Checked = GetIncludeAllSchemas();
            chkIncludeRoutines.Checked = GetIncludeRoutines();
            chkIncludeViews.Checked = GetIncludeViews();
        }

        /// <summary>
        /// For example, a provider whose server info reports no schema support disables and
        /// unchecks "Include all schemas", while routines stay enabled if either functions or
        /// procedures are supported. An empty provider name disables all three boxes but keeps
        /// their checked states.
        /// </summary>
        void OnInvariantProviderNameChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(setConnectionFrame.InvariantProviderName))
            {
                Vendor vendor = ProvidersManager.GetVendor(setConnectionFrame.InvariantProviderName, "");

                chkIncludeAllSchemas.Enabled = vendor.ServerInfo.IsSchemasSupported;
                if (!chkIncludeAllSchemas.Enabled)
                {
                    chkIncludeAllSchemas.Checked = false;
                }

                chkIncludeRoutines.Enabled = vendor.ServerInfo.IsFunctionsSupported || vendor.ServerInfo.IsProceduresSupported;
                if (!chkIncludeRoutines.Enabled)
                {
                    chkIncludeRoutines.Checked = false;
                }

                chkIncludeViews.Enabled = vendor.ServerInfo.IsViewsSupported;
                if (!chkIncludeViews.Enabled)
                {
                    chkIncludeViews.Checked = false;
                }
            }
            else
            {
                chkIncludeAllSchemas.Enabled = false;
                chkIncludeRoutines.Enabled = false;
                chkIncludeViews.Enabled = false;
            }
        }

        void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every close, after OK or Cancel, using the same Name key as the restore in
            // the constructor.
            EditorHelper.FormStateToRegistry(Name, this);
        }

        SetConnectionFrame setConnectionFrame;
        DatabaseFirstNamingRulesFrame databaseFirstNamingRulesFrame;
        string invariantProviderName;
        string connection;
        DatabaseFirstSettings databaseFirstSettings;
        /// <summary>
        /// These defaults are what the check boxes show when the caller sets no value before the
        /// dialog loads.
        /// </summary>
        bool includeAllSchemas = false;
        bool includeRoutines = false;
        bool includeViews = false;
        ModelDescriptor _modelDescriptor;
    }
}
