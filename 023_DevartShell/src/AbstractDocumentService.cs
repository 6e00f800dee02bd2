/*
 * Keeps the list of open documents and a table of document factories, and uses both to open, find
 * and track documents. Factory data is read from the registry when the cache is written, and read
 * back from the stream in LoadFromCache, which fills the lookup tables and, on the first load
 * only, subscribes to file-change notifications. CreateDocument reuses or closes a document
 * already open under the same moniker, then tries candidate factories in priority order until one
 * returns a document. The collection's insert and remove hooks keep the file watcher and the
 * document events in step with the list. Changes made to open files outside the editor are queued,
 * and the user is asked whether to reload them.
 */
using System;
using Microsoft.Win32;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Design;
using Devart.Shell.Utils;
using System.Text;
using When = System.ComponentModel.DesignerSerializationVisibility;
using System.ComponentModel;
namespace Devart.Shell
{
    /// <summary>
    /// Document list built on CollectionBase, so every Add or Remove runs OnInsertComplete or
    /// OnRemoveComplete, together with the factory tables and events that IDocumentService exposes.
    /// </summary>
    internal abstract class AbstractDocumentService : CollectionBase, IDocumentService, ICacheable
  {
        /// <summary>
        /// Maps a factory Guid to its DocumentFactoryInfo. Hashtable returns null for a missing
        /// key, and every lookup here depends on that.
        /// </summary>
        protected Hashtable documentFactories = new Hashtable();
        /// <summary>
        /// Maps an extension, without its dot and matched case-insensitively, to an ArrayList of
        /// FactoryIdWithPriority. AddFactoryExtension keeps each list in ascending priority order.
        /// Only AddFactoryInfo fills this table, so factories read by LoadRegistryInfo show up here
        /// only after a cache load.
        /// </summary>
        protected Hashtable factoriesByExtension = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Key for factories that accept any file. GetFactoryList appends them after the
        /// extension-specific ones unless the caller excludes them.
        /// </summary>
        protected const string AllFilesExtension = "*";
        /// <summary>
        /// Key for monikers that are not parsed as file names. Its first character is also the dot
        /// trimmed from extensions in GetFactoryList.
        /// </summary>
        protected const string NonFilesExtension = ".";

        protected IDocument activeDocument;
        /// <summary>
        /// Holds a value assigned to ActiveDocument while UpdateCount is above zero.
        /// SetActiveDocument clears it on every real change.
        /// </summary>
        protected IDocument delayedActiveDocument;
        /// <summary>
        /// Makes sure Initialize, and with it the FileChanged subscription, runs only on the first
        /// LoadFromCache call.
        /// </summary>
        private bool initialized;
      /// <summary>
      /// Guards OnFileChanged against re-entry. While one call is draining the queue, which may
      /// show a modal prompt, later events are only queued.
      /// </summary>
      private bool busy;     
      /// <summary>
      /// Synchronized wrapper over fileEvents, created the first time the queue is drained.
      /// </summary>
      private ArrayList fileEventsSync;
        
    public AbstractDocumentService()
    {
    }

    public virtual int Add(IDocument document)
        {
            // Going through List rather than InnerList makes CollectionBase call OnInsertComplete.
            return List.Add(document);
        }
        /// <summary>
        /// Matches by reference and returns 0, not the index, when it removes an entry, or -1 when
        /// the document is not in the list. RemoveAt runs OnRemoveComplete.
        /// </summary>
        public virtual int Remove(IDocument document)
        {
            for(int i = 0; i < Count; i++)
        if (this[i] == document)
        {
            RemoveAt(i);
          return 0;
        }
            
            return -1;
        }
      
