using System.Collections.Generic;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.XtraEditors;

namespace EntityDeveloper.Options
{
  // An options page that edits one option group: a caption line on top, the page's controls in
  // pnlHost and notes in pnlBottom. Loading opens an edit copy of the group, which the dialog's OK
  // applies and Cancel drops; the dialog's reset button puts the page's part of the group back to
  // its defaults after a confirmation.
  public abstract class OptionsPageBase : BaseOptionsControl
  {
    public const string AskQuestion = "Are you sure you want to restore the default settings?";

    private readonly string optionGroupId;
    private IOptionGroup editGroup;

    protected FixedPanel pnlTop;
    protected LabelControl lbCaption;
    protected LineControl lbLine;
    protected FixedPanel pnlHost;
    protected FixedPanel pnlBottom;

    protected OptionsPageBase(string optionGroupId)
    {
      this.optionGroupId = optionGroupId;
      InitializeComponent();
    }

    public override string OptionGroupId
    {
      get { return optionGroupId; }
    }

    public override bool CanResetPageDefaults
    {
      get { return true; }
    }

    // The reset goes through UpdateFromGroup, not by option names.
    public override IEnumerable<string> PageOptions
    {
      get { return new string[0]; }
    }

    protected IOptionGroup EditGroup
    {
      get { return editGroup; }
    }

    protected abstract void LoadToOptionsControl(IOptionGroup optionGroup);

    protected abstract void ResetOptions(IOptionGroup optionGroup);

    public override void LoadToControls()
    {
      // An edit copy is opened only when none is open, so loading the page again keeps the edits
      // made in it until OK or Cancel closes it.
      if (editGroup == null)
        editGroup = ServiceManager.Options.StartEditGroup(optionGroupId);
      if (editGroup != null)
        LoadToOptionsControl(editGroup);
    }

    public override void UpdateFromGroup(IOptionGroup group)
    {
      // A null group asks nothing; when the answer is No, the group and the controls stay as they
      // are.
      if (group != null && ServiceManager.Messages.AskQuestion(ServiceManager.Windows.DialogOwner, AskQuestion))
      {
        ResetOptions(group);
        // Reload from the reset group so that the controls show the defaults.
        LoadToOptionsControl(group);
      }
    }

    public override void ApplyChanges()
    {
      FinishEdit(true);
    }

    public override void DiscardChanges()
    {
      FinishEdit(false);
    }

    private void FinishEdit(bool apply)
    {
      if (editGroup == null)
        return;
      // Cleared first, so a second apply or discard does nothing and the next load opens a new
      // copy.
      editGroup = null;
      ServiceManager.Options.FinishEditGroup(optionGroupId, apply);
    }

    private void InitializeComponent()
    {
      this.pnlTop = new FixedPanel();
      this.lbCaption = new LabelControl();
      this.lbLine = new LineControl();
      this.pnlHost = new FixedPanel();
      this.pnlBottom = new FixedPanel();
      this.pnlTop.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnlTop
      // 
      this.pnlTop.Controls.Add(this.lbCaption);
      this.pnlTop.Controls.Add(this.lbLine);
      this.pnlTop.Dock = DockStyle.Top;
      this.pnlTop.Location = new System.Drawing.Point(0, 0);
      this.pnlTop.Name = "pnlTop";
      this.pnlTop.Size = new System.Drawing.Size(408, 13);
      this.pnlTop.TabIndex = 1;
      // 
      // lbCaption
      // 
      this.lbCaption.AutoSize = true;
      this.lbCaption.Location = new System.Drawing.Point(8, 0);
      this.lbCaption.Name = "lbCaption";
      this.lbCaption.TabIndex = 0;
      this.lbCaption.Text = "Settings";
      this.lbCaption.SizeChanged += delegate { PlaceLine(); };
      // 
      // lbLine
      // 
      this.lbLine.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.lbLine.BorderStyle = BorderStyle.Fixed3D;
      this.lbLine.FlatStyle = FlatStyle.System;
      this.lbLine.Location = new System.Drawing.Point(52, 6);
      this.lbLine.Name = "lbLine";
      this.lbLine.Size = new System.Drawing.Size(352, 2);
      this.lbLine.TabIndex = 1;
      this.lbLine.Vertical = false;
      // 
      // pnlHost
      // 
      this.pnlHost.Dock = DockStyle.Fill;
      this.pnlHost.Location = new System.Drawing.Point(0, 13);
      this.pnlHost.Name = "pnlHost";
      this.pnlHost.Size = new System.Drawing.Size(408, 245);
      this.pnlHost.TabIndex = 2;
      // 
      // pnlBottom
      // 
      this.pnlBottom.Dock = DockStyle.Bottom;
      this.pnlBottom.Location = new System.Drawing.Point(0, 258);
      this.pnlBottom.Name = "pnlBottom";
      this.pnlBottom.Size = new System.Drawing.Size(408, 34);
      this.pnlBottom.TabIndex = 3;
      // 
      // OptionsPageBase
      // 
      this.Controls.Add(this.pnlHost);
      this.Controls.Add(this.pnlBottom);
      this.Controls.Add(this.pnlTop);
      this.Name = "OptionsPageBase";
      this.pnlTop.ResumeLayout(false);
      this.pnlTop.PerformLayout();
      this.ResumeLayout(false);
    }

    // The line runs from the end of the caption to the right edge.
    private void PlaceLine()
    {
      // Example: a caption ending at 48 in a 408-wide panel gives a line from 52 that is 352 wide.
      // Max keeps the width at 0 when the caption runs past the panel.
      int left = lbCaption.Right + 4;
      lbLine.SetBounds(left, lbLine.Top, System.Math.Max(0, pnlTop.Width - left - 4), lbLine.Height);
    }
  }
}
