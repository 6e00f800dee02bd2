/*
 * Dialog for editing a list of strings through a list box and a text box. The caller's list is
 * copied into the list box when the dialog opens and is rewritten from it only in the OK handler;
 * Strings returns that same list. UpdateButtons recomputes the Add, Replace and Delete states
 * after each selection or text change and, when checkUnique is set, blocks text that already
 * appears in the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Devart.Shell.Utils;

using DevExpress.XtraEditors;

namespace Devart.Shell.Controls
{
	public class StringsEditorForm : ListEditorForm
	{
		/// <summary>
		/// Text box for typing new values; selecting a list item copies that item into it.
		/// </summary>
		private TextBox edValue;

		private List<string> strings;
		private bool checkUnique;
		private System.ComponentModel.Container components = null;

		#region Constructors

		/// <summary>
		/// The caller's list is kept by reference, not copied. Selecting item 0 fills edValue
		/// through the selection handler, and UpdateButtons then overrides the button states set
		/// just above.
		/// </summary>
		public StringsEditorForm(List<string> strings, bool checkUnique)
		{
			InitializeComponent();
			InitializeStrings();

			this.checkUnique = checkUnique;
			this.strings = strings;

			foreach (string s in strings)
				lbxValues.Items.Add(s);

			btReplace.Enabled = (strings.Count > 0);
			btDelete.Enabled = btReplace.Enabled;
			if (strings.Count > 0)
				lbxValues.SelectedIndex = 0;
			else
				ActiveControl = edValue;

			UpdateButtons();

			this.HelpKeyword = CommonHelpKeywords.StringsEditor;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Public Properties

		public List<string> Strings
		{
			get { return strings; }
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Uniqueness uses a case-sensitive comparison against every item, including the selected
		/// one. Example: with "a" selected and "a" typed, both Add and Replace turn off; without
		/// checkUnique, Replace stays off because the text equals the selection.
		/// </summary>
		private void UpdateButtons()
		{
			string s = string.Empty;

			if (lbxValues.SelectedItem != null)
			{
				s = (string)lbxValues.SelectedItem;
			}
			
			btDelete.Enabled = (s != string.Empty);

			bool unique = true;
			if (checkUnique)
			{
				for (int i = 0; i < lbxValues.Items.Count; i++)
					if (string.Compare((string)lbxValues.Items[i], edValue.Text, false) == 0)
					{
						unique = false;
						break;
					}
			}

			btReplace.Enabled = (unique && s != string.Empty && edValue.Text != string.Empty && s != edValue.Text);
			btAdd.Enabled = (unique && edValue.Text != string.Empty);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// The list box and buttons come from the base form; this adds only the text box and hooks
		/// the event handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.edValue = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lbxValues
			// 
			this.lbxValues.Enter += new System.EventHandler(this.lbxValues_Enter);
			this.lbxValues.SelectedIndexChanged += new System.EventHandler(this.lbxValues_SelectedIndexChanged);
			// 
			// btAdd
			// 
			this.btAdd.Click += new System.EventHandler(this.Add_Click);
			// 
			// edValue
			// 
			this.edValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.edValue.Location = new System.Drawing.Point(8, 168);
			this.edValue.Name = "edValue";
			this.edValue.Size = new System.Drawing.Size(296, 21);
			this.edValue.TabIndex = 1;
			this.edValue.TextChanged += new System.EventHandler(this.edValue_TextChanged);
			this.edValue.Enter += new System.EventHandler(this.edValue_Enter);
			
			//
			// btReplace
			// 
			this.btReplace.Click += new System.EventHandler(this.btReplace_Click);
			// 
			// btDelete
			// 
			this.btDelete.Click += new System.EventHandler(this.Delete_Click);
			// 
			// btOK
			// 
			this.btOK.Click += new System.EventHandler(this.btOK_Click);

			this.Controls.AddRange(new System.Windows.Forms.Control[] {
					this.edValue});
			this.Name = "StringsEditorForm";
			this.Text = "Edit Values";
			this.ResumeLayout(false);
		}
		
		#endregion

		#region Initialize Strings

		private void InitializeStrings()
		{
			Text = ControlsRes.StringsEditorForm_this_Text;
		}

		#endregion

		#region Event handlers

		#region OnClick events

		/// <summary>
		/// Clears the caller's list and refills it in list-box order, so edits reach the caller
		/// only on OK.
		/// </summary>
		private void btOK_Click(object sender, System.EventArgs e)
		{
			strings.Clear();
			foreach (string s in lbxValues.Items)
				strings.Add(s);
		}

		private void lbxValues_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (lbxValues.SelectedItem != null)
				edValue.Text = lbxValues.SelectedItem.ToString();
			else
				edValue.Text = string.Empty;
		}

		private void Add_Click(object sender, System.EventArgs e)
		{
			if (edValue.Text != string.Empty)
			{
				// Selecting the new item copies it into edValue, which is then cleared for the
				// next entry.
				lbxValues.SelectedIndex = lbxValues.Items.Add(edValue.Text);
				edValue.Text = string.Empty;
				UpdateButtons();
				edValue.Select();
			}
		}

		private void btReplace_Click(object sender, System.EventArgs e)
		{
			if (lbxValues.SelectedIndex >= 0)
			{
				lbxValues.Items[lbxValues.SelectedIndex] = edValue.Text;
				UpdateButtons();
			}
		}

		private void Delete_Click(object sender, System.EventArgs e)
		{
			if (lbxValues.SelectedIndex >= 0)
			{
				int i = lbxValues.SelectedIndex;
				lbxValues.Items.RemoveAt(i);
				// Keeps a nearby item selected: deleting index 2 of 3 selects the new index 1, and
				// deleting the only item leaves nothing selected.
				if (i >= lbxValues.Items.Count) i--;
				if (i >= 0) lbxValues.SelectedIndex = i;
				UpdateButtons();
			}
		}

		/// <summary>
		/// Enter in the list confirms the dialog, while Enter in the text box adds its value.
		/// </summary>
		private void lbxValues_Enter(object sender, System.EventArgs e)
		{
			AcceptButton = btOK;
		}

		private void edValue_Enter(object sender, System.EventArgs e)
		{
			edValue.SelectAll();
			AcceptButton = btAdd;
		}

		private void edValue_TextChanged(object sender, System.EventArgs e)
		{
			UpdateButtons();
		}

		#endregion

		#endregion
	}
}