        /// <summary>
        /// Builds a Windows Forms filter string of "label|pattern" pairs joined by '|'. A filter is
        /// listed only when its Usage contains every bit of usageMask. When the common-files bit is
        /// requested, a combined "all supported files" entry is put first.
        /// </summary>
        internal string GetOpenDialogFilter(FilterUsages usageMask)
        {
            string result = string.Empty;
            int count = 0;

            string anyFilters = null;

            // The common-files bit is a request, not a match condition. It is cleared so that
            // filters do not need to carry it to be listed, and the flag remembers to build the
            // combined entry.
            bool includeAnyFilterInAll = (usageMask & FilterUsages.IncludeFilterInCommonFilesMask) == FilterUsages.IncludeFilterInCommonFilesMask;
            if (includeAnyFilterInAll)
                usageMask &= ~FilterUsages.IncludeFilterInCommonFilesMask;

            SortedList<int, string> items = new SortedList<int, string>();
            foreach (DocumentFactoryInfo info in documentFactories.Values)
            {
                foreach (DialogFilter filter in info.Filters)
                {
                    // barIndex is the position just after the first '|', where the pattern starts.
                    // For "Text|*.txt", IndexOf gives 4 and barIndex is 5, so Substring yields
                    // "*.txt". A filter with no '|' gives 0 and is skipped.
                    int barIndex = filter.Filter.IndexOf('|') + 1;
                    if (barIndex == 0) { continue; }

                    // The list is keyed by DisplayPosition, so listed filters with the same
                    // position are joined into one item in the order they are met.
                    if ((filter.Usage & usageMask) == usageMask)
                    {
                        // SortedList keeps its keys in ascending order, so lower DisplayPosition
                        // values come first in the result.
                        if (items.ContainsKey(filter.DisplayPosition))
                            items[filter.DisplayPosition] += "|" + filter.Filter;
                        else
                            items.Add(filter.DisplayPosition, filter.Filter);
                    }

                    // Gathers the pattern of each filter flagged for the common entry, whether or
                    // not it matched usageMask. The first one starts the entry with the generic
                    // label and '|', and later ones follow after ';'. For example, "*.txt" and
                    // "*.sql" give label + "|*.txt;*.sql".
                    if (includeAnyFilterInAll && (filter.Usage & FilterUsages.IncludeFilterInCommonFilesMask) == FilterUsages.IncludeFilterInCommonFilesMask)
                    {
                        if (anyFilters == null)
                            anyFilters = GlossaryRes.GenericFileFilter + "|";
                        else
                            anyFilters += ";";
                        anyFilters += filter.Filter.Substring(barIndex);
                    }

                }
            }
            // Joins the entries with '|'. They come out in the SortedList's DisplayPosition order.
            foreach (string item in items.Values)
            {
                if (count != 0) result += "|";
                result += item;
                count++;
            }

            // The any-file entry is added only when usageMask does not contain the Open bit.
            if ((usageMask & FilterUsages.Open) != FilterUsages.Open)
            {
                if (count != 0) result += "|";
                result += GlossaryRes.AnyFileFilter;
            }

           // The project service is optional, so it is checked before ServiceManager.Projects is
           // touched.
           IProjectService pm = ServiceManager.IsServiceRegistered<IProjectService>() ? ServiceManager.Projects : null;
            if (pm != null  && (usageMask & FilterUsages.Open) != FilterUsages.Open)
            {
                // Project extensions come without "*.", so each one is appended as "*.ext". The
                // common entry is created if no document filter started it, and ';' is added only
                // when a pattern already follows the '|'.
                string[] extensions = pm.GetProjectExtensions(Guid.Empty);
                if (extensions != null)
                {
                    if (anyFilters == null) anyFilters = GlossaryRes.GenericFileFilter + "|";
                    foreach (string s in extensions)
                    {
                        if (!anyFilters.EndsWith("|")) anyFilters += ";";
                        anyFilters += "*." + s;
                    }
                }
            }

			// The combined entry goes before all the other entries.
			if (anyFilters != null)
				return anyFilters + "|" + result;

			return result;
        }
    
        /// <summary>
        /// Returns an open document when it can satisfy the request. Otherwise it asks to close
        /// that document, then tries each candidate factory. view is passed by ref so that a
        /// factory can change the view it actually opened.
        /// </summary>
        public virtual IDocument InternalCreateDocument(string moniker, ref string view, Guid factoryId, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, bool isModal)
        {
            IDocument resultDoc = FindDocument(moniker);
            // Reuse or close happens only when duplicate monikers are disabled. When they are
            // enabled, the found document is never closed or reused here.
            if (resultDoc != null && !ServiceManager.GetService<IShell>().InitParameters.Features.EnableDuplicateMonikers)
            {
                // Stays true when the open document cannot serve the request: a different factory,
                // no window, or a requested view that does not map to one of its views.
                bool viewNotClosed = true;
                if (factoryId == Guid.Empty || factoryId == resultDoc.EditorFactoryId)
                {
                    if (resultDoc.Window != null)
                    {
                        // An empty view accepts whatever view the existing window shows.
                        if (!string.IsNullOrEmpty(view))
                        {
                            // Turns the logical view name into the document's own view key before
                            // looking it up in Views.
                            string realView = resultDoc.MapLogicalView(view);
                            if (!string.IsNullOrEmpty(realView))
                            {
                                IDocumentView docView = resultDoc.Views[realView];
                                if (docView != null)
                                {
                                    resultDoc.Window.ActiveView = docView;
                                    viewNotClosed = false;
                                }
                            }
                        }
                        else
                            viewNotClosed = false;
                    }
                }
                if (viewNotClosed)
                {
                    // If the user declines, or the close fails or is cancelled, null is returned
                    // and the old document stays open. After a successful close, resultDoc is
                    // cleared and creation goes on.
                    if (!ServiceManager.Messages.AskQuestion(null, string.Format(ShellSR.CloseAlreadyOpenDocument, moniker)) ||
                      !CloseDocument(resultDoc, SaveOptions.None)) return null;
                    resultDoc = null;
                }
                else
                    return resultDoc;

            }
            // An explicit factoryId gives a one-item list. Otherwise the candidates come from the
            // moniker's extension, in priority order.
            IList<Guid> FactoryGuids = InternalGetFactoryList(moniker, factoryId, false);
            if (FactoryGuids == null || FactoryGuids.Count == 0) return null;

            // Lets a subclass resolve the hierarchy and item before factories see them. The base
            // method changes nothing.
            VerifyDocumentHierarchy(moniker, ref hierarchy, ref item);

            foreach (Guid id in FactoryGuids)
            {
                // GetFactory is outside the try below, so an exception it throws, such as
                // OperationAbortedException for an unresolvable factory, leaves this method.
                IDocumentFactory factory = GetFactory(id);
                if (factory == null) continue;

                try
                {
                    // OperationAbortedException from a factory stops the search.
                    // NotSupportedException moves on to the next candidate.
                    resultDoc = factory.CreateDocument(moniker, ref view, createNew, encoding, hierarchy, item, isModal);
                }
                catch (OperationAbortedException)
                {
                    break;
                }
                catch (NotSupportedException) { continue; }

                if (resultDoc != null)
                {
                    // Stamps the chosen factory id when the factory left it empty. Later calls
                    // naming this id then match EditorFactoryId in the reuse check above.
                    if (resultDoc.EditorFactoryId == Guid.Empty) resultDoc.EditorFactoryId = id;
                    break;
                }
            }

            return resultDoc;
        }

