using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Devart.Shell.Vs
{
  // A text editor on the IDE's core editor: the text lives in an IDE text buffer (the document data the
  // markers and the command filter work on), made through the IDE's local registry. Without one (no IDE
  // behind the globals' service provider) the pane keeps its lines itself.
  public class VsCoreEditorPane : UserControl, ICommandTarget
  {
    private readonly TextEditorType editorType;
    private readonly IVsTextLines buffer;
    private readonly Hashtable properties = new Hashtable();
    private readonly CommandTargetHelper commandTarget = new CommandTargetHelper();
    private string localText = string.Empty;
    private bool readOnly;
    private Rectangle selection;

    public VsCoreEditorPane(TextEditorType editorType)
    {
      this.editorType = editorType;
      this.buffer = CreateBuffer();
      properties["AllowBookmarks"] = editorType != TextEditorType.VSStandalone;
      properties["PopupMenuBar"] = null;
    }

    private static IVsTextLines CreateBuffer()
    {
      IVsServiceProvider provider = ServiceManager.Globals[Constants.ServiceProvider] as IVsServiceProvider;
      ILocalRegistry registry = provider == null ? null : provider.GetService(typeof(SLocalRegistry)) as ILocalRegistry;
      if (registry == null)
        return null;
      Guid clsid = typeof(VsTextBufferClass).GUID;
      Guid iid = typeof(IVsTextLines).GUID;
      IntPtr ptr;
      if (registry.CreateInstance(clsid, null, ref iid, (uint)CLSCTX.CLSCTX_INPROC_SERVER, out ptr) != VSConstants.S_OK || ptr == IntPtr.Zero)
        return null;
      try
      {
        return Marshal.GetObjectForIUnknown(ptr) as IVsTextLines;
      }
      finally
      {
        Marshal.Release(ptr);
      }
    }

    // The IDE text buffer of this pane (null when there is no IDE).
    public IVsTextBuffer DocData
    {
      get { return buffer; }
    }

    public override string Text
    {
      get
      {
        if (buffer == null)
          return localText;
        int lastLine, lastIndex;
        string text;
        if (buffer.GetLastLineIndex(out lastLine, out lastIndex) != VSConstants.S_OK
          || buffer.GetLineText(0, 0, lastLine, lastIndex, out text) != VSConstants.S_OK)
          return string.Empty;
        return text;
      }
      set
      {
        string text = value ?? string.Empty;
        if (buffer == null)
        {
          localText = text;
          return;
        }
        int lastLine, lastIndex;
        buffer.GetLastLineIndex(out lastLine, out lastIndex);
        IntPtr pText = Marshal.StringToCoTaskMemUni(text);
        try
        {
          buffer.ReplaceLines(0, 0, lastLine, lastIndex, pText, text.Length, null);
        }
        finally
        {
          Marshal.FreeCoTaskMem(pText);
        }
      }
    }

    public int LinesCount
    {
      get
      {
        if (buffer == null)
          return localText.Split('\n').Length;
        int count;
        buffer.GetLineCount(out count);
        return count;
      }
    }

    public string GetLine(int index)
    {
      if (buffer == null)
        return localText.Split('\n')[index].TrimEnd('\r');
      int length;
      string line;
      if (buffer.GetLengthOfLine(index, out length) != VSConstants.S_OK
        || buffer.GetLineText(index, 0, index, length, out line) != VSConstants.S_OK)
        return string.Empty;
      return line;
    }

    public bool ReadOnly
    {
      get { return readOnly; }
      set
      {
        readOnly = value;
        if (buffer != null)
        {
          uint flags;
          buffer.GetStateFlags(out flags);
          if (value)
            flags |= (uint)BUFFERSTATEFLAGS.BSF_USER_READONLY;
          else
            flags &= ~(uint)BUFFERSTATEFLAGS.BSF_USER_READONLY;
          buffer.SetStateFlags(flags);
        }
      }
    }

    // The selection as a text range: X, Y the column and line where it starts, Width, Height its extent.
    public Rectangle Selection
    {
      get { return selection; }
      set { selection = value; }
    }

    // The editor's named settings the command filter asks for.
    public object GetProperty(string name)
    {
      return properties[name];
    }

    // The editor's own command handlers (the IDE's view passes the commands on to them).
    public string ShortcutContext
    {
      get { return commandTarget.ShortcutContext; }
    }

    public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
    {
      commandTarget.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
    }

    public CommandStatus UpdateCommand(ICommand command, object instance)
    {
      return commandTarget.UpdateCommand(command, instance);
    }

    public CommandStatus InvokeCommand(ICommand command, object instance)
    {
      return commandTarget.InvokeCommand(command, instance);
    }

    // The command filter hands the editor the actions of the IDE's view first; true means the editor took it.
    public virtual bool OnMouseAction(TextMouseEventArgs e)
    {
      return false;
    }

    public virtual bool OnKeyAction(Keys key, bool shift)
    {
      return false;
    }

    public virtual void OnAfterPaste(string text)
    {
    }
  }
}
