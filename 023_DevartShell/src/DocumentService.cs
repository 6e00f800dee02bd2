/*
 * Manages the shell's open documents: saving and closing them, the recent-files list, per-view
 * menu commands and text search across documents. SaveDocument, SaveDocuments, CloseDocument and
 * CloseDocuments each wrap their documents in ItemSaveInfo entries and pass them to SaveItems.
 * SaveItems groups the entries by project and, when closing, shows one save prompt. It then runs
 * project pre-save, saves documents through SaveEditors and SaveEditor, saves projects, and
 * finally closes documents and removes projects. SaveEditor may ask for a file name through
 * PromptFileName, whose dialog is checked by saveDialog_FileOk. Nested SaveItems calls share
 * savingItems and saveItemsCallDepth, so each entry's flags stop work from running twice;
 * BeginUpdate and EndUpdate hold back document activation until the outermost call ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Microsoft.Win32;

using Devart.Shell.Controls;
using Devart.Shell.Utils;

namespace Devart.Shell
{
    /// <summary>
    /// Builds on AbstractDocumentService and also serves as a text-search provider, a command
    /// target and the recent-file provider; command handlers go through commandTargetHelper, which
    /// Initialize creates only in MDI mode.
    /// </summary>
    internal class DocumentService : AbstractDocumentService, ITextSearchProvider, ICacheable,
       ICommandTarget, IRecentFileProvider
    {
        /// <summary>
        /// Most-recently-used file paths. The list is loaded from the "Recent Files" value under
        /// the "MRU Lists" registry key and written back there on every change.
        /// </summary>
        private MruList recentFiles;
        /// <summary>
        /// Number of recent files shown in the menu, read from the Shell option MruItemsCount; the
        /// list itself keeps up to three times this many entries.
        /// </summary>
        private int recentFilesDisplayCount;
        /// <summary>
        /// Maps each RecentFileN command found at start-up to its index N in the recent-files list.
        /// </summary>
        private Hashtable commandToRecentFile;
        /// <summary>
        /// Maps the per-view menu commands created when a document is activated to their views; it
        /// is emptied again on deactivation.
        /// </summary>
        private Hashtable viewCommandToDocumentView = new Hashtable();
        private CommandTargetHelper commandTargetHelper;
        /// <summary>
        /// The "CRViewMenu" command bar. It is set only in MDI mode; while it is null, no view
        /// commands are created.
        /// </summary>
        private ICommandBar viewMenu;
        /// <summary>
        /// Menu controls added for the active document's views, kept so they can be removed on
        /// deactivation.
        /// </summary>
        private List<ICommandBarControl> docViewControls = new List<ICommandBarControl>();
        /// <summary>
        /// Document whose Save As dialog is open; saveDialog_FileOk leaves it out of the file-name
        /// clash check.
        /// </summary>
        private IDocument savingDocument;
        /// <summary>
        /// Documents currently inside SaveEditor; a document already listed here is skipped so a
        /// reentrant save does not run twice.
        /// </summary>
        private List<IDocument> savingDocuments = new List<IDocument>();
        /// <summary>
        /// Entries being processed by any active SaveItems call; nested calls reuse these entries
        /// instead of their own.
        /// </summary>
        private List<ItemSaveInfo> savingItems = new List<ItemSaveInfo>();
        /// <summary>
        /// Zero-based filter index mapped to that filter's lower-case extensions; it exists only
        /// while the save dialog is shown.
        /// </summary>
        private Dictionary<int, string[]> filterToExtensions;
        /// <summary>
        /// Nesting depth of SaveItems. Only the outermost call (depth 1) begins and ends updates,
        /// suspends UI-context changes and reports the workspace as saved.
        /// </summary>
        private int saveItemsCallDepth;
        /// <summary>
        /// Editors closed across all nested SaveItems calls; reset when the outermost call starts
        /// and ends.
        /// </summary>
        private int numClosedEditors;

        /// <summary>Initializes a new instance of the DocumentService class.</summary>
        public DocumentService()
        {
        }

        /// <summary>Gets/sets default file directory.</summary>
        /// <value>Default file directory.</value>
        internal string DefaultFileDirectory
        {
            // Reads the "Documents" value of the Folders key under the shell's registry root. It
            // falls back to the user's Personal folder when the key or value is missing, empty,
            // not a string or names a folder that no longer exists.
            get
            {
                string dir = null;
                RegistryKey key = null;

                try
                {
                    // Opened read-only; any failure is logged and treated as if the key were
                    // absent.
                    key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Folders\", false);
                }
                catch (Exception e)
                {
                    Tracer.WriteException(e);
                }

                if (key != null)
                {
                    try
                    {
                        // The as-cast turns a value of another registry type into null, which then
                        // leads to the fallback.
                        dir = key.GetValue("Documents", null) as string;
                    }
                    finally
                    {
                        // The key is closed even if reading the value throws.
                        key.Close();
                    }
                }

                try
                {
                    // A stored path that no longer exists, or that Directory.Exists cannot check,
                    // is discarded.
                    if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                        dir = null;
                }
                catch (IOException e)
                {
                    Tracer.WriteException(e);
                    dir = null;
                }

                if (string.IsNullOrEmpty(dir))
                    dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                return dir;
            }

            // Writes the path back to the same registry value, creating the key if needed. Errors
            // while opening the key are logged and swallowed; an error from SetValue propagates
            // after the key is closed.
            set
            {
                RegistryKey key = null;

                try
                {
                    key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + @"Folders\");
                }
                catch (Exception e)
                {
                    Tracer.WriteException(e);
                }

                if (key != null)
                {
                    try
                    {
                        key.SetValue("Documents", value);
                    }
                    finally
                    {
                        key.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Depth of BeginUpdate/EndUpdate nesting, exposed to the base class through UpdateCount.
        /// </summary>
        private int updateCount;
        protected override int UpdateCount
        {
            get { return updateCount; }
            set { updateCount = value; }
        }

        /// <summary>
        /// Linear search by reference over savingItems; returns null when no active SaveItems call
        /// holds an entry for this item.
        /// </summary>
        private ItemSaveInfo GetSavingItemInfo(object item)
        {
            foreach (ItemSaveInfo saveInfo in savingItems)
            {
                if (saveInfo.Item == item)
                    return saveInfo;
            }

            return null;
        }

        /// <summary>
        /// Expects every element of items to be an ItemSaveInfo and edits the list in place: it
        /// replaces entries, inserts project entries and removes them again. Returns true for a
        /// null or empty list or when all steps succeed. Returns false on cancel, abort or any
        /// failed save, close or project call; steps already done are not undone.
        /// </summary>
        internal bool SaveItems(IList items, SaveOptions defaultSaveOptions, bool closeAfterSave, bool closeProjects)
        {
            if (items == null || items.Count == 0)
                return true;

            // Only the outermost call resets the closed-editor counter, so nested calls add to the
            // same count.
            saveItemsCallDepth++;
            if (saveItemsCallDepth == 1)
                numClosedEditors = 0;

            // Only entries first claimed by this call; the outer finally removes exactly these
            // from savingItems.
            List<ItemSaveInfo> saveInfoList = new List<ItemSaveInfo>();
            for (int i = 0; i < items.Count; i++)
            {
                ItemSaveInfo saveInfo = (ItemSaveInfo)items[i];
                // Reusing the in-progress entry shares its OnClosingCalled, SavePrompted,
                // SaveCalled and CloseCalled flags, so the outer call does not repeat work a
                // nested call has done.
                ItemSaveInfo prevSaveInfo = GetSavingItemInfo(saveInfo.Item);
                if (prevSaveInfo == null)
                    saveInfoList.Add(saveInfo);
                else // item is already in another saving procedure
                    items[i] = prevSaveInfo;
            }

            // Registered before any callback can run, so a reentrant SaveItems for the same item
            // finds these entries.
            savingItems.AddRange(saveInfoList);

            try
            {
                // Entries with no owning project; they are prompted under a separate heading and
                // saved with the default directory.
                ArrayList editorList = new ArrayList();
                // Key is the project. Value is a DictionaryEntry whose Key is the project's
                // ItemSaveInfo and whose Value is an ArrayList of its documents' ItemSaveInfo
                // entries.
                Hashtable projectHash = new Hashtable();
                // The loop index is moved whenever an entry is inserted before or removed ahead of
                // the current one, so each original entry is visited once.
                for (int i = 0; i < items.Count; i++)
                {
                    ItemSaveInfo saveInfo = (ItemSaveInfo)items[i];
                    IProject project = saveInfo.Item as IProject;
                    IDocument editor = saveInfo.Item as IDocument;

                    // OnClosing is called once per entry and may change its SaveOptions by
                    // reference; an OperationAbortedException from it cancels the whole operation.
                    if (closeAfterSave)
                    {
                        try
                        {
                        if (!saveInfo.OnClosingCalled)
                        {
                            saveInfo.OnClosingCalled = true;

                            // call OnClosing (closeProjects must be always true if the document project is in the list)
                            if (closeProjects && project != null)
                                project.OnClosing(ref saveInfo.SaveOptions);
                            if (editor != null)
                                editor.OnClosing(ref saveInfo.SaveOptions);
                        }
                        }
                        catch (OperationAbortedException)
                        {
                            // Returning here still runs the outer finally, which lowers the depth
                            // and releases this call's entries.
                            return false;
                        }
                    }

                    // normalize editors and projects
                    if (editor != null && editor.Item != null && editor.Item.ParentHierarchy is IProject)
                        project = editor.Hierarchy as IProject;

                    // A document under a project has just been mapped to that project, so project
                    // and editor can both be set for one entry.
                    if (project != null)
                    {
                        DictionaryEntry projectInfo;
                        // First time this project is met, whether through the project entry itself
                        // or through one of its documents.
                        if (projectHash[project] == null)
                        {
                            // no project in the list; the document of the project is listed,
                            // so we create the information for the project

                            // if there are editors present, add the project save information
                            ItemSaveInfo projectSaveInfo = null;
                            // A project entry uses its own info; for a document, a NoSave
                            // placeholder for the project is created so the project still has an
                            // entry.
                            if (editor == null)
                                projectSaveInfo = saveInfo;
                            else 
                            {
                                // create item save info for the project
                                projectSaveInfo = new ItemSaveInfo(project, SaveOptions.NoSave, null);

                                // insert project save info to the items list before the document info
                                items.Insert(0, projectSaveInfo);
                                // Example: the document was at index 2; after the insert at 0 it
                                // is at index 3, so i moves to 3.
                                i++; // item list was changed so the item index was increased

                            }

                            // DictionaryEntry is a struct, so later changes must be stored back
                            // into projectHash.
                            projectInfo = new DictionaryEntry(projectSaveInfo, new ArrayList());

                            // add project info to the project hash table
                            projectHash[project] = projectInfo;
                        }
                        else
                        {
                            projectInfo = (DictionaryEntry)projectHash[project];
                        }

                        // Documents are collected per project so they can be saved with the
                        // project's directory.
                        if (editor != null)
                            // add document to the collection
                            ((ArrayList)projectInfo.Value).Add(saveInfo);

                        else if (projectInfo.Key != saveInfo) // the project was already added by an editor
                                                              // as it belongs to, so we should remove it at the place
                                                              // where the project orders
                        {
                            // A document came first and created a placeholder; the real project
                            // entry now replaces it. Example: [docA, projP] becomes [ph, docA,
                            // projP] with i=1; at i=2 the placeholder is removed, giving [docA,
                            // projP] with i=1.
                            items.Remove(projectInfo.Key);
                            // Keeps the next iteration from skipping the entry that followed the
                            // project.
                            i--; // the removed entry stood before the current one
                            projectInfo.Key = saveInfo;
                            // Required because projectInfo is a copied struct; without it the hash
                            // would still point to the placeholder.
                            projectHash[project] = projectInfo;
                        }
                    }
                    else
                    {
                        // Any non-project entry ends up here, including items that are not
                        // documents; SaveEditors skips those.
                        editorList.Add(saveInfo);
                    }
                }

                // prompt user save options
                if (closeAfterSave)
                {
                    // The save prompt is built only when closing; plain saves go straight to
                    // saving.
                    using (SavePromptForm saveForm = new SavePromptForm())
                    {
                        saveForm.AllowSelectItems = false;
                        // The Cancel button is shown only when the Cancelable bit is clear in
                        // defaultSaveOptions.
                        saveForm.ShowCancelButton = (((int) defaultSaveOptions) & (int)SaveOptions.Cancelable) == 0;

                        // Every entry shown in the dialog. After the dialog closes they are all
                        // reset to NoSave, and only the selected ones are turned back to
                        // SaveIfDirty.
                        ArrayList promptList = new ArrayList();
                        bool hasPrompt = false;
                        // Each project is listed as a header followed by its documents that need a
                        // decision.
                        foreach (IProject project in projectHash.Keys)
                        {
                            DictionaryEntry projectInfo = (DictionaryEntry)projectHash[project];
                            ItemSaveInfo projectSaveInfo = (ItemSaveInfo)projectInfo.Key;
                            // SaveMask strips flag bits so the value can be compared with the
                            // single save modes.
                            SaveOptions projectSaveOptions = projectSaveInfo.SaveOptions & SaveOptions.SaveMask;
                            // The project itself needs a decision (new or modified under
                            // SaveIfDirty, or ProvideNewName), so it is listed even when none of
                            // its documents are.
                            bool forceOption = (project.IsNew || project.Modified) && projectSaveOptions == SaveOptions.SaveIfDirty ||
                                projectSaveOptions == SaveOptions.ProvideNewName;
                            bool hasProjectPrompt = false;

                            ArrayList docInfoList = (ArrayList)projectInfo.Value;
                            // Sorted with ItemSaveInfoComparer so the dialog shows the documents
                            // in a stable order.
                            docInfoList.Sort(new ItemSaveInfoComparer());

                            foreach (ItemSaveInfo editorSaveInfo in docInfoList)
                            {
                                // An entry already shown by an outer or nested call is not listed
                                // again.
                                if (editorSaveInfo.SavePrompted)
                                    continue;

                                editorSaveInfo.SavePrompted = true;

                                SaveOptions editorSaveOptions = editorSaveInfo.SaveOptions & SaveOptions.SaveMask;

                                // Without AutoSave, a project document is listed only if it is
                                // modified under SaveIfDirty or its mode is ProvideNewName; with
                                // AutoSave, every unprompted document is listed.
                                if (((int)defaultSaveOptions & (int)SaveOptions.AutoSave) == 0)
                                {
                                    if ((!((IDocument)editorSaveInfo.Item).Modified || editorSaveOptions != SaveOptions.SaveIfDirty) &&
                                        editorSaveOptions != SaveOptions.ProvideNewName)
                                        continue;
                                }

                                // The project row is added once, just before its first listed
                                // document.
                                if (!hasProjectPrompt)
                                {
                                    saveForm.AddItem(projectSaveInfo, false, projectSaveOptions != SaveOptions.NoSave && !projectSaveInfo.SavePrompted);
                                    projectSaveInfo.SavePrompted = true;
                                    promptList.Add(projectSaveInfo);

                                    hasProjectPrompt = true;
                                    hasPrompt = true;
                                }

                                saveForm.AddItem(editorSaveInfo, true, true);
                                promptList.Add(editorSaveInfo);
                               
                           }

                            // A project that needs saving but has no listed documents still gets
                            // its own row.
                            if (forceOption && !hasProjectPrompt)
                            {
                                saveForm.AddItem(projectSaveInfo, false, true);
                                promptList.Add(projectSaveInfo);
                                hasPrompt = true;
                            }
                        }

                        // process miscellaneous files
                        bool hasMiscellanyLabel = false;
                        // Project-less documents are handled after all projects.
                        editorList.Sort(new ItemSaveInfoComparer());
                        foreach (ItemSaveInfo editorSaveInfo in editorList)
                        {
                            if (editorSaveInfo.SavePrompted)
                                continue;

                            editorSaveInfo.SavePrompted = true;
                            SaveOptions editorSaveOptions = editorSaveInfo.SaveOptions & SaveOptions.SaveMask;

                            if (((int)defaultSaveOptions & (int)SaveOptions.AutoSave) == 0)
                            {
                                // Unlike project documents, a new, unmodified miscellaneous
                                // document is still listed.
                                if ((!((IDocument)editorSaveInfo.Item).IsNew && !((IDocument)editorSaveInfo.Item).Modified ||
                                    editorSaveOptions != SaveOptions.SaveIfDirty) &&
                                    editorSaveOptions != SaveOptions.ProvideNewName)
                                    continue;
                            }
                            
                            // The "Miscellaneous Files" heading is added only when project rows
                            // exist above it, and only once.
                            if (!hasMiscellanyLabel && hasPrompt)
                            {
                                saveForm.AddItem(ShellSR.MiscellaneousFiles, false, true);
                                hasMiscellanyLabel = true;
                            }

                            saveForm.AddItem(editorSaveInfo, hasPrompt, true);
                            promptList.Add(editorSaveInfo);
           
                        }

                        // With nothing to ask, no dialog is shown and the entries keep their
                        // original save options.
                        if (promptList.Count > 0)
                        {
                            DialogResult result = saveForm.ShowDialog(ServiceManager.MainWindow);
                            // Cancel leaves every item unsaved and open.
                            if (result == DialogResult.Cancel)
                                return false;

                            // Any result other than Yes or Cancel leaves every listed entry at
                            // NoSave, so those items are closed without saving.
                            foreach (ItemSaveInfo saveInfo in promptList)
                                saveInfo.SaveOptions = SaveOptions.NoSave;

                            if (result == DialogResult.Yes)
                            {
                                foreach (SaveItem saveItem in saveForm.GetSelectedItems())
                                    if (saveItem.Item is ItemSaveInfo)
                                        ((ItemSaveInfo)saveItem.Item).SaveOptions = SaveOptions.SaveIfDirty;
                            }
                        }
                    }
                }

                // Captured before closing so focus can go back to the tool window if no document
                // is left to activate.
                IToolWindow activeToolWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;
                int oldDocumentServiceCount = Count;

                // Update suspension and UI-context suspension wrap only the outermost call, so
                // nested calls do not reset them.
                if (saveItemsCallDepth == 1)
                {
                    BeginUpdate();

                    // UI-context changes stay suspended in MDI mode until the finally below.
                    if (ServiceManager.UIShell.GUIMode == GUIMode.MdiWindows)
                        ServiceManager.UIContexts.SetUIContextChangesSuspense(true);
                }

                try
                {
                
                // saving projects
                object projectService = ServiceManager.TryGetService<IProjectService>();
                
                // Projects go through pre-save before any of their documents is written.
                if (projectService != null)
                {
                    foreach (IProject project in projectHash.Keys)
                    {
                        DictionaryEntry projectInfo = (DictionaryEntry)projectHash[project];
                        // PreSaveProject may change SaveOptions and NewFileName by reference; the
                        // directory of NewFileName then becomes the default directory for that
                        // project's new documents.
                        ItemSaveInfo projectSaveInfo = (ItemSaveInfo)projectInfo.Key;

                        // PreSaveCalled makes pre-save run once per entry even across nested
                        // calls.
                        if (!projectSaveInfo.PreSaveCalled)
                        {
                            projectSaveInfo.PreSaveCalled = true;

                            if (!PreSaveProject(projectService, project, ref projectSaveInfo))
                                return false;
                        }

                        //save documents in project
                        if (!SaveEditors((ArrayList)projectInfo.Value, Path.GetDirectoryName(projectSaveInfo.NewFileName)))
                            return false;                       
                    }

                }

                // save the rest of editors (is used by PreSave and Save project methods)
                if (!SaveEditors(editorList, String.Empty))                    
                    return false;

                // Projects are saved only after all documents, including the miscellaneous ones,
                // have been saved.
                if (projectService != null)
                {
                    foreach (IProject project in projectHash.Keys)
                    {
                        DictionaryEntry projectInfo = (DictionaryEntry)projectHash[project];
                        ItemSaveInfo projectSaveInfo = (ItemSaveInfo)projectInfo.Key;
                        // SaveSucceeded is set to true before the call, so a reentrant call seeing
                        // SaveCalled treats the project as saved.
                        if (!projectSaveInfo.SaveCalled)
                        {
                            projectSaveInfo.SaveCalled = true;
                            projectSaveInfo.SaveSucceeded = true;

                            // save project after editors have been saved
                           
                            projectSaveInfo.SaveSucceeded = SaveProject(projectService, project, ref projectSaveInfo);

                            if (!projectSaveInfo.SaveSucceeded)
                                return false;

                        }
                     }

                    // workspace saved
                    if (saveItemsCallDepth == 1)
                        OnWorkspaceSaved(projectService);

                }

                // Closing starts only after every save has succeeded.
                if (closeAfterSave)
                {
                    // closing documents
                    foreach (ItemSaveInfo saveInfo in items)
                    {
                        IDocument editor = saveInfo.Item as IDocument;
                        if (editor == null)
                            continue;

                        // CloseCalled makes each entry close once even when several nested calls
                        // list it.
                        if (saveInfo.CloseCalled)
                        {
                            continue;
                        }
                        else
                        {
                            saveInfo.CloseCalled = true;

                            if (!CloseEditor(editor))
                                return false;

                            // Counts toward the tool-window reactivation test in the finally.
                            numClosedEditors++;
                        }
                    }

                    // closing projects
                    if (projectService != null && closeProjects)
                    {
                        // Projects are removed only after all listed documents are closed.
                        foreach (ItemSaveInfo saveInfo in items)
                        {
                            IProject project = saveInfo.Item as IProject;
                            if (project == null)
                                continue;

                            if (saveInfo.CloseCalled)
                            {
                                continue;
                            }
                            else
                            {
                                saveInfo.CloseCalled = true;

                                if (!RemoveProject(projectService, project))
                                    return false;
                            }
                        }
                    }
                }
                }
                finally
                {
                    // Runs even on early returns, so updates and UI-context suspension are always
                    // ended by the outermost call.
                    if (saveItemsCallDepth == 1)
                    {
                        try
                        {
                        // Example: 5 documents before, 2 closed, Count now 3; 3+2 = 5, so the tool
                        // window is reactivated. If a document was opened meanwhile, the sums
                        // differ and nothing is activated.
                        if (activeToolWindow != null && oldDocumentServiceCount == Count + numClosedEditors) // activate only if no document opened
                            activeToolWindow.Activate();

                        // With the count back at zero, this applies the document remembered by
                        // BeginUpdate.
                        EndUpdate(); // activate active document
                        }
                        catch (Exception e)
                        {
                            // Errors are logged so UI-context changes are still resumed below.
                            Tracer.WriteException(e);
                        }

                        if (ServiceManager.UIShell.GUIMode == GUIMode.MdiWindows)
                            ServiceManager.UIContexts.SetUIContextChangesSuspense(false);
                    }
                }
            }
            finally
            {
                // Runs on every exit after the entries were claimed, including early returns from
                // the inner blocks.
                saveItemsCallDepth--;
                if (saveItemsCallDepth == 0)
                    numClosedEditors = 0;

                // Only this call's own entries are released; reused ones stay with the call that
                // owns them.
                foreach (ItemSaveInfo saveInfo in saveInfoList)
                    savingItems.Remove(saveInfo);
            }

            return true;
        }

        /// <summary>Invokes PreSaveProject method on IProjectWorkspace service interface.</summary>
        /// <param name="projectService">An instance of IProjectWorkspace service interface.</param>
        /// <param name="project">An instance of IProject interface.</param>
        /// <param name="saveInfo">The item info passed to OnSaving method and to PreSaveProject method.</param>
        /// <returns>The result of calling PreSaveProject.</returns>
        private bool PreSaveProject(object projectService, IProject project, ref ItemSaveInfo saveInfo)
        {
            // If the service is not an IProjectWorkspace, this reports failure, which makes
            // SaveItems return false.
            IProjectWorkspace service = projectService as IProjectWorkspace;
            if (service == null)
                return false;

            // The entry's SaveOptions and NewFileName fields are passed by reference, so the
            // workspace can change them before the documents are saved.
            return service.PreSaveProject(project, ref saveInfo.SaveOptions, ref saveInfo.NewFileName);
        }

        /// <summary>Invokes SaveProject method on IProjectWorkspace service interface.</summary>
        /// <param name="projectService">An instance of IProjectWorkspace service interface.</param>
        /// <param name="project">An instance of IProject interface.</param>
        /// <param name="saveInfo">The item info passed to OnSaved method and to PreSaveProject method.</param>
        /// <returns>The result of calling SaveProject.</returns>
        private bool SaveProject(object projectService, IProject project, ref ItemSaveInfo saveInfo)
        {
            IProjectWorkspace service = projectService as IProjectWorkspace;
            if (service == null)
                return false;

            // Same by-reference passing as pre-save; the entry keeps whatever the workspace writes
            // back.
            return service.SaveProject(project, ref saveInfo.SaveOptions, ref saveInfo.NewFileName);
        }

        /// <summary>Invokes OnWorkspaceSaved method on IProjectWorkspace service interface.</summary>
        /// <param name="projectService">An instance of IProjectWorkspace service interface.</param>
        private void OnWorkspaceSaved(object projectService)
        {
            // Quietly does nothing when the service is not an IProjectWorkspace.
            IProjectWorkspace service = projectService as IProjectWorkspace;
            if (service == null)
                return;
            service.OnWorkspaceSaved();
        }

        /// <summary>Invokes RemoveProject method on IProjectWorkspace service interface.</summary>
        /// <param name="projectService">An instance of IProjectWorkspace service interface.</param>
        /// <param name="project">An instance of IProject interface.</param>
        /// <returns>The result of calling RemoveProject.</returns>
        private bool RemoveProject(object projectService, IProject project)
        {
            IProjectWorkspace service = projectService as IProjectWorkspace;
            if (service == null)
                return false;

            // A false result stops SaveItems before any further project is removed.
            return service.RemoveProject(project);
        }

        #region IUnitService Members

        // Initializes unit service.
        protected override void Initialize()
        {
            // Registers the default factory, sets up and loads the recent-files list and, in MDI
            // mode only, hooks the View menu and the recent-file commands.
            base.Initialize();

            // register default window factory
            RegisterDocumentFactory(typeof(DefaultDocumentFactory).GUID, new DefaultDocumentFactory());

            // create reccent files list
            recentFiles = new MruList();
            // Paths are compared case-insensitively, so the same file spelled in different case
            // counts as one entry.
            recentFiles.IgnoreCase = true;
            recentFiles.MruListChanged += new MruList.MruListChangedEventHandler(RecentFilesList_Changed);

            // Applies the current Shell options once, which sets MaxCount before the saved list is
            // loaded.
            Options_OptionsChanged("Shell");
            ServiceManager.Options.OptionsChanged += new OptionsChangedEventHandler(Options_OptionsChanged);

            // Opened read-only; if the key is missing the list simply starts empty.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"MRU Lists\");
            if (key != null)
            {
                try
                {
                    recentFiles.LoadFromRegistry(key, "Recent Files");
                }
                finally
                {
                    key.Close();
                }
            }

            if (ServiceManager.UIShell.GUIMode == GUIMode.MdiWindows)
            {
                // Only in MDI mode is viewMenu set, so view commands are created only there.
                viewMenu = ServiceManager.CommandBars["CRViewMenu"];

                // The helper must exist before the RegisterCommandHandlers calls below.
                commandTargetHelper = new CommandTargetHelper();
                (ServiceManager.UIShell as IFilterCommands).AddCommandsFilter(this);

                ICommandService commandService = ServiceManager.Commands;

                // register recent files
                commandToRecentFile = new Hashtable();
                // Finds RecentFile0, RecentFile1 and so on in the Standard group and stops at the
                // first missing name; each command is mapped to its index.
                for (int i = 0; ; i++)
                {
                    ICommand recentFileCommand = commandService.FindCommand(String.Format("RecentFile{0}", i), "Standard");
                    if (recentFileCommand == null)
                        break;

                    RegisterCommandHandlers(recentFileCommand.Name, recentFileCommand.Group,
                        new CommandHandler(RecentFile_Invoke), new CommandHandler(RecentFile_Update));
                    commandToRecentFile.Add(recentFileCommand, i);
                }

                // The submenu has no invoke handler; its update only enables it when the list is
                // not empty.
                RegisterCommandHandlers("RecentFilesMenu", "Standard", null,
                    new CommandHandler(RecentFilesMenu_Update));
            }
        }

        // Finds hierarchy of a document by its moniker.
        protected override void VerifyDocumentHierarchy(string moniker, ref IHierarchy hierarchy, ref INode item)
        {
            // When the hierarchy is not a project or the item is unknown, each loaded project is
            // asked for the moniker and the first match wins. The hierarchy is then taken from the
            // item's parent; if nothing matches, it is left as passed.
            if (!(hierarchy is IProject) || item == null) // find project containing this document
            {
                // The project service is searched only if it is already loaded, so a lookup never
                // loads it.
                if (ServiceManager.IsServiceLoaded(typeof(IProjectService)))
                {
                    foreach (IProject project in ServiceManager.Projects.Projects)
                    {
                        if (project == null)
                            continue;

                        item = project.GetItemByMoniker(moniker, false);
                        if (item != null)
                            break;
                    }
                }
            }

            if (item != null)
                hierarchy = item.ParentHierarchy;
        }

        #endregion

        #region IRecentFileProvider Members

        /// <summary>Executes after document was inserted in list.</summary>
        /// <param name="index">Index of the inserted document.</param>
        /// <param name="value">Value of the inserted document.</param>
        protected override void OnInsertComplete(int index, object value)
        {
            // Only documents backed by an existing file with a rooted path enter the recent-files
            // list; new or unsaved documents do not.
            IPersistFileFormat persistFileFormat = value as IPersistFileFormat;
            if (persistFileFormat != null && System.IO.Path.IsPathRooted(persistFileFormat.FileName) && System.IO.File.Exists(persistFileFormat.FileName))
                recentFiles.AddItem(persistFileFormat.FileName);

            base.OnInsertComplete(index, value);
        }

        /// <summary>Executes after document was removed from the list.</summary>
        /// <param name="index">Index of the removed document.</param>
        /// <param name="value">Value of the removed document.</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            // Closing a file-backed document adds it to the recent-files list again, with the same
            // rooted-and-existing check as on insert.
            IPersistFileFormat persistFileFormat = value as IPersistFileFormat;
            if (persistFileFormat != null && System.IO.Path.IsPathRooted(persistFileFormat.FileName) && System.IO.File.Exists(persistFileFormat.FileName))
                recentFiles.AddItem(persistFileFormat.FileName);

            base.OnRemoveComplete(index, value);
        }

        // Fires after document is saved.
        internal override void OnDocumentSaved(IDocument document, string oldMoniker)
        {
            // After a save the file, possibly under a new path, is added to the recent list before
            // the base handling.
            IPersistFileFormat persistFileFormat = document as IPersistFileFormat;
            if (persistFileFormat != null && System.IO.Path.IsPathRooted(persistFileFormat.FileName) && System.IO.File.Exists(persistFileFormat.FileName))
            {
                recentFiles.AddItem(persistFileFormat.FileName);
            }

            base.OnDocumentSaved(document, oldMoniker);
        }

        /// <summary>Executes after document was activated.</summary>
        /// <param name="document">Document to be activated.</param>
        protected override void OnDocumentActivated(IDocument document)
        {
            // View commands are created only when there is a View menu and the document has two or
            // more views.
            if (viewMenu != null && document.Views.Count > 1)
            {
                ICommandService commandService = ServiceManager.Commands;

                // register menu commands
                for (int i = 0; i < document.Views.Count; i++)
                {
                    IDocumentView documentView = document.Views[i];

                    // The command name is built from the view's name, and its text and tooltip
                    // from the view's caption.
                    ICommand viewCommand = commandService.AddCommand("MenuViewActivateDocumentView" + documentView.Name,
                        "Standard", null, documentView.Caption, documentView.Caption,
                        documentView.ImageId, CommandBehaviour.KeepShortcut);
                    viewCommandToDocumentView.Add(viewCommand, documentView);

                    // Each control is inserted at position i, so the views appear at the top of
                    // the menu in view order.
                    ICommandBarControl viewControl = viewMenu.AddControl(viewCommand, CommandBarControlType.Button, i);
                    docViewControls.Add(viewControl);

                    RegisterCommandHandlers(viewCommand.Name, viewCommand.Group,
                        new CommandHandler(DocumentView_Invoke), new CommandHandler(DocumentView_Update));
                }
            }

            base.OnDocumentActivated(document);
        }

        /// <summary>Executes after document was deactivated.</summary>
        /// <param name="document">Document to be deactivated.</param>
        protected override void OnDocumentDeactivated(IDocument document)
        {
            // The status bar is reset to "Ready" once no documents remain.
            if (ServiceManager.Documents.Count == 0)
                ServiceManager.StatusBar.SetText(GlossaryRes.Ready);

            // unregister document's views commands
            foreach (ICommandBarControl viewControl in docViewControls)
                viewMenu.RemoveControl(viewControl);
            // When viewMenu is null the list was never filled, so the loop above did nothing.
            docViewControls.Clear();

            // Each view command's handlers and the command itself are removed, so the next
            // activation can add commands with the same names.
            ICommandService commandService = ServiceManager.Commands;
            foreach (ICommand viewCommand in viewCommandToDocumentView.Keys)
            {
                commandTargetHelper.UnregisterCommandHandlers(viewCommand.Name, viewCommand.Group);
                commandService.RemoveCommand(viewCommand);
            }
            viewCommandToDocumentView.Clear();


            base.OnDocumentDeactivated(document);
        }

        /// <summary>
        /// Only the outermost BeginUpdate remembers the active document; nested calls just raise
        /// the count.
        /// </summary>
        private void BeginUpdate()
        {
            if (updateCount == 0)
                delayedActiveDocument = activeDocument;
            updateCount ++;
        }

        private void EndUpdate()
        {
            // An EndUpdate without a matching BeginUpdate is ignored; the last one applies the
            // remembered document.
            if (updateCount > 0)
            {
                updateCount --;
                if (updateCount == 0)
                {
                    SetActiveDocument(delayedActiveDocument);
                }
            }
        }

        #endregion

        #region IDocumentService Members

        /// <summary>
        /// Guid.Empty stands for DefaultDocumentFactory here and in GetFactoryName.
        /// </summary>
        public override ICollection GetFactoryDialogFilters(Guid factoryId, FilterUsages usageMask)
        {
            if (factoryId == Guid.Empty)
                factoryId = typeof(DefaultDocumentFactory).GUID;

            return base.GetFactoryDialogFilters(factoryId, usageMask);
        }

        public override string GetFactoryName(Guid factoryId)
        {
            if (factoryId == Guid.Empty)
                factoryId = typeof(DefaultDocumentFactory).GUID;

            return base.GetFactoryName(factoryId);
        }

        // Saves document.
        public override bool SaveDocument(IDocument document, SaveOptions saveOptions, string newFileName)
        {
            // A null document is reported as not saved.
            if (document == null)
                return false;

            ArrayList saveItems = new ArrayList(1);
            saveItems.Add(new ItemSaveInfo(document, saveOptions, newFileName));
            // Saves only: nothing is closed and no prompt is shown.
            return SaveItems(saveItems, saveOptions, false, false);
        }

        // Saves documents.
        public override bool SaveDocuments(ICollection documents, SaveOptions saveOptions)
        {
            // A null collection means every open document.
            ArrayList saveItems = new ArrayList();

            if (documents != null)
            {
                foreach (IDocument document in documents)
                    saveItems.Add(new ItemSaveInfo(document, saveOptions, null));
            }
            else
            {
                foreach (IDocument document in InnerList)
                    saveItems.Add(new ItemSaveInfo(document, saveOptions, null));
            }

            return SaveItems(saveItems, saveOptions, false, false);
        }

        // Closes document.
        public override bool CloseDocument(IDocument document, SaveOptions saveOptions)
        {
            // Documents not in this service's list are rejected without prompting.
            if (document == null || InnerList.IndexOf(document) < 0)
                return false;

            ArrayList saveItems = new ArrayList(1);
            saveItems.Add(new ItemSaveInfo(document, saveOptions, null));
            // closeAfterSave is true, so the save prompt and closing steps run; projects stay
            // open.
            return SaveItems(saveItems, saveOptions, true, false);
        }

        // Closes documents.
        public override bool CloseDocuments(ICollection documents, SaveOptions saveOptions)
        {
            ArrayList saveItems = new ArrayList();

            if (documents != null)
            {
                foreach (IDocument document in documents)
                    saveItems.Add(new ItemSaveInfo(document, saveOptions, null));
            }
            else
            {
                foreach (IDocument document in InnerList)
                    saveItems.Add(new ItemSaveInfo(document, saveOptions, null));
            }

            // A null collection closes every open document in one SaveItems call, so a single
            // prompt covers them all.
            return SaveItems(saveItems, saveOptions, true, false);
        }

        // Unloads service.
        public override void Unload()
        {
            (ServiceManager.UIShell as IFilterCommands).RemoveCommandsFilter(this);

            base.Unload();
        }

        #endregion

        #region ITextSearchProvider Members

        /// <summary>
        /// Number of open documents, used by the text search.
        /// </summary>
        public int ItemCount
        {
            get { return Count; }
        }

        private IDocument startSearchDoc;
        private IDocument curSearchDoc;
        private bool closing = false; 
        /// <summary>
        /// Walks the document list as a ring, starting after curSearchDoc, and returns the next
        /// document's search target; it returns null on reaching startSearchDoc. Example: [A,B,C],
        /// start B: C is tried, the index wraps to A, and at B the walk ends with null. With fewer
        /// than two documents there is nowhere to move.
        /// </summary>
        public ITextSearchProvider NextTarget
        {
            get
            {
                IDocument doc = curSearchDoc;
                // A closed current or starting document is never met in the walk, which would
                // then wrap forever.
                if (Count < 2 || doc == null || InnerList.IndexOf(doc) < 0 || InnerList.IndexOf(startSearchDoc) < 0)
                    return null;

                // Set once the current document has been passed; from then on the documents after
                // it are candidates.
                bool exists = false;
                int i;
                for (i = 0; i < Count; i++)
                {
                    IDocument document = this[i];
                    if (exists)
                    {
                        // Reaching the starting document ends the search without asking it again.
                        bool last = document == startSearchDoc;
                        ITextSearchProvider provider = last ? null : GetSearchTarget(document);
                        // curSearchDoc moves only when a target is found; otherwise it becomes
                        // null, and the next call returns null at once.
                        curSearchDoc = provider != null ? document : null;
                        if (provider != null || last)
                            return provider;

                        // Setting i to -1 makes the next iteration start again at index 0.
                        if (i == Count - 1)
                            i = -1;
                    }
                    else
                    {
                        exists = document == doc;
                        // The current document may be the last one, so the search wraps to the
                        // front.
                        if (i == Count - 1)
                            i = -1;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Prefers the active text editor when it maps to an open document; otherwise it uses the
        /// active document's active view, except while CloseEditor runs. The chosen document is
        /// both the start and the current position for NextTarget.
        /// </summary>
        public ITextSearchProvider SearchTarget
        {
            get
            {
                ITextSearchProvider provider = ServiceManager.TextEditors.ActiveEditor as ITextSearchProvider;
                startSearchDoc = provider is ISearchable ? FindDocument(((ISearchable)provider).DocumentMoniker) : null;
                // The closing flag stops a document that is being closed from becoming the search
                // start.
                if (!closing && startSearchDoc == null && activeDocument != null && activeDocument.Window != null)
                {
                    provider = GetSearchTarget(activeDocument);
                    startSearchDoc = activeDocument;
                }

                curSearchDoc = startSearchDoc;

                // Returns null when no document could be found, even if an editor provider exists.
                if (startSearchDoc != null && provider != null)
                    return provider.SearchTarget;

                return null;
            }
        }

        /// <summary>
        /// The filter is ignored; searching is not narrowed.
        /// </summary>
        public void SetSearchFilter(string filter)
        {
        }

        /// <summary>
        /// Uses whatever control is in the document window's active view; a control that is not an
        /// ITextSearchProvider gives null.
        /// </summary>
        private ITextSearchProvider GetSearchTarget(IDocument doc)
        {
            if (doc == null)
                return null;

            ITextSearchProvider provider = doc.Window.ActiveView.Control as ITextSearchProvider;
            if (provider != null)
                return provider.SearchTarget;

            return null;
        }

        #endregion

        #region ICommandTarget Members

        /// <summary>
        /// An empty context is returned for this command target.
        /// </summary>
        public string ShortcutContext
        {
            get { return string.Empty; }
        }

        #endregion

        #region ICommandService methods

        /// <summary>
        /// Both the recent-file and the view commands are routed through the shared helper.
        /// </summary>
        public void RegisterCommandHandlers(string commandName,
            string commandGroup, CommandHandler invoke, CommandHandler update)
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

        #endregion

        #region Document view

        /// <summary>
        /// Activates the active document's window and switches it to the view tied to this command;
        /// unknown commands and documents without a window are ignored.
        /// </summary>
        private void DocumentView_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            IDocumentView view = viewCommandToDocumentView[command] as IDocumentView;
            if (view == null)
                return;

            IDocument document = ActiveDocument;
            if (document == null || document.Window == null)
                return;

            document.Window.Activate();
            document.Window.ActiveView = view;
        }

        /// <summary>
        /// Checks the menu item of the view currently shown in the active document's window.
        /// </summary>
        private void DocumentView_Update(ICommand command, ref CommandStatus status, object instance)
        {
            IDocumentView view = viewCommandToDocumentView[command] as IDocumentView;
            if (view == null)
                return;

            IDocument document = ActiveDocument;
            if (document == null || document.Window == null)
                return;

            command.Checked = document.Window.ActiveView == view;
        }

        #endregion

        #region Recent file list methods

        /// <summary>
        /// Returns a copy, so callers cannot change the internal list.
        /// </summary>
        public string[] RecentFiles
        {
            get
            {
                string[] recentFilesArr = new string[recentFiles.ItemList.Count];
                recentFiles.ItemList.CopyTo(recentFilesArr, 0);
                return recentFilesArr;
            }
        }

        /// <summary>
        /// A missing file produces an error message and is dropped from the list; that removal
        /// raises the list-changed handling.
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

        /// <summary>
        /// The submenu is enabled only when at least one recent file exists.
        /// </summary>
        private void RecentFilesMenu_Update(ICommand command, ref CommandStatus status, object instance)
        {
            command.Enabled = recentFiles.ItemList.Count > 0;
        }

        private void RecentFile_Update(ICommand command, ref CommandStatus status, object instance)
        {
            // Commands beyond both the list length and the display count are hidden. Example:
            // display count 4, 10 files: RecentFile4 and later are hidden; with 2 files,
            // RecentFile2 and later are hidden.
            int index = (int)commandToRecentFile[command];
            if (index >= Math.Min(recentFiles.ItemList.Count, recentFilesDisplayCount))
            {
                command.Enabled = true;
                command.Visible = false;
            }
            else
            {
                string item = (string)recentFiles.ItemList[index];
                command.Enabled = true;
                command.Visible = true;
                command.ToolTip = item;
                // Index 0 gives text starting "&1 ", so digits act as access keys; the path goes
                // through DuplicateMnemonicChar and then GetShortPath.
                command.Text = String.Format(CultureInfo.CurrentCulture, "&{0} {1}",
                    index + 1, FileUtils.GetShortPath(FileUtils.DuplicateMnemonicChar(item)));
            }

        }

        private void RecentFile_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            // Relies on the update handler having hidden commands whose index is outside the list.
            int index = (int)commandToRecentFile[command];
            string task = (string)recentFiles.ItemList[index];
            OpenRecentFile(task, null);
        }

        /// <summary>
        /// Writes the whole list to the registry on each change, then raises ListChanged.
        /// </summary>
        private void RecentFilesList_Changed(object sender, EventArgs e)
        {
            RegistryKey key = null;
            try
            {
                // CreateSubKey makes the key if needed; a failure is logged, the list is not
                // saved, but ListChanged is still raised.
                key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + @"MRU Lists\");
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
            }
            if (key != null)
            {
                try
                {
                    recentFiles.SaveToRegistry(key, "Recent Files");
                }
                finally
                {
                    key.Close();
                }
            }

            OnListChanged();
        }

        /// <summary>
        /// Only the Shell group matters. Example: MruItemsCount 4 shows four entries and keeps up
        /// to 12.
        /// </summary>
        private void Options_OptionsChanged(string groupId)
        {
            if (groupId == "Shell")
            {
                recentFilesDisplayCount = (int)
                    ServiceManager.Options.GetValue(groupId, "MruItemsCount");
                // The extra capacity keeps entries beyond the displayed ones.
                recentFiles.MaxCount = recentFilesDisplayCount * 3;
            }
        }

        /// <summary>
        /// Raised after each recent-files change, once the list has been written to the registry.
        /// </summary>
        public event EventHandler ListChanged;
        private void OnListChanged()
        {
            if (ListChanged != null)
                ListChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Save document methods

        /// <summary>
        /// Saves each document entry in order and stops at the first failure. A missing or
        /// nonexistent directory falls back to DefaultFileDirectory; SaveEditor then moves the
        /// directory to that of each file saved.
        /// </summary>
        private bool SaveEditors(IList saveInfoList, string defaultDirectory)
        {
            bool changeDefaultDirectory = false;
            if (string.IsNullOrEmpty(defaultDirectory) || !Directory.Exists(defaultDirectory))
            {
                defaultDirectory = DefaultFileDirectory;
                changeDefaultDirectory = true;
            }

            try
            {
                foreach (ItemSaveInfo saveInfo in saveInfoList)
                {
                    IDocument document = saveInfo.Item as IDocument;
                    if (document == null)
                        continue;

                    // SaveCalled stops a document from being saved twice across nested SaveItems
                    // calls.
                    if (!saveInfo.SaveCalled)
                    {
                        saveInfo.SaveCalled = true;
                        // Set before saving, so a reentrant call that sees SaveCalled treats the
                        // save as successful.
                        saveInfo.SaveSucceeded = true;

                        saveInfo.SaveSucceeded =
                            SaveEditor(document, saveInfo.SaveOptions, saveInfo.NewFileName, ref defaultDirectory);
                    }

                    // A failure recorded by an earlier call also stops this loop.
                    if (!saveInfo.SaveSucceeded)
                        return false;
                }
            }
            finally
            {
                // Stores the last directory used, but only when the stored default was used, and
                // even if a save failed.
                if (changeDefaultDirectory)
                    DefaultFileDirectory = defaultDirectory;
            }

            return true;
        }

        /// <summary>
        /// Saves one document. Non-file and virtual documents are saved in place; file-backed ones
        /// may first ask for a name and then go through IPersistFileFormat. Returns false on
        /// cancel, abort or when the saving hook vetoes; returns true when no save was needed.
        /// </summary>
        private bool SaveEditor(IDocument document, SaveOptions saveOptions, string newMoniker, ref string defaultDirectory)
        {
            if (document == null)
                throw new ArgumentException("Document cannot be null.");

            // protect from document reentrancy
            if (savingDocuments.Contains(document))
                return true;
            // The guard entry is always removed in the finally below.
            savingDocuments.Add(document);

            try
            {
                // The moniker before saving is passed to OnDocumentSaved as the old moniker.
                string moniker = document.Moniker;
                IPersistFileFormat persistFileFormat = document as IPersistFileFormat;
                // A new file-backed document without a target path is given a path in the current
                // default directory, under its current file name.
                if (persistFileFormat != null && document.IsNew && string.IsNullOrEmpty(newMoniker))
                    newMoniker = Path.Combine(defaultDirectory, Path.GetFileName(document.Moniker));

                // no save operation, return
                if (saveOptions == SaveOptions.NoSave)
                    return true;

                // the document was not modified and prompt was not enforsed, return
                if (saveOptions == SaveOptions.SaveIfDirty && !document.Modified && !document.IsNew)
                    return true;

                // call call onSaving method of the document
                if (OnDocumentSaving(document, ref saveOptions, ref newMoniker))
                    return false;

                // Documents without file persistence, and virtual ones unless a new name is asked
                // for, are written with Save, and only when modified or when ForceSave is set.
                // Before this, OnDocumentSaving returning true ends the save with false.
                if (persistFileFormat == null || document.Virtual && saveOptions != SaveOptions.ProvideNewName)
                {
                    // Save file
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
                    // A dialog is shown for ProvideNewName, and for a new document with no target
                    // or under SaveIfDirty. A new document under SaveIfDirty is therefore always
                    // prompted, even with the default path computed above.
                    bool promptNewFileName = (document.IsNew && (string.IsNullOrEmpty(newMoniker) || saveOptions == SaveOptions.SaveIfDirty) ||
                        saveOptions == SaveOptions.ProvideNewName);

                    // A read-only check is made only for an existing file being saved under its
                    // current name.
                    if (!promptNewFileName && !document.IsNew && File.Exists(persistFileFormat.FileName))
                    {
                        FileAttributes attributes = File.GetAttributes(persistFileFormat.FileName);
                        // The document's ReadOnly flag is refreshed from the file attributes
                        // before deciding.
                        document.ReadOnly = ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
  
                        if (document.ReadOnly)
                        {
                            string message = string.Format(CultureInfo.CurrentCulture,
                                StringsRes.SaveReadOnlyFileText, document.Name,
                                ServiceManager.Shell.ApplicationName);
                            int answer = ServiceManager.Messages.ShowCustomMessage(null, message,
                                StringsRes.SaveReadOnlyFileCaption, CommonHelpKeywords.SaveReadOnly,
                                new string[] { GlossaryRes.SaveAsButton, GlossaryRes.OverwriteButton,
                                 GlossaryRes.CancelButton}, 0, 2, MessageBoxIcon.Warning);

                            // Answer 0 switches to the Save As dialog, 1 clears the read-only
                            // attribute and overwrites, and anything else cancels.
                            if (answer == 0) // save as
                            {
                                promptNewFileName = true;
                            }
                            else if (answer == 1) // overwrite
                            {
                                FileUtils.ClearReadOnlyAttribute(persistFileFormat.FileName);
                                document.ReadOnly = false;
                            }
                            else // cancel
                                return false;
                        }
                    }

                    // Stays -1 unless the dialog sets it.
                    int formatIndex = -1;
                    Encoding encoding = null;
                    ISupportEncoding supportEncoding = persistFileFormat as ISupportEncoding;

                    // The document's current encoding is the dialog's starting value.
                    if (supportEncoding != null)
                        encoding = supportEncoding.Encoding;

                    // A cancelled dialog ends the save with false.
                    if (promptNewFileName && !PromptFileName(document, persistFileFormat, ref newMoniker, ref formatIndex, ref encoding, supportEncoding != null))
                        return false;

                    // File-change tracking is removed for the current file while writing; the
                    // finally re-adds it under FileName, read again after the save.
                    ServiceManager.FileChange.RemoveFile(persistFileFormat.FileName);
                    try
                    {
                        try
                        {
                            if (supportEncoding != null)
                                supportEncoding.Encoding = encoding;

                            // Without a new name the document is saved under its current moniker.
                            string newMoniker2 = string.IsNullOrEmpty(newMoniker) ? moniker : newMoniker;

                            persistFileFormat.Save(newMoniker2, formatIndex, false);
                        }
                        catch (OperationAbortedException)
                        {
                            return false;
                        }
                    }
                    finally
                    {
                        ServiceManager.FileChange.AddFile(persistFileFormat.FileName);
                    }

                    // The next document in SaveEditors defaults to this document's folder.
                    defaultDirectory = Path.GetDirectoryName(document.Moniker);
                }

                try
                {
                    // The override above adds the file to the recent list; an abort there reports
                    // failure even though the file was written.
                    OnDocumentSaved(document, moniker);
                }
                catch (OperationAbortedException)
                {
                    return false;
                }
            }
            finally
            {
                savingDocuments.Remove(document);
            }
            return true;
        }

        /// <summary>
        /// Builds the filter list, with "any file" first and the persister's formats after it, and
        /// shows the save dialog. On OK it returns the chosen name, zero-based format index and
        /// encoding; otherwise false.
        /// </summary>
        private bool PromptFileName(IDocument document, IPersistFileFormat persistFileFormat, ref string fileName,
            ref int formatIndex, ref Encoding encoding, bool allowChangeEncoding)
        {
            List<string> filters = new List<string>();
            filters.Add(GlossaryRes.AnyFileFilter);

            try
            {
                // The persister may set formatIndex to its preferred format.
                persistFileFormat.GetFormatList(filters, ref formatIndex);

                if (filters.Count == 0)
                    return true;
            }
            catch (NotImplementedException)
            {
                // A persister with no format list cannot be saved through the dialog, so the save
                // fails.
                return false;
            }
            catch (OperationAbortedException)
            {
                return false;
            }

            // Example: -1 or 7 with five filters becomes 0, the "any file" filter.
            if (formatIndex < 0 || formatIndex >= filters.Count)
                formatIndex = 0;

            if (string.IsNullOrEmpty(fileName))
                fileName = persistFileFormat.FileName;

            // Example: "Text|*.txt;*.log" gives [".txt", ".log"]; "All|*.*" gives [".*"], which
            // saveDialog_FileOk treats as no default extension.
            filterToExtensions = new Dictionary<int, string[]>();
            for (int i = 0; i < filters.Count; i++)
            {
                string filter = filters[i];
                int index = filter.LastIndexOf('|');
                filter = filter.Substring(index + 1, filter.Length - index - 1).ToLower();
                string[] exts = filter.Split(';');
                string[] clearedExts = new string[exts.Length];
                for (int j = 0; j < exts.Length; j++)
                    clearedExts[j] = exts[j].TrimStart('*');
                filterToExtensions.Add(i, clearedExts);
            }

            // The Windows Forms filter string joins all description|pattern pairs with '|'.
            string filtersText = string.Join("|", filters.ToArray());
            CustomFileDialog saveDialog = new CustomFileDialog();
            saveDialog.AllowChangeEncoding = allowChangeEncoding;
            // Overwrite is confirmed in saveDialog_FileOk instead, after the name is adjusted.
            saveDialog.OverwritePrompt = false;
            saveDialog.FileOk += new CancelEventHandler(saveDialog_FileOk);
            saveDialog.Filter = filtersText;
            saveDialog.InitialDirectory = Path.GetDirectoryName(fileName);
            // Extensions are added by saveDialog_FileOk, not by the dialog.
            saveDialog.AddExtension = false;
            // The dialog's FilterIndex is one-based; the code elsewhere is zero-based.
            saveDialog.FilterIndex = formatIndex + 1;
            saveDialog.FileName = fileName;
            saveDialog.DefaultExt = "";
            saveDialog.RestoreDirectory = true;
            saveDialog.Encoding = encoding;
            // Lets saveDialog_FileOk ignore this document when checking for clashes.
            savingDocument = document;
            IWindowService windowService = ServiceManager.TryGetService<IWindowService>();
            // Modal mode is left in the finally, even if the dialog throws.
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
            // Cleared before the result is checked, so no state from this dialog remains either
            // way.
            savingDocument = null;
            filterToExtensions.Clear();
            filterToExtensions = null;
            if (result != DialogResult.OK)
                return false;

            fileName = saveDialog.FileName;
            formatIndex = saveDialog.FilterIndex - 1;
            encoding = saveDialog.Encoding;
            return true;
        }

        /// <summary>
        /// Adjusts the chosen name to the selected filter, then refuses read-only targets and names
        /// of other open documents, and finally asks before overwriting. Example with a [".sql"]
        /// filter: "q" becomes "q.sql"; "q.txt", when .txt is in another filter, becomes "q.sql"
        /// unless EnableSaveDialogFilterVSBehaviour is set; "q.bak" becomes "q.bak.sql".
        /// </summary>
        private void saveDialog_FileOk(object sender, CancelEventArgs e)
        {
            CustomFileDialog saveDialog = (CustomFileDialog)sender;
            string fileName = saveDialog.FileName;
            string[] filterExts = null;
            // TryGetValue leaves filterExts null for an unknown index, which skips the adjustment.
            filterToExtensions.TryGetValue(saveDialog.FilterIndex - 1, out filterExts);
            if (filterExts != null && filterExts.Length > 0)
            {
                string fileExt = string.Empty;
                string defExt = string.Empty;
                defExt = filterExts[0];
                // A wildcard first extension, as in the "any file" filter, adds nothing.
                if (!defExt.Contains("*"))
                {
                    fileExt = Path.GetExtension(fileName).ToLowerInvariant();
                    if (string.IsNullOrEmpty(fileExt))
                        fileName += defExt;
                    else if (defExt != fileExt)
                    {
                        bool isInExts = false;
                        foreach (string[] exts in filterToExtensions.Values)
                        {
                            if (Array.IndexOf(exts, fileExt) >= 0)
                            {
                                isInExts = true;
                                break;
                            }
                        }
                        if (isInExts)
                        {
                            if(!ServiceManager.Shell.InitParameters.Features.EnableSaveDialogFilterVSBehaviour)
                                fileName = fileName.Substring(0, fileName.Length - fileExt.Length) + defExt;
                        }
                        else
                            fileName += defExt;                        
                    }
                }
            }
            // Written back so the dialog returns the adjusted name.
            saveDialog.FileName = fileName;
            bool fileExists = File.Exists(fileName);
            if (fileExists)
            {
                FileAttributes attributes = File.GetAttributes(fileName);
                // Setting Cancel keeps the dialog open so another name can be chosen.
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    ServiceManager.Messages.ShowWarning(null, ShellSR.CannotSaveReadOnlyFile, fileName);
                    e.Cancel = true;
                    return;
                }
            }
            
            // Case-insensitive match against every other open document's moniker.
            foreach (IDocument document in this)
                if (document != savingDocument && String.Compare(document.Moniker, fileName, true) == 0)
                {
                    ServiceManager.Messages.ShowWarning(null, ShellSR.FileInUse);
                    e.Cancel = true;
                    return;
                }

           
            // The overwrite question is asked only when the file exists; answering no keeps the
            // dialog open.
            e.Cancel = fileExists && !ServiceManager.Messages.AskQuestionFormatted(
                null, ShellSR.AskFileOverwrite, fileName);
        }

        /// <summary>
        /// Returns false when OnDocumentClosing vetoes or an abort occurs; otherwise the document
        /// is closed, removed from the list and disposed.
        /// </summary>
        private bool CloseEditor(IDocument document)
        {
            if (OnDocumentClosing(document))
                return false;

            // Set while closing so SearchTarget does not fall back to the active document; reset
            // in the finally.
            closing = true;
            try
            {
                try
                {
                    // The document is notified first, then its window, before it leaves the list.
                    document.OnClose();
                    if (document.Window != null)
                        document.Window.OnDocumentClosed();
                    // Removing it runs OnRemoveComplete, which refreshes its recent-file entry;
                    // then the document is disposed.
                    Remove(document);
                    ((IDisposable)document).Dispose();
                }
                catch (OperationAbortedException)
                {
                    // An abort during closing leaves the document in whatever state it reached.
                    return false;
                }
            }
            finally
            {
                closing = false;
            }
            return true;
        }
        #endregion
    }
}