        /// <summary>
        /// The base value is always 0 and setting it does nothing, so ActiveDocument assignments
        /// apply at once unless a subclass overrides this.
        /// </summary>
        protected virtual int UpdateCount
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Runs once, from the first LoadFromCache. Unload removes the same handler.
        /// </summary>
        protected virtual void Initialize()
        {
            ServiceManager.FileChange.FileChanged += new FileSystemEventHandler(this.OnFileChanged);

        }

        /// <summary>
        /// Watches the file only for persisted documents that are not new. Exceptions from
        /// DocumentAdded handlers go to HandleException, so a failing handler does not leave Add.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            IDocument doc = (IDocument)value;
      if (doc is IPersistFileFormat && !doc.IsNew)
        ServiceManager.FileChange.AddFile(((IPersistFileFormat)doc).FileName);

            try
            {
                if (DocumentAdded != null)
                    DocumentAdded(doc);
            }
            catch (Exception ex)
            {
                ServiceManager.HandleException(this, ex);
            }
        }
    
        /// <summary>
        /// Raises DocumentClosed, clears the active document only when the list becomes empty,
        /// refreshes the property browser, and stops watching the file under the same IsNew
        /// condition used when it was added.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            IDocument doc = (IDocument)value;

            OnDocumentClosed(doc);
            if (Count == 0)
            {
                ActiveDocument = null;
                // The active window is cleared only if it belongs to the removed document.
                if (ServiceManager.Windows.ActiveWindow == doc.Window) 
                    ServiceManager.Windows.ActiveWindow = null;
            }

            IPropertyBrowserService pb = ServiceManager.TryGetService<IPropertyBrowserService>();
            if (pb != null)
                pb.UpdateSelectedObject(false);

