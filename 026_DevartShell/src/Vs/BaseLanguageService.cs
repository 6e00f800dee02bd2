/*
 * Hosts a text language inside the Visual Studio managed package framework. BaseLanguageService
 * gives each buffer a TextSource, hands each parse request to a TextAuthoringScope, and runs a
 * background thread that calls OnIdle through ServiceManager.SyncInvoke. TextAuthoringScope does
 * all its work in its constructor while the buffer is locked: it runs a check parse, builds a
 * completion list or a method tip, or matches braces, then reports outlining regions. Completion
 * results reach the editor through DeclarationList and MethodList, and both completion paths
 * replace the service's ImageList with the provider's images. Debugger queries rescan raw line
 * text with the buffer's scanner, and brace and parameter positions come from FindSymbol, which
 * walks the text stream one character at a time.
 */
using System;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.OLE.Interop;
using System.ComponentModel;
using System.Threading;
using Devart.Shell.LanguageService;
using Devart.Shell.UI;
using VelneNo.Styles;
using VelneNo.Syntax;
using VelneNo.Syntax.CodeCompletion;
using System.Collections;

namespace Devart.Shell.Vs
{
	using TextSpan = Microsoft.VisualStudio.TextManager.Interop.TextSpan;
	/// <summary>
	/// Base for a concrete language service; derived classes must implement OnSourceChanged.
	/// </summary>
	public abstract class BaseLanguageService : Microsoft.VisualStudio.Package.LanguageService
	{
		/// <summary>
		/// The base is sited before the idle thread starts, so the thread begins running while
		/// construction is still under way, before any derived constructor body has finished.
		/// </summary>
		public BaseLanguageService(Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
			base.SetSite(serviceProvider);

			idleThread = new Thread(new ThreadStart(BackgroundWorker));
			idleThread.Start();
		}

		/// <summary>
		/// The idle thread is ended and joined before base disposal, so no further OnIdle call is
		/// queued through SyncInvoke once the service is torn down; clearing the field makes a
		/// second Dispose skip this step.
		/// </summary>
		public override void Dispose()
		{
			if (idleThread != null)
			{
				idleThread.Abort();
				idleThread.Join();
				idleThread = null;
			}

			base.Dispose();
		}

		private Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider = null;
		private ImageList imageList = null;
		/// <summary>
		/// Runs BackgroundWorker from construction until Dispose; null after Dispose.
		/// </summary>
		private Thread idleThread;

		/// <summary>
		/// A virtual method that raises a source-changed notification.
		/// </summary>
		/// <param name="oldSource">The previous source</param>
		/// <param name="newSource">The current source</param>
		public abstract void OnSourceChanged(ISource oldSource, ISource newSource);

		/// <summary>
		/// Falls back lazily to the shared ServiceManager image list. Completion and method tip
		/// requests overwrite it with the provider's images, so after one of them the value is that
		/// provider's list; setting null brings back the lazy fallback on the next read.
		/// </summary>
		public ImageList ImageList
		{
			get
			{
				if (imageList == null)
					imageList = ServiceManager.Images.ImageList;
				return imageList;
			}
			set
			{
				imageList = value;
			}
		}

		/// <summary>
		/// Uses this service's list whenever one is available and only otherwise defers to the base
		/// image list.
		/// </summary>
		public override ImageList GetImageList()
		{
			if (ImageList != null)
				return ImageList;

			return base.GetImageList();
		}

		public override string Name
		{
			get
			{
				// The empty name is also what GetLanguagePreferences passes to LanguagePreferences
				// along with the type's GUID.
				return string.Empty;
			}
		}

		/// <summary>
		/// Builds a new preferences object on every call. The assignments come after Init, so they
		/// override whatever Init loaded for these fields: code sense after a 500 ms delay, a 1000
		/// ms region limit, and two-column indentation with spaces instead of tabs.
		/// </summary>
		public override LanguagePreferences GetLanguagePreferences()
		{
			LanguagePreferences result = new LanguagePreferences(Site,
				GetType().GUID, Name);
			result.Init();
			result.EnableCodeSense = true;
			result.EnableQuickInfo = true;
			result.AutoOutlining = true;
			result.CodeSenseDelay = 500;
			result.EnableFormatSelection = true;
			result.EnableMatchBraces = true;
			result.EnableMatchBracesAtCaret = true;
			result.EnableShowMatchingBrace = true;
			result.MaxRegionTime = 1000;
			result.ParameterInformation = true;
			result.EnableAsyncCompletion = true;
			result.TabSize = 2;

			result.InsertTabs = false;

			return result;
		}


