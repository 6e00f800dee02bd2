/*
 * Tracks which text editor is active, creates hex or text editors on request, forwards search
 * queries to the active editor, registers the text editor's commands and command bars, and closes
 * IDE popup menus on outside clicks. TextEditorService owns an ActivationHookManager whose thread
 * hook raises FocusChanged on each WM_SETFOCUS. The service then clears ActiveEditor when the
 * editor control no longer holds focus, and also when that control is disposed, raising
 * ActiveEditorChanged whenever the value changes. TextEditorUI.SetupUI adds commands first, then
 * bars, then places commands on bars by name. IdeCommandBarService installs a low-level mouse hook
 * in SetupHooks and removes it in HidePopup.
 */
using System;
using Devart.Common;
using Devart.Shell.TextEditor;
using System.ComponentModel.Design;
using Devart.Drawing;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using static Devart.Common.UnsafeNativeMethods;
using static Devart.Common.NativeMethods;
using System.Drawing;
using System.Windows.Forms;
using XCode;

namespace Devart.Shell {
  /// <summary>
  /// Text editor service.
  /// </summary>
  [System.Runtime.InteropServices.Guid("AA296E15-3DF0-454a-B6D0-15A68DEBDCF0")]
  public partial class TextEditorService : ITextEditorService, IService, ITextSearchProvider, IDisposable
  {
    #region XML tags

    private const string XmlTagBookmarks = "Bookmarks";
    private const string XmlTagBookmark = "Bookmark";
    private const string XmlTagDocument = "Document";
    private const string XmlAttrMoniker = "Moniker";
    private const string XmlAttrLine = "Line";
    private const string XmlAttrCharacter = "Character";

    #endregion // XML tags

    /// <summary>
    /// Backing field of ActiveEditor; write it only through the property so the Disposed
    /// subscription and ActiveEditorChanged stay in step with it.
    /// </summary>
    private ITextEditor activeEditor;
    /// <summary>
    /// One delegate instance, created in the constructor, used both to add and to remove the
    /// Disposed handler on editor controls.
    /// </summary>
    private EventHandler editorDisposedHandler;

    /// <summary>
    /// The focus hook is created here for the calling thread only, so focus changes on other
    /// threads are never seen by this service.
    /// </summary>
    public TextEditorService() {
      this.activationHookManager = new ActivationHookManager();
      this.activationHookManager.FocusChanged += ActivationHookManager_FocusChanged;
      this.editorDisposedHandler = Editor_Disposed;
    }

    /// <summary>
    /// Finalizes the TextEditorService instance.
    /// </summary>
    ~TextEditorService() {
      // Finalizer path: the active editor is left alone, but the window hook is still removed.
      Dispose(false);
    }

