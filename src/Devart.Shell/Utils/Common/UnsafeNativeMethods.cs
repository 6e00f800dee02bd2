using System;
using System.Collections.Generic;
using System.Drawing;
using System.Media;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Devart.Common
{
  // The Win32 calls of the shell, done in managed Windows Forms code: user32/gdi32 do not exist
  // under Mono on Linux. Window calls act on the shell's own controls (found by handle); calls
  // with no managed counterpart (GDI drawing, window subclassing, CBT hooks) do nothing and
  // answer "failed".
  // GetWindowLong's indexes and the style bits it answers.
  public enum WindowLongFlags
  {
    GWL_STYLE = -16
  }

  /// <summary>
  /// Same bit that GetWindowLong reports for a form with a control box.
  /// </summary>
  public enum SetWindowLongFlags
  {
    WS_SYSMENU = 0x00080000
  }

  public sealed class UnsafeNativeMethods
  {
    private UnsafeNativeMethods() { }

    public delegate int Hook(int nCode, IntPtr wParam, IntPtr lParam);
    public delegate int WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    public delegate bool EnumWindowsCallback2(IntPtr hWnd, ref object obj);
    public delegate int OFNHookProcDelegate(IntPtr hdlg, int msg, IntPtr wParam, IntPtr lParam);

    public enum WindowsMessages
    {
      WM_UPDATEUISTATE = 0x0128
    }

    public enum WM
    {
      SETREDRAW = 0x000B
    }

    public const int WM_CREATE = 0x0001, WM_DESTROY = 0x0002, WM_CLOSE = 0x0010, WM_SETREDRAW = 0x000B,
      WM_SHOWWINDOW = 0x0018, WM_ACTIVATEAPP = 0x001C, WM_NCCREATE = 0x0081;
    public const int GW_OWNER = 4, GWLP_WNDPROC = -4, HCBT_SETFOCUS = 9, SW_HIDE = 0;
    public const uint PM_REMOVE = 1;
    private const int WH_KEYBOARD = 2, GA_PARENT = 1, GA_ROOT = 2;

    /// <summary>
    /// Zero, and any handle that is not a control of this program, give null. Callers therefore
    /// answer "failed" for foreign windows.
    /// </summary>
    private static Control Find(IntPtr hWnd)
    {
      return hWnd == IntPtr.Zero ? null : Control.FromHandle(hWnd);
    }

    /// <summary>
    /// Reading Handle would create the window, so a control without a handle answers zero instead.
    /// </summary>
    private static IntPtr HandleOf(Control control)
    {
      return control != null && control.IsHandleCreated ? control.Handle : IntPtr.Zero;
    }

    #region Keyboard hook

    // WH_KEYBOARD for this thread: the hook sees key messages before the control gets them, with
    // the virtual key in wParam and bit 31 of lParam set for a key release; a nonzero answer
    // swallows the key.
    private sealed class KeyboardHook : IMessageFilter
    {
      public Hook Proc;

      public bool PreFilterMessage(ref Message m)
      {
        // WM_KEYDOWN/WM_SYSKEYDOWN (0x100/0x104) are presses; WM_KEYUP/WM_SYSKEYUP (0x101/0x105)
        // are releases. Every other message passes untouched.
        bool up;
        switch (m.Msg)
        {
          case 0x0100: case 0x0104: up = false; break;
          case 0x0101: case 0x0105: up = true; break;
          default: return false;
        }
        // A repeat count of 1 in the low word. A release also sets bits 30 and 31 (previous state
        // down, transition up), giving 0xC0000001.
        IntPtr flags = new IntPtr(up ? unchecked((int)0xC0000001) : 1);
        // Only the low 16 bits of wParam, the virtual key, are passed. Returning true stops
        // Windows Forms from dispatching the message.
        return Proc(0, new IntPtr((int)(long)m.WParam & 0xFFFF), flags) != 0;
      }
    }

    /// <summary>
    /// Ids come from an incrementing counter starting at 1, so zero never names a hook and stays
    /// the "failed" answer.
    /// </summary>
    private static readonly Dictionary<IntPtr, KeyboardHook> hooks = new Dictionary<IntPtr, KeyboardHook>();
    private static int lastHook;

    public static IntPtr SetWindowsHookEx(int idHook, Hook proc, int hMod, int threadId)
    {
      // Only keyboard hooks exist. hMod and threadId are ignored; the filter joins the message
      // loop of the thread that calls this.
      if (idHook != WH_KEYBOARD || proc == null)
        return IntPtr.Zero;
      KeyboardHook hook = new KeyboardHook { Proc = proc };
      IntPtr id = new IntPtr(Interlocked.Increment(ref lastHook));
      lock (hooks)
        hooks[id] = hook;
      Application.AddMessageFilter(hook);
      return id;
    }

    /// <summary>
    /// An unknown or already removed id answers false. The filter is removed only after its entry
    /// is gone from the table.
    /// </summary>
    public static bool UnhookWindowsHookEx(IntPtr hhk)
    {
      KeyboardHook hook;
      lock (hooks)
      {
        if (!hooks.TryGetValue(hhk, out hook))
          return false;
        hooks.Remove(hhk);
      }
      Application.RemoveMessageFilter(hook);
      return true;
    }

    // The next hook in the chain is the control itself: nothing more to ask.
    public static int CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam) { return 0; }

    #endregion

    #region Windows

    /// <summary>
    /// This is the managed thread id, not an OS thread id. Compare it only with ids from this
    /// class, such as GetWindowThreadProcessId.
    /// </summary>
    public static int GetCurrentThreadId() { return Thread.CurrentThread.ManagedThreadId; }

    /// <summary>
    /// -1 mirrors the Win32 current-process pseudo-handle, and it is the only handle
    /// TerminateProcess accepts.
    /// </summary>
    public static IntPtr GetCurrentProcess() { return new IntPtr(-1); }

    public static bool TerminateProcess(IntPtr hProcess, int exitCode)
    {
      // Any other process handle answers false. Environment.Exit ends this process and does not
      // come back.
      if (hProcess != new IntPtr(-1))
        return false;
      Environment.Exit(exitCode);
      return true;
    }

    public static bool IsWindowEnabled(IntPtr hWnd)
    {
      Control control = Find(hWnd);
      return control != null && control.Enabled;
    }

    /// <summary>
    /// Answers a Win32 BOOL as an int: 1 or 0.
    /// </summary>
    public static int IsWindowVisible(IntPtr hWnd)
    {
      Control control = Find(hWnd);
      return control != null && control.Visible ? 1 : 0;
    }

    public static bool IsWindowUnicode(IntPtr hWnd) { return true; }

    /// <summary>
    /// There is no desktop control. Find(Zero) gives null, so calls made with this handle fail.
    /// </summary>
    public static IntPtr GetDesktopWindow() { return IntPtr.Zero; }

    /// <summary>
    /// A top-level form answers its owner, as Win32 does for owned windows. A form without an owner
    /// answers zero.
    /// </summary>
    public static IntPtr GetParent(IntPtr hWnd)
    {
      Control control = Find(hWnd);
      if (control == null)
        return IntPtr.Zero;
      if (control.Parent != null)
        return HandleOf(control.Parent);
      Form form = control as Form;
      return form != null ? HandleOf(form.Owner) : IntPtr.Zero;
    }

    public static IntPtr GetAncestor(IntPtr hWnd, int flags)
    {
      Control control = Find(hWnd);
      if (control == null)
        return IntPtr.Zero;
      if (flags == GA_PARENT)
        return HandleOf(control.Parent);
      // TopLevelControl is null for a control that is not inside a form, so the control is its own
      // root.
      if (flags == GA_ROOT)
        return HandleOf(control.TopLevelControl ?? control);
      return IntPtr.Zero;
    }

    public static IntPtr GetWindow(IntPtr hWnd, int cmd)
    {
      Form form = Find(hWnd) as Form;
      return cmd == GW_OWNER && form != null ? HandleOf(form.Owner) : IntPtr.Zero;
    }

    public static IntPtr GetDlgItem(IntPtr hDlg, int id) { return IntPtr.Zero; }

    /// <summary>
    /// The class name is ignored and only an exact title match among open forms counts. A null
    /// title finds nothing.
    /// </summary>
    public static IntPtr FindWindowW(string className, string windowName)
    {
      foreach (Form form in Application.OpenForms)
        if (windowName != null && form.Text == windowName)
          return HandleOf(form);
      return IntPtr.Zero;
    }

    public static bool DestroyWindow(IntPtr hWnd)
    {
      Control control = Find(hWnd);
      if (control == null)
        return false;
      control.Dispose();
      return true;
    }

    /// <summary>
    /// threadId is ignored: every open form counts. A callback answering false stops the walk and
    /// the call answers false.
    /// </summary>
    public static bool EnumThreadWindows(int threadId, EnumWindowsCallback2 callback, ref object obj)
    {
      // Copied first because the callback may open or close forms, which would change
      // Application.OpenForms while it is being enumerated.
      foreach (Form form in new List<Form>(GetOpenForms()))
        if (form.IsHandleCreated && !callback(form.Handle, ref obj))
          return false;
      return true;
    }

    public static bool GetCursorPos(ref Point point)
    {
      point = Cursor.Position;
      return true;
    }

    // The top-level windows are the program's open forms.
    public static bool EnumWindows(EnumWindowsCallback2 callback, ref object obj)
    {
      return EnumThreadWindows(GetCurrentThreadId(), callback, ref obj);
    }

    public const int GWL_STYLE = -16;
    private const int WS_VISIBLE = 0x10000000, WS_DISABLED = 0x08000000, WS_CHILD = 0x40000000, WS_SYSMENU = 0x00080000;

    // The style bits a window of the program has: child, visible, disabled.
    public static int GetWindowLong(IntPtr hWnd, int index)
    {
      Control control = Find(hWnd);
      if (control == null || index != GWL_STYLE)
        return 0;
      int style = 0;
      if (control.Parent != null)
        style |= WS_CHILD;
      if (control.Visible)
        style |= WS_VISIBLE;
      if (!control.Enabled)
        style |= WS_DISABLED;
      Form form = control as Form;
      if (form != null && form.ControlBox)
        style |= WS_SYSMENU;
      return style;
    }

    // The program's windows belong to its UI thread and its process; other handles to none.
    public static int GetWindowThreadProcessId(IntPtr hWnd, out int processId)
    {
      Control control = Find(hWnd);
      processId = control == null ? 0 : System.Diagnostics.Process.GetCurrentProcess().Id;
      return control == null ? 0 : GetCurrentThreadId();
    }

    private static IEnumerable<Form> GetOpenForms()
    {
      foreach (Form form in Application.OpenForms)
        yield return form;
    }

    /// <summary>
    /// Follows ActiveControl down through nested containers to the innermost control. If that
    /// control does not hold focus, the form's handle is answered.
    /// </summary>
    public static IntPtr GetFocus()
    {
      Form form = Form.ActiveForm;
      if (form == null)
        return IntPtr.Zero;
      Control control = form;
      ContainerControl container = form;
      while (container != null && container.ActiveControl != null)
      {
        control = container.ActiveControl;
        container = control as ContainerControl;
      }
      return control.Focused || control.ContainsFocus ? HandleOf(control) : HandleOf(form);
    }

    public static IntPtr SetFocus(IntPtr hWnd)
    {
      // Read before Focus() so the answer is the previously focused window, as in Win32.
      IntPtr previous = GetFocus();
      Control control = Find(hWnd);
      if (control != null)
        control.Focus();
      return previous;
    }

    public static IntPtr GetForegroundWindow() { return HandleOf(Form.ActiveForm); }

    /// <summary>
    /// No previous capture is tracked, so the answer is always zero.
    /// </summary>
    public static IntPtr SetCapture(IntPtr hWnd)
    {
      Control control = Find(hWnd);
      if (control != null)
        control.Capture = true;
      return IntPtr.Zero;
    }

    /// <summary>
    /// Clears capture on every control of every open form, recursing through child controls.
    /// </summary>
    public static bool ReleaseCapture()
    {
      foreach (Form form in GetOpenForms())
        ReleaseCapture(form);
      return true;
    }

    private static void ReleaseCapture(Control control)
    {
      if (control.Capture)
        control.Capture = false;
      foreach (Control child in control.Controls)
        ReleaseCapture(child);
    }

    /// <summary>
    /// Answers the old parent's handle. An unknown or zero new parent leaves the child where it is,
    /// yet still answers the old parent.
    /// </summary>
    public static IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent)
    {
      Control child = Find(hWndChild);
      if (child == null)
        return IntPtr.Zero;
      IntPtr previous = HandleOf(child.Parent);
      Control parent = Find(hWndNewParent);
      if (parent != null)
        child.Parent = parent;
      return previous;
    }

    private const int SW_SHOWMINIMIZED = 2, SW_SHOWMAXIMIZED = 3, SW_MINIMIZE = 6, SW_RESTORE = 9;

    public static bool ShowWindow(IntPtr hWnd, int cmdShow)
    {
      Control control = Find(hWnd);
      if (control == null)
        return false;
      // Win32 ShowWindow answers the previous visibility, not success.
      bool wasVisible = control.Visible;
      Form form = control as Form;
      if (cmdShow == SW_HIDE)
      {
        control.Visible = false;
        return wasVisible;
      }
      if (form != null)
      {
        // 7 is SW_SHOWMINNOACTIVE and 1 is SW_SHOWNORMAL. Other commands only make the control
        // visible without changing the state.
        if (cmdShow == SW_SHOWMINIMIZED || cmdShow == SW_MINIMIZE || cmdShow == 7)
          form.WindowState = FormWindowState.Minimized;
        else if (cmdShow == SW_SHOWMAXIMIZED)
          form.WindowState = FormWindowState.Maximized;
        else if (cmdShow == SW_RESTORE || cmdShow == 1)
          form.WindowState = FormWindowState.Normal;
      }
      control.Visible = true;
      return wasVisible;
    }

    public static bool GetWindowPlacement(IntPtr hWnd, ref NativeMethods.WINDOWPLACEMENT placement)
    {
      Form form = Find(hWnd) as Form;
      if (form == null)
        return false;
      // While minimized or maximized, RestoreBounds holds the normal position. Only showCmd and
      // rcNormalPosition are filled; the other fields keep their values.
      Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
      placement.showCmd = form.WindowState == FormWindowState.Maximized ? SW_SHOWMAXIMIZED :
        form.WindowState == FormWindowState.Minimized ? SW_SHOWMINIMIZED : 1;
      placement.rcNormalPosition = ToRect(bounds);
      return true;
    }

    public static bool SetWindowPlacement(IntPtr hWnd, ref NativeMethods.WINDOWPLACEMENT placement)
    {
      Form form = Find(hWnd) as Form;
      if (form == null)
        return false;
      NativeMethods.RECT rc = placement.rcNormalPosition;
      // An empty or inverted rectangle, such as all zeros, leaves the bounds unchanged.
      if (rc.right > rc.left && rc.bottom > rc.top)
      {
        FormWindowState state = form.WindowState;
        // Bounds are set in the Normal state so they become the restore position; then the
        // previous state comes back.
        form.WindowState = FormWindowState.Normal;
        form.Bounds = Rectangle.FromLTRB(rc.left, rc.top, rc.right, rc.bottom);
        form.WindowState = state;
      }
      // The show command is applied afterwards, so showCmd 0 hides the form.
      ShowWindow(hWnd, placement.showCmd);
      return true;
    }

    private static NativeMethods.RECT ToRect(Rectangle r)
    {
      NativeMethods.RECT rc;
      rc.left = r.Left; rc.top = r.Top; rc.right = r.Right; rc.bottom = r.Bottom;
      return rc;
    }

    public static bool GetWindowRect(IntPtr hWnd, ref NativeMethods.RECT rect)
    {
      Control control = Find(hWnd);
      if (control == null)
        return false;
      // Bounds are parent-relative for a child and already screen coordinates for a top-level
      // control.
      rect = ToRect(control.Parent == null ? control.Bounds : control.Parent.RectangleToScreen(control.Bounds));
      return true;
    }

    public static bool ScreenToClient(IntPtr hWnd, ref Point point)
    {
      Control control = Find(hWnd);
      if (control == null)
        return false;
      point = control.PointToClient(point);
      return true;
    }

    private const uint SWP_NOSIZE = 1, SWP_NOMOVE = 2, SWP_NOZORDER = 4;

    public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags)
    {
      Control control = Find(hWnd);
      if (control == null)
        return false;
      if ((flags & SWP_NOMOVE) == 0)
        control.Location = new Point(x, y);
      if ((flags & SWP_NOSIZE) == 0)
        control.Size = new Size(cx, cy);
      // Only HWND_TOP (zero) is honoured. Any other insert-after handle leaves the z-order
      // unchanged.
      if ((flags & SWP_NOZORDER) == 0 && hWndInsertAfter == IntPtr.Zero)
        control.BringToFront();
      return true;
    }

    public static bool ShowScrollBar(IntPtr hWnd, int bar, bool show) { return false; }

    /// <summary>
    /// No window subclassing exists: setters answer zero (no previous value or procedure), and the
    /// window-procedure calls answer 0 for every message.
    /// </summary>
    public static int SetWindowLong(IntPtr hWnd, int index, int value) { return 0; }
    public static IntPtr SetWindowLongA(IntPtr hWnd, int index, WndProc proc) { return IntPtr.Zero; }
    public static IntPtr SetWindowLongW(IntPtr hWnd, int index, WndProc proc) { return IntPtr.Zero; }
    public static IntPtr SetWindowLongA(IntPtr hWnd, int index, int value) { return IntPtr.Zero; }
    public static IntPtr SetWindowLongW(IntPtr hWnd, int index, int value) { return IntPtr.Zero; }
    public static IntPtr SetWindowLongPtrA(IntPtr hWnd, int index, WndProc proc) { return IntPtr.Zero; }
    public static IntPtr SetWindowLongPtrW(IntPtr hWnd, int index, WndProc proc) { return IntPtr.Zero; }
    public static IntPtr SetWindowLongPtrA(IntPtr hWnd, int index, IntPtr value) { return IntPtr.Zero; }
    public static IntPtr SetWindowLongPtrW(IntPtr hWnd, int index, IntPtr value) { return IntPtr.Zero; }
    public static int CallWindowProcA(IntPtr prev, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) { return 0; }
    public static int CallWindowProcW(IntPtr prev, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) { return 0; }
    public static int DefWindowProcA(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) { return 0; }
    public static int DefWindowProcW(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) { return 0; }

    /// <summary>
    /// The "class name" is the control's .NET type name. The answer is the builder's total length
    /// after the append.
    /// </summary>
    public static int GetClassName(int hWnd, StringBuilder className, int maxCount)
    {
      Control control = Find(new IntPtr(hWnd));
      if (control == null)
        return 0;
      className.Append(control.GetType().FullName);
      return className.Length;
    }

    /// <summary>
    /// Drops then arrive through the control's drag-and-drop events. The answer tells whether the
    /// handle was found.
    /// </summary>
    public static bool DragAcceptFiles(IntPtr hWnd, bool accept)
    {
      Control control = Find(hWnd);
      if (control != null)
        control.AllowDrop = accept;
      return control != null;
    }

    public static bool DestroyCaret() { return false; }

    /// <summary>
    /// 0x10, 0x20, 0x30 and 0x40 are MB_ICONHAND, MB_ICONQUESTION, MB_ICONEXCLAMATION and
    /// MB_ICONASTERISK. Any other value, including 0, plays the default beep.
    /// </summary>
    public static void MessageBeep(int type)
    {
      switch (type)
      {
        case 0x10: SystemSounds.Hand.Play(); break;
        case 0x20: SystemSounds.Question.Play(); break;
        case 0x30: SystemSounds.Exclamation.Play(); break;
        case 0x40: SystemSounds.Asterisk.Play(); break;
        default: SystemSounds.Beep.Play(); break;
      }
    }

    /// <summary>
    /// 32/33 are SM_CXFRAME/SM_CYFRAME and 45/46 are SM_CXEDGE/SM_CYEDGE. Every other metric
    /// answers 0.
    /// </summary>
    public static int GetSystemMetrics(int index)
    {
      switch (index)
      {
        case 32: return SystemInformation.FrameBorderSize.Width;
        case 33: return SystemInformation.FrameBorderSize.Height;
        case 45: return SystemInformation.Border3DSize.Width;
        case 46: return SystemInformation.Border3DSize.Height;
        default: return 0;
      }
    }

    /// <summary>
    /// Only Shift, Ctrl and Alt are known, reported through the high bit 0x8000. Every other key
    /// reads as up, and the toggle bit is never set.
    /// </summary>
    public static ushort GetKeyState(int virtualKey)
    {
      Keys modifiers = Control.ModifierKeys;
      bool down = virtualKey == NativeMethods.VK_SHIFT ? (modifiers & Keys.Shift) != 0 :
        virtualKey == NativeMethods.VK_CONTROL ? (modifiers & Keys.Control) != 0 :
        virtualKey == NativeMethods.VK_MENU && (modifiers & Keys.Alt) != 0;
      return down ? (ushort)0x8000 : (ushort)0;
    }

    #endregion

    #region Messages

    /// <summary>
    /// Only WM_CLOSE on a form acts, and it closes the form before returning. Every other message
    /// is ignored and answers 0.
    /// </summary>
    public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
    {
      if (msg == WM_CLOSE)
      {
        Form form = Find(hWnd) as Form;
        if (form != null)
          form.Close();
      }
      return 0;
    }

    public static int SendMessage(IntPtr hWnd, uint msg, int wParam, int lParam) { return SendMessage(hWnd, (int)msg, wParam, lParam); }

    // WM_SETFONT with a GDI font handle.
    public static int SendMessage(IntPtr hWnd, int msg, uint wParam, uint lParam)
    {
      Control control = Find(hWnd);
      // Zero wParam is ignored. A handle that Font.FromHfont rejects leaves the font unchanged.
      if (msg == 0x0030 && control != null && wParam != 0)
      {
        try { control.Font = Font.FromHfont(new IntPtr(wParam)); }
        catch (ArgumentException) { }
      }
      return 0;
    }

    public static bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam)
    {
      Control control = Find(hWnd);
      if (control == null)
        return false;
      // Both branches return before the message is handled, as a posted message would. The close
      // runs later on the control's thread.
      if (msg == WM_CLOSE && control is Form)
        control.BeginInvoke(new MethodInvoker(((Form)control).Close));
      else // any other message reaches the control's window procedure from its thread's queue
        control.BeginInvoke(new MethodInvoker(delegate
        {
          // Control.WndProc is protected, so it is reached by reflection. The int wParam and
          // lParam are widened into IntPtrs.
          typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(control, new object[] { Message.Create(hWnd, msg, new IntPtr(wParam), new IntPtr(lParam)) });
        }));
      return true;
    }

    // The message queue belongs to Windows Forms: it is never read here.
    public static bool PeekMessage(ref NativeMethods.Message msg, int hWnd, uint filterMin, uint filterMax, uint remove) { return false; }
    public static bool PeekMessage(ref NativeMethods.Message msg, IntPtr hWnd, uint filterMin, uint filterMax, uint remove) { return false; }

    /// <summary>
    /// Pumps pending messages, then answers false, which a Win32 GetMessage loop reads as WM_QUIT.
    /// Such a loop therefore ends after one pass.
    /// </summary>
    public static bool GetMessageA(ref NativeMethods.Message msg, IntPtr hWnd, int filterMin, int filterMax)
    {
      Application.DoEvents();
      return false;
    }

    public static bool GetMessageW(ref NativeMethods.Message msg, IntPtr hWnd, int filterMin, int filterMax) { return GetMessageA(ref msg, hWnd, filterMin, filterMax); }

    /// <summary>
    /// msg is never filled by the calls above, so there is nothing to translate or dispatch.
    /// </summary>
    public static bool TranslateMessage(ref NativeMethods.Message msg) { return false; }
    public static IntPtr DispatchMessageA(ref NativeMethods.Message msg) { return IntPtr.Zero; }
    public static IntPtr DispatchMessageW(ref NativeMethods.Message msg) { return IntPtr.Zero; }

    #endregion

    #region GDI (no device contexts here: drawing goes through System.Drawing)

    public static IntPtr GetDC(IntPtr hWnd) { return IntPtr.Zero; }
    public static IntPtr GetDCEx(IntPtr hWnd, IntPtr hrgnClip, int flags) { return IntPtr.Zero; }
    public static int ReleaseDC(IntPtr hWnd, IntPtr hDC) { return 0; }
    public static IntPtr CreateCompatibleDC(IntPtr hDC) { return IntPtr.Zero; }
    public static IntPtr CreateCompatibleBitmap(IntPtr hDC, int width, int height) { return IntPtr.Zero; }
    public static IntPtr CreateBitmap(int width, int height, int planes, int bitsPerPixel, byte[] bits) { return IntPtr.Zero; }
    public static IntPtr CreateBrushIndirect(ref NativeMethods.LOGBRUSH brush) { return IntPtr.Zero; }
    // The object last selected into each DC; UpdateLayeredWindow shows the bitmap (from
    // Bitmap.GetHbitmap) selected into its source DC as the window's picture.
    private static readonly Dictionary<IntPtr, IntPtr> selectedObjects = new Dictionary<IntPtr, IntPtr>();

    /// <summary>
    /// Answers the object selected before, or zero on the first selection into that DC.
    /// </summary>
    public static IntPtr SelectObject(IntPtr hDC, IntPtr hObject)
    {
      IntPtr previous;
      selectedObjects.TryGetValue(hDC, out previous);
      selectedObjects[hDC] = hObject;
      return previous;
    }

    /// <summary>
    /// Succeed only for the zero handle that the GDI functions above hand out. Any other handle
    /// answers false.
    /// </summary>
    public static bool DeleteObject(IntPtr hObject) { return hObject == IntPtr.Zero; }
    public static bool DeleteDC(IntPtr hDC) { return hDC == IntPtr.Zero; }
    public static bool BitBlt(IntPtr hDC, int x, int y, int width, int height, IntPtr hSrcDC, int srcX, int srcY, int rop) { return false; }
    public static IntPtr BeginPaint(IntPtr hWnd, ref NativeMethods.PAINTSTRUCT ps) { return IntPtr.Zero; }
    public static bool EndPaint(IntPtr hWnd, ref NativeMethods.PAINTSTRUCT ps) { return true; }
    public static int GetUpdateRect(IntPtr hWnd, ref Rectangle rect, int erase) { return 0; }
    /// <summary>
    /// Only the bitmap selected into hdcSrc is used. Position, size, source point, colour key,
    /// blend and flags are ignored.
    /// </summary>
    public static bool UpdateLayeredWindow(IntPtr hWnd, IntPtr hdcDst, ref NativeMethods.POINT pptDst, ref NativeMethods.SIZE psize,
      IntPtr hdcSrc, ref NativeMethods.POINT pprSrc, int crKey, ref NativeMethods.BLENDFUNCTION pblend, int flags)
    {
      Control control = Control.FromHandle(hWnd);
      IntPtr hBitmap;
      // A missing control, or a source DC with no bitmap selected, answers false.
      if (control == null || !selectedObjects.TryGetValue(hdcSrc, out hBitmap) || hBitmap == IntPtr.Zero)
        return false;
      control.BackgroundImage = Image.FromHbitmap(hBitmap);
      return true;
    }

    #endregion

    #region System

    public static void GetSystemInfo(ref NativeMethods.SYSTEMINFO info)
    {
      // 9 and 0 are PROCESSOR_ARCHITECTURE_AMD64 and PROCESSOR_ARCHITECTURE_INTEL. Fields not set
      // here keep the caller's values.
      info.wProcessorArchitecture = (ushort)(Environment.Is64BitProcess ? 9 : 0);
      info.dwNumberOfProcessors = (uint)Environment.ProcessorCount;
      info.dwPageSize = (uint)Environment.SystemPageSize;
    }

    public static void GetNativeSystemInfo(ref NativeMethods.SYSTEMINFO info)
    {
      GetSystemInfo(ref info);
      // A 32-bit process on a 64-bit system still reports the native 64-bit architecture.
      if (Environment.Is64BitOperatingSystem)
        info.wProcessorArchitecture = 9;
    }

    public static bool IsWow64Process(IntPtr hProcess, ref bool wow64)
    {
      // hProcess is ignored: the answer always describes this process.
      wow64 = Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess;
      return true;
    }

    /// <summary>
    /// No memory figures are available. The structure is left as the caller filled it.
    /// </summary>
    public static bool GlobalMemoryStatusEx(ref NativeMethods.MEMORYSTATUSEX status) { return false; }

    public static void GlobalMemoryStatus(ref NativeMethods.MEMORYSTATUS status) { }

    /// <summary>
    /// No access token exists here. Callers get a zero handle and "failed", so GetTokenInformation
    /// is never given a real token.
    /// </summary>
    public static bool OpenProcessToken(IntPtr hProcess, uint access, out IntPtr hToken)
    {
      hToken = IntPtr.Zero;
      return false;
    }

    public static bool GetTokenInformation(IntPtr hToken, NativeMethods.TOKEN_INFORMATION_CLASS infoClass, IntPtr info, uint length, out uint returnLength)
    {
      returnLength = 0;
      return false;
    }

    // HTML Help 1 (hhctrl.ocx) does not exist here.
    public static IntPtr HtmlHelp(HandleRef hwndCaller, string file, int command, int data) { return IntPtr.Zero; }

    #endregion

    #region Common file dialogs

    /// <summary>
    /// Shared by both dialogs and reset at the start of each one, so it describes only the last
    /// dialog.
    /// </summary>
    private static int lastDialogError;

    public static int CommDlgExtendedError() { return lastDialogError; }

    /// <summary>
    /// 0x200 is OFN_ALLOWMULTISELECT.
    /// </summary>
    public static bool GetOpenFileName(ref NativeMethods.OPENFILENAME ofn) { return RunFileDialog(ref ofn, new OpenFileDialog { Multiselect = (ofn.Flags & 0x200) != 0 }); }

    /// <summary>
    /// 0x2 is OFN_OVERWRITEPROMPT.
    /// </summary>
    public static bool GetSaveFileName(ref NativeMethods.OPENFILENAME ofn) { return RunFileDialog(ref ofn, new SaveFileDialog { OverwritePrompt = (ofn.Flags & 0x2) != 0 }); }

    // Shows a Windows Forms file dialog for the structure, writes the chosen names into its
    // buffer in the Win32 layout (one full path, or the folder then the names, NUL separated) and
    // asks the hook with CDN_FILEOK, as the system dialog does; a rejected choice shows the
    // dialog again.
    private static bool RunFileDialog(ref NativeMethods.OPENFILENAME ofn, FileDialog dialog)
    {
      lastDialogError = 0;
      using (dialog)
      {
        // Win32 filters are NUL-separated pairs ending in two NULs. "Text\0*.txt\0All\0*.*\0\0"
        // becomes "Text|*.txt|All|*.*".
        string filter = (ofn.lpstrFilter ?? string.Empty).TrimEnd('\0');
        dialog.Filter = filter.Length == 0 ? string.Empty : filter.Replace('\0', '|');
        // Both sides count filter indexes from 1.
        dialog.FilterIndex = ofn.nFilterIndex;
        dialog.Title = ofn.lpstrTitle;
        dialog.InitialDirectory = ofn.lpstrInitialDir;
        dialog.DefaultExt = ofn.lpstrDefExt;
        // An extension is appended only when a default one is given.
        dialog.AddExtension = ofn.lpstrDefExt != null;
        if (ofn.lpstrFile != IntPtr.Zero)
          dialog.FileName = Marshal.PtrToStringUni(ofn.lpstrFile);
        // An owner that is not a control of this program becomes null.
        IWin32Window owner = Find(ofn.hwndOwner);
        while (true)
        {
          if (dialog.ShowDialog(owner) != DialogResult.OK)
            return false;
          string[] names = dialog.FileNames;
          StringBuilder buffer = new StringBuilder();
          // One name goes in as a full path. Several names go in as the folder, then bare names:
          // "C:\d\0a.txt\0b.txt\0\0".
          if (names.Length == 1)
            buffer.Append(names[0]).Append('\0');
          else
          {
            buffer.Append(System.IO.Path.GetDirectoryName(names[0])).Append('\0');
            foreach (string name in names)
              buffer.Append(System.IO.Path.GetFileName(name)).Append('\0');
          }
          // The extra NUL ends the list.
          buffer.Append('\0');
          // nMaxFile counts chars including every NUL. 0x3003 is FNERR_BUFFERTOOSMALL, and the
          // caller's buffer is then left untouched.
          if (buffer.Length > ofn.nMaxFile)
          {
            lastDialogError = 0x3003;
            return false;
          }
          if (ofn.lpstrFile != IntPtr.Zero)
            Marshal.Copy(buffer.ToString().ToCharArray(), 0, ofn.lpstrFile, buffer.Length);
          ofn.nFilterIndex = dialog.FilterIndex;
          // A nonzero hook answer rejects the choice, and the loop shows the dialog again with the
          // same settings.
          if (ofn.lpfnHook == null || NotifyFileOk(ofn) == 0)
            return true;
        }
      }
    }

    private static int NotifyFileOk(NativeMethods.OPENFILENAME ofn)
    {
      // ofn is a copy, so clearing its hook here leaves the caller's structure unchanged.
      OFNHookProcDelegate hook = ofn.lpfnHook;
      ofn.lpfnHook = null;
      IntPtr pOfn = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeMethods.OPENFILENAME)));
      IntPtr pNotify = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeMethods.OFNOTIFY)));
      try
      {
        // false because the block is fresh, so there are no old strings to free.
        Marshal.StructureToPtr(ofn, pOfn, false);
        // -606 is CDN_FILEOK and 0x004E is WM_NOTIFY. No dialog window exists, so hdlg and the
        // header's window are zero.
        NativeMethods.OFNOTIFY notify = new NativeMethods.OFNOTIFY { hdr_code = -606, lpOFN = pOfn, pszFile = ofn.lpstrFile };
        Marshal.StructureToPtr(notify, pNotify, false);
        return hook(IntPtr.Zero, 0x004E, IntPtr.Zero, pNotify);
      }
      finally
      {
        // DestroyStructure frees the strings that StructureToPtr allocated for the string fields;
        // the block itself is freed after that. OFNOTIFY owns nothing, so its block is only freed.
        Marshal.DestroyStructure(pOfn, typeof(NativeMethods.OPENFILENAME));
        Marshal.FreeCoTaskMem(pOfn);
        Marshal.FreeCoTaskMem(pNotify);
      }
    }

    #endregion

    #region Printer settings memory and driver dialog

    // The device-mode blocks of PrinterSettings.GetHdevmode. On Windows they are movable global
    // memory (kernel32 locks and frees them); elsewhere the block is fixed memory, so the handle
    // is its own address.
    private static bool OnWindows { get { return Environment.OSVersion.Platform == PlatformID.Win32NT; } }

    /// <summary>
    /// These bind only when first called, and they are called only on Windows. Other platforms
    /// never load the libraries.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "GlobalLock")]
    private static extern IntPtr Win32GlobalLock(IntPtr hMem);
    [DllImport("kernel32.dll", EntryPoint = "GlobalUnlock")]
    private static extern bool Win32GlobalUnlock(IntPtr hMem);
    [DllImport("kernel32.dll", EntryPoint = "GlobalFree")]
    private static extern IntPtr Win32GlobalFree(IntPtr hMem);
    [DllImport("winspool.drv", EntryPoint = "DocumentPropertiesW", CharSet = CharSet.Unicode)]
    private static extern int Win32DocumentProperties(IntPtr hWnd, IntPtr hPrinter, string deviceName, IntPtr devModeOutput, IntPtr devModeInput, int mode);

    public static IntPtr GlobalLock(IntPtr hMem)
    {
      // Elsewhere the handle is already the address, so locking returns it unchanged.
      return OnWindows ? Win32GlobalLock(hMem) : hMem;
    }

    public static bool GlobalUnlock(IntPtr hMem)
    {
      return OnWindows ? Win32GlobalUnlock(hMem) : true;
    }

    public static IntPtr GlobalFree(IntPtr hMem)
    {
      if (OnWindows)
        return Win32GlobalFree(hMem);
      // Zero is the success answer, as with Win32 GlobalFree. A zero handle is ignored.
      if (hMem != IntPtr.Zero)
        Marshal.FreeHGlobal(hMem);
      return IntPtr.Zero;
    }

    // The printer driver's settings dialog (mode DM_IN_PROMPT...): IDOK (1) when the user accepted.
    // Without a Windows printer driver there is no such dialog: the answer is "failed" (-1).
    public static int DocumentProperties(IntPtr hWnd, IntPtr hPrinter, string deviceName, IntPtr devModeOutput, IntPtr devModeInput, int mode)
    {
      return OnWindows ? Win32DocumentProperties(hWnd, hPrinter, deviceName, devModeOutput, devModeInput, mode) : -1;
    }

    #endregion
  }
}
