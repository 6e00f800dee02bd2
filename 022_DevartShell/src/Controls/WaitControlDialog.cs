/*
 * Shows a fixed-border dialog with a wait control, an optional description label and a Cancel
 * button that closes it with DialogResult.Cancel. Setting WaitDescription shows or hides the label
 * and calls ResizeDialog, which measures the wrapped text and places the button and the client
 * height below it. Layout only runs once a window handle exists, so OnLoad repeats it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{

  public class WaitControlDialog : SizeableDialog
  {
    private Devart.Shell.Controls.WaitControl waitControl;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.Label lbCaption;

    public WaitControlDialog() : this(null)
    {
    }

    public WaitControlDialog(string helpKeyword)
    {
      InitializeComponent();

      InitializeStrings();

      HelpKeyword = helpKeyword;
      HelpButton = true;

      if (ServiceManager.Shell.LocaleInfo.TwoLetterISOLanguageName.Equals("ru", StringComparison.InvariantCultureIgnoreCase))
      {
        // Russian local wait control dialog width
        Width += 20;
        btCancel.Left += 20;
      }
      ResizeDialog();
    }

#region Properties
    public string WaitText
    {
      get { return waitControl.Text; }
      set { waitControl.Text = value; }
    }
    public string WaitDescription
    {
      get { return lbCaption.Text; }
      set 
      { 
        lbCaption.Text = value;
        // A null or empty description hides the label, so ResizeDialog leaves out its height.
        lbCaption.Visible = !string.IsNullOrEmpty(value);
        ResizeDialog();
      }
    }
    public string CancelButtonText
    {
      get { return btCancel.Text; }
      set { btCancel.Text = value; }
    }
#endregion Properties
#region Overriden Dialog Methods
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      ResizeDialog();
    }
#endregion Overridden Dialog Methods
    
#region Private methods
    private void ResizeDialog()
    {
      int heightDiff = 0;
      if (IsHandleCreated)
      {
        if (lbCaption.Visible)
        {
          using (Graphics gr = Graphics.FromHwnd(Handle))
            heightDiff = lbCaption.Height = (int)gr.MeasureString(lbCaption.Text, lbCaption.Font, lbCaption.Width).Height;
        }
        // heightDiff stays 0 for a hidden label. For a label at top 75 whose text measures 28
        // pixels, pos is 111 and the client height becomes 111 + 25 + 10 = 146.
        int pos = lbCaption.Top + heightDiff + 8;
        ClientSize = new Size(ClientSize.Width, pos + btCancel.Height + 10);
        // Width minus 85 with a 75-pixel button leaves a 10-pixel right margin.
        btCancel.Location = new Point(ClientSize.Width - 85, pos);
       }
    }
#endregion Private methods

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.lbCaption = new System.Windows.Forms.Label();
      this.waitControl = new Devart.Shell.Controls.WaitControl();
      this.btCancel = new System.Windows.Forms.Button();

      // 
      // WaitControl
      // 
      this.waitControl.BackColor = System.Drawing.SystemColors.Control;
      this.waitControl.Font = WinUtils.FontTahomaBold;
      this.waitControl.Location = new System.Drawing.Point(20, 20);
      this.waitControl.Visible = true;
      this.waitControl.TabIndex = 1;
      // 
      // lbCaption
      // 
      this.lbCaption.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
      this.lbCaption.AutoSize = false;
      this.lbCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbCaption.Location = new System.Drawing.Point(20, 75);
      this.lbCaption.Name = "lbCaption";
      this.lbCaption.Size = new System.Drawing.Size(270, 14);
      this.lbCaption.Visible = false;
      this.lbCaption.TabIndex = 2;
      // 
      // btCancel
      // 
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btCancel.Location = new System.Drawing.Point(215, 75);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 25);
      this.btCancel.TabIndex = 3;
      this.btCancel.Text = "Cancel";
      // 
      // WaitControlDialog
      // 
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.ShowInTaskbar = false;
      this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lbCaption, this.btCancel, this.waitControl});
      this.ClientSize = new System.Drawing.Size(300, 110);
      this.Name = "WaitControlDialog";
      this.ResumeLayout(false);
    }
    #endregion
    private void InitializeStrings()
    {
      btCancel.Text = ControlsRes.WaitControlDialog_btCancel_Text;
    }
  }
}
