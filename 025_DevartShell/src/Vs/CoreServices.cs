/*
 * Connects the shell's text markers, documents and errors to the Visual Studio text manager,
 * running document table and task list. New markers are created by VsTextMarkerCollection.Add with
 * the wrapper as the native marker's client, then filed in per-line lists kept sorted by line.
 * Native callbacks come back through the wrapper and are raised as collection events. The document
 * service keeps open documents in the base list and gives new documents unique file names from
 * per-extension counters. It also prompts, saves and closes documents through their frames or the
 * shell, and deletes temporary files. VsError turns an IError into an ErrorTask whose navigation
 * opens the editor when no provider is known.
 */
using System;
using System.Text;
using Microsoft.VisualStudio;

namespace Devart.Shell.Vs
{
	/// <summary>
	/// This class is used to implement <see cref="ITextMarker"/>.
	/// </summary>
	public class VsTextMarker : Microsoft.VisualStudio.TextManager.Interop.IVsTextMarkerClient, ITextMarker
	{
		/// <summary>
		/// The owner receives removal and change notifications; Delete sets it back to null.
		/// </summary>
		public VsTextMarker(VsTextMarkerCollection owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Builds the shared ID table from seven built-in marker IDs followed by any custom IDs the
		/// marker service reports; a null custom list leaves exactly the seven.
		/// </summary>
		internal static void RetrieveMarkersIDs()
		{
			IVsTextMarkerService textMarkerService = ServiceManager.GetService<IVsTextMarkerService>();

			int[] cusomMarkersIDs = textMarkerService.GetCustomMarkersIDs();
			int length = 7;

			int total = length;
			if (cusomMarkersIDs != null)
				total += cusomMarkersIDs.Length;

			markersIDs = new int[total];
			markersIDs[0] = 0;
			markersIDs[1] = 4;
			markersIDs[2] = 6;
			markersIDs[3] = 9;
			markersIDs[4] = 7;
			markersIDs[5] = 33;
			markersIDs[6] = 34;
			if (null != cusomMarkersIDs)
				cusomMarkersIDs.CopyTo(markersIDs, length);
		}

		internal static void Initialize(Microsoft.VisualStudio.TextManager.Interop.IVsTextLines textLines)
		{
			if (textLines == null)
				throw new ArgumentNullException("textLines");

			if (markersIDs == null)
				RetrieveMarkersIDs();

			Microsoft.VisualStudio.TextManager.Interop.IVsTextLineMarker[] marker = new Microsoft.VisualStudio.TextManager.Interop.IVsTextLineMarker[1];
			int i;

			for (i = 0; i < markersIDs.Length; i++)
			{
				if (textLines.CreateLineMarker(markersIDs[i], 0, 0, 0, 1, null, marker) >= VSConstants.S_OK)
					((IDisposable)marker[0]).Dispose();
			}
		}

		/// <summary>
		/// Converts <see cref="TextMarkerType"/> to a <b>IvsTextMarker</b> identifier.
		/// </summary>
		/// <remarks>
		/// The value 0 corresponds to MarkerType.Invisible
		/// </remarks>
		public static int ConvertMarkerType(TextMarkerType type)
		{
			// Error and Syntax share ID 4. Other types are resolved by the marker service, and a
			// missing service or a negative result falls back to 0.
			switch (type)
			{
				case TextMarkerType.Error:
					return 4;
				case TextMarkerType.Syntax:
					return 4;
				case TextMarkerType.InvalidObject:
					return 6;
				case TextMarkerType.UnknownObject:
					return 9;
				case TextMarkerType.Invisible:
					return 0;
				case TextMarkerType.Error2:
					return 33;
				case TextMarkerType.Warning:
					return 34;
				default:
					int result = -1;
					IVsTextMarkerService tms = ServiceManager.GetService<IVsTextMarkerService>();
					if (tms != null)
						result = tms.ConvertMarkerTypeToID(type);

					if (result < 0)
						return 0;

					return result;
			}
		}

		/// <summary>
		/// Gets or sets a marker object of the <b>Microsoft.VisualStudio.TextManager.Interop.IVsTextLineMarker</b>.
		/// </summary>
		public Microsoft.VisualStudio.TextManager.Interop.IVsTextLineMarker Marker
		{
			// Assigning the same instance does nothing. A different value first runs Delete on the
			// current marker, which does nothing unless it is valid; a non-null new marker then
			// makes the wrapper valid and syncs the style bit with the tooltip.
			set
			{
				if (marker != value)
				{
					Delete();
					marker = value;
					if (marker != null)
					{
						valid = true;
						UpdateMarker();
					}
				}
			}
			get { return marker; }
		}

		private void UpdateMarker()
		{
			if (marker == null)
				return;
			uint visualStyle;
			marker.GetVisualStyle(out visualStyle);
			// Only bit 0x10 changes, so other style bits survive: it is cleared for a null or
			// empty tooltip and set otherwise. For example, 0x13 with an empty tooltip becomes
			// 0x03.
			if (ToolTip == null || ToolTip == string.Empty)
				visualStyle &= 0xffffffef;
			else
				visualStyle |= 0x10;
			marker.SetVisualStyle(visualStyle);
		}

		/// <summary>
		/// Gets a value that indicates whether the marker is valid.
		/// </summary>
		public bool IsValid
		{
			// Only flips the flag and never touches the native marker; Delete relies on this to
			// mark itself done before calling Remove.
			set
			{
				if (valid != value)
				{
					valid = value;
				}
			}
			get { return valid; }
		}

		/// <summary>
		/// Sets or gets a type of the marker.
		/// </summary>
		public TextMarkerType MarkerType
		{
			// The type is stored even while the marker is invalid, but only a valid marker passes
			// it on. UnknownObject then replaces the whole visual style with 0x2, which also drops
			// the 0x10 bit until the tooltip is set again.
			set
			{
				markerType = value;
				if (IsValid)
				{
					marker.SetType(ConvertMarkerType(markerType));
					if (markerType == TextMarkerType.UnknownObject)
						marker.SetVisualStyle(0x2);
				}
			}
			get { return markerType; }
		}

		/// <summary>
		/// Gets the priority of the marker.
		/// </summary>
		public int Priority
		{
			get
			{
				// An invalid marker reports priority 0.
				int priority = 0;

				if (IsValid)
					marker.GetPriorityIndex(out priority);

				return priority;
			}
		}

		/// <summary>
		/// Gets or sets the text range of the marker.
		/// </summary>
		public TextSpan TextSpan
		{
			set
			{
				// Ignored while the marker is invalid. A span whose Left and Right are both zero
				// gets behavior 0x8 before ResetSpan, which takes start line, start column, end
				// line and end column.
				if (IsValid)
				{
					if (value.Left == 0 && value.Right == 0)
						marker.SetBehavior(0x8);

					marker.ResetSpan(value.Top, value.Left, value.Bottom, value.Right);
				}
			}
			get
			{
				if (marker != null)
				{
					Microsoft.VisualStudio.TextManager.Interop.TextSpan[] span = new Microsoft.VisualStudio.TextManager.Interop.TextSpan[1];

					marker.GetCurrentSpan(span);

					return new TextSpan(span[0].iStartIndex, span[0].iStartLine, span[0].iEndIndex - span[0].iStartIndex,
						span[0].iEndLine - span[0].iStartLine);
				}
				else
					return new TextSpan(-1, -1, 0, 0);
			}
		}

		/// <summary>
		/// Gets or sets a tooltip of the marker.
		/// </summary>
		public string ToolTip
		{
			set
			{
				// Re-syncs the style bit at once when a native marker is attached.
				toolTipText = value;
				UpdateMarker();
			}
			get { return toolTipText; }
		}

		/// <summary>
		/// Deletes the marker.
		/// </summary>
		public void Delete()
		{
			// Teardown runs once per attached native marker: clearing the flag first makes
			// re-entrant calls, such as one through MarkerInvalidated, return at once.
			if (IsValid)
			{
				IsValid = false;
				// Remove is called while IsValid is already false but the native marker is still
				// attached, so Remove drops the marker from its line list without calling back.
				owner.Remove(this);
				marker.UnadviseClient();
				marker.Invalidate();
				marker = null;
				owner = null;
			}
		}

		/// <summary>
		/// No marker commands are offered: running one reports an unknown command group, and
		/// command info is not implemented.
		/// </summary>
		public int ExecMarkerCommand(Microsoft.VisualStudio.TextManager.Interop.IVsTextMarker pMarker, int iItem)
		{
			return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP;
		}

		public int GetMarkerCommandInfo(Microsoft.VisualStudio.TextManager.Interop.IVsTextMarker pMarker, int iItem, string[] pbstrText, uint[] pcmdf)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int GetTipText(Microsoft.VisualStudio.TextManager.Interop.IVsTextMarker pMarker, string[] pbstrText)
		{
			// pbstrText must have at least one slot to receive the tooltip.
			pbstrText[0] = ToolTip;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Native invalidation runs the same teardown as an explicit Delete.
		/// </summary>
		public void MarkerInvalidated()
		{
			Delete();
		}

		/// <summary>
		/// Each native change notification is raised again as the collection's TextMarkerChanged
		/// event.
		/// </summary>
		public int OnAfterMarkerChange(Microsoft.VisualStudio.TextManager.Interop.IVsTextMarker pMarker)
		{
			owner.OnTextMarkerChanged(this);
			return VSConstants.S_OK;
		}

		public void OnAfterSpanReload()
		{
		}

		public void OnBeforeBufferClose()
		{
		}

		public void OnBufferSave(string pszFileName)
		{
		}

		private bool valid;
		private Microsoft.VisualStudio.TextManager.Interop.IVsTextLineMarker marker;
		private TextMarkerType markerType;
		private string toolTipText = string.Empty;
		private VsTextMarkerCollection owner;
		/// <summary>
		/// Shared by all instances; filled on the first Initialize.
		/// </summary>
		private static int[] markersIDs;
	}

	/// <summary>
	/// This class is used to implement <see cref="ITextMarkerCollection"/>.
	/// </summary>
	public class VsTextMarkerCollection : System.Collections.CollectionBase, ITextMarkerCollection, IDisposable
	{
		/// <summary>
		/// Items are per-line lists of markers, sorted by the current start line of each list's
		/// first marker; the editor's buffer hosts new markers.
		/// </summary>
		public VsTextMarkerCollection(VsCoreEditorPane editor)
		{
			this.editor = editor;
			searchComparer = new CollectionItemsComparer();
		}

		// Compares a list of markers on one line with a line number
		private class CollectionItemsComparer: System.Collections.IComparer
		{
			/// <summary>
			/// ArrayList.BinarySearch passes a stored list as x and the searched line as y. The
			/// result is the first marker's current start line minus that line, and an empty list
			/// counts as lower than any line.
			/// </summary>
			public int Compare(object x, object y)
			{
				System.Collections.IList words = (System.Collections.IList)x;
				VsTextMarker textMarker;

				int line = (int)y;
				if (words.Count == 0)
					return -1;

				textMarker = (VsTextMarker)words[0];

				return textMarker.TextSpan.Top - line;
			}
		}

		public VsCoreEditorPane Editor { get { return editor; } }

		/// <summary>
		/// Indexes line groups, not single markers.
		/// </summary>
		public System.Collections.Generic.IList<ITextMarker> this[int index]
		{
			get { return base.List[index] as System.Collections.Generic.IList<ITextMarker>; }
		}

		public ITextMarker Add(TextMarkerType markerType, TextSpan textSpan)
		{
			VsTextMarker marker = new VsTextMarker(this);
			Microsoft.VisualStudio.TextManager.Interop.IVsTextLineMarker[] pmarker = new Microsoft.VisualStudio.TextManager.Interop.IVsTextLineMarker[1];
			Microsoft.VisualStudio.TextManager.Interop.IVsTextLines lines = editor.DocData as Microsoft.VisualStudio.TextManager.Interop.IVsTextLines;

			int lastLine;
			lines.GetLineCount(out lastLine);
			// Clamps the span to the buffer: with 10 lines, a Bottom of 14 becomes 9. If the
			// clamped height is then negative, no marker is made and null is returned.
			if (textSpan.Bottom >= lastLine)
			{
				textSpan.Bottom = lastLine - 1;
				if (textSpan.Size.Height < 0)
					return null;
			}

			int lastColumn;
			lines.GetLengthOfLine(textSpan.Bottom, out lastColumn);
			// Right is limited to the length of the Bottom line.
			if (textSpan.Right > lastColumn)
				textSpan.Right = lastColumn;

			// The wrapper is the native client, so callbacks reach it. Attaching the native marker
			// first makes the wrapper valid, so the type and span setters reach the native side
			// before filing. If creation fails, the unattached wrapper is still returned with
			// IsValid false and is not in the collection.
			if (lines.CreateLineMarker(VsTextMarker.ConvertMarkerType(markerType), textSpan.Start.Y, textSpan.Start.X, textSpan.Bottom, textSpan.Right, marker, pmarker) == VSConstants.S_OK && pmarker[0] != null)
			{
				marker.Marker = pmarker[0];
				marker.MarkerType = markerType;
				marker.TextSpan = textSpan;
				Add(marker);
			}

			return marker;
		}

		public void Add(object value)
		{
			// The cast throws for anything but a VsTextMarker. TextMarkerAdding is raised before
			// filing under the marker's current start line, and TextMarkerAdded after.
			VsTextMarker textMarker = (VsTextMarker)value;
			OnBeforeTextMarkerAdded(textMarker);
			InternalAddMarker(textMarker, textMarker.TextSpan.Top);
			OnTextMarkerAdded(textMarker);
		}

		public void Remove(object obj)
		{
			// A valid marker goes through Delete, which clears its flag and calls back here; that
			// second call takes the removal path. A marker that is both invalid and detached was
			// already removed.
			VsTextMarker textMarker = (VsTextMarker)obj;

			if (textMarker.IsValid)
			{
				textMarker.Delete();
				return;
			}
			else if (textMarker.Marker == null)
				return;

			InternalDeleteMarker(textMarker);
			OnTextMarkerRemoved(textMarker);
		}

		public void Dispose()
		{
			editor = null;
		}

		/// <summary>
		/// Gets the markers on the specified line.
		/// </summary>
		public System.Collections.Generic.IList<ITextMarker> GetMarkers(int line)
		{
			// A line without markers gives null, not an empty list.
			int pos = InnerList.BinarySearch(line, this.searchComparer);
			if (pos < 0)
				return null;
			else
				return this[pos];
		}

		private void InternalAddMarker(VsTextMarker textMarker, int line)
		{
			int pos = InnerList.BinarySearch(line, this.searchComparer);

			if (pos >= 0)
				((System.Collections.Generic.IList<ITextMarker>)List[pos]).Add(textMarker);
			else if (pos < 0)
			{
				pos = -pos - 1;
				System.Collections.Generic.IList<ITextMarker> textMarkers = new System.Collections.Generic.List<ITextMarker>();
				textMarkers.Add(textMarker);
				if (pos >= List.Count)
					List.Add(textMarkers);
				else
					List.Insert(pos, textMarkers);
			}
		}

		private void InternalDeleteMarker(VsTextMarker textMarker)
		{
			// Finds the group by the marker's current start line, removes the marker, and drops
			// the group once it is empty so no empty list stays in the sorted list.
			int pos = InnerList.BinarySearch(textMarker.TextSpan.Top, this.searchComparer);
			if (pos >= 0)
			{
				System.Collections.Generic.IList<ITextMarker> textMarkers = (System.Collections.Generic.List<ITextMarker>)List[pos];
				int index = textMarkers.IndexOf(textMarker);
				if (index >= 0)
				{
					textMarkers.RemoveAt(index);
				}
				if (textMarkers.Count == 0)
					List.RemoveAt(pos);
			}
		}

		private void OnBeforeTextMarkerAdded(VsTextMarker marker)
		{
			if (TextMarkerAdding != null)
				TextMarkerAdding(this, new TextMarkerEventArgs(marker));
		}

		private void OnTextMarkerAdded(VsTextMarker marker)
		{
			if (TextMarkerAdded != null)
				TextMarkerAdded(this, new TextMarkerEventArgs(marker));
		}

		private void OnTextMarkerRemoved(VsTextMarker marker)
		{
			if (TextMarkerDeleted != null)
				TextMarkerDeleted(this, new TextMarkerEventArgs(marker));
		}

		/// <summary>
		/// Internal so the marker's native change callback can raise the event.
		/// </summary>
		internal void OnTextMarkerChanged(VsTextMarker marker)
		{
			if (TextMarkerChanged != null)
				TextMarkerChanged(this, new TextMarkerEventArgs(marker));
		}

		public event EventHandler<TextMarkerEventArgs> TextMarkerAdding;
		public event EventHandler<TextMarkerEventArgs> TextMarkerAdded;
		public event EventHandler<TextMarkerEventArgs> TextMarkerChanged;
		public event EventHandler<TextMarkerEventArgs> TextMarkerDeleted;

		private CollectionItemsComparer searchComparer;
		private VsCoreEditorPane editor;
	}

	/// <summary>
	/// Open documents live in the base list and are hosted in an invisible project. newDocTable
	/// maps a lowercased extension to the counter used for generated names.
	/// </summary>
	internal class VsDocumentService : DocumentService, IService, IVsDocumentService
	{
		public VsDocumentService(IVsServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
			newDocTable = new System.Collections.Hashtable();
		}

		/// <summary>
		/// Base initialization runs first; the invisible project and the open-document service are
		/// obtained here, not in the constructor.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			defaultProject = new VsInvisibleProject(serviceProvider);
			openDocument = serviceProvider.GetService(
				typeof(Microsoft.VisualStudio.Shell.Interop.SVsUIShellOpenDocument).GUID) as Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument;
		}

		public static bool IsDocumentFileBased(IDocument document)
		{
			if (document != null && document is IPersistFileFormat)
				return true;
			return false;
		}

		internal static void SetDocumentNewFlag(IDocument document)
		{
			// Sets a public IsNew property to true through reflection; a type without one is left
			// alone.
			System.Reflection.PropertyInfo pinfo = document.GetType().GetProperty("IsNew");
			if (pinfo != null)
				pinfo.SetValue(document, true, null);
		}

		#region IVsDocumentService Members

		/// <summary>
		/// A null document gives E_INVALIDARG, with hier null and itemId uint.MaxValue. Otherwise
		/// the solution is ensured, and the item already under the document's moniker is reused or
		/// a new one bound to the document is added; the project and that item's id are returned.
		/// </summary>
		public int AddDocument(IDocument document, out Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy hier, out uint itemId)
		{
			hier = null;
			itemId = uint.MaxValue;

			if (document == null)
				return VSConstants.E_INVALIDARG;

			defaultProject.EnsureSolutionExists(true);
			VsHierarchy2 phier = defaultProject;

			VsHierarchyNode item = defaultProject.GetItem(document.Moniker);
			if (item == null)
			{
				item = new VsInvProjItem(document.Moniker);
				(item as VsInvProjItem).Document = document;
				phier.AddItem(item);
			}

			hier = phier;
			itemId = item.ItemId;

			return VSConstants.S_OK;
		}

		/// <summary>
		/// hier and itemId are ignored; the document is listed at most once.
		/// </summary>
		public int AddDocument(IDocument document, Microsoft.VisualStudio.Shell.Interop.IVsHierarchy hier, uint itemId)
		{
			if (document != null && !this.List.Contains(document))
				List.Add(document);
			return VSConstants.S_OK;
		}

		public int RemoveDocument(IDocument document)
		{
			// The window is closed and detached before the list is checked, so this happens even
			// for unlisted documents. Only listed documents lose their temporary files and are
			// disposed; exceptions there are swallowed and S_OK is returned regardless.
			document.OnClose();
			VsDocumentWindow window = document.Window as VsDocumentWindow;
			if (window != null)
				(ServiceManager.Windows as WindowService).Remove(window);
			document.Window = null;

			try
			{
				if (List.Contains(document))
				{
					List.Remove(document);
					if (document.IsNew && IsDocumentFileBased(document))
						RemoveDocumentTempFile(document.Moniker);
					document.Dispose();
				}
			}
			catch 
			{
			}
			return VSConstants.S_OK;
		}

		#endregion

		internal VsInvisibleProject DefaultProject
		{
			get { return defaultProject; }
		}

		void RemoveDocumentTempFile(string moniker)
		{
			// Only monikers inside the temporary folder, compared case-insensitively, are handled.
			// Every file there with the same base name and any extension is deleted, so a moniker
			// ending in SQL1.sql removes SQL1.sql and SQL1.bak; files that can't be deleted are
			// skipped.
			if (!moniker.StartsWith(Devart.Shell.Utils.FileUtils.TemporaryFolder, StringComparison.InvariantCultureIgnoreCase))
				return;

			// remove tempfile from TEMP folder
			string tempFileWildcard = System.IO.Path.GetFileNameWithoutExtension(moniker) + ".*";
			string[] tempFilesArray = System.IO.Directory.GetFiles(Devart.Shell.Utils.FileUtils.TemporaryFolder, tempFileWildcard);
			foreach (string tempFile in tempFilesArray)
			{
				try
				{
					if (System.IO.File.Exists(tempFile))
						System.IO.File.Delete(tempFile);
				}
				catch
				{
				}
			}
		}

		private System.Collections.IList ConvertDocumentsToSaveItemList(System.Collections.ICollection documents, SaveOptions saveOptions)
		{
			System.Collections.ArrayList saveItems = new System.Collections.ArrayList();

			// Items take the caller's options and are sorted. With Prompt, each item is reset to
			// None and listed in the dialog. Cancel returns null, Yes restores the options on the
			// selected items only, and any other result leaves every item at None, so nothing is
			// saved.
			foreach (IDocument document in documents)
				saveItems.Add(new ItemSaveInfo(document, saveOptions, null));
			saveItems.Sort(new ItemSaveInfoComparer());

			if ((saveOptions & SaveOptions.Prompt) != 0)
			{
				Devart.Shell.Controls.SavePromptForm form = new Devart.Shell.Controls.SavePromptForm();
				if ((saveOptions & SaveOptions.DoNotAllowCancel) != 0)
					form.ShowCancelButton = false;

				foreach (ItemSaveInfo info in saveItems)
				{
					info.SaveOptions = SaveOptions.None;
						form.AddItem(info, false, true);
				}

				System.Windows.Forms.DialogResult result = form.ShowDialog(ServiceManager.Windows.DialogOwner);
				if (result == System.Windows.Forms.DialogResult.Cancel)
					return null;

				if (result == System.Windows.Forms.DialogResult.Yes)
				{
					foreach (Devart.Shell.Controls.SaveItem item in form.GetSelectedItems())
						(item.Item as ItemSaveInfo).SaveOptions = saveOptions;
				}
			}
			return saveItems;
		}

		public override IDocument ActiveDocument
		{
			// Shows the document's frame only when it isn't already the active window, then
			// records the document in the base.
			set
			{
				if (value != null)
				{
					VsDocumentWindow window = value.Window as VsDocumentWindow;
					if (window != null && ServiceManager.Windows.ActiveWindow != window)
						window.Frame.Show();
				}

				base.ActiveDocument = value;
			}
			get { return base.ActiveDocument; }
		}

		public override bool CloseDocument(IDocument document, SaveOptions saveOptions)
		{
			if (document == null)
				throw new ArgumentException("'document' cannot be null");
			return CloseDocuments(new IDocument[] { document }, saveOptions);
		}

		public override bool CloseDocuments(System.Collections.ICollection documents, SaveOptions saveOptions)
		{
			if (documents == null)
				throw new ArgumentException("'documents' cannot be null");
			// An empty collection succeeds without a prompt; a cancelled prompt returns false
			// before anything closes.
			if (documents.Count == 0)
				return true;

			System.Collections.IList saveItems = ConvertDocumentsToSaveItemList(documents, saveOptions);
			if (saveItems == null)
				return false;

			// Documents close in sorted order, and the first failure stops the loop: earlier
			// documents stay closed and removed, later ones stay open.
			foreach (ItemSaveInfo info in saveItems)
			{
				IDocument document = (IDocument)info.Item;
				VsDocumentWindow window = document.Window as VsDocumentWindow;
				try
				{
					if (window != null)
					{
						Microsoft.VisualStudio.Shell.Interop.__FRAMECLOSE flags;
						// The close flags depend on the item's options after the prompt: None,
						// Save and any other combination each pick their own value. Documents
						// without a window are saved directly instead.
						switch (info.SaveOptions & SaveOptions.Mask)
						{
							case SaveOptions.None:
								flags = (Microsoft.VisualStudio.Shell.Interop.__FRAMECLOSE)0x10100;
								break;
							case SaveOptions.Save:
								flags = (Microsoft.VisualStudio.Shell.Interop.__FRAMECLOSE)0x10200;
								break;
							default:
								flags = (Microsoft.VisualStudio.Shell.Interop.__FRAMECLOSE)0x10400;
								break;
						}

						int result = window.Frame.CloseFrame((uint)flags);
						if (result < VSConstants.S_OK)
							return false;
					}
					else
						SaveItems(new ItemSaveInfo[] { info }, saveOptions, true, false);
				}
				catch (OperationAbortedException)
				{
					return false;
				}
				// Reached only when the close or save didn't fail, so the document leaves the list
				// and is disposed.
				RemoveDocument(document);
			}

			return true;
		}

		public override bool SaveDocuments(System.Collections.ICollection documents, SaveOptions saveOptions)
		{
			if (documents == null)
				throw new ArgumentException("'documents' cannot be null");

			System.Collections.IList saveItems = ConvertDocumentsToSaveItemList(documents, saveOptions);
			if (saveItems == null)
				return false;

			// Each document uses its post-prompt options and its own new file name; the first
			// failed save stops the rest.
			foreach (ItemSaveInfo info in saveItems)
			{
				if (!SaveDocument((IDocument)info.Item, info.SaveOptions, info.NewFileName))
					return false;
			}

			return true;
		}

		public override bool SaveDocument(IDocument document, SaveOptions saveOptions, string newMoniker)
		{
			// The public overload always renames the running document table entry when the moniker
			// changes.
			return SaveDocument(document, saveOptions, newMoniker, true);
		}

		internal bool SaveDocument(IDocument document, SaveOptions saveOptions, string newMoniker, bool renameRDTEntry)
		{
			if (serviceProvider == null || document == null)
				return false;

			// Only the Mask bits choose the kind of save; None succeeds without writing anything.
			SaveOptions mask_options = saveOptions & SaveOptions.Mask;

			if (mask_options == SaveOptions.None)
				return true;

			// Documents that aren't file-based, and virtual ones unless Save As is asked, save
			// themselves when modified, and an open window's editor then gets SaveCompleted.
			// Failures go to the General output pane and a message box, and false is returned.
			if (document is IPersistFileFormat == false ||
				(document.Virtual == true && mask_options != SaveOptions.SaveAs))
			{
				if (document.Modified == false)
				{
					return true;
				}

				try
				{
					document.Save();
					if (document.Window != null)
					{
						Microsoft.VisualStudio.Shell.Interop.IPersistFileFormat docData = ((VsDocumentWindow)document.Window).Editor as Microsoft.VisualStudio.Shell.Interop.IPersistFileFormat;
						docData.SaveCompleted(string.Empty);
					}
				}
				catch (Exception ex)
				{
					ServiceManager.Output.OutputString("General", ex.Message, false);
					ServiceManager.Messages.ShowError(null, ex);
					return false;
				}
			}
			else
			{
				// File-based saves need an open window and the shell. A new document is forced to
				// Save As, and an unmodified one returns true unless Save As was asked.
				VsDocumentWindow window = (VsDocumentWindow)document.Window;
				if (window == null)
					return false;

				Microsoft.VisualStudio.Shell.Interop.IVsUIShell shell = (Microsoft.VisualStudio.Shell.Interop.IVsUIShell)this.serviceProvider.GetService(
					typeof(Microsoft.VisualStudio.Shell.Interop.SVsUIShell));
				if (shell == null)
					return false;

				// the document cannot be saved, show file dialog
				if (document.IsNew)
					mask_options = SaveOptions.SaveAs;

				// if remains unchanged - exit
				if (!document.Modified && mask_options != SaveOptions.SaveAs)
					return true;

				// get document name
				string oldMoniker = document.Moniker;
				string docMoniker;
				int canceled;

				// save
				Microsoft.VisualStudio.Shell.Interop.VSSAVEFLAGS flags = 0;
				// A plain Save uses the shell's save flag; other options leave the flags at
				// zero.
				if (mask_options == SaveOptions.Save)
					flags = Microsoft.VisualStudio.Shell.Interop.VSSAVEFLAGS.VSSAVE_Save;
				else if (mask_options == SaveOptions.SaveAs)
					flags = Microsoft.VisualStudio.Shell.Interop.VSSAVEFLAGS.VSSAVE_SaveAs;

				// newMoniker, when given, replaces the document's moniker as the target; a
				// cancelled dialog returns false.
				shell.SaveDocDataToFile(flags, window.Editor, newMoniker != null ? newMoniker : document.Moniker,
					out docMoniker, out canceled);
				if (canceled != 0)
					return false;

				// change RDT entry
				if (oldMoniker != docMoniker && renameRDTEntry)
				{
					Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable rdt = (Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable)
						this.serviceProvider.GetService(typeof(Microsoft.VisualStudio.Shell.Interop.SVsRunningDocumentTable));

					rdt.RenameDocument(oldMoniker, docMoniker, new IntPtr(-1), VSConstants.VSITEMID_NIL);
				}
			}
			return true;
		}

		public bool SaveFileDocument(IDocument document, IPersistFileFormat persistFile, string filename, int formatIndex)
		{
			VsDocumentWindow window = (VsDocumentWindow)document.Window;
			if (window == null)
				return false;

			string oldMoniker = document.Moniker;	// save old moniker, will be used later
			bool isNewDocument = document.IsNew;

			// The old name stops being watched for file changes during the save. The finally block
			// watches the document's moniker, which is the new name after a rename. Name-change
			// handling in the window is switched off and is restored only if the save throws; the
			// exception is traced and false returned.
			ServiceManager.FileChange.RemoveFile(oldMoniker);
			try
			{
				window.IgnoreDocumentNameChanges = true;
				persistFile.Save(filename, formatIndex, false);
			}
			catch (Exception ex)
			{
				Devart.Shell.Utils.Tracer.WriteException(ex);
				window.IgnoreDocumentNameChanges = false;
				return false;
			}
			finally
			{
				ServiceManager.FileChange.AddFile(document.Moniker);
			}

			// A new document saved under a different name, compared case-insensitively, leaves its
			// old temporary file behind, so that file is removed.
			if (string.Compare(document.Moniker, oldMoniker, true) != 0 && isNewDocument)
				RemoveDocumentTempFile(oldMoniker);

			return true;
		}

		/// <summary>
		/// Gives the base name plus a counter starting at 1: base SQL yields SQL1, then SQL2. The
		/// counter advances on every call, even for names that are later rejected.
		/// </summary>
		private class NewDocData
		{
			string baseName;
			int counter;

			public NewDocData(string baseName)
			{
				this.baseName = baseName;
				counter = 1;
			}

			public string GetNextName()
			{
				return string.Format("{0}{1}", baseName, counter++);
			}
		}

		public override IDocument InternalCreateDocument(string moniker, ref string view,
			Guid factoryId, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, bool isModal)
		{
			// An already open document with this moniker is returned as is.
			IDocument document = this.FindDocument(moniker);
			if (document != null)
				return document;

			string extension = Devart.Shell.Utils.FileUtils.GetExtension(moniker).ToLower();

			string originalName = null;
			int nameNumber = 1;

			// Names are generated only for new documents with an extension. Without a <name>
			// placeholder, trailing digits before the extension become the starting number and are
			// replaced by the placeholder: Query3.sql gives nameNumber 3 and Query<name>.sql.
			if (createNew && extension != string.Empty)
			{
				int index = moniker.IndexOf("<name>");
				if (index < 0)
				{
					int extendPosition = moniker.LastIndexOf("." + extension);
					int nameLength = extendPosition;
					while (nameLength > 0 && char.IsDigit(moniker[nameLength - 1]))
						nameLength--;
					if (nameLength != extendPosition)
					{
						nameNumber = int.Parse(moniker.Substring(nameLength, extendPosition - nameLength));
						moniker = moniker.Remove(nameLength, extendPosition - nameLength).Insert(nameLength, "<name>");
					}
					index = nameLength;
				}

				bool fixNumber = false;
				if (index >= 0)
				{
					// A placeholder at the very start or right after a backslash uses the
					// extension's counter, so <name>.sql becomes SQL1.sql. Otherwise nameNumber is
					// inserted, with a leading space when the character before the placeholder is
					// a digit.
					fixNumber = index == 0 || moniker[index - 1] == '\\';

					// add to new document table
					NewDocData ndt = (NewDocData)newDocTable[extension];
					if (ndt == null)
					{
						ndt = new NewDocData(extension.ToUpper());

						newDocTable.Add(extension, ndt);
					}

					string moniker_in = moniker;
					string format = null;
					if (index > 0)
					{
						char separator = moniker[index - 1];
						if (separator >= '0' && separator <= '9')
							format = " {0}";
						else
							format = "{0}";
					}

					// Each pass looks up a candidate in the running document table without locking
					// and releases any returned document data. A candidate is taken only when the
					// lookups by full moniker and by file name alone both succeed with a cookie of
					// 0 or uint.MaxValue; the file is then recreated empty. Any other outcome
					// tries the next number.
					while (true)
					{
						moniker = moniker_in.Replace("<name>", fixNumber ?
							ndt.GetNextName() : string.Format(format, nameNumber));

						Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable rdt = (Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable)
							this.serviceProvider.GetService(typeof(Microsoft.VisualStudio.Shell.Interop.SVsRunningDocumentTable));
						Microsoft.VisualStudio.Shell.Interop.IVsHierarchy hier;
						uint itemId, dw;
						IntPtr ptr;
						int result = rdt.FindAndLockDocument((uint)Microsoft.VisualStudio.Shell.Interop._VSRDTFLAGS.RDT_NoLock, moniker, out hier, out itemId, out ptr, out dw);
						if (ptr != IntPtr.Zero)
							System.Runtime.InteropServices.Marshal.Release(ptr);

						if (result >= VSConstants.S_OK)
						{
							if (dw == 0 || dw == uint.MaxValue)
							{
								int result2 = rdt.FindAndLockDocument((uint)Microsoft.VisualStudio.Shell.Interop._VSRDTFLAGS.RDT_NoLock, System.IO.Path.GetFileName(moniker),
									out hier, out itemId, out ptr, out dw);
								if (ptr != IntPtr.Zero)
									System.Runtime.InteropServices.Marshal.Release(ptr);

								if (result2 >= VSConstants.S_OK)
								{
									if (dw == 0 || dw == uint.MaxValue)
									{
										try
										{
											if (System.IO.File.Exists(moniker))
												System.IO.File.Delete(moniker);
											System.IO.File.Create(moniker).Close();
										}
										catch
										{
											// A file that can't be replaced skips this number
											// and moves on to the next one; when no file can be
											// created there at all (e.g. a read-only or missing
											// folder) or the name has no number, the error is
											// passed on.
											if (!System.IO.File.Exists(moniker) || moniker == moniker_in)
												throw;
											nameNumber++;
											continue;
										}
										break;
									}
								}
							}
						}
						nameNumber++;
					}
				}
				// The final candidate's file name becomes the display name.
				originalName = System.IO.Path.GetFileName(moniker);
			}

			// The document is created non-modal whatever isModal says. A generated name is then
			// applied, written to the new file and flagged as new, so RemoveDocument later deletes
			// its temporary file.
			document = base.InternalCreateDocument(moniker, ref view, factoryId, createNew, encoding, hierarchy, item, false);

			if (originalName != null && document != null)
			{
				document.Name = originalName;
				((IPersistFileFormat)document).Save(moniker, 0, false);
				SetDocumentNewFlag(document);
			}
			return document;
		}

		public override void Unload()
		{
			base.Unload();
			this.serviceProvider = null;
			// The whole temporary folder is deleted recursively, leftovers included; failures are
			// ignored.
			if (System.IO.Directory.Exists(Devart.Shell.Utils.FileUtils.TemporaryFolder))
			{
				try { System.IO.Directory.Delete(Devart.Shell.Utils.FileUtils.TemporaryFolder, true); }
				catch { }
			}
		}

		public void SetDefaultFileName(string extention, string nameFormat)
		{
			// The first registration for an extension wins. nameFormat is a plain prefix followed
			// by the counter, not a format string. The key must be the lowercased extension
			// InternalCreateDocument looks up, because Hashtable keys here are case-sensitive.
			if (!newDocTable.ContainsKey(extention))
				newDocTable.Add(extention, new NewDocData(nameFormat));
		}

		private IVsServiceProvider serviceProvider;
		private VsInvisibleProject defaultProject;
		private Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument openDocument;
		private System.Collections.Hashtable newDocTable;
	}

