/*
 * Shows the text editor's three printing options as check boxes and keeps them in step with the
 * "Text" option group. LoadToControls opens an edit session on that group and copies three boolean
 * values into the boxes. ApplyChanges writes the boxes back and closes the session with true,
 * while DiscardChanges closes it with false. The group handle is stored between these calls, so
 * LoadToControls must run before either of the others.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using DevExpress.XtraEditors;

namespace Devart.Shell
{
	/// <summary>
	/// Printing options class for text editor.
	/// </summary>
	public class TextEditorPrintingOptions : BaseOptionsControl
	{
		private System.ComponentModel.IContainer components;
		private LineControl lbTextSettingsPan;
		private DevExpress.XtraEditors.CheckEdit chkPrintHeader;
		private DevExpress.XtraEditors.CheckEdit chkPrintLineNumbers;
		private System.Windows.Forms.Label lbSettings;
		private DevExpress.XtraEditors.CheckEdit chkPrintWhitespace;
		/// <summary>
		/// Set by LoadToControls and read by ApplyChanges, so both use the same edit session.
		/// </summary>
		private IOptionGroup optionGroup;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextEditorPrintingOptions"/> class.
		/// </summary>
		public TextEditorPrintingOptions()
		{
			InitializeComponent();
			// Runs after InitializeComponent, so the resource texts replace the designer's default
			// captions.
			InitializeStrings();
		}

		/// <summary>
		/// Dispose this editor.
		/// </summary>
		/// <param name="disposing">If <c>true</c> - dispose all managed resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The designer never fills components here, so this branch only runs if code adds to
			// it.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets the page help keyword.
		/// </summary>
		/// <value>The page help keyword.</value>
		public override string HelpKeyword
		{
			get	{ return CommonHelpKeywords.OptionsTextEditorPrinting; }
		}

		/// <summary>
		/// Load setting to contol from OptionManager.
		/// </summary>
		public override void LoadToControls()
		{
			// Opens the edit session that ApplyChanges or DiscardChanges later closes.
			optionGroup = ServiceManager.Options.StartEditGroup("Text");
			// The cast unboxes the stored object, so a value that is not a bool throws here.
			this.chkPrintHeader.Checked = (bool)optionGroup.GetValue("PrintTextHeader");
			this.chkPrintLineNumbers.Checked = (bool)optionGroup.GetValue("PrintLinenumbers");
			this.chkPrintWhitespace.Checked = (bool)optionGroup.GetValue("PrintWhitespace");
		}

		/// <summary>
		/// Apply all changes.
		/// </summary>
		public override void ApplyChanges()
		{
			optionGroup.SetValue("PrintTextHeader", this.chkPrintHeader.Checked);
			optionGroup.SetValue("PrintWhitespace", this.chkPrintWhitespace.Checked);
			optionGroup.SetValue("PrintLinenumbers", this.chkPrintLineNumbers.Checked);
			// Passing true ends the session keeping the values set above.
			ServiceManager.Options.FinishEditGroup("Text", true);
		}

		/// <summary>
		/// Discard any changes in this control.
		/// </summary>
		public override void DiscardChanges()
		{
			base.DiscardChanges();
			// Passing false ends the same session without keeping its edits.
			ServiceManager.Options.FinishEditGroup("Text", false);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbSettings = new System.Windows.Forms.Label();
			this.lbTextSettingsPan = new Devart.Shell.Controls.LineControl();
			this.chkPrintHeader = new DevExpress.XtraEditors.CheckEdit();
			this.chkPrintLineNumbers = new DevExpress.XtraEditors.CheckEdit();
			this.chkPrintWhitespace = new DevExpress.XtraEditors.CheckEdit();
			this.SuspendLayout();
			// 
			// lbSettings
			// 
			this.lbSettings.AutoSize = true;
			this.lbSettings.FlatStyle = FlatStyle.System;
			this.lbSettings.Location = new System.Drawing.Point(8, 0);
			this.lbSettings.Name = "lbSettings";
			this.lbSettings.Size = new System.Drawing.Size(46, 13);
			this.lbSettings.TabIndex = 10;
			this.lbSettings.Text = "Settings";
			// 
			// lbTextSettingsPan
			// 
			this.lbTextSettingsPan.BorderStyle = BorderStyle.Fixed3D;
			this.lbTextSettingsPan.FlatStyle = FlatStyle.System;
			this.lbTextSettingsPan.Location = new System.Drawing.Point(52, 6);
			this.lbTextSettingsPan.Name = "lbTextSettingsPan";
			this.lbTextSettingsPan.Size = new System.Drawing.Size(352, 2);
			this.lbTextSettingsPan.TabIndex = 20;
			this.lbTextSettingsPan.Vertical = false;
			// 
			// chkPrintHeader
			// 
			this.chkPrintHeader.Properties.AutoWidth = true;
			this.chkPrintHeader.Location = new System.Drawing.Point(16, 16);
			this.chkPrintHeader.Name = "chkPrintHeader";
			this.chkPrintHeader.Size = new System.Drawing.Size(152, 18);
			this.chkPrintHeader.TabIndex = 30;
			this.chkPrintHeader.Text = "Print &header";
			// 
			// chkPrintLineNumbers
			// 
			this.chkPrintLineNumbers.Properties.AutoWidth = true;
			this.chkPrintLineNumbers.Location = new System.Drawing.Point(16, 40);
			this.chkPrintLineNumbers.Name = "chkPrintLineNumbers";
			this.chkPrintLineNumbers.Size = new System.Drawing.Size(216, 18);
			this.chkPrintLineNumbers.TabIndex = 40;
			this.chkPrintLineNumbers.Text = "Print &line numbers";
			// 
			// chkPrintWhitespace
			// 
			this.chkPrintWhitespace.Properties.AutoWidth = true;
			this.chkPrintWhitespace.Location = new System.Drawing.Point(16, 64);
			this.chkPrintWhitespace.Name = "chkPrintWhitespace";
			this.chkPrintWhitespace.Size = new System.Drawing.Size(144, 18);
			this.chkPrintWhitespace.TabIndex = 50;
			this.chkPrintWhitespace.Text = "Print &white space";
			// 
			// TextEditorPrintingOptions
			// 
			this.Controls.Add(this.lbSettings);
			this.Controls.Add(this.lbTextSettingsPan);
			this.Controls.Add(this.chkPrintHeader);
			this.Controls.Add(this.chkPrintLineNumbers);
			this.Controls.Add(this.chkPrintWhitespace);
			this.Name = "TextEditorPrintingOptions";
			this.Size = new System.Drawing.Size(408, 304);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// Initializes the strings.
		/// </summary>
		private void InitializeStrings()
		{
			// These texts come from resources, so the captions set in InitializeComponent never
			// show.
			this.lbSettings.Text = TextEditorRes.TextEditorPrintingOptions_lbSettings_Text;
			this.chkPrintHeader.Text = TextEditorRes.TextEditorPrintingOptions_chkPrintHeader_Text;
			this.chkPrintLineNumbers.Text = TextEditorRes.TextEditorPrintingOptions_chkPrintLineNumbers_Text;
			this.chkPrintWhitespace.Text = TextEditorRes.TextEditorPrintingOptions_chkPrintWhitespace_Text;
		}
	}
}
