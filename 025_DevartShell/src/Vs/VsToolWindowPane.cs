namespace Devart.Shell.Vs
{
	#region Using directives

	using System;
	using System.Runtime.InteropServices;
	using System.Text.RegularExpressions;

	using Microsoft.VisualStudio;
	using Microsoft.VisualStudio.OLE.Interop;
	using Microsoft.VisualStudio.TextManager.Interop;

	#endregion Using directives

	/// <summary>Represents the call-site object for ToolWindowPane derived object.</summary>
	public class VsToolWindowPane : Microsoft.VisualStudio.Shell.ToolWindowPane, IOleCommandTarget, IVsFindTarget
	{
		#region Protected Fields

		/// <summary>Provides access to the underlying object.</summary>
		protected IToolWindow toolWindow;
		/// <summary>
		/// When true, WM_CONTEXTMENU is swallowed before the hosted control sees it.
		/// </summary>
		protected bool blockContextMenu = true;

		private	VsDocumentEditor.FindContext findContext = new VsDocumentEditor.FindContext();

		#endregion Protected Fields

		public VsToolWindowPane()
			: base(null)
		{
		}


		protected override void Initialize()
		{
			// The tool window is matched by this pane's class GUID, so each derived pane class
			// needs the GUID its IToolWindow registers with. The lookup may yield null, which most
			// members guard against.
			toolWindow = ServiceManager.Windows.FindToolWindow(GetType().GUID);
			base.Initialize();
		}

		/// <summary>Gets the window handle of the pane.</summary>
		/// <value>Handle of the window that should be used for the pane.</value>
		public override System.Windows.Forms.IWin32Window Window
		{
			get
			{
				if (toolWindow != null)
				{
					try
					{
						System.Windows.Forms.Control ctl = toolWindow.HostedControl;
						if (ctl != null)
							return ctl;
					}
					catch
					{
					}
				}
				// A placeholder control is returned because VS requires a non-null window even
				// when the hosted control is absent or throws.
				return new System.Windows.Forms.Control();
			}
		}

		public override void OnToolWindowCreated()
		{
			base.OnToolWindowCreated();

			if (toolWindow != null)
			{
				Caption = ((Devart.Shell.IWindow)toolWindow).Caption;
				// Setting the frame and then restoring the original selected object lets the tool
				// window see its frame while its selection stays unchanged.
				object so = ((Devart.Shell.IWindow)toolWindow).SelectedObject;
				((Devart.Shell.IWindow)toolWindow).SelectedObject = this.Frame;
				((Devart.Shell.IWindow)toolWindow).SelectedObject = so;
				so = null;
			}
		}

		#region IOleCommandTarget Members

		protected override bool PreProcessMessage(ref System.Windows.Forms.Message m)
		{
			const int WM_CONTEXTMENU = 0x007B;

			if (m.Msg == WM_CONTEXTMENU && blockContextMenu)
			{
				return true;
			}

			// 0x100 is WM_KEYDOWN and 0x09 is Tab. With Ctrl (VK_CONTROL, VK_LCONTROL or
			// VK_RCONTROL) held, the message goes back unhandled so VS can process Ctrl+Tab.
			if (m.Msg == 0x100 && (int)m.WParam == 0x09)
			{
				if (((GetKeyState(17) & 0x8000) != 0) ||
					((GetKeyState(162) & 0x8000) != 0) ||
					((GetKeyState(163) & 0x8000) != 0))
					return false;
			}

			// Escape (0x1B) only reaches the hosted control if the base pane did not already
			// consume it.
			if (base.PreProcessMessage(ref m))
				return true;

			// Escape key should be processed by the hosted control.
			if (m.Msg == 0x100 && (int)m.WParam == 0x1B && toolWindow != null && toolWindow.HostedControl != null)
				return toolWindow.HostedControl.PreProcessMessage(ref m);

			return false;
		}

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		public static extern ushort GetKeyState(int virtKey);

		/// <summary>
		/// QueryStatus method implementation.
		/// </summary>
		/// <param name="pguidCmdGroup">An unique identifier of the command group</param>
		/// <param name="cCmds">The number of commands in the prgCmds array</param>
		/// <param name="prgCmds">A OLECMD structure that indicates the command for which status is being requested</param>
		/// <param name="pCmdText">A OLECMDTEXT structure in which to return name and/or status information of a single command. Can be NULL to indicate that the caller does not require this information.</param> 
		/// <returns>Return S_OK if this method implemented successfully. Otherwise returns error code.</returns>
		public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			// Without a hosted command target, the unknown-group result makes VS route the command
			// elsewhere.
			int result = VSConstants.OLECMDERR_E_UNKNOWNGROUP;

			IVsCommandService cs = ServiceManager.Commands as IVsCommandService;
			if (cs != null)
			{
				ICommandTarget ct = null;
				// toolWindow is checked for null, as in Window and
				// OnToolWindowCreated.
				if (toolWindow != null && toolWindow.IsControlCreated)
				{
					ct = toolWindow.HostedControl as ICommandTarget;
				}

				if (ct != null)
				{
					result = cs.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText, ct, null);
				}
			}

			return result;
		}

		/// <summary>
		/// Exec method implementation.
		/// </summary>
		/// <param name="pguidCmdGroup">An unique identifier of the command group</param>
		/// <param name="nCmdID">The command to be executed.</param>
		/// <param name="nCmdexecopt">Values taken from the OLECMDEXECOPT enumeration that describe how the object should execute the command.</param>
		/// <param name="pvaIn"> Pointer to a VARIANTARG structure containing input arguments. Can be NULL.</param>
		/// <param name="pvaOut">Pointer to a VARIANTARG structure to receive command output. Can be NULL.</param>
		/// <returns>If the method succeeds, it returns S_OK. Otherwise, it returns an error code.</returns>
		public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			int result	= VSConstants.OLECMDERR_E_UNKNOWNGROUP;
			IVsCommandService cs = ServiceManager.Commands as IVsCommandService;
			if (cs != null)
			{
				ICommandTarget ct = null;
				if (toolWindow != null && toolWindow.IsControlCreated)
				{
					ct = toolWindow.HostedControl as ICommandTarget;
				}

				if (ct != null)
				{
					result = cs.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, ct, null);
				}
			}

			return result;
		}

		#endregion IOleCommandTarget

		#region IVsFindTarget Members

		private ISearchable GetCurrentSearchable()
		{
			// Window returns the hosted control or a placeholder, so a null result here just means
			// the control does not provide search.
			ITextSearchProvider tsp = Window as ITextSearchProvider;
			if (tsp == null)
				return null;
			return tsp.SearchTarget as ISearchable;
		}


		int IVsFindTarget.Find(string pszSearch, uint grfOptions, int fResetStartPoint, IVsFindHelper pHelper, out uint pResult)
		{
			pResult = 0;

			ISearchable searchTarget = GetCurrentSearchable();
			if (searchTarget == null)
				return VSConstants.S_OK;

			// A change in search text or options restarts the search, so the next call performs a
			// fresh Find instead of FindNext.
			if (findContext.FindWhat != pszSearch || findContext.Options != grfOptions)
			{
				findContext.FindWhat = pszSearch;
				findContext.Options = grfOptions;
				searchTarget.FirstSearch = true;
			}

			bool result = false;
			if (fResetStartPoint == 0 && !searchTarget.FirstSearch)
			{
				result = searchTarget.FindNext();
			}
			else
			{
				uint dwOptions = grfOptions;
				TextSearchOptions options = TextSearchOptions.None;
				// The bits are __VSFINDOPTIONS flags mapped to TextSearchOptions. Wrap is always
				// added, whatever the caller sent.
				if ((dwOptions & 0x8) != 0)
					options |= TextSearchOptions.SearchBackwards;
				if ((dwOptions & 0x1) != 0)
					options |= TextSearchOptions.MatchCase;
				options |= TextSearchOptions.Wrap;
				if ((dwOptions & 0x400) != 0)
					options |= TextSearchOptions.DownwardsOnly;
				if ((dwOptions & 0x100) != 0)
					options |= TextSearchOptions.KeepSelection;
				if ((dwOptions & 0x200) != 0)
					options |= TextSearchOptions.ReverseStartPoint;

				if ((dwOptions & 0x2000) != 0)
					options |= TextSearchOptions.UseRegularExpressions;

				if ((dwOptions & 0x4) != 0)
					options |= TextSearchOptions.SearchHidden;

				if ((dwOptions & 0x10) != 0)
					options |= TextSearchOptions.SearchSelection;

				if ((dwOptions & 0x2) != 0)
					options |= TextSearchOptions.WholeWord;

				Regex regex = null;
				if ((options & TextSearchOptions.UseRegularExpressions) != 0)
					regex = new Regex(pszSearch);

				result = searchTarget.Find(pszSearch, options, regex);
			}

			if (result)
				pResult = 1;

			return VSConstants.S_OK;
		}

		int IVsFindTarget.GetCapabilities(bool[] pfImage, uint[] pgrfOptions)
		{
			ISearchable searchTarget = GetCurrentSearchable();
			if (searchTarget == null)
				return VSConstants.E_NOTIMPL;

			FindReplaceOperations findRepOps = searchTarget.SupportedOperations;
			// 0x7F plus the fixed flags advertise the basic find options; the search, replace,
			// regex and mark bits are added only when the target supports them.
			uint dwOps = 0x7F;

			dwOps |= 0x30500;
			dwOps |= 0x3000;

			if ((findRepOps & FindReplaceOperations.Search) != 0)
				dwOps |= 0x100000;
			if ((findRepOps & FindReplaceOperations.Replace) != 0)
				dwOps |= 0x200000;
			if ((findRepOps & FindReplaceOperations.RegularExpressions) != 0)
				dwOps |= 0xC00000;
			if ((findRepOps & FindReplaceOperations.Mark) != 0)
				dwOps |= 0x80000;

			if (pfImage != null)
				pfImage[0] = false;
			if (pgrfOptions != null)
				pgrfOptions[0] = dwOps;

			return VSConstants.S_OK;
		}

		int IVsFindTarget.GetCurrentSpan(TextSpan[] pts)
		{
			return VSConstants.E_NOTIMPL;
		}

		int IVsFindTarget.GetFindState(out object ppunk)
		{
			ppunk = null;

			ISearchable searchTarget = GetCurrentSearchable();
			if (searchTarget == null)
				return VSConstants.E_NOTIMPL;

			VsDocumentEditor.FindState state = new VsDocumentEditor.FindState();
			state.Target = searchTarget;
			state.Options = searchTarget.Options;
			state.FirstSearch = searchTarget.FirstSearch;
			state.CurrentText = searchTarget.CurrentText;
			state.Moniker = searchTarget.DocumentMoniker;
			state.View = searchTarget.DocumentView;
			if (searchTarget.TargetSelection != null)
				state.Selection = searchTarget.TargetSelection.SelectionRectangle;
			ppunk = state;

			return VSConstants.S_OK;
		}

		int IVsFindTarget.GetMatchRect(RECT[] prc)
		{
			ISearchable searchTarget = GetCurrentSearchable();
			if (searchTarget == null)
				return VSConstants.E_NOTIMPL;

			RECT rc = new RECT();
			if (searchTarget.TargetSelection != null)
			{
				rc.top = searchTarget.TargetSelection.SelectionRectangle.Top;
				rc.left = searchTarget.TargetSelection.SelectionRectangle.Left;
				rc.bottom = searchTarget.TargetSelection.SelectionRectangle.Bottom;
				rc.right = searchTarget.TargetSelection.SelectionRectangle.Right;
			}
			// The caller must pass at least one element. With no selection, an empty rectangle is
			// returned.
			prc[0] = rc;

			return VSConstants.S_OK;
		}

		int IVsFindTarget.GetProperty(uint propid, out object pvar)
		{
			// Property 1 is answered before the target check, so it succeeds even without a
			// searchable control.
			if (propid == 1)
			{
				pvar = false;
				return VSConstants.S_OK;
			}

			pvar = null;
			ISearchable searchTarget = GetCurrentSearchable();
			if (searchTarget == null)
				return VSConstants.E_NOTIMPL;

			if (propid == 2)
				pvar = string.Empty;
			else if (propid == 3)
				pvar = searchTarget.CurrentText;
			else if (propid == 4)
				pvar = searchTarget.CurrentText;
			else if (propid == 6)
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

		/// <summary>
		/// Replace reports nothing replaced and still returns success.
		/// </summary>
		int IVsFindTarget.Replace(string pszSearch, string pszReplace, uint grfOptions, int fResetStartPoint, IVsFindHelper pHelper, out int pfReplaced)
		{
			pfReplaced = 0;
			return VSConstants.S_OK;
		}

		int IVsFindTarget.SetFindState(object pUnk)
		{
			return VSConstants.S_OK;
		}

		#endregion IVsFindTarget
	}
}
