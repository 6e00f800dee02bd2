/*
 * Lets the user edit two option objects, a ViewOptions and an IDiagramOptions, through three group
 * boxes of editors. Most editors are data-bound to the two BindingSources, and SetOptions attaches
 * new objects to them or refreshes them. The shadow offset is the exception: FillControls copies
 * it into the X and Y spin editors, and their ValueChanged handlers write each edit back.
 * AllowChangeWheelScale hides the wheel-scale checkbox and shifts the layout to close the gap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.Diagram;
using Devart.Shell.Controls;

namespace EntityDeveloper.Options.Diagram
{
  internal class DiagramOptionsControl : ScalableControl
  {
    /// <summary>
    /// Both fields stay null until SetOptions is called, and FillControls disables the group boxes
    /// that depend on a null object.
    /// </summary>
    private ViewOptions viewOptions = null;
    private IDiagramOptions diagramOptions = null;

    public DiagramOptionsControl()
    {
      this.InitializeComponent();
      this.InitializeStrings();

      this.FillControls();
    }

    internal ViewOptions ViewOptions
    {
      get { return this.viewOptions; }
    }

    internal IDiagramOptions DiagramOptions
    {
      get { return this.diagramOptions; }
    }

    /// <summary>
    /// Starts true because the designer layout already shows cbWheelScale, so no layout shift is
    /// needed at startup.
    /// </summary>
    private bool allowChangeWheelScale = true;
    internal bool AllowChangeWheelScale
    {
      get { return this.allowChangeWheelScale; }
      set
      {
        // The layout shift is relative, so it may run only on a real change; applying it twice
        // would move the boxes twice.
        if (value != this.allowChangeWheelScale)
        {
          this.allowChangeWheelScale = value;

          this.cbWheelScale.Visible = this.allowChangeWheelScale;

          // With the designer positions (wheel at Y 101, print markup at 73) the delta is 28.
          // Hiding subtracts it, so gbxGeneral goes from 126 to 98 high and gbxGrid moves from Y
          // 138 to 110; showing again adds it back.
          Size layoutDelta = new Size(0, this.cbWheelScale.Location.Y - this.cbShowPrintMarkup.Location.Y);
          if (!this.allowChangeWheelScale)
            layoutDelta.Height = -layoutDelta.Height;

          this.gbxGeneral.Size += layoutDelta;
          this.gbxGrid.Location += layoutDelta;
          this.gbxShadow.Location += layoutDelta;
        }
      }
    }

    internal void SetOptions(ViewOptions newViewOptions, IDiagramOptions newDiagramOptions)
    {
      // A new object is attached as the DataSource. The same object gets ResetBindings(false)
      // instead, so bound editors re-read values that may have changed in place while the property
      // schema stays as it was.
      if (this.viewOptions != newViewOptions)
      {
        this.viewOptions = newViewOptions;
        this.viewOptionsBindingSource.DataSource = newViewOptions;
      }
      else
        this.viewOptionsBindingSource.ResetBindings(false);

      if (this.diagramOptions != newDiagramOptions)
      {
        this.diagramOptions = newDiagramOptions;
        this.diagramOptionsBindingSource.DataSource = newDiagramOptions;
      }
      else
        this.diagramOptionsBindingSource.ResetBindings(false);

      this.FillControls();
    }

    private void FillControls()
    {
      this.gbxGrid.Enabled = (this.diagramOptions != null);
      this.gbxShadow.Enabled = (this.viewOptions != null);
      this.gbxGeneral.Enabled = (this.diagramOptions != null);

      // Setting each spin editor's Value raises its ValueChanged handler, which writes back an
      // offset made from the copied X and the object's current Y, so the stored offset comes back
      // unchanged.
      if (this.viewOptions != null)
      {
        this.xValueNumericUpDown.Value = (decimal)this.viewOptions.ShadowOffset.XValue;
        this.yValueNumericUpDown.Value = (decimal)this.viewOptions.ShadowOffset.YValue;
      }
    }

    /// <summary>
    /// ShadowOffset is replaced as a whole PointD, keeping the other coordinate from the current
    /// offset.
    /// </summary>
    private void xValueNumericUpDown_ValueChanged(object sender, EventArgs e)
    {
      if (this.viewOptions != null)
        this.viewOptions.ShadowOffset = new PointD((double)this.xValueNumericUpDown.Value, this.viewOptions.ShadowOffset.YValue);
    }

    private void yValueNumericUpDown_ValueChanged(object sender, EventArgs e)
    {
      if (this.viewOptions != null)
        this.viewOptions.ShadowOffset = new PointD(this.viewOptions.ShadowOffset.XValue, (double)this.yValueNumericUpDown.Value);
    }

    private void InitializeStrings()
    {
      this.gbxGrid.Text = "Grid";
      this.gridEnabledCheckBox.Text = "S&how Grid";
      this.gridStepLabel.Text = "Grid &Step";
      this.enableGridSnapCheckBox.Text = "&Enable Grid Snap";
      this.gbxShadow.Text = "Shadow";
      this.enableShadowsCheckBox.Text = "E&nable Shadows";
      this.xValueLabel.Text = "&X Offset";
      this.yValueLabel.Text = "&Y Offset";
      this.gbxGeneral.Text = "General";
      this.backgroundColorLabel.Text = "&Background Color:";
      this.cbPreserveRouting.Text = "&Preserve Routing";
      this.cbShowPrintMarkup.Text = "Show Print &Markup";
      this.cbAutoScale.Text = "&Auto Scale on Drop";
      this.cbWheelScale.Text = "&Wheel Scale";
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
    /// The binding sources are typed to IDiagramOptions and ViewOptions at design time so that
    /// bindings resolve before any object is set. The X and Y spin editors are enabled only while
    /// the enable-shadows checkbox is checked.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.gbxGrid = new System.Windows.Forms.GroupBox();
      this.gridEnabledCheckBox = new DevExpress.XtraEditors.CheckEdit();
      this.diagramOptionsBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this.gridStepNumericUpDown = new DevExpress.XtraEditors.SpinEdit();
      this.gridStepLabel = new DevExpress.XtraEditors.LabelControl();
      this.enableGridSnapCheckBox = new DevExpress.XtraEditors.CheckEdit();
      this.viewOptionsBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this.gbxShadow = new System.Windows.Forms.GroupBox();
      this.yValueNumericUpDown = new DevExpress.XtraEditors.SpinEdit();
      this.enableShadowsCheckBox = new DevExpress.XtraEditors.CheckEdit();
      this.xValueNumericUpDown = new DevExpress.XtraEditors.SpinEdit();
      this.xValueLabel = new DevExpress.XtraEditors.LabelControl();
      this.yValueLabel = new DevExpress.XtraEditors.LabelControl();
      this.gbxGeneral = new System.Windows.Forms.GroupBox();
      this.cbPreserveRouting = new DevExpress.XtraEditors.CheckEdit();
      this.cbShowPrintMarkup = new DevExpress.XtraEditors.CheckEdit();
      this.cbWheelScale = new DevExpress.XtraEditors.CheckEdit();
      this.cbAutoScale = new DevExpress.XtraEditors.CheckEdit();
      this.backgroundColorColorBox = new DevExpress.XtraEditors.ColorEdit();
      this.backgroundColorLabel = new DevExpress.XtraEditors.LabelControl();
      this.gbxGrid.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.diagramOptionsBindingSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridStepNumericUpDown)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.viewOptionsBindingSource)).BeginInit();
      this.gbxShadow.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.yValueNumericUpDown)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.xValueNumericUpDown)).BeginInit();
      this.gbxGeneral.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.backgroundColorColorBox)).BeginInit();
      this.SuspendLayout();
      // 
      // gbxGrid
      // 
      this.gbxGrid.Controls.Add(this.gridEnabledCheckBox);
      this.gbxGrid.Controls.Add(this.enableGridSnapCheckBox);
      this.gbxGrid.Controls.Add(this.gridStepLabel);
      this.gbxGrid.Controls.Add(this.gridStepNumericUpDown);
      this.gbxGrid.Location = new System.Drawing.Point(8, 138);
      this.gbxGrid.Name = "gbxGrid";
      this.gbxGrid.Size = new System.Drawing.Size(190, 100);
      this.gbxGrid.TabIndex = 2;
      this.gbxGrid.TabStop = false;
      this.gbxGrid.Text = "Grid";
      // 
      // gridEnabledCheckBox
      // 
      this.gridEnabledCheckBox.AutoSize = true;
      this.gridEnabledCheckBox.DataBindings.Add(new Binding("CheckState", this.diagramOptionsBindingSource, "GridEnabled", true));
      this.gridEnabledCheckBox.Location = new System.Drawing.Point(8, 20);
      this.gridEnabledCheckBox.Name = "gridEnabledCheckBox";
      this.gridEnabledCheckBox.Size = new System.Drawing.Size(80, 18);
      this.gridEnabledCheckBox.TabIndex = 1;
      this.gridEnabledCheckBox.Text = "S&how Grid";
      // 
      // diagramOptionsBindingSource
      // 
      this.diagramOptionsBindingSource.DataSource = typeof(EntityDeveloper.Options.Diagram.IDiagramOptions);
      // 
      // gridStepNumericUpDown
      // 
      this.gridStepNumericUpDown.DataBindings.Add(new Binding("Value", this.diagramOptionsBindingSource, "GridStep", true));
      this.gridStepNumericUpDown.Location = new System.Drawing.Point(8, 66);
      this.gridStepNumericUpDown.Name = "gridStepNumericUpDown";
      this.gridStepNumericUpDown.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      this.gridStepNumericUpDown.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
      new DevExpress.XtraEditors.Controls.EditorButton()});
      this.gridStepNumericUpDown.Properties.IsFloatValue = false;
      this.gridStepNumericUpDown.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.gridStepNumericUpDown.Properties.Mask.EditMask = "\\d{1,5}";
      this.gridStepNumericUpDown.Properties.MaxValue = new decimal(new int[] {
      200,
      0,
      0,
      0});
      this.gridStepNumericUpDown.Properties.MinValue = new decimal(new int[] {
      2,
      0,
      0,
      0});
      this.gridStepNumericUpDown.Value = new decimal(new int[] {
      2,
      0,
      0,
      0});
      this.gridStepNumericUpDown.Size = new System.Drawing.Size(55, 21);
      this.gridStepNumericUpDown.TabIndex = 4;
      // 
      // gridStepLabel
      // 
      this.gridStepLabel.AutoSize = true;
      this.gridStepLabel.Location = new System.Drawing.Point(76, 68);
      this.gridStepLabel.Name = "gridStepLabel";
      this.gridStepLabel.Size = new System.Drawing.Size(51, 13);
      this.gridStepLabel.TabIndex = 3;
      this.gridStepLabel.Text = "Grid &Step";
      // 
      // enableGridSnapCheckBox
      // 
      this.enableGridSnapCheckBox.AutoSize = true;
      this.enableGridSnapCheckBox.DataBindings.Add(new Binding("CheckState", this.viewOptionsBindingSource, "EnableGridSnap", true));
      this.enableGridSnapCheckBox.Location = new System.Drawing.Point(8, 43);
      this.enableGridSnapCheckBox.Name = "enableGridSnapCheckBox";
      this.enableGridSnapCheckBox.Size = new System.Drawing.Size(113, 18);
      this.enableGridSnapCheckBox.TabIndex = 2;
      this.enableGridSnapCheckBox.Text = "&Enable Grid Snap";
      // 
      // viewOptionsBindingSource
      // 
      this.viewOptionsBindingSource.DataSource = typeof(Devart.Diagram.ViewOptions);
      // 
      // gbxShadow
      // 
      this.gbxShadow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.gbxShadow.Controls.Add(this.enableShadowsCheckBox);
      this.gbxShadow.Controls.Add(this.xValueLabel);
      this.gbxShadow.Controls.Add(this.xValueNumericUpDown);
      this.gbxShadow.Controls.Add(this.yValueLabel);
      this.gbxShadow.Controls.Add(this.yValueNumericUpDown);
      this.gbxShadow.Location = new System.Drawing.Point(210, 138);
      this.gbxShadow.Name = "gbxShadow";
      this.gbxShadow.Size = new System.Drawing.Size(190, 100);
      this.gbxShadow.TabIndex = 3;
      this.gbxShadow.Text = "Shadow";
      // 
      // enableShadowsCheckBox
      // 
      this.enableShadowsCheckBox.AutoSize = true;
      this.enableShadowsCheckBox.DataBindings.Add(new Binding("CheckState", this.viewOptionsBindingSource, "EnableShadows", true));
      this.enableShadowsCheckBox.Location = new System.Drawing.Point(8, 20);
      this.enableShadowsCheckBox.Name = "enableShadowsCheckBox";
      this.enableShadowsCheckBox.Size = new System.Drawing.Size(110, 18);
      this.enableShadowsCheckBox.TabIndex = 1;
      this.enableShadowsCheckBox.Text = "E&nable Shadows";
      // 
      // xValueNumericUpDown
      // 
      this.xValueNumericUpDown.DataBindings.Add(new Binding("Enabled", this.enableShadowsCheckBox, "Checked", true));
      this.xValueNumericUpDown.Location = new System.Drawing.Point(16, 44);
      this.xValueNumericUpDown.Name = "xValueNumericUpDown";
      this.xValueNumericUpDown.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      this.xValueNumericUpDown.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
      new DevExpress.XtraEditors.Controls.EditorButton()});
      this.xValueNumericUpDown.Properties.IsFloatValue = false;
      this.xValueNumericUpDown.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.xValueNumericUpDown.Properties.Mask.EditMask = "\\d{1,5}";
      this.xValueNumericUpDown.Properties.MaxValue = new decimal(new int[] {
      20,
      0,
      0,
      0});
      this.xValueNumericUpDown.Properties.MinValue = new decimal(new int[] {
      20,
      0,
      0,
      -2147483648});
      this.xValueNumericUpDown.Size = new System.Drawing.Size(55, 21);
      this.xValueNumericUpDown.TabIndex = 3;
      this.xValueNumericUpDown.ValueChanged += new EventHandler(this.xValueNumericUpDown_ValueChanged);
      // 
      // xValueLabel
      // 
      this.xValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)));
      this.xValueLabel.AutoSize = true;
      this.xValueLabel.Location = new System.Drawing.Point(81, 46);
      this.xValueLabel.Name = "xValueLabel";
      this.xValueLabel.Size = new System.Drawing.Size(47, 13);
      this.xValueLabel.TabIndex = 2;
      this.xValueLabel.Text = "&X Offset";
      // 
      // yValueLabel
      // 
      this.yValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)));
      this.yValueLabel.AutoSize = true;
      this.yValueLabel.Location = new System.Drawing.Point(81, 73);
      this.yValueLabel.Name = "yValueLabel";
      this.yValueLabel.Size = new System.Drawing.Size(47, 13);
      this.yValueLabel.TabIndex = 4;
      this.yValueLabel.Text = "&Y Offset";
      // 
      // yValueNumericUpDown
      // 
      this.yValueNumericUpDown.DataBindings.Add(new Binding("Enabled", this.enableShadowsCheckBox, "Checked", true));
      this.yValueNumericUpDown.Location = new System.Drawing.Point(16, 71);
      this.yValueNumericUpDown.Name = "yValueNumericUpDown";
      this.yValueNumericUpDown.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      this.yValueNumericUpDown.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
      new DevExpress.XtraEditors.Controls.EditorButton()});
      this.yValueNumericUpDown.Properties.IsFloatValue = false;
      this.yValueNumericUpDown.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.yValueNumericUpDown.Properties.Mask.EditMask = "\\d{1,5}";
      this.yValueNumericUpDown.Properties.MaxValue = new decimal(new int[] {
      20,
      0,
      0,
      0});
      this.yValueNumericUpDown.Properties.MinValue = new decimal(new int[] {
      20,
      0,
      0,
      -2147483648});
      this.yValueNumericUpDown.Size = new System.Drawing.Size(55, 21);
      this.yValueNumericUpDown.TabIndex = 5;
      this.yValueNumericUpDown.ValueChanged += new EventHandler(this.yValueNumericUpDown_ValueChanged);
      // 
      // gbxGeneral
      // 
      this.gbxGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.gbxGeneral.Controls.Add(this.backgroundColorLabel);
      this.gbxGeneral.Controls.Add(this.backgroundColorColorBox);
      this.gbxGeneral.Controls.Add(this.cbAutoScale);
      this.gbxGeneral.Controls.Add(this.cbPreserveRouting);
      this.gbxGeneral.Controls.Add(this.cbShowPrintMarkup);
      this.gbxGeneral.Controls.Add(this.cbWheelScale);
      this.gbxGeneral.Location = new System.Drawing.Point(8, 8);
      this.gbxGeneral.Name = "gbxGeneral";
      this.gbxGeneral.Size = new System.Drawing.Size(392, 126);
      this.gbxGeneral.TabIndex = 1;
      this.gbxGeneral.TabStop = false;
      this.gbxGeneral.Text = "General";
      // 
      // cbPreserveRouting
      // 
      this.cbPreserveRouting.AutoSize = true;
      this.cbPreserveRouting.DataBindings.Add(new Binding("CheckState", this.diagramOptionsBindingSource, "PreserveRouting", true));
      this.cbPreserveRouting.Location = new System.Drawing.Point(210, 45);
      this.cbPreserveRouting.Name = "cbPreserveRouting";
      this.cbPreserveRouting.Size = new System.Drawing.Size(115, 18);
      this.cbPreserveRouting.TabIndex = 4;
      this.cbPreserveRouting.Text = "&Preserve Routing";
      // 
      // cbShowPrintMarkup
      // 
      this.cbShowPrintMarkup.AutoSize = true;
      this.cbShowPrintMarkup.DataBindings.Add(new Binding("CheckState", this.viewOptionsBindingSource, "PrintMarkupEnabled", true));
      this.cbShowPrintMarkup.Location = new System.Drawing.Point(210, 73);
      this.cbShowPrintMarkup.Name = "cbShowPrintMarkup";
      this.cbShowPrintMarkup.Size = new System.Drawing.Size(115, 18);
      this.cbShowPrintMarkup.TabIndex = 5;
      this.cbShowPrintMarkup.Text = "Show Print &Markup";
      // 
      // cbWheelScale
      // 
      this.cbWheelScale.AutoSize = true;
      this.cbWheelScale.DataBindings.Add(new Binding("CheckState", this.viewOptionsBindingSource, "WheelScale", true));
      this.cbWheelScale.Location = new System.Drawing.Point(210, 101);
      this.cbWheelScale.Name = "cbWheelScale";
      this.cbWheelScale.Size = new System.Drawing.Size(115, 18);
      this.cbWheelScale.TabIndex = 6;
      this.cbWheelScale.Text = "&Wheel Scale";
      // 
      // cbAutoScale
      // 
      this.cbAutoScale.DataBindings.Add(new Binding("CheckState", this.diagramOptionsBindingSource, "AutoScale", true));
      this.cbAutoScale.Location = new System.Drawing.Point(210, 17);
      this.cbAutoScale.Name = "cbAutoScale";
      this.cbAutoScale.Size = new System.Drawing.Size(174, 29);
      this.cbAutoScale.TabIndex = 3;
      this.cbAutoScale.Text = "&Auto Scale on Drop";
      // 
      // backgroundColorColorBox
      // 
      this.backgroundColorColorBox.DataBindings.Add(new Binding("EditValue", this.diagramOptionsBindingSource, "BackgroundColor", true));
      this.backgroundColorColorBox.EditValue = System.Drawing.Color.Empty;
      this.backgroundColorColorBox.Location = new System.Drawing.Point(8, 43);
      this.backgroundColorColorBox.Name = "backgroundColorColorBox";
      this.backgroundColorColorBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
      new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.backgroundColorColorBox.Size = new System.Drawing.Size(135, 20);
      this.backgroundColorColorBox.TabIndex = 2;
      // 
      // backgroundColorLabel
      // 
      this.backgroundColorLabel.AutoSize = true;
      this.backgroundColorLabel.Location = new System.Drawing.Point(8, 20);
      this.backgroundColorLabel.Name = "backgroundColorLabel";
      this.backgroundColorLabel.Size = new System.Drawing.Size(95, 13);
      this.backgroundColorLabel.TabIndex = 1;
      this.backgroundColorLabel.Text = "&Background Color:";
      // 
      // DiagramOptionsControl
      // 
      this.Controls.Add(this.gbxGeneral);
      this.Controls.Add(this.gbxGrid);
      this.Controls.Add(this.gbxShadow);
      this.Name = "DiagramOptionsControl";
      this.Padding = new System.Windows.Forms.Padding(8);
      this.Size = new System.Drawing.Size(408, 246);
      this.gbxGrid.ResumeLayout(false);
      this.gbxGrid.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.diagramOptionsBindingSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridStepNumericUpDown)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.viewOptionsBindingSource)).EndInit();
      this.gbxShadow.ResumeLayout(false);
      this.gbxShadow.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.yValueNumericUpDown)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.xValueNumericUpDown)).EndInit();
      this.gbxGeneral.ResumeLayout(false);
      this.gbxGeneral.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.backgroundColorColorBox)).EndInit();
      this.ResumeLayout(false);

    }

    private IContainer components;

    private GroupBox gbxGrid;
    private DevExpress.XtraEditors.CheckEdit gridEnabledCheckBox;
    private DevExpress.XtraEditors.SpinEdit gridStepNumericUpDown;
    private DevExpress.XtraEditors.LabelControl gridStepLabel;
    private DevExpress.XtraEditors.CheckEdit enableGridSnapCheckBox;
    private GroupBox gbxShadow;
    private DevExpress.XtraEditors.SpinEdit yValueNumericUpDown;
    private DevExpress.XtraEditors.CheckEdit enableShadowsCheckBox;
    private DevExpress.XtraEditors.SpinEdit xValueNumericUpDown;
    private DevExpress.XtraEditors.LabelControl xValueLabel;
    private DevExpress.XtraEditors.LabelControl yValueLabel;
    private GroupBox gbxGeneral;
    private BindingSource viewOptionsBindingSource;
    private DevExpress.XtraEditors.LabelControl backgroundColorLabel;
    private DevExpress.XtraEditors.ColorEdit backgroundColorColorBox;
    private BindingSource diagramOptionsBindingSource;
    private DevExpress.XtraEditors.CheckEdit cbAutoScale;
    private DevExpress.XtraEditors.CheckEdit cbPreserveRouting;
    private DevExpress.XtraEditors.CheckEdit cbShowPrintMarkup;
    private DevExpress.XtraEditors.CheckEdit cbWheelScale;

    #endregion
  }
}
