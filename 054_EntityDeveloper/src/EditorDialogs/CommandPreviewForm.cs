/*
 * Runs the supplied data adapter into a fresh DataSet and, when data comes back, opens a dialog
 * that lists every result table in a drop-down and binds the chosen table to the grid.
 * ShowDialogIfDataExists is the entry point: it fills the data, fills the drop-down, and selecting
 * the first item binds the first table before the dialog appears. Fill and display errors are
 * shown through the shell's error message instead of propagating.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Devart.Shell;

namespace EntityDeveloper.EditorDialogs
{
	public class CommandPreviewForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Rebuilt on each DataExists call; the drop-down and the grid both read from it.
		/// </summary>
		private DataSet dataSet;
		private IDbDataAdapter adapter;
		private String caption;
		private System.Windows.Forms.Label labelResultSet;
		private System.Windows.Forms.ComboBox comboBoxResultSet;
		private System.Windows.Forms.DataGridView dataGrid;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button btClose;

		public CommandPreviewForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public CommandPreviewForm(IDbDataAdapter adapter, String caption)
		{
			this.adapter = adapter;
			this.caption = caption;
			InitializeComponent();
			// Only this constructor hides the grid's blank new-row line and attaches the error
			// handler; the parameterless one leaves adapter null.
			dataGrid.AllowUserToAddRows = false;
			this.dataGrid.DataError += new DataGridViewDataErrorEventHandler(dataGrid_DataError);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelResultSet = new System.Windows.Forms.Label();
			this.dataGrid = new System.Windows.Forms.DataGridView();
			this.comboBoxResultSet = new System.Windows.Forms.ComboBox();
			this.btClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// labelResultSet
			// 
			this.labelResultSet.AutoSize = true;
			this.labelResultSet.Location = new System.Drawing.Point(8, 13);
			this.labelResultSet.Name = "labelResultSet";
			this.labelResultSet.Size = new System.Drawing.Size(45, 13);
			this.labelResultSet.TabIndex = 0;
			this.labelResultSet.Text = "&Results:";
			// 
			// dataGrid
			// 
			this.dataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGrid.Location = new System.Drawing.Point(8, 37);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.Size = new System.Drawing.Size(488, 242);
			this.dataGrid.TabIndex = 2;
			// 
			// comboBoxResultSet
			// 
			this.comboBoxResultSet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxResultSet.Location = new System.Drawing.Point(56, 7);
			this.comboBoxResultSet.Name = "comboBoxResultSet";
			this.comboBoxResultSet.Size = new System.Drawing.Size(121, 21);
			this.comboBoxResultSet.TabIndex = 1;
			this.comboBoxResultSet.SelectedIndexChanged += new System.EventHandler(this.comboBoxResultSet_SelectedIndexChanged);
			// 
			// btClose
			// 
			this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btClose.Location = new System.Drawing.Point(421, 287);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(75, 23);
			this.btClose.TabIndex = 3;
			this.btClose.Text = "Close";
			this.btClose.UseVisualStyleBackColor = true;
			// 
			// CommandPreviewForm
			// 
			this.AcceptButton = this.btClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(504, 317);
			this.Controls.Add(this.btClose);
			this.Controls.Add(this.labelResultSet);
			this.Controls.Add(this.comboBoxResultSet);
			this.Controls.Add(this.dataGrid);
			this.MinimumSize = new System.Drawing.Size(300, 186);
			this.Name = "CommandPreviewForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Preview Data";
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public void ShowDialogIfDataExists()
		{
			try
			{
				if (this.DataExists())
				{
					this.ShowDialog();
				}
				else
				{
					ServiceManager.Messages.ShowMessage(ServiceManager.Windows.DialogOwner, "Command returned no result set");
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex);
			}
		}

		private bool DataExists()
		{
			this.dataSet = new DataSet();
			adapter.Fill(dataSet);
			if (this.dataSet.Tables.Count == 0) return false;
			// A single table with no rows counts as no data; with two or more tables the dialog
			// opens even if every one of them is empty.
			if (this.dataSet.Tables.Count == 1 && this.dataSet.Tables[0].Rows.Count == 0) return false;
	
			comboBoxResultSet.Items.Clear();
			foreach(DataTable table in this.dataSet.Tables)
			{
				comboBoxResultSet.Items.Add(table.TableName);
			}
			// Setting index 0 raises SelectedIndexChanged, which binds the first table, so the
			// grid is filled before ShowDialog runs.
			comboBoxResultSet.SelectedIndex = 0;
			return true;
		}

		private void comboBoxResultSet_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Tables[name] returns null for an unknown name, so a missing table leaves the current
			// grid binding unchanged.
			if (this.dataSet.Tables[comboBoxResultSet.Text] != null)
			{
				dataGrid.DataSource = dataSet.Tables[comboBoxResultSet.Text];
			}
		}

		/// <summary>
		/// Attaching a handler, even an empty one, stops the grid from showing its default dialog
		/// for cell formatting or parsing errors.
		/// </summary>
		private void dataGrid_DataError(Object sender, DataGridViewDataErrorEventArgs e)
		{
		}
	}
}
