/*
 * Sets up the MySQL table editor dialog on top of a shared base editor: the constructor may lock
 * editing, then InitializeComponent shows the base's controls, adds them to the form and sets its
 * title.
 */
using Devart.Common;
using Devart.Data.Design;
using Devart.Data.MySql;
using Microsoft.Win32;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
namespace Devart.Data.MySql.Design
{
	internal class DataTableEditorForm : DataTableEditorBase
	{
		public DataTableEditorForm(MySqlDataTable table) : base(table) 
		{
			// Read-only applies only when the table's immediate base type is MySqlDataTable, so a
			// plain MySqlDataTable or a deeper subclass stays editable.
			if (table != null && table.GetType().BaseType == typeof(MySqlDataTable))
				ReadOnly = true;
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.Container components;

		private void InitializeComponent()
		{
			this.tabControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgFields)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Visible = true;
			// 
			// btPreview
			// 
			this.btPreview.Visible = true;
			// 
			// selectCommandTextFrame
			// 
			this.selectCommandTextFrame.Name = "selectCommandTextFrame";
			// 
			// selectParametersFrame
			// 
			this.selectParametersFrame.Name = "selectParametersFrame";
			// 
			// chkDelete
			// 
			this.chkDelete.Visible = true;
			// 
			// chkUpdate
			// 
			this.chkUpdate.Visible = true;
			// 
			// chkInsert
			// 
			this.chkInsert.Visible = true;
			// 
			// chkQuoteNames
			// 
			this.chkQuoteNames.Visible = true;
			// 
			// cbTableName
			// 
			this.cbTableName.Visible = true;
			// 
			// dgFields
			// 
			this.dgFields.Visible = true;
			// 
			// chkInsertRefresh
			// 
			this.chkInsertRefresh.Visible = true;
			// 
			// chkUpdateRefresh
			//
			this.chkUpdateRefresh.Visible = true;
			// 
			// btCancel
			// 
			this.btCancel.Visible = true;
			// 
			// btOK
			// 
			this.btOK.Visible = true;
			// 
			// MySqlDataTableEditorForm
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																this.btPreview, 
			                                                          this.tabControl,																																					
																				  							  this.btCancel,
																			                          this.btOK});
			this.Name = "MySqlDataTableEditorForm";
			this.Text = "MySqlDataTable Editor";
			this.tabControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgFields)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
