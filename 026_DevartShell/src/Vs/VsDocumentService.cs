/*
 * Tracks the documents open in the shell and handles creating, saving and closing them. Documents
 * that are not in any project are placed as items of an invisible default project, which is built
 * in Initialize; Initialize must therefore run before the hierarchy form of AddDocument. Closing
 * builds a list of save items, may ask the user which to save, closes each window frame with
 * matching flags and then removes the document. Saving goes one of two ways: non-file and virtual
 * documents save themselves, while file-based documents go through the shell's save-to-file call
 * and have their running-document-table entry renamed. New documents get a unique generated name
 * and an empty file reserved on disk, and temporary files are deleted when a new document closes
 * and when the service unloads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.VisualStudio.Shell.Interop;
using VSConstants = Microsoft.VisualStudio.VSConstants;
using System.Collections;
using System.Reflection;
using Devart.Shell.Utils;
using System.IO;
using Devart.Shell.Controls;
using System.Windows.Forms;

namespace Devart.Shell.Vs
{
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;

	#region IVsDocumentService implemetation

	internal class VsDocumentService : DocumentService, IVsDocumentService
	{
		#region Constructor

		public VsDocumentService(IVsServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
			// Maps a lowercase extension to the NewDocData that numbers default names for new
			// documents of that extension.
			newDocTable = new Hashtable();
		}

        protected override void Initialize()
        {
            base.Initialize();
		    // The invisible project needs the service provider, so it is built here rather than in
		    // the constructor.
		    defaultProject = new VsInvisibleProject(serviceProvider);
		    openDocument = serviceProvider.GetService(typeof(SVsUIShellOpenDocument).GUID) as IVsUIShellOpenDocument;
        }
		#endregion

		#region GeneralUtil
		/// <summary>
		/// A document counts as file-based when it implements IPersistFileFormat; null gives false.
		/// </summary>
		public static bool IsDocumentFileBased(IDocument document)
		{
			if (document != null && document is IPersistFileFormat)
				return true;
			return false;
		}

		/// <summary>
		/// Sets IsNew through reflection on the runtime type, because the property is set from
		/// outside the interface. A type without an IsNew property is left unchanged.
		/// </summary>
		internal static void SetDocumentNewFlag(IDocument document)
		{
			PropertyInfo p = document.GetType().GetProperty("IsNew");
			if (p != null)
				p.SetValue(document, true, null);
		}

		/// <summary>
		/// Places the document in the invisible default project, creating the solution first if
		/// needed, and returns that hierarchy and the item id. For null it returns E_INVALIDARG
		/// with hier null and itemId VSITEMID_NIL.
		/// </summary>
		public int AddDocument(IDocument document, out IVsUIHierarchy hier, out uint itemId)
		{
			hier = null;
			itemId = VSConstants.VSITEMID_NIL;

			if (document == null)
				return VSConstants.E_INVALIDARG;

			// create default project if it does't exist
            defaultProject.EnsureSolutionExists(true);

            VsHierarchy2 ownerHier = defaultProject;
			// An item already registered under this moniker is reused, so adding the same moniker
			// twice returns the same item id and keeps the first document.
			VsHierarchyNode item = ownerHier.GetItem(document.Moniker);
			if (item == null) {
				item = new VsInvProjItem(document.Moniker);

				VsInvProjItem VsInvItem = item as VsInvProjItem;
				VsInvItem.Document = document;

				ownerHier.AddItem(item);
			}

			hier = ownerHier;
			itemId = item.ItemId;
		   
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Only records the document in the open-document list; hier and itemId are not used. Null
		/// and documents already in the list are ignored.
		/// </summary>
		public int AddDocument(IDocument document, IVsHierarchy hier, uint itemId)
		{
			if (document != null && !List.Contains(document))
				List.Add(document);

			return VSConstants.S_OK;
		}

		/// <summary>
		/// Order matters: the document is told it is closing, its window is dropped from the window
		/// service and unlinked, and only then is it taken out of the list and disposed. Exceptions
		/// from that last part are swallowed, so the result is always S_OK.
		/// </summary>
		public int RemoveDocument(IDocument document)
		{
			// close the document
			document.OnClose();

			// remove the window
			VsDocumentWindow window = document.Window as VsDocumentWindow;
			if (window != null) {
				((WindowService)ServiceManager.Windows).Remove(window);
			}
			document.Window = null;

			// remove the document
			try {
				// Temp-file removal and Dispose run only for a document that was still in the
				// list, so a second call for the same document does not dispose it again.
				if (List.Contains(document)) {
					List.Remove(document);

					// remove temporary file for new (not saved) document
					if (document.IsNew && IsDocumentFileBased(document))
						RemoveDocumentTempFile(document.Moniker);

					((IDisposable)document).Dispose();
				}
			} catch {
			}

			return VSConstants.S_OK;
		}

		internal VsInvisibleProject DefaultProject {
			get { return defaultProject; }
		}

		/// <summary>
		/// Monikers outside the temporary folder are left alone; the prefix test ignores case.
		/// </summary>
		private void RemoveDocumentTempFile(string moniker)
		{
			if (!moniker.StartsWith(FileUtils.TemporaryFolder, StringComparison.InvariantCultureIgnoreCase))
				return;

			// Deletes every file that shares the base name, whatever its extension; for example
			// "Query3.sql" gives the pattern "Query3.*". A file that cannot be deleted is skipped.
			string pattern = Path.GetFileNameWithoutExtension(moniker) + ".*";
			string[] files = Directory.GetFiles(FileUtils.TemporaryFolder, pattern);
			foreach (string file in files) {
				try {
					if (File.Exists(file))
						File.Delete(file);
				} catch {
				}
			}
		}
		#endregion
		#region SaveDocuments

		/// <summary>
		/// Wraps each document in an ItemSaveInfo and sorts the list. A null result means the user
		/// cancelled the prompt, and callers treat that as a request to abort.
		/// </summary>
		System.Collections.IList ConvertDocumentsToSaveItemList(ICollection documents, SaveOptions saveOptions)
		{
			System.Collections.ArrayList items = new System.Collections.ArrayList();
			foreach (IDocument document in documents)
				items.Add(new ItemSaveInfo(document, saveOptions, null));
			items.Sort(new ItemSaveInfoComparer());

			if ((saveOptions & SaveOptions.PromptSave) != 0) {
				SavePromptForm form = new SavePromptForm();
				if ((saveOptions & SaveOptions.SkipPromprForCancel) != 0)
					form.ShowCancelButton = false;

				foreach (ItemSaveInfo item in items) {
					// With prompting on, every item starts at None, so a No answer saves nothing.
					// Only the items the user selects get the original options back when the
					// answer is Yes.
					item.SaveOptions = SaveOptions.None;
					form.AddItem(item, false, true);
				}
				DialogResult result = form.ShowDialog(ServiceManager.Windows.DialogOwner);
				if (result == DialogResult.Cancel)
					return null;
				if (result == DialogResult.Yes) {
					foreach (SaveItem item in form.GetSelectedItems())
						((ItemSaveInfo)item.Item).SaveOptions = saveOptions;
				}
			}
			return items;
		}

		#endregion
		#region IDocumentService members
		public override IDocument ActiveDocument {
			get {
				return base.ActiveDocument;
			}
			// A document window that is not already active has its frame shown before the base
			// class records the new active document.
			set {
				if (value != null) {
					VsDocumentWindow window = value.Window as VsDocumentWindow;
					if (window != null && ServiceManager.Windows.ActiveWindow != window)
						window.Frame.Show();
				}
			    base.ActiveDocument = value;
			}
		}

		public override bool CloseDocument(IDocument document, SaveOptions saveOptions)
		{
			if (document == null)
				throw new ArgumentException("'document' cannot be null");
			return CloseDocuments(new IDocument[] { document }, saveOptions);
		}

		/// <summary>
		/// An empty collection succeeds without any prompt. Documents are handled one at a time, so
		/// a failure partway leaves the earlier ones closed and the later ones open.
		/// </summary>
		public override bool CloseDocuments(ICollection documents, SaveOptions saveOptions)
		{
			if (documents == null)
				throw new ArgumentException("'documents' cannot be null");
			
			if (documents.Count == 0)
				return true;

			System.Collections.IList items = ConvertDocumentsToSaveItemList(documents, saveOptions);
			if (items == null)
				return false;
			foreach (ItemSaveInfo item in items) {
				IDocument document = (IDocument)item.Item;

				VsDocumentWindow docWindow = document.Window as VsDocumentWindow;
				try {
					if (docWindow != null) {
						__FRAMECLOSE flags;
						// None maps to closing without saving, SaveIfDirty to saving if dirty, and
						// any other save option to letting the frame prompt.
						switch (item.SaveOptions & SaveOptions.SaveMask) {
							case SaveOptions.None:
								flags = __FRAMECLOSE.FRAMECLOSE_NoSave;
								break;
							case SaveOptions.SaveIfDirty:
								flags = __FRAMECLOSE.FRAMECLOSE_SaveIfDirty;
								break;
							default:
								flags = __FRAMECLOSE.FRAMECLOSE_PromptSave;
								break;
						}
						int result = docWindow.Frame.CloseFrame((uint)flags);
						// A failing HRESULT from CloseFrame, for example when the user cancels the
						// frame's own prompt, stops the whole loop.
						if (result < 0)
							return false;
					} else 
                    {
					    // A document without a shell window has no frame to close, so it is saved
					    // directly before it is removed.
					    SaveItems(new ItemSaveInfo[] { item }, saveOptions, true, false);
					}
				} catch (OperationAbortedException) {
					return false;
				}

				// RemoveDocument runs only once the frame has closed or the direct save has
				// returned without an abort.
				RemoveDocument(document);
			}
			return true;
        }

		/// <summary>
		/// Stops at the first document that fails to save; documents saved before it stay saved.
		/// </summary>
		public override bool SaveDocuments(ICollection documents, SaveOptions saveOptions)
		{
			if (documents == null)
				throw new ArgumentException("'documents' cannot be null");

			System.Collections.IList items = ConvertDocumentsToSaveItemList(documents, saveOptions);
			if (items == null)
				return false;
			foreach (ItemSaveInfo item in items)
				if (!SaveDocument((IDocument)item.Item, item.SaveOptions, item.NewFileName))
					return false;
			return true;
		}

		public override bool SaveDocument(IDocument document, SaveOptions saveOptions, string newMoniker)
		{
			return SaveDocument(document, saveOptions, newMoniker, true);
		}

		/// <summary>
		/// renameRDTEntry lets a caller skip updating the running document table when the saved
		/// path differs from the old moniker.
		/// </summary>
		internal bool SaveDocument(IDocument document, SaveOptions saveOptions, string newMoniker, bool renameRDTEntry)
		{
			if (serviceProvider == null || document == null)
				return false;

			SaveOptions mainOption = saveOptions & SaveOptions.SaveMask;
			// A save option of None counts as success without touching the document.
			if (mainOption == SaveOptions.None)
				return true;

			//"virtual" document in tools/options
			if (!(document is IPersistFileFormat) || (document.Virtual && mainOption != SaveOptions.SaveAsIfNew))
			{
				// An unmodified document in this branch counts as saved. The editor is told the
				// save completed so it can clear its own dirty state.
				if (!document.Modified)
					return true;
				try	{
					document.Save();
					if (document.Window != null)
						(((VsDocumentWindow)document.Window).Editor as Microsoft.VisualStudio.Shell.Interop.IPersistFileFormat).SaveCompleted(string.Empty);
				} catch(Exception ex) {
					// Errors go both to the "General" output pane and to an error message, and the
					// method then returns false.
					ServiceManager.Output.OutputString("General", ex.Message, false);
					ServiceManager.Messages.ShowError(null, ex);
					return false;
				}
			} 
			else {
				VsDocumentWindow window = (VsDocumentWindow)document.Window;
				if (window == null)
					return false;
	
				IVsUIShell uiShell = (IVsUIShell)serviceProvider.GetService(typeof(SVsUIShell));
				if (uiShell == null)
					return false;

				// A document that has never been saved is always forced through Save As, so the
				// user picks a real location.
				if (document.IsNew)
					mainOption = SaveOptions.SaveAsIfNew;

				if (!document.Modified && mainOption != SaveOptions.SaveAsIfNew)
					return true;

				string oldMoniker = document.Moniker;
				// call file save
				string savedAs = null;
				int result;
				int canceled;
				VSSAVEFLAGS fileSaveFlags = 0;
				// SaveIfDirty maps to a plain save. Any other option keeps flags 0, which is a
				// plain save.
				if (mainOption == SaveOptions.SaveIfDirty)
					fileSaveFlags = VSSAVEFLAGS.VSSAVE_Save;
				else if (mainOption == SaveOptions.SaveAsIfNew)
					fileSaveFlags = VSSAVEFLAGS.VSSAVE_SaveAs;
				// newMoniker, when given, replaces the current moniker as the target path.
				result = uiShell.SaveDocDataToFile(fileSaveFlags, window.Editor, (newMoniker != null) ? newMoniker : document.Moniker, out savedAs, out canceled);
				if (canceled != 0)
					return false;
				if (result < 0)
					return false;

				// When the file ends up at a different path, the running-document-table entry is
				// renamed so later lookups by the new path find this document.
				if (oldMoniker != savedAs && renameRDTEntry) {
					// save the new moniker for the document in the RDT
					IVsRunningDocumentTable rdt = (IVsRunningDocumentTable)serviceProvider.GetService(typeof(SVsRunningDocumentTable));
					result = rdt.RenameDocument(oldMoniker, savedAs, new IntPtr(-1), uint.MaxValue);
				}
			}
			return true;
		}

		/// <summary>
		/// Saves through the given persistence interface instead of the shell. It returns false
		/// without saving when the document has no window.
		/// </summary>
		public bool  SaveFileDocument(IDocument document, IPersistFileFormat persistFile, string filename, int formatIndex)
		{
			VsDocumentWindow window = (VsDocumentWindow)document.Window;
			if (window == null)
				return false;

			// delete document for file watcher.
			string oldMoniker = document.Moniker;
			bool isNew = document.IsNew;
			// The old path is unwatched while writing, so the service's own write is not reported
			// as an outside change. The finally block re-registers whatever moniker the document
			// has after the save, which may be the new file name.
			ServiceManager.FileChange.RemoveFile(oldMoniker);
			try	{
				// because this type of doc here is saved n location other than which supplied
				// when editor created set flag to prevent several BeforeDocumentWindowShow fired
				try 
				{
					// The flag is cleared again only on failure; on success it stays set.
					window.IgnoreDocumentNameChanges = true;
					persistFile.Save(filename, formatIndex, false);
				} 
				catch(Exception ex)	{
					Tracer.WriteException(ex);
					window.IgnoreDocumentNameChanges = false;
					return false;
				}
			}
			finally	{
				// add document back
				ServiceManager.FileChange.AddFile(document.Moniker);
			}

			// remove temporary file if there is any
			if (string.Compare(document.Moniker, oldMoniker, true) != 0 && isNew)
				RemoveDocumentTempFile(oldMoniker);
			
			return true;
		}
		#endregion
		#region IDocumentWindowService implementation
		/// <summary>
		/// Returns an already open document with the same moniker. When a new document with an
		/// extension is requested, it first picks a free file name and creates that file empty
		/// before the base class opens it.
		/// </summary>
		public override IDocument InternalCreateDocument(string moniker, ref string view, Guid factoryId, bool createNew,
			System.Text.Encoding encoding, IHierarchy hierarchy, INode item, bool isModal)
		{
			//find document with same moniker
			IDocument document = FindDocument(moniker);
			if (document != null)
				return document;

			string extenstion = FileUtils.GetExtension(moniker).ToLower();
			string fileName = null;
			int fileIndex = 1;
			if (createNew && extenstion != string.Empty) {
				int index = moniker.IndexOf("<name>");
				if (index < 0) {
					// find first number before extension
					int extPos = moniker.LastIndexOf("." + extenstion);
					// Trailing digits before the extension become the starting index and are
					// replaced by the placeholder. For example, "C:\T\Query12.sql" gives fileIndex
					// 12 and the template "C:\T\Query<name>.sql".
					int pos = extPos;
					while (pos > 0 && Char.IsDigit(moniker[pos - 1])) pos--;
					if (pos != extPos) {
						fileIndex = Int32.Parse(moniker.Substring(pos, extPos - pos));
						moniker = moniker.Remove(pos, extPos - pos).Insert(pos, "<name>");
					}
					index = pos;
				}

				bool isDefault = false;
				if (index >= 0) {
					// When the placeholder is the whole file name (at the start, or right after a
					// backslash), names come from the per-extension counter instead of fileIndex.
					isDefault = (index == 0 || moniker[index - 1] == '\\');
					// An extension seen for the first time gets a counter whose base name is the
					// extension in upper case, so "sql" yields "SQL1", "SQL2" and so on.
					NewDocData docData = (NewDocData)newDocTable[extenstion];
					if (docData == null) {
						docData = new NewDocData(extenstion.ToUpper());
						newDocTable.Add(extenstion, docData);
					}

					string monikerTemplate = moniker;
					string nameFormat = null;
					// A space keeps the index apart from a digit that comes before it. For
					// example, "Query2<name>" with index 5 becomes "Query2 5", while "Query<name>"
					// becomes "Query5".
					if (index > 0 ) {
						char prevChar = moniker[index - 1];
						if (prevChar >= '0' && prevChar <= '9')
							nameFormat = " {0}";
						else
							nameFormat = "{0}";
					}

					// The loop tries candidates until one is open neither under its full path nor
					// under its bare file name, and its file can be created empty. Files that
					// cannot be replaced are skipped; where none can be created, the error is passed on.
					while (true) {
						// In default mode each pass takes a fresh name from the counter; otherwise
						// the current fileIndex is formatted into the template.
						moniker = monikerTemplate.Replace("<name>", isDefault ? docData.GetNextName() : string.Format(nameFormat, fileIndex));
						IVsRunningDocumentTable docTable = (IVsRunningDocumentTable)serviceProvider.GetService(typeof(SVsRunningDocumentTable));
						IVsHierarchy hier;
						uint itemID;
						uint docCookie;
						IntPtr docData2 = IntPtr.Zero;
						int result; 
						result = docTable.FindAndLockDocument((uint)_VSRDTFLAGS.RDT_NoLock, moniker, out hier, out itemID, out docData2, out docCookie);
						// FindAndLockDocument hands back a COM reference to the document data,
						// which is released at once because only the lookup result is needed.
						if (docData2 != IntPtr.Zero)
							Marshal.Release(docData2);
						// A successful call that returns a cookie of 0 or uint.MaxValue is treated
						// as "no document open under this name".
						if (result >= 0 && (docCookie == 0 || docCookie == uint.MaxValue)) {
							result = docTable.FindAndLockDocument((uint)_VSRDTFLAGS.RDT_NoLock, Path.GetFileName(moniker), out hier, out itemID, out docData2, out docCookie);
							if (docData2 != IntPtr.Zero)
								Marshal.Release(docData2);
							if (result >= 0 && (docCookie == 0 || docCookie == uint.MaxValue)) {
								try	{
									if (File.Exists(moniker))
										File.Delete(moniker);
									FileStream fs = File.Create(moniker);
									fs.Close();
								} catch {
									// A folder where no file can be created fails every name.
									if (!File.Exists(moniker))
										throw;
									fileIndex++;
									continue;
								}
								break;
							}
						}
						// The counter increments when the name is taken. A file that is there
						// but cannot be replaced also advances fileIndex before the next attempt.
						fileIndex++;
					}
				}
				fileName = Path.GetFileName(moniker);
			}

			// The document is always created non-modal here, whatever isModal was passed in.
			document = base.InternalCreateDocument(moniker, ref view, factoryId, createNew, encoding, hierarchy, item, false);
			if (fileName != null && document != null) {
				document.Name = fileName;
				((IPersistFileFormat)document).Save(moniker, 0, false);

				// Marking it new makes later saves go through Save As and lets its temporary file
				// be deleted when it closes.
				SetDocumentNewFlag(document);
			}
			return document;
		}

		/// <summary>
		/// After the base unload the service provider is dropped and the whole temporary folder is
		/// deleted recursively, with any error ignored.
		/// </summary>
		public override void Unload()
		{
			base.Unload();

			serviceProvider = null;

			// remove all temporary files in TEMP directory
			if (Directory.Exists(FileUtils.TemporaryFolder)) {
				try	{
					Directory.Delete(FileUtils.TemporaryFolder, true);
				} catch { }
			}
		}
		#endregion

		#region IVsDocumentService implementation


		/// <summary>
		/// The first registration for an extension wins. InternalCreateDocument looks entries up by
		/// lowercase extension, so this must be called before the first new document of that
		/// extension, or a default entry is created first.
		/// </summary>
		public void SetDefaultFileName(string extention, string nameFormat)
		{
			if (!newDocTable.ContainsKey(extention))
				newDocTable.Add(extention, new NewDocData(nameFormat));
		}

		/// <summary>
		/// Per-extension name generator with a counter that starts at 1 and never resets.
		/// </summary>
		class NewDocData
		{
			public NewDocData(string baseName)
			{
				this.baseName = baseName;
				counter = 1;
			}

			/// <summary>
			/// Returns the base name followed by the counter and then increments it; with base
			/// "SQL", successive calls give "SQL1" and then "SQL2". Names rejected by the creation
			/// loop are still used up.
			/// </summary>
			public string GetNextName()
			{
				return string.Format("{0}{1}", baseName, counter++);
			}

			private string baseName;
			private int counter;
		}

		#endregion
		#region Private members

		private IVsServiceProvider serviceProvider;
		private VsInvisibleProject defaultProject;
		private IVsUIShellOpenDocument openDocument;

		Hashtable newDocTable;

		#endregion
	}
	#endregion
}
