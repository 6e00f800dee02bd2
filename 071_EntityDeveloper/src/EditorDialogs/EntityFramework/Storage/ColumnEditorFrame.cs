/*
 * Edits one storage column inside a dialog frame. SetColumn binds the column to the controls and
 * fills the type list from the model's manifest provider, and AcceptChanges writes the name, type
 * and numeric facets back. When the frame gets a parent, it hooks the owning dialog's closing and
 * key events and restores the facets panel's expanded or collapsed state from the registry;
 * closing saves that state again. Picking a type writes it to the column, enables only the facet
 * controls the column allows for it and reloads their values. SetColumn has to run first, because
 * the type-change and key-checkbox handlers read the column it stores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
	internal class ColumnEditorFrame : BaseDialogFrame
	{
		#region Private Members

		/// <summary>
		/// Whether the facets panel is expanded; starts false, is toggled by the button or Alt+A,
		/// and is overwritten by the saved registry value when one exists.
		/// </summary>
		private bool _isFacesVisible = false;

		StorageColumn _column = null;

		/// <summary>
		/// Value name under this frame's registry key; it holds the facets state as 1 or 0.
		/// </summary>
		private const string FacetsVisibleRegistryKey = "ShowFacets";

		#endregion

		#region Constructors

		public ColumnEditorFrame()
			: base("Storage Column Editor")
		{
			InitializeComponent();
			// The store-generated choices are the enum's member names, because the combo box's
			// Text is bound to the column's StoreGeneratedPattern.
			this.cbStoreGeneratedPattern.Items.AddRange(Enum.GetNames(typeof (StoreGeneratedPattern)));
		}

		#endregion

		#region Public Properties

		public StorageColumn GetColumn()
		{
			return _column;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The name goes into an unbound text box and is written back only by AcceptChanges. Type
		/// names are added in name order only when the whole parent chain down to the manifest
		/// provider is present; otherwise the type list stays empty.
		/// </summary>
		public void SetColumn(StorageColumn column)
		{
			_column = column;
			this.tbName.Text = _column.Name;

			// From here the bound controls (default value, nullable, key, store-generated,
			// collation, unicode, fixed length) show the column's values.
			storageColumnBindingSource.DataSource = column;

			if (_column.Parent != null &&
				_column.Parent.StorageModel != null &&
				_column.Parent.StorageModel.EntityContextModel != null &&
				_column.Parent.StorageModel.EntityContextModel.ManifestProvider != null)
			{
				foreach (StoragePrimitiveType type in _column.Parent.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes.OrderBy(p => p.Name))
				{
					this.cbType.Items.Add(type.Name);
				}
			}

			// select type
	
			this.cbType.Text = _column.DataType;
		}

		/// <summary>
		/// Copies the unbound inputs to the column. An empty numeric box stores -1, which
		/// ApplyNewDataType shows again as an empty box. Values assigned before an exception stay
		/// on the column.
		/// </summary>
		public override void AcceptChanges()
		{
			try
			{
				CheckPropertyFromTextBox(_column, "Name", this.tbName);
				// SelectedItem is null when nothing in the list matches; the existing data type is
				// then kept.
				if (this.cbType.SelectedItem != null)
					_column.DataType = this.cbType.SelectedItem as string;

				if (string.IsNullOrEmpty(nudMaxLength.Text))
				{
					_column.MaxLength = -1;
				}
				else
				{
					_column.MaxLength = (int) nudMaxLength.Value;
				}

				if (string.IsNullOrEmpty(nudPrecision.Text))
				{
					_column.Precision = -1;
				}
				else
				{
					_column.Precision = (int)nudPrecision.Value;
				}

				if (string.IsNullOrEmpty(nudScale.Text))
				{
					_column.Scale = -1;
				}
				else
				{
					_column.Scale = (int)nudScale.Value;
				}
			}
			catch (Exception ex)
			{
				Devart.Shell.ServiceManager.Messages.ShowError(
					Devart.Shell.ServiceManager.Windows.DialogOwner, ex);
				// Clearing the result to None marks the edit as not accepted after the error
				// message.
				GetBaseDialog.DialogResult = DialogResult.None;
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Skips the case where the frame is removed from its parent. KeyPreview lets the dialog
		/// see Alt+A before the focused control does.
		/// </summary>
		private void StorageColumnFrame_ParentChanged(object sender, EventArgs e)
		{
			if (this.Parent == null)
				return;

			ComponentEditorForm dialog = GetBaseDialog;
			if (dialog != null)
			{
				dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				dialog.FormClosing += new FormClosingEventHandler(OnParentFormClosing);
				dialog.KeyPreview = true;
				dialog.KeyDown += new KeyEventHandler(OnParentFormKeyDown);
			}

			LoadSetings();
		}

		/// <summary>
		/// A key column can't be nullable, so checking the key clears and locks Nullable.
		/// Unchecking it refills the box from the column's Nullable and unlocks it.
		/// </summary>
		private void primaryKeyCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (this.primaryKeyCheckBox.Checked)
			{
				_column.PrimaryKey = this.primaryKeyCheckBox.Checked;
				this.nullableCheckBox.Checked = false;
				this.nullableCheckBox.Enabled = false;
			}
			else
			{
				_column.PrimaryKey = this.primaryKeyCheckBox.Checked;
				this.nullableCheckBox.Checked = _column.Nullable;
				this.nullableCheckBox.Enabled = true;
			}

			// Update repaints any invalidated area of both boxes at once, instead of waiting for
			// the next paint cycle.
			nullableCheckBox.Update();
			primaryKeyCheckBox.Update();
		}

		/// <summary>
		/// Once focus has left the type list, CausesValidation is off, so moving focus back into it
		/// no longer validates the control being left.
		/// </summary>
		private void cbType_Leave(object sender, EventArgs e)
		{
			ComboBox box = sender as ComboBox;
			box.CausesValidation = false;
		}

		/// <summary>
		/// The type is written to the column on every selection change, not deferred to
		/// AcceptChanges.
		/// </summary>
		private void cbType_SelectedIndexChanged(object sender, EventArgs e)
		{
			ApplyNewDataType((string) this.cbType.SelectedItem);
		}

		/// <summary>
		/// For each facet, the column's CanBeEdit property for the new type enables the label and
		/// its control together, and collation text is cleared when collation does not apply. The
		/// numeric boxes are then reloaded; for example, MaxLength -1 shows an empty box and 255
		/// shows "255".
		/// </summary>
		void ApplyNewDataType(string s)
		{

			// select type
			GetColumn().DataType = s;

			// disable, enable facets depending of data type

			// 1.Collation
			if (!GetColumn().CollationCanBeEdit)
			{
				this.tbCollation.Text = null;
			}
			this.lbCollation.Enabled = GetColumn().CollationCanBeEdit;
			this.tbCollation.Enabled = GetColumn().CollationCanBeEdit;

			//2. MaxLength
			this.lbMaxLength.Enabled = GetColumn().MaxLengthCanBeEdit;
			this.nudMaxLength.Enabled = GetColumn().MaxLengthCanBeEdit;

			//3. Unicode
			this.chkUnicode.Enabled = GetColumn().UnicodeCanBeEdit;

			//4. Fixed Length
			this.chkFixedLength.Enabled = GetColumn().FixedLengthCanBeEdit;

			//5. Precision
			this.lbPrecision.Enabled = GetColumn().PrecisionCanBeEdit;
			this.nudPrecision.Enabled = GetColumn().PrecisionCanBeEdit;

			//6. Scale
			this.lbScale.Enabled = GetColumn().ScaleCanBeEdit;
			this.nudScale.Enabled = GetColumn().ScaleCanBeEdit;

			if (GetColumn().MaxLength < 0)
			{
				this.nudMaxLength.Text = string.Empty;
			}
			else
			{
				this.nudMaxLength.Text = GetColumn().MaxLength.ToString();
			}

			if (GetColumn().Precision < 0)
			{
				this.nudPrecision.Text = string.Empty;
			}
			else
			{
				this.nudPrecision.Text = GetColumn().Precision.ToString();
			}

			if (GetColumn().Scale < 0)
			{
				this.nudScale.Text = string.Empty;
			}
			else
			{
				this.nudScale.Text = GetColumn().Scale.ToString();
			}

			// 7. Nullable or primary key
			// no changes
		}

		/// <summary>
		/// Draws a one-pixel rule along the top of the one-pixel-high separator panel in the system
		/// dark-control colour.
		/// </summary>
		void OnFacesPanelBorderPaint(object sender, PaintEventArgs e)
		{
			Panel panel = sender as Panel;
			Pen pen = new Pen(SystemColors.ControlDark);
			e.Graphics.DrawLine(pen, 0, 0, panel.Width, 0);
		}

		void btnFacetsGroup_Click(object sender, EventArgs e)
		{
			ShowFacets();  
		}

		void ShowFacets()
		{
			_isFacesVisible = !_isFacesVisible;
			ReinitializeFacets();
		}


		/// <summary>
		/// Applies the current state rather than toggling it, so each call must follow a real
		/// change. The designer layout starts expanded, which is why LoadSetings calls this only to
		/// collapse.
		/// </summary>
		void ReinitializeFacets()
		{
			int delta =
				ShowCollapsingControl(_isFacesVisible, this.pnFacetsControls, this.btnFacetsGroup);

			this.pnFacets.Height += delta;
			if (_isFacesVisible) this.btnFacetsGroup.Text = "-";
			else this.btnFacetsGroup.Text = "+";
		}

		/// <summary>
		/// Example: with pnFacetsControls at 159 px, collapsing returns -155 and shrinks both the
		/// dialog's minimum height and its height by 155. Expanding returns +155 and raises only
		/// the minimum height, and the form then grows to meet that minimum.
		/// </summary>
		int ShowCollapsingControl(bool show, Panel panel, Button btn)
		{
			int deltaHeight;

			if (!show)
			{
				deltaHeight = -panel.Height + 4;
			}
			else
			{
				deltaHeight = panel.Height - 4;
			}

			panel.Enabled = show;
			panel.Visible = show;

			ComponentEditorForm dialog = GetBaseDialog;
			System.Drawing.Size minimumSize = dialog.MinimumSize;
			minimumSize.Height += deltaHeight;
			dialog.MinimumSize = minimumSize;
			if (deltaHeight < 0)
				dialog.Height += deltaHeight;

			btn.Refresh();

			return deltaHeight;
		}

		/// <summary>
		/// The key is named after the control's Name. A missing key or value leaves the state
		/// false, which collapses the panel. The value is cast to int, matching the integer that
		/// OnParentFormClosing writes.
		/// </summary>
		private void LoadSetings()
		{
			Microsoft.Win32.RegistryKey key = EditorHelper.GetRegistryKeyIfExists(this.Name);
			if (key != null)
			{
				object val = key.GetValue(FacetsVisibleRegistryKey);
				if (val != null)
				{
					_isFacesVisible = (int)val != 0;
				}
			}

			if (!_isFacesVisible)
			{
				ReinitializeFacets();
			}

		}

		/// <summary>
		/// FormClosing fires on any close, so the state is saved even when the dialog is cancelled.
		/// </summary>
		private void OnParentFormClosing(object sender, FormClosingEventArgs e)
		{
			Microsoft.Win32.RegistryKey key = EditorHelper.GetRegistryKey(this.Name);
			key.SetValue(FacetsVisibleRegistryKey, _isFacesVisible ? 1 : 0);
		}

		/// <summary>
		/// Alt+A with neither Shift nor Ctrl toggles the facets like the button does, matching the
		/// access key in the "F&amp;acets" label.
		/// </summary>
		private void OnParentFormKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Alt && !e.Shift && !e.Control)
			{
				switch (e.KeyCode)
				{
					case Keys.A:
						ShowFacets();
						break;
				}
			}
		}

		#endregion

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Its DataSource starts as the StorageColumn type for design-time binding and is replaced
		/// by the edited column in SetColumn.
		/// </summary>
		private System.Windows.Forms.BindingSource storageColumnBindingSource;
		private System.Windows.Forms.TextBox defaultValueTextBox;
		private System.Windows.Forms.TextBox tbName;
		private System.Windows.Forms.ComboBox cbType;
		private System.Windows.Forms.CheckBox nullableCheckBox;
		private System.Windows.Forms.CheckBox primaryKeyCheckBox;
		private System.Windows.Forms.Label defaultValueLabel;
		private System.Windows.Forms.ComboBox cbStoreGeneratedPattern;
		private System.Windows.Forms.Panel pnFacets;
		private System.Windows.Forms.Label lbFacets;
		private System.Windows.Forms.Button btnFacetsGroup;
		private System.Windows.Forms.Panel pnFacetsLine;
		private System.Windows.Forms.Panel pnFacetsControls;
		private System.Windows.Forms.NumericUpDown nudMaxLength;
		private System.Windows.Forms.NumericUpDown nudScale;
		private System.Windows.Forms.NumericUpDown nudPrecision;
		private System.Windows.Forms.Label lbScale;
		private System.Windows.Forms.CheckBox chkFixedLength;
		private System.Windows.Forms.CheckBox chkUnicode;
		private System.Windows.Forms.Label lbPrecision;
		private System.Windows.Forms.Label lbMaxLength;
		private System.Windows.Forms.TextBox tbCollation;
		private System.Windows.Forms.Label lbCollation;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.defaultValueLabel = new System.Windows.Forms.Label();
			this.defaultValueTextBox = new System.Windows.Forms.TextBox();
			this.tbName = new System.Windows.Forms.TextBox();
			this.cbType = new System.Windows.Forms.ComboBox();
			this.nullableCheckBox = new System.Windows.Forms.CheckBox();
			this.primaryKeyCheckBox = new System.Windows.Forms.CheckBox();
			this.cbStoreGeneratedPattern = new System.Windows.Forms.ComboBox();
			this.pnFacets = new System.Windows.Forms.Panel();
			this.lbFacets = new System.Windows.Forms.Label();
			this.btnFacetsGroup = new System.Windows.Forms.Button();
			this.pnFacetsLine = new System.Windows.Forms.Panel();
			this.pnFacetsControls = new System.Windows.Forms.Panel();
			this.tbCollation = new System.Windows.Forms.TextBox();
			this.lbCollation = new System.Windows.Forms.Label();
			this.nudMaxLength = new System.Windows.Forms.NumericUpDown();
			this.nudScale = new System.Windows.Forms.NumericUpDown();
			this.nudPrecision = new System.Windows.Forms.NumericUpDown();
			this.lbScale = new System.Windows.Forms.Label();
			this.chkFixedLength = new System.Windows.Forms.CheckBox();
			this.chkUnicode = new System.Windows.Forms.CheckBox();
			this.lbPrecision = new System.Windows.Forms.Label();
			this.lbMaxLength = new System.Windows.Forms.Label();
			this.storageColumnBindingSource = new System.Windows.Forms.BindingSource(this.components);
			System.Windows.Forms.Label nameLabel = new System.Windows.Forms.Label();
			System.Windows.Forms.Label typeLabel = new System.Windows.Forms.Label();
			System.Windows.Forms.Label lbStoreGeneratedPattern = new System.Windows.Forms.Label();
			this.pnFacets.SuspendLayout();
			this.pnFacetsControls.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudMaxLength)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPrecision)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.storageColumnBindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// nameLabel
			// 
			nameLabel.AutoSize = true;
			nameLabel.Location = new System.Drawing.Point(8, 15);
			nameLabel.Name = "nameLabel";
			nameLabel.Size = new System.Drawing.Size(38, 13);
			nameLabel.TabIndex = 1;
			nameLabel.Text = "&Name:";
			// 
			// typeLabel
			// 
			typeLabel.AutoSize = true;
			typeLabel.Location = new System.Drawing.Point(8, 43);
			typeLabel.Name = "typeLabel";
			typeLabel.Size = new System.Drawing.Size(35, 13);
			typeLabel.TabIndex = 3;
			typeLabel.Text = "&Type:";
			// 
			// lbStoreGeneratedPattern
			// 
			lbStoreGeneratedPattern.AutoSize = true;
			lbStoreGeneratedPattern.Location = new System.Drawing.Point(7, 124);
			lbStoreGeneratedPattern.Name = "lbStoreGeneratedPattern";
			lbStoreGeneratedPattern.Size = new System.Drawing.Size(91, 13);
			lbStoreGeneratedPattern.TabIndex = 7;
			lbStoreGeneratedPattern.Text = "&Store Generated:";
			// 
			// defaultValueLabel
			// 
			this.defaultValueLabel.AutoSize = true;
			this.defaultValueLabel.Location = new System.Drawing.Point(8, 152);
			this.defaultValueLabel.Name = "defaultValueLabel";
			this.defaultValueLabel.Size = new System.Drawing.Size(75, 13);
			this.defaultValueLabel.TabIndex = 9;
			this.defaultValueLabel.Text = "Default &Value:";
			// 
			// defaultValueTextBox
			// 
			this.defaultValueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.defaultValueTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.storageColumnBindingSource, "DefaultValue", true));
			this.defaultValueTextBox.Location = new System.Drawing.Point(104, 150);
			this.defaultValueTextBox.Name = "defaultValueTextBox";
			this.defaultValueTextBox.Size = new System.Drawing.Size(206, 21);
			this.defaultValueTextBox.TabIndex = 10;
			// 
			// tbName
			// 
			this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.tbName.Location = new System.Drawing.Point(104, 12);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(206, 21);
			this.tbName.TabIndex = 2;
			// 
			// cbType
			// 
			this.cbType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbType.Location = new System.Drawing.Point(104, 40);
			this.cbType.Name = "cbType";
			this.cbType.Size = new System.Drawing.Size(206, 21);
			this.cbType.TabIndex = 4;
			this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
			this.cbType.Leave += new System.EventHandler(this.cbType_Leave);
			// 
			// nullableCheckBox
			// 
			this.nullableCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.storageColumnBindingSource, "Nullable", true));
			this.nullableCheckBox.Location = new System.Drawing.Point(104, 69);
			this.nullableCheckBox.Name = "nullableCheckBox";
			this.nullableCheckBox.Size = new System.Drawing.Size(69, 24);
			this.nullableCheckBox.TabIndex = 5;
			this.nullableCheckBox.Text = "Nu&llable";
			this.nullableCheckBox.UseVisualStyleBackColor = true;
			// 
			// primaryKeyCheckBox
			// 
			this.primaryKeyCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.storageColumnBindingSource, "PrimaryKey", true));
			this.primaryKeyCheckBox.Location = new System.Drawing.Point(104, 92);
			this.primaryKeyCheckBox.Name = "primaryKeyCheckBox";
			this.primaryKeyCheckBox.Size = new System.Drawing.Size(78, 24);
			this.primaryKeyCheckBox.TabIndex = 6;
			this.primaryKeyCheckBox.Text = "&Entity Key";
			this.primaryKeyCheckBox.UseVisualStyleBackColor = true;
			this.primaryKeyCheckBox.CheckedChanged += new System.EventHandler(this.primaryKeyCheckBox_CheckedChanged);
			// 
			// cbStoreGeneratedPattern
			// 
			this.cbStoreGeneratedPattern.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbStoreGeneratedPattern.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.storageColumnBindingSource, "StoreGeneratedPattern", true));
			this.cbStoreGeneratedPattern.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbStoreGeneratedPattern.FormattingEnabled = true;
			this.cbStoreGeneratedPattern.Location = new System.Drawing.Point(104, 122);
			this.cbStoreGeneratedPattern.Name = "cbStoreGeneratedPattern";
			this.cbStoreGeneratedPattern.Size = new System.Drawing.Size(206, 21);
			this.cbStoreGeneratedPattern.TabIndex = 8;
			// 
			// pnFacets
			// 
			this.pnFacets.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pnFacets.Controls.Add(this.lbFacets);
			this.pnFacets.Controls.Add(this.btnFacetsGroup);
			this.pnFacets.Controls.Add(this.pnFacetsLine);
			this.pnFacets.Controls.Add(this.pnFacetsControls);
			this.pnFacets.Location = new System.Drawing.Point(1, 183);
			this.pnFacets.Name = "pnFacets";
			this.pnFacets.Size = new System.Drawing.Size(319, 176);
			this.pnFacets.TabIndex = 13;
			// 
			// lbFacets
			// 
			this.lbFacets.AutoSize = true;
			this.lbFacets.Location = new System.Drawing.Point(29, 3);
			this.lbFacets.Name = "lbFacets";
			this.lbFacets.Size = new System.Drawing.Size(39, 13);
			this.lbFacets.TabIndex = 1;
			this.lbFacets.Text = "F&acets";
			// 
			// btnFacetsGroup
			// 
			this.btnFacetsGroup.UseCompatibleTextRendering = true;
			this.btnFacetsGroup.Location = new System.Drawing.Point(9, 2);
			this.btnFacetsGroup.Name = "btnFacetsGroup";
			this.btnFacetsGroup.Size = new System.Drawing.Size(16, 16);
			this.btnFacetsGroup.TabIndex = 1;
			this.btnFacetsGroup.Text = "-";
			this.btnFacetsGroup.UseVisualStyleBackColor = true;
			this.btnFacetsGroup.Click += new System.EventHandler(this.btnFacetsGroup_Click);
			// 
			// pnFacetsLine
			// 
			this.pnFacetsLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pnFacetsLine.ForeColor = System.Drawing.SystemColors.ControlText;
			this.pnFacetsLine.Location = new System.Drawing.Point(71, 10);
			this.pnFacetsLine.Name = "pnFacetsLine";
			this.pnFacetsLine.Size = new System.Drawing.Size(241, 1);
			this.pnFacetsLine.TabIndex = 45;
			this.pnFacetsLine.Paint += new System.Windows.Forms.PaintEventHandler(this.OnFacesPanelBorderPaint);
			// 
			// pnFacetsControls
			// 
			this.pnFacetsControls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pnFacetsControls.Controls.Add(this.tbCollation);
			this.pnFacetsControls.Controls.Add(this.lbCollation);
			this.pnFacetsControls.Controls.Add(this.nudMaxLength);
			this.pnFacetsControls.Controls.Add(this.nudScale);
			this.pnFacetsControls.Controls.Add(this.nudPrecision);
			this.pnFacetsControls.Controls.Add(this.lbScale);
			this.pnFacetsControls.Controls.Add(this.chkFixedLength);
			this.pnFacetsControls.Controls.Add(this.chkUnicode);
			this.pnFacetsControls.Controls.Add(this.lbPrecision);
			this.pnFacetsControls.Controls.Add(this.lbMaxLength);
			this.pnFacetsControls.Location = new System.Drawing.Point(0, 17);
			this.pnFacetsControls.Name = "pnFacetsControls";
			this.pnFacetsControls.Size = new System.Drawing.Size(316, 159);
			this.pnFacetsControls.TabIndex = 46;
			// 
			// tbCollation
			// 
			this.tbCollation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.tbCollation.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.storageColumnBindingSource, "Collation", true));
			this.tbCollation.Location = new System.Drawing.Point(103, 33);
			this.tbCollation.Name = "tbCollation";
			this.tbCollation.Size = new System.Drawing.Size(206, 21);
			this.tbCollation.TabIndex = 5;
			// 
			// lbCollation
			// 
			this.lbCollation.AutoSize = true;
			this.lbCollation.Location = new System.Drawing.Point(8, 35);
			this.lbCollation.Name = "lbCollation";
			this.lbCollation.Size = new System.Drawing.Size(52, 13);
			this.lbCollation.TabIndex = 4;
			this.lbCollation.Text = "&Collation:";
			// 
			// nudMaxLength
			// 
			this.nudMaxLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.nudMaxLength.Location = new System.Drawing.Point(103, 7);
			this.nudMaxLength.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
			this.nudMaxLength.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
			this.nudMaxLength.Name = "nudMaxLength";
			this.nudMaxLength.Size = new System.Drawing.Size(206, 21);
			this.nudMaxLength.TabIndex = 3;
			// 
			// nudScale
			// 
			this.nudScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.nudScale.Location = new System.Drawing.Point(103, 135);
			this.nudScale.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
			this.nudScale.Name = "nudScale";
			this.nudScale.Size = new System.Drawing.Size(206, 21);
			this.nudScale.TabIndex = 11;
			// 
			// nudPrecision
			// 
			this.nudPrecision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.nudPrecision.Location = new System.Drawing.Point(103, 109);
			this.nudPrecision.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
			this.nudPrecision.Name = "nudPrecision";
			this.nudPrecision.Size = new System.Drawing.Size(206, 21);
			this.nudPrecision.TabIndex = 9;
			// 
			// lbScale
			// 
			this.lbScale.AutoSize = true;
			this.lbScale.Location = new System.Drawing.Point(8, 139);
			this.lbScale.Name = "lbScale";
			this.lbScale.Size = new System.Drawing.Size(36, 13);
			this.lbScale.TabIndex = 10;
			this.lbScale.Text = "Scale&:";
			// 
			// chkFixedLength
			// 
			this.chkFixedLength.AutoSize = true;
			this.chkFixedLength.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.storageColumnBindingSource, "FixedLength", true));
			this.chkFixedLength.Location = new System.Drawing.Point(103, 84);
			this.chkFixedLength.Name = "chkFixedLength";
			this.chkFixedLength.Size = new System.Drawing.Size(88, 17);
			this.chkFixedLength.TabIndex = 7;
			this.chkFixedLength.Text = "&Fixed Length";
			this.chkFixedLength.UseVisualStyleBackColor = true;
			// 
			// chkUnicode
			// 
			this.chkUnicode.AutoSize = true;
			this.chkUnicode.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.storageColumnBindingSource, "Unicode", true));
			this.chkUnicode.Location = new System.Drawing.Point(103, 60);
			this.chkUnicode.Name = "chkUnicode";
			this.chkUnicode.Size = new System.Drawing.Size(64, 17);
			this.chkUnicode.TabIndex = 6;
			this.chkUnicode.Text = "Unicod&e";
			this.chkUnicode.UseVisualStyleBackColor = true;
			// 
			// lbPrecision
			// 
			this.lbPrecision.AutoSize = true;
			this.lbPrecision.Location = new System.Drawing.Point(8, 111);
			this.lbPrecision.Name = "lbPrecision";
			this.lbPrecision.Size = new System.Drawing.Size(53, 13);
			this.lbPrecision.TabIndex = 8;
			this.lbPrecision.Text = "&Precision:";
			// 
			// lbMaxLength
			// 
			this.lbMaxLength.AutoSize = true;
			this.lbMaxLength.Location = new System.Drawing.Point(8, 9);
			this.lbMaxLength.Name = "lbMaxLength";
			this.lbMaxLength.Size = new System.Drawing.Size(67, 13);
			this.lbMaxLength.TabIndex = 2;
			this.lbMaxLength.Text = "&Max Length:";
			// 
			// storageColumnBindingSource
			// 
			this.storageColumnBindingSource.DataSource = typeof(StorageColumn);
			// 
			// ColumnFrame
			// 
			this.Controls.Add(this.pnFacets);
			this.Controls.Add(this.cbStoreGeneratedPattern);
			this.Controls.Add(lbStoreGeneratedPattern);
			this.Controls.Add(this.nullableCheckBox);
			this.Controls.Add(this.primaryKeyCheckBox);
			this.Controls.Add(this.cbType);
			this.Controls.Add(this.defaultValueTextBox);
			this.Controls.Add(this.tbName);
			this.Controls.Add(typeLabel);
			this.Controls.Add(this.defaultValueLabel);
			this.Controls.Add(nameLabel);
			this.HelpKeyword = HelpKeywords.StorageColumnEditor;
			this.Name = "ColumnFrame";
			this.Size = new System.Drawing.Size(320, 365);
			this.ParentChanged += new System.EventHandler(this.StorageColumnFrame_ParentChanged);
			this.pnFacets.ResumeLayout(false);
			this.pnFacets.PerformLayout();
			this.pnFacetsControls.ResumeLayout(false);
			this.pnFacetsControls.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudMaxLength)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPrecision)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.storageColumnBindingSource)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
