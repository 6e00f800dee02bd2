/*
 * Shows a storage entity's columns (name, type, nullable flag, entity-key flag and default value)
 * in a read-only, single-row-select grid that fills the frame. The grid reads its rows through a
 * binding source, and callers swap in a new entity's columns with ShowColumns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

using System.Linq;
using System.Windows.Forms;

using Devart.Shell;

using EntityDeveloper.Common;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
    internal class ColumnsPageFrame : BaseDialogFrame
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dgColumn;
        private System.Windows.Forms.BindingSource srcProperty;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataType;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgColumn3;
        private System.Windows.Forms.DataGridViewCheckBoxColumn PrimaryKey;
        private System.Windows.Forms.DataGridViewTextBoxColumn DefaultValue;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dgColumn = new System.Windows.Forms.DataGridView();
            this.srcProperty = new System.Windows.Forms.BindingSource(this.components);
            this.dgColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgColumn3 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.PrimaryKey = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.DefaultValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgColumn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.srcProperty)).BeginInit();
            this.SuspendLayout();
            // 
            // dgColumn
            // 
            this.dgColumn.AllowUserToAddRows = false;
            this.dgColumn.AllowUserToDeleteRows = false;
            this.dgColumn.AllowUserToResizeRows = false;
            this.dgColumn.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgColumn.AutoGenerateColumns = false;
            this.dgColumn.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgColumn.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgColumn1,
            this.DataType,
            this.dgColumn3,
            this.PrimaryKey,
            this.DefaultValue});
            this.dgColumn.DataSource = this.srcProperty;
            this.dgColumn.Location = new System.Drawing.Point(3, 3);
            this.dgColumn.MultiSelect = false;
            this.dgColumn.Name = "dgColumn";
            this.dgColumn.ReadOnly = true;
            this.dgColumn.RowHeadersVisible = false;
            this.dgColumn.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgColumn.Size = new System.Drawing.Size(392, 276);
            this.dgColumn.StandardTab = true;
            this.dgColumn.TabIndex = 9;
            // 
            // srcProperty
            // 
            this.srcProperty.DataSource = typeof(EntityDeveloper.EntityFramework.Storage.StorageColumn);
            // 
            // dgColumn1
            // 
            this.dgColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dgColumn1.DataPropertyName = "Name";
            this.dgColumn1.HeaderText = "Name";
            this.dgColumn1.Name = "dgColumn1";
            this.dgColumn1.ReadOnly = true;
            this.dgColumn1.Width = 59;
            // 
            // DataType
            // 
            this.DataType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.DataType.DataPropertyName = "DataType";
            this.DataType.HeaderText = "Type";
            this.DataType.Name = "DataType";
            this.DataType.ReadOnly = true;
            this.DataType.Width = 56;
            // 
            // dgColumn3
            // 
            this.dgColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dgColumn3.DataPropertyName = "Nullable";
            this.dgColumn3.HeaderText = "Nullable";
            this.dgColumn3.Name = "dgColumn3";
            this.dgColumn3.ReadOnly = true;
            this.dgColumn3.Width = 50;
            // 
            // PrimaryKey
            // 
            this.PrimaryKey.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.PrimaryKey.DataPropertyName = "PrimaryKey";
            this.PrimaryKey.HeaderText = "Entity Key";
            this.PrimaryKey.Name = "PrimaryKey";
            this.PrimaryKey.ReadOnly = true;
            this.PrimaryKey.Width = 62;
            // 
            // DefaultValue
            // 
            this.DefaultValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.DefaultValue.DataPropertyName = "DefaultValue";
            this.DefaultValue.HeaderText = "Default Value";
            this.DefaultValue.Name = "DefaultValue";
            this.DefaultValue.ReadOnly = true;
            // 
            // ColumnsFrame
            // 
            this.Controls.Add(this.dgColumn);
            this.Name = "ColumnsFrame";
            this.Size = new System.Drawing.Size(398, 282);
            ((System.ComponentModel.ISupportInitialize)(this.dgColumn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.srcProperty)).EndInit();
            this.ResumeLayout(false);

        }

        public ColumnsPageFrame()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebinds the grid to the given entity's columns. The grid is detached before the binding
        /// source's data changes and reattached afterwards, and the currency manager refresh makes
        /// it redraw from the new list.
        /// </summary>
        public void ShowColumns(StorageEntity entity)
        {
            dgColumn.DataSource = null;
            srcProperty.DataSource = entity.Columns.Cast<StorageColumn>();
            dgColumn.DataSource = srcProperty;

            srcProperty.CurrencyManager.Refresh();
        }
    }
}
