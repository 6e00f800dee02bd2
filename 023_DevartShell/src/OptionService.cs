/*
 * Manages the shell's option groups and its tree of option pages, both registered under the
 * shell's machine-wide registry root. The constructor reads group ids and their module GUIDs from
 * HKLM Options\Groups. On the first GetOptionGroup, the module's option provider creates the
 * group, which then gets defaults and per-user values from HKCU Options\<id>. StartEditGroup and
 * FinishEditGroup share one ref-counted clone per group and copy it back only after the last
 * editor finishes. The page tree is read recursively from HKLM Options\Pages or restored from a
 * cache stream, and values go back to HKCU on dialog OK, import, reset and Unload.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using Devart.Shell.Utils;

namespace Devart.Shell
{
	/// <summary>
	/// One entry of the options page tree, built from a registry key under Pages or from the cache
	/// stream; the root has null name and display name and Position -1.
	/// </summary>
	internal sealed class OptionTreeNode
	{
		public readonly string Name;
		public readonly string PageId;
		public readonly Guid PageGuid;
        public readonly Guid ModuleId;
		public readonly string DisplayName;
		/// <summary>
		/// Ordering key among siblings; any negative value (the registry default is -1) means
		/// unpositioned, and such nodes sort after all positioned ones by display name.
		/// </summary>
		public readonly int Position;
		public readonly List<OptionTreeNode> SubNodes;
		/// <summary>
		/// Set when the node is attached by AddSubNode or LoadNode; stays null for the root.
		/// </summary>
		public OptionTreeNode ParentNode;

        public OptionTreeNode(string name, string pageId, Guid pageGuid, Guid moduleId, string displayName, int position)
        {
            this.Name = name;
            this.PageId = pageId;
            this.PageGuid = pageGuid;
            this.ModuleId = moduleId;
            this.DisplayName = displayName;
            this.Position = position;
            this.SubNodes = new List<OptionTreeNode>();
        }

		/// <summary>
		/// Inserts so SubNodes stays ordered: nodes with Position &gt;= 0 first in ascending
		/// Position, then unpositioned nodes in ascending DisplayName. A node equal to an existing
		/// key lands after it, so ties keep insertion order.
		/// </summary>
		public void AddSubNode(OptionTreeNode node)
		{
			int index = 0;
			// Unpositioned node: step past every positioned sibling, then past unpositioned
			// siblings whose names do not sort after it.
			if (node.Position < 0)
			{
				while (index < SubNodes.Count)
				{
					OptionTreeNode subNode = SubNodes[index];
					if (subNode.Position >= 0)
						index++;
					else
					{
						// string.Compare here is culture-sensitive and case-sensitive, and a null
						// DisplayName sorts before any non-null one.
						if (string.Compare(node.DisplayName, subNode.DisplayName) < 0)
							break;
						index++;
					}
				}
			}
			else
			{
				// Positioned node: scan only the positioned prefix. With siblings at 10, 20 and
				// one unpositioned, a node at 15 stops at index 1, and a node at 30 stops at index
				// 2, just before the unpositioned sibling.
				while (index < SubNodes.Count && SubNodes[index].Position > -1)
				{
					if (node.Position < SubNodes[index].Position)
						break;
					index++;
				}
			}
			SubNodes.Insert(index, node);
			node.ParentNode = this;
		}
	}

	/// <summary>
	/// Registration record for one group, keyed by Id in optionGroups; OptionGroup is created on
	/// first use, and LoadingFailed stops repeated creation attempts after a failure.
	/// </summary>
	internal sealed class OptionGroupHolder
	{
		public Guid ModuleId;
		public string Id;
		public IOptionGroup OptionGroup;
		public IOptionGroup EditableGroup;
		/// <summary>
		/// Number of StartEditGroup calls not yet matched by FinishEditGroup; EditableGroup is
		/// shared while this is above zero.
		/// </summary>
		public int EditableGroupRefCount;
		public bool LoadingFailed;
		/// <summary>
		/// OR of every applyChanges flag passed to FinishEditGroup during the current edit session.
		/// </summary>
		public bool ApplyChanges;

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

	internal class OptionService : IOptionService, IService, ICacheable, IUserSettings
	{
        private const string GeneralValues = "General";
        private const string SpecificValues = "Specific";

		/// <summary>
		/// Set by LoadPagesTree or replaced by LoadFromCache; null until one of them runs.
		/// </summary>
		private OptionTreeNode rootNode ;
        /// <summary>
        /// Maps group id to OptionGroupHolder; ids compare ordinal and case-insensitive, so
        /// "Editor" and "editor" are the same group.
        /// </summary>
        private Hashtable optionGroups;
        /// <summary>
        /// Keeps LoadPagesTree from reading the registry again until DiscardLoadedData clears it.
        /// </summary>
        private bool pagesLoaded;

		public OptionService()
		{
            optionGroups = new Hashtable(32, StringComparer.OrdinalIgnoreCase);
            // Group registrations are read eagerly; only the page tree is loaded on demand.
            LoadGroups();
		}

        /// <summary>
        /// Builds the tree from the registry only when neither LoadPagesTree nor LoadFromCache has
        /// set rootNode yet.
        /// </summary>
        internal OptionTreeNode RootNode
        {
            get
            {
                if (rootNode == null)
                    LoadPagesTree();
                return rootNode;
            }
        }

        /// <summary>
        /// Because ids are case-insensitive, a second key differing only in case throws; LoadGroups
        /// logs that and keeps the first one.
        /// </summary>
        private void RegisterOptionGroup(Guid moduleId, string id)
        {
            if (optionGroups.ContainsKey(id))
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Option group \"{0}\" already registered.", id));
            optionGroups[id] = new OptionGroupHolder(moduleId, id);
        }

        /// <summary>
        /// Each subkey of Options\Groups names a group, and its default value holds the GUID of the
        /// module that provides it. Each registry failure is logged and skipped, so a missing key
        /// just leaves no groups registered.
        /// </summary>
        private void LoadGroups()
        {
            RegistryKey shellKey = null;
            try
            {
                shellKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Options\", false);
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
            }
            if (shellKey == null)
                return;
            try
            {
                RegistryKey groupsKey = null;
                try
                {
                    groupsKey = shellKey.OpenSubKey("Groups", false);
                }
                catch (Exception ex)
                {
                    Tracer.WriteException(ex);                    
                }

                if (groupsKey != null)
                {
                    try
                    {
                        string[] optionKeys = null;
                        try
                        {
                            optionKeys = groupsKey.GetSubKeyNames();
                        }
                        catch (Exception ex)
                        {
                            Tracer.WriteException(ex);                            
                        }

                        if (optionKeys != null)
                        {
                            foreach (string key in optionKeys)
                            {
                                Guid moduleId = Guid.Empty;
                                RegistryKey optionKey = null;
                                try
                                {
                                    optionKey = groupsKey.OpenSubKey(key, false);
                                }
                                catch (Exception ex)
                                {
                                    Tracer.WriteException(ex);
                                }

                                if (optionKey == null)
                                    continue;
                                try
                                {
                                    try
                                    {
                                        // A missing default value passes null to the Guid
                                        // constructor and a malformed string fails to parse;
                                        // either exception is logged and that group is not
                                        // registered.
                                        moduleId = new Guid(optionKey.GetValue(null, null) as string);
                                        RegisterOptionGroup(moduleId, key);
                                    }
                                    catch (Exception ex)
                                    {
                                        Tracer.WriteException(ex);
                                    }
                                }
                                finally
                                {
                                    optionKey.Close();
                                }
                            }
                        }
                    }
                    finally
                    {
                        groupsKey.Close();
                    }
                }
            }
            finally
            {
                shellKey.Close();
            }
		}

		/// <summary>
		/// Creates the root first, so even a missing registry key leaves RootNode non-null.
		/// pagesLoaded is set before reading, so a failed read is not retried until
		/// DiscardLoadedData.
		/// </summary>
		internal void LoadPagesTree()
		{
			if (rootNode == null)
                rootNode = new OptionTreeNode(null, null, Guid.Empty, Guid.Empty, null, -1);
			if (pagesLoaded)
				return;
			pagesLoaded = true;
            RegistryKey shellKey = null;
            try
            {
                shellKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Options\", false);
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
            }
            if (shellKey == null)
                return;
            try
            {
                RegistryKey pagesKey = null;
                try
                {
                    pagesKey = shellKey.OpenSubKey("Pages", false);
                }
                catch (Exception ex)
                {
                    Tracer.WriteException(ex);
                }
                if (pagesKey != null)
                {
                    try
                    {
                        LoadPages(pagesKey, rootNode);
                    }
                    finally
                    {
                        pagesKey.Close();
                    }
                }
            }
            finally
            {
                shellKey.Close();
            }

		}

		/// <summary>
		/// Depth-first: each subkey becomes a child of parentNode, and its subkeys become that
		/// child's children. The default value is the page GUID, "PageId" the page id, "Module" the
		/// module GUID and "Position" the order; a missing or malformed GUID stays Guid.Empty.
		/// </summary>
		private void LoadPages(RegistryKey parentPageKey, OptionTreeNode parentNode)
		{
            string[] pageNames = null;
            try
            {
                pageNames = parentPageKey.GetSubKeyNames();
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
            }
            if (pageNames == null)
                return;
			
			foreach (string pageName in pageNames)
			{
				RegistryKey pageKey = null;
                try
                {
                    pageKey = parentPageKey.OpenSubKey(pageName, false);
                }
                catch (Exception ex)
                {
                    Tracer.WriteException(ex);
                }
                if (pageKey == null)
                    continue;
                try
                {
                    try
                    {
                        OptionTreeNode node = null;
                        string pageId = pageKey.GetValue("PageId", null) as string;

                        Guid pageGuid = Guid.Empty;
                        try
                        {
                            string pageGuidStr = pageKey.GetValue(null, null) as string;
                            if (pageGuidStr != null)
                                pageGuid = new Guid(pageGuidStr);
                        }
                        catch { }

                        Guid moduleId = Guid.Empty;
                        try
                        {
                            string moduleIdStr = pageKey.GetValue("Module", null) as string;
                            if (moduleIdStr != null)
                                moduleId = new Guid(moduleIdStr);
                        }
                        catch { }

                        int position = -1;
                        try
                        {
                            // A value that is not stored as an integer makes the cast throw, so
                            // position stays -1 and the page sorts as unpositioned.
                            position = (int)pageKey.GetValue("Position", -1);
                        }
                        catch { };

                        string displayName = MiscUtils.GetStringResource(pageKey, "Name", pageName);
                        node = new OptionTreeNode(pageName, pageId, pageGuid, moduleId, displayName, position);
                        // The node is attached before its children are read, so an exception from
                        // deeper keys, caught below, leaves it in the tree with the children added
                        // so far.
                        parentNode.AddSubNode(node);
                        LoadPages(pageKey, node);
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteException(ex);
                    }
                }
                finally
                {
                    pageKey.Close();
                }
			}
		}

		/// <summary>
		/// Post-order: children are filtered first, so a node whose only children were removed is
		/// dropped too. A node survives only with a display name and either a page (non-empty
		/// PageId and a module GUID) or remaining children. The loop runs backward so RemoveAt does
		/// not shift unvisited indices.
		/// </summary>
		private void FilterOptionsTree(OptionTreeNode parentNode)
		{
			int i;
			for (i = parentNode.SubNodes.Count - 1; i >= 0; i--)
			{
				OptionTreeNode node = parentNode.SubNodes[i];
				FilterOptionsTree(node);
                bool hasPage = !string.IsNullOrEmpty(node.PageId) && node.ModuleId != Guid.Empty;
				bool saveNode = (node.DisplayName != null) && (hasPage || node.SubNodes.Count > 0);
				if (!saveNode)
					parentNode.SubNodes.RemoveAt(i);
			}
		}

		/// <summary>
		/// Writes the fields in a fixed order, then the child count, then each child recursively;
		/// LoadNode reads in exactly this order, so the two must change together.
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
				this.SaveNode(stream, subNode);
		}

		/// <summary>
		/// Rebuilds the tree with plain Add rather than AddSubNode, keeping the saved sibling
		/// order, and sets each ParentNode link.
		/// </summary>
		private OptionTreeNode LoadNode(Stream stream)
		{
			string name = StreamHelper.ReadString(stream);
			string page = StreamHelper.ReadString(stream);
			Guid pageGuid = StreamHelper.ReadGuid(stream);
			Guid moduleId = StreamHelper.ReadGuid(stream);
			string displayName = StreamHelper.ReadString(stream);
			int position = StreamHelper.ReadInt(stream);
			OptionTreeNode node = new OptionTreeNode(name, page, pageGuid, moduleId, displayName, position);
			int c = StreamHelper.ReadInt(stream);
			for (int i = 0; i < c; i++)
			{
				OptionTreeNode subNode = LoadNode(stream);
				subNode.ParentNode = node;
				node.SubNodes.Add(subNode);
			}
			return node;
		}

		/// <summary>
		/// Defaults are applied first, so options absent from the HKCU key keep default values, and
		/// with no key at all the group stays at defaults. Errors inside Load are only logged;
		/// other failures go to ServiceManager.HandleException.
		/// </summary>
		private void LoadGroup(OptionGroupHolder holder)
		{
			if (holder.OptionGroup == null)
				return;
            try
            {
                holder.OptionGroup.SetDefaults();
                RegistryKey optionKey = null;
                try
                {
                    optionKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Options\" + holder.Id);
                }
                catch (Exception ex)
                {
                    Tracer.WriteException(ex);
                }
                if (optionKey != null)
                {
                    try
                    {
                        holder.OptionGroup.Load(optionKey);
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteException(ex);
                    }
                    optionKey.Close();
                }
            }
            catch (Exception ex)
            {
                ServiceManager.HandleException(this, ex);
            }
			return;
		}

		/// <summary>
		/// Deletes every value in the group's HKCU key before Save, so options the group no longer
		/// writes do not linger; subkeys are left alone. CreateSubKey then opens or creates the key
		/// for writing.
		/// </summary>
		private void SaveGroup(OptionGroupHolder holder)
		{
			if (holder.OptionGroup == null)
				return;
            try
            {
                string subKeyName = ServiceManager.Shell.RegistryRoot + @"Options\" + holder.Id;
                RegistryKey optionKey = Registry.CurrentUser.OpenSubKey(subKeyName, true);
                if (optionKey != null)
                {
                    string[] valueNames = optionKey.GetValueNames();
                    if (valueNames != null)
                    {
                        foreach (string valueName in valueNames)
                        {
                            try
                            {
                                // Failures on single values are ignored so the remaining values
                                // are still deleted.
                                optionKey.DeleteValue(valueName, false);
                            }
                            catch
                            {
                            }
                        }
                    }

                    optionKey.Close();
                }

                optionKey = Registry.CurrentUser.CreateSubKey(subKeyName);
                if (optionKey != null)
                {
                    try
                    {
                        holder.OptionGroup.Save(optionKey);
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteException(ex);
                    }
                    optionKey.Close();
                }
            }
            catch (Exception ex)
            {
                ServiceManager.HandleException(this, ex);
            }
		}

		/// <summary>
		/// Writes each registered group; SaveGroup returns at once for groups that were never
		/// created.
		/// </summary>
		private void Save()
		{
            foreach (OptionGroupHolder holder in optionGroups.Values)
				SaveGroup(holder);
		}

        /// <summary>
        /// Persists one group and then raises OptionsChanged for it; callers here have already
        /// resolved the group through GetOptionGroup.
        /// </summary>
        protected void ApplyOptions(string category)
        {
            OptionGroupHolder holder = (OptionGroupHolder)optionGroups[category];
            SaveGroup(holder);
            OnOptionsChanged(category);
        }

#region IOptionService Members

        public virtual void EditOptions(string navigateTo)
        {
            EditOptions(navigateTo, false);
        }

        public void EditOptions(string navigateTo, bool showIconInForm)
        {
            OptionsForm optionsForm = new OptionsForm();
            optionsForm.NavigateTo = navigateTo;
            optionsForm.ShowIcon = showIconInForm;
            // Values are saved only when the dialog returns OK, after the active window is
            // re-activated.
            if (optionsForm.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
            {
                if (ServiceManager.Windows.ActiveWindow != null)
                    ServiceManager.Windows.ActiveWindow.Activate();                    
                Save();
            }
        }

        /// <summary>
        /// Unknown ids and groups whose module failed to create them both end in
        /// InvalidOperationException.
        /// </summary>
        public object GetDefaultValue(string groupId, string optionName)
        {
            IOptionGroup optionGroup = GetOptionGroup(groupId);
            if (optionGroup == null)
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Unknown option group \"{0}\".", groupId));
            return optionGroup.GetDefaultValue(optionName);
        }

        public object GetValue(string groupId, string optionName)
        {
            IOptionGroup optionGroup = GetOptionGroup(groupId);
            if (optionGroup == null)
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Unknown option group \"{0}\".", groupId));
            return optionGroup.GetValue(optionName);
        }

        /// <summary>
        /// Changes the live group and notifies listeners but writes nothing to the registry; the
        /// value is persisted on the next Save or ApplyOptions.
        /// </summary>
        public void SetValue(string groupId, string optionName, object value)
        {
            IOptionGroup optionGroup = GetOptionGroup(groupId);
            if (optionGroup == null)
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Unknown option group \"{0}\".", groupId));
            optionGroup.SetValue(optionName, value);
            OnOptionsChanged(groupId);
        }

        /// <summary>
        /// Handlers run synchronously with the group id; with none attached nothing happens.
        /// </summary>
        private void OnOptionsChanged(string groupId)
        {
            if (OptionsChanged != null)
                OptionsChanged(groupId);
        }

        /// <summary>
        /// Unknown ids give null. The first call loads the module by GUID and asks its
        /// IOptionProvider for the group, then LoadGroup fills it. If the module is not a provider,
        /// or creation throws or returns null, LoadingFailed is set and later calls return null
        /// without retrying.
        /// </summary>
        public IOptionGroup GetOptionGroup(string groupId)
        {
            OptionGroupHolder holder = optionGroups[groupId] as OptionGroupHolder;
            if (holder == null)
                return null;
            if (holder.OptionGroup == null && !holder.LoadingFailed)
            {
                IOptionProvider optionProvider = ServiceManager.Modules.LoadModule(holder.ModuleId) as IOptionProvider;
                if (optionProvider != null)
                {
                    try
                    {
                        holder.OptionGroup = optionProvider.CreateOptionGroup(groupId);
                    }
                    catch (Exception ex)
                    {
                        ServiceManager.HandleException(optionProvider, ex);
                    }
                }
                if (holder.OptionGroup == null)
                    holder.LoadingFailed = true;
                else
                    LoadGroup(holder);
            }
            return holder.OptionGroup;
        }

        /// <summary>
        /// The first caller clones the live group, which must implement ICloneable or the cast
        /// throws; nested callers get the same clone and only raise the count. Two calls give one
        /// clone and a count of 2.
        /// </summary>
        public IOptionGroup StartEditGroup(string groupId)
        {
            IOptionGroup optionGroup = GetOptionGroup(groupId);
            if (optionGroup == null)
                return null;
            OptionGroupHolder holder = optionGroups[groupId] as OptionGroupHolder;
            if (holder.EditableGroupRefCount++ == 0)
            {
                holder.EditableGroup = (IOptionGroup)((ICloneable)holder.OptionGroup).Clone();
                holder.ApplyChanges = false;
            }
            return holder.EditableGroup;
        }

        /// <summary>
        /// Changes are copied into the live group, in memory only, when the count reaches zero and
        /// any caller in the session passed true. With count 2, Finish(true) leaves 1 and returns
        /// false; a following Finish(false) reaches 0, still copies, and returns true. Calls at
        /// count 0 return true.
        /// </summary>
        public bool FinishEditGroup(string groupId, bool applyChanges)
        {
            OptionGroupHolder holder = optionGroups[groupId] as OptionGroupHolder;
            if (holder == null)
                throw new ArgumentException("Invalid option group ID", "groupId");
            holder.ApplyChanges |= applyChanges;
            if (holder.EditableGroupRefCount > 0 && --holder.EditableGroupRefCount == 0)
            {
                if (holder.ApplyChanges)
                {
                    holder.EditableGroup.CopyTo(holder.OptionGroup);
                    OnOptionsChanged(groupId);
                }
                holder.EditableGroup = null;
                holder.ApplyChanges = false;
            }
            return holder.EditableGroupRefCount == 0;
        }

        public event OptionsChangedEventHandler OptionsChanged;

        #endregion IOptionService Members

        #region IService Members

        /// <summary>
        /// Persists all groups when the service is unloaded.
        /// </summary>
        public void Unload()
        {
            Save();
        }

        #endregion IService Members

        #region ICacheable Members

        /// <summary>
        /// Only the children are cleared; pagesLoaded is reset, so the tree is reloaded from the
        /// registry.
        /// </summary>
        public void DiscardLoadedData()
        {
            if (rootNode != null)
                rootNode.SubNodes.Clear();
            pagesLoaded = false;
        }

        /// <summary>
        /// Replaces the root with the cached tree; pagesLoaded is left as it is.
        /// </summary>
        public void LoadFromCache(Stream stream)
        {
            rootNode = LoadNode(stream);
        }

        /// <summary>
        /// Loads the tree if needed and prunes it in place, so the live tree loses its empty nodes
        /// too, before serializing it.
        /// </summary>
        public void SaveToCache(Stream stream)
        {
            LoadPagesTree();
            FilterOptionsTree(rootNode);
            SaveNode(stream, rootNode);
        }

        #endregion ICacheable Members

        /// <summary>
        /// Unknown or uncreatable groups throw ArgumentException; otherwise the group's current
        /// values go to the writer.
        /// </summary>
        public void ExportSettings(string category, XmlTextWriter writer)
        {
            IOptionGroup group = GetOptionGroup(category);
            if (group == null)
                throw new ArgumentException(string.Format(ServiceManager.CultureInfo, "Invalid argument \"{0}\" in method \"{1}\".", category, "ExportSettings"), "category");
            group.Save(writer);
        }

        /// <summary>
        /// Accepts a "General" element whose content is loaded, optionally followed by a "Specific"
        /// element that is skipped, or group content directly at the reader position. An empty
        /// "General" element is skipped and loading then starts at whatever follows. The result is
        /// saved to HKCU and OptionsChanged is raised.
        /// </summary>
        public void ImportSettings(string category, XmlTextReader reader)
        {
            IOptionGroup group = GetOptionGroup(category);
            if (group == null)
                throw new ArgumentException(string.Format(ServiceManager.CultureInfo, "Invalid argument \"{0}\" in method \"{1}\".", category, "ImportSettings"), "category");
            bool isGeneralSettings = false;
            if (reader.Name == GeneralValues)
            {
                if (reader.IsEmptyElement)
                    reader.Skip();
                else
                {
                    reader.ReadStartElement();
                    group.Load(reader);
                    isGeneralSettings = true;
                    reader.ReadEndElement();
                }
            }
            if (reader.Name == SpecificValues)
                reader.Skip();
            if (!isGeneralSettings)
                group.Load(reader);            
            ApplyOptions(category);
        }

        /// <summary>
        /// Restores defaults in the live group and writes them through SaveGroup, which also clears
        /// any values left in the key.
        /// </summary>
        public void ResetSettings(string category)
        {
            IOptionGroup group = GetOptionGroup(category);
            if (group == null)
                throw new ArgumentException(string.Format(ServiceManager.CultureInfo, "Invalid argument \"{0}\" in method \"{1}\".", category, "ResetSettings"), "category");            
            group.SetDefaults();
            ApplyOptions(category);
        }
    }
}
