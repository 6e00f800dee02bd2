/*
 * Holds a plain-text document whose text lives in a private field until a text editor is created
 * for its primary view, after which the Text property reads and writes the editor. Load reads the
 * file with a given or detected encoding inside a memory reservation, then sets read-only state
 * and clears the modified flag. Save writes through the Encoding property and takes over a new
 * file name. A loading flag stops programmatic text assignments from being reported as user edits.
 * Subclasses change the editor type, default encoding and view names through virtual members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Devart.Shell.Utils;

namespace Devart.Shell
{
	public class TextDocument : Document, IPersistFileFormat, ISupportEncoding
	{
		public TextDocument(string fileName, Encoding encoding, IHierarchy hierarchy, INode item)
			: this(fileName, encoding, hierarchy, item, "Text")
		{
		}

		protected TextDocument(string fileName, Encoding encoding, IHierarchy hierarchy, INode item, string primaryView)
			: base(hierarchy, item, primaryView)
		{
			this.encoding = encoding;
			FileName = fileName;
			Name = Path.GetFileName(fileName);

			CreatePrimaryView(primaryView);
		}

		protected void CreatePrimaryView(string viewType)
		{
			// The view is registered under viewType and immediately looked up by the same key so
			// CreateViewControl can attach an editor to it.
			views.Add(new DocumentView(viewType, GlossaryRes.Text, "Text", string.Empty, -1));
			CreateViewControl(views[viewType]);
		}

		public override int ImageId
		{
			get
			{
				// The comparison ignores case, so "NOTES.TXT" takes the first image.
				if (String.Compare(Path.GetExtension(FileName), ".txt", StringComparison.InvariantCultureIgnoreCase) == 0)
					return 44;
				else
					return 42;
			}
		}

		public override bool Modified
		{
			get
			{
				// The document counts as modified if either the base flag or the editor reports a
				// change.
				bool modified = base.Modified;

				if (!modified && textEditor != null)
					modified = textEditor.Modified;
				return modified;
			}
		}

		public override object UndoManager
		{
			get
			{
				if (textEditor != null)
					return textEditor.UndoManager;
				else
					return base.UndoManager;
			}
		}

		protected virtual TextEditorType EditorType
		{
			get
			{
				return TextEditorType.RtfTextBox;
			}
		}

		protected virtual Encoding DefaultEncoding
		{
			get { return Encoding.Default; }
		}

		private string Text
		{
			get
			{
				if (textEditor != null)
					return textEditor.Text;
				else
					return text;
			}
			set
			{
				if (textEditor != null)
					textEditor.Text = value;
				else
					text = value;
			}
		}

		public override string MapLogicalView(string viewName)
		{
			// Only "Text", in any case, maps to a view; for example "text" gives "Text" and "Code"
			// gives an empty string.
			if (string.IsNullOrEmpty(viewName))
				return string.Empty;
			else if (viewName.Equals("Text", StringComparison.OrdinalIgnoreCase))
				return "Text";
			else
				return string.Empty;
		}

		public override void Load(string fileName)
		{
			FileName = fileName;
			Name = Path.GetFileName(fileName);
			try
			{
				// For a 1000-byte file the value becomes 4000, and an empty file gives 1;
				// MemoryFailPoint throws InsufficientMemoryException when it cannot reserve the
				// amount, which the catch below turns into a MessageException.
				int docSize = FileUtils.GetFileLength(fileName);
				if (docSize > 0)
					docSize = docSize * 4;  // math reserve to convert to unicode encoding
				else
					docSize = 1;

				System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
				using (new System.Runtime.MemoryFailPoint(docSize))
				{
					Encoding localEncoding = encoding;
					// When detection returns Encoding.Default, DefaultEncoding is used for this
					// read only and nothing is stored, so the Encoding property keeps falling
					// back; any other detected encoding is stored for later saves.
					if (localEncoding == null)
					{
						localEncoding = FileUtils.GetFileEncoding(fileName);
						if (localEncoding == Encoding.Default)
							localEncoding = DefaultEncoding;
						else
							encoding = localEncoding;
					}

					StreamReader stream = new StreamReader(fileName, localEncoding);
					if (stream != null)
					{
						string text;
						try
						{
							text = stream.ReadToEnd();
						}
						finally
						{
							stream.Close();
						}

						// A rejected text aborts before the text, read-only state and modified
						// flag change, although FileName and Name are already updated.
						if (!CanOpenText(text))
							throw new OperationAbortedException();

						// Setting loading around the assignment keeps textEditor_TextChanged from
						// treating the loaded text as a user edit.
						loading = true;
						Text = text;
						loading = false;
					}
					isNew = false;
					// A file counts as read-only only when it exists and carries the ReadOnly
					// attribute.
					ReadOnly = File.Exists(fileName) && ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0);
					SetModified(false);
				}
			}
			catch (InsufficientMemoryException)
			{
				throw new MessageException(String.Format(CultureInfo.InvariantCulture, ErrorsRes.FileSizeTooLarge, fileName));
			}
			catch (OutOfMemoryException)
			{
				throw new MessageException(String.Format(CultureInfo.InvariantCulture, ErrorsRes.FileSizeTooLarge, fileName));
			}
		}

		public override void Save(string fileName, int formatIndex, bool saveCopy)
		{
			// A null or empty name saves over the current file.
			if (fileName == "" || fileName == null)
				fileName = FileName;

			// The file is overwritten, not appended, using the Encoding property, which falls back
			// to DefaultEncoding.
			StreamWriter sw = new StreamWriter(fileName, false, Encoding);
			try
			{
				sw.Write(Text);
				sw.Flush();
			}
			finally
			{
				sw.Close();
			}

			isNew = false;

			// After saving under a new name, the name field is set directly, and the window is
			// told of the state change only while the document is unmodified.
			if (fileName != FileName)
			{
				FileName = fileName;
				this.name = Path.GetFileName(fileName);
				if (!Modified && Window != null)
					Window.OnDocumentStateChanged();
			}
			SetModified(false);
		}

		public override void OpenView(IDocumentView view)
		{
			if (view.Control == null)
				CreateViewControl(view);
			base.OpenView(view);
		}

		public override void OnClose()
		{
			base.OnClose();
			// The error list is touched only when its service is already loaded.
			if (ServiceManager.IsServiceLoaded(typeof(IErrorListService)))
				ServiceManager.ErrorList.RemoveErrors(Moniker);
		}

		public override void SetModified(bool modified)
		{
			// Keeps the editor's own modified flag in step with the base flag, because the
			// Modified getter reads both.
			if (textEditor != null)
				textEditor.Modified = modified;
			base.SetModified(modified);
		}

		protected override void CreateViewControl(IDocumentView view)
		{
			base.CreateViewControl(view);
			// The text is read before textEditor is replaced, so it comes from the backing field
			// or the previous editor and is copied into the new editor under the loading flag.
			if (view.Control == null)
			{
				string currentText = Text;
				textEditor = ServiceManager.TextEditors.CreateEditor(EditorType);
				((IPropertyProvider)textEditor).SetProperty("Inplaced", false);
				textEditor.TextChanged += textEditor_TextChanged;
				((DocumentView)view).Control = textEditor as IDocumentViewControl;
				textEditor.Document = this;
				loading = true;
				textEditor.Text = currentText;
				loading = false;
			}
			view.Visible = true;
		}

		public override void GetFormatList(IList formatList, ref int currentFormatIndex)
		{
			// The text filter is placed first and selected; subclasses can insert their own
			// filters ahead of it.
			formatList.Insert(0, GlossaryRes.TextFileFilter);
			currentFormatIndex = 0;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && textEditor != null)
				textEditor.TextChanged -= textEditor_TextChanged;

			base.Dispose(disposing);
		}

		private void OnUserTextChange()
		{
			// User edits notify the window only while the document is new or the editor is empty.
			if ((isNew || textEditor.IsEmpty) && Window != null)
				Window.OnDocumentStateChanged();
		}

		private void textEditor_TextChanged(object sender, TextChangedEventArgs args)
		{
			if (!loading)
				OnUserTextChange();
		}

		public virtual Encoding Encoding
		{
			get
			{
				// With no stored encoding, reads and saves use DefaultEncoding.
				if (encoding == null)
					return DefaultEncoding;
				else
					return encoding;
			}
			set { encoding = value; }
		}

		private ITextEditor textEditor;
		private bool loading;
		private string text;
		private Encoding encoding;

	}
}
