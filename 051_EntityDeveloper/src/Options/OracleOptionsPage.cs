/*
 * Adds Oracle-specific settings to the shared server options page. It picks the Oracle settings
 * out of the options group and shows the numeric-primary-key-as-identity flag in a checkbox.
 * Checkbox changes are written straight back to that settings object. Loading runs the base load
 * first, then sets the checkbox.
 */
using System;
using System.Windows.Forms;
using EntityDeveloper.Orm.Common;
using System.ComponentModel;
using System.Drawing;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using EntityDeveloper.Common;
using DevExpress.XtraEditors;

namespace EntityDeveloper.Options
{
    public class OracleOptionsPage : ServerOptionsPage
    {
        private DevExpress.XtraEditors.CheckEdit chbNumericPrimaryKeyAsIdentity;

        public OracleOptionsPage()
        {
            InitializeComponent();
        }

        public override string HelpKeyword
        {
            get
            {
                return HelpKeywordProvider.GetFullKeyword(HelpKeywords.OracleOptions);
            }
        }

        /// <summary>
        /// The base page calls this to choose which server's settings it edits.
        /// </summary>
        protected override ServerOptions GetServerOptions(ServersOptionsGroup serversOptionsGroup)
        {
            return serversOptionsGroup.OracleServerOptions;
        }

        protected override void LoadToOptionsControl(Devart.Shell.IOptionGroup optionGroup)
        {
            base.LoadToOptionsControl(optionGroup);
            chbNumericPrimaryKeyAsIdentity.Checked = ((ServersOptionsGroup)optionGroup).OracleServerOptions.NumericPrimaryKeyAsIdentity;
        }

        private void chbNumericPrimaryKeyAsIdentity_CheckedChanged(object sender, System.EventArgs e)
        {
            // Writes on every toggle; this class has no separate apply step.
            serversOptionsGroup.OracleServerOptions.NumericPrimaryKeyAsIdentity = chbNumericPrimaryKeyAsIdentity.Checked;
        }

        /// <summary>
        /// Places the new checkbox at the top of the host panel and moves the inherited
        /// type-mapping controls below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.chbNumericPrimaryKeyAsIdentity = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.tvTypeMappings)).BeginInit();
            this.pnlHost.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbTypeMappings
            // 
            this.lbTypeMappings.Location = new System.Drawing.Point(0, 38);
            this.lbTypeMappings.TabIndex = 4;
            // 
            // btAddRule
            // 
            this.btAddRule.Location = new System.Drawing.Point(329, 56);
            this.btAddRule.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.btAddRule.TabIndex = 6;
            // 
            // btRemoveRule
            // 
            this.btRemoveRule.Location = new System.Drawing.Point(329, 114);
            this.btRemoveRule.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.btRemoveRule.TabIndex = 8;
            // 
            // btEditRule
            // 
            this.btEditRule.Location = new System.Drawing.Point(329, 85);
            this.btEditRule.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.btEditRule.TabIndex = 7;
            // 
            // tvTypeMappings
            // 
            this.tvTypeMappings.Location = new System.Drawing.Point(0, 56);
            this.tvTypeMappings.Size = new System.Drawing.Size(320, 189);
            this.tvTypeMappings.TabIndex = 5;
            // 
            // pnlHost
            // 
            this.pnlHost.Controls.Add(this.chbNumericPrimaryKeyAsIdentity);
            this.pnlHost.Controls.SetChildIndex(this.chbNumericPrimaryKeyAsIdentity, 0);
            // 
            // lbCaption
            // 
            this.lbCaption.Size = new System.Drawing.Size(80, 13);
            this.lbCaption.Text = "Oracle Database First Settings";
            // 
            // chbNumericPrimaryKeyAsIdentity
            // 
            this.chbNumericPrimaryKeyAsIdentity.AutoSize = true;
            this.chbNumericPrimaryKeyAsIdentity.Location = new System.Drawing.Point(0, 10);
            this.chbNumericPrimaryKeyAsIdentity.Name = "chbNumericPrimaryKeyAsIdentity";
            this.chbNumericPrimaryKeyAsIdentity.Size = new System.Drawing.Size(180, 17);
            this.chbNumericPrimaryKeyAsIdentity.TabIndex = 1;
            this.chbNumericPrimaryKeyAsIdentity.Text = "&Numeric Primary Key As Identity";
            this.chbNumericPrimaryKeyAsIdentity.ToolTip = "If the primary key of the table consists of one numeric field, this field will be" +
                " by default interpreted as Identity.";
            this.chbNumericPrimaryKeyAsIdentity.CheckedChanged += new System.EventHandler(this.chbNumericPrimaryKeyAsIdentity_CheckedChanged);
            // 
            // OracleOptionsPage
            // 
            this.Name = "OracleOptionsPage";
            ((System.ComponentModel.ISupportInitialize)(this.tvTypeMappings)).EndInit();
            this.pnlHost.ResumeLayout(false);
            this.pnlHost.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
