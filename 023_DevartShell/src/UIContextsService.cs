/*
 * Keeps named UI contexts and attaches command bars and tool windows to them. Contexts are created
 * lazily on first access. Registrations collect in registeredContexts and are applied at
 * initialization, or at once once initialized, then removed from the queue. Activation changes can
 * be suspended by a nesting counter. While suspended, the last requested state per context is
 * stored; on final resume, deactivations are applied before activations. The innerActivation flag
 * makes the service ignore activation calls that arrive while it is itself setting IsActive.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections;
using Devart.Shell.Utils;

namespace Devart.Shell {
	internal class UIContextsService :IUIContextsService, IService {

		#region protected & private fields
		/// <summary>
		/// Taken from Globals at initialization and may stay null; used only to batch redraws.
		/// </summary>
		protected DevExpress.XtraBars.BarManager barManager;
		protected UIContextCollection uicontexts;
		protected bool initialized;
		/// <summary>
		/// Context name to CommandContextInfo, pending until applied to uicontexts.
		/// </summary>
		protected Hashtable registeredContexts = new Hashtable();
		/// <summary>
		/// Context to the last requested bool state while changes are suspended; a later request
		/// overwrites an earlier one.
		/// </summary>
		private Hashtable suspendedContextChanges = new Hashtable();
		/// <summary>
		/// Nesting depth of suspension; kept at zero or above.
		/// </summary>
		private int suspendUIContextChangesCounter;
		private bool innerActivation = false;
		#endregion

		#region protected & private methods
		protected virtual void Initialize() {
			uicontexts = CreateUIContextCollection();
			if (ServiceManager.Globals.GetVariableExists("BarManager")) {
				barManager = (DevExpress.XtraBars.BarManager)ServiceManager.Globals["BarManager"];
			}
			if (registeredContexts != null && registeredContexts.Count > 0)
				InitializeRegisteredContexts();
		}

		virtual internal IUIContext CreateContext(UIContextCollection collection, string name, Guid id) {
			return new UIContext(collection, name, id);
		}

		protected virtual UIContextCollection CreateUIContextCollection() {
			return new UIContextCollection(this);
		}

		/// <summary>
		/// The flag is set before Initialize runs, so a call reached from inside Initialize does
		/// not start it again.
		/// </summary>
		private void CheckInit() {
			if (!initialized) {
				initialized = true;
				Initialize();
			}
		}

		/// <summary>
		/// Bars or tool windows not found at this point are skipped without error. The queue is
		/// then emptied, so registration calls made after initialization are applied the same way.
		/// </summary>
		private void InitializeRegisteredContexts() {
			foreach (CommandContextInfo contextInfo in registeredContexts.Values) {
				// A missing context is created with the registered id; an existing one is reused
				// as is.
				IUIContext context = uicontexts[contextInfo.Name];
				if (context == null) context = uicontexts.Add(contextInfo.Name, contextInfo.Id);
				foreach (string barName in contextInfo.AttachedBars) {
					ICommandBar bar = ServiceManager.CommandBars[barName];
					if (bar != null)
						context.CommandBars.Add(bar);
				}
				foreach (Guid toolwindowID in contextInfo.AttachedToolWindows) {
					IToolWindow toolwin = ServiceManager.Windows.FindToolWindow(toolwindowID);
					if (toolwin != null)
						context.ToolWindows.Add(toolwin);
				}
			}
			registeredContexts.Clear();
		}
		#endregion protected & private methods

		#region IUIContextsService members
		/// <summary>
		/// Builds a new snapshot collection on each call; going through Contexts makes sure the
		/// service is initialized.
		/// </summary>
		public IUIContextCollection ActiveContexts {
			get {
				UIContextCollection list = new UIContextCollection(this);
				foreach (IUIContext context in Contexts)
					if (context.IsActive) list.Add(context);
				return (IUIContextCollection)list;
			}
		}

		public IUIContextCollection Contexts {
			get {
				CheckInit();
				return uicontexts;
			}
		}

		public bool GetUIContextActive(string contextName) {
			CheckInit();
			IUIContext context = uicontexts[contextName];
			// Unknown names report inactive.
			return (context != null) ? context.IsActive : false;
		}

		virtual public void SetUIContextActive(string contextName, bool active) {
			CheckInit();
			// Null names, unknown names and calls made during the service's own activation are
			// ignored. While suspended, for example, true then false for the same context leaves
			// only false to apply on resume.
			if (contextName == null || innerActivation)
				return;
			IUIContext context = uicontexts[contextName];
			if (context != null) {
				if (suspendUIContextChangesCounter != 0)
					suspendedContextChanges[context] = active;
				else {
					innerActivation = true;
					try {
						context.IsActive = active;
					}
					finally {
						innerActivation = false;
					}
				}
			}
		}

		public void SetUIContextChangesSuspense(bool suspended) {
			if (innerActivation) return;
			// Example: two suspends and one resume leave the counter at 1, so nothing is applied.
			// The second resume brings it to 0 and flushes. An extra resume is clamped to 0 and
			// simply flushes again.
			if (suspended) suspendUIContextChangesCounter++;
			else suspendUIContextChangesCounter--;
			if (suspendUIContextChangesCounter <= 0) {
				suspendUIContextChangesCounter = 0;
				// BeginUpdate and EndUpdate batch the bar redraws when a BarManager was
				// found in Globals at initialization.
				if (barManager != null) barManager.BeginUpdate();
				innerActivation = true;
				try {
					foreach (IUIContext context in suspendedContextChanges.Keys)
						if (!(bool)suspendedContextChanges[context]) context.IsActive = false;
					foreach (IUIContext context in suspendedContextChanges.Keys)
						if ((bool)suspendedContextChanges[context]) context.IsActive = true;
				}
				finally {
					innerActivation = false;
					if (barManager != null) barManager.EndUpdate();
				}
				suspendedContextChanges.Clear();
			}
		}

		public void RegisterUIContext(string contextName, Guid id) {
			if (registeredContexts[contextName] != null)
				((CommandContextInfo)registeredContexts[contextName]).Id = id;
			else registeredContexts[contextName] = new CommandContextInfo(contextName, id);
			if (initialized && uicontexts != null) InitializeRegisteredContexts();
		}

		public void SetCommandBarAutoVisibility(string commandBarName, string contextName) {
			CommandContextInfo contextInfo = registeredContexts[contextName] as CommandContextInfo;
			// A bar attached to an unregistered name creates the entry with Guid.Empty; a later
			// RegisterUIContext for that name sets the id.
			if (contextInfo == null) registeredContexts[contextName] = contextInfo = new CommandContextInfo(contextName, Guid.Empty);
			contextInfo.AttachCommandBar(commandBarName);
			if (initialized && uicontexts != null) InitializeRegisteredContexts();
		}

		public void SetToolWindowAutoVisibility(Guid toolWindowID, string contextName) {
			CommandContextInfo contextInfo = registeredContexts[contextName] as CommandContextInfo;
			if (contextInfo == null) registeredContexts[contextName] = contextInfo = new CommandContextInfo(contextName, Guid.Empty);
			contextInfo.AttachToolWindow(toolWindowID);
			if (initialized && uicontexts != null) InitializeRegisteredContexts();
		}
		#endregion IUIContextsService members

		public void Unload() {
			if (uicontexts != null) {
				uicontexts.Clear();
				uicontexts = null;
			}
		}

	}

}
