/*
 * Wraps DevExpress bar items as command bars of three kinds. MenuBar is a submenu added to a
 * parent bar: its controls are built on the first BeforePopup and refreshed on each later one, and
 * the command service's PopupMenuVisible flag is set while it opens. PopupMenuBar is a context
 * menu whose native PopupMenu is built on first show. While open, it keeps the selected objects
 * and the primary command target, which it and its PopupSubMenuBar children use to look up, update
 * and invoke commands. PopupListBar shows a list command's items in a popup container holding a
 * single list control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;
using Devart.Common;
using Devart.Shell.Utils;

namespace Devart.Shell
{
	#region MenuBar
	internal class MenuBar : CommandBarBase
	{
		#region Construction
		protected string parentName;
		protected ICommand command;
		/// <summary>
		/// Adds a SubMenu control for command to parentMenu at position and binds this bar to it; a
		/// null parentMenu aborts with OperationAbortedException.
		/// </summary>
		public MenuBar(BarManager barManager, ICommandBar parentMenu, string name, string displayName, int position, ICommand command, Guid id) : base(barManager, CommandBarType.Menu, name, displayName, id)
		{
			if(parentMenu == null)
				throw new OperationAbortedException();
			
			this.command = command;
			parentName = parentMenu.Name;
			SubMenuControl subMenu = parentMenu.AddControl(command, CommandBarControlType.SubMenu, position) as SubMenuControl;

			subMenu.SetSubMenu(this);
			// Caption, name and popup handlers can only be set once the DevExpress bar item
			// exists, so they are applied now or deferred to BarItemCreated.
			if(subMenu.Created)
				subMenuControl_BarItemCreated(subMenu, EventArgs.Empty);
			else
				subMenu.BarItemCreated += new EventHandler(subMenuControl_BarItemCreated);
			
			// Only submenus of the bar named CRMainMenu listen for CloseUp to reset
			// PopupMenuVisible.
			if(parentName == "CRMainMenu")
        ((BarSubItem)subMenu.BarItem).CloseUp += new EventHandler(menuBar_CloseUp);
			nativeItem = subMenu;
		}

		#endregion

		#region Properties
		public override string ParentName
		{
			get { return parentName; }
		}

		public override bool Visible
		{
			get { return ((SubMenuControl)nativeItem).Visible; }
			set { ((SubMenuControl)nativeItem).Visible = value; }
		}

		/// <summary>
		/// Set on the first BeforePopup, so CreateControls runs once per bar.
		/// </summary>
		protected bool created;

		public override LinksInfo LinksPersistInfo
		{
			get { return ((BarSubItem)((SubMenuControl)nativeItem).BarItem).LinksPersistInfo; }
		}

		public override BarItemLinkCollection BarItemLinks
		{
			get { return ((BarSubItem)((SubMenuControl)nativeItem).BarItem).ItemLinks; }
		}

		protected override bool Created
		{
			get { return created; }
		}

		#endregion

		#region Methods
		/// <summary>
		/// Only buttons and nested submenus can be placed on a menu; any other type throws
		/// ArgumentException.
		/// </summary>
		protected override IInternalBarControl CreateBarControl(ICommand command, CommandBarControlType type, int position)
		{
			IInternalBarControl newControl = null;
			switch(type)
			{
				case CommandBarControlType.Button:
					newControl = new CommandBarButton(this, type, command, position);
					break;
				case CommandBarControlType.SubMenu:
					newControl = new SubMenuControl(this, type, command, position);
					break;
				default:
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Controls of type '{0}' are not supported.", type.ToString()));
			}
			return newControl;
		}

		/// <summary>
		/// Clears this submenu's links and removes its control from the parent bar. The parent is
		/// looked up again by name and skipped if it is no longer registered.
		/// </summary>
		protected override void ClearLinks()
		{
			SubMenuControl control = (SubMenuControl)nativeItem;
			((BarSubItem)control.BarItem).ClearLinks();

			ICommandBar parent = ServiceManager.CommandBars[parentName];
			if(parent != null)
				parent.RemoveControl(control);
		}

		public override void OnItemClicked(IInternalBarControl control)
		{
			// The finally block resets PopupMenuVisible even if the command throws.
			try
			{
				base.OnItemClicked(control);
			}
			finally
			{
				((CommandBarService)ServiceManager.CommandBars).PopupMenuVisible = false;
			}
		}

		private void menuBar_CloseUp(object sender, EventArgs e)
		{
			// The flag is reset here only when no link is pressed at close; clicks reset it in
			// OnItemClicked.
			if(barManager.SelectionInfo.PressedLink == null)
				((CommandBarService)ServiceManager.CommandBars).PopupMenuVisible = false;
		}
		#endregion
		#region Events
		private void subMenuControl_BarItemCreated(object sender, EventArgs e)
		{
			SubMenuControl subMenu = (SubMenuControl)sender;
			// An empty or null displayName leaves the caption unchanged, as for PopupSubMenuBar
			// instances created with null names.
			if(!string.IsNullOrEmpty(displayName))
				subMenu.Caption = displayName;

			BarSubItem barItem = (BarSubItem)subMenu.BarItem;
			barItem.Name = name;
			barItem.Popup += new EventHandler(subMenu_Popup);
			barItem.BeforePopup += new EventHandler(subMenu_BeforePopup);
		}

		/// <summary>
		/// Controls are built once, but their states and shortcuts are refreshed on every opening
		/// so they match the current command status.
		/// </summary>
		protected virtual void subMenu_BeforePopup(object sender, EventArgs e)
		{
			if(!created)
			{
				created = true;
				CreateControls();
			}

			((CommandBarService)ServiceManager.CommandBars).PopupMenuVisible = true;
			UpdateControls();
			UpdateShortcuts();
		}

		protected virtual void subMenu_Popup(object sender, EventArgs e)
		{
			((CustomControl)((BarCustomContainerItemLink)((BarItemLinkReadOnlyCollection)((BarItem)sender).Links)[0]).SubControl).LayoutChanged();
			OnPopup();
		}
		#endregion
	}
	#endregion

	#region PopupSubMenuBar
	internal sealed class PopupSubMenuBar : MenuBar
	{
		/// <summary>
		/// Passes Guid.Empty as the bar id.
		/// </summary>
		public PopupSubMenuBar(PopupMenuBar popupMenu, BarManager barManager, ICommandBar parentBar, string name, string displayName, int position, ICommand command)
			: base(barManager, parentBar, name, displayName, position, command, Guid.Empty)
		{
			this.popupMenu = popupMenu;
		}

		PopupMenuBar popupMenu;

		/// <summary>
		/// Update and invoke go through the owning PopupMenuBar, so commands see the objects and
		/// target of the current popup.
		/// </summary>
		public override CommandStatus UpdateCommand(ICommandBarControl control)
		{
			return popupMenu.UpdateCommand(control);
		}

		public override CommandStatus InvokeCommand(ICommandBarControl control)
		{
			return popupMenu.InvokeCommand( control);
		}

		/// <summary>
		/// Unlike MenuBar, the first opening asks the owning popup for the commands under this
		/// submenu's command. PopupMenuVisible and UpdateControls are not touched here.
		/// </summary>
		protected override void subMenu_BeforePopup(object sender, EventArgs e)
		{
			if(!created)
			{
				created = true;
				popupMenu.CreateControls(this, command);
			}

			UpdateShortcuts();
		}
	}
	#endregion
	
	#region PopupMenuBar
	internal class PopupMenuBar : CommandBarBase
	{
		private PopupMenu nativeMenu;

		public PopupMenuBar(BarManager barManager, string name, Guid id) : base(barManager, CommandBarType.PopupMenu, name, name, id)
		{
		}

		public override bool Visible
		{
			get 
			{
				// Before the first ShowPopup there is no native menu, so the bar reports hidden
				// and the link properties return null; the Visible setter is ignored.
				if(nativeMenu == null)
					return false;

				return nativeMenu.Visible; 
			}
			set {}
		}

		/// <summary>
		/// Context of the current popup, set in ShowPopup and cleared on CloseUp or when showing
		/// fails.
		/// </summary>
		ICommandTarget primaryCommandTarget;
		ICollection objects;


		public override LinksInfo LinksPersistInfo
		{
			get { return nativeMenu == null ? null : nativeMenu.LinksPersistInfo; }
		}

		public override BarItemLinkCollection BarItemLinks
		{
			get { return nativeMenu == null ? null : nativeMenu.ItemLinks; }
		}

		#region ICommandBar Members
		public override CommandStatus UpdateCommand(ICommandBarControl control)
		{
			return ((CommandBarService)ServiceManager.CommandBars).UpdateCommand(control.Command, objects, primaryCommandTarget);
		}

		public override CommandStatus InvokeCommand(ICommandBarControl control)
		{
			nativeMenu.Manager.SelectionInfo.UnLockNullPressedChanging();
			return ((CommandBarService)ServiceManager.CommandBars).InvokeCommand(control.Command, objects, primaryCommandTarget);
		}

		public override void ShowPopup(System.Drawing.Point position, ICommandTarget primaryCommandTarget)
		{
			// This overload shows a static menu: objects stay null, so nativeMenu_BeforePopup
			// builds the bar's own controls instead of querying commands.
			ShowPopup(position, null, primaryCommandTarget);
		}
		#endregion

		internal void ShowPopup(System.Drawing.Point position, ICollection objects, ICommandTarget primaryCommandTarget)
		{
			if(nativeMenu == null)
				CreateNativeItem();

			// Target and objects are stored before showing because nativeMenu_BeforePopup reads
			// them while the menu opens. If showing throws, they are cleared before the exception
			// is rethrown.
			this.primaryCommandTarget = primaryCommandTarget;
			this.objects = objects;

			try
			{
				nativeMenu.ShowPopup(position);
			}
			catch
			{
				this.primaryCommandTarget = null;
				this.objects = null;
				throw;				
			}
		}

		internal void CreateControls(IInternalCommandBar commandBar, ICommand command)
		{
			// Asks the command service for the commands under command (null for the top level),
			// using the current objects and target. Submenu entries become PopupSubMenuBar
			// instances, whose MenuBar constructor adds their control to commandBar; other entries
			// are added directly at their position.
			System.Collections.Hashtable commands = ((CommandBarService)ServiceManager.CommandBars).GetCommands(command, objects, primaryCommandTarget);
			foreach(CommandInfo ci in commands.Values)
				if(ci.ControlType == CommandBarControlType.SubMenu)
					new PopupSubMenuBar(this, barManager, commandBar, null, null, ci.Position, ci.Command);
				else
          commandBar.AddControl(ci.Command, ci.ControlType, ci.Position);

			commandBar.CreateControls();
		}

		protected override void CreateNativeItem()
		{
			nativeMenu = new PopupMenu();
			nativeMenu.Manager = barManager;
      nativeMenu.BeforePopup += new System.ComponentModel.CancelEventHandler(nativeMenu_BeforePopup);
      nativeMenu.CloseUp += new EventHandler(nativeMenu_CloseUp);
			nativeItem = nativeMenu;
		}

		protected override IInternalBarControl CreateBarControl(ICommand command, CommandBarControlType type, int position)
		{
			IInternalBarControl newControl = null;

			switch(type)
			{
				case CommandBarControlType.Button:
					newControl = new CommandBarButton(this, type, command, position);
					break;
				case CommandBarControlType.SubMenu:
					// Submenus get a PopupSubMenuControl; any type other than Button or SubMenu
					// throws.
					newControl = new PopupSubMenuControl(this, CommandBarControlType.SubMenu, command, position);
					break;
				default:
					throw new ArgumentException("Only type 'CommandBarControlType.Button' is supported.");
			}

			return newControl;
		}

		protected override void ClearLinks()
		{
		}
		
    private void nativeMenu_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
    {
      try
      {
        // With objects, the content is rebuilt from the command service on each opening; without
        // them, the bar's own controls are created and their states updated.
        if (objects != null)
          CreateControls(this, null);
        else
        {
          CreateControls();
          UpdateControls();
        }

        UpdateShortcuts();
        OnPopup();
      }
      catch
      {
        // On failure, the CloseUp cleanup runs before the exception propagates, so the stored
        // context does not carry into the next popup.
        nativeMenu_CloseUp(this, null);
        throw;
      }
    }
    
    /// <summary>
    /// The target is always cleared. An object-based popup also clears its objects and calls Delete
    /// on the bar, while a static popup is not deleted.
    /// </summary>
    private void nativeMenu_CloseUp(object sender, EventArgs e)
    {
      primaryCommandTarget = null;
      if (objects != null)
      {
        objects = null;
        Delete();
      }
    }
	}
	#endregion

  #region PopupListBar

  /// <summary>
	/// Represents a popup list bar that hosts the list of a list command.
	/// </summary>
	internal class PopupListBar : CommandBarBase
	{
    /// <summary>
    /// Initializes a new instance of the PopupListBar class.
    /// </summary>
    /// <param name="barManager">The bar manager.</param>
    /// <param name="name">The name of the bar.</param>
    /// <param name="id">The id of the bar.</param>
    /// <param name="command">The list command.</param>
    public PopupListBar(BarManager barManager, string name, Guid id, IListCommand command) : base(barManager, CommandBarType.List, name, name, id)
		{
			this.command = command;
		}

    private IListCommand command;
		private PopupControlContainer nativeList;

		/// <exclude/>
		public override bool Visible
		{
			get { return nativeList == null ? false : nativeList.Visible; }
			set {}
		}

    /// <inheritdoc />
		public override ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position)
		{
			// The only control is the list built in CreateNativeItem, so adding controls is not
			// supported.
			throw new NotSupportedException();
		}

    /// <inheritdoc />
		public override CommandStatus InvokeCommand(ICommandBarControl control)
		{
			// The chosen index is copied to the list command and the popup is hidden before the
			// base class invokes the command.
			command.SelectedIndex = (control as PopupListBarControl).SelectedIndex;
			nativeList.HidePopup();
			return base.InvokeCommand(control);
		}

		/// <exclude/>
		protected override IInternalBarControl CreateBarControl(ICommand command, CommandBarControlType type, int position)
		{
			throw new NotSupportedException();
		}

    /// <inheritdoc />
		protected override void CreateNativeItem()
		{
			nativeList = new PopupControlContainer();
			nativeList.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			// The list control is stored as controls[0], which OnBeforePopup later updates; the
			// command is told about it through OnControlAdded when one is set.
			PopupListBarControl barControl = new PopupListBarControl(this, CommandBarControlType.Edit, command);
			nativeList.Controls.Add(barControl.NativeListBox);
			controls.Add(barControl);
			if(command != null)
				((Command)command).OnControlAdded(barControl);

			nativeItem = nativeList;
		}

    /// <inheritdoc />
		public override void OnBeforePopup(ref bool cancelPopup)
		{
			if(command != null)
			{
				// FillItems is set only while UpdateCommand runs and is reset in the finally block
				// even if the update throws.
				command.FillItems = true;
				try
				{
					CommandStatus status = ((ICommandTarget)ServiceManager.Commands).UpdateCommand(command, null);
					// The popup is cancelled unless the command is Enabled and visible; with a
					// null command, cancelPopup keeps the caller's value.
					cancelPopup = status != CommandStatus.Enabled || command.Visible == false;
				}
				finally
				{
					command.FillItems = false;
				}
			}
			// The list control is refreshed only if the popup will open and its native item
			// exists.
			if(!cancelPopup && NativeItem != null)
				((PopupListBarControl)controls[0]).UpdateState();
		}
	}

  #endregion
}