	internal sealed class VsError
	{
		public VsError(IError error)
		{
			this.error = error;
			this.errorTask = new Microsoft.VisualStudio.Shell.ErrorTask();
			// Error and Syntax both map to Error; a category outside the switch keeps the task's
			// default.
			switch (error.Category)
			{
				case ErrorCategory.Error:
				case ErrorCategory.Syntax:
					errorTask.ErrorCategory = Microsoft.VisualStudio.Shell.TaskErrorCategory.Error;
					break;
				case ErrorCategory.Warning:
					errorTask.ErrorCategory = Microsoft.VisualStudio.Shell.TaskErrorCategory.Warning;
					break;
				case ErrorCategory.Message:
					errorTask.ErrorCategory = Microsoft.VisualStudio.Shell.TaskErrorCategory.Message;
					break;
			}
			errorTask.Line = error.Line > 0 ? error.Line - 1 : 0;
			errorTask.Column = error.Column > 0 ? error.Column - 1 : 0;
			errorTask.Document = error.Moniker;
			errorTask.Text = error.Description;
			errorTask.Navigate += new EventHandler(OnNavigate);
			errorTask.Help += new EventHandler(OnShowHelp);
		}

		public Microsoft.VisualStudio.Shell.ErrorTask ErrorTask { get { return errorTask; } }

