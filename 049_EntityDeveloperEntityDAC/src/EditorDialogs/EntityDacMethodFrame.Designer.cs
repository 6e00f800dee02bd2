using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EntityDeveloper.EntityDAC.EditorDialogs {
    partial class EntityDacMethodFrame {
        private System.ComponentModel.IContainer components;

        private TextBox tbSource;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.tbSource = new TextBox();
            this.tbParameterDBType = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label lbSource = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbParameterDbType = new System.Windows.Forms.Label();
            this.lbParameterSource = new System.Windows.Forms.Label();
            this.tbParameterSource = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.methodParameterBindingSource)).BeginInit();
            this.tpGeneral.SuspendLayout();
            this.tpParameters.SuspendLayout();
            this.gbParameterSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // methodParameterBindingSource
            // 
            this.methodParameterBindingSource.DataSource = typeof(EntityMethodParameter);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add( this.tbSource );
            this.tpGeneral.Controls.Add( lbSource );
            this.tpGeneral.Controls.SetChildIndex( lbSource, 0 );
            this.tpGeneral.Controls.SetChildIndex( this.tbSource, 0 );
            // 
            // tpParameters
            // 
            this.tpParameters.Controls.SetChildIndex( this.lsbParameters, 0 );
            this.tpParameters.Controls.SetChildIndex( this.gbParameterSettings, 0 );
            // 
            // gbParameterSettings
            // 
            this.gbParameterSettings.Controls.Add(lbParameterDbType);
            this.gbParameterSettings.Controls.Add(this.tbParameterDBType);
            this.gbParameterSettings.Controls.SetChildIndex(this.tbParameterDBType, 0);
            this.gbParameterSettings.Controls.SetChildIndex(lbParameterDbType, 0);
            // 
            // tbParameterSource
            // 
            this.gbParameterSettings.Controls.Add(this.tbParameterSource);
            this.gbParameterSettings.Controls.Add(this.lbParameterSource);
            this.gbParameterSettings.Controls.SetChildIndex(this.lbParameterSource, 0);
            this.gbParameterSettings.Controls.SetChildIndex(this.tbParameterSource, 0);
            //
            // lbSource
            //
            lbSource.AutoSize = true;
            lbSource.Location = new System.Drawing.Point( 10, 40 );
            lbSource.Name = "lbSource";
            lbSource.Size = new System.Drawing.Size( 44, 13 );
            lbSource.TabIndex = 2;
            lbSource.Text = "&Source:";
            // 
            // tbSource
            // 
            this.tbSource.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbSource.Location = new System.Drawing.Point( 54, 37 );
            this.tbSource.Name = "tbSource";
            this.tbSource.Size = new System.Drawing.Size( 211, 21 );
            this.tbSource.TabIndex = 3;
             // 
             // lbParameterDbType
             // 
             lbParameterDbType.AutoSize = true;
             lbParameterDbType.Location = new System.Drawing.Point( 6, 98 );
             lbParameterDbType.Name = "lbDBType";
             lbParameterDbType.Size = new System.Drawing.Size( 48, 13 );
             lbParameterDbType.TabIndex = 6;
             lbParameterDbType.Text = "Db&Type:";
             // 
             // tbParameterDBType
             // 
             this.tbParameterDBType.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
             | System.Windows.Forms.AnchorStyles.Right ) ) );
             this.tbParameterDBType.Location = new System.Drawing.Point( 73, 95 );
             this.tbParameterDBType.Name = "tbParameterDBType";
             this.tbParameterDBType.Size = new System.Drawing.Size( 242, 21 );
             this.tbParameterDBType.TabIndex = 7;
             // 
             // lbParameterSource
             // 
             this.lbParameterSource.AutoSize = true;
             this.lbParameterSource.Location = new System.Drawing.Point(6, 126);
             this.lbParameterSource.Name = "lbParameterSource";
             this.lbParameterSource.Size = new System.Drawing.Size(44, 13);
             this.lbParameterSource.TabIndex = 8;
             this.lbParameterSource.Text = "&Source:";
             // 
             // tbParameterSource
             // 
             this.tbParameterSource.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
             | System.Windows.Forms.AnchorStyles.Right ) ) );
             this.tbParameterSource.Location = new System.Drawing.Point(73, 122);
             this.tbParameterSource.Name = "tbSource";
             this.tbParameterSource.Size = new System.Drawing.Size(242, 21);
             this.tbParameterSource.TabIndex = 9;
             // 
             // Method
             // 
             this.HelpKeyword = HelpKeywords.MethodDialog;
             this.Name = "EntityDacMethodFrame";
             ((System.ComponentModel.ISupportInitialize)(this.methodParameterBindingSource)).EndInit();
             this.tpGeneral.ResumeLayout(false);
             this.tpGeneral.PerformLayout();
             this.tpParameters.ResumeLayout(false);
             this.tpParameters.PerformLayout();
             this.gbParameterSettings.ResumeLayout(false);
            this.gbParameterSettings.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.TextBox tbParameterDBType;
        private System.Windows.Forms.Label lbParameterSource;
        private System.Windows.Forms.TextBox tbParameterSource;
    }
}
