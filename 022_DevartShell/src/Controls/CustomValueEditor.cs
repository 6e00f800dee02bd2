/*
 * Modal dialog that asks for one value: an int typed or picked in a combo box, or a string typed
 * in a text box, depending on the runtime type of the data passed in. The public constructors show
 * and enable one of the two editors, which start hidden and disabled, and later members check
 * edStringValue.Enabled to know which mode is active. OK validates the input and stores it in
 * Result.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
	public class CustomValueEditor : SizeableDialog
	{
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Label lbCaption;
		private System.Windows.Forms.ComboBox cbIntValue;
		private System.Windows.Forms.TextBox edStringValue;
		private bool allowZeroValue = false;
		private int maxValue = int.MaxValue;
		private object result;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Runs the two-argument constructor first, so the caption and OK text given here replace
		/// the resource strings set by InitializeStrings.
		/// </summary>
		public CustomValueEditor(object data, string paramCaption, string formCaption, string okButtonCaption) : this(data, paramCaption)
		{
			Text = formCaption;
			btOk.Text = okButtonCaption;
		}

		public CustomValueEditor(object data, string paramCaption) : this()
		{
			lbCaption.Text = paramCaption;
			if (data is int)
			{
				cbIntValue.Text = data.ToString();
				cbIntValue.Visible = true;
				cbIntValue.Enabled = true;
			}
			else if (data is string)
			{
				edStringValue.Text = data.ToString();
				edStringValue.Visible = true;
				edStringValue.Enabled = true;
				ActiveControl = edStringValue;
			}
			else
				throw new ArgumentException("Unsupported type of parameter", "data");

			// Widens the form so the auto-sized label keeps the same margin on both sides; a label
			// at x 8 and 300 wide makes the form 316 wide if it was narrower.
			int x = lbCaption.Left;
			int width = lbCaption.Width + 2 * x;
			if (width > Width)
				Width = width;
		}

		protected CustomValueEditor()
		{
			InitializeComponent();
			InitializeStrings();
			HelpKeyword = CommonHelpKeywords.OptionValueEditor;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public bool AllowZeroValue
		{
			get { return allowZeroValue; }
			set { allowZeroValue = value; }
		}

		public int MaxValue
		{
			get { return maxValue; }
			set { maxValue = value; }
		}

		public object Result
		{
			get { return result; }
		}

		public bool UsePasswordChar
		{
			get 
			{ 
				if (edStringValue.Enabled)
					return edStringValue.UseSystemPasswordChar;
				else
					throw new InvalidOperationException();
			}
			set 
			{ 
				if (edStringValue.Enabled)
				{
					edStringValue.UseSystemPasswordChar = value;
					// Password input is capped at 20 characters, and 0 lifts the cap again when
					// plain text is shown.
					edStringValue.MaxLength = edStringValue.UseSystemPasswordChar ? 20 : 0;
				}
				else
					throw new InvalidOperationException();
			}
		}
		public new string HelpKeyword
		{
			get { return base.HelpKeyword; }
			set { base.HelpKeyword = value; }
		}

		/// <summary>
		/// A null array keeps the current list, which starts as the designer's 10, 100, 1000 and
		/// 10000.
		/// </summary>
		public void SetEditorItems(string[] items)
		{
			if (items == null)
				return;
	
			cbIntValue.Items.Clear();
			cbIntValue.Items.AddRange(items);
		}

		public void SetCurrentItem(string item)
		{
			if (item == null || item.Length == 0)
				return;
			cbIntValue.SelectedItem = item;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.btCancel = new System.Windows.Forms.Button();
			this.btOk = new System.Windows.Forms.Button();
			this.lbCaption = new System.Windows.Forms.Label();
			this.cbIntValue = new System.Windows.Forms.ComboBox();
            this.edStringValue = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(156, 56);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 25);
			this.btCancel.TabIndex = 3;
			this.btCancel.Text = "Cancel";
			// 
			// btOk
			// 
			this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOk.Location = new System.Drawing.Point(71, 56);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(75, 25);
			this.btOk.TabIndex = 2;
			this.btOk.Click += new System.EventHandler(this.btOk_Click);
			this.btOk.Text = "OK";
			// 
			// lbCaption
			// 
			this.lbCaption.AutoSize = true;
			this.lbCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCaption.Location = new System.Drawing.Point(8, 8);
			this.lbCaption.Name = "lbCaption";
			this.lbCaption.Size = new System.Drawing.Size(133, 16);
			this.lbCaption.TabIndex = 0;
			// 
			// cbIntValue
			// 
			this.cbIntValue.Items.AddRange(new object[] {
															"10",
															"100",
															"1000",
															"10000"});
			this.cbIntValue.Anchor = ((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.cbIntValue.Location = new System.Drawing.Point(8, 24);
			this.cbIntValue.Name = "cbIntValue";
			this.cbIntValue.Size = new System.Drawing.Size(224, 21);
			this.cbIntValue.TabIndex = 1;
			this.cbIntValue.Visible = false;
			this.cbIntValue.Enabled = false;
			//
			// edStringValue
			//
			this.edStringValue.Anchor = ((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.edStringValue.Name = "edStringValue";
			this.edStringValue.Location = new System.Drawing.Point(8, 24);
			this.edStringValue.Size = new System.Drawing.Size(224, 21);
			this.edStringValue.TabIndex = 1;
			this.edStringValue.Visible = false;
			this.edStringValue.Enabled = false;
			// 
			// CustomValueEditor
			// 
			this.AcceptButton = this.btOk;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(240, 86);
			this.Controls.Add(this.cbIntValue);
			this.Controls.Add(this.edStringValue);
			this.Controls.Add(this.lbCaption);
			this.Controls.Add(this.btOk);
			this.Controls.Add(this.btCancel);
			this.ActiveControl = this.cbIntValue;

			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.Name = "CustomValueEditor";
			this.Text = "Edit Value";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Must run after InitializeComponent, because it overwrites the designer's English texts
		/// with resource strings.
		/// </summary>
		private void InitializeStrings()
		{
			btCancel.Text = ControlsRes.CustomValueEditor_btCancel_Text;
			btOk.Text = ControlsRes.CustomValueEditor_btOk_Text;
			Text = ControlsRes.CustomValueEditor_this_Text;
		}
		#endregion

		private void btOk_Click(object sender, System.EventArgs e)
		{
			if (edStringValue.Enabled)
			{
				result = edStringValue.Text;
				DialogResult = DialogResult.OK;
			}
			else
			{
				// With AllowZeroValue false and MaxValue 1000, "0" and "1001" fail, while "1000"
				// yields the int 1000.
				int minimalValue = allowZeroValue ? 0 : 1;

				try
				{
					int value = Convert.ToInt32(cbIntValue.Text, CultureInfo.CurrentCulture);
					if (value < minimalValue || value > maxValue)
						throw new MessageException(ErrorsRes.InvalidValue);
					
					result = value;
					DialogResult = DialogResult.OK;
				}
				catch (Exception ex)
				{
					// Parse and range failures both end here: focus returns to the combo box,
					// DialogResult stays unset, and the error surfaces as a MessageException.
					cbIntValue.Focus();
					throw new MessageException(ErrorsRes.InvalidValue, ex);
				}
			}
		}
	}
}
