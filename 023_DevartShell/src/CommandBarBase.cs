/*
 * Abstract base for a command bar that holds its controls in a list kept sorted by Position and
 * mirrors them as DevExpress bar item links once the native bar item exists. AddControl places a
 * control in order and, when the bar is created, inserts its link next to already created
 * neighbours and recomputes group separators; CreateControls later creates links for controls
 * added before that. Links go straight into BarItemLinks once the main form has a handle,
 * otherwise into LinksPersistInfo. Clicks raise ItemClicked, then invoke and re-query the command
 * through the ServiceManager command target.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Devart.Shell.Studio;
using eventCallback = System.EventHandler;

namespace Devart.Shell
{
	internal abstract partial class CommandBarBase : IInternalCommandBar, ICommandBar
	{
		#region Constants
		/// <summary>
		/// Positions are bucketed by integer division by this value; a separator starts wherever
		/// two neighbouring controls fall into different buckets.
		/// </summary>
		protected const int ItemsPerGroup = 100;
		#endregion

		#region Fields
		protected string name;
		protected string displayName;
		protected System.Guid uniqueId = Guid.Empty;		//Guid of command bar
		protected Devart.Shell.Visibility visibility = Visibility.Never;
		protected CommandBarControlCollection controls = new CommandBarControlCollection();
		protected CommandBarType type;
		protected DevExpress.XtraBars.BarManager barManager;
		protected object nativeItem;
		#endregion

		#region Constructors
		public CommandBarBase(DevExpress.XtraBars.BarManager barManager, CommandBarType type, string name,
			string displayName, Guid id)
		{
			this.barManager = barManager;
			this.type = type;
			this.name = name;
			this.displayName = displayName;
			this.uniqueId = id;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// True once the native item exists; until then CreateControlItem does nothing, so
		/// CreateControls must run afterwards to create links for controls already added.
		/// </summary>
		protected virtual bool Created
		{
			get { return nativeItem != null; }
		}

		protected abstract IInternalBarControl CreateBarControl(ICommand command,
			CommandBarControlType type, int position);

		/// <summary>
		/// Skips controls that already have a link. The collection indexer returns null outside its
		/// range, so the first and last controls get a null neighbour here rather than an
		/// exception.
		/// </summary>
		protected virtual void CreateControlItem(IInternalBarControl control)
		{
			if (!Created || control.IsCreated)
				return;
			int index = controls.IndexOf(control);
			IInternalBarControl prevControl = (IInternalBarControl)controls[index - 1];
			IInternalBarControl nextControl = (IInternalBarControl)controls[index + 1];
			int insertIndex = GetInsertIndex(control, prevControl);
			InsertItemLink(control, insertIndex);
			UpdateControlGroup(control, prevControl, nextControl);
			control.UpdateState(true);
		}

		/// <summary>
		/// Without a main form handle the link is stored as persist info instead of a live link;
		/// RemoveControlLink handles whichever of the two was set.
		/// </summary>
		protected virtual void InsertItemLink(IInternalBarControl control, int insertIndex)
		{
			bool mainFormCreated = true;
			Control mainForm = ServiceManager.GetService(typeof(IMainForm)) as Control;
			mainFormCreated = mainForm != null && mainForm.IsHandleCreated;
			if (mainFormCreated)
				control.BarItemLink = this.BarItemLinks.Insert(insertIndex, control.BarItem);
			else
			{
				control.LinkPersistInfo = new LinkPersistInfo(control.BarItem);
				this.LinksPersistInfo.Insert(insertIndex, control.LinkPersistInfo);
			}
		}

		protected virtual void ClearLinks()
		{
			// Walks backwards while removing links from the bar.
			for (int i = controls.Count - 1; i >= 0; i--)
				RemoveControlLink((IInternalBarControl)controls[i]);
		}

		protected virtual void RemoveControlLink(IInternalBarControl control)
		{
			if (control.BarItemLink != null)
			{
				this.BarItemLinks.Remove(control.BarItemLink);
				control.BarItemLink = null;
			}
			else if (control.LinkPersistInfo != null)
			{
				this.LinksPersistInfo.Remove(control.LinkPersistInfo);
				control.LinkPersistInfo = null;
			}
		}

		protected void OnPopup()
		{
			if (Popup != null)
				Popup(this, EventArgs.Empty);
		}

		/// <summary>
		/// The first active shortcut table that has an entry for a control's command wins, so the
		/// order of the returned tables sets precedence; controls with no match get a null
		/// shortcut.
		/// </summary>
		protected void UpdateShortcuts()
		{
			IList shortcutTables = CommandBarService.GetActiveShortcutTables();
			for (int i = 0; i < controls.Count; i++)
			{
				IInternalBarControl control = (IInternalBarControl)controls[i];
				ICommand command = control.Command;
				if (command == null)
					continue;
				IShortcutTableEntry entry = null;
				for (int j = 0; j < shortcutTables.Count; j++)
				{
					IShortcutTableEntry tableEntry = ((IShortcutTable)shortcutTables[j]).FindEntry(command);
					if (tableEntry != null)
					{
						entry = tableEntry;
						break;
					}
				}
				control.Shortcut = entry;
			}
		}

		/// <summary>
		/// Walks the sorted controls, skipping ones without a link, and stops at the first created
		/// one whose Position is at or above the new control's and which is not prevControl; the
		/// result is one past the last index visited, or 0 when there is no previous control.
		/// </summary>
		private int GetInsertIndex(IInternalBarControl control, IInternalBarControl prevControl)
		{
			int insertIndex = 0;
			if (prevControl != null)
			{
				for (int i = 0; i < controls.Count; i++)
				{
					IInternalBarControl item = (IInternalBarControl)controls[i];
					if (!item.IsCreated)
						continue;
					if (item.Position >= control.Position && item != prevControl)
						break;
					insertIndex = i + 1;
				}
			}
			return insertIndex;
		}

		protected void UpdateControlGroup(IInternalBarControl control, IInternalBarControl prevControl,
			IInternalBarControl nextControl)
		{
			if (control == null)
				return;
			// Example: positions 150 and 210 give buckets 1 and 2, so the control begins a group;
			// 150 and 199 share bucket 1 and do not.
			control.SetBeginGroup(prevControl != null && (control.Position / ItemsPerGroup) != (prevControl.Position / ItemsPerGroup));
			if (nextControl != null)
				nextControl.SetBeginGroup((control.Position / ItemsPerGroup) != (nextControl.Position / ItemsPerGroup));
		}

		/// <summary>
		/// Controls without a link are skipped; others re-query their command status before
		/// refreshing state.
		/// </summary>
		protected void InternalUpdateControl(IInternalBarControl control)
		{
			if (control == null || !control.IsCreated)
				return;
			UpdateCommand(control);
			control.UpdateState(false);
		}
		#endregion

		#region ICommandBar Members
		public virtual string Name
		{
			get { return name; }
		}

		public virtual string DisplayName
		{
			get { return displayName; }
		}

		public virtual System.Guid Id
		{
			get { return uniqueId; }
		}

		public virtual string ParentName
		{
			get { return null; }
		}

		public virtual CommandBarType Type
		{
			get { return type; }
		}

		public virtual Visibility Visibility
		{
			get { return visibility; }
			set { visibility = value; }
		}

		public abstract bool Visible
		{
			get;
			set;
		}

		public virtual ICommandBarControlCollection Controls
		{
			get { return controls; }
		}

		/// <summary>
		/// The control is inserted into the sorted list before its link is made, since
		/// CreateControlItem looks up its neighbours by list index.
		/// </summary>
		public virtual ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position)
		{
			IInternalBarControl control = CreateBarControl(command, type, position);
			if (control != null)
			{
				controls.Add(control);
				CreateControlItem(control);
				if (command != null)
					((Command)command).OnControlAdded(control);
			}
			return control;
		}

		public virtual void RemoveControl(ICommandBarControl control)
		{
			if (control == null)
				throw new ArgumentException("Control cannot be null.");
			else if (control.ParentBar != this)
				throw new ArgumentException("Specified control does not belong to the current command bar.");

			IInternalBarControl internalControl = (IInternalBarControl)control;
			RemoveControlLink(internalControl);

			// After removal, index points at the control that followed the removed one, so that
			// follower is regrouped against its new predecessor; when the removed control was
			// last, the entry is null and UpdateControlGroup returns at once.
			int index = controls.IndexOf(control);
			controls.Remove(control);
			if (control.Command != null)
				((Command)control.Command).OnControlRemoved(control);

			UpdateControlGroup((IInternalBarControl)controls[index],
				(IInternalBarControl)controls[index - 1],
				(IInternalBarControl)controls[index + 1]);
		}

		/// <summary>
		/// Hides the bar, tells each command that its control is gone, drops all links and
		/// controls, then removes the bar from ServiceManager.CommandBars if listed.
		/// </summary>
		public virtual void Delete()
		{
			Visible = false;
			foreach (ICommandBarControl control in controls)
			{
				if (control.Command != null)
					((Command)control.Command).OnControlRemoved(control);
			}
			ClearLinks();
			controls.Clear();
			IList list = (IList)ServiceManager.CommandBars;
			if (list.Contains(this))
				list.Remove(this);
		}

		public event eventCallback Popup;
		#endregion

		#region IInternalCommandBar Members
		public virtual DevExpress.XtraBars.BarManager BarManager
		{
			get { return barManager; }
		}

		public virtual LinksInfo LinksPersistInfo
		{
			get { return null; }
		}

		public virtual BarItemLinkCollection BarItemLinks
		{
			get { return null; }
		}

		/// <summary>
		/// Calls CreateNativeItem on first access when no native item is held yet.
		/// </summary>
		public virtual object NativeItem
		{
			get
			{
				if (nativeItem == null)
					CreateNativeItem();
				return nativeItem;
			}
		}

		public virtual void CreateControls()
		{
			for (int i = 0; i < controls.Count; i++)
				CreateControlItem((IInternalBarControl)controls[i]);
		}

		public virtual void UpdateControls()
		{
			// Updates run from the last control to the first.
			for (int i = controls.Count - 1; i >= 0; i--)
				InternalUpdateControl(controls[i] as IInternalBarControl);
		}

		/// <summary>
		/// Controls without a command report Disabled without consulting the command target;
		/// otherwise the control is prepared before its status is queried.
		/// </summary>
		public virtual CommandStatus UpdateCommand(ICommandBarControl control)
		{
			if (control.Command == null)
				return CommandStatus.Disabled;

			((IInternalBarControl)control).PrepareForUpdate();
			return ((ICommandTarget)ServiceManager.Commands).UpdateCommand(control.Command, null);
		}

		public virtual CommandStatus InvokeCommand(ICommandBarControl control)
		{
			if (control.Command == null)
				return CommandStatus.Disabled;

			return ((ICommandTarget)ServiceManager.Commands).InvokeCommand(control.Command, null);
		}

		/// <summary>
		/// Subscribers see the click before the command runs; the command is then invoked and its
		/// status read again so the control shows the new state.
		/// </summary>
		public virtual void OnItemClicked(IInternalBarControl control)
		{
			if (ItemClicked != null)
				ItemClicked(control, EventArgs.Empty);
			InvokeCommand(control);
			UpdateCommand(control);
			control.UpdateState(false);
		}

		public virtual void OnBeforePopup(ref bool cancelPopup)
		{
		}

		public event eventCallback ItemClicked;
		#endregion
	}
}
