namespace EntityDeveloper.LinqPad
{
    internal partial class ConnectionDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btCancel = new System.Windows.Forms.Button();
            this.btOk = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpConnection = new System.Windows.Forms.TabPage();
            this.gbDynamicSchemaOptions = new System.Windows.Forms.GroupBox();
            this.chkIncludeRoutines = new System.Windows.Forms.CheckBox();
            this.chkIncludeViews = new System.Windows.Forms.CheckBox();
            this.chkIncludeAllSchemas = new System.Windows.Forms.CheckBox();
            this.setConnectionFramePanel = new System.Windows.Forms.Panel();
            this.tpNamingRules = new System.Windows.Forms.TabPage();
            this.databaseFirstNamingRulesFramePanel = new System.Windows.Forms.Panel();
            this.tabControl.SuspendLayout();
            this.tpConnection.SuspendLayout();
            this.gbDynamicSchemaOptions.SuspendLayout();
            this.tpNamingRules.SuspendLayout();
            this.SuspendLayout();
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(514, 517);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // btOk
            // 
            this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.Location = new System.Drawing.Point(433, 517);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(75, 23);
            this.btOk.TabIndex = 2;
            this.btOk.Text = "OK";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tpConnection);
            this.tabControl.Controls.Add(this.tpNamingRules);
            this.tabControl.Location = new System.Drawing.Point(5, 5);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(584, 504);
            this.tabControl.TabIndex = 3;
            // 
            // tpConnection
            // 
            this.tpConnection.Controls.Add(this.gbDynamicSchemaOptions);
            this.tpConnection.Controls.Add(this.setConnectionFramePanel);
            this.tpConnection.Location = new System.Drawing.Point(4, 22);
            this.tpConnection.Name = "tpConnection";
            this.tpConnection.Padding = new System.Windows.Forms.Padding(3);
            this.tpConnection.Size = new System.Drawing.Size(576, 478);
            this.tpConnection.TabIndex = 0;
            this.tpConnection.Text = "Connection";
            this.tpConnection.UseVisualStyleBackColor = true;
            // 
            // gbDynamicSchemaOptions
            // 
            this.gbDynamicSchemaOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbDynamicSchemaOptions.Controls.Add(this.chkIncludeRoutines);
            this.gbDynamicSchemaOptions.Controls.Add(this.chkIncludeViews);
            this.gbDynamicSchemaOptions.Controls.Add(this.chkIncludeAllSchemas);
            this.gbDynamicSchemaOptions.Location = new System.Drawing.Point(13, 379);
            this.gbDynamicSchemaOptions.Name = "gbDynamicSchemaOptions";
            this.gbDynamicSchemaOptions.Size = new System.Drawing.Size(548, 86);
            this.gbDynamicSchemaOptions.TabIndex = 3;
            this.gbDynamicSchemaOptions.TabStop = false;
            this.gbDynamicSchemaOptions.Text = "Dynamic Schema Options";
            // 
            // chkIncludeRoutines
            // 
            this.chkIncludeRoutines.AutoSize = true;
            this.chkIncludeRoutines.Location = new System.Drawing.Point(15, 64);
            this.chkIncludeRoutines.Name = "chkIncludeRoutines";
            this.chkIncludeRoutines.Size = new System.Drawing.Size(101, 17);
            this.chkIncludeRoutines.TabIndex = 2;
            this.chkIncludeRoutines.Text = "Include &routines";
            this.chkIncludeRoutines.UseVisualStyleBackColor = true;
            // 
            // chkIncludeViews
            // 
            this.chkIncludeViews.AutoSize = true;
            this.chkIncludeViews.Location = new System.Drawing.Point(15, 42);
            this.chkIncludeViews.Name = "chkIncludeViews";
            this.chkIncludeViews.Size = new System.Drawing.Size(91, 17);
            this.chkIncludeViews.TabIndex = 1;
            this.chkIncludeViews.Text = "Include vie&ws";
            this.chkIncludeViews.UseVisualStyleBackColor = true;
            // 
            // chkIncludeAllSchemas
            // 
            this.chkIncludeAllSchemas.AutoSize = true;
            this.chkIncludeAllSchemas.Location = new System.Drawing.Point(15, 20);
            this.chkIncludeAllSchemas.Name = "chkIncludeAllSchemas";
            this.chkIncludeAllSchemas.Size = new System.Drawing.Size(119, 17);
            this.chkIncludeAllSchemas.TabIndex = 0;
            this.chkIncludeAllSchemas.Text = "Inc&lude all schemas";
            this.chkIncludeAllSchemas.UseVisualStyleBackColor = true;
            // 
            // setConnectionFramePanel
            // 
            this.setConnectionFramePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.setConnectionFramePanel.Location = new System.Drawing.Point(3, 3);
            this.setConnectionFramePanel.Name = "setConnectionFramePanel";
            this.setConnectionFramePanel.Size = new System.Drawing.Size(570, 366);
            this.setConnectionFramePanel.TabIndex = 1;
            // 
            // tpNamingRules
            // 
            this.tpNamingRules.Controls.Add(this.databaseFirstNamingRulesFramePanel);
            this.tpNamingRules.Location = new System.Drawing.Point(4, 22);
            this.tpNamingRules.Name = "tpNamingRules";
            this.tpNamingRules.Padding = new System.Windows.Forms.Padding(3);
            this.tpNamingRules.Size = new System.Drawing.Size(576, 478);
            this.tpNamingRules.TabIndex = 1;
            this.tpNamingRules.Text = "Naming Rules";
            this.tpNamingRules.UseVisualStyleBackColor = true;
            // 
            // databaseFirstNamingRulesFramePanel
            // 
            this.databaseFirstNamingRulesFramePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.databaseFirstNamingRulesFramePanel.Location = new System.Drawing.Point(3, 3);
            this.databaseFirstNamingRulesFramePanel.MinimumSize = new System.Drawing.Size(510, 356);
            this.databaseFirstNamingRulesFramePanel.Name = "databaseFirstNamingRulesFramePanel";
            this.databaseFirstNamingRulesFramePanel.Size = new System.Drawing.Size(543, 366);
            this.databaseFirstNamingRulesFramePanel.TabIndex = 0;
            // 
            // ConnectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(594, 547);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.btCancel);
            this.MinimumSize = new System.Drawing.Size(610, 585);
            this.Name = "DynamicDriverConfigurationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Devart LinqConnect Configuration";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.tabControl.ResumeLayout(false);
            this.tpConnection.ResumeLayout(false);
            this.gbDynamicSchemaOptions.ResumeLayout(false);
            this.gbDynamicSchemaOptions.PerformLayout();
            this.tpNamingRules.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOk;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tpConnection;
        private System.Windows.Forms.TabPage tpNamingRules;
        private System.Windows.Forms.Panel setConnectionFramePanel;
        private System.Windows.Forms.Panel databaseFirstNamingRulesFramePanel;
        private System.Windows.Forms.GroupBox gbDynamicSchemaOptions;
        private System.Windows.Forms.CheckBox chkIncludeRoutines;
        private System.Windows.Forms.CheckBox chkIncludeViews;
        private System.Windows.Forms.CheckBox chkIncludeAllSchemas;
    }
}
