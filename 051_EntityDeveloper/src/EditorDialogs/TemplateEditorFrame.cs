/*
 * Hosts a syntax-highlighting editor for one template, either a model template or a template file
 * read from disk, inside a document window. Predefined templates open read-only, and edit keys in
 * them bring up an explanatory message. Ctrl-clicked include directives resolve to a file on disk
 * or to a predefined include, which opens as a temporary stub template. Parse errors from the text
 * source replace the document's entries in the error list. Text changes raise TemplateModified,
 * and edit commands are routed to the editor differently when running inside Visual Studio.
 */
namespace EntityDeveloper.EditorDialogs
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;
	using System.Xml;
	using Devart.Shell;
	using Devart.Shell.Utils;
	using Devart.TemplateEditor.Language;
	using EntityDeveloper.NetShell;
	using EntityDeveloper.Project;
	using EntityDeveloper.TemplateEngine;
	using VelneNo.Editor;
	using VelneNo.Editor.TextSource;
	using VelneNo.Syntax;
	internal partial class TemplateEditorFrame : UserControlWithHelp, ICommandTarget, ITextSearchProvider, IDocumentViewControl
	{

		// event handlers 
		public event Action<bool> TemplateModified;

		/// <summary>
		/// Wraps a predefined include template's text in a model template so it can be opened as a
		/// document. It has no file of its own.
		/// </summary>
		private class ModelTempaleIncludeStub : ModelTemplate
		{

			public ModelTempaleIncludeStub(System.String name, System.String templateText, ContextModel model) : 
					base(name, EntityDeveloper.TemplateType.Predefined, model)
			{
				this.templateText = templateText;
					try
					{
						// The translator is a shared singleton, so the handler is attached only
						// for this one parse and detached in the finally block. Without that, the
						// translator would keep this stub alive and call it on later parses.
						EntityDeveloper.TemplateEngine.TemplateTranslator.Instance.TemplateTextResolve += this.Instance_TemplateTextResolve;
						this.template = EntityDeveloper.TemplateEngine.TemplateTranslator.Instance.Parse(this.TemplateText, Path.GetDirectoryName(this.FullFileName));
					}
				catch (Exception )
				{
					// A template that fails to parse leaves the stub usable, with its text intact
					// and no parsed template.
					this.template = null;
				}
				finally
				{
					EntityDeveloper.TemplateEngine.TemplateTranslator.Instance.TemplateTextResolve -= this.Instance_TemplateTextResolve;
				}
			}

		}


		// constructors 
		public TemplateEditorFrame(ModelTemplate modelTemplate, EdDocumentBase parentDocument) : 
				base()
		{
			this.InitializeComponent();
			this.vsThemeService = Devart.Shell.ServiceManager.TryGetService<EntityDeveloper.NetShell.IVsThemeService>();
			this.parentDocument = parentDocument;
			// The code editor has to exist before Template is assigned, because the Template
			// setter writes into textEditor.Text.
			this.CreateCodeEditor();
			this.Template = modelTemplate;
			// Predefined templates keep an empty file name. Include lookups then have no
			// file-relative base from this frame and rely on the model store path.
			this.fileName = modelTemplate.Type != EntityDeveloper.TemplateType.Predefined ? modelTemplate.FullFileName : string.Empty;
			this.HelpKeyword = EntityDeveloper.HelpKeywords.TemplateDocument;
			this.textEditor.ReadOnly = modelTemplate.Type == EntityDeveloper.TemplateType.Predefined;
			this.textEditor.KeyDown += this.textEditor_KeyDown;
		}

		public TemplateEditorFrame(string fileName, EdDocumentBase parentDocument) : 
				base()
		{
			this.InitializeComponent();
			this.parentDocument = parentDocument;
			this.CreateCodeEditor();
			// A file that cannot be read throws out of the constructor, so no frame is created.
			this.textEditor.Text = File.ReadAllText(fileName);
			this.fileName = fileName;
			this.HelpKeyword = EntityDeveloper.HelpKeywords.TemplateDocument;
			this.textEditor.ReadOnly = false;
			this.textEditor.KeyDown += this.textEditor_KeyDown;
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		// event handlers 
		private void textEditor_KeyDown(object sender, KeyEventArgs e)
		{
			// Alt and Ctrl combinations are excluded so that shortcuts such as Ctrl+C still work
			// in a read-only predefined template. Only plain typing triggers the message.
			if (!e.Alt && !e.Control && this.textEditor.ReadOnly && this.IsEditKey(e.KeyCode))
			{
				ServiceManager.Messages.ShowMessage(ServiceManager.Windows.DialogOwner, "Predefined template is read-only. You should copy the template to your model to edit it." + "\r\nWarning: After you copy the template, this copy will be always used for generation, and updates of templates won\'t be applied automatically to your template copy when you update your version of Entity Developer.");
			}

			// Under Visual Studio the host window is told about every key, read-only or not, so it
			// can refresh the document's dirty and command state.
			if (EntityDeveloper.StartupInfo.IsUnderVs)
			{
				this.parentDocument.Window.OnDocumentStateChanged();
			}
		}

		/// <summary>
		/// Counts a key as an edit key if it changes text. For example, Keys.A and Keys.NumPad5
		/// return true, and Keys.F5 returns false because it falls between Divide and Oem1.
		/// </summary>
		private bool IsEditKey(Keys key)
		{
			switch (key)
			{
				case Keys.Tab:
				case Keys.Delete:
				case Keys.Return:
				case Keys.Back:
				case Keys.Space:
					return true;
			}

			// NumPad0 through Divide covers the numeric keypad digits and its operator keys. Oem1
			// through Oem102 covers punctuation.
			return (key >= Keys.A && key <= Keys.Z)
				|| (key >= Keys.NumPad0 && key <= Keys.Divide)
				|| (key >= Keys.Oem1 && key <= Keys.Oem102)
				|| (key >= Keys.D0 && key <= Keys.D9);
		}

		private void textEditor_MouseAction(object sender, TextMouseEventArgs e)
		{
			if (e.MouseAction == TextMouseAction.Up && e.Button == MouseButtons.Right)
			{
				this.vsThemeService.ShowContextMenu(ContextMenuKind.TemplateEditor, (short)e.X, (short)e.Y);
			}
		}

		private void TemplateEditorFrame_OpenTemplateInclude(object sender, OpenTemplateIncludeEventArgs args)
		{
			// An include that resolves to a file on disk opens as a normal template document, and
			// the predefined lookup below is skipped.
			var dirPath = ModelUtils.GetIncludedTemplateFileName(args.FileName, this.fileName, this.modelTemplate != null ? this.modelTemplate.Model.GetModelStorePath() : string.Empty);
			if (!string.IsNullOrEmpty(dirPath))
			{
				Devart.Shell.ServiceManager.GetService<ITemplateDocumentFactoryService>().OpenDocument(dirPath);
				return;
			}

			// trying to open a predefined include template
			ModelProject modelProject;
			PredefinedTemplateDescriptor descriptor;
			IDocument templateDocument;
			if (this.modelTemplate != null)
			{
				modelProject = ModelProjectManager.Current.FindProject(this.modelTemplate.Model);

				var language = EntityDeveloper.ModelLanguage.Unknown;
				// The lexer's contained code type selects which predefined include set to search.
				// Any code type other than CS or VB leaves Unknown, so only descriptors marked
				// Unknown can match.
				switch (((TemplateParser)(this.textEditor.Source as TemplateTextSource).Lexer).CodeType)
				{
					case ContainedCodeType.CS:
						language = EntityDeveloper.ModelLanguage.CS;
						break;
					case ContainedCodeType.VB:
						language = EntityDeveloper.ModelLanguage.VB;
						break;
				}

				// Matches on the bare name. For example, an include of "Validation.tmpl" looks for
				// a descriptor named "Validation" in the current language.
				descriptor = this.modelTemplate.Model.PredefinedIncludeTemplates.FirstOrDefault(t => t.Language == language && t.Name == Path.GetFileNameWithoutExtension(args.FileName));
				if (descriptor != null)
				{
					// An include that is already open is activated rather than opened a second
					// time.
					templateDocument = Devart.Shell.ServiceManager.Documents.FindDocument(descriptor.Name);
					if (templateDocument != null)
					{
						templateDocument.Window.Activate();
						return;
					}

					Devart.Shell.ServiceManager.GetService<ITemplateDocumentFactoryService>().OpenDocument(modelProject, new ModelTempaleIncludeStub(descriptor.Name, descriptor.TemplateText, this.modelTemplate.Model));
				}
			}
		}

		private void textSource_Parsed(object sender, EventArgs e)
		{
			var errors = (this.textEditor.Source as TemplateTextSource).GetErrors();
			// The list is cleared first so that each parse fully replaces this document's previous
			// entries. Every parse problem is reported as a warning.
			ErrorList.Clear(this.parentDocument);
			foreach (var error in errors)
			{
				ErrorList.AddEntry(this.parentDocument, error.Key, ErrorCategory.Warning, error.Value);
			}

			ErrorList.SortByDocument(this.parentDocument);
		}

		private void rtbText_TextChanged(object sender, EventArgs e)
		{
			this.OnTemplateModified();
		}

		// instance properties 
		public ModelTemplate Template
		{
			get
			{
				return this.modelTemplate;
			}

			set
			{
				// Assigning the same instance again does not reload, so any unsaved edits in the
				// editor survive it.
				if (this.modelTemplate != value)
				{
					this.modelTemplate = value;
					try
					{
						this.LoadTemplateText(this.modelTemplate);
					}
					catch (Exception ex)
					{
						// modelTemplate is already replaced when loading fails, so Template
						// returns the new value even though the editor shows the old text.
						ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "Can\'t load template. " + ex.Message);
					}
				}
			}
		}

		private void LoadTemplateText(ModelTemplate modelTemplate)
		{
			this.textEditor.Text = modelTemplate.TemplateText;
		}

		string ICommandTarget.ShortcutContext
		{
			get
			{
				// The "TextEditor" shortcut context applies only while the editor control has
				// focus. Otherwise the global shortcuts stay in effect.
				if (!this.rtbText.Focused)
				{
					return string.Empty;
				}

				return "TextEditor";
			}
		}

		void ICommandTarget.RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
		{
		}

		CommandStatus ICommandTarget.UpdateCommand(ICommand command, object instance)
		{
			if (this.textEditor != null && this.rtbText.Focused)
			{
				if (EntityDeveloper.StartupInfo.IsUnderVs)
				{
					// Under Visual Studio, a command the edit helpers do not claim falls through
					// to Unhandled so the host can process it.
					if (this.EditCommands_Update(command, instance))
						return CommandStatus.Ok;
				}
				else
				{
					return this.textEditor.UpdateCommand(command, instance);
				}
			}

			return CommandStatus.Unhandled;
		}

		CommandStatus ICommandTarget.InvokeCommand(ICommand command, object instance)
		{
			if (this.textEditor != null && this.rtbText.Focused)
			{
				if (EntityDeveloper.StartupInfo.IsUnderVs)
				{
					if (this.EditCommands_Invoke(command, instance))
					{
						return CommandStatus.Ok;
					}
				}
				else
				{
					return this.textEditor.InvokeCommand(command, instance);
				}
			}

			return CommandStatus.Unhandled;
		}

		// other methods 
		private bool EditCommands_Update(ICommand command, object instance)
		{
			// The Standard/Edit Copy, Cut and Paste commands go through the clipboard interface.
			// All other commands are delegated to the editor.
			if (command.Group == "Standard" && command.Category == "Edit")
			{
				if (command.Name == "Copy")
				{
					command.Enabled = ((IClipboardUser)this.textEditor).CanCopy;
					return true;
				}
				else if (command.Name == "Cut")
				{
					command.Enabled = ((IClipboardUser)this.textEditor).CanCut;
					return true;
				}
				else if (command.Name == "Paste")
				{
					command.Enabled = ((IClipboardUser)this.textEditor).CanPaste;
					return true;
				}
			}

			return this.textEditor.UpdateCommand(command, instance) == CommandStatus.Ok;
		}

		private bool EditCommands_Invoke(ICommand command, object instance)
		{
			if (command.Group == "Standard" && command.Category == "Edit")
			{
				if (command.Name == "Copy")
				{
					((IClipboardUser)this.textEditor).Copy();
					return true;
				}
				else if (command.Name == "Cut")
				{
					((IClipboardUser)this.textEditor).Cut();
					return true;
				}
				else if (command.Name == "Paste")
				{
					((IClipboardUser)this.textEditor).Paste();
					return true;
				}
			}

			return this.textEditor.InvokeCommand(command, instance) == CommandStatus.Ok;
		}

		public ITextSearchProvider NextTarget
		{
			get
			{
				return null;
			}
		}

		public ITextSearchProvider SearchTarget
		{
			get
			{
				return ((ITextSearchProvider)this.rtbText).SearchTarget;
			}
		}

		public void SetSearchFilter(string filter)
		{
		}

		public int ItemCount
		{
			get
			{
				return 1;
			}
		}

		internal void MoveCareteToPoint(TextSpan span)
		{
			if (span != null)
			{
				this.rtbText.Focus();
				// TextSpan.Left is taken as the column and Top as the line. Focus is set first so
				// the caret is visible.
				this.textEditor.CaretPosition = new System.Drawing.Point(span.Left, span.Top);
			}
		}

		public string TemplateBody
		{
			get
			{
				return this.textEditor.Text;
			}
		}

		private void OnTemplateModified()
		{
			if (this.TemplateModified != null)
			{
				string undoDescription;
				// Reports true while at least one undo entry exists. Undoing every change back to
				// the loaded text reports false.
				this.TemplateModified(((TextUndoManager)this.UndoManager).GetLastUndoDescription(out undoDescription) >= 0);
			}
		}

		public object UndoManager
		{
			get
			{
				return this.textEditor.UndoManager;
			}
		}

		IDocument IDocumentViewControl.Document
		{
			get
			{
				return this.parentDocument;
			}

			set
			{
			}
		}

		bool IDocumentViewControl.HasDataToSerialize
		{
			get
			{
				return false;
			}
		}

		bool IDocumentViewControl.Modified
		{
			get
			{
				// Modified state is owned by the parent document, and the setter ignores values
				// written by the shell.
				return this.parentDocument != null && this.parentDocument.Modified;
			}

			set
			{
			}
		}

		void IDocumentViewControl.LoadFromXml(XmlReader reader)
		{
		}

		void IDocumentViewControl.SaveToXml(XmlWriter writer)
		{
		}

		/// <summary>
		/// Subscriptions are discarded, so Changed is never raised through this interface.
		/// </summary>
		event EventHandler IDocumentViewControl.Changed
		{
			add
			{
			}

			remove
			{
			}
		}

		/// <summary>
		/// Only parserNoLanguage is attached to the text source here. csParser and vbParser are
		/// configured from resources but not connected in this method.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplateEditorFrame));
			this.textSource = new VelneNo.Editor.TextSource.TextSource(this.components);
			this.parserNoLanguage = new VelneNo.Syntax.Parser();
			this.csParser = new VelneNo.Syntax.Parser();
			this.vbParser = new VelneNo.Syntax.Parser();
			this.rtbText = new VelneNo.Editor.SyntaxEdit(this.components);
			this.SuspendLayout();
			// 
			// rtbText
			// 
			this.rtbText.BackColor = System.Drawing.SystemColors.Window;
			this.rtbText.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.rtbText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtbText.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.rtbText.Location = new System.Drawing.Point(0, 0);
			this.rtbText.Name = "rtbText";
			this.rtbText.Size = new System.Drawing.Size(695, 578);
			this.rtbText.TabIndex = 12;
			this.rtbText.TextChanged += new System.EventHandler(this.rtbText_TextChanged);
			// 
			// parserNoLanguage
			// 
			this.parserNoLanguage.Enabled = true;
			this.parserNoLanguage.XmlScheme = resources.GetString("parserNoLanguage.XmlScheme");
			this.textSource.Lexer = this.parserNoLanguage;
			this.textSource.Text = "";
			this.csParser.DefaultState = 0;
			this.csParser.Enabled = true;
			this.csParser.XmlScheme = resources.GetString("csParser.XmlScheme");
			this.vbParser.DefaultState = 0;
			this.vbParser.Enabled = true;
			this.vbParser.XmlScheme = resources.GetString("vbParser.XmlScheme");
			// 
			// TemplateEditorFrame
			// 
			this.Controls.Add(this.rtbText);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.MinimumSize = new System.Drawing.Size(50, 50);
			this.Name = "TemplateEditorFrame";
			this.Size = new System.Drawing.Size(695, 578);
			this.ResumeLayout(false);
		}

		// instance fields 
		private ModelTemplate modelTemplate;
		private ICodeEditor textEditor;
		private EdDocumentBase parentDocument;
		private IVsThemeService vsThemeService;
		private System.ComponentModel.IContainer components;
		private Parser csParser;
		private Parser vbParser;
		private VelneNo.Editor.TextSource.TextSource textSource;
		private Parser parserNoLanguage;
		private System.Windows.Forms.Control rtbText;
		/// <summary>
		/// Holds an empty string for predefined templates, otherwise the full path of the template
		/// file.
		/// </summary>
		private string fileName = string.Empty;

	}

}