    /// <summary>
    /// Disposes the service.
    /// </summary>
    public void Dispose() {
      // Suppressing finalization after explicit cleanup keeps the finalizer from running once
      // Dispose has done the work.
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Disposes the service.
    /// </summary>
    /// <param name="disposing">True to dispose managed resources.</param>
    private void Dispose(bool disposing) {
      // isDisposed makes repeated calls do nothing.
      if (!this.isDisposed) {
        if (disposing) {
          // Clearing through the property detaches the Disposed handler from the current editor
          // and raises ActiveEditorChanged if an editor was set.
          this.ActiveEditor = null;
        }
        // The WH_CALLWNDPROC hook is removed in both the disposing and the finalizer paths.
        this.activationHookManager.Dispose();    
        this.isDisposed = true;
      }
    }    

    /// <summary>
    /// Gets or sets the active editor.
    /// </summary>
    public ITextEditor ActiveEditor {
      get { return this.activeEditor; }
      set
      {
        // Assigning the editor that is already active does nothing and raises no event.
        if (this.activeEditor != value) {
          // Only editors that are Controls get a Disposed handler; other ITextEditor
          // implementations are held without one and are never cleared by disposal or by focus
          // loss.
          if (this.activeEditor is Control) {
            ((Control)this.activeEditor).Disposed -= editorDisposedHandler;
          }
    
          this.activeEditor = value;

          if (this.activeEditor is Control) {
            ((Control)this.activeEditor).Disposed += editorDisposedHandler;
          }
          // The event fires after the field and subscriptions are updated, so handlers reading
          // ActiveEditor see the new value, which may be null.
          this.OnActiveEditorChanged();
        }
      }
    }

    /// <summary>
    /// Creates a new text editor instance.
    /// </summary>
    /// <returns>A newly created text editor instance.</returns>
    public virtual object CreateEditor(TextEditorType editorType) {
      // Hex gives a HexEditor, Text gives a CodeEditorForm; any other value throws
      // NotSupportedException.
      switch (editorType) {
        case TextEditorType.Hex: return new HexEditor();
        case TextEditorType.Text: return new CodeEditorForm();
        default: throw new NotSupportedException("Specified editorType is not supported");
      }
    }

    /// <summary>
    /// Performs cleanup when the service's module is unloaded.
    /// </summary>
    public virtual void Unload() {
      // Unload ends in the same cleanup as Dispose: the active editor is cleared and the focus
      // hook removed.
      this.Dispose();
    }


    #region ITextSearch members

    /// <summary>
    /// Raised by the ActiveEditor setter on every change, including when it becomes null after
    /// focus loss or editor disposal.
    /// </summary>
    public event EventHandler ActiveEditorChanged;

    /// <summary>
    /// Gets the number of items in the search target.
    /// </summary>
    public int ItemCount {
      get {
        // With no active editor there is no search target, so the count is 0.
        if (this.SearchTarget == null)
          return 0;
        return this.SearchTarget.ItemCount;
      }
    }

    /// <summary>
    /// Gets the next search target.
    /// </summary>
    public ITextSearchProvider NextTarget {
      // Always null, so callers walking from target to target stop after this one.
      get { return null; }
    }

    /// <summary>
    /// Gets the search target.
    /// </summary>
    public ITextSearchProvider SearchTarget {
      get {
        if (this.activeEditor != null) {
          // The active editor is asked for its own SearchTarget through its ITextSearchProvider
          // implementation.
          return (this.activeEditor as ITextSearchProvider).SearchTarget;
        } else {
          return null;
        }
      }
    }

    /// <summary>
    /// Applies a filter to the search target.
    /// </summary>
    /// <param name="filter">The filter to be applied</param>
    public void SetSearchFilter(string filter) {
    }

    #endregion

    /// <summary>
    /// Handles the focus changed event.
    /// </summary>
    protected virtual void OnFocusChanged() {
      // Runs for each WM_SETFOCUS on the hooked thread; it only clears the active editor, when
      // focus has moved outside the editor control and all its child controls, and never picks a
      // new one.
      Control ctr = this.activeEditor as Control;
      if (ctr != null && !ctr.ContainsFocus) {
        this.ActiveEditor = null;
      }
    }

    /// <summary>
    /// Raises ActiveEditorChanged event.
    /// </summary>
    private void OnActiveEditorChanged() {
      // The null check skips raising the event when nobody has subscribed.
      if (this.ActiveEditorChanged != null) {
        this.ActiveEditorChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Drops the reference to an editor control once it is disposed; going through the setter also
    /// unsubscribes from it.
    /// </summary>
    private void Editor_Disposed(object sender, EventArgs e) {
      this.ActiveEditor = null;
    }

    /// <summary>
    /// Created in the constructor and disposed in Dispose; its FocusChanged event drives
    /// OnFocusChanged.
    /// </summary>
    private ActivationHookManager activationHookManager;
    private bool isDisposed;

    /// <summary>
    /// Bridges the hook manager's event to the overridable OnFocusChanged.
    /// </summary>
    private void ActivationHookManager_FocusChanged(object sender, EventArgs e) {
      this.OnFocusChanged();
    }
  }   

  /// <summary>
  /// Manages creation and destruction an Application Activation Hook procedure.
  /// </summary>
  internal sealed class ActivationHookManager : IDisposable {
    /// <summary>
    /// Hook type 4 is WH_CALLWNDPROC, which receives each message sent to a window on the hooked
    /// thread before the window procedure handles it; message 7 is WM_SETFOCUS.
    /// </summary>
    private const int WH_CALLWNDPROC = 4;
    private const int WM_SETFOCUS = 7;

    public ActivationHookManager() {
      // The delegate is kept in a field so it stays reachable while native code may call it; a
      // delegate referenced only by the native hook could be garbage-collected.
      hookProc = new Hook(HookProc);
      // Module handle 0 together with the current thread id installs a thread-local hook, so only
      // messages of the thread that creates this manager are seen.
      hookHandle = SetWindowsHookEx(WH_CALLWNDPROC, hookProc, 0, (int)GetCurrentThreadId());
    }

    public void Dispose() {
      if (!isDisposed) {
        // The hook is removed once; later calls do nothing.
        UnhookWindowsHookEx(hookHandle);
        hookHandle = IntPtr.Zero;
        isDisposed = true;
      }
    }

    /// <summary>
    /// Called before the receipt of events in the window.
    /// </summary>
    /// <param name="ncode">A code, used by the hook procedure to determine how to process the message.</param>
    /// <param name="wParam">Specifies whether the message was sent by the current process.</param>
    /// <param name="lParam">Contains a pointer to a CWPSTRUCT.</param>
    private int HookProc(int ncode, IntPtr wParam, IntPtr lParam) {

      // By default, we want to pass all messages to the next hook in the chain
      int ret = 0;
      // pass chooses between handing the message on with CallNextHookEx and returning -1 without
      // calling the next hook.
      bool pass = true;

      // Only ncode 0 is handled; other codes, calls that arrive while a message is already being
      // handled, and a null lParam go straight to the next hook.
      if (ncode == 0 && !this.inHook && lParam != IntPtr.Zero) {
        try {
          // Set before handling so that messages sent from inside FocusChanged handlers pass
          // through without raising the event again.
          this.inHook = true;

          // Get the structure.
          CWPSTRUCT hookStr = (CWPSTRUCT)Marshal.PtrToStructure(lParam, typeof(CWPSTRUCT));

          // initialize our return from our PreFilterMessage call.
          pass = !this.PreFilterMessage(hookStr);

        } catch (Exception ex) {
          // Since we are catching all exceptions here that means we are eating
          // these exceptions.  Exceptions in this method represent a vital part
          // of validation code for many parts of the system and could cause unknown
          // problems if we just eat them.
          ServiceManager.HandleException(this, ex);
          // An exception from a handler is reported through ServiceManager.HandleException, and
          // the message is then not passed to the next hook.
          pass = false;
        } finally {
          // Cleared in finally so a failing handler does not leave the hook skipping every later
          // message.
          this.inHook = false;
        }
      }

      // pass this to the next hook procedure in the chain.
      if (pass) {
        // PreFilterMessage returns false on every path, so this branch is taken for each message
        // except when handling threw.
        ret = CallNextHookEx(hookHandle, ncode, wParam, lParam);
      } else {
        ret = -1;
      }
      return ret;
    }

    /// <summary>
    /// Check if any application specific actions need to be taken based on the windows
    /// event being passed.
    /// </summary>
    private bool PreFilterMessage(CWPSTRUCT hookStr) {
      // Only WM_SETFOCUS raises FocusChanged; the event carries no window, so listeners check
      // focus themselves, as TextEditorService does with ContainsFocus.
      if (hookStr.message == WM_SETFOCUS) {
        this.OnFocusChanged();
      }

      return false;
    }

    /// <summary>
    /// Raises FocusChanged event.
    /// </summary>
    private void OnFocusChanged() {
      if (this.FocusChanged != null) {
        this.FocusChanged(this, EventArgs.Empty);
      }
    }

    public event EventHandler FocusChanged;

    /// <summary>
    /// Handle returned by SetWindowsHookEx, passed to CallNextHookEx and reset to IntPtr.Zero after
    /// unhooking.
    /// </summary>
    private IntPtr hookHandle;
    private Hook hookProc;
    /// <summary>
    /// Reentrancy guard for HookProc.
    /// </summary>
    private bool inHook;
    private bool isDisposed;
  }

  internal static class TextEditorUI {
    /// <summary>
    /// Registers the text editor's commands, then its UI context, toolbar, popups and menus, and
    /// finally places commands on bars, matching each by command name, module name and bar name.
    /// </summary>
    internal static void SetupUI() {

      // Update commands service
      ICommandService commandService = ServiceManager.Commands;
      // Most commands use Session | Interface; the two MenuEdit entries, MoveToNavigationBar and
      // ImmediateReparse use Session | Command. imageId -1 is passed for commands without an
      // ImageConsts image.
      commandService.AddCommand(
        commandName: "GotoLine",
        moduleName: "TextEditor", 
        groupName: "Edit",
        text: TextEditorSR.EditGotoCmdText,
        tooltip: TextEditorSR.EditGotoCmdTooltip,
        imageId: -1, 
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "DecreaseIndent",
        moduleName: "TextEditor",
        groupName: "Edit",
        text: TextEditorSR.EditDecreaseIndentCmdText,
        tooltip: TextEditorSR.EditDecreaseIndentCmdToolTip,
        imageId: ImageConsts.DecreaseIndent,
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "IncreaseIndent",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditIncreaseIndentCmdText,
        tooltip: TextEditorSR.EditIncreaseIndentCmdToolTip,
        imageId: ImageConsts.IncreaseIndent,
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "ToggleBookmark",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditToggleBookmarkCmdText,
        tooltip: TextEditorSR.EditToggleBookmarkCmdToolTip,
        imageId: ImageConsts.ToggleBookmark,
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "PrevBookmark",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditPrevBookmarkCmdText,
        tooltip: TextEditorSR.EditPrevBookmarkCmdToolTip,
        imageId: ImageConsts.PrevBookmark,
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "NextBookmark",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditNextBookmarkCmdText,
        tooltip: TextEditorSR.EditNextBookmarkCmdToolTip,
        imageId: ImageConsts.NextBookmark,
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "ClearBookmarks",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditClearBookmarksCmdText,
        tooltip: TextEditorSR.EditClearBookmarksCmdToolTip,
        imageId: ImageConsts.ClearBookmarks,
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "MakeUpper",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditMakeUpperCmdText, 
        tooltip: TextEditorSR.EditMakeUpperCmdTooltip,
        imageId: -1,
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "MakeLower",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditMakeLowerCmdText,
        tooltip: TextEditorSR.EditMakeLowerCmdTooltip,
        imageId: -1, 
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "ViewSpaces",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditViewSpacesCmdText,
        tooltip: TextEditorSR.EditViewSpacesCmdTooltip,
        imageId: ImageConsts.ViewSpaces,
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "WordWrap",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditWordWrapCmdText,
        tooltip: TextEditorSR.EditWordWrapCmdTooltip,
        imageId: ImageConsts.WordWrap, 
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "ShowLineNumbers",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.ShowLineNumbersCmdText,
        tooltip: TextEditorSR.ShowLineNumbersCmdTooltip,
        imageId: ImageConsts.LineNumbers,
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      // These two entries use the outlining and bookmarks display names as both text and tooltip;
      // the submenu bars below refer to them through menuName.
      commandService.AddCommand(
        commandName: "MenuEditOutlining",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditOutliningBar_DisplayName,
        tooltip: TextEditorSR.EditOutliningBar_DisplayName,
        imageId: -1, 
        behaviour: CommandBehaviour.Session | CommandBehaviour.Command);

      commandService.AddCommand(
        commandName: "MenuEditBookmarks",
        moduleName: "TextEditor",
        groupName: "Edit",
        text: TextEditorSR.EditBookmarksBar_DisplayName,
        tooltip: TextEditorSR.EditBookmarksBar_DisplayName,
        imageId: -1,
        behaviour: CommandBehaviour.Session | CommandBehaviour.Command);

      commandService.AddCommand(
        commandName: "ToggleExpansion",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditToggleExpansionCmdText,
        tooltip: TextEditorSR.EditToggleExpansionCmdTooltip,
        imageId: -1, 
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "ToggleAllOutlining",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditToggleAllOutliningCmdText,
        tooltip: TextEditorSR.EditToggleAllOutliningCmdTooltip,
        imageId: -1, 
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "StopOutlining",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditStopOutliningCmdText,
        tooltip: TextEditorSR.EditStopOutliningCmdTooltip,
        imageId: -1, 
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      commandService.AddCommand(
        commandName: "StartOutlining",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: TextEditorSR.EditStartOutliningCmdText,
        tooltip: TextEditorSR.EditStartOutliningCmdTooltip,
        imageId: -1, 
        behaviour: CommandBehaviour.Session | CommandBehaviour.Interface);

      // Registered with no text or tooltip, and no bar control below refers to it.
      commandService.AddCommand(
        commandName: "MoveToNavigationBar",
        moduleName: "TextEditor", 
        groupName: "Edit", 
        text: null, 
        tooltip: null,
        imageId: -1, 
        behaviour: CommandBehaviour.Session | CommandBehaviour.Command);

      // The only command here registered with no group.
      commandService.AddCommand(
        commandName: "ImmediateReparse",
        moduleName: "TextEditor", 
        groupName: null, 
        text: null, 
        tooltip: null,
        imageId: -1, 
        behaviour: CommandBehaviour.Session | CommandBehaviour.Command);

      IUIContextsService uiContexts = ServiceManager.UIContexts;
      // Registers the Text context with an empty Guid and ties the Text toolbar's visibility to
      // that context by name.
      uiContexts.RegisterUIContext("Text", Guid.Empty);
      uiContexts.SetCommandBarAutoVisibility("Text", "Text");

      // Update command bar service
      ICommandBarService commandBars = ServiceManager.CommandBars;
      // The Text toolbar starts hidden; its visibility follows the Text UI context set up above.
      commandBars.AddCommandBar(
        type: CommandBarType.Toolbar, 
        name: "Text", 
        text: GlossaryRes.Text, 
        tooltip: null, 
        position: 30, 
        visible: false, 
        menuName: null,
        moduleName: null);

      // Popup bars are given position -1 and start hidden.
      commandBars.AddCommandBar(
        type: CommandBarType.Popup, 
        name: "PopupTextEditor", 
        text: null,
        tooltip: null,
        position: -1,
        visible: false,
        menuName: null,
        moduleName: null);

      // The three Edit submenus sit at positions 3010, 3020 and 3030; each is created before any
      // control is placed on it.
      commandBars.AddCommandBar(
        type: CommandBarType.Menu,
        name: "EditAdvancedMenu",
        text: TextEditorSR.EditAdvancedBar_DisplayName,
        tooltip: "CREditMenu",
        position: 3010,
        visible: true,
        menuName: null,
        moduleName: null);

      commandBars.AddCommandBar(
        type: CommandBarType.Menu,
        name: "EditBookmarksMenu",
        text: TextEditorSR.EditBookmarksBar_DisplayName,
        tooltip: "CREditMenu",
        position: 3020,
        visible: true,
        menuName: null,
        moduleName: null);

      // The outlining submenu is linked to the MenuEditOutlining command of the TextEditor module
      // through menuName and moduleName.
      commandBars.AddCommandBar(
        type: CommandBarType.Menu, 
        name: "EditOutliningMenu", 
        text: TextEditorSR.EditOutliningBar_DisplayName, 
        tooltip: "CREditMenu",
        position: 3030, 
        visible: true, 
        menuName: "MenuEditOutlining",
        moduleName: "TextEditor");

      // Control positions step by 10 inside a group and by 1000 between groups: indent commands at
      // 1010/1020 and bookmark commands at 2010 to 2040 on the Text toolbar.
      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "DecreaseIndent", 
        moduleName: "TextEditor", 
        barName: "Text", 
        position: 1010,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "IncreaseIndent", 
        moduleName: "TextEditor", 
        barName: "Text", 
        position: 1020,
        additional: null);
      
      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "ToggleBookmark", 
        moduleName: "TextEditor", 
        barName: "Text", 
        position: 2010,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "PrevBookmark", 
        moduleName: "TextEditor", 
        barName: "Text", 
        position: 2020,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "NextBookmark", 
        moduleName: "TextEditor", 
        barName: "Text", 
        position: 2030,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "ClearBookmarks", 
        moduleName: "TextEditor", 
        barName: "Text", 
        position: 2040,
        additional: null);

      // ToggleBookmark is placed on several bars: the Text toolbar, this popup, EditBookmarksMenu
      // and SubEditBookmarksMenu.
      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "ToggleBookmark", 
        moduleName: "TextEditor", 
        barName: "PopupTextEditor", 
        position: 510,
        additional:null);

      // Cut, Copy and Paste are referenced under module Standard, not TextEditor.
      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "Cut", 
        moduleName: "Standard", 
        barName: "PopupTextEditor", 
        position: 1010,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "Copy", 
        moduleName: "Standard", 
        barName: "PopupTextEditor", 
        position: 1020,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "Paste", 
        moduleName: "Standard", 
        barName: "PopupTextEditor", 
        position: 1030,
        additional: null);

      // GotoLine goes on a bar named CREditMenu, which this method does not create.
      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "GotoLine", 
        moduleName: "TextEditor", 
        barName: "CREditMenu", 
        position: 2020,
        additional: null);
      
      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "MakeUpper", 
        moduleName: "TextEditor", 
        barName: "EditAdvancedMenu", 
        position: 510,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "MakeLower", 
        moduleName: "TextEditor", 
        barName: "EditAdvancedMenu", 
        position: 520,
        additional: null);
      
      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "ViewSpaces", 
        moduleName: "TextEditor", 
        barName: "EditAdvancedMenu", 
        position: 530,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "WordWrap", 
        moduleName: "TextEditor", 
        barName: "EditAdvancedMenu", 
        position: 540,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "ShowLineNumbers", 
        moduleName: "TextEditor", 
        barName: "EditAdvancedMenu", 
        position: 550,
        additional: null);

