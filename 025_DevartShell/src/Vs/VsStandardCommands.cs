/*
 * Defines shell commands for switching a document window between its Design, Text and Code views
 * and for acting on the active document's file. It then attaches static invoke and update handlers
 * to a command target, using the same name and the Standard category. Update handlers derive
 * Enabled, Visible and Checked from the active window, and set status to Successfull when they
 * settle the state or Unknown otherwise. Delete gets handlers only when project support is
 * requested, and they act only while the project manager tool window is active.
 */
namespace Devart.Shell.Vs
{
	#region Using directives


	using Devart.Shell.TextEditor;
	using Devart.XData;

	#endregion Using directives

	/// <summary>Helper class for setting up and handling standard commands.</summary>
	public class VsStandardCommands
	{
		/// <summary>Sets up the necessary commands.</summary>
		public static void SetupUI()
		{
			ICommandService cs = ServiceManager.Commands;

			// The view handlers look up Document.Views by command.Text, so a view command is shown
			// only when the active document has a view under that text.
			cs.AddCommand("Design",				"Standard",	"View", GlossaryRes.Design,	string.Empty, -1, CommandBehaviour.DocumentView);
			cs.AddCommand("Text",				"Standard",	"View", GlossaryRes.Text,		string.Empty, -1, CommandBehaviour.DocumentView);
			cs.AddCommand("Code",				"Standard",	"View", GlossaryRes.Code,		string.Empty, -1, CommandBehaviour.DocumentView);

			cs.AddCommand("CopyFullPath",		"Standard",	"Window", string.Empty, string.Empty, -1, CommandBehaviour.None);
			cs.AddCommand("OpenContaningFolder",	"Standard",	"Window", string.Empty, string.Empty, -1, CommandBehaviour.None);
		}

		/// <summary>Registers the command handlers.</summary>
		public static void RegisterCommandHandlers(ICommandTarget commandTarget, bool projectSupport)
		{
			// Document Views
			commandTarget.RegisterCommandHandlers("Design", "Standard", new CommandHandler(DocView_Invoke), new CommandHandler(DocView_Update));
			commandTarget.RegisterCommandHandlers("Text",	"Standard", new CommandHandler(DocView_Invoke), new CommandHandler(DocView_Update));
			commandTarget.RegisterCommandHandlers("Code",	"Standard", new CommandHandler(DocView_Invoke), new CommandHandler(DocView_Update));

			commandTarget.RegisterCommandHandlers("CopyFullPath",		"Standard", new CommandHandler(CopyPath_Invoke),		new CommandHandler(CopyPathOrBrowse_Update));
			// Only an update handler is attached here; it shows this command under the same
			// conditions as CopyFullPath.
			commandTarget.RegisterCommandHandlers("OpenContaningFolder",	"Standard", null,											new CommandHandler(CopyPathOrBrowse_Update));

			if (projectSupport)
			{
				commandTarget.RegisterCommandHandlers("Delete", "Standard", new CommandHandler(Delete_Invoke), new CommandHandler(Delete_Update));
			}
		}

		#region Command Handlers

		#region Document Views

		/// <summary>
		/// Status becomes Successfull whenever a document window is active, even if that window has
		/// no view named by command.Text; otherwise status is left as passed in.
		/// </summary>
		protected static void DocView_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			IDocumentWindow window = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
			if (window != null)
			{
				IDocumentView view = window.Document.Views[command.Text];
				if (view != null)
				{
					window.ActiveView = view;
				}
				status = CommandStatus.Successfull;
			}
		}

		protected static void DocView_Update(ICommand command, ref CommandStatus status, object instance)
		{
			// All flags are cleared first, so a tool window, or a document lacking this view,
			// hides, disables and unchecks the command.
			command.Enabled = command.Visible = command.Checked = false;

			IDocumentWindow window = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
			if (window != null)
			{
				IDocumentView view = window.Document.Views[command.Text];
				if (view != null)
				{
					command.Visible = command.Enabled = true;
					// Only the command naming the current view is checked: with the Code view
					// active, Code is checked while Design and Text are not.
					command.Checked = window.ActiveView == view;
				}
			}

			status = CommandStatus.Successfull;
		}

		#endregion

		private static void CopyPath_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			IDocumentWindow doc = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
			if (doc == null)
			{
				status = CommandStatus.Unknown;
				return;
			}
			// Passing true keeps the moniker on the clipboard after the application exits.
			System.Windows.Forms.Clipboard.SetDataObject(doc.Document.Moniker, true);
		}

		private static void CopyPathOrBrowse_Update(ICommand command, ref CommandStatus status, object instance)
		{
			IDocumentWindow doc = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
			if (doc == null)
			{
				status = CommandStatus.Unknown;
				return;
			}
			// For example, a new, unsaved document has IsNew true, so both commands are hidden and
			// disabled.
			command.Enabled = command.Visible = doc.Document != null && (!doc.Document.IsNew) && VsDocumentService.IsDocumentFileBased(doc.Document);
			if (!command.Enabled)
			{
				status = CommandStatus.Successfull;
				return;
			}
			status = CommandStatus.Unknown;
		}

		#region Project Management

		private static void Delete_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			IWindowService ws = ServiceManager.TryGetService<IWindowService>();
			IToolWindow tw = (ws == null) ? null : ws.ActiveWindow as IToolWindow;
			if (tw != null && tw.Id == ToolWindows.ProjectManager)
			{
				// Records in a global value how many project nodes are selected; the cast throws
				// InvalidCastException if the project service is not a VsProjectService.
				ServiceManager.Globals[Constants.SelectedProjectItemsCount] = ((VsProjectService)ServiceManager.Projects).GetSelectedNodesCount();
			}
			// Status is set to Unknown whether or not the count was recorded.
			status = CommandStatus.Unknown;
		}

		private static void Delete_Update(ICommand command, ref CommandStatus status, object instance)
		{
			IWindowService ws = ServiceManager.TryGetService<IWindowService>();
			IToolWindow tw = (ws == null) ? null : ws.ActiveWindow as IToolWindow;
			if (tw != null && tw.Id == ToolWindows.ProjectManager)
			{
				command.Enabled = true;
				status = CommandStatus.Successfull;
				return;
			}
			status = CommandStatus.Unknown;
		}

		#endregion Project Management

		#endregion Command Handlers
	}
}
