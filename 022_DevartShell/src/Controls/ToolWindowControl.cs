/*
 * Base user control hosted in a tool window. It builds a help context on demand, filled from
 * HelpKeyword, and hands it to the window when Window is assigned. WM_MOUSEACTIVATE raises
 * Activated. Key presses go to child controls first, and Escape reactivates the active document's
 * window. Commands go first to the handlers registered through CommandHelper and then to the
 * focused child if it is a command target.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Devart.Shell.Utils;

using Devart.Common;
using ModernForms = System.Windows.Forms;

namespace Devart.Shell.Controls
{
	public class ToolWindowControl : UserControl, IToolWindowControl, ICommandTarget, IHelpContextProvider
	{
		#region Private Fields

		private const int GA_PARENT = 1;

		private System.ComponentModel.IContainer components;
		private IToolWindow window;
		private string helpKeyword = null;
		protected CommandTargetHelper commandHelper;
		private IHelpContext helpContext = null;
		/// <summary>
		/// Set once in the constructor for the RStudio and SQLQueryAnalyzer hosts, in which
		/// WM_SETFOCUS also raises OnEnter.
		/// </summary>
		private bool notStudio;

		#endregion

		#region Events

		public event EventHandler Activated;

		public event EventHandler FloatingSizeChanged;

		protected void OnFloatingSizeChanged()
		{
			if (FloatingSizeChanged != null)
				FloatingSizeChanged(this, EventArgs.Empty);
		}

		#endregion

		#region Constructors

		public ToolWindowControl()
		{
			InitializeComponent();
			Font = WinUtils.FontTahoma;

			IdeType t = ServiceManager.Shell.IdeType;
			notStudio = (t == IdeType.RStudio || t == IdeType.SQLQueryAnalyzer);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
					components = null;
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region IHelpContextProvider Members

		/// <summary>
		/// Built once on first read; while no help service exists it returns null and retries on
		/// the next read.
		/// </summary>
		public virtual IHelpContext HelpContext
		{
			get
			{
				if (helpContext == null)
				{
					IHelpService helpSvc = ServiceManager.Help;
					if (helpSvc != null)
					{
						helpContext = helpSvc.CreateEmptyHelpContext();
						if (! string.IsNullOrEmpty(helpKeyword))
							helpContext.Keywords.Add(new HelpKeyword(helpKeyword, HelpKeywordUsage.Full));
					}
				}
				return helpContext;
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// False when the window is hidden, or when intersecting its screen rectangle with each
		/// ancestor up to the desktop leaves nothing. Example: a 0..100 rectangle inside a parent
		/// at 150..300 intersects to empty.
		/// </summary>
		public virtual bool IsOnScreen
		{
			get
			{
				if (UnsafeNativeMethods.IsWindowVisible(Handle) == 0)
					return false;

				Rectangle myRect = WinUtils.GetWindowRect(Handle);

				IntPtr self = UnsafeNativeMethods.GetAncestor(Handle, GA_PARENT);
				IntPtr desk = UnsafeNativeMethods.GetDesktopWindow();

				bool visible = true;
				for (IntPtr w = self; w != IntPtr.Zero && w != desk; w = UnsafeNativeMethods.GetAncestor(w, GA_PARENT))
				{
					myRect.Intersect(WinUtils.GetWindowRect(w));
					if (myRect.Width <= 0 || myRect.Height <= 0)
					{
						visible = false;
						break;
					}
				}
				return visible;
			}
		}

		public string HelpKeyword
		{
			get { return helpKeyword; }
			// If the context already exists, its keywords are rewritten; otherwise the getter adds
			// the keyword when it builds the context.
			set
			{
				if (helpKeyword != value)
				{
					helpKeyword = value;
					if (helpContext != null)
					{
						helpContext.Keywords.Clear();
						if (! string.IsNullOrEmpty(helpKeyword))
							helpContext.Keywords.Add(new HelpKeyword(helpKeyword, HelpKeywordUsage.Full));
					}
				}
			}
		}

		public virtual IToolWindow Window
		{
			get
			{
				return window;
			}
			set
			{
				if (window != value)
				{
					window = value;
					// Reading HelpContext here may create the context before handing it to the
					// window.
					if (window != null)
						window.HelpContext = HelpContext;
				}
			}
		}

		public virtual Size FloatingSize
		{
			get
			{
				return Size.Empty;
			}
		}

		protected CommandTargetHelper CommandHelper
		{
			get
			{
				if (commandHelper == null)
					commandHelper = new CommandTargetHelper();
				return commandHelper;
			}
		}

		protected virtual ICommandTarget ActiveCommandTarget
		{
			get
			{
				return ActiveControl as ICommandTarget;
			}
		}

		protected virtual bool CanProcessTab
		{
			get { return true; }
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Mnemonics are handled only while this control's tool window is the active window.
		/// </summary>
		protected override bool ProcessMnemonic(char charCode)
		{
			if (window != null && ServiceManager.Windows.ActiveWindow == window)
				return base.ProcessMnemonic(charCode);
			else
				return false;
		}

		/// <summary>
		/// A set high bit of GetKeyState means the key is down; each held modifier adds the
		/// matching Keys modifier flag. Example: Ctrl+S gives 0x53 + 0x20000 = 0x20053, which is
		/// Shortcut.CtrlS.
		/// </summary>
		public static ModernForms.Shortcut GetShortcut(int vkCode)
		{
			ushort shiftState = UnsafeNativeMethods.GetKeyState(NativeMethods.VK_SHIFT);
			ushort ctrlState = UnsafeNativeMethods.GetKeyState(NativeMethods.VK_CONTROL);
			ushort altState = UnsafeNativeMethods.GetKeyState(NativeMethods.VK_MENU);
			if ((ctrlState & 0x8000) != 0)
				vkCode += 0x20000;
			if ((altState & 0x8000) != 0)
				vkCode += 0x40000;
			if ((shiftState & 0x8000) != 0)
				vkCode += 0x10000;
			return (ModernForms.Shortcut)vkCode;
		}

		protected override void WndProc(ref ModernForms.Message m)
		{
			if (m.Msg == NativeMethods.WM_MOUSEACTIVATE)
				OnActivated();
			if (notStudio)
			{
				if (m.Msg == NativeMethods.WM_SETFOCUS)
					OnEnter(EventArgs.Empty);
			}
			base.WndProc (ref m);
		}

		protected override bool ProcessKeyPreview(ref ModernForms.Message m)
		{
			if (m.Msg == NativeMethods.WM_KEYDOWN)
			{
				// The shortcut includes modifier flags, so Shift+Escape does not match the Escape
				// test below.
				ModernForms.Shortcut shortcut = ToolWindowControl.GetShortcut((int)m.WParam);
	
				ModernForms.Control child = ModernForms.Control.FromChildHandle(m.HWnd);
				// The child that owns the message gets the first chance to handle it.
				if (child != null && child != this && child.PreProcessMessage(ref m))
					return true;

				// Escape moves focus back to the active document's window when another window is
				// active, except in SQLQueryAnalyzer.
				if (ServiceManager.Shell.IdeType != IdeType.SQLQueryAnalyzer && shortcut == (ModernForms.Shortcut)ModernForms.Keys.Escape)
				{
					IDocument doc = ServiceManager.Documents.ActiveDocument;
					if (doc != null && doc.Window != ServiceManager.Windows.ActiveWindow)
					{
						doc.Window.Activate();
						return true;
					}
				}
			}
			return base.ProcessKeyPreview(ref m);
		}

		protected override bool ProcessTabKey(bool forward)
		{
			// By default Tab moves only among tab stops, looks inside nested containers and wraps
			// around within this control.
			if (CanProcessTab)
				return SelectNextControl(ActiveControl, forward, true, true, true);
			else
				return base.ProcessTabKey(forward);
		}

		#endregion

		#region Private Methods

		private void OnActivated()
		{
			if (Activated != null)
				Activated(this, EventArgs.Empty);
		}

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			// 
			// ToolWindowControl
			// 
			this.Name = "ToolWindowControl";
		}

		#endregion

		#region IToolWindowControl Members

		public virtual void OnToolWindowActivated()
		{
		}

		/// <summary>
		/// Default returns true, which lets the window close.
		/// </summary>
		public virtual bool OnToolWindowClosing()
		{
			return true;
		}

		public virtual void OnToolWindowClosed()
		{
		}

		public virtual string ShortcutContext
		{
			get { return null; }
		}

		public virtual string UIContext
		{
			get { return null; }
		}

		#endregion

		#region ICommandTarget Members

		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
		{
			CommandHelper.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
		}

		public CommandStatus UpdateCommand(ICommand command, object instance)
		{
			CommandStatus res = CommandStatus.NotSupported;
			// The field is read directly, so no helper is created when no handlers were
			// registered.
			if (commandHelper != null)
				res = commandHelper.UpdateCommand(command, instance);
	
			// If the helper result is not Supported, the focused child is asked. If it also
			// returns NotSupported, the helper's own result is kept; the target != this check
			// avoids asking this control again.
			if (res != CommandStatus.Supported)
			{
				CommandStatus currentres = res;
				ICommandTarget target = ActiveCommandTarget;
				if (target != null && target != this)
					res = target.UpdateCommand(command, instance);
				if (res == CommandStatus.NotSupported)
					res = currentres;
			}
			return res;
		}

		public CommandStatus InvokeCommand(ICommand command, object instance)
		{
			CommandStatus res = CommandStatus.NotSupported;
			if (commandHelper != null)
				res = commandHelper.InvokeCommand(command, instance);
			// Same routing as UpdateCommand: registered handlers first, then the focused child
			// command target.
			if (res != CommandStatus.Supported)
			{
				CommandStatus currentres = res;
				ICommandTarget target = ActiveCommandTarget;
				if (target != null && target != this)
					res = target.InvokeCommand(command, instance);
				if (res == CommandStatus.NotSupported)
					res = currentres;
			}
			return res;
		}

		#endregion
	}
}
