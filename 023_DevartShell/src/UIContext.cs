/*
 * Models a named UI context that owns command bars and tool windows and shows or hides them when
 * the IsActive setter calls Activate or Deactivate. Before it hides or marks an item, it calls
 * ExistsInActive, which searches every context in ServiceManager.UIContexts.ActiveContexts, so an
 * item shared with another active context is left alone. The isActive flag turns a repeated
 * activation or deactivation into a no-op. The Permanent and NoEligible markers record an item's
 * state at a switch so that the following switch leaves it alone.
 */
using System;

namespace Devart.Shell
{
	#region UIContext

	internal class UIContext : IUIContext
	{
		private string name;
		private Guid id;
		private CommandBarCollection commandBars;
		private ToolWindowCollection toolWindows;
		private UIContextCollection collection;
		private bool isActive;

		public UIContext(UIContextCollection collection, string name, Guid id)
		{
			this.collection = collection;
			this.name = name;
			this.id = id;
		}

		public UIContextCollection Collection
		{
			get { return collection;}
		}

		/// <summary>
		/// A visible bar that no active context lists is marked Permanent, so the next Deactivate
		/// keeps it shown. A hidden bar is shown unless Deactivate marked it NoEligible. Tool
		/// windows follow the same rules.
		/// </summary>
		protected virtual void Activate()
		{
			if (isActive)
				return;
            ICommandBarCollection cmdBars = CommandBars;
			for(int i = 0; i < cmdBars.Count; i++)
			{
				ICommandBar cmdBar = cmdBars[i];
				if (cmdBar.Visible)
				{
					if (!ExistsInActive(cmdBar))
						cmdBar.Visibility = Visibility.vsVisibilityPermanent;
				}
				else
					if(cmdBar.Visibility != Visibility.vsVisibilityNoEligible)
						cmdBar.Visible = true;
			}

            IToolWindowCollection wnds = ToolWindows;
			for(int i = 0; i < wnds.Count; i++)
			{
				IToolWindow wnd = wnds[i];
				if (wnd.Visible)
				{
					if (!ExistsInActive(wnd))
						wnd.Visibility = WindowVisibility.vsVisibilityPermanent;
				}
				else
					if(wnd.Visibility != WindowVisibility.vsVisibilityNoEligible)
						ChangeToolWindowVisibility(wnd, true);
			}
			isActive = true;
		}

		protected virtual void Deactivate()
		{
			if (!isActive)
				return;
			isActive = false;

			// A hidden bar is marked NoEligible, so the next Activate keeps it hidden. A shown bar
			// that is not Permanent is hidden unless another active context also lists it.
			foreach(ICommandBar cmdBar in CommandBars)
			{
				if (!cmdBar.Visible)
					cmdBar.Visibility = Visibility.vsVisibilityNoEligible;
				else if (cmdBar.Visibility != Visibility.vsVisibilityPermanent)
					if (! ExistsInActive(cmdBar))
						cmdBar.Visible = false;
			}

			foreach(IToolWindow wnd in ToolWindows)
			{
				if (!wnd.Visible)
					wnd.Visibility = WindowVisibility.vsVisibilityNoEligible;
				else if (wnd.Visibility != WindowVisibility.vsVisibilityPermanent)
					if (! ExistsInActive(wnd))
						ChangeToolWindowVisibility(wnd, false);
			}
		}

		/// <summary>
		/// When showing, an auto-hide window only has Visible set, and any other window is shown
		/// through ShowNoActivate. Hiding always closes the window.
		/// </summary>
		protected virtual void ChangeToolWindowVisibility(IToolWindow toolWnd, bool show)
		{
			if (show)
			{
				if (toolWnd.AutoHides)
					toolWnd.Visible = true;
				else
					toolWnd.ShowNoActivate();
			}
			else
				toolWnd.Close();
		}
		#region IUIContext Members

		/// <summary>
		/// The collection is created on first access.
		/// </summary>
		public ICommandBarCollection CommandBars
		{
			get
			{
				if (commandBars == null)
					commandBars = new CommandBarCollection();
				return commandBars;
			}
		}

		public IToolWindowCollection ToolWindows
		{
			get
			{
				if (toolWindows == null)
					toolWindows = new ToolWindowCollection();
				return toolWindows;
			}
		}

		public virtual Guid Id
		{
			get {return id;}
			set {id = value;}
		}

		public virtual bool IsActive
		{
			get {return isActive;}
			// Assigning true calls Activate and false calls Deactivate; each returns at once if
			// the state already matches.
			set 
			{
				if (value)
					Activate();
                else
					Deactivate();
			}
		}

        public string Name
        {
            get { return name; }
        }
		
		/// <summary>
		/// Returns true as soon as any active context lists this same bar instance, compared by
		/// reference; otherwise returns false.
		/// </summary>
		public virtual bool ExistsInActive(ICommandBar cmdBar)
        {
			bool res = false;

			IUIContextCollection contexts = ServiceManager.UIContexts.ActiveContexts;
			foreach(IUIContext context in contexts)
			{
				foreach (ICommandBar b in context.CommandBars)
					if (b == cmdBar)
					{
						res = true;
						break;
					}
				if (res)
					break;
			}

			return res;
		}
		
		/// <summary>
		/// Runs the same search as the command-bar overload, but over each active context's
		/// ToolWindows.
		/// </summary>
		public virtual bool ExistsInActive(IToolWindow toolWnd)
		{
			bool res = false;

			IUIContextCollection contexts = ServiceManager.UIContexts.ActiveContexts;
			foreach (IUIContext context in contexts)
			{
				foreach (IToolWindow b in context.ToolWindows)
					if (b == toolWnd)
					{
						res = true;
						break;
					}
				if (res)
					break;
			}

			return res;
		}


		#endregion
	}

	#endregion
}
