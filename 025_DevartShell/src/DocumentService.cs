/*
 * Manages the shell's open documents: it saves and closes them, optionally together with their
 * projects, cycles text search across them, handles document-view and recent-file menu commands,
 * and keeps the default save folder and recent-file list in the registry. The public save and
 * close methods wrap each document in an ItemSaveInfo and pass it to SaveItems. SaveItems groups
 * the items by project, shows one save prompt when closing, and saves through SaveEditors and
 * SaveEditor, which may open the Save As dialog handled by PromptFileName and saveDialog_FileOk.
 * Projects are pre-saved, saved and removed through IProjectWorkspace. SaveItems can run nested
 * inside itself, so the shared savingItems list, the call depth and the per-item flags keep each
 * step from running twice. BeginUpdate and EndUpdate hold back active-document changes until the
 * outermost save finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

using Devart.Shell.Controls;
using Devart.Shell.Utils;


namespace Devart.Shell
{
	/// <summary>
	/// Count, InnerList, the indexer, activeDocument and delayedActiveDocument are not declared
	/// here, so they come from AbstractDocumentService; the fields below hold state for saving,
	/// searching and menus.
	/// </summary>
	internal class DocumentService : AbstractDocumentService, ITextSearchProvider, ICacheable, ICommandTarget, IRecentFileProvider
	{
		/// <summary>
		/// Most-recently-used file list; the menu shows its ItemList, and RecentFilesList_Changed
		/// writes it to the registry under "MRU Lists\\" as "Recent Files".
		/// </summary>
		private Utils.MruList recentFiles;
		/// <summary>
		/// Number of recent files the menu shows; Options_OptionsChanged keeps three times this
		/// many, so with 4 shown the list holds up to 12.
		/// </summary>
		private int recentFilesDisplayCount;
		/// <summary>
		/// Maps each recent-file menu command to a fixed int index into recentFiles.ItemList, so a
		/// command shows whichever file is currently at that position.
		/// </summary>
		private Hashtable commandToRecentFile;
		/// <summary>
		/// Filled elsewhere; DocumentView_Invoke and DocumentView_Update look up the target view
		/// here and ignore commands that are not mapped.
		/// </summary>
		private Hashtable viewCommandToDocumentView = new Hashtable(); // ICommand to IDocumentView
		private List<ICommandBarControl> docViewControls = new List<ICommandBarControl>();

		/// <summary>
		/// All ICommandTarget members below forward to this helper.
		/// </summary>
		private CommandTargetHelper commandTargetHelper;
		private ICommandBar viewMenu;

		/// <summary>
		/// Set only while the Save As dialog is open, so saveDialog_FileOk can skip the document
		/// being saved when it checks whether the chosen name is already open.
		/// </summary>
		private IDocument savingDocument;
		/// <summary>
		/// Documents whose SaveEditor call is in progress; a nested SaveEditor for the same
		/// document returns true at once instead of saving it twice.
		/// </summary>
		private List<IDocument> savingDocuments = new List<IDocument>();
		/// <summary>
		/// Maps a 0-based filter index to that filter's lowercase extensions; PromptFileName builds
		/// it before the dialog and clears it afterwards, and saveDialog_FileOk reads it.
		/// </summary>
		private Dictionary<int, string[]> filterToExtensions;
		/// <summary>
		/// ItemSaveInfo objects of every SaveItems call in progress; a nested call reuses them, so
		/// flags such as OnClosingCalled, SavePrompted, SaveCalled and CloseCalled stop a step from
		/// running twice.
		/// </summary>
		private List<ItemSaveInfo> savingItems = new List<ItemSaveInfo>();
		/// <summary>
		/// Nesting depth of SaveItems; only the outermost call (depth 1) resets the counters,
		/// begins and ends the update, suspends UI context changes and raises OnWorkspaceSaved.
		/// </summary>
		private int saveItemsCallDepth;
		/// <summary>
		/// Editors closed across all nested SaveItems calls, used to tell whether the document
		/// count changed only because of those closes.
		/// </summary>
		private int numClosedEditors;
		private int updateCount;

		/// <summary>
		/// Document where the current search started; NextTarget stops when it wraps back round to
		/// this document.
		/// </summary>
		private IDocument startSearchDoc;
		private IDocument curSearchDoc;
		/// <summary>
		/// True while CloseEditor runs, so SearchTarget does not fall back to the active document
		/// during a close.
		/// </summary>
		private bool closing;

		public DocumentService()
		{
		}

		/// <summary>
		/// Reads the "Documents" value from the "Folders\\" key under the shell's registry root in
		/// HKCU and falls back to the user's Personal folder when the value is unset, points to a
		/// folder that does not exist, or cannot be read.
		/// </summary>
		internal string DefaultFileDirectory
		{
			get
			{
				string defaultDir = null;
				RegistryKey regKey = null;
				try
				{
					// Opened read-only; an exception is traced, and regKey stays null so the
					// default folder is used.
					regKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Folders\\", false);
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}
				if (regKey != null)
				{
					try
					{

						defaultDir = regKey.GetValue("Documents", null) as string;
					}
					finally
					{
						// The key is closed in finally even when GetValue throws.
						regKey.Close();
					}
				}
				try
				{
					// A stored folder that has since been deleted is discarded, so callers always
					// get an existing folder or the Personal folder.
					if (string.IsNullOrEmpty(defaultDir) || !Directory.Exists(defaultDir))
						defaultDir = null;
				}
				catch (IOException ex)
				{
					Tracer.WriteException(ex);
					defaultDir = null;
				}
				if (string.IsNullOrEmpty(defaultDir))
					defaultDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				return defaultDir;
			}
			set
			{
				RegistryKey regKey = null;
				try
				{
					// CreateSubKey opens the key for writing or creates it if it is absent; a
					// failure is traced and the value is simply not stored.
					regKey = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + "Folders\\");
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}
				if (regKey != null)
				{
					try
					{
						regKey.SetValue("Documents", value);
					}
					finally
					{
						regKey.Close();
					}
				}
			}
		}

		/// <summary>
		/// Exposes the BeginUpdate/EndUpdate nesting counter to the base class.
		/// </summary>
		protected override int UpdateCount
		{
			get { return updateCount; }
			set { updateCount = value; }
		}

		/// <summary>
		/// Linear search by reference for an info whose Item is the given object, among items
		/// already being saved by an outer SaveItems call; returns null if there is none.
		/// </summary>
		private ItemSaveInfo GetSavingItemInfo(object item)
		{
			foreach (ItemSaveInfo saveInfo in savingItems)
				if (saveInfo.Item == item)
					return saveInfo;
			return null;
		}

		/// <summary>
		/// Saves and optionally closes the given ItemSaveInfo items and returns false on any
		/// cancel, abort or failed save. The caller's list is changed in place: entries are swapped
		/// for infos already in progress, and project infos are inserted or removed. A null or
		/// empty list returns true.
		/// </summary>
		internal bool SaveItems(IList items, SaveOptions defaultSaveOptions, bool closeAfterSave, bool closeProjects)
		{
			if (items == null || items.Count == 0)
				return true;

			// Incremented before anything else; the outer finally always decrements it, including
			// on the early returns below.
			saveItemsCallDepth++;
			if (saveItemsCallDepth == 1)
				numClosedEditors = 0;

			// reuse infos of items that are already being saved
			List<ItemSaveInfo> currentItems = new List<ItemSaveInfo>();
			for (int i = 0; i < items.Count; i++)
			{
				// Every entry must be an ItemSaveInfo; the cast throws otherwise.
				ItemSaveInfo curSaveInfo = (ItemSaveInfo)items[i];
				ItemSaveInfo savingSaveInfo = GetSavingItemInfo(curSaveInfo.Item);
				if (savingSaveInfo == null)
					currentItems.Add(curSaveInfo);
				else
					items[i] = savingSaveInfo;
			}
			// Only infos new to this call are registered, and only these are removed in the
			// finally, so the infos of outer calls stay tracked.
			savingItems.AddRange(currentItems);

			bool allSaved = false;
			try
			{
				ArrayList miscFiles = new ArrayList();
				Hashtable projectGroups = new Hashtable();

				// Put projects first
				for (int i = 0; i < items.Count; i++)
				{
					// Builds projectGroups, which maps each project to a DictionaryEntry whose Key
					// is the project's own info and whose Value lists its document infos;
					// documents without a project go to miscFiles.
					ItemSaveInfo itemSaveInfo = (ItemSaveInfo)items[i];
					IProject proj = itemSaveInfo.Item as IProject;
					IDocument document = itemSaveInfo.Item as IDocument;

					// items & their top projects may be both closed
					if (closeAfterSave)
					{
						try
						{
							// OnClosing runs once per info, even across nested calls; an
							// OperationAbortedException from a project or document cancels the
							// whole operation.
							if (!itemSaveInfo.OnClosingCalled)
							{
								itemSaveInfo.OnClosingCalled = true;
								if (closeProjects && proj != null)
									proj.OnClosing(ref itemSaveInfo.SaveOptions);
								if (document != null)
									document.OnClosing(ref itemSaveInfo.SaveOptions);
							}
						}
						catch (OperationAbortedException)
						{
							return false;
						}
					}

					// A document whose item sits in a project is grouped under the document's
					// hierarchy, even if that project was not passed in.
					if (document != null && document.Item != null && document.Item.ParentHierarchy is IProject)
						proj = document.Hierarchy as IProject;

					if (proj != null)
					{
						DictionaryEntry projInfo;
						if (projectGroups[proj] == null)
						{
							ItemSaveInfo groupItemInfo = null;
							if (document == null)
								groupItemInfo = itemSaveInfo;
							else
							{
								groupItemInfo = new ItemSaveInfo(proj, SaveOptions.SaveNone, null);
								items.Insert(0, groupItemInfo);
								i++;
							}
							projInfo = new DictionaryEntry(groupItemInfo, new ArrayList());
							projectGroups[proj] = projInfo;
						}
						else
						{
							projInfo = (DictionaryEntry)projectGroups[proj];
						}
						if (document != null)
							((ArrayList)projInfo.Value).Add(itemSaveInfo);
						else if (projInfo.Key != itemSaveInfo)
						{
							items.Remove(projInfo.Key);
							i--;
							projInfo.Key = itemSaveInfo;
							// DictionaryEntry is a struct, so the changed copy must be stored back
							// into the Hashtable.
							projectGroups[proj] = projInfo;
						}
					}
					else
					{
						miscFiles.Add(itemSaveInfo);
					}
				}

				// Show SavePromptForm
				if (closeAfterSave)
				{
					// The prompt lists each project row followed by its documents, then
					// miscellaneous files under a heading that appears only if some project row
					// was added.
					using (SavePromptForm saveForm = new SavePromptForm())
					{
						saveForm.AllowSelectItems = false;
						// The Cancel button is hidden when the NoCancel flag is set.
						saveForm.ShowCancelButton = (defaultSaveOptions & SaveOptions.NoCancel) == 0;
						ArrayList checkItems = new ArrayList();
						bool anyProjectChecked = false;
						foreach (IProject proj in projectGroups.Keys)
						{
							DictionaryEntry projInfo = (DictionaryEntry)projectGroups[proj];
							ItemSaveInfo groupItemInfo = (ItemSaveInfo)projInfo.Key;
							SaveOptions saveOptions = groupItemInfo.SaveOptions & SaveOptions.SaveMask;
							// && binds tighter than ||, so this reads ((new or modified) and
							// SaveIfDirty) or PromptSave.
							bool itemsGroupChecked = (proj.IsNew || proj.Modified) && saveOptions == SaveOptions.SaveIfDirty || saveOptions == SaveOptions.PromptSave;
              bool projectAdded = false;
							ArrayList itemGroup = (ArrayList)projInfo.Value;
							itemGroup.Sort(new ItemSaveInfoComparer());
							foreach (ItemSaveInfo itemInfo in itemGroup)
							{
								// SavePrompted keeps an item from appearing in more than one
								// prompt across nested calls.
								if (!itemInfo.SavePrompted)
								{
									itemInfo.SavePrompted = true;
									SaveOptions saveItemOptions = itemInfo.SaveOptions & SaveOptions.SaveMask;
									if ((defaultSaveOptions & SaveOptions.ForcePrompt) != 0 ||
										((IDocument)itemInfo.Item).Modified && saveItemOptions == SaveOptions.SaveIfDirty || saveItemOptions == SaveOptions.PromptSave)
									{
										// The project row is added once, just before its first
										// listed document.
										if (!projectAdded)
										{
											saveForm.AddItem(groupItemInfo, false, saveOptions != SaveOptions.SaveNone && !groupItemInfo.SavePrompted);
											groupItemInfo.SavePrompted = true;
											checkItems.Add(groupItemInfo);
											projectAdded = true;
											anyProjectChecked = true;
										}
										saveForm.AddItem(itemInfo, true, true);
										checkItems.Add(itemInfo);
									}
								}
							}
							// A project whose documents need no prompt is still listed if the
							// project itself needs saving.
							if (itemsGroupChecked && !projectAdded)
							{
								saveForm.AddItem(groupItemInfo, false, true);
								checkItems.Add(groupItemInfo);
								anyProjectChecked = true;
							}
						}
						bool hasUnassigned = false;
						miscFiles.Sort(new ItemSaveInfoComparer());
						foreach (ItemSaveInfo itemInfo in miscFiles)
						{
							if (!itemInfo.SavePrompted)
							{
								itemInfo.SavePrompted = true;
								SaveOptions saveItemOptions = itemInfo.SaveOptions & SaveOptions.SaveMask;
								// Unlike project documents, miscellaneous files are also listed
								// when they are new but unmodified.
								if ((defaultSaveOptions & SaveOptions.ForcePrompt) != 0 ||
									(((IDocument)itemInfo.Item).IsNew || ((IDocument)itemInfo.Item).Modified) && saveItemOptions == SaveOptions.SaveIfDirty || saveItemOptions == SaveOptions.PromptSave)
								{
									if (!hasUnassigned && anyProjectChecked)
									{
										saveForm.AddItem(ShellSR.MiscellaneousFiles, false, true);
										hasUnassigned = true;
									}
									saveForm.AddItem(itemInfo, anyProjectChecked, true);
									checkItems.Add(itemInfo);
								}
							}
						}
						// The dialog appears only when at least one item was listed.
						if (checkItems.Count > 0)
						{
							DialogResult dlgResult = saveForm.ShowDialog(ServiceManager.MainWindow);
							if (dlgResult == DialogResult.Cancel)
								return false;

							// Every listed item is first reset to SaveNone, and on Yes only the
							// selected ones become SaveIfDirty, so any other non-Cancel result
							// saves none of them; items that were not listed keep their own
							// options.
							foreach (ItemSaveInfo itemInfo in checkItems)
								itemInfo.SaveOptions = SaveOptions.SaveNone;

							if (dlgResult == DialogResult.Yes)
								foreach (SaveItem selItem in saveForm.GetSelectedItems())
								{
									if (selItem.Item is ItemSaveInfo)
										((ItemSaveInfo)selItem.Item).SaveOptions = SaveOptions.SaveIfDirty;
								}
						}
					}
				}


				// do the actual save

				IToolWindow prevActiveWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;
				// Captured so the finally can tell whether the document count changed only by the
				// editors this save closed.
				int currentDocCount = Count;
				if (saveItemsCallDepth == 1)
				{
					// Only the outermost call begins an update, and in the default GUI mode it
					// also suspends UI context changes; the finally undoes both.
					BeginUpdate();
					if (ServiceManager.UIShell.GUIMode == GUIMode.Default)
						ServiceManager.UIContexts.SetUIContextChangesSuspense(true);
				}
				try
				{
					// Project-grouped documents are saved only inside this branch. The order is:
					// pre-save each project, save its documents, save the miscellaneous files,
					// save each project, then notify the workspace.
					object projectService = ServiceManager.TryGetService<IProjectService>();

					if (projectService != null)
					{
						foreach (IProject proj in projectGroups.Keys)
						{
							DictionaryEntry projInfo = (DictionaryEntry)projectGroups[proj];
							ItemSaveInfo groupItemInfo = (ItemSaveInfo)projInfo.Key;
							if (!groupItemInfo.PreSaveCalled)
							{
								groupItemInfo.PreSaveCalled = true;
								if (!PreSaveProject(projectService, proj, ref groupItemInfo))
									return false;
							}
							// The default folder for a project's documents is the folder of the
							// project's new file name; an empty or missing folder makes
							// SaveEditors use DefaultFileDirectory.
							if (!SaveEditors((ArrayList)projInfo.Value, Path.GetDirectoryName(groupItemInfo.NewFileName)))
								return false;
						}
					}
					// An empty directory makes SaveEditors start from DefaultFileDirectory and
					// store the last folder used back into it.
					if (!SaveEditors(miscFiles, string.Empty))
						return false;
					if (projectService != null)
					{
						foreach (IProject proj in projectGroups.Keys)
						{
							DictionaryEntry projInfo = (DictionaryEntry)projectGroups[proj];
							ItemSaveInfo groupItemInfo = (ItemSaveInfo)projInfo.Key;
							if (!groupItemInfo.SaveCalled)
							{
								groupItemInfo.SaveCalled = true;
								// Set to true before the call so anything reading the info while
								// SaveProject runs does not see a failure.
								groupItemInfo.SaveSucceeded = true;
								groupItemInfo.SaveSucceeded = SaveProject(projectService, proj, ref groupItemInfo);
								if (!groupItemInfo.SaveSucceeded)
									return false;
							}
						}
						if (saveItemsCallDepth == 1)
							OnWorkspaceSaved(projectService);
					}

					// Documents are closed before projects, and each close is counted in
					// numClosedEditors.
					if (closeAfterSave)
					{
						foreach (ItemSaveInfo itemInfo in items)
						{
							IDocument doc = itemInfo.Item as IDocument;
							if (doc != null && !itemInfo.CloseCalled)
							{
								itemInfo.CloseCalled = true;
								if (!CloseEditor(doc))
									return false;
								numClosedEditors++;
							}
						}

						if (projectService != null && closeProjects)
						{
							foreach (ItemSaveInfo itemInfo in items)
							{
								IProject proj = itemInfo.Item as IProject;
								if (proj != null && !itemInfo.CloseCalled)
								{
									itemInfo.CloseCalled = true;
									if (!RemoveProject(projectService, proj))
										return false;
								}
							}
						}
						// Returning here still runs both finally blocks; when no close was asked
						// for, the flow continues to allSaved instead.
						return true;
					}
				}
				finally
				{
					if (saveItemsCallDepth == 1)
					{
						try
						{
							// The previously active tool window is reactivated only when no
							// document other than the ones just closed was opened or closed.
							if (prevActiveWindow != null && currentDocCount == Count + numClosedEditors)
								prevActiveWindow.Activate();
							// Exceptions here are traced so that the UI context suspension below
							// is still lifted.
							EndUpdate();
						}
						catch (Exception ex)
						{
							Tracer.WriteException(ex);
						}
						if (ServiceManager.UIShell.GUIMode == GUIMode.Default)
							ServiceManager.UIContexts.SetUIContextChangesSuspense(false);
					}
				}
			} //try
			finally
			{
				// When the outermost call leaves, the closed-editor counter resets, and this
				// call's own infos are unregistered whatever the result.
				saveItemsCallDepth--;
				if (saveItemsCallDepth == 0)
					numClosedEditors = 0;
				foreach (ItemSaveInfo itemInfo in currentItems)
					savingItems.Remove(itemInfo);
			}
			allSaved = true;
			return allSaved;
		}

		/// <summary>
		/// Returns false, which aborts SaveItems, when the service is not an IProjectWorkspace; the
		/// workspace may change SaveOptions and NewFileName through ref.
		/// </summary>
		private bool PreSaveProject(object projectService, IProject project, ref ItemSaveInfo saveInfo)
		{
			IProjectWorkspace projWorkspace = projectService as IProjectWorkspace;
			if (projWorkspace == null)
				return false;

			return projWorkspace.PreSaveProject(project, ref saveInfo.SaveOptions, ref saveInfo.NewFileName);
		}

		/// <summary>
		/// Same contract as PreSaveProject; the result becomes the group info's SaveSucceeded.
		/// </summary>
		private bool SaveProject(object projectService, IProject project, ref ItemSaveInfo saveInfo)
		{
			IProjectWorkspace projWorkspace = projectService as IProjectWorkspace;
			if (projWorkspace == null)
				return false;

			return projWorkspace.SaveProject(project, ref saveInfo.SaveOptions, ref saveInfo.NewFileName);
		}

		private void OnWorkspaceSaved(object projectService)
		{
			IProjectWorkspace projWorkspace = projectService as IProjectWorkspace;
			if (projWorkspace == null)
				return;

			projWorkspace.OnWorkspaceSaved();
		}

		/// <summary>
		/// Returns false, which aborts closing, when the service is not an IProjectWorkspace.
		/// </summary>
		private bool RemoveProject(object projectService, IProject project)
		{
			IProjectWorkspace projWorkspace = projectService as IProjectWorkspace;
			if (projWorkspace == null)
				return false;

			return projWorkspace.RemoveProject(project);
		}

		protected override void Initialize()
		{
			base.Initialize();
		}

		/// <summary>
		/// When the hierarchy is not a project or no item is given, the item is looked up by
		/// moniker in the loaded projects, and the first match wins. The lookup runs only if the
		/// project service is already loaded. Any resulting item then sets the hierarchy to its
		/// parent.
		/// </summary>
		protected override void VerifyDocumentHierarchy(string moniker, ref IHierarchy hierarchy, ref INode item)
		{
			if (!(hierarchy is IProject) || item == null)
			{
				if (ServiceManager.IsServiceLoaded(typeof(IProjectService)))
				{
					foreach (IProject proj in ServiceManager.Projects.Projects)
					{
						if (proj != null)
						{
							item = proj.GetItemByMoniker(moniker, false);
							if (item != null)
								break;
						}
					}
				}
			}

			if (item != null)
				hierarchy = item.ParentHierarchy;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
		}

		internal override void OnDocumentSaved(IDocument document, string oldMoniker)
		{
			base.OnDocumentSaved(document, oldMoniker);
		}

		protected override void OnDocumentActivated(IDocument document)
		{
			base.OnDocumentActivated(document);
		}

		protected override void OnDocumentDeactivated(IDocument document)
		{
			base.OnDocumentDeactivated(document);
		}

		/// <summary>
		/// The outermost BeginUpdate records the current active document as the one to restore.
		/// </summary>
		private void BeginUpdate()
		{
			if (updateCount == 0)
				delayedActiveDocument = activeDocument;
			updateCount++;
		}

		/// <summary>
		/// Extra EndUpdate calls are ignored; when the count drops to zero, delayedActiveDocument
		/// becomes active.
		/// </summary>
		private void EndUpdate()
		{
			if (updateCount > 0)
			{
				updateCount--;
				if (updateCount == 0)
					SetActiveDocument(delayedActiveDocument);
			}
		}

		// IDocumentService

		public override bool SaveDocument(IDocument document, SaveOptions saveOptions, string newFileName)
		{
			// A null document returns false; otherwise it is a one-item save with no close.
			if (document == null)
				return false;
			ArrayList docs = new ArrayList(1);
			docs.Add(new ItemSaveInfo(document, saveOptions, newFileName));
			return SaveItems(docs, saveOptions, false, false);
		}

		/// <summary>
		/// A null collection means every open document.
		/// </summary>
		public override bool SaveDocuments(ICollection documents, SaveOptions saveOptions)
		{
			ArrayList docs = new ArrayList();
			if (documents != null)
				foreach (IDocument doc in documents)
					docs.Add(new ItemSaveInfo(doc, saveOptions, null));
			else
				foreach (IDocument doc in InnerList)
					docs.Add(new ItemSaveInfo(doc, saveOptions, null));
			return SaveItems(docs, saveOptions, false, false);
		}

		/// <summary>
		/// A document that is not open returns false.
		/// </summary>
		public override bool CloseDocument(IDocument document, SaveOptions saveOptions)
		{
			if (document == null || InnerList.IndexOf(document) < 0)
				return false;
			ArrayList docs = new ArrayList(1);
			docs.Add(new ItemSaveInfo(document, saveOptions, null));
			return SaveItems(docs, saveOptions, true, false);
		}

		/// <summary>
		/// A null collection closes every open document; projects are never closed from here.
		/// </summary>
		public override bool CloseDocuments(ICollection documents, SaveOptions saveOptions)
		{
			ArrayList docs = new ArrayList();
			if (documents != null)
				foreach (IDocument doc in documents)
					docs.Add(new ItemSaveInfo(doc, saveOptions, null));
			else
				foreach (IDocument doc in InnerList)
					docs.Add(new ItemSaveInfo(doc, saveOptions, null));
			return SaveItems(docs, saveOptions, true, false);
		}

		/// <summary>
		/// Detaches this service from the UI shell's command filters before the base unloads.
		/// </summary>
		public override void Unload()
		{
			((IFilterCommands)ServiceManager.UIShell).RemoveCommandsFilter(this);
			base.Unload();
		}

		// ITextSearchProvider

		public int ItemCount { get { return Count; } }
		
		/// <summary>
		/// Walks the documents after curSearchDoc, wrapping to index 0, and returns the first one
		/// that yields a search target. With [A,B,C], start B and current B, it tries C, then A,
		/// then reaches B, clears curSearchDoc and returns null.
		/// </summary>
		public ITextSearchProvider NextTarget
		{
			get
			{
				IDocument doc = curSearchDoc;
				// Fewer than two documents, or a current or start document that is no longer open,
				// ends the search.
				if (Count < 2 || doc == null || InnerList.IndexOf(doc) < 0 || InnerList.IndexOf(startSearchDoc) < 0)
					return null;

				// iterate next after curSearchDoc
				bool after = false;
				for (int i = 0; i < Count; i++)
				{
					IDocument curDoc = this[i];
					if (after)
					{
						bool searchDone = curDoc == startSearchDoc;
						ITextSearchProvider target = searchDone ? null : GetSearchTarget(curDoc);

						curSearchDoc = target != null ? curDoc : null;
						if (target != null || searchDone)
							return target; // success or search cycle done
						if (i == Count - 1)
							i = -1; // restart from 1st doc
					}
					else
					{
						after = curDoc == doc;
						if (i == Count - 1)
							i = -1; // restart from 1st doc
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Starts a search cycle. It takes the document of the active text editor, found by
		/// moniker, or, outside a close, the active document's view, and it resets curSearchDoc to
		/// that start.
		/// </summary>
		public ITextSearchProvider SearchTarget
		{
			get
			{
				ITextSearchProvider editor = ServiceManager.TextEditors.ActiveEditor as ITextSearchProvider;
				startSearchDoc = editor is ISearchable ? FindDocument(((ISearchable)editor).DocumentMoniker) : null;
				if (!closing && startSearchDoc == null && activeDocument != null && activeDocument.Window != null)
				{
					editor = GetSearchTarget(activeDocument);
					startSearchDoc = activeDocument;
				}

				curSearchDoc = startSearchDoc;
				return startSearchDoc != null && editor != null ? editor.SearchTarget : null;
			}
		}

		public void SetSearchFilter(string filter)
		{
		}

		// ITextSearchProvider impl

		private ITextSearchProvider GetSearchTarget(IDocument doc)
		{
			if (doc == null)
				return null;
			ITextSearchProvider result = doc.Window.ActiveView.Control as ITextSearchProvider;
			return result != null ? result.SearchTarget : null;
		}

		// Command handling

		private void DocumentView_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			IDocumentView documentView = viewCommandToDocumentView[command] as IDocumentView;
			if (documentView == null)
				return;

			IDocument document = ActiveDocument;
			if (document == null || document.Window == null)
				return;

			document.Window.Activate();
			document.Window.ActiveView = documentView;
		}

		/// <summary>
		/// Checks the command when its view is the active document's current view; Checked is left
		/// unchanged when there is no document or window.
		/// </summary>
		private void DocumentView_Update(ICommand command, ref CommandStatus status, object instance)
		{
			IDocumentView documentView = viewCommandToDocumentView[command] as IDocumentView;
			if (documentView == null)
				return;

			IDocument document = ActiveDocument;
			if (document == null || document.Window == null)
				return;

			command.Checked = document.Window.ActiveView == documentView;
		}

		private void RecentFilesMenu_Update(ICommand command, ref CommandStatus status, object instance)
		{
			command.Enabled = recentFiles.ItemList.Count > 0;
		}

		/// <summary>
		/// Indexes at or past min(list count, display count) are hidden, e.g. 10 files with 4 shown
		/// hides indexes 4 and up. Visible ones show "&amp;1 path" for index 0, with the full path
		/// as tooltip.
		/// </summary>
		private void RecentFile_Update(ICommand command, ref CommandStatus status, object instance)
		{
			int fileIndex = (int)commandToRecentFile[command];
			if (fileIndex >= Math.Min(recentFiles.ItemList.Count, recentFilesDisplayCount))
			{
				command.Enabled = true;
				command.Visible = false;
				return;
			}
			string fileName = recentFiles.ItemList[fileIndex];
			command.Enabled = true;
			command.Visible = true;
			command.ToolTip = fileName;
			command.Text = string.Format(CultureInfo.CurrentCulture, "&{0} {1}", fileIndex + 1,
				FileUtils.GetShortPath(FileUtils.DuplicateMnemonicChar(fileName)));
		}

		private void RecentFile_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			int fileIndex = (int)commandToRecentFile[command];
			string fileName = recentFiles.ItemList[fileIndex];
			OpenRecentFile(fileName, null);
		}

		/// <summary>
		/// Registry failures are traced and skipped, and ListChanged is raised either way.
		/// </summary>
		private void RecentFilesList_Changed(object sender, EventArgs e)
		{
			RegistryKey regKey = null;
			try
			{
				regKey = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + "MRU Lists\\");
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			if (regKey != null)
			{
				try
				{
					recentFiles.SaveToRegistry(regKey, "Recent Files");
				}
				finally
				{
					regKey.Close();
				}
			}

			OnListChanged();
		}

		/// <summary>
		/// Only the "Shell" group matters; the list keeps three times as many files as the menu
		/// shows.
		/// </summary>
		private void Options_OptionsChanged(string groupId)
		{
			if (groupId == "Shell")
			{
				recentFilesDisplayCount = (int)ServiceManager.Options.GetValue(groupId, "MruItemsCount");
				recentFiles.MaxCount = recentFilesDisplayCount * 3;
			}
		}

		/////////////////////////////////////////////////////////////////////////
		// Saving

		private bool SaveEditors(IList saveInfoList, string defaultDirectory)
		{
			bool needToSaveDefaultDir = false;
			if (string.IsNullOrEmpty(defaultDirectory) || !Directory.Exists(defaultDirectory))
			{
				defaultDirectory = DefaultFileDirectory;
				needToSaveDefaultDir = true;
			}

			try
			{
				foreach (ItemSaveInfo itemInfo in saveInfoList)
				{
					IDocument document = itemInfo.Item as IDocument;
					if (document != null)
					{
						// SaveCalled keeps an info from being saved twice across nested calls;
						// SaveSucceeded is set to true first so a reader during the save does not
						// see a failure.
						if (!itemInfo.SaveCalled)
						{
							itemInfo.SaveCalled = true;
							itemInfo.SaveSucceeded = true;
							itemInfo.SaveSucceeded = SaveEditor(document, itemInfo.SaveOptions, itemInfo.NewFileName, ref defaultDirectory);
						}
						// A save that failed earlier, here or in a nested call, stops the rest of
						// the list.
						if (!itemInfo.SaveSucceeded)
							return false;
					}
				}
			}
			finally
			{
				if (needToSaveDefaultDir)
					DefaultFileDirectory = defaultDirectory;
			}
			return true;
		}

		/// <summary>
		/// Returns true when there is nothing to save or the save worked, and false on cancel or
		/// abort; updates defaultDirectory after a file-based save.
		/// </summary>
		private bool SaveEditor(IDocument document, SaveOptions saveOptions, string newMoniker, ref string defaultDirectory)
		{
			if (document == null)
				throw new ArgumentException("Document cannot be null.");

			if (savingDocuments.Contains(document))
				return true;
			savingDocuments.Add(document);
			try
			{
				string oldMoniker = document.Moniker;
				IPersistFileFormat persistFileFormat = document as IPersistFileFormat;

				// An untitled file document without a target name is placed in the default folder
				// under its current file name, before the option checks below.
				if (persistFileFormat != null && document.IsNew && string.IsNullOrEmpty(newMoniker))
					newMoniker = Path.Combine(defaultDirectory, Path.GetFileName(document.Moniker));

				if (saveOptions == SaveOptions.SaveNone)
					return true;
				if (saveOptions == SaveOptions.SaveIfDirty && !document.Modified && !document.IsNew)
					return true;

				// A true result from OnDocumentSaving cancels the save.
				if (OnDocumentSaving(document, ref saveOptions, ref newMoniker))
					return false;

				// Documents without IPersistFileFormat, and virtual ones unless PromptSave, save
				// themselves, but only when modified or ForceSave.
				if (persistFileFormat == null || document.Virtual && saveOptions != SaveOptions.PromptSave)
				{
					if (document.Modified || saveOptions == SaveOptions.ForceSave)
					{
						try
						{
							document.Save();
						}
						catch (OperationAbortedException)
						{
							return false;
						}
					}
				}
				else
				{
					// Reads (new and (no name or SaveIfDirty)) or PromptSave, so a new SaveIfDirty
					// document always gets the dialog even after a name was assigned above.
					bool showDialog = document.IsNew && (string.IsNullOrEmpty(newMoniker) || saveOptions == SaveOptions.SaveIfDirty) || saveOptions == SaveOptions.PromptSave;
					// For an existing file, ReadOnly is refreshed from disk; a read-only file
					// offers Save As (0, opens the dialog), Overwrite (1, clears the attribute) or
					// anything else (cancel).
					if (!showDialog && !document.IsNew && File.Exists(persistFileFormat.FileName))
					{
						FileAttributes attr = File.GetAttributes(persistFileFormat.FileName);
						document.ReadOnly = (attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
						if (document.ReadOnly)
						{
							string msg = string.Format(CultureInfo.CurrentCulture, StringsRes.SaveReadOnlyFileText,
								document.Name, ServiceManager.Shell.ApplicationName);
							string[] buttons = new string[] { GlossaryRes.SaveAsButton, GlossaryRes.OverwriteButton, GlossaryRes.CancelButton };

							int btnIndex = ServiceManager.Messages.ShowCustomMessage(null, msg, StringsRes.SaveReadOnlyFileCaption,
								CommonHelpKeywords.SaveReadOnly, buttons, 0, 2, MessageBoxIcon.Warning);
							if (btnIndex == 0)
								showDialog = true;
							else if (btnIndex == 1)
							{
								FileUtils.ClearReadOnlyAttribute(persistFileFormat.FileName);
								document.ReadOnly = false;
							}
							else
								return false;
						}
					}

					// formatIndex stays -1 unless the dialog runs and returns a choice.
					int formatIndex = -1;
					Encoding encoding = null;
					ISupportEncoding supportEncoding = persistFileFormat as ISupportEncoding;
					if (supportEncoding != null)
						encoding = supportEncoding.Encoding;

					if (showDialog && !PromptFileName(document, persistFileFormat, ref newMoniker, ref formatIndex, ref encoding, supportEncoding != null))
						return false;

					// The file is removed from ServiceManager.FileChange before writing and added
					// back in finally under whatever FileName reports after the save.
					ServiceManager.FileChange.RemoveFile(persistFileFormat.FileName);
					try
					{
						if (supportEncoding != null)
							supportEncoding.Encoding = encoding;
						// An empty newMoniker saves under the current moniker.
						string fileName = string.IsNullOrEmpty(newMoniker) ? oldMoniker : newMoniker;
						persistFileFormat.Save(fileName, formatIndex, false);
					}
					catch (OperationAbortedException)
					{
						return false;
					}
					finally
					{
						ServiceManager.FileChange.AddFile(persistFileFormat.FileName);
					}
					defaultDirectory = Path.GetDirectoryName(document.Moniker);
				}

				try
				{
					// Receives the moniker from before the save, which differs after a Save As; an
					// abort there reports failure.
					OnDocumentSaved(document, oldMoniker);
				}
				catch (OperationAbortedException)
				{
					return false;
				}
			}
			finally
			{
				// Runs on every exit so the document can be saved again later.
				savingDocuments.Remove(document);
			}
			return true;
		}

		/// <summary>
		/// Builds the filter list with the any-file filter first and lets the persist object add
		/// its formats and choose an index. If the persist object leaves the list empty, it returns
		/// true without a dialog; NotImplementedException or an abort returns false.
		/// </summary>
		private bool PromptFileName(IDocument document, IPersistFileFormat persistFileFormat, ref string fileName, ref int formatIndex, ref Encoding encoding, bool allowChangeEncoding)
		{
			List<string> filterList = new List<string>();
			filterList.Add(GlossaryRes.AnyFileFilter);
			try
			{
				persistFileFormat.GetFormatList(filterList, ref formatIndex);
				if (filterList.Count == 0)
					return true;
			}
			catch (NotImplementedException)
			{
				return false;
			}
			catch (OperationAbortedException)
			{
				return false;
			}
			// An out-of-range index falls back to the first filter.
			if (formatIndex < 0 || formatIndex >= filterList.Count)
				formatIndex = 0;

			if (string.IsNullOrEmpty(fileName))
				fileName = persistFileFormat.FileName;

			filterToExtensions = new Dictionary<int, string[]>();
			// Each filter's text after its last '|' is lowercased, split on ';' and stripped of
			// leading '*', e.g. "Text|*.txt;*.log" gives [".txt", ".log"] and "*.*" gives [".*"].
			for (int fIndex = 0; fIndex < filterList.Count; fIndex++)
			{
				string curFilter = filterList[fIndex];
				int pipeIndex = curFilter.LastIndexOf('|');
				curFilter = curFilter.Substring(pipeIndex + 1, curFilter.Length - pipeIndex - 1).ToLower();
				string[] separated = curFilter.Split(';');
				string[] extensions = new string[separated.Length];
				for (int i = 0; i < separated.Length; i++ )
				{
					extensions[i] = separated[i].TrimStart('*');
				}
				filterToExtensions.Add(fIndex, extensions);
			}

			// The dialog's FilterIndex is 1-based, hence the +1 here and the -1 when reading it
			// back.
			string filter = string.Join("|", filterList.ToArray());

			CustomFileDialog saveDialog = new CustomFileDialog();
			saveDialog.AllowChangeEncoding = allowChangeEncoding;
			// Overwrite prompting and extension adding are off because saveDialog_FileOk does both
			// itself.
			saveDialog.OverwritePrompt = false;

			saveDialog.FileOk += new CancelEventHandler(saveDialog_FileOk);

			saveDialog.Filter = filter;
			saveDialog.InitialDirectory = Path.GetDirectoryName(fileName);
			saveDialog.AddExtension = false;
			saveDialog.FilterIndex = formatIndex + 1;
			saveDialog.FileName = fileName;
			saveDialog.DefaultExt = "";
			saveDialog.RestoreDirectory = true;
			saveDialog.Encoding = encoding;

			// Read by saveDialog_FileOk; the window service, when present, is in modal mode for
			// the dialog, and LeaveModalMode runs in finally.
			savingDocument = document;
			IWindowService windowService = ServiceManager.TryGetService<IWindowService>();
			if (windowService != null)
				windowService.EnterModalMode(IntPtr.Zero);
			DialogResult result;
			try
			{
				result = saveDialog.ShowDialog(windowService != null ? windowService.DialogOwner : ServiceManager.MainWindow);
			}
			finally
			{
				if (windowService != null)
					windowService.LeaveModalMode();
			}
			savingDocument = null;

			filterToExtensions.Clear();
			filterToExtensions = null;

			if (result != DialogResult.OK)
				return false;

			// The ref values change only when the user confirms with OK.
			fileName = saveDialog.FileName;
			formatIndex = saveDialog.FilterIndex - 1;
			encoding = saveDialog.Encoding;
			return true;
		}

		/// <summary>
		/// Adjusts the name to the first extension of the chosen filter. Filter [".sql"] turns "q"
		/// into "q.sql", turns "q.txt" into "q.txt.sql" when ".txt" is in no filter, and otherwise
		/// into "q.sql" unless EnableSaveDialogFilterVSBehaviour is on. Filters containing "*"
		/// leave the name alone.
		/// </summary>
		private void saveDialog_FileOk(object sender, CancelEventArgs e)
		{
			CustomFileDialog dlg = (CustomFileDialog)sender;
			string file = dlg.FileName;
			string[] exts = null;
			filterToExtensions.TryGetValue(dlg.FilterIndex - 1, out exts);
			if (exts != null && exts.Length != 0)
			{
				string existingExtension = string.Empty;
				string curfilterExtension = string.Empty;
				curfilterExtension = exts[0]; // take only 1st extension from filter

				if (!curfilterExtension.Contains("*"))
				{
					existingExtension = Path.GetExtension(file).ToLowerInvariant();
					if (string.IsNullOrEmpty(existingExtension))
					{
						file += curfilterExtension;
					}
					else if (curfilterExtension != existingExtension)
					{
						// check if existing extension is one of those in filter
						bool found = false;
						foreach (string[] filterExt in filterToExtensions.Values)
						{
							if (Array.IndexOf(filterExt, existingExtension) >= 0)
							{
								found = true;
								break;
							}
						}
						if (!found)
						{
							// if extension isn't in any cur filter, need to add it
							file += curfilterExtension;
						}
						else
						{
							// replace file extension
							if (!ServiceManager.Shell.InitParameters.Features.EnableSaveDialogFilterVSBehaviour)
								file = file.Substring(0, file.Length - existingExtension.Length) + curfilterExtension;
						}
					}
				}
			}
			dlg.FileName = file;

			// Setting e.Cancel keeps the dialog open so the user can pick another name.
			bool fileExists = File.Exists(file);
			if (fileExists && (File.GetAttributes(file) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				ServiceManager.Messages.ShowWarning(null, ShellSR.CannotSaveReadOnlyFile, file);
				e.Cancel = true;
				return;
			}
			// A case-insensitive match with another open document's moniker is refused.
			for (int i = 0; i < Count; i++)
			{
				if (this[i] != savingDocument && string.Compare(this[i].Moniker, file, true) == 0)
				{
					ServiceManager.Messages.ShowWarning(null, ShellSR.FileInUse);
					e.Cancel = true;
					return;
				}
			}

			// Confirms overwriting here, since OverwritePrompt is off; answering no keeps the
			// dialog open.
			e.Cancel = fileExists && !ServiceManager.Messages.AskQuestionFormatted(null, ShellSR.AskFileOverwrite, file);
		}

		/////////////////////////////////////////////////////////////////////////
		// Closing

		private bool CloseEditor(IDocument document)
		{
			if (OnDocumentClosing(document))
				return false;
			closing = true;
			try
			{
				document.OnClose();
				if (document.Window != null)
					document.Window.OnDocumentClosed();

				Remove(document);

				((IDisposable)document).Dispose();
			}
			catch (OperationAbortedException)
			{
				return false;
			}
			finally
			{
				closing = false;
			}
			return true;
		}

		#region ICommandTarget Members

		public string ShortcutContext
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// These members forward to commandTargetHelper.
		/// </summary>
		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
		{
			commandTargetHelper.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
		}

		public CommandStatus UpdateCommand(ICommand command, object instance)
		{
			return commandTargetHelper.UpdateCommand(command, instance);
		}

		public CommandStatus InvokeCommand(ICommand command, object instance)
		{
			return commandTargetHelper.InvokeCommand(command, instance);
		}

		#endregion ICommandTarget Members

		#region IRecentFileProvider Members

		/// <summary>
		/// Returns a copy, so changing the array does not affect the list.
		/// </summary>
		public string[] RecentFiles
		{
			get 
			{
				string[] files = new string[recentFiles.ItemList.Count];
				recentFiles.ItemList.CopyTo(files, 0);
				return files;
			}
		}

		/// <summary>
		/// A file that no longer exists is reported and removed from the list instead of being
		/// opened.
		/// </summary>
		public void OpenRecentFile(string filePath, string initialView)
		{
			if (!File.Exists(filePath))
			{
				ServiceManager.Messages.ShowError(null, ShellSR.InvalidRecentFile, filePath);
				recentFiles.RemoveItem(filePath);
				return;
			}

			ServiceManager.UIShell.OpenEditor(filePath, initialView, Guid.Empty, null, null, null);
		}

		#endregion IRecentFileProvider Members

		#region ListChanged event

		/// <summary>
		/// Raised after the recent-file list changes and has been written to the registry.
		/// </summary>
		public event EventHandler ListChanged;

		private void OnListChanged()
		{
			if (ListChanged != null)
				ListChanged(this, EventArgs.Empty);
		}

		#endregion ListChanged event
	}
}
