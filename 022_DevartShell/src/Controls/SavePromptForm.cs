/*
 * Shows a modal Yes/No/Cancel dialog that lists items and lets the user pick which of them to
 * save. Callers fill the list through AddItem before showing the form. OnLoad then applies each
 * entry's initial selection flag to the multi-select list. After the form closes, the pressed
 * button gives the DialogResult and GetSelectedItems gives the chosen entries. Rows are
 * owner-drawn from SaveItem text and grow taller on large-font systems.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraEditors;

using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Pairs an arbitrary object with its starting selection state and a flag that only affects its
	/// display text.
	/// </summary>
	public class SaveItem
	{
		public object Item;
		public bool Select;
		bool indent;

		public SaveItem(object item, bool indent, bool select)
		{
			this.Item = item;
			this.Select = select;
			this.indent = indent;
		}

		/// <summary>
		/// The display text comes from the wrapped object, so a null Item throws here. Indented
		/// entries get two leading spaces, e.g. "Table1" becomes "  Table1".
		/// </summary>
		public override string ToString()
		{
			string s = Item.ToString();
			if (indent)
				s = "  " + s;
			return s;
		}
	}

	public class SavePromptForm : SizeableDialog
	{
		LabelControl lbPrompt;
		ListBoxControl lbxDocuments;
		SimpleButton btYes;
		SimpleButton btNo;
		SimpleButton btCancel;
		SimpleButton btHelp;
		System.ComponentModel.Container components = null;
		bool allowSelectItems = true;

		/// <summary>
		/// InitializeStrings must follow InitializeComponent because it writes into the controls
		/// created there. The window title comes from the shell's application name.
		/// </summary>
		public SavePromptForm()
		{
			InitializeComponent();
			InitializeStrings();

			this.Text = ServiceManager.Shell.ApplicationName;
			this.HelpKeyword = CommonHelpKeywords.SavePrompt;

			lbxDocuments.DrawItem += new ListBoxDrawItemEventHandler(this.lbxDocuments_DrawItem);
			lbxDocuments.MeasureItem += new MeasureItemEventHandler(this.lbxDocuments_MeasureItem);
		}

		protected override void Dispose(bool disposing)
		{
			// The list reference is dropped on every call, including the non-disposing path,
			// before components are released.
			lbxDocuments = null;

			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Selection is applied here, after all AddItem calls, from each SaveItem's Select flag.
		/// Every list entry must therefore be a SaveItem, which AddItem ensures. Yes starts
		/// focused.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			for (int i = 0; i < lbxDocuments.Items.Count; i++)
				lbxDocuments.SetSelected(i, ((SaveItem)lbxDocuments.Items[i]).Select);

			btYes.Focus();
		}

		#region Public

		/// <summary>
		/// Reads and writes the Cancel button's Enabled state. The button stays on the form either
		/// way.
		/// </summary>
		public bool ShowCancelButton
		{
			get { return btCancel.Enabled; }
			set
			{
				if (value == btCancel.Enabled)
					return;
				btCancel.Enabled = value;
			}
		}

		public bool AllowSelectItems
		{
			get { return allowSelectItems; }
			set { allowSelectItems = value; }
		}

		/// <summary>
		/// Entries appear in call order, and select decides whether the entry starts selected when
		/// the form loads.
		/// </summary>
		public void AddItem(object item, bool indent, bool select)
		{
			SaveItem si = new SaveItem(item, indent, select);
			lbxDocuments.Items.Add(si);
		}

		/// <summary>
		/// Returns the list's selection as SaveItem wrappers, not the original objects, so callers
		/// unwrap them through Item.
		/// </summary>
		public ICollection GetSelectedItems()
		{
			return lbxDocuments.SelectedItems;
		}


		#endregion Public

		#region InitializeComponent

		private void InitializeComponent()
		{
			this.lbPrompt = new LabelControl();
			this.lbxDocuments = new ListBoxControl();
			this.btYes = new SimpleButton();
			this.btNo = new SimpleButton();
			this.btCancel = new SimpleButton();
			this.btHelp = new SimpleButton();

			this.SuspendLayout();

			// 
			// lbPrompt
			// 
			this.lbPrompt.AutoSize = true;
			this.lbPrompt.Location = new System.Drawing.Point(11, 8);
			this.lbPrompt.Name = "lbPrompt";
			this.lbPrompt.Size = new System.Drawing.Size(190, 14);
			this.lbPrompt.TabIndex = 4;
			this.lbPrompt.Text = "&Save changes to the following items?";

			// 
			// lbxDocuments
			// 
			this.lbxDocuments.HorizontalScrollbar = true;
			this.lbxDocuments.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lbxDocuments.Location = new System.Drawing.Point(11, 26);
			this.lbxDocuments.Name = "lbxDocuments";
			this.lbxDocuments.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.lbxDocuments.Size = new System.Drawing.Size(356, 173);
			this.lbxDocuments.TabIndex = 5;

			// 
			// btYes
			// 
			this.btYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.btYes.Location = new System.Drawing.Point(52, 229);
			this.btYes.Name = "btYes";
			this.btYes.TabIndex = 0;
			this.btYes.Text = "&Yes";

			// 
			// btNo
			// 
			this.btNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.btNo.Location = new System.Drawing.Point(132, 229);
			this.btNo.Name = "btNo";
			this.btNo.TabIndex = 1;
			this.btNo.Text = "&No";

			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(212, 229);
			this.btCancel.Name = "btCancel";
			this.btCancel.TabIndex = 2;
			this.btCancel.Text = "Cancel";

			// 
			// btHelp
			// 
			this.btHelp.Location = new System.Drawing.Point(292, 229);
			this.btHelp.Name = "btHelp";
			this.btHelp.TabIndex = 3;
			this.btHelp.Text = "Help";
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);

			// 
			// SavePromptForm
			// 
			this.AcceptButton = this.btYes;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(378, 263);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.btHelp, 
				this.btCancel, this.btNo, this.btYes, this.lbxDocuments, this.lbPrompt });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SavePromptForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

			this.ResumeLayout(false);

		}

		void InitializeStrings()
		{
			this.lbPrompt.Text = ControlsRes.SavePromptForm_lbPrompt_Text;
			this.btYes.Text = ControlsRes.SavePromptForm_btYes_Text;
			this.btNo.Text = ControlsRes.SavePromptForm_btNo_Text;
			this.btCancel.Text = ControlsRes.SavePromptForm_btCancel_Text;
			this.btHelp.Text = ControlsRes.SavePromptForm_btHelp_Text;
		}
		#endregion InitializeComponent

		#region Events

		/// <summary>
		/// Paints the whole row with the colors the list supplies in e.Appearance, using SaveItem
		/// text so indentation shows. Handled is then set so default painting is skipped.
		/// </summary>
		private void lbxDocuments_DrawItem(object sender, ListBoxDrawItemEventArgs e)
		{
			SaveItem si = (SaveItem)lbxDocuments.Items[e.Index];

			Color back = e.Appearance.BackColor;

			Rectangle rect = e.Bounds;

			using (Brush captionBrush = new SolidBrush(back))
			{
				e.Graphics.FillRectangle(captionBrush, rect);
			}
			using (Brush textBrush = new SolidBrush(e.Appearance.ForeColor))
			{
				e.Graphics.DrawString(si.ToString(), e.Appearance.Font, textBrush, rect.Left, rect.Top);
			}

			e.Handled = true;
		}

		private void lbxDocuments_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			// Starts from the list's ItemHeight and multiplies it by 1.25 under large fonts,
			// truncating the result: 16 becomes 20, and 13 becomes 16.
			int itemHeight = lbxDocuments.ItemHeight;
			if (WinUtils.SystemHasLargeFonts)
				itemHeight = (int)(itemHeight * 1.25);
			e.ItemHeight = itemHeight;
		}

		private void btHelp_Click(object sender, EventArgs e)
		{
			// Uses the base dialog's help path with the SavePrompt keyword set in the constructor.
			ShowHelp();
		}
		#endregion Events
	}
}
