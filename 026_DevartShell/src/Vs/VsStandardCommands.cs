using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
	/// <summary>
	/// Visual Studio IDE standard commands Setup/Register
	/// </summary>
	public class VsStandardCommands
	{
		#region Setup

		/// <summary>
		/// Setup UI for standard commands
		/// </summary>
		public static void SetupUI()
		{
			// The names added here must match the names given to RegisterCommandHandlers and to
			// VsCommandTable.InitializeTable, or handlers and IDE command IDs will not find these
			// commands.
			ICommandService commands = ServiceManager.Commands;

			// Document views
			commands.AddCommand("Design",
				"Standard",
				"View",
				GlossaryRes.Design,
				string.Empty,
				-1,
				CommandBehaviour.IgnoreActive | CommandBehaviour.IgnoreVisible);

			// Text, Design and Code share one handler pair, which looks up the document view by
			// the command's text, so the third argument has to match a view name.
			commands.AddCommand("Text",
				"Standard",
				"View",
				GlossaryRes.Text,
				string.Empty,
				-1,
				CommandBehaviour.IgnoreActive | CommandBehaviour.IgnoreVisible);

			commands.AddCommand("Code",
				"Standard",
				"View",
				GlossaryRes.Code,
				string.Empty,
				-1,
				CommandBehaviour.IgnoreActive | CommandBehaviour.IgnoreVisible);

			// CopyFullPath and OpenContaningFolder get their IDE IDs in VsCommandTable, so the
			// spelling of these names must stay as it is, misspellings included.
			commands.AddCommand("CopyFullPath",
				"Standard",
				"Window",
				string.Empty,
				string.Empty,
				-1,
				CommandBehaviour.None);

			commands.AddCommand("OpenContaningFolder",
				"Standard",
				"Window",
				string.Empty,
				string.Empty,
				-1,
				CommandBehaviour.None);
		}
		#endregion

		#region Register
		/// <summary>
		/// Register all command identifiers with command manager
		/// </summary>
		/// <param name="commandTarget">The command target</param>
		/// <param name="projectSupport">If true, support projects</param>
		public static void RegisterCommandHandlers(ICommandTarget commandTarget, bool projectSupport)
		{
			// Setup update and invocation event handlers

			// Register document views
			commandTarget.RegisterCommandHandlers(
				"Design",
				"Standard",
				new CommandHandler(DocView_Invoke),
				new CommandHandler(DocView_Update));

			// Each view command uses the same DocView handlers, so adding another view only needs
			// an AddCommand in SetupUI and a registration here.
			commandTarget.RegisterCommandHandlers(
				"Text",
				"Standard",
				new CommandHandler(DocView_Invoke),
				new CommandHandler(DocView_Update));

			commandTarget.RegisterCommandHandlers(
				"Code",
				"Standard",
				new CommandHandler(DocView_Invoke),
				new CommandHandler(DocView_Update));

			commandTarget.RegisterCommandHandlers(
				"CopyFullPath",
				"Standard",
				new CommandHandler(CopyPath_Invoke),
				new CommandHandler(CopyPathOrBrowse_Update));

			// OpenContaningFolder registers only an update handler and no invoke handler.
			commandTarget.RegisterCommandHandlers(
				"OpenContaningFolder",
				"Standard",
				null,
				new CommandHandler(CopyPathOrBrowse_Update));

			// Delete is registered only with project support, because its handlers depend on the
			// project manager tool window and on VsProjectService.
			if (projectSupport)
				commandTarget.RegisterCommandHandlers(
					"Delete",
					"Standard",
					new CommandHandler(Delete_Invoke),
					new CommandHandler(Delete_Update));
		}
		#endregion

		#region Handlers
		#region Document Views
		/// <summary>
		/// System notified command is invoked on this command
		/// </summary>
		/// <param name="command">Command object</param>
		/// <param name="status">Command status</param>
		/// <param name="instance">Custom parameter for command invocation</param>
		protected static void DocView_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			// If the active window is not a document window, status is left as it came in.
			if (ServiceManager.Windows.ActiveWindow is IDocumentWindow documentWindow)
			{
				// The view is looked up by the command's text, so that text must equal a view name
				// in the document.
				IDocumentView view = documentWindow.Document.Views[command.Text];
				if (view != null)
					documentWindow.ActiveView = view;
				status = CommandStatus.SupportedAndHandled;
			}
		}

		/// <summary>
		/// System requests this command update
		/// </summary>
		/// <param name="command">Command object</param>
		/// <param name="status">Command status</param>
		/// <param name="instance">Custom parameter for command update</param>
		protected static void DocView_Update(ICommand command, ref CommandStatus status, object instance)
		{
			// Everything is reset first so that a window without a matching view shows the command
			// hidden and unchecked.
			command.Enabled = command.Visible = command.Checked = false;
			if (ServiceManager.Windows.ActiveWindow is IDocumentWindow documentWindow)
			{
				IDocument document = documentWindow.Document;
				IDocumentView view = document.Views[command.Text];
				if (view != null)
				{
					command.Enabled = command.Visible = true;
					// Checked marks the view that is active now, so the view commands act like
					// radio items.
					command.Checked = documentWindow.ActiveView == view;
				}
			}
			// Status is always set to handled, even when the command ends up hidden.
			status = CommandStatus.SupportedAndHandled;
		}
		#endregion

		/// <summary>
		/// System notified command is invoked on this command
		/// </summary>
		/// <param name="command">Command object</param>
		/// <param name="status">Command status</param>
		/// <param name="instance">Custom parameter for command invocation</param>
		private static void CopyPath_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			// If no document window is active, the command is reported as disabled and the
			// clipboard is not touched.
			if (!(ServiceManager.Windows.ActiveWindow is IDocumentWindow documentWindow))
				status = CommandStatus.SupportedButDisabled;
			else
			{
				IDocument document = documentWindow.Document;
				// The second argument keeps the moniker on the clipboard after the process exits.
				Clipboard.SetDataObject(document.Moniker, true);
			}
		}

		/// <summary>
		/// System requests this command update
		/// </summary>
		/// <param name="command">Command object</param>
		/// <param name="status">Command status</param>
		/// <param name="instance">Custom parameter for command update</param>
		private static void CopyPathOrBrowse_Update(ICommand command, ref CommandStatus status, object instance)
		{
			if (!(ServiceManager.Windows.ActiveWindow is IDocumentWindow documentWindow))
				status = CommandStatus.SupportedButDisabled;
			else
			{
				// The command is shown only for a saved document that is file based, because new
				// or non-file documents have no path to copy or browse.
				command.Enabled = command.Visible = documentWindow.Document != null && !documentWindow.Document.IsNew && VsDocumentService.IsDocumentFileBased(documentWindow.Document);
				if (!command.Enabled)
					status = CommandStatus.SupportedAndHandled;
				else
					status = CommandStatus.SupportedButDisabled;
			}
		}

		/// <summary>
		/// System notified command is invoked on this command
		/// </summary>
		/// <param name="command">Command object</param>
		/// <param name="status">Command status</param>
		/// <param name="instance">Custom parameter for command invocation</param>
		private static void Delete_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			// The window service may not be there, so the lookup uses TryGetService and a null
			// check instead of ServiceManager.Windows.
			IWindowService windowService = ServiceManager.TryGetService<IWindowService>();
			IToolWindow activeToolWindow = windowService == null ? null : windowService.ActiveWindow as IToolWindow;
			if (activeToolWindow != null && activeToolWindow.Id == ToolWindows.ProjectManager)
				ServiceManager.Globals[Devart.Shell.Constants.SelectedProjectItemsCount] = ((VsProjectService)ServiceManager.Projects).GetSelectedNodesCount();
			// Status is always set to disabled here, whether or not the count was stored.
			status = CommandStatus.SupportedButDisabled;
		}

		/// <summary>
		/// System requests this command update
		/// </summary>
		/// <param name="command">Command object</param>
		/// <param name="status">Command status</param>
		/// <param name="instance">Custom parameter for command update</param>
		private static void Delete_Update(ICommand command, ref CommandStatus status, object instance)
		{
			IWindowService windowService = ServiceManager.TryGetService<IWindowService>();
			IToolWindow activeToolWindow = windowService == null ? null : windowService.ActiveWindow as IToolWindow;
			// Delete is enabled only while the project manager tool window is active, and is
			// disabled everywhere else.
			if (activeToolWindow != null && activeToolWindow.Id == ToolWindows.ProjectManager)
			{
				command.Enabled = true;
				status = CommandStatus.SupportedAndHandled;
			}
			else
				status = CommandStatus.SupportedButDisabled;
		}
		#endregion

	}
}
