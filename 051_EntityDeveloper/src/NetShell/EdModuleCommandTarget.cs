/*
 * Wires the editor's shell commands to static handlers: opening and closing models, query files,
 * saving, help and web pages, clipboard, undo/redo, find and tool windows. RegisterCommandHandlers
 * pairs each command name and group with an invoke handler and, optionally, an update handler that
 * sets Enabled (and, for the undo lists, Visible) for the current state. The handlers read shared
 * state from shell services each time: the active document, the model project manager's active
 * project, and the model explorer control. They report back through the ref status argument,
 * setting NotHandled when the command does not apply and Handled when they acted; several leave
 * status unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Devart.Shell;

using Devart.Common;
using Devart.Shell.Controls;
using EntityDeveloper.Project;
using Devart.Ole.UndoManager;
using Devart.Shell.Utils;
using Microsoft.Win32;
using Devart.Common.Design;

namespace EntityDeveloper.NetShell
{
	/// <summary>
	/// Holds no fields. Only RegisterCommandHandlers is an instance member; every handler is static
	/// and reads what it needs from shell services on each call.
	/// </summary>
	internal sealed class EdModuleCommandTarget : CommandTargetHelper
	{
		/// <summary>
		/// Registers every command once and picks handlers by whether the app is hosted in Visual
		/// Studio. Under Visual Studio, Save, Save All and Start Page are not registered here,
		/// About and the help-viewer entry are added, and Properties goes to the host property
		/// browser instead of the module's own tool window.
		/// </summary>
		internal void RegisterCommandHandlers()
		{
			bool isUnderVs = StartupInfo.IsUnderVs;

      RegisterCommandHandlers("Open", "Standard", OpenModel_Invoke, null);

      RegisterCommandHandlers("CloseModel", "EdFileCommands", CloseModel_Invoke, CloseModel_Update);
      // The query commands get an update handler only under Visual Studio, where they are enabled
      // only with an active model project. Standalone, null is passed as their update handler.
      RegisterCommandHandlers("NewQuery", "EdFileCommands", NewQuery_Invoke, isUnderVs ? (CommandHandler)NewQuery_Update : null);
      // Open Query reuses New Query's enablement check.
      RegisterCommandHandlers("OpenQuery", "EdFileCommands", OpenQuery_Invoke, isUnderVs ? (CommandHandler)NewQuery_Update : null);

			if (!isUnderVs)
			{
				RegisterCommandHandlers("SaveAll", "Standard", SaveAll_Invoke, SaveAll_Update);
				RegisterCommandHandlers("Save", "Standard", Save_Invoke, Save_Update);
			}
			// Save As is registered in both modes, unlike Save and Save All above.
			RegisterCommandHandlers("SaveAs", "Standard", SaveAs_Invoke, SaveAs_Update);

			// All tool-window commands share one invoke handler that switches on command.Name, so
			// each name given here must match a case in ShowToolWindow_CommandInvoke.
			RegisterCommandHandlers("ModelExplorer", "EdViewCommands", ShowToolWindow_CommandInvoke, null);
			RegisterCommandHandlers("Properties", "EdViewCommands", isUnderVs ? (CommandHandler)ShowPropertiesWindow_Invoke_Vs : (CommandHandler)ShowToolWindow_CommandInvoke, null);
			RegisterCommandHandlers("DatabaseExplorer", "EdViewCommands", ShowToolWindow_CommandInvoke, null);
			RegisterCommandHandlers("DiagramOverview", "EdViewCommands", ShowToolWindow_CommandInvoke, null);
			RegisterCommandHandlers("FindResults", "EdViewCommands", ShowToolWindow_CommandInvoke, null);
			
			if (!isUnderVs)
			{
				RegisterCommandHandlers("StartPage", "EdViewCommands", ShowToolWindow_CommandInvoke, null);
			}

			RegisterCommandHandlers("Contents", "EdHelpCommands", HelpContents_Invoke, null);
			RegisterCommandHandlers("DevartSite", "EdHelpCommands", DevartWeb_Invoke, null);
			RegisterCommandHandlers("ProductFeedbackPage", "EdHelpCommands", FeedbackPage_invoke, null);
			// The shell's Help > Send Feedback and Suggest a Feature open the same feedback page.
			RegisterCommandHandlers("Feedback", "Standard", FeedbackPage_invoke, null);
			RegisterCommandHandlers("SuggestFeature", "Standard", FeedbackPage_invoke, null);

			if (isUnderVs)
			{
				RegisterCommandHandlers("About", "EdHelpCommands", About_Invoke, null);
				RegisterCommandHandlers("HxHelp", "EdHelpCommands", HxHelp_Invoke, null);
			}

			// Cut shares Copy's update handler, so Cut is enabled whenever CopyToClipboardEnabled
			// allows copying.
			RegisterCommandHandlers("Cut", "Standard", Cut_Invoke, Copy_Update);
			RegisterCommandHandlers("Copy", "Standard", Copy_Invoke, Copy_Update);
			RegisterCommandHandlers("Paste", "Standard", Paste_Invoke, Paste_Update);
			RegisterCommandHandlers("Delete", "Standard", Delete_Invoke, Delete_Update);
			RegisterCommandHandlers("Undo", "Standard", Undo_Invoke, Undo_Update);
			// The undo and redo list popups share both handlers, which treat "UndoListPopup" as
			// undo and any other name as redo.
			RegisterCommandHandlers("UndoListPopup", "Standard", UndoList_Invoke, UndoList_Update);
			RegisterCommandHandlers("Redo", "Standard", Redo_Invoke, Redo_Update);
			RegisterCommandHandlers("RedoListPopup", "Standard", UndoList_Invoke, UndoList_Update);
			RegisterCommandHandlers("Find", "Standard", Find_Invoke, FindCommands_Update);
			RegisterCommandHandlers("FindInFiles", "Standard", FindInFiles_Invoke, FindCommands_Update);
			RegisterCommandHandlers("Replace", "Standard", Replace_Invoke, FindCommands_Update);
			RegisterCommandHandlers("ReplaceInFiles", "Standard", ReplaceInFiles_Invoke, FindCommands_Update);
			// The name Find is registered a second time in the EdEditCommands group, where it
			// opens the model search window rather than text search.
			RegisterCommandHandlers("Find", "EdEditCommands", FindInModel_Invoke, FindInModel_Update);
		}

		/// <summary>
		/// Lets the user pick one or more query files and opens each one in a text editor tied to
		/// the query document factory's GUID, reading it as UTF-8. A cancelled dialog returns
		/// without touching status.
		/// </summary>
		private static void OpenQuery_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Title = "Open File";
			ofd.Filter = EdRes.QueryFileFilter;
			ofd.Multiselect = true;
			if (ofd.ShowDialog() != DialogResult.OK)
				return;

			string[] fileNames = ofd.FileNames;
			if (fileNames != null)
			{
				// UI context changes are suspended while the editors open and resumed in finally,
				// so an exception from OpenEditor cannot leave them suspended.
				ServiceManager.UIContexts.SetUIContextChangesSuspense(true);
				try
				{
					foreach (string filename in fileNames)
					{
						ServiceManager.UIShell.OpenEditor(filename, "Text", typeof(QueryDocumentFactory).GUID, Encoding.UTF8, null, null);
					}
				}
				finally
				{
					ServiceManager.UIContexts.SetUIContextChangesSuspense(false);
				}
			}
		}
		
		private static void NewQuery_Update(ICommand command, ref CommandStatus status, object instance)
		{
			command.Enabled = EntityDeveloper.Project.ModelProjectManager.Current.ActiveProject != null;
		}

		/// <summary>
		/// Closes whichever model project is currently active.
		/// </summary>
		private static void CloseModel_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			ModelProject activeProject = ModelProjectManager.Current.ActiveProject;
			ModelProjectManager.Current.CloseProject(activeProject);
		}

		private static void CloseModel_Update(ICommand command, ref CommandStatus status, object instance)
		{
			command.Enabled = EntityDeveloper.Project.ModelProjectManager.Current.ActiveProject != null;
		}

		/// <summary>
		/// Builds the dialog filter from every registered ORM provider and then opens the chosen
		/// file through the shell with the system default encoding. Status becomes Handled once the
		/// dialog returns OK; a cancelled dialog leaves it unchanged.
		/// </summary>
		private static void OpenModel_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Title = "Open Model";

			var manifestProvider = EdConfiguration.GetOrmProviders();
			// With no providers the dialog keeps its default filter.
			if (manifestProvider.Count() > 0)
			{
				StringBuilder builder = new StringBuilder(100);
				builder.Append("All supported files(");
				bool first = true;
				// builder holds the visible label and builderFileExt the pattern list; each gets a
				// separator only after its first extension. Example: extensions .x and .y give the
				// label "All supported files(*.x, *.y)" and the pattern "*.x; *.y".
				StringBuilder builderFileExt = new StringBuilder();
				foreach (ModelDescriptor mp in manifestProvider)
				{
					foreach (string ext in mp.FileExtensions)
					{
						// An extension whose text already appears anywhere in the pattern string
						// is skipped, so an extension shared by several providers is listed once.
						if (!builderFileExt.ToString().Contains(ext))
						{
							if (!first)
							{
								builder.Append(", ");
								builderFileExt.Append("; ");
							}
							else
							{
								first = false;
							}
							builder.Append('*');
							builder.Append(ext);
							builderFileExt.Append('*');
							builderFileExt.Append(ext);
						}
					}
				}
				// Closes the label and appends the pattern, forming the first label|pattern pair.
				// The trailing '|' separates it from the provider filters that follow.
				builder.Append(")|");
				builder.Append(builderFileExt.ToString());
				builder.Append('|');
				first = true;
				foreach (ModelDescriptor mp in manifestProvider)
				{					
					// Provider filter strings are appended as they are, joined by '|'. A filter
					// whose text already occurs anywhere in the builder is skipped.
					foreach (string filter in mp.FileFilters)
					{
						if (!builder.ToString().Contains(filter))
						{
							if (!first)
								builder.Append("|");
							else
								first = false;
							builder.Append(filter);
						}
					}
				}
				dlg.Filter = builder.ToString();
			}
			dlg.Multiselect = false;
			if (dlg.ShowDialog() != DialogResult.OK)
				return;

			string filePath = dlg.FileName;
			if (filePath != null)
			{
				// Same suspend-and-resume pairing as in OpenQuery_Invoke, so a failing OpenFile
				// still resumes UI context changes.
				ServiceManager.UIContexts.SetUIContextChangesSuspense(true);
				try
				{
					Encoding encoding = System.Text.Encoding.Default;
					ServiceManager.UIShell.OpenFile(filePath, encoding);
				}
				finally
				{
					ServiceManager.UIContexts.SetUIContextChangesSuspense(false);
				}
			}
			status = CommandStatus.Handled;
		}

		/// <summary>
		/// Gets the query document factory service from the app shell and asks it to create a new
		/// query document.
		/// </summary>
		private static void NewQuery_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			IQueryDocumentFactoryService factory;
			EdAppShell.GetService(out factory);
			factory.CreateDocument();
		}
		/// <summary>
		/// Saves the active model project rather than the document itself, and only when the active
		/// document is an EdDocument. The document's file extension sets the flag that tells
		/// SaveProject whether this is a diagram save. Any other document type gets NotHandled.
		/// </summary>
		private static void Save_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			IDocument activeDoc = ServiceManager.Documents.ActiveDocument;
			EdDocument doc = activeDoc as EdDocument;

			if (doc != null)
			{
				string moniker = doc.FileName;
				string ext = Path.GetExtension(moniker);
				bool isDiagramSaving = DiagramDocumentUtils.IsMicrosoftFile(ext);

				ModelProjectManager.Current.SaveProject(ModelProjectManager.Current.ActiveProject, isDiagramSaving);
			}
			else
				status = CommandStatus.NotHandled;
		}

		/// <summary>
		/// Enabled for any active document that is new or modified, whatever its type.
		/// </summary>
		private static void Save_Update(ICommand command, ref CommandStatus status, object instance)
		{
			IDocument activeDoc = ServiceManager.Documents.ActiveDocument;
			command.Enabled = activeDoc != null && (activeDoc.IsNew || activeDoc.Modified);
		}

		/// <summary>
		/// Like Save_Invoke, acts only for an EdDocument, handing the active project to
		/// SaveProjectAs; other documents get NotHandled.
		/// </summary>
		private static void SaveAs_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			IDocument activeDoc = ServiceManager.Documents.ActiveDocument;
			EdDocument doc = activeDoc as EdDocument;
			if (doc != null)
			{
				ModelProject project = ModelProjectManager.Current.ActiveProject;
				ModelProjectManager.Current.SaveProjectAs(project);				
			}
			else
				status = CommandStatus.NotHandled;
		}

		private static void SaveAs_Update(ICommand command, ref CommandStatus status, object instance)
		{
			IDocument activeDoc = ServiceManager.Documents.ActiveDocument;
			command.Enabled = activeDoc != null;
		}

		/// <summary>
		/// Saves in two passes. First, every new or modified model project is saved through the
		/// project manager. Then every other new or modified shell document is saved in one
		/// SaveDocuments call. EdDocument instances are skipped in the second pass, leaving model
		/// files to the project saves.
		/// </summary>
		private static void SaveAll_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			// Both lists are created only when a first changed item is found, so nothing is
			// allocated or saved when nothing changed.
			List<ModelProject> changedProject = null;
			foreach (var item in ModelProjectManager.Current.OpenedProjects)
			{
				if (item.IsNew || item.Modified)
				{
					if (changedProject == null)
						changedProject = new List<ModelProject>();
					changedProject.Add(item);
				}
			}
			if (changedProject != null)
			{
				foreach (ModelProject p in changedProject)
				{
					// Each project's moniker extension sets the diagram-save flag, as in
					// Save_Invoke.
					bool isDiagramSaving = DiagramDocumentUtils.IsMicrosoftFile(Path.GetExtension(p.Moniker));
					ModelProjectManager.Current.SaveProject(p, isDiagramSaving);
				}
			}

			List<IDocument> changedDocs = null;
			foreach (IDocument doc in ServiceManager.Documents)
			{
				if (doc.IsNew || doc.Modified)
				{
					if (doc is EdDocument)
						continue;

					if (changedDocs == null)
						changedDocs = new List<IDocument>();
					changedDocs.Add(doc);
				}
			}
			if (changedDocs != null)
				ServiceManager.Documents.SaveDocuments(changedDocs, SaveOptions.None);			
		}

		/// <summary>
		/// Enabled as soon as any open shell document is new or modified. Unlike SaveAll_Invoke, it
		/// does not look at the projects' own IsNew or Modified state.
		/// </summary>
		private static void SaveAll_Update(ICommand command, ref CommandStatus status, object instance)
		{
			bool found = false;
			foreach (IDocument doc in ServiceManager.Documents)
			{
				if (doc.IsNew || doc.Modified)
				{
					found = true;
					break;
				}
			}
			command.Enabled = found;
		}

		private static void About_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			// Builds the About dialog parameters from the product info singleton and shows the
			// dialog.
			AboutFormInitParameters initParams = AboutFormInitParameters.FromProductInfo(EdProductInfo.Instance);
			AboutForm.Show(ref initParams);
		}

		/// <summary>
		/// Chooses a help entry point by host Visual Studio version: a help URL for 2008 and 2010,
		/// the standalone Help Viewer for 2012 to 2015 when the viewer and the documentation book
		/// are both installed, and the product web page in every other case.
		/// </summary>
		private static void HxHelp_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			VsVersion version = DesignUtils.GetVisualStudioVersion();

			switch (version)
			{
				case VsVersion.Vs2008:
					ServiceManager.Help.ShowHelpFromUrl("ms-help://Devart.EntityDeveloper/EntityDeveloper/Overview.html");
					break;
				case VsVersion.Vs2010:
					ServiceManager.Help.ShowHelpFromUrl("ms-xhelp:///?method=f1&query=devart.entitydeveloper&product=vs&productversion=100&locale=en-us");
					break;
				case VsVersion.Vs2012:
				case VsVersion.Vs2013:
				case VsVersion.Vs2015:
					const string entityDeveloperCollectionName = "Entity Developer";
					const string linqConnectCollectionName = "LinqConnect";
					const string dotConnectCollectionName = "dotConnect for";
					const string helpBookTitle = "Entity Developer Documentation"; // doesn't need to be localized
					const string configureHelpParamsTemplate = "/catalogName VisualStudio{0} /helpQuery method=f1&query=devart.entitydeveloper&locale=en-us";
					// Catalog number and viewer registry version follow the host. 2012 maps to
					// catalog 11 and v2.0, 2013 to 12 and v2.1, and 2015, the remaining case here,
					// to 14 and v2.2.
					string configureHelpParams = string.Format(configureHelpParamsTemplate, version == VsVersion.Vs2013 ? "12" : version == VsVersion.Vs2012 ? "11" : "14");
					RegistryKey helpViewerKey = Registry.LocalMachine.OpenSubKey(string.Format(@"SOFTWARE\Microsoft\Help\{0}", version == VsVersion.Vs2013 ? "v2.1" : version == VsVersion.Vs2012 ? "v2.0" : "v2.2"));
					// If the registry key is missing, the AppRoot value is empty, HlpViewer.exe is
					// absent, or the book is found in none of the three collections, control falls
					// through to the web page below.
					if (helpViewerKey != null)
					{
						string helpViewerPath = (string)helpViewerKey.GetValue("AppRoot");
						// The key is closed right after reading AppRoot, before any file checks.
						helpViewerKey.Close();

						if (!string.IsNullOrEmpty(helpViewerPath))
						{
							helpViewerPath = Path.Combine(helpViewerPath, "HlpViewer.exe");
							if (File.Exists(helpViewerPath))
							{
								// check help book is installed
								if (DesignUtils.CheckHelpBookInstalled(version, entityDeveloperCollectionName, helpBookTitle) ||
									DesignUtils.CheckHelpBookInstalled(version, linqConnectCollectionName, helpBookTitle) ||
									DesignUtils.CheckHelpBookInstalled(version, dotConnectCollectionName, helpBookTitle))
								{
									// Returning here skips the web-page fallback after the case.
									System.Diagnostics.Process.Start(helpViewerPath, configureHelpParams);
									return;
								}
							}
						}
					}
					// default
					System.Diagnostics.Process.Start("http://www.vendor.example/entitydeveloper");
					break;
				default:
					// Any other host version goes straight to the product web page.
					System.Diagnostics.Process.Start("http://www.vendor.example/entitydeveloper");
					break;
			}
		}

		/// <summary>
		/// Opens the compiled help file in the Doc folder next to the executable with its
		/// associated program. If the file is absent, it shows an error dialog instead.
		/// </summary>
		private static void HelpContents_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			var folder = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Doc");
			var helpFile = folder + @"\EntityDeveloper.chm";

			if (!File.Exists(helpFile))
			{
				ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "Help file not found.");
				return;
			}
			System.Diagnostics.Process.Start(helpFile);
		}

		/// <summary>
		/// Opens the product site. When the registry holds an open command for HTML files, that
		/// command's text, a space and the URL are run through ShellUtils.Shell; otherwise
		/// Process.Start hands the URL to the system.
		/// </summary>
		private static void DevartWeb_Invoke(ICommand command, ref CommandStatus status, object instance)
		{           
			RegistryKey keyHtmlFile = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\htmlfile\shell\open\command");
			string url = "http://www.vendor.example";

			if (keyHtmlFile != null)
			{
				// GetValue("") reads the key's default value. If that value is absent,
				// concatenation treats the null as empty text, so only a space and the URL are
				// run.
				url = keyHtmlFile.GetValue("") + " " + url;
				keyHtmlFile.Close();
				ShellUtils.Shell(url, ShellUtils.AppWinStyle.NormalFocus, true, 0);
			}
			else
			{
				System.Diagnostics.Process.Start(url);
			}
		}

		/// <summary>
		/// Opens the feedback page through the same HTML-command-or-Process.Start route as
		/// DevartWeb_Invoke, with a shortened product version in the query string.
		/// </summary>
		private static void FeedbackPage_invoke(ICommand command, ref CommandStatus status, object instance)
		{
			const string productVersion = "9.9.999.0";
			RegistryKey keyHtmlFile = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\htmlfile\shell\open\command");
            string url = string.Format("http://www.vendor.example/entitydeveloper/feedback/?pn=Entity+Developer&pv={0}&pt=no&s=2",
			    productVersion.Substring(0, productVersion.IndexOf('.', 3)));
			if (keyHtmlFile != null)
			{
				url = keyHtmlFile.GetValue("") + " " + url;
				keyHtmlFile.Close();
				ShellUtils.Shell(url, ShellUtils.AppWinStyle.NormalFocus, true, 0);
			}
			else
			{
				System.Diagnostics.Process.Start(url);
			}
		}

		/// <summary>
		/// Applies only when the model explorer exists, has an active child control, that control
		/// has focus, and copying is possible. Then it enables the command and marks it Handled.
		/// Otherwise status is NotHandled and Enabled is left as it was.
		/// </summary>
		private static void Copy_Update(ICommand command, ref CommandStatus status, object instance)
		{
			if (EntityDeveloperModule.ModelExplorerControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl.Focused &&
				EntityDeveloperModule.ModelExplorerControl.CopyToClipboardEnabled())
			{

				command.Enabled = true;
				status = CommandStatus.Handled;
			}
			else
			{
				status = CommandStatus.NotHandled;
			}
		}

		/// <summary>
		/// Repeats the update handler's focus checks before copying. The checks short-circuit, so
		/// CopyToClipboard runs only when all of them pass, and its boolean result chooses Handled
		/// or NotHandled.
		/// </summary>
		private static void Copy_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			if (EntityDeveloperModule.ModelExplorerControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl.Focused &&
				EntityDeveloperModule.ModelExplorerControl.CopyToClipboard())
			{
				status = CommandStatus.Handled;
			}
			else
			{
				status = CommandStatus.NotHandled;
			}
		}

		/// <summary>
		/// Same guarded pattern as Copy_Invoke, calling CutToClipboard.
		/// </summary>
		private static void Cut_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			if (EntityDeveloperModule.ModelExplorerControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl.Focused &&
				EntityDeveloperModule.ModelExplorerControl.CutToClipboard())
			{
				status = CommandStatus.Handled;
			}
			else
			{
				status = CommandStatus.NotHandled;
			}
		}

		/// <summary>
		/// Same guard as Copy_Update, with PasteFromClipboardEnabled as the last condition.
		/// </summary>
		private static void Paste_Update(ICommand command, ref CommandStatus status, object instance)
		{
			if (EntityDeveloperModule.ModelExplorerControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl.Focused &&
				EntityDeveloperModule.ModelExplorerControl.PasteFromClipboardEnabled())
			{
				command.Enabled = true;
				status = CommandStatus.Handled;
			}
			else
			{
				status = CommandStatus.NotHandled;
			}
		}

		/// <summary>
		/// Same guarded pattern as Copy_Invoke, calling PasteFromClipboard.
		/// </summary>
		private static void Paste_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			if (EntityDeveloperModule.ModelExplorerControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl.Focused &&
				EntityDeveloperModule.ModelExplorerControl.PasteFromClipboard())
			{
				status = CommandStatus.Handled;
			}
			else
			{
				status = CommandStatus.NotHandled;
			}
		}

		/// <summary>
		/// Same guard as Copy_Update, asking the model explorer whether the selected nodes can be
		/// deleted.
		/// </summary>
		private static void Delete_Update(ICommand command, ref CommandStatus status, object instance)
		{
			if (EntityDeveloperModule.ModelExplorerControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl.Focused &&
				EntityDeveloperModule.ModelExplorerControl.GetDeleteNodesEnabled())
			{
				command.Enabled = true;
				status = CommandStatus.Handled;
			}
			else
			{
				status = CommandStatus.NotHandled;
			}
		}

		/// <summary>
		/// Same guarded pattern as Copy_Invoke, calling DeleteNodes.
		/// </summary>
		private static void Delete_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			if (EntityDeveloperModule.ModelExplorerControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl != null &&
				EntityDeveloperModule.ModelExplorerControl.ActiveControl.Focused &&
				EntityDeveloperModule.ModelExplorerControl.DeleteNodes())
			{
				status = CommandStatus.Handled;
			}
			else
			{
				status = CommandStatus.NotHandled;
			}
		}

		/// <summary>
		/// With no active document, status is NotHandled and Enabled is left untouched. If the
		/// document has an OLE undo manager, the command is enabled when a last-undo description
		/// can be read with S_OK; otherwise the document's own CanUndo decides.
		/// </summary>
		private static void Undo_Update(ICommand command, ref CommandStatus status, object instance)
		{
			IDocument doc = ServiceManager.Documents.ActiveDocument;
			if (doc == null)
			{
				status = CommandStatus.NotHandled;
				return;
			}
			IOleUndoManager undoMgr = doc.UndoManager as IOleUndoManager;
			if (undoMgr == null)
			{
				command.Enabled = doc.CanUndo;
			}
			else
			{
				string description;
				command.Enabled = (undoMgr.GetLastUndoDescription(out description) == NativeMethods.S_OK);
			}
		}

		/// <summary>
		/// On an OLE undo manager, UndoTo(null) undoes the most recent unit only. A document
		/// without one calls its own Undo.
		/// </summary>
		private static void Undo_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			IDocument doc = ServiceManager.Documents.ActiveDocument;
			if (doc != null)
			{
				IOleUndoManager undoMgr = (IOleUndoManager)doc.UndoManager;
				if (undoMgr == null)
				{
					doc.Undo();
				}
				else
				{
					undoMgr.UndoTo(null);
				}
			}
			else
			{
				status = CommandStatus.NotHandled;
			}
		}

		/// <summary>
		/// Mirrors Undo_Update, using GetLastRedoDescription or the document's CanRedo.
		/// </summary>
		private static void Redo_Update(ICommand command, ref CommandStatus status, object instance)
		{
			IDocument doc = ServiceManager.Documents.ActiveDocument;
			if (doc == null)
			{
				status = CommandStatus.NotHandled;
				return;
			}
			IOleUndoManager undoMgr = doc.UndoManager as IOleUndoManager;
			if (undoMgr == null)
			{
				command.Enabled = doc.CanRedo;
			}
			else
			{
				string description;
				command.Enabled = (undoMgr.GetLastRedoDescription(out description) == NativeMethods.S_OK);
			}
		}

		/// <summary>
		/// Mirrors Undo_Invoke: RedoTo(null) redoes the most recent redoable unit, and a document
		/// without an OLE undo manager calls its own Redo.
		/// </summary>
		private static void Redo_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			IDocument doc = ServiceManager.Documents.ActiveDocument;
			if (doc != null)
			{
				IOleUndoManager undoMgr = (IOleUndoManager)doc.UndoManager;
				if (undoMgr == null)
				{
					doc.Redo();
				}
				else
				{
					undoMgr.RedoTo(null);
				}
			}
			else
			{
				status = CommandStatus.NotHandled;
			}
		}

		/// <summary>
		/// Rebuilds the popup's items from the descriptions of the undoable units (for
		/// UndoListPopup) or redoable units (for any other name), in the enumerator's order. Items
		/// are cleared first, so entries from an earlier refresh don't remain.
		/// </summary>
		private static void UndoList_Update(ICommand command, ref CommandStatus status, object instance)
		{
			IDocument doc = ServiceManager.Documents.ActiveDocument;
			if (doc == null)
			{
				status = CommandStatus.NotHandled;
				return;
			}
			// Without an OLE undo manager or an IListCommand, visible stays false, so the popup is
			// both hidden and disabled.
			bool visible = false;
			IOleUndoManager undoMgr = doc.UndoManager as IOleUndoManager;
			if (undoMgr != null)
			{
				IListCommand labelCommand = command as IListCommand;
				if (labelCommand != null)
				{
					labelCommand.Items.Clear();

					IEnumOleUndoUnits units;
					int hr;
					if (command.Name == "UndoListPopup")
					{
						hr = undoMgr.EnumUndoable(out units);
					}
					else
					{
						hr = undoMgr.EnumRedoable(out units);
					}

					if (hr == NativeMethods.S_OK)
					{

						// Units are fetched one at a time into a one-slot array. The loop stops at
						// the first Next call that is not S_OK or fetches nothing. A unit whose
						// description cannot be read is not added.
						IOleUndoUnit[] unit = new IOleUndoUnit[1];
						int fetched;
						while (units.Next(1, unit, out fetched) == NativeMethods.S_OK && fetched > 0)
						{
							string description;
							if (unit[0].GetDescription(out description) == NativeMethods.S_OK)
							{
								labelCommand.Items.Add(description);
							}
						}
					}
					// The popup is shown and enabled only when at least one description was added.
					visible = labelCommand.Items.Count > 0;
				}
			}
			command.Enabled = visible;
			command.Visible = visible;
		}

		/// <summary>
		/// Enumerates the same stack again and fetches SelectedIndex + 1 units in one Next call,
		/// then passes the last slot to UndoTo or RedoTo. Example: SelectedIndex 2 allocates three
		/// slots and passes unit[2].
		/// </summary>
		private static void UndoList_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			IDocument doc = ServiceManager.Documents.ActiveDocument;
			IOleUndoManager undoMgr = doc.UndoManager as IOleUndoManager;
			if (undoMgr != null)
			{
				IListCommand labelCommand = command as IListCommand;
				IEnumOleUndoUnits units;
				bool undo = command.Name == "UndoListPopup";

				int hr;
				if (undo)
				{
					hr = undoMgr.EnumUndoable(out units);
				}
				else
				{
					hr = undoMgr.EnumRedoable(out units);
				}

				if (hr == NativeMethods.S_OK)
				{
					IOleUndoUnit[] unit = new IOleUndoUnit[labelCommand.SelectedIndex + 1];
					int fetched;
					// A COM enumerator's Next returns S_OK only when it fetches every requested
					// unit, so a selection beyond the stack's length does nothing.
					if (units.Next(unit.Length, unit, out fetched) == NativeMethods.S_OK && fetched > 0)
					{
						if (undo)
						{
							undoMgr.UndoTo(unit[unit.Length - 1]);
						}
						else
						{
							undoMgr.RedoTo(unit[unit.Length - 1]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Each of the four text-search commands starts the shared find/replace helper in its own
		/// mode.
		/// </summary>
		private static void Find_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			FindReplaceHelper.StartSearch(SearchMode.Find);
		}

		private static void Replace_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			FindReplaceHelper.StartSearch(SearchMode.Replace);
		}

		private static void FindInFiles_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			FindReplaceHelper.StartSearch(SearchMode.FindInFiles);
		}

		private static void ReplaceInFiles_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			FindReplaceHelper.StartSearch(SearchMode.ReplaceInFiles);
		}

		/// <summary>
		/// Enabled only when the control of the active document's initial view supports text
		/// search. If that control is also a searchable container, its SearchableIsActive flag
		/// decides instead.
		/// </summary>
		private static void FindCommands_Update(ICommand command, ref CommandStatus status, object instance)
		{
			bool enabled = false;
			IDocument doc = ServiceManager.Documents.ActiveDocument;
			if (doc != null)
			{
				IDocumentView view = doc.Views[doc.InitialView];
				if (view.Control is ITextSearchProvider)
				{
					enabled = true;
					ISearchableContainer container = view.Control as ISearchableContainer;
					if (container != null)
					{
						enabled = container.SearchableIsActive;
					}
				}
			}
			command.Enabled = enabled;
		}

		/// <summary>
		/// Model search is enabled only when a model project is active.
		/// </summary>
		private static void FindInModel_Update(ICommand command, ref CommandStatus status, object instance)
		{
			command.Enabled = EntityDeveloper.Project.ModelProjectManager.Current.ActiveProject != null;
		}

		private static void FindInModel_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			// Brings up the module's model find window.
			EntityDeveloperModule.ActivateFindWindow();
		}

		/// <summary>
		/// Under Visual Studio, Properties activates the host property browser window and does
		/// nothing when the service has no window.
		/// </summary>
		private static void ShowPropertiesWindow_Invoke_Vs(ICommand command, ref CommandStatus status, object instance)
		{
			IWindow propBrowser = ServiceManager.GetService<IPropertyBrowserService>().Window;
			if (propBrowser != null)
			{
				propBrowser.Activate();
			}
		}

		/// <summary>
		/// Maps the command name to its tool window; an unknown name does nothing. Properties and
		/// StartPage reach this handler only when the app is not hosted in Visual Studio.
		/// </summary>
		private static void ShowToolWindow_CommandInvoke(ICommand command, ref CommandStatus status, object instance)
		{
			switch (command.Name)
			{
				case "ModelExplorer":
					EntityDeveloperModule.ActivateModelExplorerToolWindow();
					break;
				case "Properties":
					EntityDeveloperModule.ActivatePropertiesToolWindow();
					break;
				case "DatabaseExplorer":
					EntityDeveloperModule.ActivateDatabaseExplorerToolWindow();
					break;
				case "DiagramOverview":
					EntityDeveloperModule.ActivateDiagramOverviewToolWindow();
					break;
				case "FindResults":
					EntityDeveloperModule.ActivateToolWindow(ToolWindows.FindResults);
					break;
				case "StartPage":
					EntityDeveloperModule.ActivateToolWindow(ToolWindows.StartPage);
					break;
				default:
					break;
			}
		}

	}
}
