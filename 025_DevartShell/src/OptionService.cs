/*
 * Builds the options page tree and manages option groups. Group registrations, which map a group
 * id to its owning module's GUID, are read from HKLM at construction. Each group object is created
 * lazily by its module, acting as IOptionProvider, on the first GetOptionGroup call, and is then
 * filled with defaults and the current user's values from HKCU. Edits go through one shared clone
 * per group, counted by EditableGroupRefCount and copied back when the last editor finishes. The
 * page tree comes lazily from the HKLM Pages key or from a cache stream, is filtered before
 * caching, and every created group is written back to HKCU on Unload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Devart.Shell;
using Devart.Shell.Utils;
using Devart.Shell.Controls;

namespace Devart.Shell
{
    // helper classes
    internal sealed class OptionTreeNode
    {
        // fields
        public readonly string Name;
        /// <summary>
        /// Value of the PageId registry entry; together with a non-empty ModuleId it marks the node
        /// as a real option page in FilterOptionsTree.
        /// </summary>
        public readonly string PageId;
        public readonly Guid PageGuid;
        public readonly Guid ModuleId;
        public readonly string DisplayName;
        /// <summary>
        /// Sort key among siblings; a negative value means unpositioned, and such nodes sort after
        /// positioned ones by DisplayName.
        /// </summary>
        public readonly int Position;
        public readonly List<OptionTreeNode> SubNodes;
        /// <summary>
        /// Set by AddSubNode or LoadNode; it stays null on the root.
        /// </summary>
        public OptionTreeNode ParentNode;

        // constructors
        public OptionTreeNode(string name, string pageId, Guid pageGuid, Guid moduleId, string displayName, int position)
        {
            Name = name;
            PageId = pageId;
            PageGuid = pageGuid;
            ModuleId = moduleId;
            DisplayName = displayName;
            Position = position;
            SubNodes = new List<OptionTreeNode>();
        }

        // methods
        /// <summary>
        /// Insert node into sub-nodes collection following the Position order.
        /// </summary>
        public void AddSubNode(OptionTreeNode node)
        {
            // Finds the insertion index that keeps siblings ordered: positioned nodes by ascending
            // Position, then unpositioned nodes alphabetically.
            int index = 0;

            if (node.Position >= 0)
            {
                // Moves past positioned siblings whose Position is not above the new one and stops
                // at the first unpositioned sibling, so nodes with equal positions keep insertion
                // order. With siblings at 0, 2 and an unpositioned "B", a new node at 2 lands at
                // index 2, just before "B".
                while (index < SubNodes.Count && SubNodes[index].Position > -1 && node.Position >= SubNodes[index].Position)
                    index++;
            }
            else
            {
                while (index < SubNodes.Count)
                {
                    OptionTreeNode current = SubNodes[index];

                    // An unpositioned node skips every positioned sibling and each unpositioned
                    // one whose DisplayName compares lower or equal in the current culture. With
                    // siblings 0, 2, "B" and "D", a new "C" is inserted at index 3.
                    if (current.Position >= 0 || String.Compare(node.DisplayName, current.DisplayName) >= 0)
                        index++;
                    else
                        break;
                }
            }

            SubNodes.Insert(index, node);
            node.ParentNode = this;
        }
    }
    /// <summary>
    /// Per-group state kept in optionGroups: the lazily created live group, a shared editable clone
    /// with its count of open editors, and flags for a failed creation and for a pending apply.
    /// </summary>
    internal sealed class OptionGroupHolder
    {
        // public fields
        public Guid ModuleId;
        public string Id;
        public IOptionGroup OptionGroup;
        public IOptionGroup EditableGroup;
        /// <summary>
        /// Number of StartEditGroup calls not yet matched by FinishEditGroup; the clone exists
        /// while this is above zero.
        /// </summary>
        public int EditableGroupRefCount;
        /// <summary>
        /// Set once no group could be created, so GetOptionGroup stops retrying.
        /// </summary>
        public bool LoadingFailed;
        /// <summary>
        /// Becomes true if any editor of the current session asked to apply; it is read when the
        /// count drops to zero.
        /// </summary>
        public bool ApplyChanges;

        // constructors
        public OptionGroupHolder(Guid moduleId, string id)
        {
            ModuleId = moduleId;
            Id = id;
            OptionGroup = null;
            EditableGroup = null;
            EditableGroupRefCount = 0;
            LoadingFailed = false;
        }
    }
    internal partial class OptionService : IOptionService, IService, ICacheable, IUserSettings
    {
        // constants
        const string GeneralValues = "General";
        const string SpecificValues = "Specific";

        // fields
        private OptionTreeNode rootNode = null;
        /// <summary>
        /// Maps a group id to its OptionGroupHolder; the Hashtable indexer gives null for an
        /// unknown id, which GetOptionGroup relies on.
        /// </summary>
        private Hashtable optionGroups;
        /// <summary>
        /// Set before the registry is read, so a failed read is not repeated until
        /// DiscardLoadedData clears the flag.
        /// </summary>
        private bool pagesLoaded = false;

        // constructors & destructor
        public OptionService()
            : base()
        {
            optionGroups = new Hashtable(32);
            // Group registrations are needed at once, while the page tree is read only when
            // RootNode or SaveToCache asks for it.
            LoadGroups();
        }

        // properties
        internal OptionTreeNode RootNode
        {
            get 
            {
                // A tree loaded from the cache is already non-null, so the registry is not read in
                // that case.
                if (rootNode == null)
                    LoadPagesTree();
                return rootNode; 
            }
        }


        private void RegisterOptionGroup(Guid moduleId, string id)
        {
            // A duplicate id throws; LoadGroups catches this for each group, traces it and keeps
            // the first registration.
            if (optionGroups.ContainsKey(id))
                throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, "Option group \"{0}\" already registered.", id));

            optionGroups[id] = new OptionGroupHolder(moduleId, id);
        }
        /// <summary>
        /// Reads Options\Groups under the HKLM registry root, where each subkey name is a group id
        /// and its default value is the owning module's GUID. Every registry step is wrapped, so a
        /// missing key or value skips only that part, and keys are closed in finally blocks.
        /// </summary>
        private void LoadGroups()
        {
            // try to open root registry key
            RegistryKey rootKey = null;
            try { rootKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Options\\", false); }
            catch (Exception exc) { Tracer.WriteException(exc); }
            if (rootKey == null)
                return;

            try
            {
                // try to open group key
                RegistryKey groupsKey = null;
                try { groupsKey = rootKey.OpenSubKey("Groups", false); }
                catch (Exception exc) { Tracer.WriteException(exc); }
                if (groupsKey != null)
                {
                    try
                    {
                        // get the group list
                        string[] groupIds = null;
                        try { groupIds = groupsKey.GetSubKeyNames(); }
                        catch (Exception exc) { Tracer.WriteException(exc); }

                        // register known groups
                        if (groupIds != null)
                            foreach (string groupId in groupIds)
                            {
                                // try to access group key
                                Guid moduleId = Guid.Empty;
                                RegistryKey groupKey = null;
                                try { groupKey = groupsKey.OpenSubKey(groupId, false); }
                                catch (Exception exc) { Tracer.WriteException(exc); }
                                if (groupKey != null)
                                {
                                    // A missing default value passes null to new Guid, and a
                                    // malformed one also throws; either way the error is traced
                                    // and the group stays unregistered.
                                    try
                                    {
                                        // get group module id
                                        moduleId = new Guid(groupKey.GetValue(null, null) as string);

                                        // register known options
                                        RegisterOptionGroup(moduleId, groupId);
                                    }
                                    catch (Exception exc) { Tracer.WriteException(exc); }
                                    finally { groupKey.Close(); }
                                }
                            }
                    }
                    finally { groupsKey.Close(); }
                }
            }
            finally { rootKey.Close(); }
        }

        // page tree
        internal void LoadPagesTree()
        {
            // The root is a sentinel with no name, page or display name; it is created even when
            // the registry can't be read, so callers always get a node.
            if (rootNode == null)
                rootNode = new OptionTreeNode(null, null, Guid.Empty, Guid.Empty, null, -1);
            if (pagesLoaded)
                return;
            pagesLoaded = true;

            // try to open root key
            RegistryKey rootKey = null;
            try { rootKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Options\\", false); }
            catch (Exception exc) { Tracer.WriteException(exc); }
            if (rootKey == null)
                return;

            try
            {
                // try to open pages key
                RegistryKey pagesKey = null;
                try { pagesKey = rootKey.OpenSubKey("Pages", false); }
                catch (Exception exc) { Tracer.WriteException(exc); }
                if (pagesKey != null)
                {
                    try
                    {
                        // load pages
                        LoadPages(pagesKey, rootNode);
                    }
                    finally { pagesKey.Close(); }
                }
            }
            finally { rootKey.Close(); }
        }
        /// <summary>
        /// Adds a node for each subkey of parentPageKey, placed by AddSubNode, and recurses into
        /// that subkey, so the registry nesting becomes the tree nesting.
        /// </summary>
        private void LoadPages(RegistryKey parentPageKey, OptionTreeNode parentNode)
        {
            // get the page list
            string[] pageNames = null;
            try { pageNames = parentPageKey.GetSubKeyNames(); }
            catch (Exception exc) { Tracer.WriteException(exc); }
            if (pageNames == null) return;

            // analyze all keys
            foreach (string name in pageNames)
            {
                // try to access page key
                RegistryKey pageKey = null;
                try { pageKey = parentPageKey.OpenSubKey(name, false); }
                catch (Exception exc) { Tracer.WriteException(exc); }
                if (pageKey != null)
                {
                    // An exception while reading one page is traced, and the loop goes on with the
                    // next sibling.
                    try
                    {
                        // init default values
                        OptionTreeNode node = null;
                        string pageId = pageKey.GetValue("PageId", null) as string;
                        Guid pageGuid = Guid.Empty;
                        // The key's default value holds the page GUID; a missing value leaves
                        // Guid.Empty, and a malformed one is swallowed with the same result.
                        try { string strGuid = pageKey.GetValue(null, null) as string;  if (strGuid != null) pageGuid = new Guid(strGuid); } catch { }
                        Guid moduleId = Guid.Empty;
                        try { string strGuid = pageKey.GetValue("Module", null) as string; if (strGuid != null) moduleId = new Guid(strGuid); } catch { }
                        int position = -1;
                        // An absent Position gives -1; a value that is not an int fails the cast
                        // and also leaves -1.
                        try { position = (int)pageKey.GetValue("Position", -1); } catch { }
                        string displayName = MiscUtils.GetStringResource(pageKey, "Name", name);

                        // create a new page
                        node = new OptionTreeNode(name, pageId, pageGuid, moduleId, displayName, position);

                        // add page into the tree
                        parentNode.AddSubNode(node);

                        // load sub-pages
                        LoadPages(pageKey, node);
                    }
                    catch (Exception exc) { Tracer.WriteException(exc); }
                    finally { pageKey.Close(); }
                }
            }
        }
        /// <summary>
        /// Prunes the tree bottom-up: children are filtered first, so a category whose children are
        /// all removed goes in the same pass. It walks backwards so RemoveAt does not shift nodes
        /// still to visit. The node passed in is never removed itself.
        /// </summary>
        private void FilterOptionsTree(OptionTreeNode parentNode)
        {
            for (int i = parentNode.SubNodes.Count - 1; i >= 0; i--)
            {
                OptionTreeNode node = parentNode.SubNodes[i];

                FilterOptionsTree(node);

                bool isOptionPage =
                    !String.IsNullOrEmpty(node.PageId) &&
                    node.ModuleId != Guid.Empty;

                // A node goes when it has no display name, or when it is not an option page
                // (PageId and ModuleId both set) and has no children left. A category without
                // PageId whose only child lacks a display name loses that child and is then
                // removed too.
                if (node.DisplayName == null ||
                    !isOptionPage && node.SubNodes.Count == 0)
                {
                    parentNode.SubNodes.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Writes the subtree depth-first: the node's six fields, the child count, then each child.
        /// LoadNode reads in the same order, so the two methods must change together.
        /// </summary>
        private void SaveNode(Stream stream, OptionTreeNode node)
        {
            StreamHelper.WriteString(stream, node.Name);
            StreamHelper.WriteString(stream, node.PageId);
            StreamHelper.WriteGuid(stream, node.PageGuid);
            StreamHelper.WriteGuid(stream, node.ModuleId);
            StreamHelper.WriteString(stream, node.DisplayName);
            StreamHelper.WriteInt(stream, node.Position);
            StreamHelper.WriteInt(stream, node.SubNodes.Count);
            foreach (OptionTreeNode subNode in node.SubNodes)
                SaveNode(stream, subNode);
        }
        private OptionTreeNode LoadNode(Stream stream)
        {
            string name = StreamHelper.ReadString(stream);
            string pageId = StreamHelper.ReadString(stream);
            Guid pageGuid = StreamHelper.ReadGuid(stream);
            Guid moduleId = StreamHelper.ReadGuid(stream);
            string displayName = StreamHelper.ReadString(stream);
            int position = StreamHelper.ReadInt(stream);
            OptionTreeNode result = new OptionTreeNode(name, pageId, pageGuid, moduleId, displayName, position);

            // Children are appended directly rather than through AddSubNode, so the saved order is
            // kept as it is.
            int subNodeCount = StreamHelper.ReadInt(stream);
            for (int i = 0; i < subNodeCount; i++)
            {
                OptionTreeNode subNode = LoadNode(stream);
                subNode.ParentNode = result;
                result.SubNodes.Add(subNode);
            }

            return result;
        }

        // save & load
        private void LoadGroup(OptionGroupHolder holder)
        {
            // A group not created yet has nothing to load.
            if (holder.OptionGroup == null)
                return;
            // Defaults are set first, so options missing from the user's key keep them; when there
            // is no key at all, the group holds only defaults.
            try
            {
                // set default values
                holder.OptionGroup.SetDefaults();

                // read values from registry
                RegistryKey rootOptionKey = null;
                try { rootOptionKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Options\\" + holder.Id); }
                catch (Exception exc) { Tracer.WriteException(exc); }
                if (rootOptionKey != null)
                {
                    // A failure inside the group's own Load is traced, the values set so far
                    // remain, and the key is still closed.
                    try { holder.OptionGroup.Load(rootOptionKey); }
                    catch (Exception exc) { Tracer.WriteException(exc); }
                    rootOptionKey.Close();
                }
            }
            catch (Exception exc)
            {
                ServiceManager.HandleException(this, exc);
            }
        }
        /// <summary>
        /// Replaces the group's stored values in HKCU: every existing value under its key is
        /// deleted, then the key is opened or created and the group writes itself. A group never
        /// created is skipped, so its stored values stay untouched. Only values are cleared, not
        /// subkeys.
        /// </summary>
        private void SaveGroup(OptionGroupHolder holder)
        {
            if (holder.OptionGroup == null)
                return;
            try
            {
                const bool writable = true;
                string path = ServiceManager.Shell.RegistryRoot + "Options\\" + holder.Id;

                // clear existing values from registry
                RegistryKey rootOptionKey = Registry.CurrentUser.OpenSubKey(path, writable);
                if (rootOptionKey != null)
                {
                    // Deleting first keeps values the group no longer writes from lingering; each
                    // failed deletion is ignored.
                    string[] names = rootOptionKey.GetValueNames();
                    if (names != null)
                        foreach (string name in names)
                            try { rootOptionKey.DeleteValue(name, false); }
                            catch { }
                    rootOptionKey.Close();
                }

                // save new values into registry
                rootOptionKey = Registry.CurrentUser.CreateSubKey(path);
                if (rootOptionKey != null)
                {
                    try { holder.OptionGroup.Save(rootOptionKey); }
                    catch (Exception exc) { Tracer.WriteException(exc); }
                    rootOptionKey.Close();
                }
            }
            catch (Exception exc)
            {
                // Errors outside the group's own Save go to ServiceManager.HandleException instead
                // of propagating.
                ServiceManager.HandleException(this, exc);
            }
        }
        /// <summary>
        /// Called from Unload; writes every registered group that has been created.
        /// </summary>
        private void Save()
        {
            // save all loaded groups
            foreach (OptionGroupHolder holder in optionGroups.Values)
                SaveGroup(holder);
        }
        /// <summary>
        /// Saves one group and then raises OptionsChanged for it. The id must be registered; the
        /// import and reset methods check this through GetOptionGroup first.
        /// </summary>
        protected void ApplyOptions(string category)
        {
            OptionGroupHolder holder = (OptionGroupHolder)optionGroups[category];

            SaveGroup(holder);

            OnOptionsChanged(holder.Id);
        }

        #region IOptionService Members
        /// <summary>
        /// Open Source Connect Options dialog.
        /// </summary>
        public virtual void EditOptions(string navigateTo)
        {
            EditOptions(navigateTo, false);
        }

        /// <summary>
        /// Returns the default value of the option with the specified name in the group with the specified id. 
        /// </summary>
        public object GetDefaultValue(string groupId, string optionName)
        {
            IOptionGroup group = this.GetOptionGroup(groupId);
            if (group == null)
                throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, "Unknown option group \"{0}\".", groupId));
            return group.GetDefaultValue(optionName);
        }

        /// <summary>
        /// Returns the value of the option with the specified name in the group with the specified id. 
        /// </summary>
        public object GetValue(string groupId, string optionName)
        {
            IOptionGroup group = this.GetOptionGroup(groupId);
            if (group == null)
                throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, "Unknown option group \"{0}\".", groupId));
            return group.GetValue(optionName);
        }

        /// <summary>
        /// Sets the value for the option with the specified name in the group with the specified id.
        /// </summary>
        public void SetValue(string groupId, string optionName, object value)
        {
            IOptionGroup group = this.GetOptionGroup(groupId);
            if (group == null)
                throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, "Unknown option group \"{0}\".", groupId));
            group.SetValue(optionName, value);
            // The new value lives only in memory at this point; it reaches the registry when
            // ApplyOptions or Unload saves the group.
            this.OnOptionsChanged(groupId);
        }

        /// <summary>
        /// Happens when values in the option group(s) was changed.
        /// </summary>
        public event OptionsChangedEventHandler OptionsChanged;

        private void OnOptionsChanged(string groupId)
        {
            // Handlers receive the changed group's id; nothing happens when none are attached.
            if (this.OptionsChanged != null)
                this.OptionsChanged(groupId);
        }

        /// <summary>
        /// Gets the option group with the specified id.
        /// </summary>
        public IOptionGroup GetOptionGroup(string groupId)
        {
            // An unknown id returns null. On first access the owning module is loaded and, if it
            // implements IOptionProvider, asked to create the group. Success is followed by
            // LoadGroup; failure sets LoadingFailed, so later calls return null without loading
            // again.
            OptionGroupHolder holder = optionGroups[groupId] as OptionGroupHolder;
            if (holder == null)
                return null;

            if (holder.OptionGroup == null && !holder.LoadingFailed)
            {
                // The as-cast gives null both when LoadModule returns null and when the module is
                // not an IOptionProvider; a provider that throws is passed to HandleException.
                IOptionProvider provider = ServiceManager.Modules.LoadModule(holder.ModuleId) as IOptionProvider;
                if (provider != null)
                    try { holder.OptionGroup = provider.CreateOptionGroup(groupId); }
                    catch (Exception exc) { ServiceManager.HandleException(provider, exc); }
                if (holder.OptionGroup == null)
                    holder.LoadingFailed = true;
                else
                    LoadGroup(holder);
            }

            return holder.OptionGroup;
        }

        /// <summary>
        /// Makes specified group editable and returns its editable version.
        /// </summary>
        public IOptionGroup StartEditGroup(string groupId)
        {
            // get original object
            IOptionGroup origGroup = GetOptionGroup(groupId);
            // Unknown or uncreatable groups give null, so the holder below is known to exist.
            if (origGroup == null)
                return null;

            // make it editable
            OptionGroupHolder holder = optionGroups[groupId] as OptionGroupHolder;
            // Post-increment: only the first editor (count 0 before, 1 after) clones the live
            // group, and later editors share that clone. The group must implement ICloneable, or
            // the cast throws.
            if (holder.EditableGroupRefCount++ == 0)
            {
                holder.EditableGroup = (IOptionGroup)((ICloneable)holder.OptionGroup).Clone();
                // A new session starts with no pending apply request.
                holder.ApplyChanges = false;
            }
            return holder.EditableGroup;
        }

        /// <summary>
        /// Finishes editing of option group and sets it into original option group.
        /// </summary>
        public bool FinishEditGroup(string groupId, bool applyChanges)
        {
            // get holder
            OptionGroupHolder holder = optionGroups[groupId] as OptionGroupHolder;
            // Unlike StartEditGroup, this method throws for an unknown id.
            if (holder == null)
                throw new ArgumentException("Invalid option group ID", "groupId");

            // set flag
            holder.ApplyChanges |= applyChanges;

            // decrement editable group ref counter
            if (holder.EditableGroupRefCount > 0 && --holder.EditableGroupRefCount == 0)
            {
                // apply changes if any
                if (holder.ApplyChanges)
                {
                    // The clone is copied into the live group only when the last open editor
                    // finishes, and only if some editor asked to apply. With two editors,
                    // finishing the first with true and the second with false still applies the
                    // changes. The copy happens in memory; the registry is written later by Save
                    // or ApplyOptions.
                    holder.EditableGroup.CopyTo(holder.OptionGroup);
                    OnOptionsChanged(holder.Id);
                }

                // release editable instance
                holder.EditableGroup = null;
                holder.ApplyChanges = false;
            }

            // True once no editors remain, including a call made when none were open.
            return holder.EditableGroupRefCount == 0;
        }
        #endregion

        #region ICacheable Members
        /// <summary>
        /// Unloads the <see cref="OptionService"/>.
        /// </summary>
        public void Unload()
        {
            // Writes every created group back to the current user's registry.
            Save();
        }
        /// <summary>
        /// Sets all members to their default values.
        /// </summary>
        public void DiscardLoadedData()
        {
            // Keeps the root object; pagesLoaded is reset, so the tree is reloaded from the
            // registry.
            if (rootNode != null)
                rootNode.SubNodes.Clear();
            pagesLoaded = false;
        }
        /// <summary>
        /// Loads cache from a stream.
        /// </summary>
        public void LoadFromCache(Stream stream)
        {
            // tree
            rootNode = LoadNode(stream);
        }
        /// <summary>
        /// Saves cache to a stream.
        /// </summary>
        public void SaveToCache(Stream stream)
        {
            // ensure that all keys loaded
            LoadPagesTree();

            // filter tree before caching
            FilterOptionsTree(rootNode);

            // tree
            SaveNode(stream, rootNode);
        }
        #endregion
        #region IUserSettings Members

        /// <summary>
        /// Exports the settings of the specified option group.
        /// </summary>
        /// <param name="category">The unique identifier of the option group whose setting are exported.</param>
        /// <param name="writer">The <see cref="XmlTextWriter"/> that recieves the exported settings.</param>
        public void ExportSettings(string category, XmlTextWriter writer)
        {
            // Throws for an unknown or uncreatable group; otherwise the group writes its own XML
            // through the writer.
            IOptionGroup group = this.GetOptionGroup(category);
            if (group == null)
                throw new ArgumentException(String.Format(ServiceManager.CultureInfo, "Invalid argument \"{0}\" in method \"{1}\".", category, "ExportSettings"), "category");
            group.Save(writer);
        }

        /// <summary>
        /// Imports the settings for the specified option group.
        /// </summary>
        /// <param name="category">The unique identifier of the option group whose setting are imported.</param>
        /// <param name="reader">The <see cref="XmlTextReader"/> that contains the option settings.</param>
        public void ImportSettings(string category, XmlTextReader reader)
        {
            IOptionGroup group = this.GetOptionGroup(category);
            if (group == null)
                throw new ArgumentException(String.Format(ServiceManager.CultureInfo, "Invalid argument \"{0}\" in method \"{1}\".", category, "ImportSettings"), "category");
            // Accepts two layouts: a General element that wraps the group's values, optionally
            // followed by a Specific element, or the values directly at the reader's position. An
            // empty General element is skipped and readGeneral stays false, so the group then
            // reads from whatever follows.
            bool readGeneral = false;
            if (reader.Name == GeneralValues)
            {
                if (reader.IsEmptyElement) 
                    reader.Skip();
                else
                {
                    // Steps inside General so the group's Load sees its content; ReadEndElement
                    // then consumes the closing tag.
                    reader.ReadStartElement();
                    group.Load(reader);
                    readGeneral = true;
                    reader.ReadEndElement();
                }
            }
            // Specific content is never imported here; it is skipped whether or not General was
            // read.
            if (reader.Name == SpecificValues)
                reader.Skip();
            if (!readGeneral)
                group.Load(reader);
            // Imported values are saved to the registry at once, and OptionsChanged is raised.
            this.ApplyOptions(category);
        }

        /// <summary>
        /// Resets the option settings for the specified option group.
        /// </summary>
        /// <param name="category">The unique name of the option group whose setting are reset.</param>
        public void ResetSettings(string category)
        {
            IOptionGroup group = this.GetOptionGroup(category);
            if (group == null)
                throw new ArgumentException(String.Format(ServiceManager.CultureInfo, "Invalid argument \"{0}\" in method \"{1}\".", category, "ResetSettings"), "category");
            // Defaults replace the in-memory values; ApplyOptions then clears the group's registry
            // values and writes the defaults.
            group.SetDefaults();
            this.ApplyOptions(category);
        }
        #endregion
    }
}