      // IncSearch, a Standard command, sits between the TextEditor commands of this menu.
      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "IncSearch", 
        moduleName: "Standard", 
        barName: "EditAdvancedMenu",
        position: 560,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "IncreaseIndent", 
        moduleName: "TextEditor", 
        barName: "EditAdvancedMenu", 
        position: 570,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "DecreaseIndent", 
        moduleName: "TextEditor", 
        barName: "EditAdvancedMenu", 
        position: 580,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "ToggleBookmark", 
        moduleName: "TextEditor", 
        barName: "EditBookmarksMenu", 
        position: 510,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "PrevBookmark", 
        moduleName: "TextEditor", 
        barName: "EditBookmarksMenu", 
        position: 520,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "NextBookmark", 
        moduleName: "TextEditor", 
        barName: "EditBookmarksMenu", 
        position: 530,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command,
        name: "ClearBookmarks",
        moduleName: "TextEditor",
        barName: "EditBookmarksMenu",
        position: 540,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "ToggleExpansion", 
        moduleName: "TextEditor", 
        barName: "EditOutliningMenu", 
        position: 510,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "ToggleAllOutlining", 
        moduleName: "TextEditor", 
        barName: "EditOutliningMenu", 
        position: 520,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "StopOutlining", 
        moduleName: "TextEditor", 
        barName: "EditOutliningMenu", 
        position: 530,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "StartOutlining", 
        moduleName: "TextEditor", 
        barName: "EditOutliningMenu", 
        position: 540,
        additional: null);

      // The code and syntax editor popups are given fixed ids from Constants, unlike
      // PopupTextEditor.
      commandBars.AddCommandBar(
        type: CommandBarType.Popup,
        name: "PopupCodeEditor",
        text: null,
        tooltip: null,
        position: -1,
        visible: false,
        menuName: null,
        moduleName: null,
        id: Constants.CodeEditorMenuId);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "Cut", 
        moduleName: "Standard", 
        barName: "PopupCodeEditor", 
        position: 3010,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "Copy", 
        moduleName: "Standard", 
        barName: "PopupCodeEditor", 
        position: 3020,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "Paste", 
        moduleName: "Standard", 
        barName: "PopupCodeEditor", 
        position: 3030,
        additional: null);

      // SyncDocOutline starts a separate group at 3510 after the clipboard commands.
      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "SyncDocOutline",
        moduleName: "Standard", 
        barName: "PopupCodeEditor", 
        position: 3510,
        additional: null);

      commandBars.AddCommandBar(
        type: CommandBarType.Popup,
        name: "PopupSyntaxEditor",
        text: null,
        tooltip: null,
        position: -1,
        visible: false,
        menuName: null,
        moduleName: null,
        id: Constants.SyntaxEditorMenuId);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command, 
        name: "Cut", 
        moduleName: "Standard", 
        barName: "PopupSyntaxEditor", 
        position: 1010,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command,
        name: "Copy",
        moduleName: "Standard",
        barName: "PopupSyntaxEditor",
        position: 1020,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command,
        name: "Paste",
        moduleName: "Standard",
        barName: "PopupSyntaxEditor",
        position: 1030,
        additional: null);

      // PopupSyntaxEditor gets outlining and bookmarks submenus at 2010 and 2110, tied to
      // MenuEditOutlining and MenuEditBookmarks, each holding the same four commands as the
      // matching Edit submenu.
      commandBars.AddCommandBar(
        type: CommandBarType.Menu,
        name: "SubEditOutliningMenu",
        text: TextEditorSR.EditOutliningBar_DisplayName,
        tooltip: "PopupSyntaxEditor",
        position: 2010,
        visible: true,
        menuName: "MenuEditOutlining",
        moduleName: "TextEditor");

      commandBars.AddCommandBar(
        type: CommandBarType.Menu,
        name: "SubEditBookmarksMenu",
        text: TextEditorSR.EditBookmarksBar_DisplayName,
        tooltip: "PopupSyntaxEditor",
        position: 2110,
        visible: true,
        menuName: "MenuEditBookmarks",
        moduleName: "TextEditor");

      commandBars.AddBarControl(
        type: CommandBarControlType.Command,
        name: "ToggleBookmark",
        moduleName: "TextEditor",
        barName: "SubEditBookmarksMenu",
        position: 510,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command,
        name: "PrevBookmark",
        moduleName: "TextEditor",
        barName: "SubEditBookmarksMenu",
        position: 520,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command,
        name: "NextBookmark",
        moduleName: "TextEditor",
        barName: "SubEditBookmarksMenu",
        position: 530,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command,
        name: "ClearBookmarks",
        moduleName: "TextEditor",
        barName: "SubEditBookmarksMenu",
        position: 540,
        additional: null);


      commandBars.AddBarControl(
        type: CommandBarControlType.Command,
        name: "ToggleExpansion",
        moduleName: "TextEditor",
        barName: "SubEditOutliningMenu",
        position: 510,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command,
        name: "ToggleAllOutlining",
        moduleName: "TextEditor",
        barName: "SubEditOutliningMenu",
        position: 520,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command,
        name: "StopOutlining",
        moduleName: "TextEditor",
        barName: "SubEditOutliningMenu",
        position: 530,
        additional: null);

      commandBars.AddBarControl(
        type: CommandBarControlType.Command,
        name: "StartOutlining",
        moduleName: "TextEditor",
        barName: "SubEditOutliningMenu",
        position: 540,
        additional: null);
    }
  }

  /// <summary>
  /// Closes the open popup menu when the user clicks outside it, using a low-level mouse hook that
  /// is installed in SetupHooks and removed in HidePopup.
  /// </summary>
  internal abstract class IdeCommandBarService : CommandBarService {
    /// <summary>
    /// 14 is WH_MOUSE_LL; the four message ids are the left and right button down and up messages,
    /// compared against wParam in the hook.
    /// </summary>
    private const int WH_MOUSE_LL = 14;
    private const int WM_LBUTTONDOWN = 0x0201;
    private const int WM_LBUTTONUP = 0x0202;
    private const int WM_RBUTTONDOWN = 0x0204;
    private const int WM_RBUTTONUP = 0x0205;

    /// <summary>
    /// Created once in the constructor and kept in a field so the delegate is not collected while
    /// the hook is installed.
    /// </summary>
    private Hook mouseHook;
    /// <summary>
    /// Handle of the installed mouse hook, IntPtr.Zero while none is installed.
    /// </summary>
    private IntPtr pMouseHook = IntPtr.Zero;

    public IdeCommandBarService() {
      this.mouseHook = new Hook(MouseHook);
    }

    protected override void SetupHooks() {
      // A low-level hook is installed with this module's handle and thread id 0, so it sees mouse
      // input from all threads; it is added before the base hooks.
      this.pMouseHook = SetWindowsHookEx(WH_MOUSE_LL, mouseHook, (int)this.pThisModule, 0);

      base.SetupHooks();
    }

    protected internal override void HidePopup() {
      base.HidePopup();
      // Unhooks only while a hook is installed, so repeated calls do not unhook twice.
      if (this.pMouseHook != IntPtr.Zero) {
        UnhookWindowsHookEx(this.pMouseHook);
        this.pMouseHook = IntPtr.Zero;
      }
      // Reset so the next popup starts without skipping a button-up.
      this.ignoreMouseKeyUp = false;
    }

    private int MouseHook(int nCode, IntPtr wParam, IntPtr lParam) {

      // With no current popup the hook only passes input on; if the popup exists but is no longer
      // visible, HidePopup runs, which also removes this hook.
      if (nCode == 0 && this.curPopupMenu != null) {
        if (this.curPopupMenu.Visible) {
          bool down = ((int)wParam == WM_LBUTTONDOWN || (int)wParam == WM_RBUTTONDOWN);
          bool up = ((int)wParam == WM_LBUTTONUP || (int)wParam == WM_RBUTTONUP);

          // While ignoreMouseKeyUp is set, a single button-up is let through without testing and
          // the flag is cleared.
          if (up && ignoreMouseKeyUp) {
            ignoreMouseKeyUp = false;
            return CallNextHookEx(this.pMouseHook, nCode, wParam, lParam);
          }

          // Moves and wheel messages are ignored; only button presses and releases are tested
          // against the popups.
          if (down || up) {
            Point pt = new Point();
            GetCursorPos(ref pt);
            DevExpress.XtraBars.ViewInfo.BarPopupCollection popups = this.curPopupMenu.Manager.SelectionInfo.OpenedPopups;
            bool found = false;
            if (popups != null) {
              for (int i = 0; i < popups.Count; i++) {
                System.Drawing.Rectangle rc = popups[i].Bounds;
                // Rectangles are half-open: with Left 100 and Right 200, x = 199 is inside and x =
                // 200 is outside, so a click on the right or bottom edge closes the popup.
                if (pt.X >= rc.Left && pt.X < rc.Right && pt.Y >= rc.Top && pt.Y < rc.Bottom) {
                  found = true;
                  break;
                }
              }
            }
            // A click outside every opened popup hides the popup; when OpenedPopups is null, found
            // stays false and the popup is hidden as well.
            if (!found) {
              HidePopup();
            }
          }
        } else {
          HidePopup();
        }
      }

      // Each message is handed on to the next hook; this hook does not swallow mouse input.
      return CallNextHookEx(this.pMouseHook, nCode, wParam, lParam);
    }
  }
}
