/*
 * Runs a multi-page dialog flow. Subclasses register page types in order, and each page object is
 * created only when its step is first reached. Navigation moves forward through pages that
 * CanShowPage accepts and back through a stack of visited steps. Execute either runs the work at
 * once or hands the wizard to a WizardForm; button changes, progress and completion reach
 * listeners through events. The outcome flags set by OnExecutionDone are merged with the
 * ResultState property into the returned WizardResult, and file-change events stay suspended for
 * the whole run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Devart.Shell.Utils;
namespace Devart.Shell.Wizards
{
	/// <summary>
	/// Each value is a single bit, so callers can OR several buttons together and SetButtonsState
	/// can mask them.
	/// </summary>
	public enum WizardButtons
	{
		Back = 0x1,
		Next = 0x2,
		Finish = 0x4,
		Cancel = 0x8,
		Action = 0x10,
		AllowTemplate = 0x20
	}

	/// <summary>
	/// Flag set describing the current page. An ordinary page yields 0, which equals DataSource.
	/// ExecutionOptions has the same value as Close.
	/// </summary>
	public enum UISequenceSteps
	{
		DataSource = 0x0,
		Next = 0x1,
		Execute = 0x2,
		Last = 0x40,
		Finish = 0x4,
		NoCancel = 0x8,
		Restart = 0x10,
		Close = 0x20,
		ExecutionOptions = Close
	}

	/// <summary>
	/// Execute ORs exactly one of Success, Action, Aborted or Failed onto the value stored under
	/// ResultState, so bits a subclass set there beforehand are kept.
	/// </summary>
	public enum WizardResult
	{
		Success = 0x1,
		Action = 0x2,
		Aborted = 0x4,
		Failed = 0x8,
		Warning = 0x10,
		Error = 0x20
	}

	public abstract class Wizard : IWizard, IDisposable, IPropertyProvider
	{
		protected Wizard()
		{
			pages = new List<KeyValuePair<WizardPageInfo, WizardPage>>();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		private string caption;
		private string name;
		/// <summary>
		/// Pages in registration order. The value is null until CurrentPage first builds the page
		/// for that step.
		/// </summary>
		private List<KeyValuePair<WizardPageInfo, WizardPage>> pages;
		/// <summary>
		/// Steps entered by moving forward. The current page sits on top, and PrevPageInternal pops
		/// entries to find where to return.
		/// </summary>
		private Stack<int> shownPages = new Stack<int>();
		/// <summary>
		/// -1 before the first page; pages.Count or beyond once MoveNext finds no further page.
		/// </summary>
		private int currentStep = -1;
		/// <summary>
		/// Set when Back is pressed on the first page. Execute reports this case as Failed rather
		/// than Aborted.
		/// </summary>
		private const int BackOutStep = -2;
		private Point minimalSizeCorrection = Point.Empty;
		private bool executionStarted;
		private bool success;
		private bool wasAborted;
		private bool immediateExecution;
		private WizardForm form;
		private WizardResult wizardResult = 0;

		public string Caption
		{
			get { return caption; }
			protected set { caption = value; }
		}

		public string Name
		{
			get { return name; }
			protected set { name = value; }
		}

		public bool Aborted
		{
			get { return wasAborted; }
		}

		public IWizardPage CurrentPage
		{
			// Builds the page on first access, passing this wizard to its constructor, and stores
			// it back so later reads reuse the same instance. Returns null before the first step,
			// after the last one, or at BackOutStep.
			get
			{
				if (currentStep >= 0 && currentStep < pages.Count)
				{
					if (pages[currentStep].Value != null)
						return pages[currentStep].Value;
					WizardPageInfo item = pages[currentStep].Key;
					WizardPage page = (WizardPage)Activator.CreateInstance(item.PageType, this);
					page.Caption = item.Caption;
					page.Description = item.Description;
					page.HelpKeyword = item.HelpKeyword;
					page.Id = item.Id;
					pages[currentStep] = new KeyValuePair<WizardPageInfo, WizardPage>(item, page);
					return page;
				}
				return null;
			}
		}

		public virtual bool Sizable
		{
			get { return false; }
		}

		public UISequenceSteps Steps
		{
			get { return GetUISequenceStep(CurrentPageId); }
		}

		public virtual bool IsNavigationSupported
		{
			get { return false; }
		}

		public Point MinimalSizeCorrection
		{
			get { return minimalSizeCorrection; }
			protected set { minimalSizeCorrection = value; }
		}

		protected internal virtual bool AllowSaveTemplate
		{
			get { return false; }
		}

		protected internal virtual string SaveTemplateCaption
		{
			get { return null; }
		}

		protected bool needsNavigationButtons = true;
		protected bool allowBackOut;
		protected bool useOutputLog = true;
		protected string actionText = String.Empty;

		protected internal virtual bool IsAsynchronous
		{
			get { return false; }
		}

		protected virtual bool NeedShowWizard
		{
			get { return true; }
		}

		protected bool ImmediateExecution
		{
			get { return immediateExecution; }
		}

		protected int CurrentStep
		{
			get { return currentStep; }
		}

		protected string CurrentPageId
		{
			get { return GetPageId(currentStep); }
		}

		protected bool ExecutionStarted
		{
			get { return executionStarted; }
		}

		protected virtual bool AllowNavigation
		{
			get { return true; }
		}

		protected IWin32Window Window
		{
			get { return CurrentPage as IWin32Window; }
		}

		protected virtual ValidatePathOptions ValidatePathOptions
		{
			get { return ValidatePathOptions.CheckExistent | ValidatePathOptions.CheckForInvalidChars; }
		}

		private bool FinishButtonEnabled
		{
			// In immediate mode this is always true. Otherwise the page must carry none of Last,
			// Finish or NoCancel, and CanExecuteNow must agree; by default that is
			// IsNavigationSupported, which is false.
			get
			{
				if (ImmediateExecution)
					return true;
				return (Steps & (UISequenceSteps.Last | UISequenceSteps.Finish | UISequenceSteps.NoCancel)) == 0
				&& CanExecuteNow();
			}
		}

		public void UpdatePages()
		{
			form.UpdateSteps();
		}

		public WizardResult Execute()
		{
			// The current flag is captured so the finally block restores it only if it was on
			// before.
			var isSaving = ServiceManager.FileChange.EnableRaisingEvents;
			ServiceManager.FileChange.EnableRaisingEvents = false;
			try
			{
				if (!NeedShowWizard)
				{
					DoExecute();
					AfterWork(success);
				}
				else
				{
					RegisterPages();
					form = new WizardForm();
					try
					{
						form.StartExecution(this, needsNavigationButtons || allowBackOut, actionText);
						AfterWork(success);
					}
					finally
					{
						// Pages and the form are disposed once the dialog returns, so a shown
						// wizard cannot be run twice.
						Dispose();
					}
				}
			}
			finally
			{
				if (isSaving)
					ServiceManager.FileChange.EnableRaisingEvents = true;
			}

			// Example: Back on the first page sets BackOutStep and aborts before execution, giving
			// Failed. Cancelling elsewhere gives Aborted. A run without abort gives Success only
			// if OnExecutionDone recorded success; otherwise it gives Action.
			if (wasAborted)
			{
				if (!executionStarted)
				{
					return (currentStep == BackOutStep) ? (wizardResult | WizardResult.Failed) : (wizardResult | WizardResult.Aborted);
				}
				return wizardResult | WizardResult.Aborted;
			}
			return success ? (wizardResult | WizardResult.Success) : (wizardResult | WizardResult.Action);
		}

		protected internal virtual string GetButtonHint(WizardButtons wizardButton)
		{
			return string.Empty;
		}

		protected internal virtual string GetButtonText(WizardButtons wizardButton)
		{
			return string.Empty;
		}

		public void SetButtonsState(WizardButtons buttons, bool enabled)
		{
			SetButtonsState(buttons, enabled, true);
		}

		private void SetButtonsState(WizardButtons buttons, bool enabled, bool checkForImmediateExecution)
		{
			// Back is stripped on the first page (or before it) unless backing out of the wizard
			// is allowed.
			if (enabled && (buttons & WizardButtons.Back) == WizardButtons.Back && currentStep <= 0 && !allowBackOut)
				buttons &= ~WizardButtons.Back;

			// When Next changes, Cancel follows it. On a Finish page Next is removed and disabled
			// while Cancel is enabled; elsewhere Cancel follows FinishButtonEnabled. The nested
			// calls cannot re-enter this block, because Cancel lacks the Next bit and the Next
			// call passes false.
			if (checkForImmediateExecution && (buttons & WizardButtons.Next) != 0)
			{
				if (!enabled)
					SetButtonsState(WizardButtons.Cancel, false);
				else if ((Steps & UISequenceSteps.Finish) != 0)
				{
					SetButtonsState(WizardButtons.Cancel, true);
					buttons &= ~WizardButtons.Next;
					SetButtonsState(WizardButtons.Next, false, false);
				}
				else
					SetButtonsState(WizardButtons.Cancel, FinishButtonEnabled);
			}

			if (buttons != 0)
				OnButtonsChange(new WizardButtonsChangeEventArgs(buttons, enabled));
		}

		public void NextPage()
		{
			try
			{
				NextPageInternal();
			}
			finally
			{
				// Reset even on failure, so a successful PrepareToExecute covers only a single
				// advance.
				immediateExecution = false;
			}
		}

		public void ChangeSequence()
		{
			ChangeSequenceInternal();
			OnSequenceChanged(EventArgs.Empty);
		}

		public void PrevPage()
		{
			PrevPageInternal(true);
		}

		private void PrevPageInternal(bool saveAndLoadState)
		{
			if (ExecutionStarted)
				throw new InvalidOperationException("Cannot go back when execution started");

			// Back on the first page leaves the wizard: the exception stops navigation and Execute
			// later reports Failed.
			if (currentStep == 0)
			{
				currentStep = BackOutStep;
				wasAborted = true;
				throw new OperationAbortedException();
			}

			if (saveAndLoadState)
				if (CurrentPage != null)
					CurrentPage.SaveState();

			int oldCurrentStep = currentStep;
			bool found = false;

			// Snapshot taken before popping, used only for the diagnostic message below.
			int[] testPages = shownPages.ToArray();

			// The current step is popped only if its page exists. The id is read from currentStep,
			// so it still names the page being left.
			if (CurrentPage != null)
				shownPages.Pop();
			string currentPageId = CurrentPageId;
			while (shownPages.Count > 0)
			{
				// Entries rejected by CanShowPage are discarded. Example: stack 3,1,0 with page 1
				// rejected pops 3, then 1, then stops at 0.
				oldCurrentStep = shownPages.Pop();
				if (CanShowPage(false, currentPageId, GetPageId(oldCurrentStep)))
				{
					found = true;
					break;
				}
			}

			if (!found)
			{
				// If the stack held nothing usable, scan backwards instead. If no page is
				// accepted, the loop ends at -2 and the error below is thrown.
				oldCurrentStep = currentStep - 1;
				for (; oldCurrentStep >= -1; oldCurrentStep--)
					if (oldCurrentStep >= 0 && CanShowPage(false, currentPageId, GetPageId(oldCurrentStep)))
						break;
			}

			if (oldCurrentStep < 0)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine("Cannot go back from " + GetPageId(currentStep));
				sb.Append("Available pages: ");

				foreach (KeyValuePair<WizardPageInfo, WizardPage> info in pages)
				{
					sb.Append(info.Key.Id);
					sb.Append(", ");
				}

				sb.Append("Shown pages: ");
				foreach (int testPage in testPages)
					sb.Append("Step " + testPage + " '" + GetPageId(testPage) + "', ");

				throw new InvalidOperationException(sb.ToString());
			}
			else
				currentStep = oldCurrentStep;

			// Push the destination back so it stays on top as the current step.
			shownPages.Push(currentStep);

			if (saveAndLoadState)
			{
				SetInitialPageButtons(Steps);
				CurrentPage.LoadState();
			}
		}

		public bool PrepareToExecute()
		{
			// Saves the current page without validating it, then validates every page GetSteps
			// would list. Validation failures that throw OperationAbortedException yield false
			// instead of propagating.
			if (CurrentPage != null)
			{
				try
				{
					immediateExecution = false;
					SaveAndCheckPage(false);
					if (CheckWizardValid())
					{
						immediateExecution = true;
						return true;
					}
				}
				catch (OperationAbortedException)
				{
				}
			}
			return false;
		}

		public virtual void Restart()
		{
			// Only navigation and the execution flag are reset; the aborted and success flags keep
			// their values.
			shownPages.Clear();
			currentStep = -1;
			executionStarted = false;
		}

		public void DoExecute()
		{
			// A false PreExecute counts as an abort and is reported through ExecutionDone with no
			// exception.
			if (!PreExecute())
			{
				wasAborted = true;
				OnExecutionDone(new WizardExecutionDoneEventArgs(null, false));
				return;
			}

			if (ServiceManager.IsServiceRegistered(typeof(IWaitService)))
				ServiceManager.Wait.Start();

			if (useOutputLog)
			{
				IOutputService output = ServiceManager.Output;
				if (output != null)
				{
					IWindow window = output.Window;
					if (window != null)
						window.Activate();
					output.SetScroll("General", true);
				}
			}

			Exception exception = null;
			try
			{
				// Set before the begin event, so from here PrevPage refuses and the default
				// CanShowPage rejects every page.
				executionStarted = true;
				OnExecutionBegun(EventArgs.Empty);
				DoExecuteInternal();
			}
			catch (OperationAbortedException ex)
			{
				// Aborts are recorded but not passed to HandleException.
				exception = ex;
			}
			catch (Exception ex)
			{
				exception = ex;
				ServiceManager.HandleException(this, exception);
			}
			finally
			{
				if (ServiceManager.IsServiceRegistered(typeof(IWaitService)))
					ServiceManager.Wait.Stop();
				// For asynchronous wizards a normal return raises no ExecutionDone here; it is
				// raised here only when an exception occurred. The second argument is true only
				// for a non-abort exception.
				if (!IsAsynchronous || exception != null)
					OnExecutionDone(new WizardExecutionDoneEventArgs(exception, exception != null && !(exception is OperationAbortedException)));
			}
		}

		protected internal virtual void SaveTemplate()
		{
			throw new NotImplementedException();
		}

		protected abstract void DoExecuteInternal();

		protected abstract void RegisterPages();

		protected virtual bool PreExecute()
		{
			return true;
		}

		public event EventHandler<WizardProgressEventArgs> Progress;
		public event EventHandler<WizardButtonsChangeEventArgs> ButtonsChange;
		public event EventHandler SequenceChanged;
		public event EventHandler<WizardExecutionDoneEventArgs> ExecutionDone;
		internal event EventHandler ExecutionBegun;
		internal event EventHandler<WizardNavigationEventArgs> NavigationRequested;

		protected virtual void OnExecutionSucceeded()
		{
		}

		protected virtual void OnExecutionFailed(bool aborted)
		{
		}

		protected virtual void OnExecutionCompleted()
		{
		}

		protected internal virtual void Abort(bool closing)
		{
			Abort();
		}

		public virtual void Abort()
		{
			wasAborted = true;
		}

		public int GetSteps(IList<WizardPageInfo> steps)
		{
			steps.Clear();
			int selectedStepIndex = -1;
			string currentPageId = string.Empty;
			// Pages after the first Finish page, and all pages once execution has started, are
			// listed as not navigable.
			bool canNavigate = !ExecutionStarted && AllowNavigation;
			for (int i = 0; i < pages.Count; i++)
			{
				// Assigned before the page is added, so it is the list index of the current page
				// when that page is shown, and -1 when currentStep is outside the list.
				if (i == currentStep)
					selectedStepIndex = steps.Count;

				WizardPageInfo info = pages[i].Key;
				UISequenceSteps pageSteps = GetUISequenceStep(info.Id);
				if (CanShowPage(true, currentPageId, info.Id))
				{
					info.AllowNavigation = canNavigate;
					steps.Add(info);
					// Each candidate is checked against the last listed page, not against the page
					// at currentStep.
					currentPageId = info.Id;
				}
				if ((pageSteps & UISequenceSteps.Finish) == UISequenceSteps.Finish)
					canNavigate = false;
			}
			return selectedStepIndex;
		}

		protected virtual UISequenceSteps GetUISequenceStep(string pageId)
		{
			int pageIndex = -1;
			for (int i = 0; i < pages.Count; i++)
				if (pages[i].Key.Id == pageId)
				{
					pageIndex = i;
					break;
				}
			// Only the last registered page is marked Last. An unknown id leaves -1, which matches
			// only when no pages are registered.
			if (pageIndex == pages.Count - 1)
				return UISequenceSteps.Last;
			return 0;
		}

		private bool CurrentPageValid()
		{
			if (IsPageValid(CurrentPageId))
			{
				// On a Finish page the whole wizard must also be valid before moving on.
				if ((GetUISequenceStep(CurrentPageId) & UISequenceSteps.Finish) == UISequenceSteps.Finish)
					return IsWizardValid();
				return true;
			}
			return false;
		}

		protected virtual bool IsPageValid(string pageId)
		{
			return true;
		}

		private void NextPageInternal()
		{
			// In immediate mode PrepareToExecute has already saved and checked the pages.
			if (!ImmediateExecution)
				SaveAndCheckPage(true);

			MoveNext();

			if (CurrentPage != null)
			{
				SetInitialPageButtons(Steps);
				CurrentPage.LoadState();
			}
		}

		private void MoveNext()
		{
			string currentPageId = CurrentPageId;

			int newPage = currentStep;
			newPage++;
			// The default CanShowPage rejects every forward move, so without an override this scan
			// runs to pages.Count and CurrentPage becomes null.
			for (; newPage < pages.Count; newPage++)
				if (CanShowPage(true, currentPageId, GetPageId(newPage)))
					break;

			if (newPage != currentStep)
			{
				currentStep = newPage;
				// A step past the end is not pushed, so the stack only holds real pages.
				if (CurrentPage != null)
					shownPages.Push(currentStep);
			}
		}

		public virtual bool IsPropertySupported(string propertyName)
		{
			return false;
		}

		public virtual object GetProperty(string propertyName)
		{
			if (propertyName == "ResultState")
				return wizardResult;
			throw new ArgumentException(propertyName);
		}

		public virtual void SetProperty(string propertyName, object value)
		{
			// The unboxing cast throws InvalidCastException if value is not a boxed WizardResult.
			if (propertyName == "ResultState")
				wizardResult = (WizardResult)value;
			else
				throw new ArgumentException(propertyName);
		}

		protected void RegisterPage(Type pageType, string pageId, string caption, string description, string helpKeyword)
		{
			// The current count is stored as the page's position, matching its index in pages.
			pages.Add(new KeyValuePair<WizardPageInfo, WizardPage>(
			new WizardPageInfo(caption, description, helpKeyword, pageType, pageId, pages.Count), null));
		}

		public virtual void ExecuteAgain()
		{
			success = false;
			executionStarted = false;
			wasAborted = false;
			// Stack.ToArray lists the top first, so the last element is the earliest step pushed.
			// This requires at least one shown page.
			int[] steps = shownPages.ToArray();
			int curPage = steps[steps.Length - 1];
			OnNavigationRequested(new WizardNavigationEventArgs(pages[curPage].Key.Id));
		}

		protected virtual void AfterWork(bool success)
		{
		}

		public bool SetPage(string newPageId)
		{
			bool result = false;
			int newPage = 0;
			// Linear search by id; an unknown id throws before any state changes.
			for (; newPage < pages.Count; newPage++)
			{
				if (newPageId == GetPageId(newPage))
					break;
			}
			if (newPage == pages.Count)
				throw new ArgumentException("newPageId");

			if (newPageId == CurrentPageId)
				return false;

			if (currentStep > newPage)
			{ // назад
				// The page being left is saved but not validated when going back.
				SaveAndCheckPage(false);
				while (newPageId != CurrentPageId)
					PrevPageInternal(false);
			}
			else
			{ // вперед
				bool firstIteration = true;
				while (newPageId != CurrentPageId)
				{
					try
					{
						// The first move validates the page being left, and an invalid page stops
						// at once. Later pages are only checked with CurrentPageValid, without
						// saving. The walk stops on the first invalid one, which is shown, and
						// false is returned.
						if (firstIteration)
						{
							firstIteration = false;
							SaveAndCheckPage(true);
						}
						else if (!CurrentPageValid())
						{
							result = true;
							break;
						}
					}
					catch (OperationAbortedException)
					{
						result = true;
						break;
					}
					MoveNext();
				}
			}
			SetInitialPageButtons(Steps);
			CurrentPage.LoadState();
			return !result;
		}

		protected virtual bool CanShowPage(bool forward, string currentPageId, string candidateId)
		{
			// Default allows moving back to any page before execution and never allows moving
			// forward.
			return !forward && !executionStarted;
		}

		protected virtual bool CanExecuteNow()
		{
			return IsNavigationSupported;
		}

		protected virtual void Dispose(bool disposing)
		{
			// Only pages that were actually created are disposed. pages is set to null, so members
			// that read it cannot be used afterwards.
			if (pages != null)
			{
				for (int i = 0; i < pages.Count; i++)
					if (pages[i].Value != null)
						pages[i].Value.Dispose();
				pages.Clear();
				pages = null;
			}
			if (form != null)
				form.Dispose();
			form = null;
		}

		protected string GetPageId(int step)
		{
			// Any out-of-range step, including -1 and BackOutStep, maps to an empty id.
			if (step < 0 || (step >= pages.Count))
				return string.Empty;
			return pages[step].Key.Id;
		}

		protected void ForcePagesReload(IList<string> ids)
		{
			// Only created pages are marked. Found ids are removed from the caller's list, and the
			// scan ends early once the list is empty.
			for (int i = 0; i < pages.Count; i++)
			{
				WizardPage csPage = pages[i].Value;
				if (csPage != null && ids.Contains(csPage.Id))
				{
					csPage.NextTimeReload();
					ids.Remove(csPage.Id);
					if (ids.Count == 0)
						return;
				}
			}
		}

		protected void ForcePagesReload(params string[] ids)
		{
			// Copies the array so the removals above do not touch the caller's array.
			ForcePagesReload(new List<string>(ids));
		}

		protected virtual void ChangeSequenceInternal()
		{
			// Every page after the current one is marked to reload, since a changed sequence may
			// change what those pages show.
			List<string> ids = new List<string>(pages.Count);
			for (int i = currentStep + 1; i < pages.Count; i++)
				ids.Add(GetPageId(i));
			ForcePagesReload(ids);
		}

		protected virtual bool IsWizardValid()
		{
			return true;
		}

		protected void OnProgress(WizardProgressEventArgs e)
		{
			if (Progress != null)
				Progress(this, e);
		}

		protected void OnSequenceChanged(EventArgs e)
		{
			if (SequenceChanged != null)
				SequenceChanged(this, e);
		}

		protected void OnExecutionDone(WizardExecutionDoneEventArgs e)
		{
			// An abort exception counts as an abort even if Abort was not called. Example: a null
			// exception without abort gives success, and OnExecutionSucceeded runs before
			// OnExecutionCompleted and the event.
			wasAborted = wasAborted || (e.Exception is OperationAbortedException);
			success = !wasAborted && e.Exception == null;
			if (!success)
				OnExecutionFailed(wasAborted);
			else
				OnExecutionSucceeded();
			OnExecutionCompleted();
			if (ExecutionDone != null)
				ExecutionDone(this, e);
		}

		protected void OnExecutionBegun(EventArgs args)
		{
			if (ExecutionBegun != null)
				ExecutionBegun(this, args);
		}

		protected void OnNavigationRequested(WizardNavigationEventArgs args)
		{
			if (NavigationRequested != null)
				NavigationRequested(this, args);
		}

		protected bool ValidateFile(ref string fileName, bool silent)
		{
			// A null or empty name always shows a warning, even when silent is true.
			if (string.IsNullOrEmpty(fileName))
			{
				ServiceManager.Messages.ShowWarning(Window, ErrorsRes.EmptyFileName);
				return false;
			}
			try
			{
				ValidatePathOptions options = ValidatePathOptions;
				// ValidatePath may rewrite fileName through the ref argument, so the caller
				// receives the adjusted path.
				ValidatePathResult result = FileUtils.ValidatePath(ref fileName, null, options);
				if (!silent)
					ShowError(fileName, result);
				// A relative path is accepted only when the bit tested by MiscUtils.GetBit is
				// clear in options.
				return (result == ValidatePathResult.OK || (!MiscUtils.GetBit(2, (int)options) && result == ValidatePathResult.RelativePathButMustBeAbsolute));
			}
			catch (ArgumentException ex)
			{
				if (!silent)
					ServiceManager.HandleException(this, new MessageException(ex.Message, ex));
				return false;
			}
		}

		private void ShowError(string fileName, ValidatePathResult result)
		{
			// Only these three results produce a message; other failures make ValidateFile return
			// false without one.
			if (result == ValidatePathResult.FileDoesNotExist)
				ServiceManager.Messages.ShowWarning(Window, string.Format(ErrorsRes.FileNotExists, fileName));
			if (result == ValidatePathResult.InvalidCharsInName)
				ServiceManager.Messages.ShowWarning(Window, string.Format(ErrorsRes.FileNameHasInvalidCharacters, FileUtils.GetInvalidCharsString(false)));
			if (result == ValidatePathResult.InvalidCharsInFolderName)
				ServiceManager.Messages.ShowWarning(Window, string.Format(ErrorsRes.InvalidFolderName, FileUtils.GetInvalidCharsString(true)));
		}

		private void OnButtonsChange(WizardButtonsChangeEventArgs args)
		{
			if (ButtonsChange != null)
				ButtonsChange(this, args);
		}

		private bool CheckWizardValid()
		{
			List<WizardPageInfo> steps = new List<WizardPageInfo>();
			int steps1 = GetSteps(steps);
			try
			{
				// Only pages the current sequence would list are validated; skipped pages are
				// ignored.
				foreach (WizardPageInfo step in steps)
					if (!IsPageValid(step.Id))
						return false;

				if (!IsWizardValid())
					return false;
			}
			catch (OperationAbortedException)
			{
				return false;
			}
			return true;
		}

		private void SetInitialPageButtons(UISequenceSteps step)
		{
			// Ordinary page: Back is enabled only past the first step or when backing out is
			// allowed. The Next call also updates Cancel.
			if (step == 0)
			{
				if (currentStep > 0 || allowBackOut)
					SetButtonsState(WizardButtons.Back | WizardButtons.Next | WizardButtons.Finish | WizardButtons.Action, true);
				else
				{
					SetButtonsState(WizardButtons.Back, false, false);
					SetButtonsState(WizardButtons.Next | WizardButtons.Finish | WizardButtons.Action, true);
				}
			}
			else
			{
				// Flags can combine, and the blocks run in this order, so a later block overrides
				// an earlier one. Last leaves only Cancel and Action enabled.
				if ((step & UISequenceSteps.Last) != 0)
				{
					SetButtonsState(WizardButtons.Back | WizardButtons.Next | WizardButtons.Finish | WizardButtons.Cancel | WizardButtons.Action, false, false);
					SetButtonsState(WizardButtons.Cancel | WizardButtons.Action, true);
				}
				if ((step & UISequenceSteps.Finish) != 0)
				{
					// Immediate mode enables every button; otherwise Next is disabled while Finish
					// stays enabled.
					if (immediateExecution)
						SetButtonsState(WizardButtons.Back | WizardButtons.Next | WizardButtons.Finish | WizardButtons.Cancel | WizardButtons.Action, true, false);
					else
					{
						SetButtonsState(WizardButtons.Back | WizardButtons.Finish | WizardButtons.Cancel | WizardButtons.Action, true, false);
						SetButtonsState(WizardButtons.Next, false, false);
					}
				}
				if ((step & UISequenceSteps.NoCancel) != 0)
				{
					// NoCancel leaves only Finish enabled.
					SetButtonsState(WizardButtons.Back | WizardButtons.Next | WizardButtons.Finish | WizardButtons.Cancel | WizardButtons.Action, false, false);
					SetButtonsState(WizardButtons.Finish, true);
				}
				// On the first page Back follows allowBackOut regardless of the flags above.
				if (CurrentStep == 0)
					SetButtonsState(WizardButtons.Back, allowBackOut);
			}
		}

		private void SaveAndCheckPage(bool checkValidity)
		{
			if (CurrentPage != null)
			{
				CurrentPage.SaveState();
				// The exception stops NextPage or SetPage before the step changes; SetPage and
				// PrepareToExecute catch it.
				if (checkValidity)
					if (!CurrentPageValid())
						throw new OperationAbortedException();
			}
		}
	}
}
