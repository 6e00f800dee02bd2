using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Devart.Shell.Controls;
using Devart.Shell.Utils;

namespace Devart.Shell
{
	#region AbstractDocumentService class

	/// <summary>
	/// An abstract implementation of IDocumentService interface.
	/// </summary>
	abstract class AbstractDocumentService : CollectionBase, IDocumentService, ICacheable
	{
		#region Constants

		/// <summary>
		/// An extension that denotes a universal factory.
		/// </summary>
		protected const string AllFilesExtension = "*";

		/// <summary>
		/// An extension that denotes a factory that is not to be used to open files.
		/// </summary>
		protected const string NonFilesExtension = ".";
		#endregion

		#region Vars

		private string[] fileChangeButtons = new string[]
			{
				GlossaryRes.YesButton,
				GlossaryRes.YesToAllButton,
				GlossaryRes.NoButton,
				GlossaryRes.NoToAllButton
			};

		#endregion

		#region Instance Vars
		/// <summary>
		/// A collection of document factories.
		/// </summary>
		protected Hashtable documentFactories = new Hashtable();

		/// <summary>
		/// A collection of factories that can be used to open files based on their extensions.
		/// </summary>
		protected Hashtable factoriesByExtension = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

		/// <summary>
		/// An active document.
		/// </summary>
		protected IDocument activeDocument;
		/// <summary>
		/// An active document saved when the Update counter was not zero and the document cannot be activated immediately. 
		/// </summary>
		protected IDocument delayedActiveDocument;

		private bool initialized = false;

		private ArrayList fileEvents = new ArrayList();
		private ArrayList fileEventsSync = null;
		private bool busy = false;

		#endregion

		#region Methods (public)

		public virtual int Add(IDocument document)
		{
			return List.Add(document);
		}

