/*
 * Filters the commands sent to an editor text view by adding itself to the view's command filter
 * chain. Exec and QueryStatus first offer each command to the shared command service, with the
 * editor pane as the target. Only if that does not return S_OK does the filter handle a few
 * standard commands itself: right-click, Enter, paste, next/previous view, and the visibility of
 * find, jump and bookmark commands. Any other command goes to the next target captured when the
 * filter was added. The document, text-view and standalone flags decide which commands are hidden
 * or disabled.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Shell;
using Devart.Common;

namespace Devart.Shell.Vs {
  internal sealed class EditorCmdFilter: IOleCommandTarget, IDisposable {
    private const uint CmdReturn = 3;
    private const uint CmdPaste = 60;
    private const uint CmdRightClick = 102;
    private const uint CmdJumpToSpecific = 375;
    private const uint CmdFindControl = 251;
    private const uint CmdReplace = 252;
    private const uint CmdNewFile = 254;
    private const uint CmdNextView = 935;
    private const uint CmdPrevView = 936;
    private const int TextEditorPopupMenuId = 1;
    private static readonly uint[] BookmarkCommandIds = { 75, 76, 279, 77, 78, 560, 152, 151, 157, 114, 115 };

    private VsCoreEditorPane textEditor;
    private IVsTextView textView;
    /// <summary>
    /// Set by AddCommandFilter in the constructor; every command this filter does not handle is
    /// forwarded here.
    /// </summary>
    private IOleCommandTarget nextCmdTarget = null;
    private bool standalone = false;
    private bool fTextView = false;
    private IDebugDocument document;
    private TextEditorType type;
    private IVsCommandService vsCommandService;

    #region Public

    internal EditorCmdFilter(VsCoreEditorPane textEditor, IVsTextView view, IDebugDocument doc, bool fTextView, bool fStandAlone, TextEditorType type) {
      document = doc;
      textView = view;
      // Registration fills nextCmdTarget, so it must run before any Exec or QueryStatus call can
      // arrive.
      textView.AddCommandFilter(this, out nextCmdTarget);

      this.fTextView = fTextView;
      standalone = fStandAlone;
      this.textEditor = textEditor;
      this.type = type;
      this.vsCommandService = (IVsCommandService) ServiceManager.Commands;
    }

    /// <summary>
    /// Nulling textView makes a repeated Dispose skip the removal.
    /// </summary>
    public void Dispose() {
      if (textView != null) {
        textView.RemoveCommandFilter(this);
        textView = null;
      }
    }

    public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut) {
      // The command service gets first chance; S_OK means it handled the command, and nothing
      // below runs.
      if (vsCommandService.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, this.textEditor, null) == VSConstants.S_OK)
        return VSConstants.S_OK;

      if (pguidCmdGroup == VsMenus.guidStandardCommandSet2K) {
        if (nCmdID == CmdRightClick) {
          POINTS[] pt = new POINTS[1];
          // pvaIn holds two VARIANTs with the click coordinates, which may arrive as int or short.
          // Each is cast to short either way, so an int 120 becomes (short)120.
          object[] vals = Marshal.GetObjectsForNativeVariants(pvaIn, 2);
          pt[0].x = vals[0] is int ? (short)(int)vals[0] : (short)vals[0];
          pt[0].y = vals[1] is int ? (short)(int)vals[1] : (short)vals[1];

          // If the editor does not consume the click, completion is dismissed and a context menu
          // is shown. This is the editor's own command bar when its PopupMenuBar property is an
          // ICommandBar, otherwise the shell's text editor popup. S_OK is returned in both cases,
          // so the next target never sees the right-click.
          if (!textEditor.OnMouseAction(new TextMouseEventArgs(TextMouseAction.RightClick, MouseButtons.Right, false, pt[0].x, pt[0].y))) {
            textView.UpdateCompletionStatus(null, 0);
            ICommandBar pb = textEditor.GetProperty("PopupMenuBar") as ICommandBar;
            if (pb != null)
              pb.ShowPopup(new System.Drawing.Point(pt[0].x, pt[0].y), textEditor);
            else {
              Guid g = GuidList.TextEditorPopup;
              IVsServiceProvider sp = (IVsServiceProvider) ServiceManager.Globals[Constants.ServiceProvider];
              IVsUIShell s = (IVsUIShell) sp.GetService(typeof(SVsUIShell));
              int res = s.ShowContextMenu(0, ref g, TextEditorPopupMenuId, pt, null);
            }
          }
          return VSConstants.S_OK;
        } else if (nCmdID == CmdReturn) {
          // Enter is consumed only when OnKeyAction returns true; otherwise it falls through to
          // the next target.
          if (textEditor.OnKeyAction(Keys.Enter, false))
            return VSConstants.S_OK;
        } else if (nCmdID == CmdPaste) {
          // The clipboard text is read before the paste runs, and any failure leaves it null.
          // OnAfterPaste is then called only when the forwarded paste returned S_OK and the text
          // was non-empty.
          string str = null;
          try { str = Clipboard.GetData(DataFormats.StringFormat) as string; }
          catch { }
          int res = nextCmdTarget.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
          if (res == VSConstants.S_OK && !String.IsNullOrEmpty(str))
            textEditor.OnAfterPaste(str);
          return res;
        }
      } else if (pguidCmdGroup == VsMenus.guidStandardCommandSet97) {
        if (nCmdID == CmdNextView || nCmdID == CmdPrevView) {
          // Next/previous view is routed to the command service with the document and its active
          // view control as targets. Its result is returned without falling back to the next
          // target.
          ICommandTarget ctEditor = document as ICommandTarget;
          ICommandTarget ctView = null;
          if (document != null && document.Window != null)
            ctView = document.Window.ActiveView.Control as ICommandTarget;
          return ((IVsCommandService) ServiceManager.Commands).Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, ctEditor, ctView);
        }
      }
      return nextCmdTarget.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
    }

    public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText) {
      // Only single-command queries get custom handling; batches go straight to the next target.
      if (cCmds == 1) {
        if (vsCommandService.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText, this.textEditor, null) == VSConstants.S_OK)
          return VSConstants.S_OK;

        if (pguidCmdGroup == VsMenus.guidStandardCommandSet97) {
          if (prgCmds[0].cmdID == CmdJumpToSpecific) {
            // Jump-to-specific is hidden when standalone, without a document, or outside a text
            // view. For a non-debuggable document it is supported but not enabled. A debuggable
            // document falls through to the next target.
            if (standalone || document == null || !fTextView) {
              prgCmds[0].cmdf = (uint) (OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE);
              return VSConstants.S_OK;
            } else if (!document.Debuggable) {
              prgCmds[0].cmdf = (uint) OLECMDF.OLECMDF_SUPPORTED;
              return VSConstants.S_OK;
            }
          } else if (prgCmds[0].cmdID == CmdFindControl ||
                     prgCmds[0].cmdID == CmdReplace ||
                     prgCmds[0].cmdID == CmdNewFile) {
            // Find, replace and new-file are hidden outside a text view; inside one, the next
            // target decides.
            if (!fTextView) {
              prgCmds[0].cmdf = (uint) (OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE);
              return VSConstants.S_OK;
            }
          } else if (prgCmds[0].cmdID == CmdNextView || prgCmds[0].cmdID == CmdPrevView) {
            if (!fTextView) {
              prgCmds[0].cmdf = (uint) (OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE);
              return VSConstants.S_OK;
            } else {
              ICommandTarget ctEditor = document as ICommandTarget;
              ICommandTarget ctView = null;
              if (document != null && document.Window != null)
                ctView = document.Window.ActiveView.Control as ICommandTarget;
              // When the command service does not answer, the command is hidden, so S_OK is always
              // returned here.
              if (((IVsCommandService) ServiceManager.Commands).QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText, ctEditor, ctView) != VSConstants.S_OK)
                prgCmds[0].cmdf = (uint) (OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE);
              return VSConstants.S_OK;
            }
          }
        } else if (pguidCmdGroup == VsMenus.guidStandardCommandSet2K) {
          // Outside a text view, bookmark commands are reported as supported and enabled only when
          // AllowBookmarks is true; otherwise cmdf stays 0.
          if (!fTextView && Array.IndexOf(BookmarkCommandIds, prgCmds[0].cmdID) >= 0) {
            prgCmds[0].cmdf = 0;
            if ((bool) textEditor.GetProperty("AllowBookmarks"))
              prgCmds[0].cmdf = (uint) (OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED);
            return VSConstants.S_OK;
          }
        }
      }

      return nextCmdTarget.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
    }

    #endregion
  }
}
