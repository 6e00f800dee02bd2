/*
 * Shows message boxes through a custom dialog. MessageService turns each request into button
 * captions plus default and cancel indices and measures the message. CustomMessageForm.Show then
 * builds, lays out and runs a modal form that returns the index of the pressed button.
 * ShowMessageBox maps standard MessageBoxButtons onto caption arrays and maps the returned index
 * back to a DialogResult. ShowMessageInternal wraps each display by picking an owner, saving and
 * restoring keyboard focus, and entering modal mode only when it uses the standard MessageBox;
 * outside normal GUI mode the question, error, message and warning methods show nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using Devart.Shell.Utils;
using Devart.Shell.Controls;

namespace Devart.Shell
{
  #region CustomMessageForm

  /// <summary>
  /// Modal dialog with an optional standard icon, a scrollable message, an optional "do not show
  /// again" box and a row of buttons sized in groups. Its constructor is private, so instances come
  /// only from Show, which reports the pressed button by index.
  /// </summary>
  internal sealed class CustomMessageForm : SizeableDialog
  {
    #region Private constants
    private const int ButtonHeight = 23;
    private const int MinimumButtonWidth = 75;
    private const int MinimumWidth = 200;
    /// <summary>
    /// Space kept on each side of the button row, so the form is at least the buttons plus 128
    /// pixels wide.
    /// </summary>
    private const int HDistanceFromForm = 64;
    /// <summary>
    /// Step to which button widths are rounded up; it is also used as every margin and as the gap
    /// between buttons.
    /// </summary>
    private const int DiscreteButtonWidth = 10;
    private const int ButtonWidthDelta = 5;
    #endregion

    #region Constructor
    private CustomMessageForm()
    {
      this.iconWidthMargin = DiscreteButtonWidth;
      this.iconHeightMargin = DiscreteButtonWidth;
      this.textWidthMargin = DiscreteButtonWidth;
      this.textHeightMargin = DiscreteButtonWidth;
      this.buttonsHeightMargin = DiscreteButtonWidth;
      this.buttonOffset = DiscreteButtonWidth;

      this.buttons = new List<DevExpress.XtraEditors.SimpleButton>(4);
      this.helpKeyword = string.Empty;
      this.pressedButtonNumber = -1;
      this.iconDrawOrigin = Point.Empty;
      this.messageSize = Size.Empty;
      
      this.SuspendLayout();
      this.ClientSize = new System.Drawing.Size(392, 93);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CustomMessageForm";
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "";
      this.Font = WinUtils.FontTahoma;
      this.ShowInTaskbar = false;
      
      this.lbMessage = new TextLabel();
      this.lbMessage.BackColor = this.BackColor;
      this.pnMessage = new Panel();
      
      // With no main window handle to sit behind, the dialog gets the product icon and its own
      // taskbar button so it can still be found.
      if (ServiceManager.MainWindow == null || ServiceManager.MainWindow.Handle == IntPtr.Zero)
      {
        this.Icon = ServiceManager.Shell.ProductInfo.Icon;
        this.ShowInTaskbar = true;
      }
      this.ResumeLayout(false);
    }
    #endregion

    #region Private and internal fields
    private int iconWidthMargin;
    private int iconHeightMargin;
    private int textWidthMargin;
    private int textHeightMargin;
    private int buttonsHeightMargin;

    /// <summary>
    /// Horizontal gap between neighbouring buttons.
    /// </summary>
    private int buttonOffset;

    private List<DevExpress.XtraEditors.SimpleButton> buttons;

    private Panel pnMessage;
    private TextLabel lbMessage;
    private DevExpress.XtraEditors.SimpleButton buttonHelp;
    private string helpKeyword;

    private System.Drawing.Icon icon;

    private DevExpress.XtraEditors.CheckEdit cbShowAgain;

    /// <summary>
    /// Index returned by Show. Show presets it to the cancel index, or 0 for a single button, so
    /// closing the form without a click still gives a defined answer; a button click then
    /// overwrites it.
    /// </summary>
    private int pressedButtonNumber;

    /// <summary>
    /// Top-left corner of the icon, computed in Initialize and used by OnPaint.
    /// </summary>
    private Point iconDrawOrigin;
    private Size messageSize;
    #endregion

    #region Protected properties
    /// <summary>
    /// Upper limit for the message panel width: 65% of the primary monitor, e.g. 1248 pixels on a
    /// 1920-pixel screen; wider text scrolls.
    /// </summary>
    internal static int MaxMessageWidth
    {
      get { return (int)(SystemInformation.PrimaryMonitorSize.Width * 0.65f); }
    }

    /// <summary>
    /// 20% of the monitor height, e.g. 216 pixels on a 1080-pixel screen.
    /// </summary>
    internal static int MaxMessageHeight
    {
      get { return (int)(SystemInformation.PrimaryMonitorSize.Height * 0.2f); }
    }
    #endregion

    #region Private methods
    internal void SetMessageSize(Size value)
    {
      messageSize = value;
    }
    
    /// <summary>
    /// Creates and runs one dialog and returns the pressed button's index. A non-empty help keyword
    /// appends a Help button as the last caption, which Initialize then recognises as the help
    /// button. With more than one button and no valid cancel index, the system Close command is
    /// disabled so the user must pick a button; for example AbortRetryIgnore passes -1 and loses
    /// its close box.
    /// </summary>
    internal static int Show(IWin32Window owner, string message,
      string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton,
      MessageBoxIcon icon, Size messageSize, bool displayShowAgainCheckBox, out bool showAgain)
    {
      CustomMessageForm form = new CustomMessageForm();
      form.SetMessageSize(messageSize);
      
      form.Text = caption;
      form.helpKeyword = helpKeyword;
      if (!string.IsNullOrEmpty(helpKeyword))
      {
        string[] arr1 = new string[buttonTexts.Length + 1];
        Array.Copy(buttonTexts, arr1, buttonTexts.Length);
        arr1[arr1.Length - 1] = GlossaryRes.HelpButton;
        buttonTexts = arr1;
      }
      form.Initialize(owner, message, buttonTexts, defaultButton, cancelButton, icon, displayShowAgainCheckBox);
      if (buttonTexts.Length > 1 && (cancelButton == -1 || cancelButton > buttonTexts.Length - 1))
        Devart.Shell.Utils.WinUtils.EnableMenuItem(form.Handle, 0xF060 /*SC_CLOSE*/, false);
      // Closing the form without a button click returns this preset value.
      if (buttonTexts.Length == 1)
        form.pressedButtonNumber = 0;
      else
        form.pressedButtonNumber = cancelButton;
      
      if (icon == MessageBoxIcon.Hand)
        Devart.Common.UnsafeNativeMethods.MessageBeep(0x00000010); // MB_ICONHAND
      else if (icon == MessageBoxIcon.Exclamation)
        Devart.Common.UnsafeNativeMethods.MessageBeep(0x00000030); // MB_ICONEXCLAMATION
      else if (icon == MessageBoxIcon.Asterisk)
        Devart.Common.UnsafeNativeMethods.MessageBeep(0x00000040); // MB_ICONASTERISK
      else if (icon == MessageBoxIcon.Question)
        Devart.Common.UnsafeNativeMethods.MessageBeep(0x00000020); // MB_ICONQUESTION
      
      form.ShowDialog(owner);
      // The check box means "do not show again", so showAgain is its negation; without the box it
      // is always true.
      showAgain = displayShowAgainCheckBox ? !form.cbShowAgain.Checked : true;
      
      return form.pressedButtonNumber;
    }

    /// <summary>
    /// Measures button captions with GDI+ in the form's font; CalculateButtons then pads and rounds
    /// these widths.
    /// </summary>
    private int[] GetStringWidthes(string[] texts)
    {
      int[] ret = new int[texts.Length];
      using (Graphics graphics = Graphics.FromHwnd(this.Handle))
      {
        for (int i = 0; i < texts.Length; i++)
          ret[i] = (int)graphics.MeasureString(texts[i], this.Font).Width;
      }
      return ret;
    }

    /// <summary>
    /// Measures as the message's text box lays its text out (GDI+ measuring is narrower, and the
    /// last words wrapped out of sight), with the same Tahoma font the form uses.
    /// </summary>
    internal static Size GetStringSize(string text)
    {
      return TextRenderer.MeasureText(text, WinUtils.FontTahoma);
    }
    
    /// <summary>
    /// When no icon is loaded, both icon margins drop to zero so the icon column takes no width.
    /// </summary>
    private void InitIcon(MessageBoxIcon icon)
    {
      this.icon = Devart.Shell.Utils.WinUtils.LoadStdIcon(icon);
      if (this.icon == null)
        this.iconWidthMargin = this.iconHeightMargin = 0;
    }

    private void InitAgainCheckBox()
    {
      this.cbShowAgain = new DevExpress.XtraEditors.CheckEdit();
      this.cbShowAgain.Properties.AutoWidth = true;
      this.cbShowAgain.Text = StringsRes.DoNotShowMessageAgain;
      this.Controls.Add(this.cbShowAgain);
    }
    
    /// <summary>
    /// Sizes the label to the whole measured text and the panel around it to at most
    /// MaxMessageWidth by MaxMessageHeight, letting AutoScroll handle overflow. If either limit is
    /// exceeded, the panel grows by a vertical scroll bar's width. If the full height fits but the
    /// width overflows, it also grows by a horizontal scroll bar's height. For example, 1500×100 on
    /// a 1920×1080 screen gives a panel 1248 wide plus the vertical bar, and 100 high plus the
    /// horizontal bar.
    /// </summary>
    private void InitMessage(string message)
    {
      messageSize.Width += 2;
      this.lbMessage.Location = Point.Empty;
      this.lbMessage.Size = messageSize;
      this.lbMessage.Text = message;
      this.pnMessage.AutoScroll = true;
      this.pnMessage.BorderStyle = BorderStyle.None;
      this.pnMessage.Width = Math.Min(MaxMessageWidth, messageSize.Width);
      if (messageSize.Width > MaxMessageWidth || messageSize.Height > MaxMessageHeight)
        this.pnMessage.Width += System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
      
      this.pnMessage.Height = Math.Min(messageSize.Height, MaxMessageHeight);
      if (this.pnMessage.Height == messageSize.Height && messageSize.Width > this.pnMessage.Width)
        this.pnMessage.Height += System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight;
      
      if ((WinUtils.SystemHasLargeFonts))
      {
        this.pnMessage.Bounds = System.Drawing.Rectangle.Inflate(this.pnMessage.Bounds, 1, 1);
        this.lbMessage.Bounds = System.Drawing.Rectangle.Inflate(this.lbMessage.Bounds, 1, 1);
      }

      this.Controls.Add(this.pnMessage);
      this.pnMessage.Controls.Add(this.lbMessage);
    }
    
    /// <summary>
    /// Normalises button widths in place. Each width is rounded up to a multiple of 10, raised to
    /// at least 75 and padded by 5. The first unplaced button seeds a group, the rest are scanned
    /// from the end and join when within 45 of both the group's current minimum and maximum, and
    /// all members take the group's maximum. For example, measured widths 62, 103 and 190 become
    /// 80, 115 and 195; 115 joins the group of 80 but 195 does not, giving 115, 115, 195.
    /// </summary>
    private void CalculateButtons(int[] buttonWidth)
    {
      List<int> notArrangedWidthes = new List<int>();
      List<int> arrangedWidthes = new List<int>();

      for (int i = 0; i < buttonWidth.Length; i++)
      {
        notArrangedWidthes.Add(i);

        buttonWidth[i] = (buttonWidth[i] + DiscreteButtonWidth - 1) / DiscreteButtonWidth * DiscreteButtonWidth;
        if (buttonWidth[i] < MinimumButtonWidth) 
          buttonWidth[i] = MinimumButtonWidth;
        buttonWidth[i] += 5;
      }
      
      while (notArrangedWidthes.Count != 0)
      {
        const int maxDelta = 45;
        int min_value, max_value;
      	
        arrangedWidthes.Add(notArrangedWidthes[0]);
        notArrangedWidthes.RemoveAt(0);

        min_value = max_value = 
          buttonWidth[arrangedWidthes[0]];
        
        // Scanning backwards lets RemoveAt(i) drop a joined entry without shifting the indices
        // still to visit.
        for (int i = notArrangedWidthes.Count-1; i >=0; i--)
        {
          int ref_value = buttonWidth[notArrangedWidthes[i]];
          if (Math.Abs(ref_value - max_value) <= maxDelta &&
              Math.Abs(ref_value - min_value) <= maxDelta)
          {
            arrangedWidthes.Add(notArrangedWidthes[i]);
            notArrangedWidthes.RemoveAt(i);
            if (ref_value > max_value)
              max_value = ref_value;
            else if (ref_value < min_value)
              min_value = ref_value;
          }
        }
        
        for (int i = 0; i < arrangedWidthes.Count; i++)
          buttonWidth[arrangedWidthes[i]] = max_value;
        arrangedWidthes.Clear();
      }
    }
    
    /// <summary>
    /// Lays the form out in three bands: icon and message side by side, an optional check box row
    /// 26 pixels high, then the centred button row. Button widths are measured before any control
    /// is added. The client width is the widest of the icon-and-message band, the button row plus
    /// 64 pixels on each side, and MinimumWidth.
    /// </summary>
    private void Initialize(IWin32Window owner, string message,
    string[] buttonTexts, int defaultButton, int cancelButton,
    MessageBoxIcon icon, bool displayShowAgainCheckBox)
    {
      int[] buttonWidth = this.GetStringWidthes(buttonTexts);

      this.InitMessage(message); 
      this.InitIcon(icon);
      if (displayShowAgainCheckBox)
        this.InitAgainCheckBox();
      this.CalculateButtons(buttonWidth);
      
      Size iconSize = this.icon == null ? Size.Empty : this.icon.Size;
      Size messageSize = this.pnMessage.Size;
      // The total row width is the buttons plus one gap between each pair: 115+115+195 with two
      // 10-pixel gaps gives 445.
      int buttonsWidth = this.buttonOffset * (buttonWidth.Length - 1);
      for (int index = 0; index < buttonWidth.Length; index++)
        buttonsWidth += buttonWidth[index];
      
      Size buttonsClientSize = new Size(buttonsWidth, ButtonHeight);
      // The icon and the message share one band, as tall as the taller of the icon and the panel
      // plus their margins.
      int iconMessageRectHeight = Math.Max(iconSize.Height + this.iconHeightMargin * 2,
        messageSize.Height + this.textHeightMargin * 2);
      
      Size iconRectSize = new Size(iconSize.Width + this.iconWidthMargin * 2,
        iconMessageRectHeight);
      // The message column is widened when needed, so the icon column plus the message column is
      // at least as wide as the button row with its side spacing, and never narrower than
      // MinimumWidth.
      Size messageRectSize = new Size(Math.Max(
        messageSize.Width + this.textWidthMargin * 2,
        Math.Max(MinimumWidth, buttonsClientSize.Width + HDistanceFromForm * 2 - (iconSize.Width + this.iconWidthMargin * 2))),
        iconMessageRectHeight);
      Size controlsRectSize = new Size(Math.Max(MinimumWidth, Math.Max(
        buttonsClientSize.Width + HDistanceFromForm * 2, (iconRectSize.Width + messageRectSize.Width))),
        buttonsClientSize.Height + this.buttonsHeightMargin * 2);

      this.ClientSize = new Size(Math.Max(controlsRectSize.Width, MinimumWidth),
        iconRectSize.Height + controlsRectSize.Height + (displayShowAgainCheckBox ? (ButtonHeight + 3) : 0));

      if (this.icon != null)
      {
        this.iconDrawOrigin.X = (iconRectSize.Width - iconSize.Width) / 2;
        this.iconDrawOrigin.Y = (iconMessageRectHeight - iconSize.Height) / 2;
        this.pnMessage.Left = iconRectSize.Width + this.textWidthMargin;
      }
      else
      {
        this.pnMessage.Left = this.textWidthMargin;
      }
      // Centres the panel vertically in the band; messageSize here is the panel size, not the
      // measured text.
      this.pnMessage.Top = (iconMessageRectHeight - messageSize.Height) / 2;
      if (displayShowAgainCheckBox)
        this.cbShowAgain.Location = new Point(this.pnMessage.Left, iconMessageRectHeight);

      int left = (this.ClientSize.Width - buttonsWidth) / 2;
      // Buttons beyond the new count are hidden and existing ones reused; for a form just built by
      // Show the list starts empty, so every button is created here.
      for (int i = buttonTexts.Length; i < buttons.Count; i++)
        this.buttons[i].Visible = false;
      DevExpress.XtraEditors.SimpleButton button = null;
      for (int i = 0; i < buttonTexts.Length; i++)
      {
        if (i < buttons.Count)
        {
          button = this.buttons[i];
          button.Visible = true;
        }
        else
        {
          button = new DevExpress.XtraEditors.SimpleButton();
          this.buttons.Add(button);
        }
        button.Width = buttonWidth[i];
        button.Height = ButtonHeight;
        button.Left = left;
        // Centred vertically in the 43-pixel button strip below the band, and shifted down by the
        // check box row when that row is present.
        button.Top = iconMessageRectHeight + (controlsRectSize.Height - buttonsClientSize.Height) / 2 + (displayShowAgainCheckBox ? (ButtonHeight + 3) : 0);
        button.Text = buttonTexts[i];
        // The tag holds the caption index that AnyButton_Click reports back through
        // pressedButtonNumber.
        button.Tag = i;
        button.Click += new EventHandler(AnyButton_Click);
        this.Controls.Add(button);
        
        if (defaultButton == i)
          button.Select();
        // Setting CancelButton makes Esc click this button.
        if (cancelButton == i)
          this.CancelButton = button;
        
        left += buttonWidth[i] + this.buttonOffset;
      }
      // After the loop, button is the last one created, which is the Help button that Show appends
      // whenever a help keyword is given.
      this.buttonHelp = string.IsNullOrEmpty(this.helpKeyword) ? null : button;

      if (owner != null)
        this.StartPosition = FormStartPosition.CenterParent;
    }
    #endregion

    #region Private event members
    /// <summary>
    /// Stores the clicked index. The Help button opens help for the keyword and leaves the dialog
    /// open; any other button closes it.
    /// </summary>
    private void AnyButton_Click(object sender, EventArgs e)
    {
      DevExpress.XtraEditors.SimpleButton button = sender as DevExpress.XtraEditors.SimpleButton;
      if (button == null)
        return;

      this.pressedButtonNumber = (int)button.Tag;

      if (button == this.buttonHelp)
        Devart.Shell.Utils.MiscUtils.ShowHelpFromF1Keyword(this.helpKeyword);
      else
        this.Close();
    }
    #endregion

    #region Protected methods
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (this.icon != null)
      {
        this.icon.Dispose();
        this.icon = null;
      }
    }

    /// <summary>
    /// The icon isn't a control, so it is painted here over a rectangle filled with the background
    /// color, at the origin computed in Initialize.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (this.icon != null)
      {
        Graphics graphics = e.Graphics;
        using (Brush brush = new SolidBrush(this.BackColor))
          graphics.FillRectangle(brush, this.iconDrawOrigin.X, this.iconDrawOrigin.Y, this.icon.Width, this.icon.Height);
        graphics.DrawIcon(this.icon, this.iconDrawOrigin.X, this.iconDrawOrigin.Y);
      }
    }
    
    /// <summary>
    /// Ctrl+C or Ctrl+Insert, while the message text itself doesn't have focus, copies the whole
    /// dialog as plain text: the caption, the message and the button captions with &amp; mnemonic
    /// markers removed, separated by lines of 27 dashes. The text goes to the clipboard as both
    /// Text and UnicodeText, and returning true consumes the key. When the label has focus, the key
    /// is left to normal handling.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
      if (!this.lbMessage.Focused && 
        ((keyData & Keys.Control) != 0 && (keyData & Keys.KeyCode) == Keys.C || 
        (keyData & Keys.Control) != 0 && (keyData & Keys.KeyCode) == Keys.Insert))
      {
        string sep = "".PadRight(27, '-');
        string nl = Environment.NewLine;
        
        string copyString = sep + nl;
        copyString += this.Text + nl;
        copyString += sep + nl;
        copyString += this.lbMessage.Text + nl;
        
        copyString += sep + nl;
        foreach (DevExpress.XtraEditors.SimpleButton button in buttons)  
          copyString += button.Text.Replace("&", "") + " ".PadRight(3);
        copyString += nl;
        copyString += sep + nl;
        
        MiscUtils.SetDataToClipboard(copyString, DataFormats.Text);
        MiscUtils.SetDataToClipboard(copyString, DataFormats.UnicodeText);
        
        return true;
      }
      else
        return base.ProcessDialogKey(keyData);
    }
    
    /// <summary>
    /// F1 opens help for the dialog's keyword; the event counts as handled only if help was shown.
    /// </summary>
    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      hevent.Handled = Devart.Shell.Utils.MiscUtils.ShowHelpFromF1Keyword(this.helpKeyword);
    }
    #endregion
  }
  #endregion

  /// <summary>
  /// Public entry point for dialogs; every call ends up in ShowMessageInternal, directly or through
  /// ShowMessageBox.
  /// </summary>
  public class MessageService : IMessageService
  {
    #region Private fields
    private string defaultCaption;
    #endregion

    #region Constructor
    public MessageService()
    {
      // Captions default to the application name taken from the shell at construction.
      this.defaultCaption = ServiceManager.Shell.ApplicationName;
    }
    #endregion

    #region Public properties
    public string DefaultCaption
    {
      get { return this.defaultCaption; }
    }
    #endregion

    #region Public methods
    public bool AskQuestion(IWin32Window owner, string question)
    {
      return this.AskQuestion(owner, question, this.defaultCaption);
    }

    /// <summary>
    /// Outside normal GUI mode no dialog is shown and the answer is false.
    /// </summary>
    public bool AskQuestion(IWin32Window owner, string question, string caption)
    {
      if (ServiceManager.UIShell.GUIMode == GUIMode.Normal)
        return this.ShowMessageBox(owner, question, caption, 
          MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
      else
        return false;
    }

    /// <summary>
    /// In this overload the caption comes before the format, unlike the two-string overload.
    /// </summary>
    public bool AskQuestion(IWin32Window owner, string caption, string format, params object[] args)
    {
      return this.AskQuestion(owner, string.Format(CultureInfo.CurrentCulture, format, args), caption);
    }

    public bool AskQuestionFormatted(IWin32Window owner, string format, params object[] args)
    {
      return this.AskQuestion(owner, this.defaultCaption, format, args);
    }

    public int ShowCustomMessage(IWin32Window owner, string message, string caption,
      string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon)
    {
      return this.ShowCustomMessage(owner, message, caption, string.Empty, buttonTexts,
        defaultButton, cancelButton, icon);
    }

    public int ShowCustomMessage(IWin32Window owner, string message, string caption,
      string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton,
      MessageBoxIcon icon)
    {
      Size messageSize = this.CalculateMessageSize(message, caption);
      bool showAgain;
      return this.ShowMessageInternal(owner, message, caption, defaultButton, cancelButton,
        icon, buttonTexts, helpKeyword, messageSize, false, out showAgain);
    }

    public int ShowCustomMessage(IWin32Window owner, string message, string caption,
      string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, 
      MessageBoxIcon icon, bool displayShowAgainCheckBox, out bool showAgain)
    {
      Size messageSize = this.CalculateMessageSize(message, caption);
      return this.ShowMessageInternal(owner, message, caption, defaultButton,
        cancelButton, icon, buttonTexts, helpKeyword, messageSize, displayShowAgainCheckBox, out showAgain);
    }

    /// <summary>
    /// An OperationAbortedException shows nothing; any other exception shows its Message.
    /// </summary>
    public void ShowError(IWin32Window owner, Exception ex)
    {
      if ((ex is OperationAbortedException))
        return;
      this.ShowError(owner, ex.Message);
    }

    public void ShowError(IWin32Window owner, string message)
    {
      if (ServiceManager.UIShell.GUIMode == GUIMode.Normal)
        this.ShowMessageBox(owner, message, this.defaultCaption,
          MessageBoxButtons.OK, MessageBoxIcon.Stop);
    }

    public void ShowError(IWin32Window owner, string format, params object[] args)
    {
      this.ShowError(owner, string.Format(CultureInfo.CurrentCulture, format, args));
    }

    public void ShowMessage(IWin32Window owner, string message)
    {
      this.ShowMessage(owner, message, this.defaultCaption);
    }

    public void ShowMessage(IWin32Window owner, string message, string caption)
    {
      if (ServiceManager.UIShell.GUIMode == GUIMode.Normal)
        this.ShowMessageBox(owner, message, caption, 
          MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public void ShowMessage(IWin32Window owner, string caption, string format, params object[] args)
    {
      this.ShowMessage(owner, string.Format(CultureInfo.CurrentCulture, format, args), caption);
    }
    
    public void ShowMessageFormatted(IWin32Window owner, string format, params object[] args)
    {
      this.ShowMessage(owner, this.defaultCaption, format, args);
    }
    
    public void ShowWarning(IWin32Window owner, string message)
    {
      if (ServiceManager.UIShell.GUIMode == GUIMode.Normal)
        this.ShowMessageBox(owner, message, this.defaultCaption,
          MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
    
    public void ShowWarning(IWin32Window owner, string format, params object[] args)
    {
      this.ShowWarning(owner, string.Format(CultureInfo.CurrentCulture, format, args));
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Caption sets for the standard button layouts, in the index order that ShowMessageBox maps
    /// back to DialogResult values.
    /// </summary>
    private string[] messageBoxButtonsAbortRetryIgnore = new string[]{
    GlossaryRes.AbortButton,
    GlossaryRes.RetryButton,
    GlossaryRes.IgnoreButton};

    private string[] messageBoxButtonsOK = new string[]{GlossaryRes.OkButton};

    private string[] messageBoxButtonsOKCancel = new string[]{
    GlossaryRes.OkButton, 
    GlossaryRes.CancelButton};

    private string[] messageBoxButtonsRetryCancel = new string[]{
    GlossaryRes.RetryButton, 
    GlossaryRes.CancelButton};

    private string[] messageBoxButtonsYesNo = new string[]{
    GlossaryRes.YesButton,
    GlossaryRes.NoButton};

    private string[] messageBoxButtonsYesNoCancel = new string[]{
    GlossaryRes.YesButton,
    GlossaryRes.NoButton,
    GlossaryRes.CancelButton};

    /// <summary>
    /// Emulates MessageBox.Show through the custom dialog. Each MessageBoxButtons value picks a
    /// caption array plus default and cancel indices. OK uses index 0 for both, OKCancel,
    /// RetryCancel and YesNo use 0 and 1, YesNoCancel has no default and cancel 2, and
    /// AbortRetryIgnore has neither. The returned index is translated back, e.g. 1 from YesNo gives
    /// No, and any unmapped index gives OK. Other enum values throw NotSupportedException.
    /// </summary>
    private DialogResult ShowMessageBox(IWin32Window owner, string message, string caption,
      MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      Size messageSize = this.CalculateMessageSize(message, caption);

      string[] buttonTexts = this.messageBoxButtonsOK;
      int defaultButton = -1;
      int cancelButton = -1;
      switch (buttons)
      {
        case MessageBoxButtons.AbortRetryIgnore:
          buttonTexts = this.messageBoxButtonsAbortRetryIgnore;
          break;
        case MessageBoxButtons.OK:
          buttonTexts = this.messageBoxButtonsOK;
          defaultButton = cancelButton = 0;
          break;
        case MessageBoxButtons.OKCancel:
          buttonTexts = this.messageBoxButtonsOKCancel;
          defaultButton = 0;
          cancelButton = 1;
          break;
        case MessageBoxButtons.RetryCancel:
          buttonTexts = this.messageBoxButtonsRetryCancel;
          defaultButton = 0;
          cancelButton = 1;
          break;
        case MessageBoxButtons.YesNo:
          buttonTexts = this.messageBoxButtonsYesNo;
          defaultButton = 0;
          cancelButton = 1;
          break;
        case MessageBoxButtons.YesNoCancel:
          buttonTexts = this.messageBoxButtonsYesNoCancel;
          cancelButton = 2;
          break;
        default:
          throw new NotSupportedException(buttons.ToString());
      }
      bool showAgain;
      // defaultButton travels in the parameter named buttons; an empty help keyword means no Help
      // button.
      int retCode = this.ShowMessageInternal(owner, message, caption, 
        defaultButton, cancelButton, icon, buttonTexts, "", messageSize, false, out showAgain);
      switch (buttons)
      {
        case MessageBoxButtons.AbortRetryIgnore:
          if (retCode == 0)
            return DialogResult.Abort;
          if (retCode == 1)
            return DialogResult.Retry;
          if (retCode == 2)
            return DialogResult.Ignore;
          break;
        case MessageBoxButtons.OK:
          if (retCode == 0)
            return DialogResult.OK;
          break;
        case MessageBoxButtons.OKCancel:
          if (retCode == 0)
            return DialogResult.OK;
          if (retCode == 1)
            return DialogResult.Cancel;
          break;
        case MessageBoxButtons.RetryCancel:
          if (retCode == 0)
            return DialogResult.Retry;
          if (retCode == 1)
            return DialogResult.Cancel;
          break;
        case MessageBoxButtons.YesNo:
          if (retCode == 0)
            return DialogResult.Yes;
          if (retCode == 1)
            return DialogResult.No;
          break;
        case MessageBoxButtons.YesNoCancel:
          if (retCode == 0)
            return DialogResult.Yes;
          if (retCode == 1)
            return DialogResult.No;
          if (retCode == 2)
            return DialogResult.Cancel;
          break;
      }

      return DialogResult.OK;
    }
    
    /// <summary>
    /// Runs one dialog. A missing owner, or one without a handle, is replaced by the shell's dialog
    /// owner when one is available. The focused window, or else the owner, is saved and refocused
    /// in finally, even when the dialog throws. With null buttonTexts, buttons is cast to
    /// MessageBoxButtons for the standard MessageBox, inside the window service's modal mode;
    /// otherwise it is the default button index for CustomMessageForm. showAgain stays true unless
    /// the custom dialog reports otherwise.
    /// </summary>
    private int ShowMessageInternal(IWin32Window owner, string message, string caption,
      int buttons, int cancelButton, MessageBoxIcon icon, string[] buttonTexts, string helpKeyword,
      Size messageSize, bool displayShowAgainCheckBox, out bool showAgain)
    {
      showAgain = true;
      if ((owner == null || owner.Handle == IntPtr.Zero) && ServiceManager.Windows != null)
        owner = ServiceManager.Windows.DialogOwner;
      
      int result;
      IntPtr focusSave = Devart.Common.UnsafeNativeMethods.GetFocus();

      if (focusSave == IntPtr.Zero)
        if (owner != null)
          focusSave = owner.Handle;

      IWindowService windowService = ServiceManager.TryGetService<IWindowService>();
      bool entered = false;
      if (windowService != null)
        if (buttonTexts == null)
        {
          windowService.EnterModalMode(IntPtr.Zero);
          entered = true;
        }
      try
      {
        if (string.IsNullOrEmpty(caption))
          caption = this.defaultCaption;

        if (buttonTexts == null)
          result = (int)MessageBox.Show(owner, message, caption, (MessageBoxButtons)buttons, icon);
        else
          result = CustomMessageForm.Show(owner, message, caption, helpKeyword, buttonTexts,
            buttons, cancelButton, icon, messageSize, displayShowAgainCheckBox, out showAgain);
      }
      finally
      {
        if (entered)
          windowService.LeaveModalMode();
        Devart.Common.UnsafeNativeMethods.SetFocus(focusSave);
      }
      
      return result;
    }

    /// <summary>
    /// Measures the message as it will be laid out. The average character width comes from "ABCDE":
    /// 35 pixels gives 7, so a 1248-pixel limit gives 178 characters per line, which RebuildMessage
    /// receives. Only the size of the rebuilt text is returned, and the dialog still displays the
    /// original message. A caption wider than the message but under MaxMessageWidth widens the
    /// result so the title fits, and two pixels are added.
    /// </summary>
    private Size CalculateMessageSize(string message, string caption)
    {
      int charsInLine = CustomMessageForm.MaxMessageWidth / (CustomMessageForm.GetStringSize("ABCDE").Width / 5);
      message = Devart.Shell.Utils.MiscUtils.RebuildMessage(message, charsInLine);
      
      Size messageSize = CustomMessageForm.GetStringSize(message);
      Size captionSize = CustomMessageForm.GetStringSize(caption);
      
      if (captionSize.Width < CustomMessageForm.MaxMessageWidth && captionSize.Width > messageSize.Width)
        messageSize.Width = captionSize.Width;
      messageSize.Width += 2;

      return messageSize;
    }
    #endregion
  }
}