		/// <summary>
		/// The navigation bar is created only for TextSource sources, and only when the
		/// EditorLangPreferences stored on the buffer enable it; otherwise null is returned and no
		/// bar is shown.
		/// </summary>
		public override TypeAndMemberDropdownBars CreateDropDownHelper(IVsTextView forView)
		{
			TextSource source = GetSource(forView) as TextSource;
			if (source == null)
				return null;

			EditorLangPreferences options = (EditorLangPreferences)VsHelper.GetUserData(source.GetTextLines(), Constants.GuidLangProperties);

			if (!options.ShowNavigationBar)
				return null;

			return new DropDownHelper(forView, this);
		}


		public override Source CreateSource(IVsTextLines buffer)
		{
			// Each buffer gets a TextSource wired to the colorizer that GetColorizer returns for
			// that buffer.
			return new TextSource(this, buffer, GetColorizer(buffer));
		}


		public override AuthoringScope ParseSource(ParseRequest req)
		{
			// All parsing happens in the TextAuthoringScope constructor, so this call does the
			// whole job synchronously for the request.
			return new TextAuthoringScope(req, this);
		}


		/// <summary>
		/// Refreshes the F1 help keywords. The old keywords are removed before Update runs, because
		/// Update rebuilds the Keywords list and the previous values could no longer be found to
		/// remove. Dynamic keywords are added with the F1 lookup usage and all others with plain
		/// lookup.
		/// </summary>
		public override void UpdateLanguageContext(
			LanguageContextHint hint,
			IVsTextLines buffer,
			TextSpan[] ptsSelection,
			IVsUserContext context)
		{
			// Buffers that have no help context provider under GuidSource leave the context
			// unchanged.
			IHelpContextProvider helpContextProvider = VsHelper.GetUserData(buffer,
				Constants.GuidSource) as IHelpContextProvider;

			if (helpContextProvider != null)
			{
				// Cleanup context                   
				foreach (HelpKeyword item in helpContextProvider.HelpContext.Keywords)
					context.RemoveAttribute("keyword", item.Value);

				helpContextProvider.HelpContext.IsDirty = true;
				helpContextProvider.HelpContext.Update();

				foreach (HelpKeyword item in helpContextProvider.HelpContext.Keywords)
				{
					VSUSERCONTEXTATTRIBUTEUSAGE usage;
					if (item.Usage == HelpKeywordUsage.Dynamic)
						usage = VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_LookupF1;
					else
						usage = VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_Lookup;

					context.AddAttribute(usage, "keyword", item.Value);
				}
			}
		}


		#region Background worker
		/// <summary>
		/// Matches OnIdle's signature so the call can be marshalled through Invoke with a boxed
		/// argument array.
		/// </summary>
		private delegate void IdleProc(bool periodic);

		/// <summary>
		/// Every 200 ms calls OnIdle(true) on the thread that owns SyncInvoke, skipping the call
		/// while that object reports itself disposed. SyncInvoke is read once, so when it is null
		/// the thread exits at once. COM exceptions, thrown directly or wrapped as an inner
		/// exception, are ignored and the loop goes on; any other exception is reported and ends
		/// the thread.
		/// </summary>
		public void BackgroundWorker()
		{
			IdleProc idleProc = new IdleProc(OnIdle);
			object[] args = new object[] { true };

			ISynchronizeInvokeEx syncInvoke = ServiceManager.SyncInvoke;
			while (syncInvoke != null)
			{
				Thread.Sleep(200);

				try
				{
					if (!syncInvoke.IsDisposed)
						syncInvoke.Invoke(idleProc, args);
				}
				catch (System.Runtime.InteropServices.COMException)
				{
					//DTE is not ready, ignore this exception
				}
				catch (Exception exc)
				{
					if (exc.InnerException is System.Runtime.InteropServices.COMException)
						continue;

					ServiceManager.HandleException(this, exc);
					return;
				}
			}
		}


		/// <summary>
		/// A LastParseTime of int.MaxValue on the last active view's source is reset to zero before
		/// the base idle handling runs.
		/// </summary>
		public override void OnIdle(bool periodic)
		{
			Source source = GetSource(LastActiveTextView);
			if (source != null && source.LastParseTime == 0x7FFFFFFF)
				source.LastParseTime = 0;
			base.OnIdle(periodic);
		}
		#endregion

		#region acquire Microsoft.VisualStudio.Shell.Interop.IVsLanguageInfo

		/// <summary>
		/// Asks the buffer's ISource for the language at a position passed as Point(column, line).
		/// A missing source or an empty GUID gives E_FAIL, and the out value is then Guid.Empty.
		/// </summary>
		public override int GetLanguageID(
			IVsTextBuffer pBuffer,
			int iLine,							// [in] 0-based line at which to determine language
			int iCol,							// [in] 0-based column at which to determine language
			out Guid pguidLanguageID)			// [out] GUID of the language at that position
		{
			pguidLanguageID = Guid.Empty;

			if (pBuffer == null)
				return VSConstants.E_INVALIDARG;

			ISource source = VsHelper.GetUserData(pBuffer,
				Constants.GuidSource) as ISource;

			if (source == null)
				return VSConstants.E_FAIL;

			pguidLanguageID = source.GetLanguageId(new System.Drawing.Point(iCol, iLine));
			if (pguidLanguageID == Guid.Empty)
				return VSConstants.E_FAIL;

			return VSConstants.S_OK;
		}


