/*
 * Shows an open or save file dialog and collects the chosen file names, the filter index and,
 * optionally, a text encoding. ShowDialog reads a shell option to pick one of two paths. When the
 * option is off, the settings are copied onto a standard WinForms dialog, and its FileOk handler
 * copies the results back. When it is on, RunDialog calls the native common dialog directly with
 * HookProc. The hook centres the dialog on the owner's screen, grows it to hold an encoding label
 * and combo box, preselects an encoding from the file being opened, and on confirmation parses the
 * returned buffer, validates the names and raises FileOk. charBuffer is shared between RunDialog
 * and the hook and is set only while RunDialog runs.
 */
using Devart.Common;
using Devart.Shell;
using Devart.Shell.Utils;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Devart.Shell.Controls
{
  public class CustomFileDialog
  {
    /// <summary>
    /// Handed to the native dialog as nMaxFile and used as the size of every CharBuffer created
    /// here.
    /// </summary>
    private const int BufferLength = 8192;
    private string filter;
    private int filterIndex;
    private string defaultExt;
    /// <summary>
    /// Chosen names, or null until a name is set or a dialog is confirmed; FileName reads the first
    /// entry and FileNames a copy of all of them.
    /// </summary>
    private string[] fileNames;
    private bool overwritePrompt;
    private string initialDirectory;
    private bool addExtension;
    private bool restoreDirectory;
    private bool validateNames;
    private bool checkFileExists;
    private bool checkPathExists;
    private bool multiselect;
    private string title;
    /// <summary>
    /// Encoding preselected in the combo box when the hooked dialog opens; on confirmation it is
    /// replaced by the combo's choice, or null when there is no combo.
    /// </summary>
    private Encoding encoding;
    private bool allowChangeEncoding;
    /// <summary>
    /// Created by the hook when the dialog is laid out and disposed by it on message 2.
    /// </summary>
    private Label lbEncoding;
    private ComboBox cbEncoding;
    private FileDialogType fileDialogType;
    /// <summary>
    /// Subclasses the dialog control that the combo box sits under, so the combo can follow its
    /// size.
    /// </summary>
    private SizeableNativeWindow sizeableNativeWindow;
    /// <summary>
    /// Carries the name buffer from RunDialog to DoFileOk; it is cleared in RunDialog's finally
    /// block.
    /// </summary>
    private CharBuffer charBuffer;
    /// <summary>
    /// Screen of the owner window, used by the hook to centre the dialog on it.
    /// </summary>
    private Screen activeScreen;
    /// <summary>
    /// Encodings listed in the combo box in the same order, so a combo index maps straight back to
    /// an EncodingInfo.
    /// </summary>
    private List<EncodingInfo> shownEncodings;

    /// <summary>
    /// Defaults give a save dialog that prompts before overwriting, adds extensions, validates
    /// names and checks that the path exists, but does not require the file to exist.
    /// </summary>
    public CustomFileDialog()
    {
      this.filter = "";
      this.defaultExt = "";
      this.fileNames = null;
      this.overwritePrompt = true;
      this.initialDirectory = "";
      this.addExtension = true;
      this.restoreDirectory = true;
      this.filterIndex = 0;
      this.validateNames = true;
      this.checkFileExists = false;
      this.checkPathExists = true;
      this.multiselect = false;
      this.title = null;
      this.allowChangeEncoding = true;
      this.fileDialogType = FileDialogType.SaveFile;
      this.encoding = null;
    }

    /// <summary>
    /// Reports false instead of throwing when the name is too long for the path APIs.
    /// </summary>
    private static bool FileExists(string fileName)
    {
      try
      {
        return File.Exists(fileName);
      }
      catch (PathTooLongException)
      {
      }
      return false;
    }

    /// <summary>
    /// Same as FileExists, but for directories.
    /// </summary>
    private static bool DirectoryExists(string directoryName)
    {
      try
      {
        return Directory.Exists(directoryName);
      }
      catch (PathTooLongException)
      {
      }
      return false;
    }

    public bool AddExtension
    {
      get
      {
        return this.addExtension;
      }
      set
      {
        this.addExtension = value;
      }
    }

    public bool AllowChangeEncoding
    {
      get
      {
        return this.allowChangeEncoding;
      }
      set
      {
        this.allowChangeEncoding = value;
      }
    }

    public bool CheckFileExists
    {
      get
      {
        return this.checkFileExists;
      }
      set
      {
        this.checkFileExists = value;
      }
    }

    public bool CheckPathExists
    {
      get
      {
        return this.checkPathExists;
      }
      set
      {
        this.checkPathExists = value;
      }
    }

    public string DefaultExt
    {
      get
      {
        return this.defaultExt;
      }
      set
      {
        this.defaultExt = value;
      }
    }

    public Encoding Encoding
    {
      get
      {
        return this.encoding;
      }
      set
      {
        this.encoding = value;
      }
    }

    public FileDialogType FileDialogType
    {
      get
      {
        return this.fileDialogType;
      }
      set
      {
        this.fileDialogType = value;
      }
    }

    public string Filter
    {
      get
      {
        return this.filter;
      }
      set
      {
        this.filter = value;
      }
    }

    public int FilterIndex
    {
      get
      {
        return this.filterIndex;
      }
      set
      {
        this.filterIndex = value;
      }
    }

    /// <summary>
    /// Reads as an empty string when nothing is set or the first name is empty; setting null clears
    /// all names, and any other value replaces them with a single entry.
    /// </summary>
    public string FileName
    {
      get
      {
        if (this.fileNames == null || this.fileNames[0].Length <= 0)
          return "";
        return this.fileNames[0];
      }
      set
      {
        if (value != null)
          this.fileNames = new string[1]
          {
            value
          };
        else
          this.fileNames = null;
      }
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the stored names, and an empty array rather than
    /// null when nothing is chosen.
    /// </summary>
    public string[] FileNames
    {
      get
      {
        if (this.fileNames == null)
          return new string[0];
        else
          return (string[])this.fileNames.Clone();
      }
    }

    public string InitialDirectory
    {
      get
      {
        return this.initialDirectory;
      }
      set
      {
        this.initialDirectory = value;
      }
    }

    public bool Multiselect
    {
      get
      {
        return this.multiselect;
      }
      set
      {
        this.multiselect = value;
      }
    }

    public bool OverwritePrompt
    {
      get
      {
        return this.overwritePrompt;
      }
      set
      {
        this.overwritePrompt = value;
      }
    }

    public bool RestoreDirectory
    {
      get
      {
        return this.restoreDirectory;
      }
      set
      {
        this.restoreDirectory = value;
      }
    }

    /// <summary>
    /// A null or empty title falls back to a localized default chosen by dialog type; the WinForms
    /// path passes the raw field instead.
    /// </summary>
    public string Title
    {
      get
      {
        if (string.IsNullOrEmpty(this.title))
        {
          if (this.fileDialogType == FileDialogType.SaveFile)
            return ControlsSR.SaveFileDialog_Text;
          else
            return ControlsSR.OpenFileDialog_Text;
        }
        else
          return this.title;
      }
      set
      {
        this.title = value;
      }
    }

    public bool ValidateNames
    {
      get
      {
        return this.validateNames;
      }
      set
      {
        this.validateNames = value;
      }
    }

    /// <summary>
    /// Builds the extensions tried for a name that has none: DefaultExt first, then those in the
    /// pattern picked by FilterIndex. The filter alternates descriptions and patterns, so the
    /// 1-based index n selects part 2n-1. For example, filter "Text|*.txt;*.log|All|*.*" with index
    /// 1 and DefaultExt "sql" yields sql, txt, log; index 2 yields sql and "*". Index 0 yields only
    /// DefaultExt, and an index past the last part throws.
    /// </summary>
    private string[] FilterExtensions
    {
      get
      {
        string expression = this.filter;
        List<string> list = new List<string>();
        if (!string.IsNullOrEmpty(this.defaultExt))
          list.Add(this.defaultExt);
        if (expression != null)
        {
          string[] strArray = expression.Split('|');
          int index = this.filterIndex * 2 - 1;
          if (index >= strArray.Length)
            throw new InvalidOperationException("Invalid FilterIndex property.");
          if (this.filterIndex > 0)
          {
            foreach (string str in strArray[index].Split(';'))
            {
              int dotIndex = str.LastIndexOf('.');
              if (dotIndex >= 0)
                list.Add(str.Substring(dotIndex + 1, str.Length - (dotIndex + 1)));
            }
          }
        }
        string[] array = new string[list.Count];
        list.CopyTo(array, 0);
        return array;
      }
    }

    public event CancelEventHandler FileOk;

    /// <summary>
    /// Runs the dialog with no explicit owner.
    /// </summary>
    public DialogResult ShowDialog()
    {
      return this.ShowDialog(null);
    }

    /// <summary>
    /// The focus is saved before the dialog runs and put back afterwards, because the native
    /// dialog, and Mono's file dialog, leave focus elsewhere when they close.
    /// </summary>
    public DialogResult ShowDialog(IWin32Window owner)
    {
      bool useEncodingDialog = (bool) ServiceManager.Options.GetValue("Shell", "UseEncodingFileDialog");
      IntPtr focusedWindow = UnsafeNativeMethods.GetFocus();
      // If nothing has focus, the owner's window is refocused afterwards instead.
      if (focusedWindow == IntPtr.Zero && owner != null)
        focusedWindow = owner.Handle;
      IWindowService service = ServiceManager.TryGetService<IWindowService>();
      bool modalEntered = false;
      // Modal mode is entered only when a window service exists, and the flag makes the finally
      // block leave it only in that case.
      if (service != null)
      {
        service.EnterModalMode(IntPtr.Zero);
        modalEntered = true;
      }
      try
      {
        // The native path ignores owner and takes its owner window from the window service.
        if (useEncodingDialog)
          return this.RunDialog();
        FileDialog fileDialog;
        if (this.fileDialogType == FileDialogType.SaveFile)
        {
          SaveFileDialog saveFileDialog = new SaveFileDialog();
          saveFileDialog.OverwritePrompt = this.overwritePrompt;
          fileDialog = saveFileDialog;
        }
        else
        {
          OpenFileDialog openFileDialog = new OpenFileDialog();
          openFileDialog.Multiselect = this.multiselect;
          fileDialog = openFileDialog;
        }
        fileDialog.AddExtension = this.addExtension;
        fileDialog.CheckFileExists = this.checkFileExists;
        fileDialog.CheckPathExists = this.checkPathExists;
        fileDialog.DefaultExt = this.defaultExt;
        fileDialog.FileName = this.FileName;
        fileDialog.Filter = this.filter;
        fileDialog.FilterIndex = this.filterIndex;
        fileDialog.InitialDirectory = this.initialDirectory;
        fileDialog.RestoreDirectory = this.restoreDirectory;
        fileDialog.Title = this.title;
        fileDialog.ValidateNames = this.validateNames;
        // Results are copied back in fileDialog_fileOk while the dialog is still open, so FileOk
        // subscribers can still cancel the close.
        fileDialog.FileOk += new CancelEventHandler(this.fileDialog_fileOk);
        return fileDialog.ShowDialog(service != null ? service.DialogOwner : ServiceManager.MainWindow);
      }
      finally
      {
        if (modalEntered)
          service.LeaveModalMode();
        if (focusedWindow != IntPtr.Zero)
          UnsafeNativeMethods.SetFocus(focusedWindow);
      }
    }

    /// <summary>
    /// Fills an OPENFILENAME structure, runs the native open or save dialog with HookProc, and maps
    /// the outcome: OK when accepted, Cancel when dismissed with no extended error, and an
    /// exception otherwise. The names are not read here but in DoFileOk, which the hook calls while
    /// the dialog is open and the unmanaged buffer still exists.
    /// </summary>
    private DialogResult RunDialog()
    {
      NativeMethods.OPENFILENAME openfilename = new NativeMethods.OPENFILENAME();
      try
      {
        openfilename.lStructSize = Marshal.SizeOf((object) openfilename);
        // The native filter is null-separated, so "Text|*.txt" becomes "Text\0*.txt\0".
        openfilename.lpstrFilter = this.filter.Replace('|', char.MinValue) + "\0";
        this.charBuffer = CharBuffer.CreateBuffer(BufferLength);
        // Only the first stored name seeds the dialog's name field.
        if (this.fileNames != null)
          this.charBuffer.PutString(this.fileNames[0]);
        // Unmanaged copy of the buffer that the dialog reads and writes; it is freed in the
        // finally block.
        openfilename.lpstrFile = this.charBuffer.AllocCoTaskMem();
        openfilename.nMaxFile = BufferLength;
        openfilename.lpstrTitle = this.Title;
        // The default extension is handed over only when AddExtension is on.
        if (this.defaultExt != null && this.AddExtension)
          openfilename.lpstrDefExt = this.defaultExt;
        openfilename.lpstrInitialDir = this.initialDirectory;
        openfilename.nFilterIndex = this.FilterIndex;
        openfilename.hwndOwner = ServiceManager.Windows.DialogOwner.Handle;
        this.activeScreen = Screen.FromHandle(openfilename.hwndOwner);
        openfilename.Flags = 8980516;
        // Starts from a fixed flag set and adds one bit each for OverwritePrompt and Multiselect.
        if (this.OverwritePrompt)
          openfilename.Flags |= 2;
        if (this.Multiselect)
          openfilename.Flags |= 512;
        openfilename.lpfnHook = new UnsafeNativeMethods.OFNHookProcDelegate(this.HookProc);
        if (Environment.OSVersion.Platform != PlatformID.Win32NT)
          openfilename.lStructSize -= 12;
        bool accepted = false;
        if (this.fileDialogType == FileDialogType.SaveFile)
          accepted = UnsafeNativeMethods.GetSaveFileName(ref openfilename);
        else
          accepted = UnsafeNativeMethods.GetOpenFileName(ref openfilename);
        if (!accepted)
        {
          // A zero extended error means the user cancelled; any other code is raised as a
          // MessageException that carries the code.
          int error = UnsafeNativeMethods.CommDlgExtendedError();
          if (error != 0)
            throw new MessageException(string.Format(ControlsSR.CustomFileDialog_ShowDialogError, error.ToString()));
          else
            return DialogResult.Cancel;
        }
      }
      finally
      {
        // Runs whether the dialog succeeded or failed, so the unmanaged name buffer is never left
        // allocated.
        this.charBuffer = null;
        if (openfilename.lpstrFile != IntPtr.Zero)
          Marshal.FreeCoTaskMem(openfilename.lpstrFile);
      }
      return DialogResult.OK;
    }

    /// <summary>
    /// Dialog hook that handles three messages: 2 removes the added controls, 78 carries
    /// notifications, and 272 positions the dialog and adds the encoding controls. Exceptions are
    /// passed to Application.OnThreadException instead of escaping into the native caller. The hook
    /// returns 0 in every case except a refused confirmation.
    /// </summary>
    private int HookProc(IntPtr hdlg, int msg, IntPtr wParam, IntPtr lParam)
    {
      try
      {
        switch (msg)
        {
          case 2:
            if (this.cbEncoding != null)
            {
              this.cbEncoding.Dispose();
              this.cbEncoding = null;
            }
            if (this.lbEncoding != null)
            {
              this.lbEncoding.Dispose();
              this.lbEncoding = null;
            }
            // Detaching the subclass stops SizeChanged from firing after the combo box is gone.
            if (this.sizeableNativeWindow != null)
            {
              this.sizeableNativeWindow.ReleaseHandle();
              this.sizeableNativeWindow = null;
              break;
            }
            else
              break;
          case 78:
            NativeMethods.OFNOTIFY ofnotify = (NativeMethods.OFNOTIFY) Marshal.PtrToStructure(lParam, typeof (NativeMethods.OFNOTIFY));
            // Notification -602 reads the current selection to preselect its encoding.
            if (ofnotify.hdr_code == -602)
            {
              this.UpdateEncodingByFile(ofnotify.hdr_hwndFrom);
              break;
            }
            else
            {
              // Notification -606 is the confirmation; when DoFileOk refuses it, the hook signals
              // refusal by storing -1 at window long offset 0 and returning -1.
              if (ofnotify.hdr_code != -606 || this.DoFileOk(ofnotify.lpOFN))
                break;
              UnsafeNativeMethods.SetWindowLong(hdlg, 0, -1);
              return -1;
            }
          case 272:
            // hdlg is a child window, and its parent is the window moved here. With screen bounds
            // 0..1920 by 0..1080 and a 600 by 400 dialog, x is (1920 - 600) / 2 = 660 and y is
            // (1080 - 400) / 2 = 340. The height becomes 432 when encodings are allowed.
            Rectangle bounds = this.activeScreen.Bounds;
            NativeMethods.RECT rc1 = new NativeMethods.RECT();
            IntPtr parent = UnsafeNativeMethods.GetParent(hdlg);
            UnsafeNativeMethods.GetWindowRect(parent, ref rc1);
            int x1 = (bounds.Right + bounds.Left - (rc1.right - rc1.left)) / 2;
            int y = (bounds.Bottom + bounds.Top - (rc1.bottom - rc1.top)) / 2;
            int height = rc1.bottom - rc1.top;
            if (this.allowChangeEncoding)
              height = height + 32;
            UnsafeNativeMethods.SetWindowPos(parent, (IntPtr) 0, x1, y, rc1.right - rc1.left, height, 4U);
            if (this.allowChangeEncoding)
            {
              NativeMethods.RECT rc2 = new NativeMethods.RECT();
              // Control 1184 is stretched 31 pixels taller, using up most of the 32 added to the
              // dialog.
              IntPtr hWnd1 = UnsafeNativeMethods.GetDlgItem(parent, 1184);
              UnsafeNativeMethods.GetWindowRect(hWnd1, ref rc2);
              Point point1 = new Point();
              point1.X = rc2.left;
              point1.Y = rc2.top;
              UnsafeNativeMethods.ScreenToClient(parent, ref point1);
              int width = rc2.right - rc2.left;
              height = rc2.bottom - rc2.top + 31;
              UnsafeNativeMethods.SetWindowPos(hWnd1, NativeMethods.HWND_TOP, point1.X, point1.Y, width, height, 0U);
              // Control 1089 supplies the font handle (message 49) and the reference for the new
              // label: its bottom-left corner in client coordinates and its width and height.
              IntPtr hWnd2 = UnsafeNativeMethods.GetDlgItem(parent, 1089);
              uint fontHandle = (uint) UnsafeNativeMethods.SendMessage(hWnd2, 49, 0, 0);
              UnsafeNativeMethods.GetWindowRect(hWnd2, ref rc2);
              Point point2 = new Point();
              point2.X = rc2.left;
              point2.Y = rc2.bottom;
              UnsafeNativeMethods.ScreenToClient(parent, ref point2);
              Point point3 = new Point();
              point3.X = rc2.right;
              point3.Y = rc2.top;
              UnsafeNativeMethods.ScreenToClient(parent, ref point3);
              this.CreateEncodingLabel(parent, point2, new Size(point3.X - point2.X, point2.Y - point3.Y), fontHandle);
              // Control 1136 anchors the combo box. The label follows it in z-order, and the combo
              // starts 6 pixels below its bottom, takes its width and then tracks its size through
              // sizeableNativeWindow.
              IntPtr hWndInsertAfter = UnsafeNativeMethods.GetDlgItem(parent, 1136);
              rc2 = new NativeMethods.RECT();
              UnsafeNativeMethods.GetWindowRect(hWndInsertAfter, ref rc2);
              UnsafeNativeMethods.SetWindowPos(this.lbEncoding.Handle, hWndInsertAfter, this.lbEncoding.Left, this.lbEncoding.Top, this.lbEncoding.Width, this.lbEncoding.Height, 0U);
              this.sizeableNativeWindow = new SizeableNativeWindow();
              this.sizeableNativeWindow.AssignHandle(hWndInsertAfter);
              this.sizeableNativeWindow.SizeChanged += new EventHandler(this.sizeableNativeWindow_SizeChanged);
              point2 = new Point();
              point2.X = rc2.left;
              point2.Y = rc2.bottom;
              UnsafeNativeMethods.ScreenToClient(parent, ref point2);
              point3 = new Point();
              point3.X = rc2.right;
              point3.Y = rc2.top;
              UnsafeNativeMethods.ScreenToClient(parent, ref point3);
              this.CreateEncodingCombo(parent, new Point(point2.X, point2.Y + 6), new Size(point3.X - point2.X, 100), fontHandle);
              // The combo box follows the label in z-order.
              UnsafeNativeMethods.SetWindowPos(this.cbEncoding.Handle, this.lbEncoding.Handle, this.cbEncoding.Left, this.cbEncoding.Top, this.cbEncoding.Width, this.cbEncoding.Height, 0U);
              break;
            }
            else
              break;
        }
      }
      catch (Exception ex)
      {
        Application.OnThreadException(ex);
      }
      return 0;
    }

    /// <summary>
    /// Places the label 13 pixels below the reference label, at that label's size but no wider than
    /// 90 pixels, and reparents it into the native dialog. It applies the dialog's font through
    /// message 48 only when a font handle was found.
    /// </summary>
    private void CreateEncodingLabel(IntPtr parent, Point locationPreviousLabel, Size sizePreviousLabel, uint fontHandle)
    {
      this.lbEncoding = new Label();
      this.lbEncoding.AutoSize = true;
      this.lbEncoding.FlatStyle = FlatStyle.System;
      this.lbEncoding.Name = "lbEncoding";
      this.lbEncoding.Location = new Point(locationPreviousLabel.X, locationPreviousLabel.Y + 13);
      this.lbEncoding.Size = sizePreviousLabel;
      if (this.lbEncoding.Width > 90)
        this.lbEncoding.Width = 90;
      this.lbEncoding.Visible = true;
      this.lbEncoding.Text = ControlsSR.CustomFileDialog_lbEncodingText;
      UnsafeNativeMethods.SetParent(this.lbEncoding.Handle, parent);
      if (fontHandle == 0)
        return;
      UnsafeNativeMethods.SendMessage(this.lbEncoding.Handle, 48, fontHandle, 0U);
    }

    /// <summary>
    /// Creates the drop-down list inside the native dialog with the dialog's font, when one was
    /// found, and fills it before it is shown.
    /// </summary>
    private void CreateEncodingCombo(IntPtr parent, Point location, Size size, uint fontHandle)
    {
      this.cbEncoding = new ComboBox();
      this.cbEncoding.Name = "cbEncoding";
      this.cbEncoding.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbEncoding.Location = location;
      this.cbEncoding.Size = size;
      this.cbEncoding.Visible = true;
      UnsafeNativeMethods.SetParent(this.cbEncoding.Handle, parent);
      if (fontHandle != 0)
        UnsafeNativeMethods.SendMessage(this.cbEncoding.Handle, 48, fontHandle, 0U);
      this.FillEncodings();
    }

    /// <summary>
    /// Lists the system encodings, for example "Western European (Windows) - Codepage 1252", and
    /// selects the entry whose code page matches Encoding. With no match or no Encoding it selects
    /// the first entry; when several entries match, the last one wins.
    /// </summary>
    private void FillEncodings()
    {
      this.shownEncodings = FileUtils.GetSystemEncodings(true);
      int count = this.shownEncodings.Count;
      int selectedIndex = 0;
      for (int index = 0; index < count; ++index)
      {
        EncodingInfo shownEncoding = this.shownEncodings[index];
        if (this.encoding != null && shownEncoding.CodePage == this.encoding.CodePage)
          selectedIndex = index;
        this.cbEncoding.Items.Add(string.Format("{0} - Codepage {1}", shownEncoding.DisplayName, shownEncoding.CodePage));
      }
      this.cbEncoding.SelectedIndex = selectedIndex;
    }

    /// <summary>
    /// Preselects the combo box with the detected encoding of the file currently chosen in an open
    /// dialog; save dialogs and dialogs without a combo are skipped. It asks the dialog through
    /// message 1125 to write the selection into unmanaged memory, copies it into a fresh CharBuffer
    /// and acts only when exactly one name results. An encoding that is not detected, or not
    /// listed, leaves the selection unchanged.
    /// </summary>
    private void UpdateEncodingByFile(IntPtr hwnd)
    {
      if (this.cbEncoding == null || this.FileDialogType == FileDialogType.SaveFile)
        return;
      CharBuffer charBuffer = CharBuffer.CreateBuffer(BufferLength);
      IntPtr pathBuffer = this.charBuffer.AllocCoTaskMem();
      try
      {
        // A negative reply means the selection could not be read; the finally block still frees
        // the memory.
        if (UnsafeNativeMethods.SendMessage(hwnd, 1125, BufferLength, pathBuffer.ToInt32()) < 0)
          return;
        Thread.MemoryBarrier();
        charBuffer.PutCoTaskMem(pathBuffer);
        string[] multiselectFileNames = null;
        if (this.Multiselect)
          multiselectFileNames = this.GetMultiselectFiles(charBuffer);
        else
          multiselectFileNames = new string[1]
          {
            charBuffer.GetString()
          };
        if (multiselectFileNames != null && multiselectFileNames.Length == 1)
        {
          Encoding fileEncoding = FileUtils.GetFileEncoding(multiselectFileNames[0]);
          if (fileEncoding != null)
          {
            for (int index = 0; index < this.shownEncodings.Count; ++index)
            {
              if (fileEncoding != null && this.shownEncodings[index].CodePage == fileEncoding.CodePage)
              {
                this.cbEncoding.SelectedIndex = index;
                break;
              }
            }
          }
        }
      }
      finally
      {
        charBuffer = null;
        if (pathBuffer != IntPtr.Zero)
          Marshal.FreeCoTaskMem(pathBuffer);
        Thread.MemoryBarrier();
      }
    }

    /// <summary>
    /// Handles the user's confirmation. It copies the filter index and names out of the native
    /// structure, completes and validates the names, stores the combo's encoding and raises FileOk.
    /// It returns true only when validation passes and no handler cancels; an exception from a
    /// handler is reported and counts as a refusal. filterIndex and fileNames are updated even when
    /// the result is refused.
    /// </summary>
    private bool DoFileOk(IntPtr lpOFN)
    {
      NativeMethods.OPENFILENAME openfilename = (NativeMethods.OPENFILENAME) Marshal.PtrToStructure(lpOFN, typeof (NativeMethods.OPENFILENAME));
      this.filterIndex = openfilename.nFilterIndex;
      this.charBuffer.PutCoTaskMem(openfilename.lpstrFile);
      try
      {
        Thread.MemoryBarrier();
        if (this.Multiselect)
          this.fileNames = this.GetMultiselectFiles(this.charBuffer);
        else
          this.fileNames = new string[1]
          {
            this.charBuffer.GetString()
          };
        if (!this.ProcessFileNames())
          return false;
        // With no combo box, because encodings are not allowed, or with no selection, Encoding
        // becomes null.
        int index = this.cbEncoding != null ? this.cbEncoding.SelectedIndex : -1;
        if (index > -1)
          this.encoding = this.shownEncodings[index].GetEncoding();
        else
          this.encoding = null;
        try
        {
          return this.OnFileOk();
        }
        catch (Exception ex)
        {
          Application.OnThreadException(ex);
        }
      }
      finally
      {
        Thread.MemoryBarrier();
      }
      return false;
    }

    /// <summary>
    /// Parses the multiselect buffer. When there is only one string, it is the full path of a
    /// single file. Otherwise the first string is the directory and each following string, up to an
    /// empty one, is a file name. Names starting with '\' or drive-rooted names longer than three
    /// characters are kept as they are; the others are joined to the directory. For example,
    /// "C:\Data", "a.txt", "b.txt", "" gives C:\Data\a.txt and C:\Data\b.txt.
    /// </summary>
    private string[] GetMultiselectFiles(CharBuffer charBuffer)
    {
      string directoryName = charBuffer.GetString();
      string fileName = charBuffer.GetString();
      if (fileName.Length == 0)
        return new string[1]
        {
          directoryName
        };
      if (directoryName[directoryName.Length - 1] != '\\')
        directoryName = directoryName + "\\";
      ArrayList arrayList = new ArrayList();
      do
      {
        if (fileName[0] != '\\' && (fileName.Length <= 3 || fileName[1] != ':' || fileName[2] != '\\'))
          fileName = directoryName + fileName;
        arrayList.Add(fileName);
        fileName = charBuffer.GetString();
      }
      while (fileName.Length > 0);
      string[] array = new string[arrayList.Count];
      arrayList.CopyTo(array, 0);
      return array;
    }

    /// <summary>
    /// Does nothing unless ValidateNames is on. With AddExtension, each name without an extension
    /// tries the FilterExtensions in order and takes the first candidate, or the first existing
    /// file when CheckFileExists is on. If no candidate qualifies, the name stays unchanged. For
    /// example, "report" with extensions sql and txt becomes report.sql, or report.txt when only
    /// that file exists and existence is checked. The first name refused by PromptUserIfAppropriate
    /// stops the loop.
    /// </summary>
    private bool ProcessFileNames()
    {
      if (this.ValidateNames)
      {
        string[] filterExtensions = this.FilterExtensions;
        for (int index = 0; index < this.fileNames.Length; ++index)
        {
          string fileName = this.fileNames[index];
          if (this.AddExtension && !Path.HasExtension(fileName))
          {
            for (int length = 0; length < filterExtensions.Length; ++length)
            {
              string extension = Path.GetExtension(fileName);
              string str = fileName.Substring(0, fileName.Length - extension.Length);
              // A wildcard extension such as "*" adds nothing, so the candidate is the bare name.
              if (filterExtensions[length].IndexOfAny(new char[2]
              {
                '*',
                '?'
              }) == -1)
                str = str + "." + filterExtensions[length];
              if (!this.checkFileExists || CustomFileDialog.FileExists(str))
              {
                fileName = str;
                break;
              }
            }
            this.fileNames[index] = fileName;
          }
          if (!this.PromptUserIfAppropriate(fileName))
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Checks one name and warns the user on the first failure: a missing file when CheckFileExists
    /// is on, then, with CheckPathExists, an invalid or too long path or a missing directory. It
    /// returns true when every enabled check passes.
    /// </summary>
    private bool PromptUserIfAppropriate(string fileName)
    {
      if (this.CheckFileExists && !CustomFileDialog.FileExists(fileName))
      {
        ServiceManager.Messages.ShowWarning((IWin32Window) null, string.Format(ControlsSR.CustomFileDialogFileNotFound, (object) fileName));
        return false;
      }
      else
      {
        if (this.CheckPathExists)
        {
          string path = string.Empty;
          try
          {
            path = Path.GetDirectoryName(fileName);
          }
          catch (ArgumentException)
          {
            ServiceManager.Messages.ShowWarning((IWin32Window) null, string.Format(ControlsSR.CustomFileDialogInvalidPath, (object) fileName));
            return false;
          }
          catch (PathTooLongException)
          {
            ServiceManager.Messages.ShowWarning((IWin32Window) null, string.Format(ControlsSR.CustomFileDialogPathTooLong, (object) fileName));
            return false;
          }
          if (!CustomFileDialog.DirectoryExists(path))
          {
            ServiceManager.Messages.ShowWarning((IWin32Window) null, string.Format(ControlsSR.CustomFileDialogPathNotFound, (object) fileName));
            return false;
          }
        }
        return true;
      }
    }

    /// <summary>
    /// All handlers share one CancelEventArgs, so the result is the Cancel value left after the
    /// last handler runs; with no subscribers the result is true.
    /// </summary>
    private bool OnFileOk()
    {
      if (this.FileOk != null)
      {
        CancelEventArgs e = new CancelEventArgs();
        this.FileOk(this, e);
        return !e.Cancel;
      }
      else
        return true;
    }

    /// <summary>
    /// Used only on the WinForms path: copies the names, filter index and filter from the standard
    /// dialog and passes a FileOk cancellation back to it. Encoding is left as it was.
    /// </summary>
    private void fileDialog_fileOk(object sender, CancelEventArgs e)
    {
      FileDialog fileDialog = sender as FileDialog;
      this.fileNames = fileDialog.FileNames;
      this.filterIndex = fileDialog.FilterIndex;
      this.filter = fileDialog.Filter;
      e.Cancel = !this.OnFileOk();
    }

    /// <summary>
    /// Gives the combo box the same size as the subclassed dialog control whenever that control is
    /// resized.
    /// </summary>
    private void sizeableNativeWindow_SizeChanged(object sender, EventArgs e)
    {
      this.cbEncoding.Size = this.sizeableNativeWindow.Size;
    }
  }
}
