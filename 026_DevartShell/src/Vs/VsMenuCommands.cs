/*
 * Connects the IDE's command and menu model to the Visual Studio shell. VsCommandBarService builds
 * popup, toolbar and menu bars, and its VsPopupMenu shows context menus through the shell, passing
 * the command target wrapped in a CommandTargetBridge. VsCommandService maps shell command IDs
 * (group GUID plus number) to commands registered by name through AddCommand. It answers the
 * shell's Exec and QueryStatus calls by asking the given targets in turn and turning the resulting
 * CommandStatus into an HRESULT. Commands that implement IListCommand are treated as combo boxes,
 * whose text and items travel to and from the shell as VARIANTs.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.OLE.Automation;
using SAFEARRAY = System.OLE.Automation.SAFEARRAY;
using SAFEARRAYBOUND = System.OLE.Automation.SAFEARRAYBOUND;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Devart.XUtils;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using DevExpress.XtraBars;

namespace Devart.Shell.Vs {
	#region VsPopupMenu

	/// <summary>
	/// Popup menu that is shown through the shell when it has a menu GUID, and falls back to the
	/// base popup otherwise.
	/// </summary>
	internal class VsPopupMenu : PopupMenuBar {
		private IVsServiceProvider serviceProvider;

		public VsPopupMenu(IVsServiceProvider serviceProvider, BarManager barManager, string name, Guid id)
		: base(barManager, name, id) {
			this.serviceProvider = serviceProvider;
		}

		/// <summary>
		/// A shell result of S_OK or any success code counts as shown and raises OnPopup. An empty
		/// Id or a failing HRESULT sends the call to the base ShowPopup at the same position.
		/// </summary>
		public override void ShowPopup(Point position, ICommandTarget primaryCommandTarget) {
			Guid menuID = Id;
			if(menuID != Guid.Empty) {
				POINTS[] pnts = new POINTS[1];
				pnts[0].x = (short)position.X;
				pnts[0].y = (short)position.Y;
				IVsUIShell uiShell = serviceProvider.GetService(typeof(SVsUIShell)) as IVsUIShell;
				int ret = uiShell.ShowContextMenu(0, ref menuID, 1, pnts, new CommandTargetBridge(primaryCommandTarget));
				if(ret >= VSConstants.S_OK) {
					OnPopup();
					return;
				}
			}
			base.ShowPopup(position, primaryCommandTarget);
		}
	}

	#endregion

	#region VsCommandBarService

	/// <summary>
	/// Command bar service that also listens for shell broadcast messages, so that an open popup
	/// can be closed when a particular message arrives.
	/// </summary>
	internal class VsCommandBarService : IdeCommandBarService, IVsBroadcastMessageEvents {
		private IVsServiceProvider serviceProvider;
		private IVsShell shell;
		private object lockObject = new object();
		/// <summary>
		/// Registration handle from AdviseBroadcastMessages. Zero means there is nothing to
		/// unregister.
		/// </summary>
		private uint broadcastMsgCookie = 0;

		public VsCommandBarService(IVsServiceProvider serviceProvider) {
			if(serviceProvider == null) throw new ArgumentNullException("serviceProvider");
			this.serviceProvider = serviceProvider;
			shell = (IVsShell)serviceProvider.GetService(typeof(SVsShell).GUID);
			// Subscribes at construction time. Unload is the matching step that removes the
			// subscription.
			shell.AdviseBroadcastMessages(this, out broadcastMsgCookie);
		}

		protected override void Initialize() {
			base.Initialize();
			// CreateCommandBar uses barManager for popups and menus, so Initialize must run before
			// any bar is created.
			barManager = (BarManager)ServiceManager.Globals["BarManager"];
		}

		/// <summary>
		/// Returns null, and adds nothing to List, for a type it does not handle and for a Menu
		/// with no parentBar.
		/// </summary>
		protected override ICommandBar CreateCommandBar(CommandBarType type, string name, string displayName, ICommand command, string parentName, int position, Guid id, ICommandBar parentBar, bool defaultVisible) {
			ICommandBar commandBar = null;
			if(type == CommandBarType.Popup) {
				commandBar = new VsPopupMenu(serviceProvider, barManager, name, id);
			}
			else if(type == CommandBarType.ToolBar) {
				commandBar = new VsCommandBar(type, name, displayName, parentName, id);
			}
			else if(type == CommandBarType.Menu && parentBar != null) {
				commandBar = new MenuBar(barManager, parentBar, name, displayName, position, command, id);
				commandBar.Visible = defaultVisible;
			}

			if(commandBar != null)
				List.Add(commandBar);

			return commandBar;
		}

		/// <summary>
		/// Controls are only added to Popup and Menu bars. Toolbars and a null parentBar give null.
		/// A Popup parent is cast to VsPopupMenu, which holds for popups made by CreateCommandBar.
		/// </summary>
		protected override ICommandBarControl CreateCommandControl(CommandBarControlType type, ICommand command, string commandBarName, int position, int width, bool showCaption, ICommandBar parentBar) {
			if(parentBar == null)
				return null;

			if(parentBar.Type == CommandBarType.Popup) {
				return ((VsPopupMenu)parentBar).AddControl(command, type, position);
			}

			else if(parentBar.Type == CommandBarType.Menu) {
				return parentBar.AddControl(command, type, position);
			}

			return null;
		}

		protected override void AttachCommandBarToControl(ICommandBar commandBar, ICommandBarControl commandControl) {
		}

		/// <summary>
		/// Asks the shell to query command state again, which comes back through QueryStatus. The
		/// lock keeps concurrent callers from running this at the same time.
		/// </summary>
		public override void UpdateControls() {
			lock(lockObject) {
				IVsUIShell shell = (IVsUIShell)serviceProvider.GetService(typeof(SVsUIShell));
				shell.UpdateCommandUI(0);
			}
		}

		/// <summary>
		/// Clearing the cookie means a second Unload skips UnadviseBroadcastMessages.
		/// </summary>
		public override void Unload() {
			if(broadcastMsgCookie != 0) {
				if(shell != null) shell.UnadviseBroadcastMessages(broadcastMsgCookie);
				broadcastMsgCookie = 0;
			}
			shell = null;
			base.Unload();
		}

		#region IVsBroadcastMessageEvents Members

		/// <summary>
		/// Hides the popup for message 28 only. Every message returns 0.
		/// </summary>
		public int OnBroadcastMessage(uint msg, IntPtr wParam, IntPtr lParam) {
			if(msg == 28)
				HidePopup();
			return 0;
		}

		#endregion
	}

	#endregion

	#region VsCommandService

	internal sealed class VsCommandService : CommandService,  IVsCommandService {
		/// <summary>
		/// Holds a command's name and group, and looks the command up on first use. A null result
		/// is not cached, so later reads search again.
		/// </summary>
		private class CommandReference {
			private string name = null;
			private string group = null;
			private ICommand command = null;

			public CommandReference(string name, string group) {
				this.name = name;
				this.group = group;
			}

			public ICommand Command {
				get {
					if(command == null)
						command = ServiceManager.Commands.FindCommand(name, group);
					return command;
				}
			}
		}

		/// <summary>
		/// Keyed by CommandID. CommandID compares by GUID and number, so equal pairs find the same
		/// entry.
		/// </summary>
		private Hashtable commandTable;

		public VsCommandService()
		: base() {
			commandTable = new Hashtable();
		}

		private ICommand GetCommand(ref Guid guid, int cmdId) {
			CommandReference cmdRef = commandTable[new System.ComponentModel.Design.CommandID(guid, cmdId)] as CommandReference;
			if(cmdRef == null)
				return null;
			return cmdRef.Command;
		}

		/// <summary>
		/// Returns false and keeps the existing entry when the GUID/number pair is already
		/// registered. The command itself is not looked up until it is first executed or queried.
		/// </summary>
		public bool AddCommand(Guid groupId, int commandId, string commandName, string commandGroup) {
			System.ComponentModel.Design.CommandID id = new System.ComponentModel.Design.CommandID(groupId, commandId);
			if(commandTable[id] != null) return false;
			commandTable.Add(id, new CommandReference(commandName, commandGroup));
			return true;
		}

		/// <summary>
		/// The order of targets is commandTarget, then secondaryTarget, then the target found by
		/// the command's group. Each step runs only if the one before did not reach OK, and a
		/// command is invoked only when UpdateCommand gives OK and it is enabled. With no targets
		/// given, the base service invokes the command. Combo commands skip this chain and go to
		/// ProcessCombo.
		/// </summary>
		public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut, ICommandTarget commandTarget, ICommandTarget secondaryTarget) {
			try {
				ICommand cmd = GetCommand(ref pguidCmdGroup, (int)nCmdID);
				if(cmd == null) return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;
				IListCommand combo = cmd as IListCommand;
				if(combo != null)
					return ProcessCombo(combo, pvaIn, pvaOut);

				const CommandStatus defaultStatus = CommandStatus.Unknown;
				CommandStatus status = defaultStatus;

				if(commandTarget == null && secondaryTarget == null)
					status = base.InvokeCommand(cmd, null);
				else {
					if(commandTarget != null) {
						status = commandTarget.UpdateCommand(cmd, null);
						if(status == CommandStatus.OK && cmd.Enabled)
							status = commandTarget.InvokeCommand(cmd, null);
					}
					if(status != CommandStatus.OK && secondaryTarget != null) {
						status = secondaryTarget.UpdateCommand(cmd, null);
						if(status == CommandStatus.OK && cmd.Enabled)
							status = secondaryTarget.InvokeCommand(cmd, null);
					}
					if(status != CommandStatus.OK) {
						commandTarget = GetTargetByGroup(cmd.Group, true);
						if(commandTarget != null) {
							status = commandTarget.UpdateCommand(cmd, null);
							if(status == CommandStatus.OK && cmd.Enabled)
								status = commandTarget.InvokeCommand(cmd, null);
						}
					}
				}

				// NotSupported, Unknown, any other non-OK status and OK map in turn to
				// NOTSUPPORTED, UNKNOWNGROUP, E_FAIL and S_OK.
				if(status == CommandStatus.NotSupported)
					return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;
				if(status == CommandStatus.Unknown)
					return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP;
				if(status != CommandStatus.OK)
					return VSConstants.E_FAIL;

				return VSConstants.S_OK;
			}
			catch(Exception e) {
				ServiceManager.HandleException(this, e);
				return VSConstants.S_OK;
			}
		}

		/// <summary>
		/// Answers only single-command queries. The target order matches Exec, but UpdateCommand
		/// alone is called and GetTargetByGroup is passed false.
		/// </summary>
		public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText, ICommandTarget commandTarget, ICommandTarget secondaryTarget) {
			try {
				if(cCmds != 1) return VSConstants.E_INVALIDARG;
				ICommand cmd = GetCommand(ref pguidCmdGroup, (int)prgCmds[0].cmdID);
				if(cmd == null)
					return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;

				IListCommand combo = cmd as IListCommand;
				// The first query sets FillItems. Every later query clears Items first, so the
				// list can be filled again without keeping stale entries.
				if(combo != null) {
					if(combo.FillItems)
						combo.Items.Clear();
					combo.FillItems = true;
				}

				const CommandStatus defaultStatus = CommandStatus.Unknown;
				CommandStatus status = defaultStatus;

				if(commandTarget == null && secondaryTarget == null)
					status = base.UpdateCommand(cmd, null);
				else {
					if(commandTarget != null) status = commandTarget.UpdateCommand(cmd, null);
					if(status != CommandStatus.OK && secondaryTarget != null) status = secondaryTarget.UpdateCommand(cmd, null);
					if(status != CommandStatus.OK) {
						commandTarget = GetTargetByGroup(cmd.Group, false);
						if(commandTarget != null) status = commandTarget.UpdateCommand(cmd, null);
					}
				}

				if(status == CommandStatus.NotSupported)
					return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;
				if(status == CommandStatus.Unknown)
					return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP;
				if(status != CommandStatus.OK)
					return VSConstants.E_FAIL;

				// Only reached on OK. Builds the shell's flags from the command's Enabled, Checked
				// and Visible state.
				prgCmds[0].cmdf = (uint)OLECMDF.OLECMDF_SUPPORTED;
				if(cmd.Enabled) prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
				if(cmd.Checked) prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_LATCHED;
				if(!cmd.Visible) prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_INVISIBLE;

				// Writes into the shell's OLECMDTEXT buffer. By that structure's layout, offset 4
				// is cwActual and offset 12 is the start of the character array. Text is copied
				// only when cmdtextf is 1.
				if(pCmdText != IntPtr.Zero) {
					OLECMDTEXT oleCmdText = (OLECMDTEXT)Marshal.PtrToStructure(pCmdText, typeof(OLECMDTEXT));
					if(oleCmdText.cmdtextf == 1 && cmd.Text != null) {
						string text = cmd.Text;
						// One slot is kept for the terminating zero. With cwBuf 10 and text "Hello
						// World!" (12 chars), arraySize is 9: nine chars are copied, a zero goes
						// into slot 9, and cwActual becomes 10.
						int arraySize = (int)oleCmdText.cwBuf - 1;
						if(text.Length < arraySize) arraySize = text.Length;
						if(arraySize > 0) {
							Marshal.WriteInt32(pCmdText, 4, arraySize + 1);
							IntPtr pText = Marshal.StringToBSTR(text);
							for(int i = 0; i < arraySize; i++)
								Marshal.WriteInt16(pCmdText, 4 + 8 + i * 2, Marshal.ReadInt16(pText, i * 2));
							Marshal.WriteInt16(pCmdText, 4 + 8 + arraySize * 2, (short)0);
							Marshal.FreeBSTR(pText);
						}
					}
				}

				return VSConstants.S_OK;
			}
			catch(Exception e) {
				ServiceManager.HandleException(this, e);
				return VSConstants.S_OK;
			}
		}


		/// <summary>
		/// Exec uses this for list commands. When pvaIn is set it carries the new value from the
		/// shell. Otherwise pvaOut is read to see whether the shell wants the item list or the
		/// current text.
		/// </summary>
		private static int ProcessCombo(IListCommand combo, IntPtr pvaIn, IntPtr pvaOut) {
			if(combo == null || pvaIn == IntPtr.Zero && pvaOut == IntPtr.Zero)
				return VSConstants.E_INVALIDARG;

			if(pvaIn != IntPtr.Zero) {
				VARIANT value = (VARIANT)Marshal.PtrToStructure(pvaIn, typeof(VARIANT));
				// A string that matches an item selects that item. Otherwise the text is kept as
				// typed. Either way the command is invoked once.
				if(value.vt == (uint)VarEnum.VT_BSTR) {
					string text = Marshal.PtrToStringBSTR(new IntPtr(value.variant));
					int i, n;
					n = combo.Items.Count;
					for(i = 0; i < n; i++) {
						if(combo.Items[i] == text) {
							combo.SelectedIndex = i;
							((ICommand)combo).Text = text;
							ServiceManager.Commands.InvokeCommand((ICommand)combo, null);
							break;
						}
					}
					if(i == n) {
						((ICommand)combo).Text = text;
						ServiceManager.Commands.InvokeCommand((ICommand)combo, null);
					}
				}
				else if(value.vt == (uint)VarEnum.VT_I2 || value.vt == (uint)VarEnum.VT_I4) {
					combo.SelectedIndex = value.variant;
					ServiceManager.Commands.InvokeCommand((ICommand)combo, null);
				}
			}
			else {
				VARIANT value = (VARIANT)Marshal.PtrToStructure(pvaOut, typeof(VARIANT));
				// Fills a one-dimensional, zero-based SAFEARRAY with one new BSTR per item. The
				// array is returned to the shell as BSTR|ARRAY in pvaOut.
				if(value.vt == (uint)VarEnum.VT_ARRAY) {
					SAFEARRAYBOUND[] dims = new SAFEARRAYBOUND[1];
					IntPtr[] pData = new IntPtr[1];

					int i, n = combo.Items.Count;
					dims[0].lLbound = 0;
					dims[0].cElements = n;

					IntPtr pDims = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SAFEARRAYBOUND)));
					Marshal.StructureToPtr(dims[0], pDims, true);
					IntPtr arr = SAFEARRAY.SafeArrayCreate((uint)VarEnum.VT_BSTR, 1, pDims);
					Marshal.FreeHGlobal(pDims);
					int elementSize = SAFEARRAY.SafeArrayGetElemsize(arr);
					SAFEARRAY.SafeArrayAccessData(arr, pData);

					for(i = 0; i < n; i++)
						Marshal.WriteIntPtr(new IntPtr((int)pData[0] + i * elementSize), Marshal.StringToBSTR(combo.Items[i]));

					SAFEARRAY.SafeArrayUnaccessData(arr);

					value.vt = (ushort)((uint)VarEnum.VT_BSTR | (uint)VarEnum.VT_ARRAY);
					value.variant = (int)arr;
					Marshal.StructureToPtr(value, pvaOut, true);
				}
				else if(value.vt == (uint)VarEnum.VT_BSTR) {
					string text = null;
					if(combo.Items.Count > 0) {
						text = ((ICommand)combo).Text;
						if(combo.SelectedIndex >= 0 && combo.SelectedIndex < combo.Items.Count)
							text = combo.Items[combo.SelectedIndex];
					}
					if(text == null) text = string.Empty;

					value.vt = (ushort)VarEnum.VT_BSTR;
					value.variant = (int)Marshal.StringToBSTR(text);
					Marshal.StructureToPtr(value, pvaOut, true);
				}
			}
			return VSConstants.S_OK;
		}
	}
	#endregion
}
