/*
 * The first page of the transform wizard lets the user pick one of four actions for the selected
 * classes: extract a new complex type, reuse an existing complex type, build a TPT hierarchy, or
 * build a TPC hierarchy. On forward activation it hides the options the model descriptor does not
 * support, moving the lower controls up and shrinking the page. It then disables the actions
 * missing from the wizard's enabled-action flags and checks a default. The radio-button handlers
 * toggle the related inputs and IsFinish. On forward deactivation the chosen action and its name
 * or type are written to the wizard, and every action except extracting a complex type calls
 * Finish at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Devart.Shell;

namespace EntityDeveloper
{
  internal class TransformWizardStartPage : TransformWizardPageBase
  {
    #region Constructors

    public TransformWizardStartPage(TransformWizard wizard)
      : base(wizard)
    {
      InitializeComponent();

      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

      CanPrev = false;

      // Only TransformEntities mode is handled, and construction throws for any other mode.
      var mode = Wizard.WizardMode;
      switch (mode) {
        case TransformWizardMode.TransformEntities:
          HelpKeyword = HelpKeywords.TransformWizardStartPage;
          break;
        
        default:
          throw new InvalidOperationException();
      }
    }

    #endregion

    #region Overrides  
    
    /// <summary>
    /// Options are applied only when the page is reached by moving forward.
    /// </summary>
    protected override bool OnActivate(bool forward)
    {
      if (forward) {
        ApplyAvailableOptions();
      }      
      return base.OnActivate(forward);
    }

    protected override bool OnAfterShow(bool forward)
    {
      return base.OnAfterShow(forward);
    }

    /// <summary>
    /// Moving forward commits the checked action. Returning false keeps the page open after a
    /// validation error has been shown.
    /// </summary>
    protected override bool OnDeactivate(bool forward)
    {
      if (forward) {
        if (rbExtractComplexType.Checked) {
          try {
            UpdateExtractedComplexTypeName();          
          }
          catch (EDApplicationException ex) {
            ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex.Message);
            return false;
          }
          Wizard.NewComplexTypeName = tbExtractComplexTypeName.Text;
          Wizard.Action = TransformAction.ExtractComplexType;
        }
        else if (rbUseComplexType.Checked) {
          if (cbUseComplexTypeName.SelectedItem == null) {
            ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "Complex type not selected.");
            cbUseComplexTypeName.Focus();
            return false;
          }
          Wizard.ExistingComplexType = (ComplexType)cbUseComplexTypeName.SelectedItem;
          Wizard.Action = TransformAction.UseComplexType;
          Wizard.Finish();
        }
        else if (rbTpt.Checked) {
          Wizard.Action = TransformAction.CreateTablePerType;
          Wizard.Finish();
        }
        else if (rbTpc.Checked) {
          try {
            UpdateBaseTpcClassName();
          }
          catch (EDApplicationException ex) {
            ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex.Message);
            return false;
          }
          Wizard.Action = TransformAction.CreateTablePerConcreteType;
          Wizard.Finish();
        }
        else {
          // Reaching this branch with no option checked throws.
          throw new InvalidOperationException();
        }
      }

      return base.OnDeactivate(forward);
    }

    #endregion

    #region Methods
    private void ApplyAvailableOptions()
    {    
      #region ComplexType opts and rb
      if (!Wizard.ModelDescriptor.IsComplexTypeSupported) {
        rbExtractComplexType.Visible =
        lbExtractComplexType.Visible =
        tbExtractComplexTypeName.Visible =                                
        rbUseComplexType.Visible =
        lbUseComplexType.Visible =
        cbUseComplexTypeName.Visible = 
        lbPreviewExisting.Visible= false;
        // The complex-type block runs from rbExtractComplexType down to rbTpt, so everything below
        // moves up by that gap. With the designer positions that is 163 - 5 = 158 pixels.
        var deltaHeight = rbTpt.Top - rbExtractComplexType.Top;

        rbTpt.Top -= deltaHeight;
        lbTpt.Top -= deltaHeight;
        rbTpc.Top -= deltaHeight;
        lbTpc.Top -= deltaHeight;
        lbTpcNewClassName.Top -= deltaHeight;
        tbTpcNewClassName.Top -= deltaHeight;
        Height -= deltaHeight;
      }
      #endregion

      #region TPT and rb
      if (!Wizard.ModelDescriptor.IsTptSupported(Wizard.Model)) {
        rbTpt.Visible =
        lbTpt.Visible = false;

        // Both controls moved by the same amount if the complex-type block was removed first, so
        // the gap stays 229 - 163 = 66 either way.
        var deltaHeight = rbTpc.Top - rbTpt.Top;

        rbTpc.Top -= deltaHeight;
        lbTpc.Top -= deltaHeight;
        lbTpcNewClassName.Top -= deltaHeight;
        tbTpcNewClassName.Top -= deltaHeight;
        Height -= deltaHeight;
      }
      #endregion

      #region TPC and rb
      if (!Wizard.ModelDescriptor.IsTpcSupported(Wizard.Model)) {
        rbTpc.Visible =
        lbTpc.Visible =        
        lbTpcNewClassName.Visible =
        tbTpcNewClassName.Visible =
        lbPreviewTpc.Visible = false;
        // TPC is the last block, so everything from its top to the bottom is cut from the page
        // height.
        var deltaHeight = Height - rbTpc.Top;
                
        Height -= deltaHeight;
      }
      #endregion

      if (Wizard.Classes.Count == 1) {
        lbHeaderSubtitle.Text = "Choose what to do with the object.";
      }

      #region Visibility and radio buttons inited
      // The radio buttons share pnPage, so each Checked = true unchecks the others. Because the
      // blocks run in this order, the default ends up as the first enabled option among Use,
      // Extract, TPT and TPC. Extract is checked only when Use did not end up checked.
      if ((Wizard.EnabledActions & TransformAction.CreateTablePerConcreteType) == TransformAction.None) {
        rbTpc.Enabled =
        lbTpc.Enabled =
        lbTpcNewClassName.Enabled =
        tbTpcNewClassName.Enabled = 
        lbPreviewTpc.Enabled = false;
      }
      else {
        rbTpc.Checked = true;
      }
      if ((Wizard.EnabledActions & TransformAction.CreateTablePerType) == TransformAction.None) {
        rbTpt.Enabled =
        lbTpt.Enabled = false;
      }
      else {
        rbTpt.Checked = true;
      }
      if ((Wizard.EnabledActions & TransformAction.UseComplexType) == TransformAction.None) {
        lbUseComplexType.Enabled =
        rbUseComplexType.Enabled =
        cbUseComplexTypeName.Enabled = 
        lbPreviewExisting.Enabled = false;
      }
      else {
        cbUseComplexTypeName.Items.AddRange(Wizard.ComplexTypes.ToArray());
        rbUseComplexType.Checked = true;
      }
      if ((Wizard.EnabledActions & TransformAction.ExtractComplexType) == TransformAction.None) {
        rbExtractComplexType.Enabled =
        lbExtractComplexType.Enabled =
        tbExtractComplexTypeName.Enabled = false;
      }
      else {
        rbExtractComplexType.Checked = !rbUseComplexType.Checked;
      }

      // With no enabled action the header is greyed out and Next is blocked.
      if (Wizard.EnabledActions == TransformAction.None) {
        lbHeaderTitle.Enabled =
        lbHeaderSubtitle.Enabled = false;
        CanNext = false;
      }
      #endregion
    }

    #region ExtractComplexType
    private void rbExtractComplexType_CheckedChanged(object sender, EventArgs e)
    {
      tbExtractComplexTypeName.Enabled = rbExtractComplexType.Checked;

      // Extract is the only option that does not call Finish on deactivation, so it clears
      // IsFinish while the other handlers set it.
      IsFinish = !rbExtractComplexType.Checked;

      if (rbExtractComplexType.Checked && Wizard.ExtractedProperties != null) {
        // The suggested name is the first extracted property's name plus "Type", made valid for
        // the model. For example, a property "Address" gives the candidate "AddressType".
        tbExtractComplexTypeName.Text = NamesValidator.GetValidClassName(Wizard.Model, Wizard.ExtractedProperties[0].Name + "Type");
      }
      else {
        tbExtractComplexTypeName.Text = string.Empty;
      }
    }

    /// <summary>
    /// Validates the typed name against the first selected class and does not store it. On failure
    /// it focuses the box and rethrows so the caller can report the error and stay on the page.
    /// </summary>
    private void UpdateExtractedComplexTypeName()
    {
      try {
        Wizard.Classes.First().ValidateName(tbExtractComplexTypeName.Text);
      }
      catch (EDApplicationException) {
        tbExtractComplexTypeName.Focus();
        throw;
      }
    }
    #endregion
    #region Use complex type
    private void rbUseComplexType_CheckedChanged(object sender, EventArgs e)
    {
      cbUseComplexTypeName.Enabled = rbUseComplexType.Checked;
      IsFinish = rbUseComplexType.Checked;
      if (rbUseComplexType.Checked) {
        // A type is auto-selected only when there is exactly one candidate. Otherwise the user
        // must pick one, and Preview stays off until a ComplexType is selected.
        if (cbUseComplexTypeName.Items.Count == 1) {
          cbUseComplexTypeName.SelectedItem = cbUseComplexTypeName.Items[0];
        }
        else {
          lbPreviewExisting.Enabled = false;
        }
      }
      else {
        // Clearing the selection raises SelectedIndexChanged when an item was selected, which
        // disables Preview.
        cbUseComplexTypeName.SelectedItem = null;
      }
    }
    private void cbUseComplexTypeName_SelectedIndexChanged(object sender, EventArgs e)
    {     
      lbPreviewExisting.Enabled = cbUseComplexTypeName.SelectedItem is ComplexType;
    }
    #endregion

    #region Tpt
    private void rbTpt_CheckedChanged(object sender, EventArgs e)
    {
      IsFinish = rbTpt.Checked;
    }

    #endregion

    #region Tpc
    private void rbTpc_CheckedChanged(object sender, EventArgs e)
    {
      tbTpcNewClassName.Enabled = rbTpc.Checked;
      IsFinish = rbTpc.Checked;
      lbPreviewTpc.Enabled = rbTpc.Checked;
      if (rbTpc.Checked) {
        // The text box shows the wizard's prepared base-class name, which is written back only in
        // UpdateBaseTpcClassName.
        tbTpcNewClassName.Text = Wizard.NewTpcBaseClass.Name;
      }
      else {
        tbTpcNewClassName.Text = string.Empty;
      }
    }

    /// <summary>
    /// Unlike the extract check, this also renames NewTpcBaseClass after validation succeeds, so
    /// both Preview and Finish see the typed name.
    /// </summary>
    private void UpdateBaseTpcClassName()
    {
      try {
        Wizard.Classes.First().ValidateName(tbTpcNewClassName.Text);
      }
      catch (EDApplicationException) {
        tbTpcNewClassName.Focus();
        throw;
      }
      Wizard.NewTpcBaseClass.Name = tbTpcNewClassName.Text;
    }

    #endregion

    #region Preview clicks
    private void lbPreviewExisting_Click(object sender, EventArgs e)
    {
      // The cast relies on Preview being enabled only while a ComplexType is selected.
      var selectedComplexType = (ComplexType)cbUseComplexTypeName.SelectedItem;
      var host = Services.GetDialogProvider(Wizard.Model);
      host.ShowComplexTypeEditor(selectedComplexType, false, true);
    }

    private void lbPreviewTpc_Click(object sender, EventArgs e)
    {
      // Applies the typed name first so the editor shows it. An invalid name is reported and the
      // editor is not opened.
      try {
        UpdateBaseTpcClassName();
      }
      catch (EDApplicationException ex) {
        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex.Message);
        return;
      }
      var host = Services.GetDialogProvider(Wizard.Model);
      host.ShowClassEditor(Wizard.NewTpcBaseClass, false, true, false);
    }
    #endregion

    #endregion

    #region Windows Form Designer generated code

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// ApplyAvailableOptions measures its shifts from these positions, so moving controls here
    /// changes how far each block moves when an option is hidden.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransformWizardStartPage));
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.lbTpcNewClassName = new System.Windows.Forms.Label();
      this.tbTpcNewClassName = new System.Windows.Forms.TextBox();
      this.tbExtractComplexTypeName = new System.Windows.Forms.TextBox();
      this.rbTpc = new System.Windows.Forms.RadioButton();
      this.lbTpc = new System.Windows.Forms.Label();
      this.lbTpt = new System.Windows.Forms.Label();
      this.lbExtractComplexType = new System.Windows.Forms.Label();
      this.lbUseComplexType = new System.Windows.Forms.Label();
      this.cbUseComplexTypeName = new System.Windows.Forms.ComboBox();
      this.lbMessage = new System.Windows.Forms.Label();
      this.rbUseComplexType = new System.Windows.Forms.RadioButton();
      this.rbTpt = new System.Windows.Forms.RadioButton();
      this.rbExtractComplexType = new System.Windows.Forms.RadioButton();
      this.lbPreviewExisting = new System.Windows.Forms.Label();
      this.lbPreviewTpc = new System.Windows.Forms.Label();
      this.toolTipWarnings = new System.Windows.Forms.ToolTip(this.components);
      this.pnHeader.SuspendLayout();
      this.pnPage.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnHeader
      // 
      this.pnHeader.Size = new System.Drawing.Size(505, 59);
      // 
      // pnPage
      // 
      this.pnPage.Controls.Add(this.lbPreviewTpc);
      this.pnPage.Controls.Add(this.lbPreviewExisting);
      this.pnPage.Controls.Add(this.lbTpcNewClassName);
      this.pnPage.Controls.Add(this.tbTpcNewClassName);
      this.pnPage.Controls.Add(this.tbExtractComplexTypeName);
      this.pnPage.Controls.Add(this.rbTpc);
      this.pnPage.Controls.Add(this.lbTpc);
      this.pnPage.Controls.Add(this.lbTpt);
      this.pnPage.Controls.Add(this.lbExtractComplexType);
      this.pnPage.Controls.Add(this.lbUseComplexType);
      this.pnPage.Controls.Add(this.cbUseComplexTypeName);
      this.pnPage.Controls.Add(this.lbMessage);
      this.pnPage.Controls.Add(this.rbUseComplexType);
      this.pnPage.Controls.Add(this.rbTpt);
      this.pnPage.Controls.Add(this.rbExtractComplexType);
      this.pnPage.Location = new System.Drawing.Point(0, 60);
      this.pnPage.Size = new System.Drawing.Size(505, 350);
      // 
      // lbHeaderTitle
      // 
      this.lbHeaderTitle.Size = new System.Drawing.Size(86, 13);
      this.lbHeaderTitle.Text = "Choose action";
      this.lbHeaderSubtitle.Text = "Choose what to do with the objects.";
      // 
      // toolTip
      // 
      this.toolTip.AutoPopDelay = 5000;
      this.toolTip.InitialDelay = 200;
      this.toolTip.ReshowDelay = 100;
      // 
      // imageList
      // 
      this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
      this.imageList.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList.Images.SetKeyName(0, "CreateFromDatabase.png");
      this.imageList.Images.SetKeyName(1, "newModel.png");
      // 
      // lbTpcNewClassName
      // 
      this.lbTpcNewClassName.Location = new System.Drawing.Point(40, 257);
      this.lbTpcNewClassName.Name = "lbTpcNewClassName";
      this.lbTpcNewClassName.Size = new System.Drawing.Size(123, 20);
      this.lbTpcNewClassName.TabIndex = 20;
      this.lbTpcNewClassName.Text = "New base class name:";
      // 
      // tbTpcNewClassName
      // 
      this.tbTpcNewClassName.Enabled = false;
      this.tbTpcNewClassName.Location = new System.Drawing.Point(183, 254);
      this.tbTpcNewClassName.Name = "tbTpcNewClassName";
      this.tbTpcNewClassName.Size = new System.Drawing.Size(265, 21);
      this.tbTpcNewClassName.TabIndex = 21;
      // 
      // tbExtractComplexTypeName
      // 
      this.tbExtractComplexTypeName.Enabled = false;
      this.tbExtractComplexTypeName.Location = new System.Drawing.Point(183, 8);
      this.tbExtractComplexTypeName.Name = "tbExtractComplexTypeName";
      this.tbExtractComplexTypeName.Size = new System.Drawing.Size(265, 21);
      this.tbExtractComplexTypeName.TabIndex = 15;
      // 
      // rbTpc
      // 
      this.rbTpc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.rbTpc.Location = new System.Drawing.Point(25, 229);
      this.rbTpc.Name = "rbTpc";
      this.rbTpc.Size = new System.Drawing.Size(310, 24);
      this.rbTpc.TabIndex = 19;
      this.rbTpc.Text = "Table-Per-&Concrete-Type Hierarchy (TPC)";
      this.rbTpc.CheckedChanged += new System.EventHandler(this.rbTpc_CheckedChanged);
      // 
      // lbTpc
      // 
      this.lbTpc.Location = new System.Drawing.Point(40, 280);
      this.lbTpc.Name = "lbTpc";
      this.lbTpc.Size = new System.Drawing.Size(405, 40);
      this.lbTpc.TabIndex = 9;
      this.lbTpc.Text = "Creates Table-Per-Concrete-Type Hierarchy (TPC) based on selected classes. When c" +
          "reating the hierarchy, a new base class with properties, common to all the selec" +
          "ted classes, will be created.";
      // 
      // lbTpt
      // 
      this.lbTpt.Location = new System.Drawing.Point(40, 190);
      this.lbTpt.Name = "lbTpt";
      this.lbTpt.Size = new System.Drawing.Size(404, 31);
      this.lbTpt.TabIndex = 10;
      this.lbTpt.Text = "Creates Table-Per-Type Hierarchy (TPT) based on selected classes. One-to-one assoc" +
          "iations between classes will be replaced with inheritances.";
      // 
      // lbExtractComplexType
      // 
      this.lbExtractComplexType.Location = new System.Drawing.Point(40, 36);
      this.lbExtractComplexType.Name = "lbExtractComplexType";
      this.lbExtractComplexType.Size = new System.Drawing.Size(407, 44);
      this.lbExtractComplexType.TabIndex = 12;
      this.lbExtractComplexType.Text = "Creates a new complex type based on two or more common properties of selected cla" +
          "sses. The existing common properties in classes will be replaced with a new comp" +
          "lex type property of this type.";
      // 
      // lbUseComplexType
      // 
      this.lbUseComplexType.Location = new System.Drawing.Point(40, 116);
      this.lbUseComplexType.Name = "lbUseComplexType";
      this.lbUseComplexType.Size = new System.Drawing.Size(405, 43);
      this.lbUseComplexType.TabIndex = 11;
      this.lbUseComplexType.Text = resources.GetString("lbUseComplexType.Text");
      // 
      // cbUseComplexTypeName
      // 
      this.cbUseComplexTypeName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbUseComplexTypeName.Enabled = false;
      this.cbUseComplexTypeName.Location = new System.Drawing.Point(183, 86);
      this.cbUseComplexTypeName.Name = "cbUseComplexTypeName";
      this.cbUseComplexTypeName.Size = new System.Drawing.Size(265, 21);
      this.cbUseComplexTypeName.TabIndex = 17;
      this.cbUseComplexTypeName.TabStop = false;
      this.cbUseComplexTypeName.SelectedIndexChanged += new System.EventHandler(this.cbUseComplexTypeName_SelectedIndexChanged);
      // 
      // lbMessage
      // 
      this.lbMessage.AutoSize = true;
      this.lbMessage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.lbMessage.Location = new System.Drawing.Point(33, -18);
      this.lbMessage.Name = "lbMessage";
      this.lbMessage.Size = new System.Drawing.Size(208, 13);
      this.lbMessage.TabIndex = 13;
      this.lbMessage.Text = "Choose what to do with the objects.";
      this.lbMessage.Visible = false;
      // 
      // rbUseComplexType
      // 
      this.rbUseComplexType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.rbUseComplexType.Location = new System.Drawing.Point(25, 83);
      this.rbUseComplexType.Name = "rbUseComplexType";
      this.rbUseComplexType.Size = new System.Drawing.Size(158, 24);
      this.rbUseComplexType.TabIndex = 16;
      this.rbUseComplexType.Text = "&Existing complex type";
      this.rbUseComplexType.CheckedChanged += new System.EventHandler(this.rbUseComplexType_CheckedChanged);
      // 
      // rbTpt
      // 
      this.rbTpt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.rbTpt.Location = new System.Drawing.Point(25, 163);
      this.rbTpt.Name = "rbTpt";
      this.rbTpt.Size = new System.Drawing.Size(310, 24);
      this.rbTpt.TabIndex = 18;
      this.rbTpt.Text = "Table-Per-&Type Hierarchy (TPT)";
      this.rbTpt.CheckedChanged += new System.EventHandler(this.rbTpt_CheckedChanged);
      // 
      // rbExtractComplexType
      // 
      this.rbExtractComplexType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.rbExtractComplexType.Location = new System.Drawing.Point(25, 5);
      this.rbExtractComplexType.Name = "rbExtractComplexType";
      this.rbExtractComplexType.Size = new System.Drawing.Size(158, 24);
      this.rbExtractComplexType.TabIndex = 14;
      this.rbExtractComplexType.TabStop = true;
      this.rbExtractComplexType.Text = "&New complex type";
      this.rbExtractComplexType.CheckedChanged += new System.EventHandler(this.rbExtractComplexType_CheckedChanged);
      // 
      // lbPreviewExisting
      // 
      this.lbPreviewExisting.AutoSize = true;
      this.lbPreviewExisting.Cursor = System.Windows.Forms.Cursors.Hand;
      this.lbPreviewExisting.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.lbPreviewExisting.ForeColor = System.Drawing.Color.Blue;
      this.lbPreviewExisting.Location = new System.Drawing.Point(451, 89);
      this.lbPreviewExisting.Name = "lbPreviewExisting";
      this.lbPreviewExisting.Size = new System.Drawing.Size(45, 13);
      this.lbPreviewExisting.TabIndex = 22;
      this.lbPreviewExisting.Text = "Preview";
      this.toolTip.SetToolTip(this.lbPreviewExisting, "Preview existing ComplexType");
      this.lbPreviewExisting.Click += new System.EventHandler(this.lbPreviewExisting_Click);
      // 
      // lbPreviewTpc
      // 
      this.lbPreviewTpc.AutoSize = true;
      this.lbPreviewTpc.Cursor = System.Windows.Forms.Cursors.Hand;
      this.lbPreviewTpc.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.lbPreviewTpc.ForeColor = System.Drawing.Color.Blue;
      this.lbPreviewTpc.Location = new System.Drawing.Point(451, 257);
      this.lbPreviewTpc.Name = "lbPreviewTpc";
      this.lbPreviewTpc.Size = new System.Drawing.Size(45, 13);
      this.lbPreviewTpc.TabIndex = 23;
      this.lbPreviewTpc.Text = "Preview";
      this.toolTip.SetToolTip(this.lbPreviewTpc, "Preview existing ComplexType");
      this.lbPreviewTpc.Click += new System.EventHandler(this.lbPreviewTpc_Click);
      // 
      // toolTipWarnings
      // 
      this.toolTipWarnings.Active = false;
      this.toolTipWarnings.AutoPopDelay = 5000;
      this.toolTipWarnings.InitialDelay = 200;
      this.toolTipWarnings.ReshowDelay = 100;
      this.toolTipWarnings.ShowAlways = true;
      this.toolTipWarnings.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Warning;
      this.toolTipWarnings.ToolTipTitle = "Warning:";
      // 
      // TransformWizardStartPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Name = "TransformWizardStartPage";
      this.Size = new System.Drawing.Size(505, 410);
      this.pnHeader.ResumeLayout(false);
      this.pnHeader.PerformLayout();
      this.pnPage.ResumeLayout(false);
      this.pnPage.PerformLayout();
      this.ResumeLayout(false);

    }

    private System.ComponentModel.IContainer components;
    private ImageList imageList;
    private Label lbTpcNewClassName;
    private TextBox tbTpcNewClassName;
    private TextBox tbExtractComplexTypeName;
    private RadioButton rbTpc;
    private Label lbTpc;
    private Label lbTpt;
    private Label lbExtractComplexType;
    private Label lbUseComplexType;
    private ComboBox cbUseComplexTypeName;
    private Label lbMessage;
    private RadioButton rbUseComplexType;
    private RadioButton rbTpt;
    private RadioButton rbExtractComplexType;
    private Label lbPreviewTpc;
    private Label lbPreviewExisting;
    private ToolTip toolTipWarnings;
    #endregion
  }
}
