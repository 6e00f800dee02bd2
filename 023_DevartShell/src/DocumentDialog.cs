/*
 * Shows one document's views in a resizable dialog with Reset, OK, Cancel and Help buttons. The
 * constructor links the document to the dialog and opens its visible views in a
 * DocumentHostControl. It also subscribes to the global window and document events, which Dispose
 * removes before restoring the window that was active before. Commands go through a chain made of
 * the document, the active view's control and a CommandTargetHelper. Undo, document-change and
 * active-view events keep the Reset and OK buttons in step with the document's undo state. Closing
 * asks whether to save a modified document unless the dialog closes with OK, then closes the
 * document through the document service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Data.Common;
using Devart.Shell.Controls;
using Devart.Shell.Utils;

namespace Devart.Shell {
	/// <summary>
	/// Диалог, отображающий виды документа.
	/// </summary>
	internal sealed class DocumentDialog : SizeableDialog, IDocumentWindow, ICommandTarget {
		private Button btReset;
		private Button btOK;
		private Button btCancel;
		private Button btHelp;
		private DocumentHostControl documentHostControl;
		private LineControl bottomLine;
		private IDocument document;
		private IHelpContext helpContext;
		private ArrayList selectedObjects;
		private CommandTargetHelper commandTargetHelper;
		private bool shouldOpenLocalHelp;
		private IWindow prevActiveWindow;

		/// <summary>
		/// Создает и инициализирует диалог документа.
		/// </summary>
		/// <param name="document">Документ, который будет отображен в данном диалоге.</param>
		public DocumentDialog(IDocument document, IWindow prevActiveWindow) {
			LayoutInfo = LayoutInfo.Scaling | LayoutInfo.Moving | LayoutInfo.Sizing;
			InitializeComponent();
			// Must follow InitializeComponent, because it replaces the literal button texts the
			// designer code assigns.
			InitializeStrings();

			this.document = document;
			// The link back to the dialog is cleared in Dispose; Windows_WindowActiveViewChanged
			// compares against it to find events for this dialog.
			document.Window = this;

			documentHostControl = new DocumentHostControl(document);
			documentHostControl.TabStop = true;
			documentHostControl.Dock = DockStyle.Fill;
			documentHostControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			documentHostControl.Location = new Point(0, 0);
			documentHostControl.Size = new Size(640, 463);
			// Only views that are visible and already have a control are opened. The view whose
			// Name equals InitialView becomes active.
			for (int i = 0; i < document.Views.Count; i++) {
				IDocumentView view = document.Views[i];
				if (view.Visible && view.Control != null) {
					documentHostControl.OpenView(view);
					if (document.InitialView == view.Name)
						documentHostControl.ActiveView = view;
				}
			}
			// The check runs only in debug builds. If no opened view matches InitialView, the
			// active view is whatever the host control chose.
			Debug.Assert(documentHostControl.ActiveView != null, "ActiveView == null");
			Controls.Add(documentHostControl);
			// Both services outlive the dialog, so Dispose detaches these handlers. Removing with
			// a new delegate works because delegates compare by target and method.
			ServiceManager.Windows.WindowActiveViewChanged += new DocumentWindowEventHandler(Windows_WindowActiveViewChanged);
			ServiceManager.Documents.DocumentChanged += new DocumentEventHandler(Documents_DocumentChanged);

			commandTargetHelper = new CommandTargetHelper();
			// The helper goes at the end of every command chain built by GetCommandTargetChain.
			Shell.RegisterDocumentCommandHandlers(commandTargetHelper);

			// All four buttons share one LostFocus handler. It sets shouldOpenLocalHelp, which
			// documentHostControl_Leave clears; btHelp_Click reads the flag.
			btReset.LostFocus += new EventHandler(btReset_LostFocus);
			btOK.LostFocus += new EventHandler(btReset_LostFocus);
			btCancel.LostFocus += new EventHandler(btReset_LostFocus);
			btHelp.LostFocus += new EventHandler(btReset_LostFocus);
			documentHostControl.Leave += new EventHandler(documentHostControl_Leave);

			this.prevActiveWindow = prevActiveWindow;
		}

		/// <summary>
		/// Событие, вызываемое при изменении видимости контрола.
		/// </summary>
		/// <param name="e">Объект EventArgs, содержащий данные о событии.</param>
		protected override void OnVisibleChanged(EventArgs e) {
			base.OnVisibleChanged(e);
			// Moves keyboard focus into the document views whenever visibility changes, rather
			// than onto a button.
			documentHostControl.Focus();
		}

		/// <summary>
		/// Освобождает управляемые ресурсы, используемые диалогом.
		/// </summary>
		/// <param name="disposing">true, если выполняется освобождение управляемых и неуправляемых ресурсов; false  — освобождаются только неуправляемые ресурсы.</param>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				// Makes the window that was active before the dialog opened active again. If that
				// window hosts a document, its document becomes the active document too. The field
				// is cleared so a second Dispose call does not restore it again.
				if (prevActiveWindow != null) {
					ServiceManager.Windows.ActiveWindow = prevActiveWindow;
					IDocumentWindow documentWindow = prevActiveWindow as IDocumentWindow;
					if (documentWindow != null) ServiceManager.Documents.ActiveDocument = documentWindow.Document;
					prevActiveWindow = null;
				}
				document.Window = null;
				ServiceManager.Windows.WindowActiveViewChanged -= new DocumentWindowEventHandler(Windows_WindowActiveViewChanged);
				ServiceManager.Documents.DocumentChanged -= new DocumentEventHandler(Documents_DocumentChanged);
				if (documentHostControl != null) {
					documentHostControl.Dispose();
					documentHostControl = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Вызывается при загрузке формы.
		/// </summary>
		/// <param name="e">Объект EventArgs, содержащий данные о событии.</param>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// The caption is built first. The dialog then registers itself as the active window
			// and its document as the active document; Dispose undoes this.
			OnDocumentStateChanged();
			ServiceManager.Windows.ActiveWindow = this;
			ServiceManager.Documents.ActiveDocument = document;
		}

		/// <summary>
		/// Событие, вызываемое при закрытии формы перед ее закрытием.
		/// </summary>
		/// <param name="e">Аргумент CancelEventArgs, содержащий данные события свойства.</param>
		protected override void OnClosing(CancelEventArgs e) {
			// The prompt appears only for a modified document when the dialog is not closing with
			// OK. Answer 0 (Yes) turns the result into OK and keeps saveChanges true. Answer 1
			// (No) discards the changes. Answer 2 discards and also cancels the close. Any other
			// answer falls through with saveChanges still true.
			bool saveChanges = document.Modified;
			if (saveChanges && DialogResult != DialogResult.OK) {
				string message = String.Format(CultureInfo.CurrentCulture, ShellSR.DocumentModification, Document.Name);
				int answer = ServiceManager.Messages.ShowCustomMessage(null, message, ServiceManager.Messages.DefaultCaption,
					new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.CancelButton }, 0, 2, MessageBoxIcon.Question);
				switch (answer) {
					case 0: DialogResult = DialogResult.OK; break;
					case 1: saveChanges = false; break;
					case 2: saveChanges = false; e.Cancel = true; break;
				}
			}
			if (!e.Cancel) {
				try {
					// A DbException while closing is reported and keeps the dialog open. Other
					// exceptions propagate.
					ServiceManager.Documents.CloseDocument(document, saveChanges ? SaveOptions.SaveChanges : SaveOptions.DiscardChanges);
				}
				catch (DbException exception) {
					ServiceManager.HandleException(this, exception);
					e.Cancel = true;
				}
			}
			base.OnClosing(e);
		}

		/// <summary>
		/// Вызывается, когда пользователь нажимает клавишу «Справка».
		/// </summary>
		/// <param name="e">Объект HelpEventArgs, содержащий данные о событии.</param>
		protected override void OnHelpRequested(HelpEventArgs e) {
			// With focus inside the document views, F1 goes to the F1Help command so the active
			// view can answer. Otherwise the dialog's own help keyword is shown. Marking the event
			// handled stops further help processing.
			if (documentHostControl.ContainsFocus) ServiceManager.Commands.InvokeCommand("F1Help", "Standard", null);
			else ServiceManager.Help.ShowHelpFromF1Keyword(CommonHelpKeywords.DocumentDialog);
			e.Handled = true;
		}

		/// <summary>
		/// Lays out a 640x520 client area with the buttons at y 485 below a separator at y 473.
		/// Reset and OK start disabled; document and command events enable them later. OK and
		/// Cancel act as the Enter and Escape buttons.
		/// </summary>
		private void InitializeComponent() {
			this.btReset = new Button();
			this.btCancel = new Button();
			this.btOK = new Button();
			this.btHelp = new Button();

			this.bottomLine = new LineControl();

			this.SuspendLayout();

			//
			// bottomLine
			//
			this.bottomLine.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.bottomLine.Location = new Point(0, 473);
			this.bottomLine.Name = "bottomLine";
			this.bottomLine.Size = new Size(640, 2);
			this.bottomLine.TabIndex = 100;
			//
			// btReset
			//
			this.btReset.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btReset.AutoSize = true;
			this.btReset.Enabled = false;
			this.btReset.FlatStyle = FlatStyle.System;
			this.btReset.Location = new Point(10, 485);
			this.btReset.Name = "btReset";
			this.btReset.Size = new Size(75, 25);
			this.btReset.TabIndex = 101;
			this.btReset.Click += new EventHandler(btReset_Click);
			this.btReset.Text = "Reset";
			//
			// btOK
			//
			this.btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btOK.DialogResult = DialogResult.OK;
			this.btOK.Enabled = false;
			this.btOK.FlatStyle = FlatStyle.System;
			this.btOK.Location = new Point(395, 485);
			this.btOK.Name = "btOK";
			this.btOK.Size = new Size(75, 25);
			this.btOK.TabIndex = 102;
			this.btOK.Text = "OK";
			//
			// btCancel
			//
			this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btCancel.DialogResult = DialogResult.Cancel;
			this.btCancel.FlatStyle = FlatStyle.System;
			this.btCancel.Location = new Point(475, 485);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new Size(75, 25);
			this.btCancel.TabIndex = 103;
			this.btCancel.Text = "Cancel";
			//
			// btHelp
			//
			this.btHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btHelp.FlatStyle = FlatStyle.System;
			this.btHelp.Location = new Point(555, 485);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new Size(75, 25);
			this.btHelp.TabIndex = 104;
			this.btHelp.Click += new EventHandler(this.btHelp_Click);
			this.btHelp.Text = "Help";
			//
			// DocumentEditorForm
			//
			this.AcceptButton = this.btOK;
			this.CancelButton = this.btCancel;
			this.ClientSize = new Size(640, 520);
			this.Controls.AddRange(new Control[] { this.btReset, this.btOK, this.btCancel, this.btHelp, this.bottomLine });
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(400, 280);
			this.Name = "DocumentEditorForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.CenterParent;

			this.ResumeLayout(false);
		}

		private void InitializeStrings() {
			btReset.Text = ShellRes.DocumentDialog_btReset_Text;
			btOK.Text = ShellRes.DocumentDialog_btOK_Text;
			btCancel.Text = ShellRes.DocumentDialog_btCancel_Text;
			btHelp.Text = ShellRes.DocumentDialog_btHelp_Text;
		}

		/// <summary>
		/// Возвращает отображаемый в данном окне документ.
		/// </summary>
		/// <value>Объект IDocument, описывающий текущий документ.</value>
		public IDocument Document {
			get { return document; }
		}

		/// <summary>
		/// Возвращает или устанавливает текущий активный вид данного документа в диалоге.
		/// </summary>
		/// <value>IDocumentView, представляющий активный вид диалога.</value>
		public IDocumentView ActiveView {
			// Returns null once Dispose has released the host control.
			get { return documentHostControl == null ? null : documentHostControl.ActiveView; }
			set {
				if (!ReferenceEquals(documentHostControl.ActiveView, value)) {
					// A hidden view is opened through the document first, so the host has it
					// before it is made active.
					if (value != null && !value.Visible)
						document.OpenView(value);
					documentHostControl.ActiveView = value;
				}
			}
		}

		/// <summary>
		/// Возвращает иерархию окна, создающего данный документ.
		/// </summary>
		/// <value>Объект IHierarchy, описывающий текущую иерархию.</value>
		public IHierarchy Hierarchy {
			get { return document.Hierarchy; }
		}

		/// <summary>
		/// Возвращает данные, из которых создается окно, отображающее конкретный документ.
		/// </summary>
		public INode Item {
			get { return document.Item; }
		}

		public bool DrawBorders {
			get { return documentHostControl.DrawBorders; }
			set { documentHostControl.DrawBorders = value; }
		}

		/// <summary>
		/// Предоставляет возможность открыть и отобразить вид документа, преждде незадействованный в диалоге.
		/// </summary>
		/// <param name="view">IDocumentView, представляющий вид документа, для показа которого будет использован данный диалог.</param>
		public void OnViewOpen(IDocumentView view) {
			documentHostControl.OpenView(view);
		}

		/// <summary>
		/// Предоставляет возможность закрыть на время видимость вида документа в диалоге.
		/// </summary>
		/// <param name="view">IDocumentView, представляющий вид документа, видимость которого в окне будет закрыта.</param>
		public void CloseView(IDocumentView view) {
			documentHostControl.CloseView(view);
		}

		public void SwapViews(IDocumentView view1, IDocumentView view2) {}

		/// <summary>
		/// Обрабатывает изменение состояния документа для данного окна.
		/// </summary>
		public void OnDocumentStateChanged() {
			// Shortened document name with "*" appended while the document is modified.
			string shortCaption = MiscUtils.GetShortCaption(document.Name, this);
			if (document.Modified) shortCaption += "*";
			Text = FileUtils.DuplicateMnemonicChar(shortCaption);
		}

		/// <summary>
		/// Задает реакцию при закрытии документа.
		/// </summary>
		public void OnDocumentClosed() {}

		/// <summary>
		/// Возвращает или задает заголовок окна.
		/// </summary>
		public string Caption {
			get { return Text; }
			set { Text = value; }
		}

		/// <summary>
		/// Возвращает или задает объект, выбранный в окне.
		/// </summary>
		public object SelectedObject {
			get {
				// The first element of the selection, or null when nothing is selected.
				if (selectedObjects != null && selectedObjects.Count > 0) return selectedObjects[0];
				return null;
			}
			set {
				// Both setters go through SetSelectedObjects; the flag says whether the value is
				// taken as a collection or as a single object.
				SetSelectedObjects(value, false);
			}
		}

		/// <summary>
		/// Возвращает или задает коллекцию объектов, выбранных в окне.
		/// </summary>
		public ICollection SelectedObjects {
			get { return selectedObjects; }
			set {
				SetSelectedObjects(value, true);
			}
		}

		/// <summary>
		/// Возвращает или задает текущий контекст справки.
		/// </summary>
		public IHelpContext HelpContext {
			get { return helpContext; }
			set { helpContext = value; }
		}

		public void ShowNoActivate() {}

		#region ICommandTarget members
		public string ShortcutContext {
			get {
				// Empty when the active view does not implement ICommandTarget.
				ICommandTarget commandTarget = ActiveView as ICommandTarget;
				return commandTarget != null ? commandTarget.ShortcutContext : String.Empty;
			}
		}

		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update) {
			// Handlers cannot be registered on the dialog itself; registration goes through the
			// CommandTargetHelper, so this always throws.
			throw new InvalidOperationException();
		}

		public CommandStatus UpdateCommand(ICommand command, object instance) {
			return ServiceManager.Commands.UpdateCommand(command, instance, GetCommandTargetChain());
		}

		public CommandStatus InvokeCommand(ICommand command, object instance) {
			IList<ICommandTarget> commandTargets = GetCommandTargetChain();
			CommandStatus invokeStatus = ServiceManager.Commands.InvokeCommand(command, instance, commandTargets);
			// After Standard.Undo, the command is re-queried against the same chain. Reset is then
			// enabled only if Undo is still Supported and enabled, the same rule CanReset uses.
			if (command.Name == "Undo" && command.Group == "Standard") {
				CommandStatus updateStatus = ServiceManager.Commands.UpdateCommand(command, instance, commandTargets);
				btReset.Enabled = updateStatus == CommandStatus.Supported && command.Enabled;
			}
			return invokeStatus;
		}
		#endregion

		private void SetSelectedObjects(object selection,  bool addAsCollection) {
			// The property browser is refreshed after every change, if that service is present.
			WindowService.SetSelectedObjects(ref selectedObjects, selection, addAsCollection);
			IPropertyBrowserService propertyBrowserService = ServiceManager.TryGetService<IPropertyBrowserService>();
			if (propertyBrowserService != null) propertyBrowserService.UpdateSelectedObject(false);
		}

		/// <summary>
		/// Order is document, then the active view's control, then the helper; each is added only
		/// if it implements ICommandTarget. For example, with no active view and a document that
		/// isn't a command target, the chain holds only the helper.
		/// </summary>
		private IList<ICommandTarget> GetCommandTargetChain() {
			List<ICommandTarget> commandTargets = new List<ICommandTarget>();
			ICommandTarget commandTarget = document as ICommandTarget;
			if (commandTarget != null) commandTargets.Add(commandTarget);
			if (ActiveView != null) {
				commandTarget = ActiveView.Control as ICommandTarget;
				if (commandTarget != null) commandTargets.Add(commandTarget);
			}
			commandTargets.Add(commandTargetHelper);
			return commandTargets;
		}

		/// <summary>
		/// True only when the Standard.Undo command exists, reports Supported for the current chain
		/// and is enabled. A missing command gives false.
		/// </summary>
		private bool CanReset() {
			ICommand command = ServiceManager.Commands.FindCommand("Undo", "Standard");
			if (command != null) {
				CommandStatus updateStatus = ServiceManager.Commands.UpdateCommand(command, null, GetCommandTargetChain());
				return updateStatus == CommandStatus.Supported && command.Enabled;
			}
			return false;
		}

		private void Documents_DocumentChanged(IDocument document) {
			// The parameter hides the field, so the comparison is with this.document. Other
			// documents' changes are ignored. Both buttons follow CanUndo.
			if (ReferenceEquals(document, this.document))
				btReset.Enabled = btOK.Enabled = document.CanUndo;
		}

		private void Windows_WindowActiveViewChanged(IDocumentWindow window, IDocumentView view, IDocumentView oldView) {
			// Document.Window is this dialog while the document stays linked to it, so only view
			// changes in this dialog update Reset.
			if (ReferenceEquals(window, Document.Window))
				btReset.Enabled = CanReset();
		}

		private void btReset_Click(object sender, EventArgs e) {
			ICommand command = ServiceManager.Commands.FindCommand("Undo", "Standard");
			// Runs Undo through this dialog's chain. OK then follows the Modified flag, and Reset
			// is re-evaluated, possibly disabling itself when nothing is left to undo.
			if (command != null)
				 ServiceManager.Commands.InvokeCommand(command, null, GetCommandTargetChain());
			btOK.Enabled = document.Modified;
			btReset.Enabled = CanReset();
		}

		private void btHelp_Click(object sender, EventArgs e) {
			// Shows the dialog's help when a button last lost focus; after focus leaves the
			// document views, F1Help goes to the command service.
			if (shouldOpenLocalHelp) ServiceManager.Help.ShowHelpFromF1Keyword(CommonHelpKeywords.DocumentDialog);
			else ServiceManager.Commands.InvokeCommand("F1Help", "Standard", null);
		}

		private void btReset_LostFocus(object sender, EventArgs e) {
			shouldOpenLocalHelp = true;
		}

		private void documentHostControl_Leave(object sender, EventArgs e) {
			shouldOpenLocalHelp = false;
		}

		#region IWindow Members

		bool IWindow.Visible {
			get { return Visible; }
			set { Visible = value; }
		}

		void IWindow.Close() {
			// Goes through the normal form close, so OnClosing still prompts to save and closes
			// the document.
			base.Close();
		}

		void IWindow.Activate() {
			Activate();
		}

		#endregion
	}

}
