/*
 * Provides a resizable dialog base that restores and saves its placement in the registry under the
 * shell root's Dialogs branch, strips the window icon and tells an optional IWindowService when it
 * enters and leaves modal mode. CreateHandle loads the saved layout before the handle exists.
 * OnClosed writes the layout back with the scale factors recorded in ScaleControl. WndProc ties
 * the dialog to its owner: minimizing the dialog minimizes the owner instead, the dialog hides
 * while the owner is minimized, and it returns with the owner's saved placement when the
 * application is activated. Help requests resolve through an F1 keyword with a re-entry guard.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

using Devart.Common;
using Devart.Shell.Utils;
using Devart.Shell;
using DevExpress.XtraEditors;

namespace Devart.Shell.Controls
{
  public class SizeableDialog : XtraForm
  {
    private const int WS_EX_DLGMODALFRAME = 0x00000001;
    private const int WM_SETICON = 0x0080;
    private const int SC_MINIMIZE = 0xF020;
    private const int SW_SHOW = 5;
    private const int SW_MINIMIZE = 6;

    /// <summary>
    /// These hold the ratio of size after to size before the last auto scaling, 1 when no scaling
    /// occurred, and are saved with the layout.
    /// </summary>
    protected float scaleX = 1;
    protected float scaleY = 1;

    /// <summary>
    /// Turned on automatically when LayoutInfo is set to anything but None; subclasses may also set
    /// it directly.
    /// </summary>
    protected bool useRegistrySaving;
    LayoutInfo layoutInfo = LayoutInfo.None;
    private bool helpRequested;

    private string helpKeyword = string.Empty;

    protected bool hasParentWindow;
    private bool useBarManager;
    /// <summary>
    /// Set when the dialog was the foreground window as it hid, so the next WM_ACTIVATEAPP is
    /// consumed without restoring.
    /// </summary>
    bool ignoreAppActivation;
    /// <summary>
    /// Swallows the next WM_SHOWWINDOW, the one expected from the dialog's own hide call.
    /// </summary>
    bool ignoreShowWindowMessage;
    /// <summary>
    /// True between hiding on owner minimize and restoring on application activation.
    /// </summary>
    bool isHidden;
    /// <summary>
    /// The owner's placement captured just before hiding, reapplied on restore.
    /// </summary>
    NativeMethods.WINDOWPLACEMENT ownerLastPlacement;

    private System.ComponentModel.Container components = null;

    public SizeableDialog()
    {
      InitializeComponent();
      this.Font = WinUtils.FontTahoma;
    }

    protected LayoutInfo LayoutInfo
    {
      get { return layoutInfo; }
      set 
      { 
        // Returning to None leaves useRegistrySaving on.
        if (layoutInfo == value) 
          return;
        
        layoutInfo = value; 
        if (layoutInfo != LayoutInfo.None) 
          useRegistrySaving = true; 
      }
    }

    public bool UseBarManager
    {
      get { return useBarManager; }
      set { useBarManager = value; }
    }

    protected virtual string HelpKeyword
    {
      get { return helpKeyword; }
      set { helpKeyword = value; }
    }

    protected virtual string RegistryBranch
    {
      // This is the registry subkey under Dialogs. Forms sharing a Name share saved placement.
      get { return Name; }
    }

    protected virtual void AdjustControls()
    {
    }

    /// <summary>
    /// Runs from OnHandleCreated, with AdjustControls first. Font auto scaling is enabled only
    /// without a parent window. The 6x13 dimensions are the baseline the current font is compared
    /// against.
    /// </summary>
    protected virtual void InitScaleMode()
    {
      SuspendLayout();
      try
      {
        AdjustControls();

        if (hasParentWindow == false)
          AutoScaleMode = AutoScaleMode.Font;

        // font scaling (you can change it afterwards by "AutoScaleDimensions.Height = 13/14")    
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      }
      finally
      {
        ResumeLayout(false);
      }
    }

    protected virtual void LoadRegistryAdditionalInfo(RegistryKey key)
    {
    }

    protected virtual void SaveRegistryAdditionalInfo(RegistryKey key)
    {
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

    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams cp = base.CreateParams;
        // dialog frame without a window icon
        cp.ExStyle |= WS_EX_DLGMODALFRAME;
        return cp;
      }
    }

    /// <summary>
    /// The order matters: hide, load placement, create the handle, clear icons, re-show, then enter
    /// modal mode, which needs the Handle. Design mode skips all of it.
    /// </summary>
    protected override void CreateHandle()
    {
      bool wasVisible = Visible;

      if (!DesignMode)
      {
        // window location and size should be set before the handle is created
        if (wasVisible)
          Visible = false;

        // layout defaults and user new settings from registry
        if (useRegistrySaving)
          RegUtils.LoadRegistryWindowInfo(ServiceManager.Shell.RegistryRoot +
            "Dialogs\\" + RegistryBranch, this,layoutInfo,
            new RegUtils.RegistryInfoHandler(LoadRegistryAdditionalInfo));
      }

      base.CreateHandle();

      if (!DesignMode)
      {
        // remove the small and the big window icons
        UnsafeNativeMethods.SendMessage(Handle, 
          WM_SETICON, 0, 0);
        UnsafeNativeMethods.SendMessage(Handle,
          WM_SETICON, 1, 0);

        if (wasVisible)
          Visible = true;

        // The service is optional; without it, no modal mode is entered or left.
        IWindowService winService = ServiceManager.TryGetService<IWindowService>();
        if (winService != null)
          winService.EnterModalMode(Handle);
      }
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      InitScaleMode();
    }

    /// <summary>
    /// Placement is written before base.OnClosed, using the scaleX and scaleY recorded during
    /// scaling.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      // save form settings in registry
      if (useRegistrySaving)
        RegUtils.SaveRegistryWindowInfo(ServiceManager.Shell.RegistryRoot +
          "Dialogs\\" + RegistryBranch, this,
          layoutInfo, scaleX, scaleY,
          new RegUtils.RegistryInfoHandler(SaveRegistryAdditionalInfo));

      IWindowService winService = ServiceManager.TryGetService<IWindowService>();
      if (winService != null)
        winService.LeaveModalMode();

      base.OnClosed(e);
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      // When the form itself holds focus after becoming visible, focus moves to the first tab-stop
      // child. If there is none, the form keeps focus.
      if (Visible && Focused)
      {
        if (!SelectNextControl(null, true, true, true, true))
          Focus();
      }
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, 
      BoundsSpecified specified)
    {
      base.SetBoundsCore(x, y, width, height, specified);
    }

    /// <summary>
    /// The factors come from the actual size change. Width 300 scaled to 375 gives scaleX 1.25, and
    /// a factor of exactly 1 yields 1 without dividing.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      int oldWidth = Width;
      int oldHeight = Height;

      base.ScaleControl(factor, specified);

      // calculate current scale factors
      scaleX = 
        factor.Width == 1f ? 1f : (float)Width / (float)oldWidth;
      scaleY = 
        factor.Height == 1f ? 1f : (float)Height / (float)oldHeight;
    }

    protected override void WndProc(ref Message m)
    {
      if (m.Msg == NativeMethods.WM_SYSCOMMAND)
      {
        int wParam = m.WParam.ToInt32();
        if (wParam == NativeMethods.SC_CONTEXTHELP)
        {
          // get help when user clicks on '?' button and a form control
          if (HelpButton)
          {
            // LParam packs screen coordinates, which the Point(int) constructor splits into
            // low-word x and high-word y. If help is not handled, the message goes to base.
            HelpEventArgs hlpEvent = new HelpEventArgs(new Point((int)m.LParam));
            OnHelpRequested(hlpEvent);
            if (hlpEvent.Handled)
              return;
          }
        }
        else if (wParam == SC_MINIMIZE)
        {
          // Minimizing the dialog minimizes its owner instead and swallows the command. Without an
          // owner, the normal minimize happens.
          IntPtr hwndOwner =
            UnsafeNativeMethods.GetWindow(Handle, UnsafeNativeMethods.GW_OWNER);
          if (hwndOwner != IntPtr.Zero)
          {
            UnsafeNativeMethods.ShowWindow(hwndOwner,
              SW_MINIMIZE);
            m.Result = IntPtr.Zero;
            return;
          }
        }
      }
      else if (m.Msg == UnsafeNativeMethods.WM_ACTIVATEAPP)
      {
        // The first activation after hiding while in the foreground is skipped. Any later one
        // restores the owner's show state and placement, then shows the dialog.
        if (ignoreAppActivation)
          ignoreAppActivation = false;
        else if (isHidden)
        {
          IntPtr hwndOwner =
            UnsafeNativeMethods.GetWindow(Handle, UnsafeNativeMethods.GW_OWNER);

          // restore app window with the last size
          if (hwndOwner != IntPtr.Zero)
          {
            UnsafeNativeMethods.ShowWindow(hwndOwner, ownerLastPlacement.showCmd);
            UnsafeNativeMethods.SetWindowPlacement(hwndOwner, ref ownerLastPlacement);
          }
          UnsafeNativeMethods.ShowWindow(Handle,
            SW_SHOW);
          isHidden = false;
        }
      }
      else if (m.Msg == UnsafeNativeMethods.WM_SHOWWINDOW)
      {
        if (ignoreShowWindowMessage)
        {
          ignoreShowWindowMessage = false;
          m.Result = IntPtr.Zero;
          return;
        }

        // when app becomes minimized -> hide form
        if ((int)m.LParam == NativeMethods.SW_PARENTCLOSING)
        {
          IntPtr hwndOwner =
            UnsafeNativeMethods.GetWindow(Handle, UnsafeNativeMethods.GW_OWNER);
          if (hwndOwner != IntPtr.Zero)
          {
            // if form is the foremost app's window
            ignoreAppActivation =
              UnsafeNativeMethods.GetForegroundWindow() == Handle;

            // save size and state of the app before form hiding
            ownerLastPlacement.length =
              Marshal.SizeOf(typeof(NativeMethods.WINDOWPLACEMENT));
            UnsafeNativeMethods.GetWindowPlacement(hwndOwner,
              ref ownerLastPlacement);

            ignoreShowWindowMessage = true;
            UnsafeNativeMethods.ShowWindow(Handle,
              UnsafeNativeMethods.SW_HIDE);

            isHidden = true;

            m.Result = IntPtr.Zero;
            return;
          }
        }
      }
      base.WndProc(ref m);
    }

    protected override void OnHelpRequested(HelpEventArgs e)
    {
      // Already-handled events go straight to base. Otherwise helpRequested stops the nested
      // request that base.OnHelpRequested might raise from starting a second lookup.
      if (e.Handled)
      {
        base.OnHelpRequested(e);
        return;
      }

      if (helpRequested)
        return;
      try
      {
        helpRequested = true;

        // try to show help by F1 keyword
        e.Handled = MiscUtils.ShowHelpFromF1Keyword(HelpKeyword);

        base.OnHelpRequested(e);
      }
      finally
      {
        helpRequested = false;
      }
    }

    // force showing help
    protected void ShowHelp()
    {
      // The help point is the current cursor position, since no control was clicked.
      HelpEventArgs args = new HelpEventArgs(Cursor.Position);
      OnHelpRequested(args);
    }

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
      // 
      // SizeableDialog
      // 
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SizeableDialog";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

    }
    #endregion
  }
}