		public IError Error { get { return error; } }

		private void OnNavigate(object sender, EventArgs args)
		{
			try
			{
				IErrorProvider errorProvider = null;

				if (error != null)
				{
					errorProvider = this.error.ErrorProvider;
					// With no provider, the document is opened in its Code view. The provider
					// found there is given to every listed error with the same moniker, so
					// navigating to them later doesn't reopen the document.
					if (errorProvider == null && error.Moniker != null && error.Moniker != string.Empty)
					{
						// Open editor if the current error has no corresponding errorProvider (e.g. the editor was closed)
						IDocumentWindow frame = ServiceManager.UIShell.OpenEditor(error.Moniker,
							"Code", error.EditorFactoryId, Encoding.Default, null, null);

						if (frame != null)
						{
							errorProvider = frame.Document as IErrorProvider;
							// Assigns errorProvider to all the errors with the same file name
							for (int i = ServiceManager.ErrorList.Count, j = 0; j < i; j++)
							{
								IError errk = ServiceManager.ErrorList[j];
								if (errk.Moniker == error.Moniker)
									errk.ErrorProvider = errorProvider;
							}
						}
					}
				}

				if (errorProvider != null)
					errorProvider.NavigateToError(error);
			}
			catch (Exception ex)
			{
				// Navigation exceptions are traced and never reach the task list.
				Devart.Shell.Utils.Tracer.WriteException(ex);
			}
		}

		private void OnShowHelp(object sender, EventArgs args)
		{
			// Help always shows the same fixed message.
			ServiceManager.Messages.ShowError(null, "Help is not available.");
		}

		Microsoft.VisualStudio.Shell.ErrorTask errorTask;
		IError error;
	}
}
