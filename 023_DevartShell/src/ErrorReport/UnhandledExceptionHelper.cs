/*
 * Installs application-wide exception handling for a Windows Forms program and sends each caught
 * exception through the registered IErrorHandler objects before showing a message or an error
 * report. Initialize can also install a CBT hook on the calling thread. The hook subclasses each
 * new window whose class name contains "WindowsForms" with WrappedWndProcInit, which on creation
 * asks the handlers whether to keep tracking and, if so, subclasses the window again with
 * WrappedWndProc. Both wrappers forward messages to the previous procedure, stored in a hashtable
 * keyed by window handle, and pass any exception to HandleException. AppDomain,
 * Application.ThreadException and ServiceManager callbacks all feed InternalHandleException, which
 * ends in ReportDelegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Devart.Common;

namespace Devart.Shell.ErrorReport
{
  /// <summary>
  /// UnhandledExceptionHelper implemetation for non-COM applications.
  /// Call UnhandledExceptionHelper.Instance.Initialize on application start up.
  /// </summary>
  public sealed class UnhandledExceptionHelper : IErrorReportService
  {
    /// <summary>
    /// Signature of the final reporting step; terminating and fatal select the report form's mode,
    /// and showMessage selects a plain error message instead of the report form.
    /// </summary>
    public delegate void ReportExceptionDelegate(object sender, Exception ex, bool terminating, bool fatal, bool showMessage);

    /// <summary>
    /// Win32 CBT hook type and the CBT notification code sent before a window is created.
    /// </summary>
    private const int WH_CBT = 5;
    private const int HCBT_CREATEWND = 3;

    private static UnhandledExceptionHelper instance = null;

    private static byte[] ourPublicKeyToken = null;

    private UnhandledExceptionHelper()
    {
    }

    /// <summary>
    /// Created on first access; the constructor is private, so this property is the only way to
    /// obtain the instance. Handler state lives in static fields, so every caller shares it.
    /// </summary>
    public static UnhandledExceptionHelper Instance
    {
      get
      {
        if (instance == null)
          instance = new UnhandledExceptionHelper();
        return instance;
      }
    }

    public static IList<IErrorHandler> ErrorHandlers
    {
      get { return errorHandlers; }
    }

    /// <summary>
    /// Assigning null restores ShowErrorReport, so ReportDelegate is never null when invoked.
    /// </summary>
    public static ReportExceptionDelegate ReportDelegate
    {
      get { return reportDelegate; }
      set
      {
        if (value == null)
          reportDelegate = new ReportExceptionDelegate(ShowErrorReport);
        else
          reportDelegate = value;
      }
    }

    /// <summary>
    /// The hook is installed only while prevHookProc is zero, so repeated calls do not stack hooks.
    /// Before hooking, a private static field of NativeWindow is set through reflection. The
    /// exception handlers are installed regardless of the argument.
    /// </summary>
    public static void Initialize(bool overrideWindowProcedures)
    {
      if (overrideWindowProcedures && prevHookProc == IntPtr.Zero)
      {
        Assembly assembly = Assembly.GetAssembly(typeof(System.Windows.Forms.Application));
        Type type = assembly.GetType("System.Windows.Forms.NativeWindow");
        FieldInfo fi = type.GetField("wndProcFlags", BindingFlags.Static | BindingFlags.NonPublic);
        fi.SetValue(null, (byte)1);

        ourPublicKeyToken = Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();

        prevHookProc = UnsafeNativeMethods.SetWindowsHookEx(WH_CBT, hookProc, 0,
          UnsafeNativeMethods.GetCurrentThreadId());
      }

      SetupExceptionHandlers();
    }

    /// <summary>
    /// Unhooking and zeroing prevHookProc lets a later Initialize hook again; the AppDomain and
    /// ThreadException subscriptions are not removed here.
    /// </summary>
    public static void Terminate()
    {
      if (prevHookProc != IntPtr.Zero)
      {
        UnsafeNativeMethods.UnhookWindowsHookEx(prevHookProc);
        prevHookProc = IntPtr.Zero;
      }

      ServiceManager.HandleExceptionDelegate = null;
      ServiceManager.TraceExceptionDelegate = null;
    }

    /// <summary>
    /// Subclasses an existing window with WrappedWndProc; a handle that is already in the table is
    /// left untouched.
    /// </summary>
    public static void TrackWindowMessages(IntPtr hWnd)
    {
      TrackWindowMessages(hWnd, procTable, wndProc);
    }

    #region IErrorReportService Members

    /// <summary>
    /// Duplicate registrations are rejected, so each handler is consulted once per exception.
    /// </summary>
    public void AddErrorHandler(IErrorHandler handler)
    {
      if (handler == null)
        throw new ArgumentNullException("handler");
      if (errorHandlers.Contains(handler))
        throw new ArgumentException("The handler is already registered.", "handler");
      errorHandlers.Add(handler);
    }

    public void RemoveErrorHandler(IErrorHandler handler)
    {
      if (handler == null)
        throw new ArgumentNullException("handler");
      if (!errorHandlers.Contains(handler))
        throw new ArgumentException("The handler is not registered.", "handler");
      errorHandlers.Remove(handler);
    }

    /// <summary>
    /// True as soon as any handler claims the exception. Unlike InternalHandleException, this does
    /// not check for the MessageException type itself.
    /// </summary>
    public bool IsMessageException(object sender, Exception ex)
    {
      foreach (IErrorHandler handler in errorHandlers) {
        if (handler.IsMessageException(sender, ex))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Raised from the CBT hook with the handle of the window gaining focus as the sender, boxed as
    /// an IntPtr.
    /// </summary>
    public static event EventHandler FocusChanged;

    #endregion

    #region Helpers

    private static IntPtr prevHookProc = IntPtr.Zero;
    /// <summary>
    /// Delegates handed to native code are held in static fields so they stay reachable for as long
    /// as Windows may call them.
    /// </summary>
    private static UnsafeNativeMethods.Hook hookProc = new UnsafeNativeMethods.Hook(HookWndProc);
    private static UnsafeNativeMethods.WndProc wndProcInit = new UnsafeNativeMethods.WndProc(WrappedWndProcInit);
    private static UnsafeNativeMethods.WndProc wndProc = new UnsafeNativeMethods.WndProc(WrappedWndProc);

    /// <summary>
    /// Maps a window handle to the window procedure it had before subclassing; procTableInit serves
    /// the creation wrapper and procTable the long-term wrapper.
    /// </summary>
    private static Hashtable procTableInit = new Hashtable();
    private static Hashtable procTable = new Hashtable();
    private static List<IErrorHandler> errorHandlers = new List<IErrorHandler>();
    private static ReportExceptionDelegate reportDelegate = new ReportExceptionDelegate(ShowErrorReport);

    /// <summary>
    /// Set by the first terminating exception; after that, SyncUnhandledException ignores every
    /// further exception.
    /// </summary>
    private static bool fatalErrorReported = false;
    private static System.Threading.ThreadExceptionEventHandler previousThreadExceptionHandler = null;
    private static bool handlersInstalled = false;

    private static void SetupExceptionHandlers()
    {
      if (!handlersInstalled)
      {
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledException);
        // Read before subscribing, so it holds whatever handler was present beforehand rather than
        // this class's own.
        previousThreadExceptionHandler = GetCurrentThreadExceptionHandler();
        System.Windows.Forms.Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(ThreadException);
        ServiceManager.HandleExceptionDelegate = new ExceptionHandler(HandleException);
        ServiceManager.TraceExceptionDelegate = new ExceptionHandler(TraceException);
        handlersInstalled = true;
      }
    }

    /// <summary>
    /// Walks the private Application.ThreadContext for the current thread through reflection and
    /// returns null if any step finds nothing.
    /// </summary>
    private static System.Threading.ThreadExceptionEventHandler GetCurrentThreadExceptionHandler()
    {
      Type ctxType = typeof(System.Windows.Forms.Application).GetNestedType("ThreadContext", BindingFlags.NonPublic);
      if (ctxType == null)
        return null;
      System.Reflection.MethodInfo mi = ctxType.GetMethod("FromCurrent", BindingFlags.Static | BindingFlags.NonPublic);
      if (mi == null)
        return null;
      object ctxInstance = mi.Invoke(null, null);
      if (ctxInstance == null)
        return null;
      System.Reflection.FieldInfo fi = ctxType.GetField("threadExceptionHandler", BindingFlags.Instance | BindingFlags.NonPublic);
      if (fi == null)
        return null;
      return fi.GetValue(ctxInstance) as System.Threading.ThreadExceptionEventHandler;
    }

    internal static void TraceException(object sender, Exception ex)
    {
      Devart.Shell.Utils.Tracer.WriteException(ex);
    }

    private static void HandleException(object sender, Exception ex)
    {
      InternalHandleException(sender, ex, true);
    }

    /// <summary>
    /// Order matters: a suppressing handler stops everything, including tracing. Otherwise the
    /// exception is traced, classified as a message or an unexpected error, and reported.
    /// </summary>
    private static void InternalHandleException(object sender, Exception ex, bool showReport)
    {
      foreach (IErrorHandler handler in errorHandlers)
        if (handler.ShouldSuppressException(sender, ex))
          return;

      TraceException(sender, ex);

      bool isMessageException = ex is MessageException;
      foreach (IErrorHandler handler in errorHandlers)
        if (handler.IsMessageException(sender, ex)) {
          isMessageException = true;
          break;
        }

      if (isMessageException) {
        // Being a message exception is not enough to display it; it must be a MessageException or
        // a handler must ask for it to be shown. For example, a handler claims an
        // ArgumentException as a message but no handler wants it shown, so it is rethrown to the
        // caller.
        bool showMessage = ex is MessageException;
        foreach (IErrorHandler handler in errorHandlers)
          if (handler.ShouldShowMessageException(sender, ex)) {
            showMessage = true;
            break;
          }
        if (!showMessage)
          throw ex;
        ReportDelegate(sender, ex, false, false, true);

      }
      else {
        bool fatal = false;
        // The assignment inside the condition keeps the first true answer and stops there; with no
        // handlers, fatal stays false.
        foreach (IErrorHandler handler in errorHandlers)
          if (fatal = handler.IsFatalException(sender, ex))
            break;
        // With showReport false the exception is only traced. ThreadException passes false when
        // another handler was already installed.
        if (showReport)
          ReportDelegate(sender, ex, false, fatal, false);
      }
    }

    private static void ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
    {
      // When a previous handler exists, it is called afterwards and shows nothing from this class,
      // so the user sees one report, not two.
      InternalHandleException(sender, e.Exception, previousThreadExceptionHandler == null);
      if (previousThreadExceptionHandler != null)
        previousThreadExceptionHandler(sender, e);
    }

    private static void UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      // Thread aborts arrive here as ordinary unhandled exceptions and are ignored.
      if (e.ExceptionObject is System.Threading.ThreadAbortException)
        return;

      // Sync the call if ISynchronizeInvokeEx available.
      ISynchronizeInvokeEx synchronizeHandle = ServiceManager.SyncInvoke;
      // Invoke is synchronous, so the report runs on the synchronizing thread while the failing
      // thread waits.
      if (synchronizeHandle == null || !((ISynchronizeInvoke)synchronizeHandle).InvokeRequired)
        SyncUnhandledException(sender, e);
      else
        ((ISynchronizeInvoke)synchronizeHandle).Invoke(new UnhandledExceptionEventHandler(SyncUnhandledException),
          new object[] { sender, e });
    }

    private static void SyncUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      if (fatalErrorReported)
        return;

      // ExceptionObject may be any object; anything that is not an Exception is replaced by a
      // generic startup error.
      Exception ex = e.ExceptionObject as Exception;
      if (ex == null)
        ex = new Exception(ErrorsRes.Startup_UnknownError);

      // A terminating exception skips the handlers' suppression and classification and is always
      // reported as fatal and terminating.
      if (e.IsTerminating) {
        TraceException(sender, ex);
        fatalErrorReported = true;
        ReportDelegate(sender, ex, true, true, false);
      }
      else {
        HandleException(sender, ex);
      }
    }

    private static void ShowErrorReport(object sender, Exception ex, bool terminating, bool fatal, bool showMessage)
    {
      if (showMessage) {
        string message = null;
        // The first handler that returns a non-null custom message wins; otherwise the exception's
        // own message is used.
        foreach (IErrorHandler handler in errorHandlers) {
          message = handler.GetCustomMessage(ex);
          if (message != null)
            break;
        }
        if (message == null)
          message = ex.Message;
        // The message service is used only while the service manager is not unloading and the
        // service is registered and available; otherwise a standard message box appears.
        if (!ServiceManager.IsUnloading && ServiceManager.IsServiceRegistered(typeof(IMessageService))
          && ServiceManager.Messages != null)
          ServiceManager.Messages.ShowError(null, message);
        else
          MessageBox.Show(message, System.Windows.Forms.Application.SafeTopLevelCaptionFormat, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      else {
        UnexpectedError ue = new UnexpectedError(ex, sender, terminating, fatal);
        ue.ShowReportForm();
      }
    }

    /// <summary>
    /// IntPtr.Size of 8 selects the pointer-sized setter on 64-bit processes, and IsWindowUnicode
    /// picks the W or A variant to match the window. A zero return is not recorded, so messages for
    /// such a window fall through to the default procedure.
    /// </summary>
    private static void TrackWindowMessages(IntPtr hWnd, Hashtable table, UnsafeNativeMethods.WndProc windowProcedure)
    {
      if (table[hWnd] != null)
        return;

      IntPtr prevProcAddr = IntPtr.Zero;
      if (UnsafeNativeMethods.IsWindowUnicode(hWnd)) {
        if (IntPtr.Size == 8)
          prevProcAddr = UnsafeNativeMethods.SetWindowLongPtrW(hWnd, UnsafeNativeMethods.GWLP_WNDPROC,
            windowProcedure);
        else
          prevProcAddr = UnsafeNativeMethods.SetWindowLongW(hWnd, UnsafeNativeMethods.GWLP_WNDPROC,
            windowProcedure);
      }
      else {
        if (IntPtr.Size == 8)
          prevProcAddr = UnsafeNativeMethods.SetWindowLongPtrA(hWnd, UnsafeNativeMethods.GWLP_WNDPROC,
            windowProcedure);
        else
          prevProcAddr = UnsafeNativeMethods.SetWindowLongA(hWnd, UnsafeNativeMethods.GWLP_WNDPROC,
            windowProcedure);
      }
      if (prevProcAddr != IntPtr.Zero)
        table.Add(hWnd, prevProcAddr);
    }

    private static int CallPrevWndProc(Hashtable table, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
    {
      // An untracked handle goes to the default window procedure.
      if (!table.Contains(hWnd))
        if (UnsafeNativeMethods.IsWindowUnicode(hWnd))
          return UnsafeNativeMethods.DefWindowProcW(hWnd, msg, wParam, lParam);
        else
          return UnsafeNativeMethods.DefWindowProcA(hWnd, msg, wParam, lParam);

      int result;
      IntPtr prevWndProc = (IntPtr)table[hWnd];

      if (UnsafeNativeMethods.IsWindowUnicode(hWnd)) {
        // On WM_DESTROY the original procedure is restored and the entry removed before
        // forwarding, so the table does not keep handles of destroyed windows.
        if (msg == UnsafeNativeMethods.WM_DESTROY) {
          if (IntPtr.Size == 8)
            UnsafeNativeMethods.SetWindowLongPtrW(hWnd, UnsafeNativeMethods.GWLP_WNDPROC, prevWndProc);
          else
            UnsafeNativeMethods.SetWindowLongW(hWnd, UnsafeNativeMethods.GWLP_WNDPROC, prevWndProc.ToInt32());
          table.Remove(hWnd);
        }

        result = UnsafeNativeMethods.CallWindowProcW(prevWndProc, hWnd, msg, wParam, lParam);
      }
      else {
        if (msg == UnsafeNativeMethods.WM_DESTROY) {
          if (IntPtr.Size == 8)
            UnsafeNativeMethods.SetWindowLongPtrA(hWnd, UnsafeNativeMethods.GWLP_WNDPROC, prevWndProc);
          else
            UnsafeNativeMethods.SetWindowLongA(hWnd, UnsafeNativeMethods.GWLP_WNDPROC, prevWndProc.ToInt32());
          table.Remove(hWnd);
        }
        result = UnsafeNativeMethods.CallWindowProcA(prevWndProc, hWnd, msg, wParam, lParam);
      }

      return result;
    }

    /// <summary>
    /// For HCBT_CREATEWND and HCBT_SETFOCUS, wParam is the handle of the window being created or
    /// receiving focus. The next hook is always called, whatever the code.
    /// </summary>
    private static int HookWndProc(int nCode, IntPtr wParam, IntPtr lParam)
    {
      if (nCode == HCBT_CREATEWND) {
        // The buffer holds 256 characters, and the length passed is 255.
        StringBuilder className = new StringBuilder(256);
        UnsafeNativeMethods.GetClassName((int)wParam, className, 255);
        if (className.ToString().IndexOf("WindowsForms") >= 0)
          TrackWindowMessages(wParam, procTableInit, wndProcInit);
      }
      else if (nCode == UnsafeNativeMethods.HCBT_SETFOCUS) {
        if (FocusChanged != null)
          FocusChanged(wParam, EventArgs.Empty);
      }

      return UnsafeNativeMethods.CallNextHookEx(prevHookProc, nCode, wParam, lParam);
    }

    /// <summary>
    /// Runs from the hook's subclassing and acts only on the creation messages. A failed creation,
    /// shown by -1 from WM_CREATE or 0 from WM_NCCREATE, is returned unchanged. Otherwise the
    /// window's Control is offered to the handlers, and the first handler that wants tracking
    /// causes the long-term subclass.
    /// </summary>
    private static int WrappedWndProcInit(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
    {
      try {
        int result = CallPrevWndProc(procTableInit, hWnd, msg, wParam, lParam);
        if (msg == UnsafeNativeMethods.WM_CREATE || msg == UnsafeNativeMethods.WM_NCCREATE) {
          if (msg == UnsafeNativeMethods.WM_CREATE && result == -1 ||
            msg == UnsafeNativeMethods.WM_NCCREATE && result == 0)
            return result;

          Control control = Control.FromHandle(hWnd);
          if (control != null) {
            foreach (IErrorHandler handler in errorHandlers) {
              if (handler.ShouldTrackMessages(control)) {
                TrackWindowMessages(hWnd);
                break;
              }
            }
          }
          // The handle leaves the creation table after the first successful creation message,
          // whether or not it was tracked.
          procTableInit.Remove(hWnd);
        }

        return result;
      }
      catch (Exception ex) {
        // The sender is the owning Control when one exists, otherwise a Win32Window wrapper around
        // the handle. Returning 0 keeps the exception from propagating into native code.
        object control = Control.FromHandle(hWnd);
        if (control == null)
          control = new Win32Window(hWnd);
        HandleException(control, ex);
        return 0;
      }
    }

    /// <summary>
    /// Forwards every message to the procedure saved in procTable, and routes exceptions to
    /// HandleException the same way the creation wrapper does.
    /// </summary>
    private static int WrappedWndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
    {
      try {
        return CallPrevWndProc(procTable, hWnd, msg, wParam, lParam);
      }
      catch (Exception ex) {
        object control = Control.FromHandle(hWnd);
        if (control == null)
          control = new Win32Window(hWnd);
        HandleException(control, ex);
        return 0;
      }
    }

    #endregion Helpers
  }
}
