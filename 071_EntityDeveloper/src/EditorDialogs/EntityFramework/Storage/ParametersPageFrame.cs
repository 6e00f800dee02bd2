/*
 * Edits a caller's Collection<StorageParameter> handed to ShowParameters, mirroring it in a list
 * view whose item order matches the collection. Selecting an item copies that parameter's
 * primitive type, direction and value into the editors. The change handlers then write back to the
 * same parameter object, and type, direction, name and list changes set the flag read through
 * Modified. The loadingParam flag makes handlers and DisplayValue return early while
 * ShowParameters fills the controls. Add, remove, move and rename update the collection and the
 * list together, so one index from SelectedParamIndex addresses both.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Devart.Shell.Utils;
using static Devart.Shell.ServiceManager;
using System.Linq;

using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;

#endregion

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
	internal class ParametersPageFrame : BaseDialogFrame
	{
		private const string PARAM_NAME = "Parameter";
		private const string PARAM_EXISTS = "Parameter with name '{0}' already exists.";

		private System.Windows.Forms.Button btMoveDown;
		private System.Windows.Forms.Button btMoveUp;
		public System.Windows.Forms.ListView lvParameters;
		private System.Windows.Forms.ColumnHeader columnHeader1;

		protected System.Windows.Forms.Button btRemove;
		protected System.Windows.Forms.Button btAdd;
		protected System.Windows.Forms.Label lbParameterName;
		protected System.Windows.Forms.GroupBox pnTop;
		protected System.Windows.Forms.Label lbNoteText;
		protected System.Windows.Forms.Label lbNote;
		protected System.Windows.Forms.CheckBox cbNull;
		protected System.Windows.Forms.Label lbValue;
		private System.Windows.Forms.Label lbDataType;
		protected System.Windows.Forms.Label lbDirection;
		protected System.Windows.Forms.TextBox edValue;
		protected System.Windows.Forms.ComboBox cbDirection;
		private System.Windows.Forms.ComboBox cbDataType;
		private System.Windows.Forms.ContextMenu cmParameters;
		private System.Windows.Forms.MenuItem miAdd;
		private System.Windows.Forms.MenuItem miEdit;
		private System.Windows.Forms.MenuItem miRemove;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem miMoveUp;
		private System.Windows.Forms.MenuItem miMoveDown;

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ImageList images;

		/// <summary>
		/// The caller's collection, edited in place; it is null until ShowParameters runs, and the
		/// indexer returns null in that state.
		/// </summary>
		private Collection<StorageParameter> parameters;

		private System.Windows.Forms.GroupBox pnValue;
			
		protected bool loadingParam;
		protected bool modified;

		public ParametersPageFrame()
		{
			InitializeComponent();

			modified=false;
		}

		/// <summary>
		/// Must be called before any editing, since the handlers dereference parameters and the
		/// Model's ManifestProvider.
		/// </summary>
		public void ShowParameters(Collection<StorageParameter> parameters)
		{
			this.parameters = parameters;

			try
			{
				loadingParam = true;
				modified = false;

				foreach (StorageParameter parameter in parameters)
				{
					// Resolves a missing primitive type from Type, Precision and Scale so that
					// cbDataType can find it later through IndexOf.
					if (parameter.StoragePrimitiveType == null)
					{
						parameter.StoragePrimitiveType = ((EntityContextModel)Model).ManifestProvider.GetEdmPrimitiveType(parameter.Type,
							parameter.Precision, parameter.Scale);
					}
				}

				// The combo lists are filled only on the first call and reused on later ones.
				if (cbDirection.Items.Count == 0)
				{
					foreach (string item in ParameterDirectionConverter.Strings)
						cbDirection.Items.Add(item);
				}

				if (((EntityContextModel)Model).ManifestProvider != null && cbDataType.Items.Count == 0)
				{
					foreach (StoragePrimitiveType item in ((EntityContextModel)Model).ManifestProvider.EdmPrimitiveTypes.OrderBy(o => o.Name))
						cbDataType.Items.Add(item);
				}

				lvParameters.Items.Clear();

				ListViewItem li;
				foreach (StorageParameter parameter in parameters)
				{
					li = lvParameters.Items.Add(parameter.Name);
					li.Tag = parameter;
				}

				// The flag is cleared before selecting index 0, so the SelectedIndexChanged
				// handler goes on to display that parameter.
				loadingParam = false;
				if (lvParameters.Items.Count > 0)
				{
					SelectedParamIndex = 0;
				}
			}
			finally
			{
				// Runs even when loading throws: with no parameters, the editors are cleared and
				// greyed out.
				if (parameters.Count == 0)
					DisableControls();
				else
					EnableControls();
			}
		}

		#region Standard designer code
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) 
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParametersPageFrame));
			this.btMoveDown = new System.Windows.Forms.Button();
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.btMoveUp = new System.Windows.Forms.Button();
			this.lvParameters = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.btRemove = new System.Windows.Forms.Button();
			this.btAdd = new System.Windows.Forms.Button();
			this.lbParameterName = new System.Windows.Forms.Label();
			this.pnTop = new System.Windows.Forms.GroupBox();
			this.cbDirection = new System.Windows.Forms.ComboBox();
			this.cbDataType = new System.Windows.Forms.ComboBox();
			this.lbDataType = new System.Windows.Forms.Label();
			this.lbDirection = new System.Windows.Forms.Label();
			this.cbNull = new System.Windows.Forms.CheckBox();
			this.edValue = new System.Windows.Forms.TextBox();
			this.lbValue = new System.Windows.Forms.Label();
			this.cmParameters = new System.Windows.Forms.ContextMenu();
			this.miAdd = new System.Windows.Forms.MenuItem();
			this.miEdit = new System.Windows.Forms.MenuItem();
			this.miRemove = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.miMoveUp = new System.Windows.Forms.MenuItem();
			this.miMoveDown = new System.Windows.Forms.MenuItem();
			this.pnValue = new System.Windows.Forms.GroupBox();
			this.lbNoteText = new System.Windows.Forms.Label();
			this.lbNote = new System.Windows.Forms.Label();
			this.pnTop.SuspendLayout();
			this.pnValue.SuspendLayout();
			this.SuspendLayout();
			// 
			// btMoveDown
			// 
			this.btMoveDown.Enabled = false;
			this.btMoveDown.ImageIndex = 1;
			this.btMoveDown.ImageList = this.images;
			this.btMoveDown.Location = new System.Drawing.Point(166, 52);
			this.btMoveDown.Name = "btMoveDown";
			this.btMoveDown.Size = new System.Drawing.Size(23, 23);
			this.btMoveDown.TabIndex = 3;
			this.btMoveDown.TabStop = false;
			this.btMoveDown.Click += new System.EventHandler(this.btMoveDown_Click);
			// 
			// images
			// 
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Magenta;
			this.images.Images.SetKeyName(0, "");
			this.images.Images.SetKeyName(1, "");
			// 
			// btMoveUp
			// 
			this.btMoveUp.Enabled = false;
			this.btMoveUp.ImageIndex = 0;
			this.btMoveUp.ImageList = this.images;
			this.btMoveUp.Location = new System.Drawing.Point(166, 24);
			this.btMoveUp.Name = "btMoveUp";
			this.btMoveUp.Size = new System.Drawing.Size(23, 23);
			this.btMoveUp.TabIndex = 2;
			this.btMoveUp.TabStop = false;
			this.btMoveUp.Click += new System.EventHandler(this.btMoveUp_Click);
			// 
			// lvParameters
			// 
			this.lvParameters.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lvParameters.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1});
			this.lvParameters.FullRowSelect = true;
			this.lvParameters.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvParameters.HideSelection = false;
			this.lvParameters.LabelEdit = true;
			this.lvParameters.Location = new System.Drawing.Point(8, 24);
			this.lvParameters.MultiSelect = false;
			this.lvParameters.Name = "lvParameters";
			this.lvParameters.Size = new System.Drawing.Size(152, 213);
			this.lvParameters.TabIndex = 1;
			this.lvParameters.UseCompatibleStateImageBehavior = false;
			this.lvParameters.View = System.Windows.Forms.View.Details;
			this.lvParameters.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvParameters_AfterLabelEdit);
			this.lvParameters.SelectedIndexChanged += new System.EventHandler(this.lvParameters_SelectedIndexChanged);
			this.lvParameters.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvParameters_MouseUp);
			this.lvParameters.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvParameters_KeyUp);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Parameter Name";
			this.columnHeader1.Width = 148;
			// 
			// btRemove
			// 
			this.btRemove.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btRemove.BackColor = System.Drawing.SystemColors.Control;
			this.btRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btRemove.Location = new System.Drawing.Point(87, 247);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(73, 23);
			this.btRemove.TabIndex = 5;
			this.btRemove.Text = "&Remove";
			this.btRemove.UseVisualStyleBackColor = false;
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// btAdd
			// 
			this.btAdd.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btAdd.BackColor = System.Drawing.SystemColors.Control;
			this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btAdd.Location = new System.Drawing.Point(8, 247);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(73, 23);
			this.btAdd.TabIndex = 4;
			this.btAdd.Text = "&Add";
			this.btAdd.UseVisualStyleBackColor = false;
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// lbParameterName
			// 
			this.lbParameterName.AutoSize = true;
			this.lbParameterName.Location = new System.Drawing.Point(8, 8);
			this.lbParameterName.Name = "lbParameterName";
			this.lbParameterName.Size = new System.Drawing.Size(87, 13);
			this.lbParameterName.TabIndex = 0;
			this.lbParameterName.Text = "&Parameter Name";
			// 
			// pnTop
			// 
			this.pnTop.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pnTop.Controls.Add(this.cbDirection);
			this.pnTop.Controls.Add(this.cbDataType);
			this.pnTop.Controls.Add(this.lbDataType);
			this.pnTop.Controls.Add(this.lbDirection);
			this.pnTop.Location = new System.Drawing.Point(196, 18);
			this.pnTop.Name = "pnTop";
			this.pnTop.Size = new System.Drawing.Size(429, 116);
			this.pnTop.TabIndex = 6;
			this.pnTop.TabStop = false;
			// 
			// cbDirection
			// 
			this.cbDirection.AutoSize = true;
			this.cbDirection.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cbDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDirection.DropDownWidth = 72;
			this.cbDirection.Location = new System.Drawing.Point(9, 80);
			this.cbDirection.Name = "cbDirection";
			this.cbDirection.Size = new System.Drawing.Size(183, 21);
			this.cbDirection.TabIndex = 4;
			this.cbDirection.SelectedIndexChanged += new System.EventHandler(this.cbDirection_SelectedIndexChanged);
			// 
			// cbDataType
			// 
			this.cbDataType.AutoSize = true;
			this.cbDataType.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDataType.DropDownWidth = 182;
			this.cbDataType.Location = new System.Drawing.Point(8, 31);
			this.cbDataType.Name = "cbDataType";
			this.cbDataType.Size = new System.Drawing.Size(184, 21);
			this.cbDataType.TabIndex = 2;
			this.cbDataType.SelectedIndexChanged += new System.EventHandler(this.cbDataType_SelectedIndexChanged);
			// 
			// lbDataType
			// 
			this.lbDataType.AutoSize = true;
			this.lbDataType.Location = new System.Drawing.Point(5, 15);
			this.lbDataType.Name = "lbDataType";
			this.lbDataType.Size = new System.Drawing.Size(57, 13);
			this.lbDataType.TabIndex = 1;
			this.lbDataType.Text = "Data &Type";
			// 
			// lbDirection
			// 
			this.lbDirection.AutoSize = true;
			this.lbDirection.Location = new System.Drawing.Point(5, 64);
			this.lbDirection.Name = "lbDirection";
			this.lbDirection.Size = new System.Drawing.Size(49, 13);
			this.lbDirection.TabIndex = 3;
			this.lbDirection.Text = "&Direction";
			// 
			// cbNull
			// 
			this.cbNull.Location = new System.Drawing.Point(10, 67);
			this.cbNull.Name = "cbNull";
			this.cbNull.Size = new System.Drawing.Size(96, 23);
			this.cbNull.TabIndex = 8;
			this.cbNull.Text = "&Null Value";
			this.cbNull.Click += new System.EventHandler(this.cbNull_Click);
			// 
			// edValue
			// 
			this.edValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.edValue.Location = new System.Drawing.Point(9, 36);
			this.edValue.Name = "edValue";
			this.edValue.Size = new System.Drawing.Size(414, 21);
			this.edValue.TabIndex = 6;
			this.edValue.TextChanged += new System.EventHandler(this.edValue_TextChanged);
			this.edValue.Leave += new System.EventHandler(this.edValue_Leave);
			// 
			// lbValue
			// 
			this.lbValue.AutoSize = true;
			this.lbValue.Location = new System.Drawing.Point(6, 20);
			this.lbValue.Name = "lbValue";
			this.lbValue.Size = new System.Drawing.Size(33, 13);
			this.lbValue.TabIndex = 5;
			this.lbValue.Text = "&Value";
			// 
			// cmParameters
			// 
			this.cmParameters.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.miAdd,
				this.miEdit,
				this.miRemove,
				this.menuItem4,
				this.miMoveUp,
				this.miMoveDown});
			this.cmParameters.Popup += new System.EventHandler(this.cmParameters_Popup);
			// 
			// miAdd
			// 
			this.miAdd.Index = 0;
			this.miAdd.Text = "Add";
			this.miAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// miEdit
			// 
			this.miEdit.Index = 1;
			this.miEdit.Text = "Edit...";
			this.miEdit.Click += new System.EventHandler(this.miEdit_Click);
			// 
			// miRemove
			// 
			this.miRemove.Index = 2;
			this.miRemove.Text = "Remove";
			this.miRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 3;
			this.menuItem4.Text = "-";
			// 
			// miMoveUp
			// 
			this.miMoveUp.Index = 4;
			this.miMoveUp.Text = "Move Up";
			this.miMoveUp.Click += new System.EventHandler(this.btMoveUp_Click);
			// 
			// miMoveDown
			// 
			this.miMoveDown.Index = 5;
			this.miMoveDown.Text = "Move Down";
			this.miMoveDown.Click += new System.EventHandler(this.btMoveDown_Click);
			// 
			// pnValue
			// 
			this.pnValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pnValue.Controls.Add(this.lbNoteText);
			this.pnValue.Controls.Add(this.lbNote);
			this.pnValue.Controls.Add(this.cbNull);
			this.pnValue.Controls.Add(this.edValue);
			this.pnValue.Controls.Add(this.lbValue);
			this.pnValue.Location = new System.Drawing.Point(196, 141);
			this.pnValue.Name = "pnValue";
			this.pnValue.Size = new System.Drawing.Size(429, 129);
			this.pnValue.TabIndex = 7;
			this.pnValue.TabStop = false;
			// 
			// lbNoteText
			// 
			this.lbNoteText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lbNoteText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lbNoteText.Location = new System.Drawing.Point(40, 94);
			this.lbNoteText.Name = "lbNoteText";
			this.lbNoteText.Size = new System.Drawing.Size(381, 27);
			this.lbNoteText.TabIndex = 10;
			this.lbNoteText.Text = "You can assign a value to the parameter in order to execute the SQL statement. This value will not be saved in the model.";
			// 
			// lbNote
			// 
			this.lbNote.AutoSize = true;
			this.lbNote.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lbNote.Location = new System.Drawing.Point(7, 94);
			this.lbNote.Name = "lbNote";
			this.lbNote.Size = new System.Drawing.Size(36, 13);
			this.lbNote.TabIndex = 9;
			this.lbNote.Text = "Note:";
			// 
			// ParametersPageFrame
			// 
			this.Controls.Add(this.btMoveDown);
			this.Controls.Add(this.btMoveUp);
			this.Controls.Add(this.lvParameters);
			this.Controls.Add(this.btRemove);
			this.Controls.Add(this.btAdd);
			this.Controls.Add(this.pnTop);
			this.Controls.Add(this.lbParameterName);
			this.Controls.Add(this.pnValue);
			this.Name = "ParametersFrame";
			this.Size = new System.Drawing.Size(634, 282);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvParameters_MouseUp);
			this.pnTop.ResumeLayout(false);
			this.pnTop.PerformLayout();
			this.pnValue.ResumeLayout(false);
			this.pnValue.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		internal void SetModified(bool modified)
		{
			this.modified = modified;
		}

		#region Parameters
		/// <summary>
		/// A value of -1 means no selection. The setter clears the selection first, then selects
		/// and focuses the given item unless it is -1.
		/// </summary>
		public int SelectedParamIndex
		{
			get
			{
				if (lvParameters.SelectedIndices.Count > 0)
					return lvParameters.SelectedIndices[0];
				else
					return -1;
			}
			set
			{
				lvParameters.SelectedItems.Clear();
				if (value != -1)
				{
					lvParameters.Items[value].Selected = true;
					lvParameters.Items[value].Focused = true;
				}
			}
		}

		protected virtual void SelectedParameterChanged(int index)
		{
			StorageParameter parameter = this[index];

			// Gives -1, leaving the combo blank, when the parameter's type is not among the listed
			// provider types.
			cbDataType.SelectedIndex = cbDataType.Items.IndexOf(parameter.StoragePrimitiveType);
			cbDirection.SelectedIndex = cbDirection.Items.IndexOf(ParameterDirectionConverter.ToString(parameter.
				Direction));

			DisplayValue(parameter);

			SetEnabled(true);
		}

		private void SetEnabled(bool value)
		{
			edValue.Enabled = value;
			lbValue.Enabled = value;
			cbNull.Enabled = value;
		}

		public StorageParameter this[int index]
		{
			get
			{
				if (parameters != null)
					return parameters[index];
				else
					return null;
			}
		}

		/// <summary>
		/// A null value empties the text and ticks Null Value. A non-null value is shown only when
		/// its EntityDataType is non-zero; otherwise the box is emptied and Null Value stays
		/// unticked.
		/// </summary>
		protected void DisplayValue(StorageParameter parameter)
		{
			if (loadingParam)
				return;

			object v = parameter.Value;
			EntityDataType t = parameter.StoragePrimitiveType.EntityDataType;

			if (v == null)
				edValue.Text = String.Empty;
			else
				if (t != 0)
					edValue.Text = parameter.Value;
				else edValue.Text = string.Empty;

			if (v == null)
			{
				cbNull.Checked = true;
			}
			else
			{
				cbNull.Checked = false;
			}
		}

		/// <summary>
		/// Lowest free number: Parameter1 and Parameter2 in any order yield Parameter3.
		/// </summary>
		private string GetDefaultParameterName()
		{
			int n = 1;
			
			while (parameters.Any(p => p.Name == PARAM_NAME + n.ToString()))
				n++;

			return PARAM_NAME + n.ToString();
		}
		#endregion

		#region Control event handles
		public StorageParameter SelectedParameter
		{
			get
			{
				if (lvParameters.SelectedIndices.Count > 0)
					return this[lvParameters.SelectedIndices[0]];
				else 
					return null;
			}
		}

		private void cbDirection_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (loadingParam)
				return;

			if (SelectedParameter == null || cbDirection.SelectedIndex < 0)
				return;

			// The text is parsed back only when it differs from the current direction's string, so
			// reselecting the same entry leaves modified false.
			string text = (string)cbDirection.Items[cbDirection.SelectedIndex];
			if (ParameterDirectionConverter.ToString(SelectedParameter.Direction) != text)
			{
				SelectedParameter.Direction = ParameterDirectionConverter.Parse(text);
				modified = true;
			}
		}

		/// <summary>
		/// Refuses to add while the model has no vendor. The new parameter takes the provider's
		/// String type, is appended to both lists, and becomes the selection.
		/// </summary>
		private void btAdd_Click(object sender, System.EventArgs e)
		{
			if (EntityDeveloper.Services.GetVendor(Model) == null)
			{
				Messages.ShowError(Windows.DialogOwner, "No connection or connection invalid.");
				return;
			}

			var parameter = new StorageParameter();
			parameter.Name = GetDefaultParameterName();
			
			parameter.StoragePrimitiveType = ((EntityContextModel)Model).ManifestProvider.GetEdmPrimitiveType(EntityDataType.String);
			parameter.Type = parameter.StoragePrimitiveType.Name;
			
			parameters.Add(parameter);
			lvParameters.Items.Add(parameter.Name).Tag = parameter;
			SelectedParamIndex = parameters.Count-1;
			modified = true;

			EnableControls();
		}

		private void btRemove_Click(object sender, System.EventArgs e)
		{
			if (parameters.Count > 0)
			{
				EnableControls();

				// The parameter is removed from the collection before the list index is read; the
				// list item still exists, so the index is valid. With items A,B,C, removing C
				// selects B, while removing A selects index 0, now B.
				parameters.Remove(SelectedParameter);
				int index = SelectedParamIndex;
				if (index >= 0)
				{
					lvParameters.Items.RemoveAt(index);
					if (index > 0)
						SelectedParamIndex = index-1;
					else if (parameters.Count>0)
						SelectedParamIndex = index;
					else
						DisableControls();
				}
				modified = true;
			}
		}

		private void EnableControls()
		{
			cbDataType.Enabled = true;
			cbDirection.Enabled = true;
			edValue.Enabled = true;
			cbNull.Enabled = true;
			btRemove.Enabled = true;
		}

		private void DisableControls()
		{
			cbDataType.SelectedIndex = -1;
			cbDirection.SelectedIndex = -1;
			edValue.Text = string.Empty;
			cbNull.Checked = true;

			cbDataType.Enabled = false;
			cbDirection.Enabled = false;
			edValue.Enabled = false;
			cbNull.Enabled = false;
			btRemove.Enabled = false;
			btMoveDown.Enabled = false;
		}

		/// <summary>
		/// With A,B,C and C selected (index 2), C is reinserted at 1 in the collection. The list
		/// gets a new C item at 1, pushing the old one to 3, where it is removed, giving A,C,B with
		/// index 1 selected.
		/// </summary>
		private void btMoveUp_Click(object sender, System.EventArgs e)
		{
			StorageParameter parameter = SelectedParameter;
			int index = SelectedParamIndex;
			parameters.Remove(parameter);
			parameters.Insert(index - 1, parameter);
			lvParameters.Items.Insert(index-1, parameter.Name);
			lvParameters.Items.RemoveAt(index+1);
			SelectedParamIndex = index - 1;
			modified = true;
		}

		/// <summary>
		/// With A,B,C and A selected (index 0), the list becomes A,B,A,C after inserting at 2.
		/// Removing index 0 then leaves B,A,C with index 1 selected.
		/// </summary>
		private void btMoveDown_Click(object sender, System.EventArgs e)
		{
			StorageParameter parameter = SelectedParameter;
			int index = SelectedParamIndex;
			parameters.Remove(parameter);
			parameters.Insert(index + 1, parameter);
			lvParameters.Items.Insert(index + 2, parameter.Name);
			lvParameters.Items.RemoveAt(index);
			SelectedParamIndex = index + 1;
			modified = true;
		}

		private void lvParameters_MouseUp(object sender, MouseEventArgs e)
		{
			// A release inside the list's bounds, measured in the frame's coordinates, that hits
			// no item selects the last item. This keeps a parameter selected after clicking blank
			// space.
			if (e.Y<lvParameters.Height+lvParameters.Top && e.Y>lvParameters.Top && e.X<lvParameters.Width+lvParameters.Left && e.X>lvParameters.Left)
				if (lvParameters.Items.Count>0)
				{
					Point p = lvParameters.PointToClient(Cursor.Position);
					if (lvParameters.GetItemAt(p.X, p.Y)==null)
						SelectedParamIndex = lvParameters.Items.Count-1;
				}
		}

		private void lvParameters_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			// Empty or duplicate names cancel the edit and keep the old label. Typing the item's
			// own current name also counts as a duplicate.
			if (String.IsNullOrEmpty(e.Label))
			{
				e.CancelEdit = true;
				return;
			}

			bool alreadyExists = false;
			foreach (StorageParameter p in parameters)
			{
				if (p.Name == e.Label)
				{
					alreadyExists = true;
					break;
				}
			}

			if (alreadyExists)
			{
				Messages.ShowWarning(Windows.DialogOwner, String.Format(PARAM_EXISTS, e.Label));
				e.CancelEdit = true;
				return;
			}

			// e.Item is the list index, which is used on the collection because both keep the same
			// order.
			parameters[e.Item].Name = e.Label;
			modified = true;
		}

		private void lvParameters_KeyUp(object sender, KeyEventArgs e)
		{
			// F2 renames, Delete removes and Insert adds, each only while the matching action is
			// available.
			if (e.KeyCode == Keys.F2 && SelectedParamIndex >= 0 && lvParameters.LabelEdit)
			{
				lvParameters.Items[SelectedParamIndex].BeginEdit();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Delete && btRemove.Enabled)
			{
				btRemove.PerformClick();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Insert && btAdd.Enabled)
			{
				btAdd.PerformClick();
				e.Handled = true;
			}
		}

		private void cmParameters_Popup(object sender, System.EventArgs e)
		{
			// The menu copies the button states at the moment it opens.
			miEdit.Enabled = SelectedParamIndex >= 0;
			miRemove.Enabled = miEdit.Enabled;
			miMoveDown.Enabled = btMoveDown.Enabled;
			miMoveUp.Enabled = btMoveUp.Enabled;
		}

		private void edValue_TextChanged(object sender, System.EventArgs e)
		{
			if (loadingParam)
				return;

			// Typing unticks Null Value; the text is stored in the parameter only when the box
			// loses focus.
			if (cbNull.Checked && edValue.Text != string.Empty)
				cbNull.Checked = false;
		}

		private void edValue_Leave(object sender, EventArgs e)
		{
			if (SelectedParameter == null)
				return;

			// An empty box is stored as null, so an empty string cannot be kept as a value.
			if (edValue.Text == "")
				SelectedParameter.Value = null;
			else
				SelectedParameter.Value = edValue.Text;
		}

		private void cbNull_Click(object sender, System.EventArgs e)
		{
			// Ticking clears both the stored value and the text; unticking only re-enables the
			// box.
			if (cbNull.Checked)
			{
				if (SelectedParameter != null)
					SelectedParameter.Value = null;

				edValue.Text = String.Empty;
			}
			else
				edValue.Enabled = true;
		}

		private void miEdit_Click(object sender, System.EventArgs e)
		{
			lvParameters.Items[SelectedParamIndex].BeginEdit();
		}

		private void lvParameters_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The momentary -1 raised while the selection moves between items is ignored; -1 is
			// acted on only when the list is empty.
			if (SelectedParamIndex == -1 && lvParameters.Items.Count > 0)
				return;
            
			if (SelectedParamIndex != -1)
				SelectedParameterChanged(SelectedParamIndex);

			// With three items and index 2 selected, Move Up is enabled and Move Down is disabled.
			btMoveUp.Enabled = SelectedParamIndex > 0;
			btMoveDown.Enabled = SelectedParamIndex >= 0 && SelectedParamIndex < lvParameters.Items.Count - 1;
			btRemove.Enabled = SelectedParamIndex >= 0;
		}

		private void cbDataType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (loadingParam)
				return;

			if (SelectedParameter == null || cbDataType.SelectedIndex < 0)
				return;

			StorageParameter parameter = this.SelectedParameter;
			parameter.StoragePrimitiveType = (StoragePrimitiveType)cbDataType.Items[cbDataType.SelectedIndex];
			// The Type name is kept in step with the chosen primitive type, since ShowParameters
			// resolves types from Type.
			parameter.Type = parameter.StoragePrimitiveType.Name;
			modified = true;
		}
		#endregion
		#region Properties
		public bool Modified
		{
			get
			{
				return modified;
			}
		}

		#endregion
	}
}