		/// <summary>
		/// Collects the text of every identifier token in cLines lines starting at iLine, in order
		/// and with duplicates kept, and returns them through a VsStringEnumerator. The scanner
		/// state is carried from line to line, so a token the scanner continues across a line break
		/// is read with the right state.
		/// </summary>
		public override int GetProximityExpressions(
			IVsTextBuffer pBuffer,
			int iLine,							// [in] 0-based starting line
			int col,							// [in] 0-based starting column
			int cLines,							// [in] number of lines to begin search through
			out IVsEnumBSTR ppEnum)				// [out] returned strings
		{
			ppEnum = null;

			if (pBuffer == null)
				return VSConstants.E_INVALIDARG;

			ISource source = VsHelper.GetUserData(pBuffer,
				Constants.GuidSource) as ISource;

			if (source == null)
				return VSConstants.E_FAIL;

			ArrayList resultList = new ArrayList();
			int hr;
			int state = 0;

			IScanner scanner = GetScanner(pBuffer as IVsTextLines);
			for (int line = 0; line < cLines; line++)
			{
				int length = 0;
				hr = pBuffer.GetLengthOfLine(iLine + line, out length);

				string text;

				hr = (pBuffer as IVsTextLines).GetLineText(iLine + line, 0, iLine + line, length, out text);

				scanner.SetSource(text, 0, iLine);

				TokenInfo tokenInfo = new TokenInfo();
				while (scanner.ScanTokenAndProvideInfoAboutIt(tokenInfo, ref state))
					if (tokenInfo.Type == TokenType.Identifier)
					{
						// Token indexes are inclusive, so the end column is EndIndex + 1; for an
						// identifier at columns 4 to 6 this reads columns 4 up to 7.
						hr = (pBuffer as IVsTextLines).GetLineText(iLine + line,
							tokenInfo.StartIndex, iLine + line, tokenInfo.EndIndex + 1, out text);

						resultList.Add(text);
					}
			}

			ppEnum = new VsStringEnumerator(resultList);

			return VSConstants.S_OK;
		}


		/// <summary>
		/// The source first adjusts the requested span; a false result gives S_FALSE. An
		/// IDebugDocument must also be stored on the buffer. The adjusted line is then scanned, and
		/// a line with only comments and whitespace gives E_FAIL. If the source left a zero-width
		/// span, the breakpoint covers the first to the last code token: for "  x = 1; // c", where
		/// the scanner reports x, =, 1 and ; as code, that is columns 2 to 8.
		/// </summary>
		public override int ValidateBreakpointLocation(
			IVsTextBuffer pBuffer,
			int iLine,							// [in] 0-based starting line
			int iCol,							// [in] 0-based starting column
			TextSpan[] pCodeSpan)				// [out] adjusted breakpoint location
		{
			if (pBuffer == null)
				return VSConstants.E_INVALIDARG;

			ISource source = VsHelper.GetUserData(pBuffer,
				Constants.GuidSource) as ISource;

			if (source == null)
				return VSConstants.E_FAIL;

			IDebugDocument document = VsHelper.GetUserData(pBuffer,
				typeof(IDocument).GUID) as IDebugDocument;

			if (document == null)
				return VSConstants.E_FAIL;

			Devart.Shell.TextSpan span = new Devart.Shell.TextSpan(iCol, iLine, 0, 0);
			if (!source.ValidateBreakpoint(ref span))
				return VSConstants.S_FALSE;

			// From here on the line the source chose is used, which can differ from the one
			// requested.
			iLine = span.Top;

			int hr;
			int size = 0;
			hr = pBuffer.GetLengthOfLine(iLine, out size);

			string text;
			hr = (pBuffer as IVsTextLines).GetLineText(iLine, 0, iLine, size, out text);

			bool noTokens = true;
			IScanner scanner = GetScanner(pBuffer as IVsTextLines);
			scanner.SetSource(text, 0, iLine);

			int state = 0;
			int minTokenStart = -1;
			int maxTokenEnd = 0;

			TokenInfo tokenInfo = new TokenInfo();
			while (scanner.ScanTokenAndProvideInfoAboutIt(tokenInfo, ref state))
				if (tokenInfo.Type != TokenType.Comment &&
					tokenInfo.Type != TokenType.WhiteSpace)
				{
					noTokens = false;
					maxTokenEnd = tokenInfo.EndIndex + 1; // +1 because EndIndex is end of char interval

					if (minTokenStart == -1)
						minTokenStart = tokenInfo.StartIndex;
				}

			if (noTokens)
				return VSConstants.E_FAIL;
			else
			{
				// A non-empty span from the source is used unchanged, across however many lines it
				// covers.
				if (span.Left == span.Right)
				{
					pCodeSpan[0].iStartIndex = minTokenStart;
					pCodeSpan[0].iEndIndex = maxTokenEnd;
					pCodeSpan[0].iStartLine = pCodeSpan[0].iEndLine = iLine;
				}
				else
				{
					pCodeSpan[0].iStartLine = span.Top;
					pCodeSpan[0].iStartIndex = span.Left;
					pCodeSpan[0].iEndLine = span.Bottom;
					pCodeSpan[0].iEndIndex = span.Right;
				}
			}

			return VSConstants.S_OK;
		}

