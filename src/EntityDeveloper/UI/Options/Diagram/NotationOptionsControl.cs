using System;
using System.Windows.Forms;
using Devart.Diagram;
using Devart.Shell.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace EntityDeveloper.Options.Diagram
{
  // The Notation settings of a diagram's options: shape skin, how properties are shown, shape
  // width, collapsed navigation properties and selection based highlighting. Every edit goes
  // straight into the options object given to SetOptions; with none given the controls are
  // disabled.
  internal class NotationOptionsControl : ScalableControl
  {
    /// <summary>
    /// The position of each name is the enum value it stands for: SelectedIndex is cast to SkinType
    /// and PropertyDetails and back, so the order must match the enums.
    /// </summary>
    private static readonly string[] skinNames = { "Default", "Classic", "Simple" };
    private static readonly string[] propertyDetailsNames = { "Name", "Name and Type" };

    private EdDiagramOptions documentOptions;
    private ViewOptions viewOptions;
    private bool filling;

    private GroupBox gbxShapes;
    private LabelControl lbSkin;
    private ComboBoxEdit cbSkin;
    private LabelControl lbPropertyDetails;
    private ComboBoxEdit cbPropertyDetails;
    private LabelControl lbShapeWidth;
    private NumericUpDown nudShapeWidth;
    private CheckEdit chbNavigationPropertiesCollapsed;
    private GroupBox gbxHighlighting;
    private CheckEdit chbSelectionBasedHighlighting;
    private CheckEdit chbMultipleSelectionBasedHighlighting;

    public NotationOptionsControl()
    {
      InitializeComponent();
      cbSkin.Properties.Items.AddRange(skinNames);
      cbPropertyDetails.Properties.Items.AddRange(propertyDetailsNames);
      FillControls();
    }

    internal void SetOptions(EdDiagramOptions newDocumentOptions, ViewOptions newViewOptions)
    {
      documentOptions = newDocumentOptions;
      viewOptions = newViewOptions;
      FillControls();
    }

    private void FillControls()
    {
      gbxShapes.Enabled = documentOptions != null;
      gbxHighlighting.Enabled = documentOptions != null;
      if (documentOptions == null)
        return;
      // While set, ControlChanged returns; without it each assignment would write the half-filled
      // controls back into the options.
      filling = true;
      try
      {
        cbSkin.SelectedIndex = (int)documentOptions.SkinType;
        cbPropertyDetails.SelectedIndex = (int)documentOptions.PropertyDetails;
        // NumericUpDown throws on a Value outside its range, so the stored width is clamped to
        // 50..1000; a stored 20 shows as 50 and is written back as 50 on the next edit.
        nudShapeWidth.Value = Math.Max(nudShapeWidth.Minimum, Math.Min(nudShapeWidth.Maximum, documentOptions.ShapeWidth));
        chbNavigationPropertiesCollapsed.Checked = documentOptions.NavigationPropertiesCollapsed;
        chbSelectionBasedHighlighting.Checked = documentOptions.SelectionBasedHighlighting;
        chbMultipleSelectionBasedHighlighting.Checked = documentOptions.EnableMultipleSelectionBasedHighlighting;
        chbMultipleSelectionBasedHighlighting.Enabled = documentOptions.SelectionBasedHighlighting;
      }
      finally
      {
        filling = false;
      }
    }

    private void ControlChanged(object sender, EventArgs e)
    {
      if (filling || documentOptions == null)
        return;
      // With nothing selected (index -1) the stored value is left as it is.
      if (cbSkin.SelectedIndex >= 0)
        documentOptions.SkinType = (SkinType)cbSkin.SelectedIndex;
      if (cbPropertyDetails.SelectedIndex >= 0)
        documentOptions.PropertyDetails = (PropertyDetails)cbPropertyDetails.SelectedIndex;
      documentOptions.ShapeWidth = (int)nudShapeWidth.Value;
      documentOptions.NavigationPropertiesCollapsed = chbNavigationPropertiesCollapsed.Checked;
      documentOptions.SelectionBasedHighlighting = chbSelectionBasedHighlighting.Checked;
      documentOptions.EnableMultipleSelectionBasedHighlighting = chbMultipleSelectionBasedHighlighting.Checked;
      // Multiple-selection highlighting is only editable while selection highlighting is on; its
      // stored value is kept either way.
      chbMultipleSelectionBasedHighlighting.Enabled = chbSelectionBasedHighlighting.Checked;
    }

    private void InitializeComponent()
    {
      this.gbxShapes = new GroupBox();
      this.lbSkin = new LabelControl();
      this.cbSkin = new ComboBoxEdit();
      this.lbPropertyDetails = new LabelControl();
      this.cbPropertyDetails = new ComboBoxEdit();
      this.lbShapeWidth = new LabelControl();
      this.nudShapeWidth = new NumericUpDown();
      this.chbNavigationPropertiesCollapsed = new CheckEdit();
      this.gbxHighlighting = new GroupBox();
      this.chbSelectionBasedHighlighting = new CheckEdit();
      this.chbMultipleSelectionBasedHighlighting = new CheckEdit();
      this.gbxShapes.SuspendLayout();
      this.gbxHighlighting.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudShapeWidth)).BeginInit();
      this.SuspendLayout();
      // 
      // gbxShapes
      // 
      this.gbxShapes.Controls.Add(this.lbSkin);
      this.gbxShapes.Controls.Add(this.cbSkin);
      this.gbxShapes.Controls.Add(this.lbPropertyDetails);
      this.gbxShapes.Controls.Add(this.cbPropertyDetails);
      this.gbxShapes.Controls.Add(this.lbShapeWidth);
      this.gbxShapes.Controls.Add(this.nudShapeWidth);
      this.gbxShapes.Controls.Add(this.chbNavigationPropertiesCollapsed);
      this.gbxShapes.Location = new System.Drawing.Point(8, 8);
      this.gbxShapes.Name = "gbxShapes";
      this.gbxShapes.Size = new System.Drawing.Size(392, 126);
      this.gbxShapes.TabIndex = 0;
      this.gbxShapes.TabStop = false;
      this.gbxShapes.Text = "Shapes";
      // 
      // lbSkin
      // 
      this.lbSkin.AutoSize = true;
      this.lbSkin.Location = new System.Drawing.Point(8, 22);
      this.lbSkin.Name = "lbSkin";
      this.lbSkin.TabIndex = 0;
      this.lbSkin.Text = "S&kin:";
      // 
      // cbSkin
      // 
      this.cbSkin.Location = new System.Drawing.Point(110, 19);
      this.cbSkin.Name = "cbSkin";
      this.cbSkin.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
      this.cbSkin.Size = new System.Drawing.Size(150, 21);
      this.cbSkin.TabIndex = 1;
      this.cbSkin.SelectedIndexChanged += new EventHandler(this.ControlChanged);
      // 
      // lbPropertyDetails
      // 
      this.lbPropertyDetails.AutoSize = true;
      this.lbPropertyDetails.Location = new System.Drawing.Point(8, 49);
      this.lbPropertyDetails.Name = "lbPropertyDetails";
      this.lbPropertyDetails.TabIndex = 2;
      this.lbPropertyDetails.Text = "&Property Details:";
      // 
      // cbPropertyDetails
      // 
      this.cbPropertyDetails.Location = new System.Drawing.Point(110, 46);
      this.cbPropertyDetails.Name = "cbPropertyDetails";
      this.cbPropertyDetails.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
      this.cbPropertyDetails.Size = new System.Drawing.Size(150, 21);
      this.cbPropertyDetails.TabIndex = 3;
      this.cbPropertyDetails.SelectedIndexChanged += new EventHandler(this.ControlChanged);
      // 
      // lbShapeWidth
      // 
      this.lbShapeWidth.AutoSize = true;
      this.lbShapeWidth.Location = new System.Drawing.Point(8, 76);
      this.lbShapeWidth.Name = "lbShapeWidth";
      this.lbShapeWidth.TabIndex = 4;
      this.lbShapeWidth.Text = "Shape &Width:";
      // 
      // nudShapeWidth
      // 
      this.nudShapeWidth.Location = new System.Drawing.Point(110, 73);
      this.nudShapeWidth.Maximum = new decimal(1000);
      this.nudShapeWidth.Minimum = new decimal(50);
      this.nudShapeWidth.Name = "nudShapeWidth";
      this.nudShapeWidth.Size = new System.Drawing.Size(60, 21);
      this.nudShapeWidth.TabIndex = 5;
      this.nudShapeWidth.Value = new decimal(150);
      this.nudShapeWidth.ValueChanged += new EventHandler(this.ControlChanged);
      // 
      // chbNavigationPropertiesCollapsed
      // 
      this.chbNavigationPropertiesCollapsed.AutoSize = true;
      this.chbNavigationPropertiesCollapsed.Location = new System.Drawing.Point(8, 100);
      this.chbNavigationPropertiesCollapsed.Name = "chbNavigationPropertiesCollapsed";
      this.chbNavigationPropertiesCollapsed.Size = new System.Drawing.Size(250, 18);
      this.chbNavigationPropertiesCollapsed.TabIndex = 6;
      this.chbNavigationPropertiesCollapsed.Text = "&Collapse Navigation Properties";
      this.chbNavigationPropertiesCollapsed.CheckedChanged += new EventHandler(this.ControlChanged);
      // 
      // gbxHighlighting
      // 
      this.gbxHighlighting.Controls.Add(this.chbSelectionBasedHighlighting);
      this.gbxHighlighting.Controls.Add(this.chbMultipleSelectionBasedHighlighting);
      this.gbxHighlighting.Location = new System.Drawing.Point(8, 138);
      this.gbxHighlighting.Name = "gbxHighlighting";
      this.gbxHighlighting.Size = new System.Drawing.Size(392, 72);
      this.gbxHighlighting.TabIndex = 1;
      this.gbxHighlighting.TabStop = false;
      this.gbxHighlighting.Text = "Highlighting";
      // 
      // chbSelectionBasedHighlighting
      // 
      this.chbSelectionBasedHighlighting.AutoSize = true;
      this.chbSelectionBasedHighlighting.Location = new System.Drawing.Point(8, 20);
      this.chbSelectionBasedHighlighting.Name = "chbSelectionBasedHighlighting";
      this.chbSelectionBasedHighlighting.Size = new System.Drawing.Size(250, 18);
      this.chbSelectionBasedHighlighting.TabIndex = 0;
      this.chbSelectionBasedHighlighting.Text = "&Highlight Related Shapes of the Selection";
      this.chbSelectionBasedHighlighting.CheckedChanged += new EventHandler(this.ControlChanged);
      // 
      // chbMultipleSelectionBasedHighlighting
      // 
      this.chbMultipleSelectionBasedHighlighting.AutoSize = true;
      this.chbMultipleSelectionBasedHighlighting.Location = new System.Drawing.Point(24, 44);
      this.chbMultipleSelectionBasedHighlighting.Name = "chbMultipleSelectionBasedHighlighting";
      this.chbMultipleSelectionBasedHighlighting.Size = new System.Drawing.Size(250, 18);
      this.chbMultipleSelectionBasedHighlighting.TabIndex = 1;
      this.chbMultipleSelectionBasedHighlighting.Text = "Also for &Multiple Selection";
      this.chbMultipleSelectionBasedHighlighting.CheckedChanged += new EventHandler(this.ControlChanged);
      // 
      // NotationOptionsControl
      // 
      this.Controls.Add(this.gbxShapes);
      this.Controls.Add(this.gbxHighlighting);
      this.Name = "NotationOptionsControl";
      this.Padding = new Padding(8);
      this.Size = new System.Drawing.Size(408, 246);
      this.gbxShapes.ResumeLayout(false);
      this.gbxShapes.PerformLayout();
      this.gbxHighlighting.ResumeLayout(false);
      this.gbxHighlighting.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudShapeWidth)).EndInit();
      this.ResumeLayout(false);
    }
  }
}
