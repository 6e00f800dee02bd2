/*
 * Hosts a shell tool window inside a Visual Studio tool window pane. Initialize looks up the shell
 * tool window by this pane type's GUID, and every other member depends on that result. The hosted
 * control becomes the pane's window, command status and execution are forwarded to it through the
 * VS command service, and find requests go to its search target. Keyboard preprocessing swallows
 * context-menu messages while blocking is on and lets Ctrl+Tab fall through. It offers Escape to
 * the hosted control once the base pane declines it.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;
using IServiceProvider = System.IServiceProvider;
using Message = System.Windows.Forms.Message;
using Regex = System.Text.RegularExpressions.Regex;
using VsWindowPane = Microsoft.VisualStudio.Shell.ToolWindowPane;
using VSConstants = Microsoft.VisualStudio.VSConstants;

namespace Devart.Shell.Vs
{
	using TextSpan = Microsoft.VisualStudio.TextManager.Interop.TextSpan;
	/// <summary>
	/// Visual Studio window pane
	/// </summary>
	public class VsToolWindowPane : VsWindowPane, IOleCommandTarget, IVsFindTarget
	{
		/// <summary>
		/// Tool window documented with this pane
		/// </summary>
		protected IToolWindow toolWindow;

		/// <summary>
		/// Remembers the last search string and VS option bits; Find compares a request against
		/// them to decide whether it starts a new search.
		/// </summary>
		private VsDocumentEditor.FindContext findContext = new VsDocumentEditor.FindContext();

		/// <summary>
		/// Create a new VS tool window pane
		/// </summary>
		public VsToolWindowPane()
			: base(null)
		{
		}

		/// <summary>
		/// Initialize the pane (comes from base)
		/// </summary>
		protected override void Initialize()
		{
			// The lookup key is the GUID of the runtime type, so a subclass is matched by its own
			// GUID; a null result is checked for by every member that uses toolWindow.
			toolWindow = ServiceManager.Windows.FindToolWindow(this.GetType().GUID);
			base.Initialize();
		}

		/// <summary>
		/// Get the window handle for this pane
		/// </summary>
		public override IWin32Window Window
		{
			get
			{
				if (toolWindow != null)
				{
					// Any exception from reading HostedControl is swallowed and treated like a
					// missing control.
					try
					{
						Control control = toolWindow.HostedControl;
						if (control != null)
							return control;
					}
					catch
					{
						//no action
					}
				}
				// Without a hosted control, each get returns a new empty Control, so callers never
				// receive null but get a different object every time.
				return new Control();
			}
		}

		/// <summary>
		/// On creation, take over the caption and refresh the selected object of the tool window
		/// </summary>
		public override void OnToolWindowCreated()
		{
			base.OnToolWindowCreated();
			if (toolWindow != null)
			{
				this.Caption = toolWindow.Caption;

				//Reset the property
				object temp = toolWindow.SelectedObject;
				// Assigning the pane frame and then the saved object back forces two changes, so
				// the tool window sees its selected object set again even when the value is
				// unchanged.
				toolWindow.SelectedObject = this.Frame;
				toolWindow.SelectedObject = temp;
				temp = null;
			}
		}

		/// <summary>
		/// Defaults to true, so the pane swallows WM_CONTEXTMENU until a subclass clears it.
		/// </summary>
		protected bool blockContextMenu = true;

		private const int WM_CONTEXTMENU = 0x007B;
		/// <summary>
		/// GetKeyState sets the high bit 0x8000 while the key is down; the check below tests the
		/// generic, left and right Control keys.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern ushort GetKeyState(int virtKey);

		protected override bool PreProcessMessage(ref Message m)
		{
			if (m.Msg == WM_CONTEXTMENU && blockContextMenu)
				return true;

			// Returning false here skips base preprocessing entirely, so neither this pane nor the
			// base pane consumes Ctrl+Tab.
			if ((m.Msg == 0x0100 /*WM_KEYDOWN*/) && ((int)m.WParam == 0x09 /*VK_TAB*/) &&
				(((GetKeyState(0x11/*VK_CONTROL*/) & 0x8000) != 0) || ((GetKeyState(0xA2/*VK_LCONTROL*/) & 0x8000) != 0) || ((GetKeyState(0xA3/*VK_RCONTROL*/) & 0x8000) != 0)))
			{
				// Ctrl-Tab isn't dispatched to document windows.
				return false;
			}

			// Escape is offered to the hosted control only after the base pane has declined the
			// message, and the control's answer becomes the result.
			if (base.PreProcessMessage(ref m))
				return true;

			if ((m.Msg == 0x0100 /*WM_KEYDOWN*/) && ((int)m.WParam == 0x1B /*VK_ESCAPE*/))
				if (toolWindow != null && toolWindow.HostedControl != null)
					return toolWindow.HostedControl.PreProcessMessage(ref m);

			return false;
		}
		#region Commands
		/// <summary>
		/// Query status for a set of commands
		/// </summary>
		/// <param name="pguidCmdGroup">The command group identifier</param>
		/// <param name="cCmds">The number of commands</param>
		/// <param name="prgCmds">The command attribute structure</param>
		/// <param name="pCmdText">The command text</param>
		/// <returns>The result</returns>
		public int QueryStatus(ref System.Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, System.IntPtr pCmdText)
		{
			// Unless a created hosted control implements ICommandTarget, the unknown-group code is
			// returned, telling the caller this pane does not handle the group.
			int result = unchecked((int)0x80040104); // OLECMDERR_E_UNKNOWNGROUP
			IVsCommandService cmds = ServiceManager.Commands as IVsCommandService;
			if (cmds != null)
			{
				ICommandTarget target = null;
				// The hosted control is asked only when a tool window was found.
				if (toolWindow != null && toolWindow.IsControlCreated)
					target = toolWindow.HostedControl as ICommandTarget;
				if (target != null)
					result = cmds.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText, target, null);
			}
			return result;
		}

		/// <summary>
		/// Execute a command
		/// </summary>
		/// <param name="pguidCmdGroup">The command group identifier</param>
		/// <param name="nCmdID">The command identifier</param>
		/// <param name="nCmdexecopt">The command options</param>
		/// <param name="pvaIn">Command invocation parameters</param>
		/// <param name="pvaOut">Command update parameters</param>
		/// <returns>The result</returns>
		public int Exec(ref System.Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, System.IntPtr pvaIn, System.IntPtr pvaOut)
		{
			// Uses the same target lookup as QueryStatus and hands execution to the command
			// service.
			int result = unchecked((int)0x80040104); // OLECMDERR_E_UNKNOWNGROUP
			IVsCommandService cmds = ServiceManager.Commands as IVsCommandService;
			if (cmds != null)
			{
				ICommandTarget target = null;
				if (toolWindow != null && toolWindow.IsControlCreated)
					target = toolWindow.HostedControl as ICommandTarget;
				if (target != null)
					result = cmds.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, target, null);
			}
			return result;
		}
		#endregion

		#region IVsFindTarget

		#region Document routed methods

		/// <summary>
		/// Reads through the Window property, so with no hosted control the empty Control fails the
		/// cast and null is returned, which turns the find methods below into no-ops.
		/// </summary>
		private ISearchable GetCurrentSearchable()
		{
			ITextSearchProvider searchProvider = Window as ITextSearchProvider;
			if (searchProvider == null)
				return null;
			return searchProvider.SearchTarget as ISearchable;
		}

		int IVsFindTarget.Find(string pszSearch, uint grfOptions, int fResetStartPoint, IVsFindHelper pHelper, out uint pResult)
		{
			pResult = default;
			ISearchable searchable = GetCurrentSearchable();
			if (searchable == null)
				return VSConstants.S_OK;

			// A change in either text or options marks the searchable as starting a fresh search;
			// identical values keep its current position.
			if (findContext.FindWhat != pszSearch || findContext.Options != grfOptions)
			{
				findContext.FindWhat = pszSearch;
				findContext.Options = grfOptions;
				searchable.FirstSearch = true;
			}

			bool result = default;
			// When VS does not ask to reset the start point and a search is already under way,
			// FindNext continues with the earlier settings; otherwise a full Find is built from
			// the option bits.
			if (fResetStartPoint == 0 && !searchable.FirstSearch)
				result = searchable.FindNext();
			else
			{
				__VSFINDOPTIONS options = (__VSFINDOPTIONS)grfOptions;

				Devart.Shell.TextSearchOptions converted = default;
				if ((options & __VSFINDOPTIONS.FR_Backwards) != 0) { converted |= TextSearchOptions.SearchUp; }
				if ((options & __VSFINDOPTIONS.FR_MatchCase) != 0) { converted |= TextSearchOptions.MatchCase; }
				// SearchReverse is added to every full search whatever the VS options are.
				converted |= TextSearchOptions.SearchReverse;
				if ((options & (__VSFINDOPTIONS)0x00000400) != 0) { converted |= TextSearchOptions.ExtendedFindWhatCharGroup; }
				if ((options & (__VSFINDOPTIONS)0x00000100) != 0) { converted |= TextSearchOptions.WildCards; }
				if ((options & (__VSFINDOPTIONS)0x00000200) != 0) { converted |= TextSearchOptions.FindWhatCharGroupMatch; }
				if ((options & __VSFINDOPTIONS.FR_RegExpr) != 0) { converted |= TextSearchOptions.RegularExpression; }
				if ((options & __VSFINDOPTIONS.FR_Hidden) != 0) { converted |= TextSearchOptions.SearchHidden; }
				if ((options & __VSFINDOPTIONS.FR_Selection) != 0) { converted |= TextSearchOptions.SelectionScope; }
				if ((options & __VSFINDOPTIONS.FR_WholeWord) != 0) { converted |= TextSearchOptions.MatchWholeWord; }

				Regex regularExpression = null;
				// The pattern is compiled only for regular-expression searches; an invalid pattern
				// makes the Regex constructor throw ArgumentException out of Find.
				if ((converted & TextSearchOptions.RegularExpression) != 0)
					regularExpression = new Regex(pszSearch);

				result = searchable.Find(pszSearch, converted, regularExpression);
			}
			// pResult is 1 on a match and 0 otherwise; S_OK is returned either way, including when
			// no searchable exists.
			if (result)
				pResult = 1u;
			return VSConstants.S_OK;
		}

		int IVsFindTarget.GetCapabilities(bool[] pfImage, uint[] pgrfOptions)
		{
			ISearchable searchable = GetCurrentSearchable();
			if (searchable == null)
				return VSConstants.E_NOTIMPL;

			FindReplaceOperations ops = searchable.SupportedOperations;
			// Capabilities are a fixed base set plus extra bits added for each operation the
			// searchable reports as supported.
			__VSFINDOPTIONS options = __VSFINDOPTIONS.FR_MatchCase | __VSFINDOPTIONS.FR_WholeWord | __VSFINDOPTIONS.FR_Hidden |
				__VSFINDOPTIONS.FR_Backwards | __VSFINDOPTIONS.FR_Selection | __VSFINDOPTIONS.FR_Block | __VSFINDOPTIONS.FR_KeepCase;
			options |= (__VSFINDOPTIONS)0x00030500;
			options |= (__VSFINDOPTIONS)0x00003000;

			if ((ops & FindReplaceOperations.Replace) != 0)
				options |= (__VSFINDOPTIONS)0x00100000;
			if ((ops & FindReplaceOperations.ReplaceLimited) != 0)
				options |= (__VSFINDOPTIONS)0x00200000;
			if ((ops & FindReplaceOperations.RegExp) != 0)
				options |= (__VSFINDOPTIONS)0x00C00000;
			if ((ops & FindReplaceOperations.VSSpecific) != 0)
				options |= (__VSFINDOPTIONS)0x00080000;

			// Each output array is written only at index 0, and only when it is not null.
			if (pfImage != null) pfImage[0] = false;
			if (pgrfOptions != null) pgrfOptions[0] = (uint)options;
			return VSConstants.S_OK;
		}

		int IVsFindTarget.GetCurrentSpan(TextSpan[] pts)
		{
			return VSConstants.E_NOTIMPL;
		}

		int IVsFindTarget.GetFindState(out object ppunk)
		{
			ppunk = default;
			ISearchable searchable = GetCurrentSearchable();
			if (searchable == null)
				return VSConstants.E_NOTIMPL;

			// Each call builds a new state object from the searchable's current values; Selection
			// keeps its default when there is no target selection.
			VsDocumentEditor.FindState state = new VsDocumentEditor.FindState();
			state.Target = searchable;
			state.Options = searchable.Options;
			state.FirstSearch = searchable.FirstSearch;
			state.CurrentText = searchable.CurrentText;
			state.Moniker = searchable.DocumentMoniker;
			state.View = searchable.DocumentView;
			if (searchable.TargetSelection != null)
				state.Selection = searchable.TargetSelection.SelectionRectangle;
			ppunk = state;
			return VSConstants.S_OK;
		}

		int IVsFindTarget.GetMatchRect(RECT[] prc)
		{
			ISearchable searchable = GetCurrentSearchable();
			if (searchable == null)
				return VSConstants.E_NOTIMPL;

			// With no target selection an all-zero RECT is reported; prc is written without a null
			// check.
			RECT rect = new RECT();
			if (searchable.TargetSelection != null)
			{
				rect.top = searchable.TargetSelection.SelectionRectangle.Top;
				rect.left = searchable.TargetSelection.SelectionRectangle.Left;
				rect.bottom = searchable.TargetSelection.SelectionRectangle.Bottom;
				rect.right = searchable.TargetSelection.SelectionRectangle.Right;
			}

			prc[0] = rect;
			return VSConstants.S_OK;
		}

		int IVsFindTarget.GetProperty(uint propid, out object pvar)
		{
			// Property 1 is answered as false before any searchable lookup. Properties 3 and 4
			// both return the current text, and any id not listed leaves pvar null while still
			// returning S_OK.
			if (propid == 1u)
			{
				pvar = false;
				return VSConstants.S_OK;
			}

			pvar = null;
			ISearchable searchable = GetCurrentSearchable();
			if (searchable == null)
				return VSConstants.E_NOTIMPL;

			if (propid == 2u)
				pvar = string.Empty;
			else if (propid == 3u)
				pvar = searchable.CurrentText;
			else if (propid == 4u)
				pvar = searchable.CurrentText;
			else if (propid == 6u)
				pvar = true;

			return VSConstants.S_OK;
		}

		int IVsFindTarget.GetSearchImage(uint grfOptions, IVsTextSpanSet[] ppSpans, out IVsTextImage ppTextImage)
		{
			ppTextImage = null;
			return VSConstants.E_NOTIMPL;
		}

		int IVsFindTarget.MarkSpan(TextSpan[] pts)
		{
			return VSConstants.E_NOTIMPL;
		}

		int IVsFindTarget.NavigateTo(TextSpan[] pts)
		{
			return VSConstants.E_NOTIMPL;
		}

		int IVsFindTarget.NotifyFindTarget(uint notification)
		{
			return VSConstants.S_OK;
		}

		int IVsFindTarget.Replace(string pszSearch, string pszReplace, uint grfOptions, int fResetStartPoint, IVsFindHelper pHelper, out int pfReplaced)
		{
			pfReplaced = 0;

			return VSConstants.S_OK;
		}

		int IVsFindTarget.SetFindState(object pUnk)
		{
			return VSConstants.S_OK;
		}
		#endregion

		#endregion

	}
}