		#endregion
	}


	/// <summary>
	/// A forward cursor over a list of strings for the debugger. Clone shares the same list and
	/// starts at the beginning, not at this cursor's position.
	/// </summary>
	public class VsStringEnumerator:IVsEnumBSTR
	{
		private ArrayList list;
		private int current = 0;

		public VsStringEnumerator(ArrayList list)
		{
			this.list = list;
		}

		public int Clone(out IVsEnumBSTR ppEnum)
		{
			ppEnum = new VsStringEnumerator(list);
			return VSConstants.S_OK;
		}

		public int GetCount(out uint pceltCount)
		{
			pceltCount = (uint)list.Count;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Copies up to celt strings. With three items and the cursor at 0, Next(2) fetches 2 and
		/// returns S_OK, the next Next(2) fetches 1 and returns S_FALSE, and a further call returns
		/// E_FAIL because the cursor is already at the end.
		/// </summary>
		public int Next(uint celt, string[] rgelt, out uint pceltFetched)
		{
			pceltFetched = 0;
			if (current >= list.Count)
				return VSConstants.E_FAIL;
			for (int i = 0; i < celt && current < list.Count; i++, current++)
			{
				rgelt[i] = (string)list[current];
				pceltFetched++;
			}
			return (pceltFetched == celt) ? VSConstants.S_OK : VSConstants.S_FALSE;
		}

		public int Reset()
		{
			current = 0;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Gives E_FAIL only when the cursor is already at the end. Otherwise it advances, possibly
		/// past Count, and returns S_FALSE when it reaches or passes the end; any later Next then
		/// returns E_FAIL.
		/// </summary>
		public int Skip(uint celt)
		{
			if (current >= list.Count)
				return VSConstants.E_FAIL;
			current += (int)celt;
			return (current < list.Count) ? VSConstants.S_OK : VSConstants.S_FALSE;
		}
	}


	public partial class DeclarationList : Declarations
	{
		private Microsoft.VisualStudio.Package.LanguageService ls;
		private ICodeCompletionProvider provider;
		/// <summary>
		/// True only while OnCommit runs, including during the base commit, and cleared in the
		/// finally block even if that throws.
		/// </summary>
		private bool isCommiting;

		public DeclarationList(ICodeCompletionProvider provider, Microsoft.VisualStudio.Package.LanguageService ls)
		{
			this.provider = provider;
			this.ls = ls;
		}

		/// <summary>
		/// A null provider behaves as an empty list, and the index checks in the getters below rely
		/// on this count.
		/// </summary>
		public override int GetCount()
		{
			return (provider == null)? 0 : provider.Count;
		}

		/// <summary>
		/// Out-of-range indexes return an empty string, or -1 for a glyph, instead of throwing.
		/// </summary>
		public override string GetDescription(int index)
		{
			if (index < 0 || index >= GetCount())
				return String.Empty;

			return (provider[index] as IListMember).Description;
		}

		public override string GetDisplayText(int index)
		{
			if (index < 0 || index >= GetCount())
				return String.Empty;

			return (provider[index] as IListMember).DisplayText;
		}

		public override int GetGlyph(int index)
		{
			if (index < 0 || index >= GetCount())
				return -1;

			return (provider[index] as IListMember).ImageIndex;
		}

		public override string OnCommit(
			IVsTextView textView,
			string textSoFar,
			char commitCharacter,
			int index,
			ref TextSpan initialExtent)
		{
			// Set before the try so that the finally block always clears it.
			isCommiting = true;

			string result = "";
			try
			{
				// A space commits only when the Text option CommittedBySpace is set. Otherwise the
				// completion list is closed and the typed text is kept.
				if (commitCharacter == ' ' &&
				 !(bool)ServiceManager.Options.GetValue("Text", "CommittedBySpace"))
				{
					// If commit happens on <space>, it shouldn't committed
					ls.GetSource(textView).DismissCompletor();
					result = textSoFar;
				}
				else
				{
					result = base.OnCommit(textView, textSoFar, commitCharacter, index,
						ref initialExtent);

					// Enter adds a line break only when the commit left exactly the typed text and
					// BreakAfterCommit is on: typing "select" in full and pressing Enter gives
					// "select" plus a new line, while "sel" completed to "select" gets no break.
					if (commitCharacter == '\r')
					{
						if(textSoFar == result &&
							(bool)ServiceManager.Options.GetValue("Text", "BreakAfterCommit"))

							result += Environment.NewLine;
					}
				}
			}
			finally
			{
				isCommiting = false;
			}

			return result;
		}
	}


	/// <summary>
	/// Parameter tip data over a completion provider. MethodName reads item 0, so it needs a
	/// non-empty provider; GetMethodTip only builds a MethodList when the provider has items.
	/// </summary>
	public class MethodList : Methods
	{
		public MethodList(ICodeCompletionProvider provider)
		{
			this.provider = provider;
		}

		ICodeCompletionProvider provider;

		internal string MethodName
		{
			get
			{
				return (provider[0] as Devart.Shell.Repository.IDeclaration).Name;
			}
		}


		public override int GetCount()
		{
			return (provider == null) ?0:provider.Count;
		}

		public override string GetDescription(int index)
		{
			
			return string.Empty;
		}

		public override string GetName(int index)
		{
			// The display name is produced by the declaration's own GetInfoText with the given
			// format string.
			return (provider[index] as Devart.Shell.Repository.IDeclaration).GetInfoText("%r %n");
		}

		/// <summary>
		/// When the member has a DataType, the first entry of Parameters is not counted, and
		/// GetParameterInfo shifts the index by one to match: with DataType "int" and three entries
		/// the count is 2, and parameter 0 reads entry 1.
		/// </summary>
		public override int GetParameterCount(int index)
		{
			IListMember listMember = (IListMember)provider[index];
			return (string.IsNullOrEmpty(listMember.DataType)) ?
				listMember.Parameters.Count :
				listMember.Parameters.Count - 1;
		}

		public override void GetParameterInfo(int index, int parameter, out string name, out string display, out string description)
		{
			IListMember listMember = (IListMember)provider[index];
			if (!string.IsNullOrEmpty(listMember.DataType))
				parameter++;

			IParameterMember parameterMember = listMember.Parameters[parameter];
					name = parameterMember.Name;
					display = parameterMember.Name + " " + parameterMember.DataType;
					// A qualifier is prefixed, so qualifier "out", name "x" and type "int" display
					// as "out x int".
					if (!string.IsNullOrEmpty(parameterMember.Qualifier))
						display = parameterMember.Qualifier + " " + display;
					description = parameterMember.Description;
		}

		public override string GetType(int index)
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Answers one parse request. The constructor does all the work, and the overrides below only
	/// return what it stored.
	/// </summary>
	public class TextAuthoringScope : AuthoringScope
	{
		public TextAuthoringScope(ParseRequest req, Microsoft.VisualStudio.Package.LanguageService ls)
		{
			// Starts as an empty list; a completion request that yields nothing replaces it with
			// null.
			declarations = new DeclarationList(null, ls);

			int hr = req.View.GetBuffer(out textLines);
			// The buffer stays locked for the whole constructor and is unlocked in the finally
			// block, including after the early return when the buffer has no source.
			textLines.LockBufferEx(0);

			try
			{
				source = VsHelper.GetUserData(textLines, Constants.GuidSource) as ISource;
				if (source == null)
					return;

				this.request = req;
				// Locking the source serializes this work with other code that locks the same
				// source, such as GetDataTipText.
				lock (source)
				{
					// Only the check, completion, method tip and brace reasons do any work here;
					// every other reason goes straight on to outlining.
					switch (req.Reason)
					{
						case ParseReason.None:
							break;
						case ParseReason.Check:
							{
								source.Parse();
								break;
							}
						case ParseReason.MemberSelect:
						case ParseReason.DisplayMemberList:
						case ParseReason.CompleteWord:
							{
								declarations = GetDeclarationList(req, ls);
								break;
							}

						case ParseReason.MethodTip:
							{
								GetMethodTip(req, ls);
								break;
							}
						case ParseReason.MatchBraces:
						case ParseReason.HighlightBraces:
							{
								GetMatchBraces(req);
								break;
							}
						case ParseReason.Autos:
							break;
						case ParseReason.CodeSpan:
							break;
						case ParseReason.QuickInfo:
							break;
						case ParseReason.Goto:
							break;
						case ParseReason.MemberSelectAndHighlightBraces:
							break;
						default:
							break;
					}

					// Hidden regions processing
					if (req.Sink != null && req.Sink.HiddenRegions)
					{
						// Outlining runs for any reason, provided the sink asks for hidden regions
						// and the buffer's options enable region processing.
						EditorLangPreferences options = (EditorLangPreferences)VsHelper.GetUserData(textLines, Constants.GuidLangProperties);
						if (options.ProcessRegions)
						{
							CheckNodeForOutlining(((IOutline)source).Root, req.Sink);
							req.Sink.ProcessHiddenRegions = true;
						}
					}

				}
			}

			catch (Exception exc)
			{
				// Exceptions are reported and not rethrown, so the scope still returns with
				// whatever was built before the failure.
				ServiceManager.HandleException(this, exc);
			}
			finally
			{
				textLines.UnlockBufferEx(0);
			}
		}

		/// <summary>
		/// Walks the outline tree depth first. A node flagged for outlining becomes a collapsible,
		/// expanded, client-controlled region whose banner is its Outline_Text attribute or "...".
		/// The region starts at the Declaration_Scope attribute's position (X as column, Y as line)
		/// when present, else at the node's top left, and always ends at the node's bottom right.
		/// Children are visited whether or not the parent was flagged.
		/// </summary>
		private void CheckNodeForOutlining(IOutlineNode node, AuthoringSink sink)
		{
			ISyntaxNode syntaxNode = (ISyntaxNode)node;
			if((syntaxNode.Options & SyntaxNodeOptions.Outlining) != 0)
			{
				NewHiddenRegion hr = new NewHiddenRegion();
				ISyntaxAttribute attr = syntaxNode.FindAttribute("Outline_Text");
				hr.pszBanner = (attr != null) ? attr.Value.ToString() : "...";
				hr.iType = (int)HIDDEN_REGION_TYPE.hrtCollapsible;
				hr.dwBehavior = (uint)HIDDEN_REGION_BEHAVIOR.hrbClientControlled;
				hr.dwState = (uint)HIDDEN_REGION_STATE.hrsExpanded;
				hr.dwClient = IntPtr.Zero;

				attr = syntaxNode.FindAttribute("Declaration_Scope");
				if (attr != null)
				{
					hr.tsHiddenText.iStartIndex = attr.Position.X;
					hr.tsHiddenText.iStartLine = attr.Position.Y;
				}
				else
				{
					hr.tsHiddenText.iStartIndex = node.TextSpan.Left;
					hr.tsHiddenText.iStartLine = node.TextSpan.Top;
				}

				hr.tsHiddenText.iEndIndex = node.TextSpan.Right;
				hr.tsHiddenText.iEndLine = node.TextSpan.Bottom;

				
				sink.AddHiddenRegion(hr);
			}

			if (node.HasChildren)
			{
				foreach (IOutlineNode child in node.Nodes)
					CheckNodeForOutlining(child, sink);
			}
		}


		private ISource source;
		private DeclarationList declarations;
		private IVsTextLines textLines;
		private ParseRequest request;
		/// <summary>
		/// Starts as an empty list, so GetMethods reports no methods until a method tip request
		/// replaces it.
		/// </summary>
		private MethodList methods = new MethodList(null);

		/// <summary>
		/// Locks the source, or this scope when there is none. The span is filled only when the
		/// source returns one, but the tip text is returned either way.
		/// </summary>
		public override string GetDataTipText(int line, int col, out TextSpan span)
		{
			// A buffer without a source gets no tip, as a source without a moniker does.
			lock ((object)source ?? this)
			{
				if (source != null && !string.IsNullOrEmpty(source.Moniker))
				{
					Devart.Shell.TextSpan textSpan;
					string tipText = source.GetTipText(new Point(col, line), out textSpan);

					span = new TextSpan();

					if (textSpan != null)
					{
						span.iStartLine = textSpan.Top;
						span.iStartIndex = textSpan.Left;
						span.iEndLine = textSpan.Bottom;
						span.iEndIndex = textSpan.Right;
					}

					return tipText;
				}
				span = new TextSpan();
				return "";
			}
		}


		public override Declarations GetDeclarations(IVsTextView view, int line, int col,
			TokenInfo info, ParseReason reason)
		{
			// Returns the list built in the constructor; the position and reason passed in are not
			// used.
			return declarations;
		}

		public override Methods GetMethods(int line, int col, string name)
		{	
			return methods;
		}

		public override string Goto(VSConstants.VSStd97CmdID cmd, IVsTextView textView, int line, int col, out TextSpan span)
		{
			// Go-to requests return no text and an empty span.
			span = new TextSpan();
			return string.Empty;
		}

		/// <summary>
		/// Parses afresh, then asks the lexer for completion at (column, line): a CompleteWord
		/// request uses ByWord and the member reasons use ByPoint. Returns null unless the result
		/// should be shown and has items; on success it also sets the service's images to the
		/// provider's.
		/// </summary>
		private DeclarationList GetDeclarationList(ParseRequest req, Microsoft.VisualStudio.Package.LanguageService ls)
		{
			DeclarationList declList = null;
			Point position = new Point(req.Col, req.Line);

			source.Parse();
			CodeCompletionArgs args = new CodeCompletionArgs();
			args.CompletionType = (req.Reason == ParseReason.CompleteWord)?CodeCompletionType.ByWord: CodeCompletionType.ByPoint;
			(source.Lexer as ISyntaxParser).CodeCompletion(req.Text, null, position, args);

			if (args.NeedShow && args.Provider != null && args.Provider.Count > 0)
			{
				declList = new DeclarationList(args.Provider, ls);

				((BaseLanguageService)ls).ImageList = args.Provider.Images;
			}

			return declList;
		}

		/// <summary>
		/// Starts one column left of the caret. For "f(a[1])" with the caret after "]" (column 6),
		/// the backward search starts on "]" at column 5, which fixes the kind to square brackets
		/// without counting as nesting, and stops at "[" at column 3. The forward search from there
		/// finds "]" at column 5, and both one-character spans go to MatchPair. The shared
		/// targetSymbolIndex keeps the second search on the same bracket kind, and each search
		/// examines at most 1000 characters.
		/// </summary>
		private void GetMatchBraces(ParseRequest req)
		{
			int targetSymbolIndex = -1;
			char[] openBraces = new char[] { '(', '{', '[' };
			char[] closeBraces = new char[] { ')', '}', ']' };

			TextSpan openSpan = new TextSpan();
			TextSpan closeSpan = new TextSpan();
			openSpan.iStartLine = req.Line;
			openSpan.iStartIndex = req.Col - 1;

			if (FindSymbol(ref openSpan.iStartLine, ref openSpan.iStartIndex,
				openBraces, closeBraces, 0, 1000, true, ref targetSymbolIndex))
			{

				closeSpan.iStartLine = openSpan.iStartLine;
				closeSpan.iStartIndex = openSpan.iStartIndex;

				if (FindSymbol(ref closeSpan.iStartLine, ref closeSpan.iStartIndex,
					closeBraces, openBraces, 0, 1000, false, ref targetSymbolIndex))
				{
					openSpan.iEndLine = openSpan.iStartLine;
					closeSpan.iEndLine = closeSpan.iStartLine;

					openSpan.iEndIndex = openSpan.iStartIndex + 1;
					closeSpan.iEndIndex = closeSpan.iStartIndex + 1;

					req.Sink.MatchPair(openSpan, closeSpan, 0);
				}
			}
		}

		/// <summary>
		/// Requests parameter completion and, when there is a result, replaces the method list and
		/// images. It then finds the nearest "(" backward from the character before the caret and
		/// its partner ")", and reports the name span from "(" to ")", the start of the parameters,
		/// each comma before the ")" and the end of the parameters, all as zero-width spans at
		/// character positions.
		/// </summary>
		private void GetMethodTip(ParseRequest req, Microsoft.VisualStudio.Package.LanguageService ls)
		{
			Point position = new Point(req.Col, req.Line);
			CodeCompletionArgs args = new CodeCompletionArgs();
			args.CompletionType = CodeCompletionType.MetodParameters;
			(source.Lexer as ISyntaxParser).CodeCompletion(req.Text, null, position, args);

			if (args.NeedShow && args.Provider != null && args.Provider.Count > 0)
			{
				int targetSymbolIndex;
				methods = new MethodList(args.Provider);
				((BaseLanguageService)ls).ImageList = args.Provider.Images;

				TextSpan startSpan = new TextSpan();
				TextSpan endSpan = new TextSpan();
				// Each search array below holds one character, so index 0 is the only kind to
				// match.
				targetSymbolIndex = 0;

				#region find '(' token

				TextSpan openSpan = new TextSpan(); //existing '('
				TextSpan closeSpan = new TextSpan(); //existing ')'
				TextSpan tempSpan = new TextSpan();

				openSpan.iStartLine = req.Line;
				openSpan.iStartIndex = req.Col - 1;

				if (FindSymbol(ref openSpan.iStartLine, ref openSpan.iStartIndex,
						new char[] { '(' }, new char[] { ')' }, 0, 1000, true, ref targetSymbolIndex))
				{
					openSpan.iEndLine = openSpan.iStartLine;
					openSpan.iEndIndex = openSpan.iStartIndex;

					#region find ')'  token

					closeSpan.iStartLine = openSpan.iStartLine;
					closeSpan.iStartIndex = openSpan.iStartIndex;

					FindSymbol(ref closeSpan.iStartLine, ref closeSpan.iStartIndex,
						new char[] { ')' }, new char[] { '(' }, 0, 1000,
						false, ref targetSymbolIndex);

					closeSpan.iEndLine = closeSpan.iStartLine;
					closeSpan.iEndIndex = closeSpan.iStartIndex;

					#endregion

					startSpan.iStartLine = openSpan.iStartLine;
					startSpan.iStartIndex = openSpan.iStartIndex;
					startSpan.iEndLine = closeSpan.iEndLine;
					startSpan.iEndIndex = closeSpan.iEndIndex;

					req.Sink.StartName(startSpan, methods.MethodName);
					req.Sink.StartParameters(openSpan);

					#region processing ','
					tempSpan.iStartLine = openSpan.iStartLine;
					tempSpan.iStartIndex = openSpan.iStartIndex;

					while (FindSymbol(ref tempSpan.iStartLine, ref tempSpan.iStartIndex,
							new char[] { ',' }, /* no matches */ null, 0, 1000,
							false, ref targetSymbolIndex))
					{
						if (tempSpan.iStartLine > closeSpan.iEndLine ||
							(tempSpan.iStartLine == closeSpan.iEndLine &&
							tempSpan.iStartIndex > closeSpan.iEndIndex))
						{
							break;
						}

						tempSpan.iEndLine = tempSpan.iStartLine;
						tempSpan.iEndIndex = tempSpan.iStartIndex;
						req.Sink.NextParameter(tempSpan);
						// Moves past the comma just reported so the next search does not find it
						// again.
						tempSpan.iStartIndex++;
					}
					#endregion

					req.Sink.EndParameters(closeSpan);
				} // end of if token '(' found

				#endregion
			}
		}

		/// <summary>
		/// Steps through the text stream from (line, col), forward or backward, reading one UTF-16
		/// character per step into a small unmanaged buffer while the stream is locked. It returns
		/// true on reaching a character of the target kind with no pending nesting, and on return
		/// line and col hold the position where the walk stopped. maxSymbols caps the characters
		/// examined, with 0 meaning no cap; any exception ends the search with the result found so
		/// far.
		/// </summary>
		private bool FindSymbol(ref int line, ref int col, char[] symbols,
			char[] matchSymbols, int skips, int maxSymbols, bool searchBackward,
			ref int targetSymbolIndex)
		{
			int hr;
			IVsTextStream textStream = textLines as IVsTextStream;
			if (textStream == null)
				return false;

			int idx;
			int step = searchBackward ? -1 : 1;
			bool found = false;
			IntPtr tempBuf = Marshal.AllocHGlobal(4);

			hr = textStream.LockBuffer();
			if (hr < 0)
				return false;

			try
			{
				//get stream position
				hr = textStream.GetPositionOfLineIndex(line, col, out idx);
				Marshal.ThrowExceptionForHR(hr);

				int streamSymbols;
				hr = textStream.GetSize(out streamSymbols);
				Marshal.ThrowExceptionForHR(hr);

				// A partner character at the start is not counted as a nesting level, because the
				// search normally starts on the brace the caller already holds. For example, a
				// forward search from "(" for ")" over "(a(b))" skips the inner pair and stops at
				// the last ")".
				bool foundFirst = true;
				while (idx >= 0 && idx < streamSymbols)
				{
					hr = textStream.GetStream(idx, 1, tempBuf);
					if (hr < 0)
					{
						break;
					}
					// Reads the two bytes that GetStream wrote as one character.
					char ch = (char)Marshal.ReadInt16(tempBuf);

					int symbolIndex;

					if (GetSymbolIndex(ch, symbols, out symbolIndex))
					{
						// A targetSymbolIndex of -1 means any symbol in the set may match, and the
						// first bracket met, here or in matchSymbols below, fixes which bracket kind
						// is being paired. The caller passes that index into the second search so
						// the partner search looks for the same kind.
						if (targetSymbolIndex == -1)
							targetSymbolIndex = symbolIndex;

						if (targetSymbolIndex == symbolIndex)
						{
							if (skips > 0)
								skips--;
							else
							{
								found = true;
								break;
							}
						}
					}
					else if (GetSymbolIndex(ch, matchSymbols, out symbolIndex))
					{
						if (targetSymbolIndex == -1)
							targetSymbolIndex = symbolIndex;
						if (targetSymbolIndex == symbolIndex)
						{
							if (!foundFirst) skips++;
						}
					}

					// The pre-decrement counts the current character, so a limit of 1000 examines
					// exactly 1000 characters.
					if (maxSymbols > 0 && --maxSymbols == 0)
					{
						break;
					}
					foundFirst = false;
					idx += step;
				}

				// Turns the final stream position back into the line and column that the caller
				// receives through its ref arguments.
				hr = textStream.GetLineIndexOfPosition(idx, out line, out col);
				Marshal.ThrowExceptionForHR(hr);

			}
			catch { }
			finally
			{
				hr = textStream.UnlockBuffer();
				Marshal.FreeHGlobal(tempBuf);
			}
			return found;
		}

		/// <summary>
		/// A null array never matches, and index is -1 whenever no match is found.
		/// </summary>
		private bool GetSymbolIndex(char symbol, char[] array, out int index)
		{
			if (array != null)
			{
				for (index = 0; index < array.Length; index++)
					if (symbol == array[index]) return true;
			}
			index = -1;
			return false;
		}
	}
}
