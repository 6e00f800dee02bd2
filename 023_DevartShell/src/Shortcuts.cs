/*
 * Keeps keyboard shortcut schemes. Each scheme owns per-context tables of key-to-command entries,
 * and reads and writes them as a "KeyMapping" XML document. A scheme first loads from its own file
 * under the config folder's ShortcutSchemes subfolder. If that fails, it loads from an embedded
 * resource stream, merges in attached schemes loaded as defaults, and writes a first-time default
 * copy to disk. After parsing, each table is linked to the table of its context's inherited
 * context, so conflict lookups can follow inheritance. Assigning a shortcut removes conflicting
 * entries, while merging skips them and traces them instead.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Devart.Shell.Utils;

namespace Devart.Shell 
{
	
	// ShortcutScheme class definition
	internal class ShortcutScheme : IShortcutScheme, ICloneable
	{
		// fields
		private string name;
		private string displayName;
        /// <summary>
        /// Stays Guid.Empty unless the five-argument constructor supplies a value.
        /// </summary>
        private Guid moduleId = Guid.Empty;
        /// <summary>
        /// Schemes listed here are loaded as defaults and merged into this one after a resource
        /// load, and Unload clears their tables. Entries are cast to ShortcutScheme when
        /// enumerated.
        /// </summary>
        private ArrayList attachedSchemes = new ArrayList();
		private ShortcutManager manager;
		private ShortcutTableCollection shortcutTables;
        private string resourceAssembly; // contains assembly or executable name
        /// <summary>
        /// Both resource fields must be set through SetResource for the embedded fallback; if
        /// either is null, OpenResourceStream returns null.
        /// </summary>
        private string resourceName;
		private string fileName;
		/// <summary>
		/// True only after Load(bool) succeeded from the user file with loadDefault false.
		/// </summary>
		private bool loadedFromFile;
		/// <summary>
		/// Stays -1 for schemes built with the one-argument constructor and for clones.
		/// </summary>
		private int  displayOrder = -1;

		// constructors
		public ShortcutScheme(ShortcutManager manager)
		{
			this.manager = manager;
            this.shortcutTables = new ShortcutTableCollection(this);
		}

        public ShortcutScheme(ShortcutManager manager, string name, string displayName, int displayOrder, Guid moduleId) : this(manager)
		{
			this.name = name;
			this.displayName = displayName;
            // The path is fixed here as ConfigFolder/ShortcutSchemes/<name>.xml; for name
            // "Classic" it ends in "ShortcutSchemes/Classic.xml". Setting Name later does not
            // change it.
            this.fileName = Path.Combine(Path.Combine(ServiceManager.Shell.ConfigFolder, "ShortcutSchemes"), this.name + ".xml");
			this.displayOrder = displayOrder;

            this.moduleId = moduleId;
		}

        public ArrayList AttachedSchemes
        {
            get { return attachedSchemes; }
        }

        public Guid ModuleId
        {
            get { return moduleId; }
        }

		public int DisplayOrder
		{
			get { return displayOrder; }
		}

		public string ResourceName
		{
			get { return this.resourceName; }
		}

		public string ResourceAssembly
		{
			get { return this.resourceAssembly; }
		}

		public bool LoadedFromFile
		{
			get { return loadedFromFile; }
		}

		// methods
		public override string ToString()
		{
			return DisplayName;
		}

        internal bool IsStoredOnDisk
        {
            get { return File.Exists(fileName); }
        }

        /// <summary>
        /// Returns false only when the file exists and its root carries Default="false" in any
        /// letter case. A missing file, a missing attribute, any other value or a read error all
        /// yield true.
        /// </summary>
        internal bool IsDefaultSchemeFile
        {
            get
            {
                try
                {
                    if (File.Exists(fileName))
                    {
                        XmlTextReader reader = new XmlTextReader(fileName);
                        // With no resolver, external DTDs and entities referenced by the file are
                        // not fetched.
                        reader.XmlResolver = null;
                        try
                        {
                            reader.MoveToContent();
                            string isDefault = reader.GetAttribute("Default");

                            if (string.Compare("false", isDefault, true) == 0)
                                return false;
                        }
                        catch (Exception ex)
                        {
                        	Tracer.WriteException(ex);
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                	Tracer.WriteException(ex);
                }

                return true;
            }
        }

		public void SetResource(string resourceAssembly, string resourceName)
		{
			this.resourceAssembly = resourceAssembly;
			this.resourceName = resourceName;
		}

	    /// <summary>
	    /// Returns null when either resource field is unset, when the assembly cannot be loaded
	    /// (the exception is traced) or when the manifest holds no resource of that name.
	    /// </summary>
	    private Stream OpenResourceStream()
	    {
			if (resourceName == null || resourceAssembly == null)
				return null;

	        System.Reflection.Assembly assembly = null;
            try
            {
				// Outside an embedded IDE, an existing path is loaded as a file; otherwise the
				// value is treated as an assembly name.
				if ((ServiceManager.Shell.IdeType == IdeType.NotEmbedded) && File.Exists(resourceAssembly))
					assembly = System.Reflection.Assembly.LoadFrom(resourceAssembly);
				else 
					assembly = System.Reflection.Assembly.Load(resourceAssembly);
            }
            catch (Exception ex)
            {
            	Tracer.WriteException(ex);
            }

            return assembly != null ? assembly.GetManifestResourceStream(resourceName) : null;
	    }

		public bool DeleteFile()
		{
			bool success = true;

			try
			{
				if (File.Exists(fileName))
					File.Delete(fileName);
			}
			catch(Exception)
			{
				success = false;
			}

			return success;
		}

		/// <summary>
		/// Positions the reader on the root element before parsing. The stream is neither closed
		/// nor disposed here, so the caller keeps ownership.
		/// </summary>
		public bool Load(Stream stream, bool loadDefault)
		{
			XmlTextReader reader = new XmlTextReader(stream);
			reader.XmlResolver = null;

			reader.MoveToContent();

			return LoadFromXml(reader, loadDefault);
		}

		public bool LoadFromXml(XmlReader reader)
		{
			return LoadFromXml(reader, false);
		}

		/// <summary>
		/// Clears the current tables first, so a rejected or failed load leaves the scheme empty.
		/// With loadDefault set, it returns false unless Default is "true" in any letter case,
		/// which lets Load(bool) fall back to the resource.
		/// </summary>
		public bool LoadFromXml(XmlReader reader, bool loadDefault)
		{
			shortcutTables.Clear();

			if (!reader.IsStartElement("KeyMapping"))
				throw new System.Xml.XmlException("Wrong keyboard mapping scheme format.");

			string version = reader.GetAttribute("Version");
			// A missing Version attribute is null and never equals the expected version, so it
			// throws as well.
			if (string.Compare (version, ShortcutManager.Version, StringComparison.CurrentCulture) != 0)
				throw new System.Exception ("Wrong version number. Default shortcuts were loaded");

			string isDefault = reader.GetAttribute ("Default");
			if (loadDefault && string.Compare ("true", isDefault, StringComparison.OrdinalIgnoreCase) != 0)
				return false;

			// An empty root element is consumed and reported as false, which makes Load(bool) fall
			// back to the resource.
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return false;
			}

			reader.ReadStartElement ();

			// Each ShortcutTable.Load consumes its element through the end tag, so the loop
			// advances. It stops at the first element of another name.
			while (reader.IsStartElement ("ShortcutTable"))
			{
				ShortcutTable shortcutTable = new ShortcutTable(this, "");
				shortcutTable.Load (reader);

				((IList) this.shortcutTables).Add (shortcutTable);
			}
			// Linking happens only after every table has been read, because a parent context's
			// table may appear later in the document. Tables for contexts unknown to the manager
			// stay unlinked. If the inherited context has no table here, the link becomes null.
			foreach (ShortcutTable shortcutTable in this.shortcutTables)
			{
				IShortcutContext context = this.manager.Contexts [shortcutTable.ContextName];
				if (context == null)
					continue;

				if (null != context.InheritedContext)
					shortcutTable.InheritedTable = this.shortcutTables [context.InheritedContext.Name];
			}

			if (reader.NodeType == XmlNodeType.EndElement) 
				reader.ReadEndElement ();

			return true;
		}

        /// <summary>
        /// WriteStartDocument(false) emits standalone="no". Closing the writer in finally also
        /// closes the stream it wraps.
        /// </summary>
        public void Save(Stream stream, bool saveDefault)
		{
			System.Xml.XmlTextWriter xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
			try 
			{
				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.WriteStartDocument (false);

				SaveToXml (xmlWriter, saveDefault);

				xmlWriter.Flush ();
			}
			finally
			{
				xmlWriter.Close ();
			}
		}

		public void SaveToXml (XmlWriter writer, bool saveDefault)
		{
			writer.WriteStartElement ("KeyMapping");
			writer.WriteAttributeString ("Version", ShortcutManager.Version);
			// bool.ToString yields "True" or "False"; the readers compare case-insensitively, so
			// the value round-trips.
			writer.WriteAttributeString ("Default", saveDefault.ToString ());

		    // Tables are written in SortedList order of context name. Add throws if two tables
		    // share a context name.
		    SortedList tableList = new SortedList();
            for (int i = 0; i < this.shortcutTables.Count; i++ )
                tableList.Add(this.shortcutTables[i].ContextName, this.shortcutTables[i]);

		    foreach (ShortcutTable shortcutTable in tableList.Values)
				shortcutTable.Save (writer);

			writer.WriteEndElement ();
		}

        /// <summary>
        /// For each table of the other scheme, finds or creates the table of the same context here,
        /// then adds only entries that do not conflict, so existing bindings win.
        /// </summary>
        internal void Merge(ShortcutScheme scheme)
        {
            foreach (ShortcutTable table in scheme.shortcutTables)
            {
                ShortcutTable targetTable = this.shortcutTables.FindTable(table.ContextName);
                if (targetTable == null)
                    targetTable = (ShortcutTable) this.shortcutTables.Add(table.ContextName);

                targetTable.Merge(table);
            }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

		public string DisplayName
		{
			get { return displayName; }
			set { displayName = value; }
		}

        public IShortcutTableCollection ShortcutTables
        {
            get { return shortcutTables; }
        }

        /// <summary>
        /// Does nothing for an unregistered command. If an entry with exactly this key pair exists,
        /// it is replaced only when bound to a different command. Otherwise RemoveConflicts runs
        /// first: assigning Ctrl+K,Ctrl+C drops a plain Ctrl+K binding but keeps a Ctrl+K,Ctrl+D
        /// chord.
        /// </summary>
        public void AssignCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey)
        {
            ICommandService cs = ServiceManager.Commands;
            ICommand command = cs.FindCommand(commandName, commandGroup);
            if (command == null)
            	return;

            IShortcutTableEntry existingEntry = null;
            ShortcutTable table = this.shortcutTables[context];
            if (table == null)
                table = (ShortcutTable) this.shortcutTables.Add(context);
            else
                existingEntry = table.FindEntry(firstKey, secondKey);

            if (existingEntry != null)
            {
                if (existingEntry.Command != command)
                {
                    table.Remove(existingEntry);
                    table.Add(command, firstKey, secondKey);
                }
            }
            else
            {
                table.RemoveConflicts(firstKey, secondKey);
                table.Add(command, firstKey, secondKey);
            }
        }

        /// <summary>
        /// Removes the entry with this exact key pair only when it is bound to the given command;
        /// any other case changes nothing.
        /// </summary>
        public void RemoveCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey)
        {
            ICommandService cs = ServiceManager.Commands;
            ICommand command = cs.FindCommand(commandName, commandGroup);
			if (command == null)
				return;
            
			ShortcutTable table = this.shortcutTables[context];
            if (table != null)
            {
                IShortcutTableEntry existingEntry = table.FindEntry(firstKey, secondKey);
                if (existingEntry != null)
                    if (existingEntry.Command == command)
                        table.Remove(existingEntry);
            }
        }

        /// <summary>
        /// Gathers matches from every table of this scheme without following inheritance links.
        /// ShortcutTable.GetConflicts keeps the list sorted as it inserts.
        /// </summary>
        public IShortcutTableEntry[] GetConflicts(Shortcut firstKey, Shortcut secondKey)
        {
            ArrayList entries = new ArrayList();
            foreach (ShortcutTable shortcutTable in this.shortcutTables)
                shortcutTable.GetConflicts(entries, firstKey, secondKey, false);

            IShortcutTableEntry[] result = new IShortcutTableEntry[entries.Count];
            for (int i = 0; i < entries.Count; i++)
                result[i] = (IShortcutTableEntry) entries[i];

            return result;
        }

		/// <summary>
		/// Deletes and rewrites the scheme file, creating the folder when absent.
		/// </summary>
		internal void Save(bool saveDefault)
		{
            string outputFolder = Path.Combine(ServiceManager.Shell.ConfigFolder, "ShortcutSchemes");

            if (File.Exists(fileName))
				File.Delete(fileName);

			if (!Directory.Exists(outputFolder))
                Directory.CreateDirectory(outputFolder);

            Stream stream = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
			try
			{
				Save(stream, saveDefault);
				
                // The object casts force a reference comparison. Only when this scheme is the
                // manager's active one are the shortcut indexes of the contexts it has tables for
                // rebuilt.
                if ((System.Object) this.manager.ActiveScheme == (System.Object) this)
                {
                    foreach (IShortcutTable table in shortcutTables)
                    {
                        ShortcutContext context = this.manager.Contexts [table.ContextName] as ShortcutContext;
                        if (context != null)
                        	context.RebuildShortcutIndexes ();
                    }
                }
			}
			finally
			{
				stream.Close();
			}
		}

		public void Save()
		{
            Save(false);
        }

        public void SaveToXml(XmlWriter writer)
        {
            SaveToXml(writer, false);
        }

        /// <summary>
        /// Tries the user file first and returns when it parses (and, with loadDefault, is marked
        /// default). A file error is rethrown only when no resource name is set; otherwise it is
        /// traced and the resource is used. A false result also falls through to the resource.
        /// </summary>
        public void Load(bool loadDefault)
		{
			Stream stream = null;

			if (File.Exists(fileName))
			{
				try
				{
					stream = File.OpenRead(fileName);
					if (Load(stream, loadDefault))
					{
                        // A default-only load does not count as loaded from the user file.
                        this.loadedFromFile = !loadDefault;
						return;
					}
				}
				catch(Exception ex)
				{
				    if (this.resourceName == null) throw;
                    // otherwise ignore and use default schemes
					Tracer.WriteException(ex);
				}
				finally
				{
					if (stream != null)
                        stream.Close ();
				}
            }

		    try
		    {
				stream = OpenResourceStream();

				// The stream is null when the resource fields are unset, the assembly failed to
				// load or the resource is absent. The message names the resource when it is known.
				if (stream == null)
                    throw new InvalidOperationException(string.Format("Embedded resource{0} is corrupt", 
						resourceName != null ? " " + resourceName : ""));

				// The resource is read with loadDefault false, so its Default attribute is
				// ignored, and so is the boolean result.
				Load (stream, false);
                this.loadedFromFile = false;
                // Each attached scheme loads with loadDefault true and is merged in. A failure in
                // one is traced, and the rest are still processed.
                foreach (ShortcutScheme scheme in attachedSchemes)
                {
                	try
                	{
                		scheme.Load (true);
                		this.Merge (scheme);
                	}
                	catch(Exception ex)
                	{
                		Tracer.WriteException (ex);
                		// and go on
                	}
                }
            }
		    finally
		    {
				if (stream != null)
					stream.Close ();
		    }

		    // Only schemes with a display name and no file yet get a copy written, marked
		    // Default="true". An existing file that failed to load is left in place.
		    if (!string.IsNullOrEmpty(displayName) && !File.Exists(fileName))
                // first time used
                // save default scheme to user profile
                Save(true);
        }
        
		/// <summary>
		/// Attached schemes stay in the list; only their tables are emptied.
		/// </summary>
		public void Unload ()
		{
			shortcutTables.Clear ();
            foreach (ShortcutScheme scheme in attachedSchemes)
                scheme.shortcutTables.Clear();
        }

        /// <summary>
        /// Copies tables via ShortcutTable.Clone. Display order becomes -1, and attached schemes
        /// and resource settings are not carried over. Cloned tables keep the original table's
        /// scheme reference and get no inheritance link.
        /// </summary>
        public object Clone()
        {
            ShortcutScheme result = new ShortcutScheme(this.manager, name, displayName, -1, moduleId);
            IList destTableList = result.shortcutTables;
            foreach (ShortcutTable table in shortcutTables)
                destTableList.Add(table.Clone());

            return result;
        }
	}

	// ShortcutSchemeCollection class implementation
	internal class ShortcutSchemeCollection : CollectionBase, IShortcutSchemeCollection, ICollection, IEnumerable
	{
		// fields
		private ShortcutManager manager;

		// constructors
		public ShortcutSchemeCollection(ShortcutManager manager)
		{
			this.manager = manager;
		}

		// properties
		public IShortcutScheme this[string name]
		{
			get { return FindShortcutScheme (name); }
		}

		public IShortcutScheme this[int index]
		{
			get { return (IShortcutScheme) List[index]; }
		}

		/// <summary>
		/// A negative order becomes Int32.MaxValue, placing the scheme last. Insertion goes after
		/// every scheme whose DisplayOrder is not greater: with orders [1,5,5], adding 5 stops at
		/// index 3, so equal orders keep arrival order. A duplicate name throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		internal IShortcutScheme Add(string name, string displayName, int order)
		{
			if (order < 0) 
				order =  Int32.MaxValue;

			CheckSchemeExists (name);

            IShortcutScheme shortcutScheme = new ShortcutScheme(manager, name, displayName, order, Guid.Empty);

			// inserting according to display-order
			int i = 0;
			while (i < List.Count && order >= ((ShortcutScheme) List[i]).DisplayOrder)
				i++;

			List.Insert (i, shortcutScheme);

			return shortcutScheme;
		}

		// methods
		public IShortcutScheme Add(string name, string displayName)
		{
			return Add(name, displayName, -1);
		}

		/// <summary>
		/// Appends the clone at the end without display-order placement; its DisplayOrder is -1.
		/// </summary>
		public IShortcutScheme Add(string name, string displayName, IShortcutScheme originalScheme)
		{
			CheckSchemeExists (name);

			ShortcutScheme newScheme = (ShortcutScheme) ((ICloneable) originalScheme).Clone ();
			newScheme.Name = name;
			newScheme.DisplayName = displayName;
			
			List.Add (newScheme);

			return newScheme;
		}

		private void CheckSchemeExists(string name)
		{
			if (FindShortcutScheme (name) != null)
				throw new ArgumentOutOfRangeException ("name", name, "Specified keyboard mapping scheme already exists");
		}

		public void Remove(IShortcutScheme shortcutScheme)
		{
			int i = List.IndexOf (shortcutScheme); 
			if (i != -1)
				RemoveAt (i);
		}

		/// <summary>
		/// Linear search using string ==, which is ordinal and case-sensitive; the first match
		/// wins.
		/// </summary>
		private IShortcutScheme FindShortcutScheme(string schemeName)
		{
			IShortcutScheme scheme;
			
			for(int i = 0; i < this.Count; i++)
			{
				scheme = (IShortcutScheme) this.List[i];
				if (scheme.Name == schemeName) return scheme;
			}

			return null;
		}
		
	}

	// ShortcutTable class definition
	internal class ShortcutTable : CollectionBase, IShortcutTable, ICollection, IEnumerable
	{
		// fields
		private string contextName;
		/// <summary>
		/// Set by the owning scheme after loading. The setter stores null for any IShortcutTable
		/// that is not a ShortcutTable.
		/// </summary>
		private ShortcutTable inheritedTable;
		/// <summary>
		/// Maps each command to one of its entries in this table, initially the first one added.
		/// Remove re-points or drops the mapping, and FindEntry(ICommand) reads it.
		/// </summary>
		private Hashtable commands = new Hashtable ();
		private IShortcutScheme scheme;
		
		// constructors
		public ShortcutTable(IShortcutScheme scheme, string contextName)
		{
            this.scheme = scheme;
			this.contextName = contextName;
		}
		
		// properties
		public IShortcutTableEntry this[int index]
		{
			get	{ return (IShortcutTableEntry) List[index]; }
		}

		public string ContextName
		{
			get { return contextName; }
		}

        public IShortcutTable InheritedTable
        {
            get { return inheritedTable; }
            set { inheritedTable = value as ShortcutTable; }
        }

        public IShortcutScheme Scheme
        {
            get { return scheme; }
        }

        /// <summary>
        /// Both keys must match exactly, so a None second key matches only single-key entries.
        /// </summary>
        public IShortcutTableEntry FindEntry(Shortcut firstKey, Shortcut secondKey)
		{
			IShortcutTableEntry entry;

			for(int i = 0; i < this.Count; i++)
			{
				entry = this[i];

				if (entry.FirstKey == firstKey && entry.SecondKey == secondKey)
					return entry;
			}

		    return null;
		}

		public IShortcutTableEntry FindEntry(ICommand command)
		{
			return commands[command] as IShortcutTableEntry;
		}
            
		// methods
		public int Add(ICommand command, Shortcut firstKey, Shortcut secondKey)
		{
			return Add(new ShortcutTableEntry(command, firstKey, secondKey, this));
		}

		/// <summary>
		/// After removal, if another entry of the same command remains, the map points to it;
		/// otherwise the command leaves the map.
		/// </summary>
		public void Remove(IShortcutTableEntry entry)
		{
			int i = List.IndexOf(entry);
			if (i >= 0)
			{
				RemoveAt(i);
                IShortcutTableEntry anotherEntry = FindSecondEntry(entry.Command);
                if (anotherEntry == null)
                    commands.Remove(entry.Command);
                else
                    commands[anotherEntry.Command] = anotherEntry;
			}
		}
            
		/// <summary>
		/// An entry conflicts when its first key matches and the second keys are equal or either
		/// one is None. With a null list, it returns true at the first local match, and only this
		/// table's entries decide the result.
		/// </summary>
		public bool GetConflicts(ArrayList entries, Shortcut firstKey, Shortcut secondKey, bool includeInhetitance)
		{
			for(int i = 0; i < this.Count; i++)
			{
				IShortcutTableEntry entry = this[i];

                if (entry.FirstKey == firstKey && (entry.SecondKey == Shortcut.None || secondKey == Shortcut.None || entry.SecondKey == secondKey))
				{
                    if (entries == null)
                        return true;

                    // Insertion keeps the list ordered by ordinal Category+Name. For example, with
                    // "EditCopy" and "EditPaste" present, "EditCut" sorts after "EditCopy" ('o' <
                    // 'u') and breaks at "EditPaste" ('P' > 'C'), so it is inserted at index 1.
                    int j = 0;
				    for(; j < entries.Count; j++)
				    {
				        string comparedEntryCategory = ((IShortcutTableEntry) entries[j]).Command.Category + ((IShortcutTableEntry) entries[j]).Command.Name;
				        string entryCategory = entry.Command.Category + entry.Command.Name;

				        int compareResult = String.Compare(comparedEntryCategory, entryCategory, StringComparison.Ordinal);
				        
                        if (compareResult > 0)
				            // entryCategory < comparedEntryCategory
				            break;

                        // On a tie, only the first equal element is compared: the new entry goes
                        // after it when the existing entry's ToString sorts first, otherwise
                        // before it.
                        if (compareResult == 0)
				        {
				            if (string.Compare(((IShortcutTableEntry) entries[j]).ToString(), entry.ToString(), StringComparison.Ordinal) < 0)
				                j++;
				            break;
				        }
				    }

					entries.Insert(j, entry);
                }
			}

            // Inherited tables append into the same sorted list, recursing up the chain.
            if (includeInhetitance && inheritedTable != null)
                inheritedTable.GetConflicts(entries, firstKey, secondKey, includeInhetitance);

            return entries != null && entries.Count != 0;
		}

		/// <summary>
		/// Removes entries with the same first key where either second key is None; an identical
		/// two-key chord is not removed here. After a removal i stays put, because later entries
		/// shift down.
		/// </summary>
		public void RemoveConflicts(Shortcut firstKey, Shortcut secondKey)
		{
			int i = 0;

			while (i < Count)
			{
				if (this[i].FirstKey == firstKey && (this[i].SecondKey == Shortcut.None || secondKey == Shortcut.None))
					Remove(this[i]);
				else
					i++;
			}
		}
            
	    /// <summary>
	    /// Incoming entries that conflict with this table, ignoring inheritance, are skipped and
	    /// traced. Entries added earlier in the same loop count as existing.
	    /// </summary>
	    internal void Merge(ShortcutTable table)
		{
			foreach (ShortcutTableEntry entry in table)
				if (!GetConflicts (null, entry.FirstKey, entry.SecondKey, false))
					Add (entry.Command, entry.FirstKey, entry.SecondKey);
				else
					Tracer.WriteLine (string.Format(CultureInfo.CurrentCulture, "Shortcut entry \"{0}\" has conflicts.", entry.ToString()));
		}

		/// <summary>
		/// Copies entries into a new table of the same scheme and context; the inheritance link is
		/// not copied.
		/// </summary>
		public object Clone()
		{
            ShortcutTable result = new ShortcutTable(scheme, contextName);
            foreach(ShortcutTableEntry entry in this.List)
                result.Add(entry.Clone() as ShortcutTableEntry);

			return result;
		}

		// methods
		public void Load(XmlReader reader)
		{
            contextName = reader.GetAttribute("ContextName");
            if (contextName == null || contextName == "")
                throw new XmlException("Shortcut context name is missing.");

            reader.ReadStartElement ();

		    while (reader.IsStartElement ("Shortcut"))
			{
				ShortcutTableEntry entry = new ShortcutTableEntry(this);
				if (entry.Load (reader))
					Add (entry);
			}

            if (reader.NodeType == XmlNodeType.EndElement)
                reader.ReadEndElement ();
		}

		public void Save (XmlWriter writer)
		{
			writer.WriteStartElement ("ShortcutTable");
			writer.WriteAttributeString ("ContextName", contextName);

            SortedList sortedEntries = new SortedList();
			// sort shortcuts by command name
			foreach (ShortcutTableEntry entry in List)
                sortedEntries.Add(entry.Command.Name + "~" + entry.Command.Group + this.List.IndexOf(entry).ToString().PadLeft(3, '0'), entry);

            foreach (ShortcutTableEntry sortedEntry in sortedEntries.Values)
                sortedEntry.Save(writer);

			writer.WriteEndElement ();
		}
            
		// private section
		private int Add (ShortcutTableEntry entry)
		{
			if (!commands.ContainsKey (entry.Command))
                commands[entry.Command] = entry;

			return List.Add (entry);
		}

		/// <summary>
		/// Called after a removal, this finds another remaining entry of the command, in list
		/// order.
		/// </summary>
		private IShortcutTableEntry FindSecondEntry(ICommand command)
		{
			IShortcutTableEntry entry;

			for(int i = 0; i < this.Count; i++)
			{
			    entry = this[i];
			    if (entry.Command == command) return entry;
			}

			return null;
		}
	}

	// Shortcutable collection class implementation
	internal class ShortcutTableCollection : CollectionBase, IShortcutTableCollection, ICollection, IEnumerable
	{
		private ShortcutScheme scheme;
		
		// constructors
		public ShortcutTableCollection(ShortcutScheme scheme)
		{
            this.scheme = scheme;
		}

		// properties
		public ShortcutTable this[int index]
		{
			get { return (ShortcutTable) List[index]; }
		}

		public ShortcutTable this[string contextName]
		{
            get { return FindTable(contextName); }
		}

		IShortcutTable IShortcutTableCollection.this[int index]
		{
            get { return (IShortcutTable) List[index]; }
		}

		IShortcutTable IShortcutTableCollection.this[string contextName]
		{
            get { return FindTable(contextName); }
		}

		// methods
	    public IShortcutTable Add(string context)
		{
			// Throws ArgumentOutOfRangeException when a table for the context already exists, so
			// each context appears once through this path.
			IShortcutTable table = FindTable (context);
			if (table != null)
				throw new ArgumentOutOfRangeException("Shortcut table for the specified context already exists.");

			table = new ShortcutTable(this.scheme, context);
			List.Add(table);

			return table;
		}

		public void Remove(IShortcutTable table)
		{
			int i = List.IndexOf(table); 
			if (i >= 0)
				RemoveAt(i);
		}

		// private section
        internal ShortcutTable FindTable(string contextName)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].ContextName == contextName)
					return this[i];

			return null;
		}
	}
}
