/*
 * Tracks the help contexts of the active tool window and the active document window, and answers
 * the F1 command with help for one keyword taken from them. Window activation, deactivation and
 * view changes rebuild the active context list. On F1, any dirty contexts are updated and their
 * keywords, sub-contexts included, are flattened into a list sorted by priority and then by usage.
 * The last F1 keyword in that order is passed to the virtual ShowHelpFromF1Keyword.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using MSHelpServices;
using Microsoft.Win32;

namespace Devart.Shell
{
	internal class HelpServiceBase : IHelpService, IService
	{
		private IWindowService windowService;		
		/// <summary>
		/// Holds at most two entries: the tool window's context first, then the document window's.
		/// </summary>
		private List<IHelpContext> activeContextCollection = new List<IHelpContext>();
		/// <summary>
		/// Null until the first F1 request; each entry pairs a keyword with the priority it was
		/// collected under.
		/// </summary>
		private List<KeyValuePair<HelpContextPriority, HelpKeyword>> activeKeywords;
		private Comparison<KeyValuePair<HelpContextPriority, HelpKeyword>> keywordsComparision;

		/// <summary>
		/// The window events are subscribed only when the Windows service exists.
		/// RebuildActiveContexts dereferences windowService without a check and is reached only
		/// through these events.
		/// </summary>
		public HelpServiceBase()
		{
			windowService = ServiceManager.Windows;

			if (windowService != null)
			{
				windowService.WindowActivated += new WindowEventHandler(windowService_WindowActivated);
				windowService.WindowDeactivated += new WindowEventHandler(windowService_WindowDeactivated);
				windowService.WindowActiveViewChanged += new DocumentWindowEventHandler(windowService_WindowActiveViewChanged);
			}

			ICommandTarget commandTarget = ServiceManager.Shell as ICommandTarget;
			if (commandTarget != null)
				commandTarget.RegisterCommandHandlers(Commands.F1Help, CommandGroups.Standard,
					new CommandHandler(F1Help_Invoke), new CommandHandler(F1Help_Update));
		}
				
		public virtual void AddKeywordMap(Hashtable keywordTable)
		{
		}

		public IHelpContext CreateEmptyHelpContext()
		{
			HelpContext helpContext = new HelpContext();
			helpContext.Priority = HelpContextPriority.Empty;
			return helpContext;
		}

		public virtual void ShowHelpFromF1Keyword(string keyword)
		{
			throw new NotImplementedException();
		}

		public virtual void ShowHelpFromKeyword(string keyword)
		{			
		}

		public virtual void ShowHelpFromUrl(string url)
		{
		}

		public virtual void Unload()
		{
		}

		/// <summary>
		/// Scanning backward over the sorted list picks the F1 keyword with the highest priority
		/// value. If no keyword has F1Keyword usage, nothing is shown.
		/// </summary>
		private void ShowF1ContextHelp()
		{
			// The keyword list is rebuilt when some context changed, or when it has not been
			// built yet.
			if (UpdateHelpContexts(activeContextCollection) || activeKeywords == null)
				RebuildActiveKeywords(null);

			for (int i = activeKeywords.Count - 1; i >= 0; i--)
				if (activeKeywords[i].Value.Usage == HelpKeywordUsage.F1Keyword)
				{
					ShowHelpFromF1Keyword(activeKeywords[i].Value.Value);
					return;
				}
		}

		private void RebuildActiveContexts()
		{
			// Contexts that are no longer active are set to priority None before the list is
			// cleared, so they stop carrying a stale window priority.
			foreach (IHelpContext activeContext in activeContextCollection)
				activeContext.Priority = HelpContextPriority.None;

			activeContextCollection.Clear();

			IToolWindow toolWindow = windowService.ActiveWindow as IToolWindow;
			if (toolWindow != null && toolWindow.HelpContext != null)
			{
				toolWindow.HelpContext.Priority = HelpContextPriority.ActiveToolWindow;
				activeContextCollection.Add(toolWindow.HelpContext);
			}

			IDocumentWindow docWindow = windowService.ActiveDocumentWindow as IDocumentWindow;
			if (docWindow != null && docWindow.HelpContext != null)
			{
				docWindow.HelpContext.Priority = HelpContextPriority.ActiveDocumentWindow;
				activeContextCollection.Add(docWindow.HelpContext);
			}
		}

		/// <summary>
		/// Walks the contexts depth-first and calls Update on each dirty one; the OR keeps a change
		/// found at any depth.
		/// </summary>
		private bool UpdateHelpContexts(IList<IHelpContext> helpContextCollection)
		{
			bool isAnyChanged = false;

			foreach (IHelpContext provider in helpContextCollection)
			{
				if (provider.IsDirty)
				{
					isAnyChanged = true;
					provider.Update();
				}

				if (provider.HasSubContexts)
					isAnyChanged |= UpdateHelpContexts(provider.SubContexts);
			}

			return isAnyChanged;
		}

		private void RebuildActiveKeywords(IHelpContext parentContext)
		{
			// Only the top-level call, with a null parent, clears the list; recursive calls append
			// to it.
			if (activeKeywords == null)
				activeKeywords = new List<KeyValuePair<HelpContextPriority, HelpKeyword>>();
			else if (parentContext == null)
				activeKeywords.Clear();

			IList<IHelpContext> helpContextCollection = parentContext != null
														? parentContext.SubContexts : activeContextCollection;

			foreach (IHelpContext helpContext in helpContextCollection)
			{
				for (int i = 0; i < helpContext.Keywords.Count; i++)
				{
					HelpContextPriority keywordPriority;

					// A sub-context with priority 0 inherits its immediate parent's priority. For
					// example, a priority-0 child of the document window's context yields keywords
					// at ActiveDocumentWindow.
					if (helpContext.Priority != 0 || parentContext == null)
						keywordPriority = helpContext.Priority;
					else
						keywordPriority = parentContext.Priority;

					activeKeywords.Add(new KeyValuePair<HelpContextPriority, HelpKeyword>(keywordPriority, helpContext.Keywords[i]));
				}

				if (helpContext.HasSubContexts)
					RebuildActiveKeywords(helpContext);
			}

			// Sorting waits for the top-level call, so it runs once over the complete list.
			if (parentContext == null)
			{
				if (keywordsComparision == null)
					keywordsComparision = new Comparison<KeyValuePair<HelpContextPriority, HelpKeyword>>(CompareHelpKeywords);
				activeKeywords.Sort(keywordsComparision);
			}
		}

		private void windowService_WindowDeactivated(IWindow window)
		{
			RebuildActiveContexts();
		}

		private void windowService_WindowActivated(IWindow window)
		{
			RebuildActiveContexts();
		}

		private void windowService_WindowActiveViewChanged(IDocumentWindow window, IDocumentView view, IDocumentView oldView)
		{
			RebuildActiveContexts();
		}

		private void F1Help_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			ShowF1ContextHelp();
		}

		private void F1Help_Update(ICommand command, ref CommandStatus status, object instance)
		{
			// F1 is disabled while no active window supplies a help context.
			if (activeContextCollection.Count == 0)
				status = CommandStatus.Disabled;
			else
				command.Enabled = true;
		}

		private int CompareHelpKeywords(KeyValuePair<HelpContextPriority, HelpKeyword> x, KeyValuePair<HelpContextPriority, HelpKeyword> y)
		{
			// Sorts ascending by priority and then by usage. With priorities 2 and 1, the result
			// is 1, so x sorts after y.
			int result = (int)x.Key - (int)y.Key;

			if (result == 0)
				result = (int)x.Value.Usage - (int)y.Value.Usage;

			return result;
		}
	}
}
