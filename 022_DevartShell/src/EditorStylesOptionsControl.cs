/*
 * Lets the user edit editor styles: one font family and size shared by all items, plus a
 * foreground and background color per display item, with a live sample label. LoadToControls opens
 * an edit session on the option group and clones its styles into the local items list. The
 * handlers change only that copy and the currentFontName and currentFontSize fields. ApplyChanges
 * writes the copy back and commits the session, while DiscardChanges closes it without saving, so
 * one of them should follow each load. The internalChange flag keeps programmatic selection in the
 * font combo from running its handler.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using System.Globalization;

namespace Devart.Shell
{
  public abstract class EditorStylesOptionsControl: BaseOptionsControl
  {
    #region Private fields

		private IEditorStylesOptionGroup optionGroup;

    private SimpleButton btDefaults;
    private ComboBoxEdit cbSize;
    protected Label lbFontSample;

    private System.ComponentModel.IContainer components = null;
    protected ComboBoxEdit cbFontFamily;
    private Label lbFontSize;
    private Label lbDisplayItems;
    private Label lbFontSampleSignature;
    protected Label lbFontName;
    protected ListBoxControl lbItems;
    /// <summary>
    /// Working copies of the group's styles, keyed as in the group; the list box shows their
    /// display names, not the keys.
    /// </summary>
    protected SortedList<string, ColoredElement> items;
    protected Label lbForeColor;
    protected Label lbBackColor;
    protected ColorEdit cbForeColor;
    protected ColorEdit cbBackColor;
    protected string lastFamily = "";

		protected string currentFontName;
		protected int currentFontSize;

#endregion

    public EditorStylesOptionsControl()
    {
      InitializeComponent();
      InitializeStrings();

      // Only families that offer regular, bold, italic and bold-italic faces are listed, as
      // IsFontSupported checks.
      for (int i = 0; i < FontFamily.Families.Length; i++)
      {
        FontFamily f = FontFamily.Families[i];
        if (IsFontSupported(f))
        cbFontFamily.Properties.Items.Add(f.Name);
      }
      // Selects the first family without running the change handler, since currentFontName has no
      // value yet.
      UpdateCbFontSelectedIndex(0, false);

      // Offers sizes 6 to 24, while ValidateSize also accepts typed values from 4 to 128.
      for (int i = 6; i <= 24; i++)
      {
        cbSize.Properties.Items.Add(i);
      }
      cbFontFamily.SelectedIndexChanged += new EventHandler(cbFontFamily_SelectedIndexChanged);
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

    #region Utility functions

    private bool IsFontSupported(FontFamily family)
    {
      return family.IsStyleAvailable(FontStyle.Regular) &&
             family.IsStyleAvailable(FontStyle.Bold) &&
             family.IsStyleAvailable(FontStyle.Italic) &&
             family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic);
    }

    protected bool internalChange;

    /// <summary>
    /// With turnOnChangedEvent false the flag is raised, so cbFontFamily_SelectedIndexChanged
    /// returns at once. The finally block lowers the flag even if setting the index throws.
    /// </summary>
    protected void UpdateCbFontSelectedIndex(int index, bool turnOnChangedEvent)
    {
      internalChange = !turnOnChangedEvent;
      try
      {
        cbFontFamily.SelectedIndex = index;
      }
      finally
      {
        internalChange = false;
      }
    }

    public override void LoadToControls()
    {
      // Unhooking first keeps the handler from running while the list is filled, and stops it
      // being attached twice when the page is loaded again.
      lbItems.SelectedIndexChanged -= new EventHandler(lbItemsSelectedIndexChanged);

      this.optionGroup = (IEditorStylesOptionGroup)ServiceManager.Options.StartEditGroup(OptionGroupId);
      // Each style is cloned, so edits stay out of the option group until ApplyChanges.
      this.items = new SortedList<string, ColoredElement>(this.optionGroup.Styles.Count);
      foreach (System.Collections.DictionaryEntry entry in this.optionGroup.Styles)
      {
        this.items.Add((string)entry.Key, ((ColoredElement)entry.Value).Clone());
      }

			currentFontName = this.optionGroup.FontName;
			currentFontSize = Convert.ToInt32(this.optionGroup.FontSize);

      // The list is filled only on the first load; later loads reuse the names already shown.
      if (lbItems.Items.Count == 0) //no items wad added yet
        foreach (ColoredElement item in this.items.Values)
        {
          lbItems.Items.Add(item.DisplayName);
        }

      lbItems.SelectedIndexChanged += new EventHandler(lbItemsSelectedIndexChanged);
      lbItems.SelectedIndex = 0;
      // Called directly so the colors and sample refresh even if index 0 was already selected and
      // no event fires.
      lbItemsSelectedIndexChanged(null, null);

			// Passing true lets the handler run, which replaces currentFontName with the full text
			// of the first family that begins with the stored name.
			UpdateCbFontSelectedIndex(FindComboBoxIndexByString(cbFontFamily, currentFontName), true);
			cbSize.Text = currentFontSize.ToString(CultureInfo.InvariantCulture);
		}

    public override void ApplyChanges()
    {
      foreach (string key in this.items.Keys)
      {
        this.optionGroup.Styles[key] = this.items[key];
      }            
			
			this.optionGroup.FontName = currentFontName;
			this.optionGroup.FontSize = (float)currentFontSize;
			
			// Passing true commits the edit session opened by LoadToControls; DiscardChanges
			// passes false.
			ServiceManager.Options.FinishEditGroup(OptionGroupId, true);
    }

		public override void DiscardChanges()
		{
			base.DiscardChanges ();
			
			ServiceManager.Options.FinishEditGroup(OptionGroupId, false);
		}


		#endregion

		#region Moved

		/// <summary>
		/// Maps the selected display name back to its key by a linear scan, because lbItems sorts
		/// its entries and its indexes do not follow items. Returns null when nothing is loaded or
		/// no name matches.
		/// </summary>
		protected string GetCurrentElementKey()
		{
			string DisplayName = (string)lbItems.SelectedItem;

			if (items == null)
				return null;

			foreach (KeyValuePair<string, ColoredElement> cur in items)
				if (string.Compare(DisplayName, cur.Value.DisplayName, StringComparison.CurrentCulture) == 0)
					return cur.Key;

			return null;
		}


		protected virtual void DrawFont()
		{
			WinUtils.FixFPU();

			// Rebuilds the sample font from the current name and size. A font the system rejects
			// with ArgumentException is rethrown as MessageException, with the same message and
			// the original as inner exception.
			try
			{
				lbFontSample.Font = new Font(currentFontName, (float)currentFontSize);
			}
			catch (ArgumentException ex)
			{
				throw new MessageException(ex.Message, ex);
			}
		}

		#endregion
    #region Event handlers    

    protected virtual void cbFontFamily_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (internalChange)
        return;

      try
      {
        // Raising the flag here keeps nested change events from running this body again until it
        // finishes.
        internalChange = true;
        WinUtils.FixFPU();
        if (cbFontFamily.SelectedItem != null)
          currentFontName = (string)cbFontFamily.SelectedItem;
        DrawFont();
      }
      finally
      {
        internalChange = false;
      }
    }    
    protected virtual void lbItemsSelectedIndexChanged(object sender, System.EventArgs e)
    {
      ColoredElement clElement = this.items[GetCurrentElementKey()];
      this.cbForeColor.Color = clElement.ForeColor;
      this.cbBackColor.Color = clElement.BackColor;

      DrawFont();
      lbFontSample.Invalidate();
    }

    private void ValidateSize()
    {
      // Keeps the text up to the last digit, so "12 pt" becomes "12". With no digit the result is
      // empty, int.Parse throws FormatException, and the catch leaves the size unchanged.
      string val = cbSize.Text.Substring(0, 1 + cbSize.Text.LastIndexOfAny(
        new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' }));
      try
      {
        int newSize = int.Parse(val, CultureInfo.InvariantCulture);
        // Values outside 4..128 are ignored and the typed text is left as it is.
        if (newSize < 4 || newSize > 128)
          return;
        currentFontSize = newSize;
				cbSize.Text = currentFontSize.ToString(CultureInfo.InvariantCulture);
        DrawFont();
      }
      catch (FormatException)
      {
      }
			catch (OverflowException)
			{ 
			}
    }
    #endregion

    #region Windows Form Designer generated code

		/// <summary>
		/// Creates and lays out the child controls and wires the color, size and defaults handlers.
		/// The literal captions set here are replaced by InitializeStrings, which the constructor
		/// runs right after.
		/// </summary>
		private void InitializeComponent()
		{
			cbBackColor = new ColorEdit();
      lbBackColor = new Label(); 
			cbForeColor = new ColorEdit();
			lbForeColor = new Label();
      lbItems = new ListBoxControl();
			cbFontFamily = new ComboBoxEdit();
			lbFontSample = new Label();
			btDefaults = new SimpleButton();
			cbSize = new ComboBoxEdit();
			lbFontSize = new Label();
			lbDisplayItems = new Label();
			lbFontSampleSignature = new Label();
			lbFontName = new Label();
			((System.ComponentModel.ISupportInitialize)(this.cbSize.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbFontFamily.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbForeColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbBackColor.Properties)).BeginInit();
			SuspendLayout();
			// 
			// cbBackColor
			// 
			this.cbBackColor.EditValue = Color.Empty;
			this.cbBackColor.Location = new System.Drawing.Point(232, 113);
			this.cbBackColor.Name = "cbBackColor";
			this.cbBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbBackColor.Size = new System.Drawing.Size(152, 20);
			this.cbBackColor.TabIndex = 34;
			this.cbBackColor.ColorChanged += new EventHandler(this.cbBackColor_ColorChanged);
			// 
			// lbBackColor
			// 
			this.lbBackColor.AutoSize = true;
			this.lbBackColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBackColor.Location = new System.Drawing.Point(232, 97);
			this.lbBackColor.Name = "lbBackColor";
			this.lbBackColor.Size = new System.Drawing.Size(92, 16);
			this.lbBackColor.TabIndex = 33;
			this.lbBackColor.Text = "Item bac&kground:";
			// 
			// cbForeColor
			// 
			this.cbForeColor.EditValue = Color.Empty;
			this.cbForeColor.Location = new System.Drawing.Point(232, 65);
			this.cbForeColor.Name = "cbForeColor";
			this.cbForeColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbForeColor.Size = new System.Drawing.Size(152, 20);
			this.cbForeColor.TabIndex = 32;
			this.cbForeColor.EditValueChanged += new EventHandler(this.cbForeColor_EditValueChanged);
			// 
			// lbForeColor
			// 
			this.lbForeColor.AutoSize = true;
			this.lbForeColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbForeColor.Location = new System.Drawing.Point(232, 49);
			this.lbForeColor.Name = "lbForeColor";
			this.lbForeColor.Size = new System.Drawing.Size(87, 16);
			this.lbForeColor.TabIndex = 31;
			this.lbForeColor.Text = "Item fo&reground:";
			// 
			// lbItems
			// 
			this.lbItems.Location = new System.Drawing.Point(8, 65);
			this.lbItems.Name = "lbItems";
			this.lbItems.Size = new System.Drawing.Size(200, 121);
			this.lbItems.TabIndex = 28;
			this.lbItems.SortOrder = System.Windows.Forms.SortOrder.Ascending;
			// 
			// cbFontFamily
			// 
			this.cbFontFamily.Location = new System.Drawing.Point(8, 16);
			this.cbFontFamily.Name = "cbFontFamily";
			this.cbFontFamily.Size = new System.Drawing.Size(200, 21);
			this.cbFontFamily.TabIndex = 22;
			this.cbFontFamily.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbFontFamily.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.cbFontFamily.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			// 
			// lbFontSample
			// 
			this.lbFontSample.BackColor = System.Drawing.Color.White;
			this.lbFontSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbFontSample.Location = new System.Drawing.Point(8, 213);
			this.lbFontSample.Name = "lbFontSample";
			this.lbFontSample.Size = new System.Drawing.Size(384, 48);
			this.lbFontSample.TabIndex = 23;
			this.lbFontSample.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lbFontSample.Text = "AaBbCcXxYyZz";
			// 
			// btDefaults
			// 
			this.btDefaults.Location = new System.Drawing.Point(304, 16);
			this.btDefaults.Name = "btDefaults";
			this.btDefaults.Size = new System.Drawing.Size(80, 23);
			this.btDefaults.TabIndex = 26;
			this.btDefaults.Click += new EventHandler(this.btDefaults_Click);
			this.btDefaults.Text = "&Use Defaults";
			// 
			// cbSize
			// 
			this.cbSize.Location = new System.Drawing.Point(232, 16);
			this.cbSize.Name = "cbSize";
			this.cbSize.Size = new System.Drawing.Size(64, 21);
			this.cbSize.TabIndex = 25;
			this.cbSize.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.cbSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbSize.Validating += new CancelEventHandler(this.cbSize_Validating);
			this.cbSize.SelectedIndexChanged += new EventHandler(this.cbSize_SelectedIndexChanged);
			// 
			// lbFontSize
			// 
			this.lbFontSize.AutoSize = true;
			this.lbFontSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbFontSize.Location = new System.Drawing.Point(232, 0);
			this.lbFontSize.Name = "lbFontSize";
			this.lbFontSize.Size = new System.Drawing.Size(29, 16);
			this.lbFontSize.TabIndex = 24;
			this.lbFontSize.Text = "&Size:";
			// 
			// lbFontSampleSignature
			// 
			this.lbFontSampleSignature.AutoSize = true;
			this.lbFontSampleSignature.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbFontSampleSignature.Location = new System.Drawing.Point(8, 196);
			this.lbFontSampleSignature.Name = "lbFontSampleSignature";
			this.lbFontSampleSignature.Size = new System.Drawing.Size(46, 16);
			this.lbFontSampleSignature.TabIndex = 35;
			this.lbFontSampleSignature.Text = "Sample:";
			// 
			// lbFontName
			// 
			this.lbFontName.AutoSize = true;
			this.lbFontName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbFontName.Location = new System.Drawing.Point(8, 0);
			this.lbFontName.Name = "lbFontName";
			this.lbFontName.Size = new System.Drawing.Size(219, 16);
			this.lbFontName.TabIndex = 21;
			this.lbFontName.Text = "&Font:";
			// 
			// lbDisplayItems
			// 
			this.lbDisplayItems.AutoSize = true;
			this.lbDisplayItems.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDisplayItems.Location = new System.Drawing.Point(8, 49);
			this.lbDisplayItems.Name = "lbDisplayItems";
			this.lbDisplayItems.Size = new System.Drawing.Size(75, 16);
			this.lbDisplayItems.TabIndex = 27;
			this.lbDisplayItems.Text = "&Display items:";
			// 
			// StyleEditorFontColorsOptions
			// 
			this.Controls.Add(this.cbSize);
			this.Controls.Add(this.lbFontSize);
			this.Controls.Add(this.btDefaults);
			this.Controls.Add(this.cbForeColor);
			this.Controls.Add(this.lbItems);
			this.Controls.Add(this.cbFontFamily);
			this.Controls.Add(this.lbFontSample);
			this.Controls.Add(this.cbBackColor);
			this.Controls.Add(this.lbDisplayItems);
			this.Controls.Add(this.lbForeColor);
			this.Controls.Add(this.lbBackColor);
			this.Controls.Add(this.lbFontSampleSignature);
			this.Controls.Add(this.lbFontName);
			this.Name = "StyleEditorFontColorsOptions";
			this.Size = new System.Drawing.Size(400, 271);
			((System.ComponentModel.ISupportInitialize)(this.cbSize.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbFontFamily.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbForeColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbBackColor.Properties)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
    #region Init strings
    private void InitializeStrings()
    {
      lbFontSize.Text = ControlsRes.EditorStylesOptionsControl_lbFontSize_Text;
      btDefaults.Text = ControlsRes.EditorStylesOptionsControl_btDefaults_Text;
      lbFontSample.Text = ControlsRes.EditorStylesOptionsControl_lbFontSample_Text;
      lbDisplayItems.Text = ControlsRes.EditorStylesOptionsControl_lbDisplayItems_Text;
      lbForeColor.Text = ControlsRes.EditorStylesOptionsControl_lbForeColor_Text;
      lbBackColor.Text = ControlsRes.EditorStylesOptionsControl_lbBackColor_Text;
      lbFontSampleSignature.Text = ControlsRes.EditorStylesOptionsControl_lbFontSampleSignature_Text;
      lbFontName.Text = ControlsRes.EditorStylesOptionsControl_lbFontName_Text;
    }
    #endregion

		private void cbForeColor_EditValueChanged(object sender, EventArgs e)
		{
			ColoredElement clElement = this.items[GetCurrentElementKey()];
			clElement.ForeColor = cbForeColor.Color;
			lbFontSample.ForeColor = cbForeColor.Color;
			this.items[GetCurrentElementKey()] = clElement;
		}

		private void cbBackColor_ColorChanged(object sender, EventArgs e)
		{
			ColoredElement clElement = this.items[GetCurrentElementKey()];
			clElement.BackColor = cbBackColor.Color;
			// The sample falls back to white for Transparent or Empty, though the element keeps
			// the chosen value.
			lbFontSample.BackColor = Color.White;
			if (cbBackColor.Color != Color.Transparent && cbBackColor.Color != Color.Empty)
				lbFontSample.BackColor = cbBackColor.Color;
			this.items[GetCurrentElementKey()] = clElement;
		}

		private void cbSize_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
      ValidateSize();
		}

    private void cbSize_SelectedIndexChanged(object sender, EventArgs e)
    {
      ValidateSize();
    }
    
		private void btDefaults_Click(object sender, System.EventArgs e)
		{
			float size;
			// Defaults come back as a style dictionary plus a font name and size. The int cast
			// truncates the size, so 9.75 becomes 9.
			IDictionary dictDefault = optionGroup.GetDefaults(out currentFontName, out size);
			currentFontSize = (int)size;
			
			UpdateCbFontSelectedIndex(FindComboBoxIndexByString(cbFontFamily, currentFontName), true);
			cbSize.Text = currentFontSize.ToString(CultureInfo.InvariantCulture);
			
			foreach (System.Collections.DictionaryEntry entry in dictDefault)
				this.items[(string)entry.Key] = (ColoredElement)entry.Value;
			
			// Refreshes the color editors and sample for the selected item from the new values.
			this.lbItemsSelectedIndexChanged(null,null);
		}

		/// <summary>
		/// Returns the index of the first item whose text starts with template, or -1 if none does.
		/// Because this is a prefix match, an earlier longer name with the same start can be
		/// picked.
		/// </summary>
		private int FindComboBoxIndexByString(ComboBoxEdit cbEdit, string template)
		{
			for (int i = 0; i < cbEdit.Properties.Items.Count; i++)
			{
				string s = cbEdit.Properties.Items[i].ToString();
				if (s.IndexOf(template) == 0)
					return i;
			}
			return -1;
		}
	}
}