            if (doc is IPersistFileFormat && !doc.IsNew)
                ServiceManager.FileChange.RemoveFile(((IPersistFileFormat)doc).FileName);
        }

        /// <summary>
        /// Does nothing when the value is unchanged. Otherwise Deactivated fires for the old
        /// document, Activated for the new one, and ActiveDocumentChanged last, so its handlers see
        /// both earlier events already done.
        /// </summary>
        protected void SetActiveDocument(IDocument value)
        {
            if (activeDocument != value)
            {
                IDocument oldDocument = activeDocument;
                activeDocument = value;
                if (oldDocument != null) OnDocumentDeactivated(oldDocument);
                if (activeDocument != null) OnDocumentActivated(activeDocument);
                delayedActiveDocument = null;
                OnActiveDocumentChanged(EventArgs.Empty);
            }
        }


        /// <summary>
        /// Returns null for an unknown id. For a known id with no instance yet, it loads the
        /// module, asks that module for a service keyed by the factory id, then falls back to the
        /// global service, and caches the result on the info. Throws OperationAbortedException when
        /// nothing is found.
        /// </summary>
        public IDocumentFactory GetFactory(Guid factoryId)
        {
            DocumentFactoryInfo info = documentFactories[factoryId] as DocumentFactoryInfo;
            if (info == null) return null;

            // Load module if necessary.
            if (info.Factory == null)
            {
                IModule module = ServiceManager.Modules.LoadModule(info.ModuleId);
                // Each fallback runs only while info.Factory is still null.
                if (info.Factory == null && module != null) info.Factory = module.GetService(factoryId) as IDocumentFactory;
                if (info.Factory == null) info.Factory = ServiceManager.GetService(factoryId) as IDocumentFactory;
                if (info.Factory == null)
          throw new OperationAbortedException();
            }

            return info.Factory;
        }

        /// <summary>
        /// Also called with null inputs from OnDocumentReloaded to re-resolve a reloaded document's
        /// hierarchy and item.
        /// </summary>
        protected virtual void VerifyDocumentHierarchy(string moniker, ref IHierarchy hierarchy, ref INode item)
        {
        }

        #region IDocumentService - UI filters
        internal DocumentFactoryInfo GetFactoryInfo(Guid factoryId)
        {
            return documentFactories[factoryId] as DocumentFactoryInfo;
        }

        /// <summary>
        /// Builds candidate factory ids for a moniker, sorted with FactoryComparer, or null when
        /// there are none. For "C:\a\b.SQL" the extension "SQL" finds the "sql" list
        /// case-insensitively, and the "*" list is added unless excluded.
        /// </summary>
        public IList<Guid> GetFactoryList(string moniker, bool excludeUniversalFactories)
        {
            bool fileNameParsed = false;
            ArrayList result = null;
            string extension = string.Empty;

            // Monikers ending in ')' are not treated as files. They, and names whose parsing
            // throws, use the "." list.
            if (!string.IsNullOrEmpty(moniker) && IsFileDocument(moniker))
            {
                try
                {
                    string fileName = System.IO.Path.GetFileName(moniker);
                    // If the name contains invalid characters, extension stays empty while
                    // fileNameParsed is still set, so the lookup uses the "" key.
                    if (fileName.IndexOfAny(Constants.InvalidCharacters) < 0)
                        extension = System.IO.Path.GetExtension(fileName).TrimStart(NonFilesExtension[0]);
                    fileNameParsed = true;
                }
                catch
                {
                }
            }

            if (!fileNameParsed) // Special extension for documents without filename.
                result = (ArrayList)factoriesByExtension[NonFilesExtension];
            else
            {
                result = new ArrayList();

                ArrayList list = (ArrayList)factoriesByExtension[extension];
                // Extension-specific factories are added first and universal ones after. The whole
                // list is then sorted by FactoryComparer.
                if (list != null) result.AddRange(list);

                if (!excludeUniversalFactories)
                {
                    list = (ArrayList)factoriesByExtension[AllFilesExtension];
                    if (list != null) result.AddRange(list);
                }
            }

            if (result != null && result.Count > 0)
            {
                result.Sort(new FactoryComparer());
                IList<Guid> factories = new List<Guid>();
                foreach(FactoryIdWithPriority fip in result)
                    factories.Add(fip.FactoryId);

                return factories;
            }

            return null;
        }

        /// <summary>
        /// An explicit id is returned without checking that it is registered. GetFactory then
        /// returns null for an unknown id, and the creation loop skips it.
        /// </summary>
        private IList<Guid> InternalGetFactoryList(string moniker, Guid factoryId, bool excludeUniversalFactories)
        {
            if (factoryId != Guid.Empty)
            {
                IList<Guid> result = new List<Guid>();
                result.Add(factoryId);
                return result;
            }
            else
                return GetFactoryList(moniker, excludeUniversalFactories);
        }
        #endregion

        #region Registry
        /// <summary>
        /// Reads HKLM under RegistryRoot + "Editors". Each subkey is named by a factory GUID and
        /// holds a default value with the type name, "Module", "Name", an "Extensions" key of
        /// name-to-priority values, and "Filters" subkeys. A failed read is traced or ignored and
        /// only that item is skipped.
        /// </summary>
        private void LoadRegistryInfo()
        {          
            RegistryKey context = null;
            try
            {
                context = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Editors", false);
            }
            catch(Exception e) { Tracer.WriteException(e); }
            if (context == null) return;
            
            string[] factories = null;
            try
            {
                factories = context.GetSubKeyNames();
            }
            catch (Exception e) { Tracer.WriteException(e); }
            try
            {
                if (factories != null)
                    foreach (string key in factories)
                    // For each factory
                    {
                        // Registry ID (GUID)

                        Guid id = Guid.Empty;
                        try
                        {
                            // A subkey name that is not a GUID throws, is traced, and leaves id
                            // empty, so the subkey is skipped.
                            id = new Guid(key);
                        }
                        catch(Exception e) { Tracer.WriteException(e); }

                        if (id == Guid.Empty)
                        {
                            // Invalid factory ID.
                            continue;
                        }

                        // Registry (Editors\{...})
                        RegistryKey factory = null;
                        try
                        {
                            factory = context.OpenSubKey(key, false);
                        }
                        catch(Exception e) { Tracer.WriteException(e); }
                        if (factory == null)
                        {
                            continue;
                        }

                        try
                        {
                            // Module ID (GUID)
                            Guid moduleId = Guid.Empty;
                            try
                            {
                                // A missing Module value passes null to the Guid constructor,
                                // which throws ArgumentNullException. It is traced, and the
                                // factory is skipped.
                                moduleId = new Guid(factory.GetValue("Module", null) as string);
                            }
                            catch(Exception e) { Tracer.WriteException(e); }
                            // Factories whose module is not registered are dropped.
                            if (moduleId == Guid.Empty || !ServiceManager.Modules.IsModuleRegistered(moduleId))
                            {
                                // Invalid module ID.

                                continue;
                            }

                            // AssemblyQualifiedTypeName (string)
                            string name = factory.GetValue(null, null) as string; // Unlocalized name
                            string localizedName = MiscUtils.GetStringResource(factory, "Name", name);
                            DocumentFactoryInfo info = new DocumentFactoryInfo(
                                name, localizedName,  id, moduleId);
                            // The indexer overwrites an entry with the same id, and only
                            // documentFactories is written. The extension index is built later by
                            // AddFactoryInfo when the cache is loaded.
                            documentFactories[id] = info;

                            // Registry (Editors\{...}\Extensions)
                            RegistryKey extensions = null;
                            try
                            {
                                extensions = factory.OpenSubKey("Extensions", false);
                            }
                            catch(Exception e) { Tracer.WriteException(e); }

                            if (extensions != null)
                            {
                                try
                                {
                                    string[] names = null;
                                    try
                                    {
                                        names = extensions.GetValueNames();
                                    }
                                    catch(Exception e) { Tracer.WriteException(e); }

                                    if (names != null)
                                    {
                                        foreach (string extension in names)
                                        {
                                            // A missing value keeps int.MaxValue. A value that is
                                            // not a DWORD makes the cast throw and also leaves
                                            // int.MaxValue, which AddFactoryExtension places after
                                            // every smaller priority.
                                            int priority = int.MaxValue;
                                            try
                                            {
                                                priority = (int)extensions.GetValue(extension, priority);
                                            }
                                            catch { }
                                            info.AddExtension(extension, priority);
                                        }
                                    }
                                }
                                finally
                                {
                                    extensions.Close();
                                }
                            }

                            // Registry (Editors\{...}\Filters)
                            RegistryKey filters = null;
                            try
                            {
                                filters = factory.OpenSubKey("Filters", false);
                            }
                            catch(Exception e) { Tracer.WriteException(e); }

                            if (filters != null)
                            {
                                try
                                {
                                    string[] names = null;
                                    try
                                    {
                                        names = filters.GetSubKeyNames();
                                    }
                                    catch(Exception e) { Tracer.WriteException(e); }
                                    if (names != null)
                                    {
                                        foreach (string fltrKey in names)
                                        {
                                            RegistryKey filter = null;
                                            try
                                            {
                                                filter = filters.OpenSubKey(fltrKey, false);
                                            }
                                            catch(Exception e) { Tracer.WriteException(e); }

                                            if (filter == null)
                                            {
                                                continue;
                                            }

                                            try
                                            {
                                                string data = MiscUtils.GetStringResource(filter, "Filter", null);
                                                if (!string.IsNullOrEmpty(data))
                                                {
                                                    // Without DisplayPriority, the filter gets
                                                    // int.MaxValue and sorts last in
                                                    // GetOpenDialogFilter. Without Usage, flags stay 0,
                                                    // and such a filter matches there only when the mask
                                                    // is 0.
                                                    int displayPriority = int.MaxValue;
                                                    int flags = 0;
                                                    try
                                                    {
                                                        displayPriority = (int)filter.GetValue("DisplayPriority", displayPriority);
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        flags = (int)filter.GetValue("Usage", flags);
                                                    }
                                                    catch { }

                                                    info.AddFilter(data, displayPriority, (FilterUsages)flags);
                                                }
                                            }
                                            finally
                                            {
                                                filter.Close();
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    filters.Close();
                                }
                            }
                        }
                        finally
                        {
                            // Each opened key is closed in a finally block, even when the loop
                            // continues past it.
                            factory.Close();
                        }
                    }
            }
            finally
            {
                context.Close();
            }
        }
        #endregion Registry



        /// <summary>
        /// Skips, without error, an info whose module is not registered. An empty module id, as
        /// RegisterDocumentFactory uses, is exempt. A duplicate factory id throws. Each extension
        /// is indexed in lower case.
        /// </summary>
        private void AddFactoryInfo(DocumentFactoryInfo info)
        {
            if (info.ModuleId != Guid.Empty && !ServiceManager.Modules.IsModuleRegistered(info.ModuleId)) return;
            if (documentFactories[info.FactoryId] != null)
                // Another factory with the same ID is already registered.
                throw new ArgumentException("Another factory with the same ID is already registered.");
            documentFactories.Add(info.FactoryId, info);
            foreach (FactoryExtension extensionInfo in info.Extensions)
            {
                string extensionLower = extensionInfo.Extension.ToLower();
                ArrayList factories = (ArrayList)factoriesByExtension[extensionLower];
                if (factories == null)
                    factoriesByExtension.Add(extensionLower, factories = new ArrayList());
                AddFactoryExtension(factories, info.FactoryId, extensionInfo.Priority);
            }
        }

        /// <summary>
        /// Walks past entries with a strictly smaller priority, so a new entry goes before existing
        /// equal ones. Inserting 5 into priorities [1,5,9] stops at index 1 and gives
        /// [1,5(new),5,9].
        /// </summary>
        private void AddFactoryExtension(ArrayList list, Guid factoryId, int extPriority)
        {
            int i = 0;
            while (i < list.Count && extPriority > ((FactoryIdWithPriority)list[i]).Priority) i++;
            list.Insert(i, new FactoryIdWithPriority(factoryId, extPriority));
        }

        /// <summary>
        /// Disposes factory instances that were created, then clears both tables. initialized is
        /// not reset, so a later LoadFromCache does not subscribe again.
        /// </summary>
        public void DiscardLoadedData()
        {
            foreach (DocumentFactoryInfo info in documentFactories.Values)
            {
                if (info.Factory is IDisposable) ((IDisposable)info.Factory).Dispose();
            }
            
            documentFactories.Clear();

            factoriesByExtension.Clear();
        }

        /// <summary>
        /// The stream holds a factory count, then for each factory: factory Guid, module Guid,
        /// name, localized name, extension count with (extension, priority) pairs, and filter count
        /// with (filter, position, usage) triples. This must match SaveToCache field for field.
        /// AddFactoryInfo throws on a duplicate id.
        /// </summary>
        public void LoadFromCache(Stream stream)
        {
            int documentFactoryInfoCount = StreamHelper.ReadInt(stream);
            for (int i = 0; i < documentFactoryInfoCount; i++)
            {
                Guid factoryId = StreamHelper.ReadGuid(stream);
                Guid moduleId = StreamHelper.ReadGuid(stream);
                string asmQualTypeName = StreamHelper.ReadString(stream);
                string localizedTypeName = StreamHelper.ReadString(stream);
                DocumentFactoryInfo info
                  = new DocumentFactoryInfo(asmQualTypeName, localizedTypeName, factoryId, moduleId);

                int extCount = StreamHelper.ReadInt(stream);
                for (int j = 0; j < extCount; j++)
                {
                    string extension = StreamHelper.ReadString(stream);
                    int priority = StreamHelper.ReadInt(stream);
                    info.AddExtension(extension, priority);
                }

                int filtersCount = StreamHelper.ReadInt(stream);
                for (int j = 0; j < filtersCount; j++)
                {
                    string filter = StreamHelper.ReadString(stream);
                    int displayPosition = StreamHelper.ReadInt(stream);
                    FilterUsages usage = (FilterUsages)StreamHelper.ReadInt(stream);
                    info.AddFilter(filter, displayPosition, usage);
                }

                AddFactoryInfo(info);
            }

            if (!initialized)
            {
                initialized = true;
                Initialize();
            }
        }

        /// <summary>
        /// Reads the registry first, then writes every factory currently in documentFactories,
        /// including any already loaded or registered.
        /// </summary>
        public void SaveToCache(Stream stream)
        {
            LoadRegistryInfo();

            ICollection factories = documentFactories.Values;
            // The count comes from the same collection enumerated below, so the reader's loop
            // length matches the records written.
            StreamHelper.WriteInt(stream, factories.Count);

            foreach (DocumentFactoryInfo info in documentFactories.Values) // using Values.
            {
                StreamHelper.WriteGuid(stream, info.FactoryId);
                StreamHelper.WriteGuid(stream, info.ModuleId);
                StreamHelper.WriteString(stream, info.Name);
                StreamHelper.WriteString(stream, info.LocalizedName);

                StreamHelper.WriteInt(stream, info.Extensions.Count);
                foreach (FactoryExtension ext in info.Extensions)
                {
                    StreamHelper.WriteString(stream, ext.Extension);
                    StreamHelper.WriteInt(stream, ext.Priority);
                }

                StreamHelper.WriteInt(stream, info.Filters.Count);
                foreach (DialogFilter filter in info.Filters)
                {
                    StreamHelper.WriteString(stream, filter.Filter);
                    StreamHelper.WriteInt(stream, filter.DisplayPosition);
                    StreamHelper.WriteInt(stream, (int)filter.Usage);
                }
            }
        }

        public virtual IDocument this[int index]
        {
            get { return (IDocument)List[index]; }
        }

        /// <summary>
        /// While UpdateCount is above zero, the assignment is only stored in delayedActiveDocument
        /// and no events fire.
        /// </summary>
        public virtual IDocument ActiveDocument
        {
            get { return activeDocument; }
            set
            {
                if (UpdateCount > 0) delayedActiveDocument = value;
                else SetActiveDocument(value);
            }
        }

        /// <summary>
        /// GetFactory returns null for an unknown id but throws OperationAbortedException for a
        /// known id it cannot resolve.
        /// </summary>
        public bool IsDocumentViewSupported(Guid factoryId, string moniker, string documentView)
        {
            IDocumentFactory factory = GetFactory(factoryId);
            return factory != null && factory.IsDocumentViewSupported(moniker, documentView);
        }

        public IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item)
        {
            return CreateDocument(moniker, view, factoryId, createNew, encoding, hierarchy, item, false);
        }

        public IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, bool isModal)
        {
            // A local copy keeps the caller's view unchanged when the factory updates it by ref.
            string viewForCreation = view;
            return InternalCreateDocument(moniker, ref viewForCreation, factoryId, createNew, encoding, hierarchy, item, isModal);
        }

        /// <summary>
        /// Returns the first match. A new, unsaved document also matches when its Name equals the
        /// moniker under CompareMonikers with the false flag.
        /// </summary>
        public IDocument FindDocument(string moniker)
        {
            if (moniker == null || moniker == string.Empty) return null;

            foreach (IDocument document in List)
            {
                if (MiscUtils.CompareMonikers(moniker, document.Moniker))
                    return document;

                if (document.IsNew && MiscUtils.CompareMonikers(document.Name, moniker, false))
                    return document;
            }

            return null;
        }

        /// <summary>
        /// Gives an id an instance. An unknown id gets a new info with an empty module and no
        /// extensions, so it can be reached only by explicit id. An id already known, for example
        /// from the cache, takes the instance, unless it already has one, which throws.
        /// </summary>
        public void RegisterDocumentFactory(Guid factoryId, IDocumentFactory factory)
        {
            if (factoryId == Guid.Empty) throw new ArgumentException("Invalid factory ID.");
            if (factory == null) throw new ArgumentException("Factory cannot be null.");

            // If this factory is not registered then add to the chain. Otherwise throw an exception.
            DocumentFactoryInfo info = (DocumentFactoryInfo)documentFactories[factoryId];
            if (info == null)
            {
                info = new DocumentFactoryInfo(null, null, factoryId, Guid.Empty);
                AddFactoryInfo(info);
            }
            if (info.Factory != null)
                throw new Exception("Factory instance is already set and cannot be overwritten.");
            info.Factory = factory;
        }

        /// <summary>
        /// Unlike GetOpenDialogFilter, one shared usage bit is enough here. The full
        /// "label|pattern" strings are returned.
        /// </summary>
        public virtual ICollection GetFactoryDialogFilters(Guid factoryId, FilterUsages usageMask)
        {
            DocumentFactoryInfo info = (DocumentFactoryInfo)documentFactories[factoryId];
            if (info == null) return null;

            ArrayList result = new ArrayList();
            foreach (DialogFilter filter in info.Filters)
                if ((filter.Usage & usageMask) != 0) result.Add(filter.Filter);
            return result;
        }

        /// <summary>
        /// Falls back from the localized name to the type name, then to an empty string, so a known
        /// id never yields null.
        /// </summary>
        public virtual string GetFactoryName(Guid factoryId)
        {
            DocumentFactoryInfo info = (DocumentFactoryInfo)documentFactories[factoryId];
            if (info == null) return null;

            string localizedTypeName = info.LocalizedName;
            if (string.IsNullOrEmpty(localizedTypeName)) localizedTypeName = info.Name;
            if (localizedTypeName == null) localizedTypeName = string.Empty;
            return localizedTypeName;
        }

        public Guid GetFactoryModuleId(Guid factoryId)
        {
            DocumentFactoryInfo info = (DocumentFactoryInfo)documentFactories[factoryId];
            if (info == null) return Guid.Empty;
            return info.ModuleId;
        }

        /// <summary>
        /// The decision rests only on a trailing ')'. A null moniker throws here, which is why
        /// GetFactoryList checks for empty first.
        /// </summary>
        public bool IsFileDocument(string moniker)
        {
            return !moniker.EndsWith(")");
        }

        public void NotifyDocumentChanged(IDocument document, bool reloaded)
        {
            // Notifications for documents not in this list are ignored.
            if (!InnerList.Contains(document)) return;

            if (reloaded) OnDocumentReloaded(document);
            else OnDocumentChanged(document);
        }

        /// <summary>
        /// Removing a new delegate instance works because delegate equality compares target and
        /// method.
        /// </summary>
        public virtual void Unload()
        {
            IFileChangeService fcsrv = ServiceManager.TryGetService<IFileChangeService>();
            if (fcsrv != null)
                fcsrv.FileChanged -= new FileSystemEventHandler(this.OnFileChanged);
        }

		public abstract bool CloseDocument(IDocument document, SaveOptions saveOptions);
		public abstract bool CloseDocuments(ICollection documents, SaveOptions saveOptions);
		public abstract bool SaveDocument(IDocument document, SaveOptions saveOptions, string newFileName);
		public abstract bool SaveDocuments(ICollection documents, SaveOptions saveOptions);

        #region Document events
        public event DocumentEventHandler DocumentAdded;
        public event EventHandler ActiveDocumentChanged;
        public event DocumentEventHandler DocumentActivated;
        public event DocumentClosingEventHandler DocumentClosing;
        public event DocumentEventHandler DocumentClosed;
        public event DocumentEventHandler DocumentDeactivated;
        public event DocumentSavingEventHandler DocumentSaving;
        public event DocumentSavedEventHandler DocumentSaved;
        public event DocumentEventHandler DocumentChanged;
        public event DocumentEventHandler DocumentReloaded;

        protected virtual void OnActiveDocumentChanged(EventArgs e)
        {
            if (ActiveDocumentChanged != null) ActiveDocumentChanged(this, e);
        }

        protected virtual void OnDocumentActivated(IDocument document)
        {
            if (DocumentActivated != null) DocumentActivated(document);
        }

        /// <summary>
        /// Every handler runs with the shared ref flag, so each one sees, and may reset, the value
        /// left by the one before. The result is the final value.
        /// </summary>
        internal bool OnDocumentClosing(IDocument document)
        {
            bool cancel = false;

            if (DocumentClosing != null) DocumentClosing(document, ref cancel);

            return cancel;
        }

        protected virtual void OnDocumentClosed(IDocument document)
        {
            if (DocumentClosed != null) DocumentClosed(document);
        }

        protected virtual void OnDocumentDeactivated(IDocument document)
        {
            if (DocumentDeactivated != null) DocumentDeactivated(document);
        }

        /// <summary>
        /// Walks the invocation list by hand so the first cancel stops the remaining handlers.
        /// saveOptions and targetMoniker are passed by ref, so changes reach later handlers and the
        /// caller.
        /// </summary>
        protected virtual bool OnDocumentSaving(IDocument document, ref SaveOptions saveOptions, ref string targetMoniker)
        {
            bool cancel = false;
            Delegate eventDelegate = DocumentSaving;
            if (eventDelegate != null)
            {
                foreach (DocumentSavingEventHandler eventDelegateTarget in eventDelegate.GetInvocationList())
                {
                    eventDelegateTarget(document, ref saveOptions, ref targetMoniker, ref cancel);
                    if (cancel) { break; }
                }
            }
            return cancel;
        }

        internal virtual void OnDocumentSaved(IDocument document, string oldMoniker)
        {
            if (DocumentSaved != null) DocumentSaved(document, oldMoniker);
        }

        protected virtual void OnDocumentChanged(IDocument document)
        {
            if (DocumentChanged != null) DocumentChanged(document);
        }

        /// <summary>
        /// Re-resolves the hierarchy from null inputs and assigns it to the document before
        /// DocumentReloaded fires.
        /// </summary>
        protected virtual void OnDocumentReloaded(IDocument document)
        {
            IHierarchy hierarchy = null;
            INode item = null;
            VerifyDocumentHierarchy(document.Moniker, ref hierarchy, ref item);
            document.Hierarchy = hierarchy;
            document.Item = item;

            if (DocumentReloaded != null) DocumentReloaded(document);
        }
        #endregion

        /// <summary>
        /// Handles only events whose path, compared case-insensitively after GetFullPath, matches
        /// an open document's moniker. Each event is queued. If a drain is already running, it
        /// picks up the new event because it loops until the queue is empty. Otherwise this call
        /// drains the queue, prompting as needed.
        /// </summary>
        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
          bool foundDocument = false;
          foreach (IDocument doc in this)
            if (String.Compare(Path.GetFullPath(doc.Moniker), e.FullPath, true) == 0)
            {
              foundDocument = true;
              break;
            }

          if (!foundDocument)
            return;

          fileEvents.Add(e); // always add new event to the end

          if (busy)
            return;

          try
          {
            busy = true;

            if (fileEventsSync == null)
              fileEventsSync = ArrayList.Synchronized(fileEvents);

            // The number is the button index in fileChangeButtons: 0 Yes, 1 Yes to all, 2 No, 3 No
            // to all. If the first answer is No (2), the next event is asked again with No
            // preselected. Yes to all (1) reloads the rest without prompting, and No to all (3)
            // drops them.
            int askPrompt = 0; // by default; 1 - Yes to all; 2 - No; 3 - No to all
            while (fileEventsSync.Count > 0)
              try
              {
                FileSystemEventArgs ev = (FileSystemEventArgs)fileEventsSync[0];
                  if (ev == null)
                continue;
                switch (askPrompt)
                {
                  case 0: // by default
                  case 2: // No
                    // The previous answer is passed as the default button, so the dialog
                    // preselects the last choice.
                    askPrompt = AskFileEnvent(ev.FullPath, askPrompt);
                    if (askPrompt == 0 || askPrompt == 1)
                      ReloadByFileEvent(ev.FullPath);
                    break;
                  case 1: // Yes to all
                    ReloadByFileEvent(ev.FullPath);
                    break;
                  case 3: // No to all - never ask
                    break;                    
                }
              }
              finally
              {
                // Removes the head in finally, so it runs after continue or an exception too, and
                // each queued event is handled once.
                fileEventsSync.RemoveAt(0);
              }
          }
          catch (Exception)
          {
          }
          finally
          {
            // Cleared in finally, even if a prompt or reload throws, so later file events can
            // start a new drain.
            busy = false;
          }
        }

        /// <summary>
        /// The order must match the index meanings used in OnFileChanged.
        /// </summary>
        private readonly string[] fileChangeButtons = new string[] 
        { GlossaryRes.YesButton, GlossaryRes.YesToAllButton, GlossaryRes.NoButton, GlossaryRes.NoToAllButton};

        private ArrayList fileEvents = new ArrayList();

        private int AskFileEnvent(string fileName, int defaultIndex)
        {
          StringBuilder sb = new StringBuilder(fileName);
          sb.Append(Environment.NewLine).Append(Environment.NewLine);
          sb.Append(ShellSR.OutsideEditorFileModification);
          sb.Append(Environment.NewLine);
          sb.Append(ShellSR.ReloadQuestion);

          return ServiceManager.Messages.ShowCustomMessage(null, sb.ToString(), null,
            fileChangeButtons, defaultIndex, 2, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Reloads every persisted document whose full file name matches, not only the first. Each
        /// failure is reported on its own and the loop goes on.
        /// </summary>
        private void ReloadByFileEvent(string fileName)
        {           
          for (int i = 0; i < Count; i++)
            if (this[i] is IPersistFileFormat && 
              string.Compare(Path.GetFullPath(((IPersistFileFormat)this[i]).FileName), fileName, true) == 0)
            {
              try
              {
                IDocument doc = this[i];
                doc.Reload(((IPersistFileFormat)doc).FileName);
              }
              catch (Exception ex)
              {
                ServiceManager.HandleException(this, ex);
              }
            }
        }
  }
}
