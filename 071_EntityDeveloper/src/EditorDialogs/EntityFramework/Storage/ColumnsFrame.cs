/*
 * Lists an entity's storage columns in a read-only grid of name, type, nullable, key and default
 * value, and SetEntity rebinds the grid to a new entity's columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using EntityDeveloper.EntityFramework.Storage;
using System.Linq;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
	internal class ColumnsFrame : BaseDialogFrame
	{
		#region Constructors

		public ColumnsFrame()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Detaches the grid while the binding source's data is swapped, then reattaches it and
		/// refreshes the currency manager so the rows show the new list.
		/// </summary>
		public void SetEntity(StorageEntity entity)
		{
			dgCollection.DataSource = null;
			_source.DataSource =
				entity.Columns.Cast<StorageColumn>();
			dgCollection.DataSource = _source;

			_source.CurrencyManager.Refresh();
		}

		#endregion

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.DataGridView dgCollection;
		private System.Windows.Forms.BindingSource _source;
		private System.Windows.Forms.DataGridViewTextBoxColumn nameColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataTypeColumn;
		private System.Windows.Forms.DataGridViewCheckBoxColumn nullableColumn;
		private System.Windows.Forms.DataGridViewCheckBoxColumn primaryKeyColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn defaultValueColumn;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// AutoGenerateColumns is off, so only the five designer columns appear, each filled
		/// through its DataPropertyName. The grid is read-only and rows can't be added or deleted.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.dgCollection = new System.Windows.Forms.DataGridView();
			this._source = new System.Windows.Forms.BindingSource(this.components);
			this.nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.nullableColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.primaryKeyColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.defaultValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.dgCollection)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._source)).BeginInit();
			this.SuspendLayout();
			// 
			// dgCollection
			// 
			this.dgCollection.AllowUserToAddRows = false;
			this.dgCollection.AllowUserToDeleteRows = false;
			this.dgCollection.AllowUserToResizeRows = false;
			this.dgCollection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.dgCollection.AutoGenerateColumns = false;
			this.dgCollection.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgCollection.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.nameColumn,
				this.dataTypeColumn,
				this.nullableColumn,
				this.primaryKeyColumn,
				this.defaultValueColumn});
			this.dgCollection.DataSource = this._source;
			this.dgCollection.Location = new System.Drawing.Point(3, 3);
			this.dgCollection.MultiSelect = false;
			this.dgCollection.Name = "dgColumn";
			this.dgCollection.ReadOnly = true;
			this.dgCollection.RowHeadersVisible = false;
			this.dgCollection.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgCollection.Size = new System.Drawing.Size(392, 276);
			this.dgCollection.StandardTab = true;
			this.dgCollection.TabIndex = 9;
			// 
			// _source
			// 
			this._source.DataSource = typeof(StorageColumn);
			// 
			// nameColumn
			// 
			this.nameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.nameColumn.DataPropertyName = "Name";
			this.nameColumn.HeaderText = "Name";
			this.nameColumn.Name = "dgColumn1";
			this.nameColumn.ReadOnly = true;
			this.nameColumn.Width = 59;
			// 
			// dataTypeColumn
			// 
			this.dataTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dataTypeColumn.DataPropertyName = "DataType";
			this.dataTypeColumn.HeaderText = "Type";
			this.dataTypeColumn.Name = "DataType";
			this.dataTypeColumn.ReadOnly = true;
			this.dataTypeColumn.Width = 56;
			// 
			// nullableColumn
			// 
			this.nullableColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.nullableColumn.DataPropertyName = "Nullable";
			this.nullableColumn.HeaderText = "Nullable";
			this.nullableColumn.Name = "dgColumn3";
			this.nullableColumn.ReadOnly = true;
			this.nullableColumn.Width = 50;
			// 
			// primaryKeyColumn
			// 
			this.primaryKeyColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.primaryKeyColumn.DataPropertyName = "PrimaryKey";
			this.primaryKeyColumn.HeaderText = "Entity Key";
			this.primaryKeyColumn.Name = "PrimaryKey";
			this.primaryKeyColumn.ReadOnly = true;
			this.primaryKeyColumn.Width = 62;
			// 
			// defaultValueColumn
			// 
			this.defaultValueColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.defaultValueColumn.DataPropertyName = "DefaultValue";
			this.defaultValueColumn.HeaderText = "Default Value";
			this.defaultValueColumn.Name = "DefaultValue";
			this.defaultValueColumn.ReadOnly = true;
			// 
			// ColumnsFrame
			// 
			this.Controls.Add(this.dgCollection);
			this.Name = "ColumnsFrame";
			this.Size = new System.Drawing.Size(398, 282);
			((System.ComponentModel.ISupportInitialize)(this.dgCollection)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._source)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
