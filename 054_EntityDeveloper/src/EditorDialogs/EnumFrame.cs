/*
 * Edits an enum type: its name, access, underlying type, flag and external settings in plain
 * controls, and its members in a virtual-mode grid. On Load the controls are filled from enumType,
 * and the grid gets one row per member plus a trailing new row. The grid reads cells through
 * CellValueNeeded and writes edits through CellValuePushed straight into enumType.Members. Each
 * row's edits are grouped in an undo transaction that is committed when the row is validated or
 * left, and rolled back when the row edit is cancelled. The header fields reach the model only
 * when AcceptChanges is called. EnumType or EnumTypeMember must be set before Load.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using DevExpress.XtraBars;
using static Devart.Shell.ServiceManager;
using Devart.Ole.UndoManager;
using System.Drawing;


namespace EntityDeveloper.EditorDialogs
{
	public class EnumFrame : BaseDialogFrame
	{
		#region Fields

		private EnumType enumType;
		private EnumTypeMember enumTypeMember;
		/// <summary>
		/// Member prepared for the grid's new row; it joins Members on the first value pushed into
		/// that row.
		/// </summary>
		private EnumTypeMember newMember;
		/// <summary>
		/// Undo transaction covering the edits of the row being edited; it is null between rows.
		/// </summary>
		private IOleParentUndoUnit transaction;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		protected System.Windows.Forms.TextBox tbName;
		protected System.Windows.Forms.Label lbAccess;
		protected System.Windows.Forms.ComboBox cbAccess;
		protected System.Windows.Forms.Label lbUnderlyingType;
		protected System.Windows.Forms.ComboBox cbUnderlyingType;
		protected System.Windows.Forms.CheckBox cbIsFlag;
		protected System.Windows.Forms.CheckBox chkExternal;
		protected System.Windows.Forms.Label lbMembers;
		protected System.Windows.Forms.DataGridView gridMembers;
		private System.Windows.Forms.DataGridViewTextBoxColumn colName;
		private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
		private DevExpress.XtraBars.BarManager barContextProperty;
		private DevExpress.XtraBars.BarButtonItem btAdd;
		private DevExpress.XtraBars.BarButtonItem btDelete;
		private DevExpress.XtraBars.PopupMenu popupMenu;

		#endregion

		public EnumFrame()
			: base("Enum Type Editor")
		{
			InitializeComponent();
			// Mono's grid raises no RowValidated: a row's edit is committed when the row is left.
			gridMembers.RowLeave += gridMembers_RowValidated;

			// The boxed ClassAccess values themselves are the items, so SelectedItem can be
			// assigned from and cast back to the enum directly.
			foreach (object accessItem in Enum.GetValues(typeof(ClassAccess)))
				cbAccess.Items.Add(accessItem);
			// Type names are shown without the "System." prefix, so System.Int32 appears as
			// "Int32". AcceptChanges maps the selection back by index, so the item order matches
			// EnumUnderlyingTypeConverter.Values.
			cbUnderlyingType.Items.AddRange(EnumUnderlyingTypeConverter.Values.Select(i => i.ToString().Replace("System.", "")).ToArray());
			this.HelpKeyword = HelpKeywords.EnumTypeEditor;
		}

		#region Properties

		public EnumType EnumType
		{
			get { return enumType; }
			set { enumType = value; }
		}

		/// <summary>
		/// Setting a member also makes its parent enum the edited type, so the frame can be opened
		/// from a member.
		/// </summary>
		public EnumTypeMember EnumTypeMember
		{
			get { return enumTypeMember; }
			set
			{
				enumTypeMember = value;

				if (value != null)
					enumType = value.ParentEnum;
			}
		}

		#endregion

		#region ChildControls Events

		private void EnumFrame_Load(object sender, EventArgs e)
		{
			InitControlsValues();
		}

		#endregion //ChildControls Events

		#region Methods

		protected virtual void InitControlsValues()
		{
			tbName.Text = enumType.Name;
			cbAccess.SelectedItem = enumType.Access;
			cbUnderlyingType.SelectedItem = enumType.UnderlyingType.ToString().Replace("System.", "");
			cbIsFlag.Checked = enumType.IsFlag;
			chkExternal.Checked = enumType.IsExternal;

			// The extra row is the grid's new row. For example, 3 members give RowCount 4, and row
			// index 3 is the new row.
			gridMembers.RowCount = enumType.Members.Count + 1;

			// Set selection
			if (enumTypeMember != null)
			{
				int index = enumType.Members.IndexOf(enumTypeMember);
				if (index > -1)
				{
					// Makes the given member's row current at load; form_Shown later moves focus
					// to the grid.
					gridMembers.CurrentCell = gridMembers.Rows[index].Cells[0];
				}
			}
		}

		public override void AcceptChanges()
		{
			// The name is validated and set first; if it is rejected the exception leaves the
			// other fields unassigned.
			CheckPropertyFromTextBox(enumType, "Name", this.tbName, null);

			enumType.Access = (ClassAccess)cbAccess.SelectedItem;
			// The combo box index picks the matching entry in the converter's value list.
			enumType.UnderlyingType = EnumUnderlyingTypeConverter.Values[cbUnderlyingType.SelectedIndex];
			enumType.IsFlag = cbIsFlag.Checked;
			enumType.IsExternal = chkExternal.Checked;
		}

		#endregion //Methods

		#region Grid Events

		private void gridMembers_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// Rows at or past the member count are the new row and stay blank.
			if (e.RowIndex >= enumType.Members.Count)
				return;

			var member = enumType.Members[e.RowIndex];

			switch (e.ColumnIndex)
			{
				case 0: e.Value = member.Name;
					break;
				case 1:
					e.Value = member.Value;
					break;
			}
		}

		private void gridMembers_CellValuePushed(object sender, System.Windows.Forms.DataGridViewCellValueEventArgs e)
		{
			// The first pushed cell of a row opens the transaction, and later cells of the same
			// row join it.
			if (transaction == null)
				transaction = Services.GetUndoHelper(Model).StartTransaction("");

			EnumTypeMember member;
			// A push into the new row adds a member. A fresh one is created when none is prepared
			// or the prepared one was already added by an earlier row.
			if (e.RowIndex == enumType.Members.Count)
			{
				// Mono's grid raises no NewRowNeeded when its new row is entered, so the member is prepared here.
				if (newMember == null || enumType.Members.Contains(newMember))
					gridMembers_NewRowNeeded(sender, null);
				enumType.Members.Add(newMember);
				member = newMember;
			}
			else
			{
				member = enumType.Members[e.RowIndex];
			}

			try
			{
				switch (e.ColumnIndex)
				{
					case 0:
						member.Name = (string)e.Value;
						break;
					case 1:
						member.Value = e.Value as string;
						break;
				}
			}
			catch (Exception ex)
			{
				// The rejected name or value is reported and editing continues with the
				// transaction still open.
				Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, ex);
			}
		}

		private void gridMembers_CancelRowEdit(object sender, QuestionEventArgs e)
		{
			if (transaction != null)
			{
				// Undoes what the cancelled row's transaction recorded.
				Services.GetUndoHelper(Model).Rollback(transaction);
				transaction = null;
			}
		}

		private void gridMembers_RowValidated(object sender, DataGridViewCellEventArgs e)
		{
			if (transaction != null)
			{
				// Closes the row's transaction as one undo step.
				Services.GetUndoHelper(Model).Commit(transaction);
				transaction = null;
			}
		}

		#endregion


		public override Documentation Documentation
		{
			get { return enumType.Documentation; }
		}

		private void gridMembers_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			// Mono's grid removes rows of its own, and is left with none: its new row while it makes its handle
			// (before Load fills it), and all rows when the closed editor disposes it. Those remove no members.
			if (gridMembers.Rows.Count == 0)
				return;
			// Remove from the bottom to the top so the displayed index
			// will normally match the index used to delete from the collection
			for (int i = e.RowCount + e.RowIndex - 1; i >= e.RowIndex; i--)
			{
				// Indexes past the member count, such as the new row, have no member. Removing
				// rows 1–2 (RowIndex 1, RowCount 2) deletes index 2 and then index 1.
				if (i < enumType.Members.Count)
					enumType.Members.RemoveAt(i);
			}
		}

		private void EnumFrame_ParentChanged(object sender, EventArgs e)
		{
			// Subscribes to Shown on whichever form the frame is placed in.
			Form f = FindForm();
			if (f != null)
			{
				f.Shown += new EventHandler(form_Shown);
			}
		}

		private void form_Shown(object sender, EventArgs e)
		{
			if (enumTypeMember != null)
			{
				// Focus selected row
				gridMembers.Focus();
			}
		}

		private void gridMembers_NewRowNeeded(object sender, DataGridViewRowEventArgs e)
		{
			// Creates a member parented to the enum, with a generated name; it is not yet in
			// Members.
			newMember = Model.CreateNewEnumTypeMember();
			newMember.ParentEnum = enumType;
			newMember.Name = NamesValidator.GetNewEnumTypeMemberName(enumType);
		}

		private void btAdd_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// Moves to the last row, which is the new row, so the next assignment lands there.
			gridMembers.CurrentCell = gridMembers.Rows[gridMembers.Rows.Count - 1].Cells[0];

			// Setting the value pushes the generated name through CellValuePushed, which adds the
			// member. RowCount then grows so that a fresh new row follows.
			gridMembers.Rows[gridMembers.NewRowIndex].Cells[0].Value = NamesValidator.GetNewEnumTypeMemberName(enumType);

			gridMembers.RowCount += 1;
		}

		private void btDelete_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Each removal raises RowsRemoved, which deletes the matching member; the new row is
			// skipped.
			foreach (DataGridViewRow dgr in gridMembers.SelectedRows)
			{
				if (!dgr.IsNewRow)
					gridMembers.Rows.Remove(dgr);
			}
		}

		private void gridMembers_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// A right-click makes the clicked cell current, which with full-row selection selects
			// its row for the popup menu's Delete.
			if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.ColumnIndex >= 0)
				gridMembers.CurrentCell = gridMembers.Rows[e.RowIndex].Cells[e.ColumnIndex];
		}

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The grid runs in VirtualMode, so its cells come only from the CellValue handlers, and
		/// popupMenu is attached as its context menu.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.lbUnderlyingType = new System.Windows.Forms.Label();
			this.lbAccess = new System.Windows.Forms.Label();
			this.cbAccess = new System.Windows.Forms.ComboBox();
			this.cbUnderlyingType = new System.Windows.Forms.ComboBox();
			this.cbIsFlag = new System.Windows.Forms.CheckBox();
			this.lbMembers = new System.Windows.Forms.Label();
			this.gridMembers = new System.Windows.Forms.DataGridView();
			this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.barContextProperty = new DevExpress.XtraBars.BarManager(this.components);
			this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
			this.btAdd = new DevExpress.XtraBars.BarButtonItem();
			this.btDelete = new DevExpress.XtraBars.BarButtonItem();
			this.chkExternal = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.gridMembers)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barContextProperty)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(38, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "&Name:";
			// 
			// tbName
			// 
			this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbName.Location = new System.Drawing.Point(104, 12);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(184, 21);
			this.tbName.TabIndex = 1;
			// 
			// lbUnderlyingType
			// 
			this.lbUnderlyingType.AutoSize = true;
			this.lbUnderlyingType.Location = new System.Drawing.Point(9, 69);
			this.lbUnderlyingType.Name = "label2";
			this.lbUnderlyingType.Size = new System.Drawing.Size(89, 13);
			this.lbUnderlyingType.TabIndex = 4;
			this.lbUnderlyingType.Text = "&Underlying Type:";
			// 
			// lbAccess
			// 
			this.lbAccess.AutoSize = true;
			this.lbAccess.Location = new System.Drawing.Point(9, 42);
			this.lbAccess.Name = "lbAccess";
			this.lbAccess.Size = new System.Drawing.Size(44, 13);
			this.lbAccess.TabIndex = 2;
			this.lbAccess.Text = "&Access:";
			// 
			// cbAccess
			// 
			this.cbAccess.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbAccess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAccess.FormattingEnabled = true;
			this.cbAccess.Location = new System.Drawing.Point(104, 39);
			this.cbAccess.Name = "cbAccess";
			this.cbAccess.Size = new System.Drawing.Size(184, 21);
			this.cbAccess.TabIndex = 3;
			// 
			// cbUnderlyingType
			// 
			this.cbUnderlyingType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbUnderlyingType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbUnderlyingType.FormattingEnabled = true;
			this.cbUnderlyingType.Location = new System.Drawing.Point(104, 66);
			this.cbUnderlyingType.Name = "cbUnderlyingType";
			this.cbUnderlyingType.Size = new System.Drawing.Size(184, 21);
			this.cbUnderlyingType.TabIndex = 5;
			// 
			// cbIsFlag
			// 
			this.cbIsFlag.AutoSize = true;
			this.cbIsFlag.Location = new System.Drawing.Point(104, 94);
			this.cbIsFlag.Name = "cbIsFlag";
			this.cbIsFlag.Size = new System.Drawing.Size(58, 17);
			this.cbIsFlag.TabIndex = 6;
			this.cbIsFlag.Text = "Is &Flag";
			this.cbIsFlag.UseVisualStyleBackColor = true;
			// 
			// lbMembers
			// 
			this.lbMembers.AutoSize = true;
			this.lbMembers.Location = new System.Drawing.Point(9, 134);
			this.lbMembers.Name = "label3";
			this.lbMembers.Size = new System.Drawing.Size(54, 13);
			this.lbMembers.TabIndex = 8;
			this.lbMembers.Text = "&Members:";
			// 
			// gridMembers
			// 
			this.gridMembers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridMembers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.gridMembers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.colName,
				this.colValue});
			this.gridMembers.Location = new System.Drawing.Point(12, 153);
			this.gridMembers.Name = "gridMembers";
			this.barContextProperty.SetPopupContextMenu(this.gridMembers, this.popupMenu);
			this.gridMembers.RowHeadersVisible = false;
			this.gridMembers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.gridMembers.Size = new System.Drawing.Size(276, 150);
			this.gridMembers.TabIndex = 9;
			this.gridMembers.VirtualMode = true;
			this.gridMembers.CancelRowEdit += new System.Windows.Forms.QuestionEventHandler(this.gridMembers_CancelRowEdit);
			this.gridMembers.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridMembers_CellMouseClick);
			this.gridMembers.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.gridMembers_CellValueNeeded);
			this.gridMembers.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.gridMembers_CellValuePushed);
			this.gridMembers.NewRowNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.gridMembers_NewRowNeeded);
			this.gridMembers.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.gridMembers_RowsRemoved);
			this.gridMembers.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridMembers_RowValidated);
			// 
			// colName
			// 
			this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colName.HeaderText = "Name";
			this.colName.Name = "colName";
			// 
			// colValue
			// 
			this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colValue.HeaderText = "Value (optional)";
			this.colValue.Name = "colValue";
			// 
			// barContextProperty
			// 
			this.barContextProperty.AllowCustomization = false;
			this.barContextProperty.DockingEnabled = false;
			this.barContextProperty.Form = this;
			this.barContextProperty.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
				this.btAdd,
				this.btDelete});
			this.barContextProperty.MaxItemId = 13;
			this.barContextProperty.UseAltKeyForMenu = false;
			this.barContextProperty.UseF10KeyForMenu = false;
			// 
			// popupMenu
			// 
			this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(this.btAdd),
				new DevExpress.XtraBars.LinkPersistInfo(this.btDelete)});
			this.popupMenu.Manager = this.barContextProperty;
			this.popupMenu.Name = "popupMenu";
			// 
			// btAdd
			// 
			this.btAdd.Caption = "&Add Member";
			this.btAdd.Glyph = EntityDeveloper.Properties.Resources.NewProperty;
			this.btAdd.Id = 10;
			this.btAdd.Name = "btAdd";
			this.btAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAdd_ItemClick);
			// 
			// btDelete
			// 
			this.btDelete.Caption = "&Delete Member";
			this.btDelete.Glyph = EntityDeveloper.Properties.Resources.DeleteProperty;
			this.btDelete.Id = 11;
			this.btDelete.Name = "btDelete";
			this.btDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btDelete_ItemClick);
			// 
			// chkExternal
			// 
			this.chkExternal.AutoSize = true;
			this.chkExternal.Location = new System.Drawing.Point(104, 115);
			this.chkExternal.Name = "chkExternal";
			this.chkExternal.Size = new System.Drawing.Size(78, 17);
			this.chkExternal.TabIndex = 7;
			this.chkExternal.Text = "Is &External";
			this.chkExternal.UseVisualStyleBackColor = true;
			// 
			// EnumFrame
			// 
			this.Controls.Add(this.gridMembers);
			this.Controls.Add(this.lbMembers);
			this.Controls.Add(this.chkExternal);
			this.Controls.Add(this.cbIsFlag);
			this.Controls.Add(this.cbUnderlyingType);
			this.Controls.Add(this.lbAccess);
			this.Controls.Add(this.cbAccess);
			this.Controls.Add(this.lbUnderlyingType);
			this.Controls.Add(this.tbName);
			this.Controls.Add(this.label1);
			this.Name = "EnumFrame";
			this.Size = new System.Drawing.Size(300, 313);
			this.Load += new System.EventHandler(this.EnumFrame_Load);
			this.ParentChanged += new System.EventHandler(this.EnumFrame_ParentChanged);
			((System.ComponentModel.ISupportInitialize)(this.gridMembers)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barContextProperty)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

	}
}