		public virtual int Remove(IDocument document)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i] == document)
				{
					RemoveAt(i);
					return 0;
				}
			}
			return -1;
		}

		public abstract bool CloseDocument(IDocument document, SaveOptions saveOptions);

		public abstract bool CloseDocuments(System.Collections.ICollection documents, SaveOptions saveOptions);

		public abstract bool SaveDocument(IDocument document, SaveOptions saveOptions, string newFileName);

		public abstract bool SaveDocuments(System.Collections.ICollection documents, SaveOptions saveOptions);

		#endregion

		#region Methods (internal)

		/// <summary>
		/// Creates an extended Filter property value based on the filters of all registered factories.
		/// </summary>
		/// <param name="usageMask">Specifies filters usage.</param>
		/// <returns>The new Filter value.</returns>
		internal string GetOpenDialogFilter(FilterUsages usageMask)
		{
			string filter = String.Empty;
			int count = 0;

			string nonFilesFilter = null;
			// The NonFilesEditing bit is removed from the mask so the per-filter test below does
			// not require it. Filters carrying that bit have their patterns merged into one
			// generic entry instead.
			bool addNonFiles = (usageMask & FilterUsages.NonFilesEditing) == FilterUsages.NonFilesEditing;
			if (addNonFiles)
				usageMask = usageMask & ~FilterUsages.NonFilesEditing;

			SortedList<int, string> list = new SortedList<int, string>();
			foreach (DocumentFactoryInfo info in documentFactories.Values)
			{
				foreach (DialogFilter df in info.Filters)
				{
					// index is the position just after the first '|', or 0 when there is none.
					// Filters without a "description|pattern" separator are skipped entirely. For
					// "Text|*.txt", index is 5 and the pattern part is "*.txt".
					int index = df.Filter.IndexOf('|') + 1;
					if (index != 0)
					{
						// A filter is listed only if it has every bit of the mask, not just any of
						// them. Listed filters that share a DisplayPosition are joined into one
						// entry.
						if ((df.Usage & usageMask) == usageMask)
						{
							if (list.ContainsKey(df.DisplayPosition))
								list[df.DisplayPosition] += "|" + df.Filter;
							else
								list.Add(df.DisplayPosition, df.Filter);
						}

						if (addNonFiles && (df.Usage & FilterUsages.NonFilesEditing) == FilterUsages.NonFilesEditing)
						{
							if (nonFilesFilter == null)
								nonFilesFilter = GlossaryRes.GenericFileFilter + "|";
							else
								nonFilesFilter += ";";
							nonFilesFilter += df.Filter.Substring(index);
						}
					}
				}
			}

			foreach (string curFilter in list.Values)
			{
				if (count > 0)
					filter += "|";
				filter += curFilter;
				count++;
			}

			if ((usageMask & FilterUsages.AnyFileAllowed) != FilterUsages.AnyFileAllowed)
			{
				if (count > 0)
					filter += "|";
				filter += GlossaryRes.AnyFileFilter;
			}

			IProjectService projects = ServiceManager.IsServiceRegistered<IProjectService>() ? ServiceManager.Projects : null;
			if (projects != null && (usageMask & FilterUsages.AnyFileAllowed) != FilterUsages.AnyFileAllowed)
			{
				string[] projectExtensions = projects.GetProjectExtensions(System.Guid.Empty);
				if (projectExtensions != null)
				{
					// Starting from the generic description rather than null makes sure the
					// combined entry exists, with a description, when only project extensions are
					// present. The trailing '|' test keeps a leading ';' off the first pattern.
					if (nonFilesFilter == null)
						nonFilesFilter = GlossaryRes.GenericFileFilter + "|";
					foreach (string extension in projectExtensions)
					{
						if (!nonFilesFilter.EndsWith("|"))
							nonFilesFilter += ";";
						nonFilesFilter += "*." + extension;
					}
				}
			}

			// The combined non-files/project entry is placed first, so it becomes the first filter
			// in the dialog string.
			if (nonFilesFilter != null)
				return nonFilesFilter + "|" + filter;

			return filter;
		}

		/// <summary>
		/// Opens a document in a corresponding editor and activates it.
		/// </summary>
		/// <param name="moniker">Moniker of the document to create</param>
		/// <param name="view">Actual view type of the resulting document.</param>
		/// <param name="factoryId">Identifier of the factory to use.</param>
		/// <param name="createNew">False to open an existing document; true to create a new one.</param>
		/// <param name="encoding">Encoding of the document to create.</param>
		/// <returns>IDocument instance that represents the created document.</returns>
		public virtual IDocument InternalCreateDocument(string moniker, ref string view, System.Guid factoryId, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, bool isModal)
		{
			IDocument document;

			// When duplicate monikers are disabled, an open document with the same moniker is
			// reused if the factory matches and the requested view is empty or exists. Otherwise
			// the user must agree to close it first; if they decline or the close fails, the
			// method returns null.
			document = FindDocument(moniker);
			if (document != null)
			{
				if (!ServiceManager.GetService<IShell>().InitParameters.Features.EnableDuplicateMonikers)
				{
					bool showQuestion = true;
					if (factoryId == System.Guid.Empty || factoryId == document.EditorFactoryId)
					{
						if (document.Window != null)
						{
							if (!string.IsNullOrEmpty(view))
							{
								string view2 = document.MapLogicalView(view);
								if (!string.IsNullOrEmpty(view2))
								{
									IDocumentView docView = document.Views[view2];
									if (docView != null)
									{
										document.Window.ActiveView = docView;
										showQuestion = false;
									}
								}
							}
							else
								showQuestion = false;
						}
					}

					if (showQuestion)
					{
						if (!ServiceManager.Messages.AskQuestion(null, String.Format(Devart.Shell.ShellSR.CloseAlreadyOpenDocument, moniker)))
							return null;
						if (!CloseDocument(document, SaveOptions.None))
							return null;
						document = null;
					}
					else
					{
						return document;
					}
				}
			}

			// An explicit factoryId bypasses extension lookup entirely and is the only factory
			// tried.
			IList<Guid> factories; 
			factories = InternalGetFactoryList(moniker, factoryId, false);

			if (factories == null || factories.Count == 0)
				return null;

			VerifyDocumentHierarchy(moniker, ref hierarchy, ref item);

			foreach (System.Guid curFactoryId in factories)
			{
				IDocumentFactory factory = GetFactory(curFactoryId);
				if (factory == null)
					continue;

				// OperationAbortedException stops the search over all remaining factories, and
				// GetFactory raises it itself when a factory cannot be resolved.
				// NotSupportedException only moves on to the next factory.
				try
				{
					document = factory.CreateDocument(moniker, ref view, createNew, encoding, hierarchy, item, isModal);
				}
				catch (OperationAbortedException)
				{
					break;
				}
				catch (NotSupportedException)
				{
				}
				if (document != null)
				{
					//
					// Updating IDocument.EditorFactoryId property if an Empty value have been returned by the factory.
					//

					if (document.EditorFactoryId == System.Guid.Empty)
						document.EditorFactoryId = curFactoryId;

					break;
				}
			}

			return document;
		}
		#endregion

		#region Methods (protected)
		/// <summary>
		/// Gets or sets the update counter. While it is not zero, the active document is not changed immediately.
		/// </summary>
		protected virtual int UpdateCount
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Subclasses must override this method to perform service initialization.
		/// </summary>
		protected virtual void Initialize()
		{
			ServiceManager.FileChange.FileChanged += OnFileChanged;
		}

		/// <summary>
		/// Called when a document is being added.
		/// </summary>
		/// <param name="index">Document index.</param>
		/// <param name="value">Document instance.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			IDocument document = (IDocument)value;

			// Only saved files are watched; new documents have no file on disk yet.
			// OnRemoveComplete applies the same test, so every AddFile is matched by a RemoveFile.
			if (document is IPersistFileFormat && !document.IsNew)
				ServiceManager.FileChange.AddFile(((IPersistFileFormat)document).FileName);

			// Notify external listeners

			try
			{
				if (DocumentAdded != null)
				{
					DocumentAdded(document);
				}
			}
			catch (System.Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}

		/// <summary>
		/// Called when a document is being removed.
		/// </summary>
		/// <param name="index">Document index.</param>
		/// <param name="value">Document instance.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			IDocument document = (IDocument)value;

			// Notifies external listeners

			OnDocumentClosed(document);

			// The active document and window are cleared only when the last document closes.
			// Otherwise the active document is left for callers to reassign.
			if (Count == 0)
			{
				ActiveDocument = null;
				if (ServiceManager.Windows.ActiveWindow == document.Window)
					ServiceManager.Windows.ActiveWindow = null;
			}

			IPropertyBrowserService browserService = ServiceManager.TryGetService<IPropertyBrowserService>();
			if (browserService != null)
				browserService.UpdateSelectedObject(false);

			if (document is IPersistFileFormat && !document.IsNew)
				ServiceManager.FileChange.RemoveFile(((IPersistFileFormat)document).FileName);
		}

		/// <summary>
		/// Safely assigns a new value to activeDocument instance variable.
		/// </summary>
		/// <param name="value">New value.</param>
		protected void SetActiveDocument(IDocument value)
		{
			if (activeDocument != value)
			{
				IDocument oldDocument = activeDocument;

				activeDocument = value;

				if (oldDocument != null)
					OnDocumentDeactivated(oldDocument);
				if (activeDocument != null)
					OnDocumentActivated(activeDocument);

				// Any pending delayed activation is discarded once a real change happens.
				// Deactivated is raised before Activated, and ActiveDocumentChanged comes last.
				delayedActiveDocument = null;

				OnActiveDocumentChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Retrieves a factory instance with the given ID.
		/// </summary>
		/// <param name="factoryId">Identifier of the factory instance</param>
		/// <returns>Factory instance</returns>
		public IDocumentFactory GetFactory(System.Guid factoryId)
		{
			DocumentFactoryInfo factoryInfo = documentFactories[factoryId] as DocumentFactoryInfo;
			if (factoryInfo == null)
				return null;
			if (factoryInfo.Factory == null)
			{
				// The factory is resolved lazily: first by loading its module, then from the
				// module's services, then from the global services. The result is cached in
				// factoryInfo.Factory, so later calls skip the lookup.
				IModule module = ServiceManager.Modules.LoadModule(factoryInfo.ModuleId);

				// If the module was successfully loaded and registered its factories, quite possible that
				// it registered this particular factory

				if (factoryInfo.Factory == null && module != null)
					factoryInfo.Factory = module.GetService(factoryId) as IDocumentFactory;

				// If none of the registered modules set the factory instance, try the services collection.

				if (factoryInfo.Factory == null)
					factoryInfo.Factory = ServiceManager.GetService(factoryId) as IDocumentFactory;

				// If we still have no factory instance, we are in a pretty bad shape.

				if (factoryInfo.Factory == null)
					throw new OperationAbortedException();
			}

			return factoryInfo.Factory;
		}

		/// <summary>
		/// Override this method to support edit hierarchies.
		/// </summary>
		protected virtual void VerifyDocumentHierarchy(string moniker, ref IHierarchy hierarchy, ref INode item)
		{
		}

		internal DocumentFactoryInfo GetFactoryInfo(System.Guid factoryId)
		{
			return documentFactories[factoryId] as DocumentFactoryInfo;
		}
		#endregion

		#region Working with registry and cache
		/// <summary>
		/// Returns factory list for the specified file name.
		/// </summary>
		/// <param name="moniker">File name to return factory list for.</param>
		/// <returns>Factory list, sorted by the priorities (factory, which will be placed at the first place, will
		/// be used first).</returns>
		public IList<Guid> GetFactoryList(string moniker, bool excludeUniversalFactories)
		{
			bool isFileName = false;
			ArrayList factories = null;

			//
			// If not, let's try factories registered for specific extensions.
			//

			string extension = string.Empty;

			// A moniker ending in ")" is not treated as a file, so it is served by factories
			// registered for the "." extension.
			if (!string.IsNullOrEmpty(moniker) && IsFileDocument(moniker))
			{
				try
				{
					string tmpFileName = Path.GetFileName(moniker);
					// A name with invalid characters keeps an empty extension but still counts as
					// a file name. It then gets only factories registered under "" plus universal
					// ones.
					if (tmpFileName.IndexOfAny(Constants.InvalidCharacters) < 0)
						extension = Path.GetExtension(tmpFileName).TrimStart(new char[] { '.' });
					isFileName = true;
				}
				catch
				{
				}
			}

			//
			// If we have no regular file name, try factories registered for the special uncommon file extension.
			//

			if (!isFileName)
			{
				factories = factoriesByExtension[NonFilesExtension] as ArrayList;
			}
			//
			// If still no one to open this file, try universal factories.
			//
			else
			{
				// In this case it is comfortable to make the local list mutable, thus we need another ArrayList instance.
				factories = new ArrayList();

				ArrayList generalFactories;
				generalFactories = factoriesByExtension[extension] as ArrayList;
				if (generalFactories != null)
					factories.AddRange(generalFactories);

				// Specific-extension factories are added before universal ("*") ones, but the sort
				// below merges them by priority. A universal factory with a lower number still
				// comes first.
				if (!excludeUniversalFactories)
				{
					generalFactories = factoriesByExtension[AllFilesExtension] as ArrayList;
					if (generalFactories != null)
						factories.AddRange(generalFactories);
				}
			}

			//
			// Now, if something has been found, let's sort it by priority
			// and return a generic list of the factory IDs.
			//

			if (factories != null && factories.Count > 0)
			{
				// ArrayList.Sort is not stable, so factories with equal priority may come out in
				// any order. The order built by AddFactoryExtension holds only for distinct
				// priorities.
				factories.Sort(new FactoryComparer());
				IList<Guid> result = new List<Guid>();
				foreach (FactoryIdWithPriority fp in factories)
					result.Add(fp.FactoryId);
				return result;
			}

			return null;
		}

		private IList<Guid> InternalGetFactoryList(string moniker, System.Guid factoryId, bool excludeUniversalFactories)
		{
			if (factoryId != Guid.Empty)
			{
				List<Guid> result = new List<Guid>();
				result.Add(factoryId);
				return result;
			}
			else
				return GetFactoryList(moniker, excludeUniversalFactories);
		}

		/// <summary>
		/// Loads document factory information from registry.
		/// </summary>
		private void LoadRegistryInfo()
		{
			RegistryKey editorsKey = null;
			try
			{
				editorsKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Editors", false);
			}
			catch (Exception ex)
			{
				Devart.Shell.Utils.Tracer.WriteException(ex);
			}
			if (editorsKey == null)
				return;

			//
			// Getting list of registered factories.
			//

			string[] editors = null;
			try
			{
				editors = editorsKey.GetSubKeyNames();
			}
			catch (Exception ex)
			{
				Devart.Shell.Utils.Tracer.WriteException(ex);
			}
			try
			{
				if (editors != null)
					foreach (String factoryIdString in editors)
					{
						System.Guid factoryId = Guid.Empty;

						try
						{
							factoryId = new Guid(factoryIdString);
						}
						catch (Exception ex)
						{
							Devart.Shell.Utils.Tracer.WriteException(ex);
						}

						if (factoryId == Guid.Empty)
							continue;

						RegistryKey factoryKey = null;

						try
						{
							factoryKey = editorsKey.OpenSubKey(factoryIdString, false);
						}
						catch (Exception ex)
						{
							Devart.Shell.Utils.Tracer.WriteException(ex);
						}

						if (factoryKey != null)
						{
							try
							{
								System.Guid moduleId = Guid.Empty;

								try
								{
									moduleId = new Guid(factoryKey.GetValue("Module", null) as String);
								}
								catch (Exception ex)
								{
									Devart.Shell.Utils.Tracer.WriteException(ex);
								}

								// Factories whose module is missing or not registered with the
								// host are skipped. No record is kept for them.
								if (moduleId == Guid.Empty || !ServiceManager.Modules.IsModuleRegistered(moduleId))
									continue;

								string name, localizedName;
								name = factoryKey.GetValue(null, null) as string;
								localizedName = Devart.Shell.Utils.MiscUtils.GetStringResource(factoryKey, "Name", name);

								DocumentFactoryInfo info = new DocumentFactoryInfo(name, localizedName, factoryId, moduleId);
								documentFactories[factoryId] = info;

								//
								// Getting the list of extensions the factory can handle and priorities for every extension.
								//

								RegistryKey extensionsKey = null;
								try
								{
									extensionsKey = factoryKey.OpenSubKey("Extensions", false);
								}
								catch (Exception ex)
								{
									Devart.Shell.Utils.Tracer.WriteException(ex);
								}

								if (extensionsKey != null)
								{
									try
									{
										string[] extensions = null;
										try
										{
											extensions = extensionsKey.GetValueNames();
										}
										catch (Exception ex)
										{
											Devart.Shell.Utils.Tracer.WriteException(ex);
										}

										if (extensions != null)
											foreach (string extension in extensions)
											{
												// A missing or non-integer priority falls back to
												// int.MaxValue, which puts that extension's factory
												// last.
												int priority = int.MaxValue;
												try
												{
													priority = (int)extensionsKey.GetValue(extension, priority);
												}
												catch
												{
												}
												info.AddExtension(extension, priority);
											}
									}
									finally
									{
										extensionsKey.Close();
									}
								}

								//
								// Getting list of filters.
								//

								RegistryKey filtersKey = null;
								try
								{
									filtersKey = factoryKey.OpenSubKey("Filters", false);
								}
								catch (Exception ex)
								{
									Devart.Shell.Utils.Tracer.WriteException(ex);
								}

								if (filtersKey != null)
								{
									try
									{
										string[] filters = null; 
										try
										{
											filters = filtersKey.GetSubKeyNames();
										}
										catch (Exception ex)
										{
											Devart.Shell.Utils.Tracer.WriteException(ex);
										}

										if (filters != null)
											foreach (string extension in filters)
											{
												RegistryKey curFilterKey = null;
												try
												{
													curFilterKey = filtersKey.OpenSubKey(extension, false);
												}
												catch (Exception ex)
												{
													Devart.Shell.Utils.Tracer.WriteException(ex);
												}
												if (curFilterKey != null)
												{
													try
													{
														string displayName = Devart.Shell.Utils.MiscUtils.GetStringResource(curFilterKey, "Filter", null);
														if (!String.IsNullOrEmpty(displayName))
														{
															int displayPos = int.MaxValue;
															int usage = (int)0;
															try
															{
																displayPos = (int)curFilterKey.GetValue("DisplayPriority", displayPos);
															}
															catch
															{
															}
															try
															{
																usage = (int)curFilterKey.GetValue("Usage", usage);
															}
															catch
															{
															}

															info.AddFilter(displayName, displayPos, (FilterUsages)usage);
														}

													}
													finally
													{
														curFilterKey.Close();
													}
												}
											}
									}
									finally
									{
										filtersKey.Close();
									}
								}
							}
							finally
							{
								factoryKey.Close();
							}
						}
					}
			}
			finally
			{
				editorsKey.Close();
			}
		}
		/// <summary>
		/// Adds a new factory information to the collections of factories.
		/// </summary>
		/// <param name="info">Factory information.</param>
		private void AddFactoryInfo(DocumentFactoryInfo info)
		{
			//
			// This factory refers to a document editing module;
			// if this module is explicitly disabled by host application,
			// the factory cannot be added at all.
			//

			if (info.ModuleId != Guid.Empty)
				if (!ServiceManager.Modules.IsModuleRegistered(info.ModuleId))
					return;

			//
			// Adding factory info to the collection.
			//

			if (documentFactories[info.FactoryId] != null)
				throw new ArgumentException("Another factory with the same ID is already registered.");
			else
				documentFactories.Add(info.FactoryId, info);

			//
			// Adding info on every factory-extension pair to the collection.
			//

			foreach (FactoryExtension fe in info.Extensions)
			{
				// Keys are lowercased here, although factoriesByExtension already compares keys
				// without regard to case.
				string extension = fe.Extension.ToLower();
				ArrayList factories = factoriesByExtension[extension] as ArrayList;
				if (factories == null)
					factoriesByExtension.Add(extension, factories = new ArrayList());

				AddFactoryExtension(factories, info.FactoryId, fe.Priority);
			}
		}

		/// <summary>
		/// Adds a new extension record to the list of extensions.
		/// </summary>
		/// <param name="list">List of extensions to initialize.</param>
		/// <param name="factoryId">ID of the factory that registered the extension.</param>
		/// <param name="extPriority">Extension registration priority.</param>
		private void AddFactoryExtension(ArrayList list, System.Guid factoryId, int extPriority)
		{
			int i = 0;
			// Strict '>' inserts before the first entry of equal priority, so a later registration
			// with the same priority goes ahead of earlier ones. This is the opposite tie rule
			// from DocumentFactoryInfo.AddFilter.
			for (; i < list.Count && extPriority > ((FactoryIdWithPriority)list[i]).Priority; i++) ;
			list.Insert(i, new FactoryIdWithPriority(factoryId, extPriority));
		}

		/// <summary>
		/// Deallocates factory objects.
		/// </summary>
		public void DiscardLoadedData()
		{
			foreach (DocumentFactoryInfo info in documentFactories.Values)
				if (info.Factory is IDisposable)
					((IDisposable)info.Factory).Dispose();

			documentFactories.Clear();
			factoriesByExtension.Clear();
		}

		/// <summary>
		/// Initializes service from the cache stream.
		/// </summary>
		/// <param name="stream">Cache stream.</param>
		public void LoadFromCache(Stream stream)
		{
			int valueCount;

			valueCount = StreamHelper.ReadInt(stream);

			for (int i = 0; i < valueCount; i++)
			{
				System.Guid factoryId = StreamHelper.ReadGuid(stream);
				System.Guid moduleId = StreamHelper.ReadGuid(stream);
				string name = StreamHelper.ReadString(stream);
				string localizedName = StreamHelper.ReadString(stream);
				DocumentFactoryInfo info = new DocumentFactoryInfo(name, localizedName, factoryId, moduleId);

				int j;

				//
				// Loading factory extensions.
				//

				int extCount = StreamHelper.ReadInt(stream);
				for (j = 0; j < extCount; j++)
				{
					string ext = StreamHelper.ReadString(stream);
					int priority = StreamHelper.ReadInt(stream);
					info.AddExtension(ext, priority);
				}

				//
				// Loading dialog filters.
				//

				int dfCount = StreamHelper.ReadInt(stream);
				for (j = 0; j < dfCount; j++)
				{
					string filter = StreamHelper.ReadString(stream);
					int pos = StreamHelper.ReadInt(stream);
					FilterUsages usage = (FilterUsages)StreamHelper.ReadInt(stream);
					info.AddFilter(filter, pos, usage);
				}

				AddFactoryInfo(info);
			}
			// Initialize, which subscribes to file-change events, runs only on the first cache
			// load. Later reloads do not subscribe a second time.
			if (!initialized)
			{
				initialized = true;
				Initialize();
			}
		}

		/// <summary>
		/// Writes the shell-wide list of factories to the cache stream. If not registered in system registry, no information is stored.
		/// </summary>
		/// <param name="stream">Cache stream.</param>
		public void SaveToCache(Stream stream)
		{
			// The cache is written from the current registry contents merged over what is already
			// loaded. The field order must match LoadFromCache exactly: IDs, names, extension
			// pairs, then filter triples.
			LoadRegistryInfo();

			ICollection factories = documentFactories.Values;
			StreamHelper.WriteInt(stream, factories.Count);
			foreach (DocumentFactoryInfo factory in documentFactories.Values)
			{
				StreamHelper.WriteGuid(stream, factory.FactoryId);
				StreamHelper.WriteGuid(stream, factory.ModuleId);
				StreamHelper.WriteString(stream, factory.Name);
				StreamHelper.WriteString(stream, factory.LocalizedName);

				StreamHelper.WriteInt(stream, factory.Extensions.Count);
				foreach (FactoryExtension fe in factory.Extensions)
				{
					StreamHelper.WriteString(stream, fe.Extension);
					StreamHelper.WriteInt(stream, fe.Priority);
				}

				StreamHelper.WriteInt(stream, factory.Filters.Count);
				foreach (DialogFilter df in factory.Filters)
				{
					StreamHelper.WriteString(stream, df.Filter);
					StreamHelper.WriteInt(stream, df.DisplayPosition);
					StreamHelper.WriteInt(stream, (int)df.Usage);
				}
			}
		}
		#endregion

		#region Document Service Members
		#region Events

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

		/// <summary>
		/// Override this method to handle the <see cref="ActiveDocumentChanged"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnActiveDocumentChanged(EventArgs e)
		{
			if (ActiveDocumentChanged != null)
				ActiveDocumentChanged(this, e);
		}

		/// <summary>
		/// Override this method to handle the <see cref="DocumentActivated"/> event.
		/// </summary>
		/// <param name="document">Document that has been activated.</param>
		protected virtual void OnDocumentActivated(IDocument document)
		{
			if (DocumentActivated != null)
				DocumentActivated(document);
		}

		/// <summary>
		/// Calls any attached handlers <see cref="DocumentClosing"/> to potentially allow the closing to be aborted. 
		/// </summary>
		/// <param name="document">Document that will be closed.</param>
		internal bool OnDocumentClosing(IDocument document)
		{
			bool cancel = false;
			if (DocumentClosing != null)
				DocumentClosing(document, ref cancel);
			return cancel;
		}

		/// <summary>
		/// Override this method to handle the <see cref="DocumentClosed"/> event.
		/// </summary>
		/// <param name="document">Document that has been closed.</param>
		protected virtual void OnDocumentClosed(IDocument document)
		{
			if (DocumentClosed != null)
				DocumentClosed(document);
		}

		/// <summary>
		/// Override this method to handle the <see cref="DocumentDeactivated"/> event.
		/// </summary>
		/// <param name="document">Document that has been deactivated.</param>
		protected virtual void OnDocumentDeactivated(IDocument document)
		{
			if (DocumentDeactivated != null)
				DocumentDeactivated(document);
		}

		/// <summary>
		/// Calls any attached handlers to <see cref="DocumentSaving"/> to potentially allow the save operation to be aborted.
		/// </summary>
		/// <param name="document">Document that should be saved.</param>
		/// <param name="saveOptions">Save options that have to be applied in saving.</param>
		/// <param name="targetMoniker">If autosaving, contains suggested name and path.</param>
		protected virtual bool OnDocumentSaving(IDocument document, ref SaveOptions saveOptions, ref string targetMoniker)
		{
			bool cancel = false;
			if (DocumentSaving != null)
			{
				Delegate[] delegates = DocumentSaving.GetInvocationList();
				// Handlers run one by one, and the first one to set cancel stops the rest. Later
				// handlers also see saveOptions and targetMoniker as changed by earlier ones.
				foreach (DocumentSavingEventHandler handler in delegates)
				{
					handler(document, ref saveOptions, ref targetMoniker, ref cancel);
					if (cancel) break;
				}
			}
			return cancel;
		}

		/// <summary>
		/// Override this method to handle the <see cref="DocumentSaved"/> event.
		/// </summary>
		/// <param name="document">Document that has been saved.</param>
		internal virtual void OnDocumentSaved(IDocument document, string oldMoniker)
		{
			if (DocumentSaved != null)
				DocumentSaved(document, oldMoniker);
		}

		/// <summary>
		/// Override this method to handle the <see cref="DocumentChanged"/> event.
		/// </summary>
		/// <param name="document">Document that has been altered.</param>
		protected virtual void OnDocumentChanged(IDocument document)
		{
			if (DocumentChanged != null)
				DocumentChanged(document);
		}

		/// <summary>
		/// Override this method to handle the <see cref="DocumentReloaded"/> event.
		/// </summary>
		/// <param name="document">Document that has been reloaded.</param>
		protected virtual void OnDocumentReloaded(IDocument document)
		{
			IHierarchy documentHierarchy = null;
			INode documentItem = null;
			// The hierarchy and item are recomputed from scratch, with null starting values,
			// before listeners are told of the reload.
			VerifyDocumentHierarchy(document.Moniker, ref documentHierarchy, ref documentItem);
			document.Hierarchy = documentHierarchy;
			document.Item = documentItem;

			if (DocumentReloaded != null)
				DocumentReloaded(document);
		}

		#endregion

		#region Methods (public)

		/// <summary>
		/// Gets the document at the specified index.
		/// </summary>
		public virtual IDocument this[int index]
		{
			get
			{
				return (IDocument)List[index];
			}
		}

		/// <summary>
		/// Gets an active document or sets it as an active one.
		/// </summary>
		public virtual IDocument ActiveDocument
		{
			get
			{
				return activeDocument;
			}
			set
			{
				// While UpdateCount is positive, the request is only remembered in
				// delayedActiveDocument and no events are raised. This base class always returns
				// 0, so only a subclass can make the delay happen.
				if (UpdateCount > 0)
				{
					delayedActiveDocument = value;
					return;
				}

				SetActiveDocument(value);
			}
		}

		public bool IsDocumentViewSupported(Guid factoryId, string moniker, string documentView)
		{
			IDocumentFactory factory = GetFactory(factoryId);
			return factory != null && factory.IsDocumentViewSupported(moniker, documentView);
		}

		/// <summary>
		/// Returns the list of dialog filters for the factory.
		/// </summary>
		/// <param name="factoryId">Filters for this factory are to be returned.</param>
		/// <param name="usageMask">Specifies filters usage.</param>
		/// <returns>The factory's Filter property value.</returns>
		public virtual System.Collections.ICollection GetFactoryDialogFilters(Guid factoryId, FilterUsages usageMask)
		{
			DocumentFactoryInfo info = documentFactories[factoryId] as DocumentFactoryInfo;
			if (info == null)
				return null;

			ArrayList presults = new ArrayList();
			foreach (DialogFilter df in info.Filters)
			{
				if ((df.Usage & usageMask) != 0)
					presults.Add(df.Filter);
			}
			return presults;
		}

		/// <summary>
		/// Retrieves the name of the document factory with the specified ID.
		/// </summary>
		/// <param name="factoryId">If of the factory instance.</param>
		/// <returns>The name of the factory</returns>
		public virtual string GetFactoryName(System.Guid factoryId)
		{
			DocumentFactoryInfo info = documentFactories[factoryId] as DocumentFactoryInfo;
			if (info == null)
				return null;
			string result = info.LocalizedName;
			if (String.IsNullOrEmpty(result))
				result = info.Name;
			if (result == null)
				result = String.Empty;
			return result;
		}

		/// <summary>
		/// Returns the ID of the module the document factory was registered with.
		/// </summary>
		/// <param name="factoryId">If of the factory instance.</param>
		/// <returns>The ID of the module</returns>
		public System.Guid GetFactoryModuleId(System.Guid factoryId)
		{
			DocumentFactoryInfo info = documentFactories[factoryId] as DocumentFactoryInfo;
			if (info == null)
				return Guid.Empty;
			return info.ModuleId;
		}

		public IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item)
		{
			return CreateDocument(moniker, view, factoryId, createNew, encoding, hierarchy, item, false);
		}

		public IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, bool isModal)
		{
			string view_ = view;
			IDocument document = InternalCreateDocument(moniker, ref view_, factoryId, createNew, encoding, hierarchy, item, isModal);

			return document;
		}

		public IDocument FindDocument(string moniker)
		{
			if (moniker == null || moniker == String.Empty)
				return null;

			foreach (IDocument document in List)
			{
				if (MiscUtils.CompareMonikers(moniker, document.Moniker))
					return document;
				if (document.IsNew && MiscUtils.CompareMonikers(document.Name, moniker, false))
					return document;
			}

			return null;
		}

		public bool IsFileDocument(string moniker)
		{
			// Any moniker that does not end in ")" counts as a file; moniker must not be null.
			return !moniker.EndsWith(")");
		}

		/// <summary>
		/// Register a factory instance. Required for the cases when the factory instance should be created by the user code.
		/// </summary>
		/// <param name="factoryId">ID of the factory instance</param>
		/// <param name="factory">Factory instance</param>
		public void RegisterDocumentFactory(Guid factoryId, IDocumentFactory factory)
		{
			if (factoryId == Guid.Empty)
				throw new ArgumentException("Invalid factory ID.");

			if (factory == null)
				throw new ArgumentException("Factory cannot be null.");

			DocumentFactoryInfo info = documentFactories[factoryId] as DocumentFactoryInfo;
			if (info == null)
			{
				// Added with an empty module ID, so AddFactoryInfo skips the module-registration
				// check. The record has no extensions until others are registered for it.
				info = new DocumentFactoryInfo(null, null, factoryId, Guid.Empty);
				AddFactoryInfo(info);
			}

			if (info.Factory != null)
				throw new Exception("Factory instance is already set and cannot be overwritten.");

			info.Factory = factory;
		}

		/// <summary>
		/// Notifies the <see cref="DocumentService"/> that the document contents has been changed programmatically.
		/// </summary>
		/// <param name="document"><see cref="IDocument"/> that has been changed.</param>
		/// <param name="reloaded">
		/// If True, indicates that the document has been reloaded. Otherwise, indicates that the document has been changed.
		/// </param>
		public void NotifyDocumentChanged(IDocument document, bool reloaded)
		{
			if (!InnerList.Contains(document))
				return;
			if (reloaded)
				OnDocumentReloaded(document);
			else
				OnDocumentChanged(document);
		}
		#endregion

		#region Methods (internal)

		public virtual void Unload()
		{
			IFileChangeService fileChangeService = ServiceManager.TryGetService<IFileChangeService>();
			if (fileChangeService != null)
				fileChangeService.FileChanged -= OnFileChanged;
		}
		#endregion

		#endregion

		#region FileSystemWatcher handling
		private void OnFileChanged(object sender, FileSystemEventArgs e)
		{
			bool any = false;
			foreach (IDocument document in this)
				if (string.Compare(Path.GetFullPath(document.Moniker), e.FullPath, true) == 0)
				{
					any = true;
					break;
				}

			// Our job here is to intercept events on the documents only,
			// ignoring changes anywhere else.

			if (!any)
				return;

			// Add a new event to the queue

			this.fileEvents.Add(e);
			// Re-entrant calls, for example while the reload prompt pumps messages, only queue
			// their event. The running loop drains it, so one prompt sequence handles a burst of
			// changes.
			if (busy)
				return;
			try
			{
				busy = true;
				if (fileEventsSync == null)
					fileEventsSync = ArrayList.Synchronized(fileEvents);

				// mode is the button index chosen in the prompt: 0 Yes, 1 Yes to All, 2 No, 3 No
				// to All. After Yes to All, later events reload without asking; after No to All,
				// they are dropped. The chosen index is also the next prompt's default.
				int mode = 0;

				while (fileEventsSync.Count > 0)
				{
					try
					{
						FileSystemEventArgs te = (FileSystemEventArgs)fileEventsSync[0];
						// The finally block still removes the head entry, so 'continue' moves on
						// to the next event instead of looping forever.
						if (te == null)
							continue;

						switch (mode)
						{
							// operating mode:
							//  0 - asking while name unique
							//  1 - reload permanently while name unique
							//  2 - asking while n events with equal names and types
							//  3 - silent skipping of events with equal names and types

							case -1:
								continue;

							case 0:
							case 2:
								mode = AskFileEnvent(te.FullPath, mode);
								if (mode == 0 || mode == 1)
									ReloadByFileEvent(te.FullPath);
								continue;


							case 1:
								ReloadByFileEvent(te.FullPath);
								continue;

							case 3:
								continue;
						}
					}
					finally
					{
						// Removing the head in finally makes sure each queued event is consumed
						// exactly once, even when the prompt or the reload throws.
						fileEventsSync.RemoveAt(0);
					}
				}
			}
			catch (Exception)
			{
				// Just do nothing; if we offend anyone,
				// we shamelessly apologise.
				return;
			}
			finally
			{
				busy = false;
			}
		}

		private int AskFileEnvent(string fileName, int defaultIndex)
		{
			StringBuilder sb = new StringBuilder(fileName);
			sb.Append(Environment.NewLine).Append(Environment.NewLine);
			sb.Append(ShellSR.OutsideEditorFileModification);
			sb.Append(Environment.NewLine);
			sb.Append(ShellSR.ReloadQuestion);

			// The last argument, 2, is the button index used when the dialog is cancelled; that is
			// No.
			return ServiceManager.Messages.ShowCustomMessage(null, sb.ToString(), null,
				fileChangeButtons, defaultIndex, 2, MessageBoxIcon.Question);
		}

		private void ReloadByFileEvent(string fileName)
		{
			for (int i = 0; i < Count; i++)
			{
				IPersistFileFormat document = this[i] as IPersistFileFormat;
				// Every open document backed by this path is reloaded, not just the first one. One
				// document's reload failure is reported without stopping the others.
				if (document != null && String.Compare(Path.GetFullPath(document.FileName), fileName, true) == 0)
					try
					{
						// Reload new changes
						((IDocument)document).Reload(document.FileName);
					}
					catch (Exception e)
					{
						ServiceManager.HandleException(this, e);
					}
			}
		}
		#endregion
	}
	#endregion
}
