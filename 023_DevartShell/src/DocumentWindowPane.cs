using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.Common;
using Devart.Shell.Controls;
using Devart.Shell.Utils;

namespace Devart.Shell {
	/// <summary>
	/// Hosts the document's views in a docked control rather than a dialog. The document is added
	/// to the document list when the pane is created.
	/// </summary>
	internal sealed class DocumentWindowPane : Control, IDocumentWindow, ICommandTarget {
		private DocumentHostControl documentHostControl;
		private IDocument document;
		private IHelpContext helpContext;
		private ArrayList selectedObjects;
		private CommandTargetHelper commandTargetHelper;

		public DocumentWindowPane(IDocument document) {
			this.document = document;
			document.Window = this;

			documentHostControl = new DocumentHostControl(document);
			documentHostControl.TabStop = true;
			documentHostControl.Dock = DockStyle.Fill;
			// Opens the visible views that have controls and makes the InitialView view active, in
			// the same way as the dialog.
			for (int i = 0; i < document.Views.Count; i++) {
				IDocumentView view = document.Views[i];
				if (view.Visible && view.Control != null) {
					documentHostControl.OpenView(view);
					if (document.InitialView == view.Name)
						documentHostControl.ActiveView = view;
				}
			}
			this.Controls.Add(documentHostControl);

			commandTargetHelper = new CommandTargetHelper();
			Shell.RegisterDocumentCommandHandlers(commandTargetHelper);

			// Entering the host control makes this pane the active window and document.
			documentHostControl.Enter += new EventHandler(DocumentHostControlEnter);
			documentHostControl.Leave += new EventHandler(DocumentHostControlLeave);

			((IList)ServiceManager.Documents).Add(document);
		}

		/// <summary>
		/// Unlike the dialog, this pane does not unsubscribe from any service events here. It only
		/// detaches the document and removes its own handlers on the host control.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				document.Window = null;
				if (documentHostControl != null) {
					documentHostControl.Enter -= new EventHandler(DocumentHostControlEnter);
					documentHostControl.Leave -= new EventHandler(DocumentHostControlLeave);
					documentHostControl.Dispose();
					documentHostControl = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Handles F1 only while focus is inside the host control. Otherwise the request passes on
		/// to the parent controls.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs e) {
			if (documentHostControl.ContainsFocus) {
				ServiceManager.Commands.InvokeCommand("F1Help", "Standard", null);
				e.Handled = true;
			}
		}

		private void SetSelectedObjects(object selection, bool addAsCollection) {
			WindowService.SetSelectedObjects(ref selectedObjects, selection, addAsCollection);
			IPropertyBrowserService propertyBrowserService = ServiceManager.TryGetService<IPropertyBrowserService>();
			if (propertyBrowserService != null) propertyBrowserService.UpdateSelectedObject(false);
		}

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

		private void DocumentHostControlEnter(object sender, EventArgs e) {
			Activate();
		}

		private void DocumentHostControlLeave(object sender, EventArgs e) {}

		/// <summary>
		/// Возвращает отображаемый в данном окне документ.
		/// </summary>
		/// <value>Объект IDocument, описывающий текущий документ.</value>
		public IDocument Document {
			get { return document; }
		}

		/// <summary>
		/// Возвращает или устанавливает текущий активный вид данного документа в окне.
		/// </summary>
		/// <value>IDocumentView, представляющий активный вид окна.</value>
		public IDocumentView ActiveView {
			get { return documentHostControl == null ? null : documentHostControl.ActiveView; }
			set {
				// A hidden view is opened in the document before it becomes active.
				if (!ReferenceEquals(documentHostControl.ActiveView, value)) {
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
		/// Изменяет позиции видов документа в окне.
		/// </summary>
		public void SwapViews(IDocumentView view1, IDocumentView view2) {
			documentHostControl.SwapViews(view1, view2);
		}

		/// <summary>
		/// Предоставляет возможность открыть и отобразить вид документа, прежде незадействованный в окне.
		/// </summary>
		/// <param name="view">IDocumentView, представляющий вид документа, для показа которого будет использовано данное окно.</param>
		public void OnViewOpen(IDocumentView view) {
			documentHostControl.OpenView(view);
		}

		/// <summary>
		/// Предоставляет возможность закрыть на время видимость вида документа в окне.
		/// </summary>
		/// <param name="view">IDocumentView, представляющий вид документа, видимость которого в окне будет закрыта.</param>
		public void CloseView(IDocumentView view) {
			documentHostControl.CloseView(view);
		}

		/// <summary>
		/// Обрабатывает изменение состояния документа для данного окна.
		/// </summary>
		public void OnDocumentStateChanged() {
			// The "*" marks unsaved changes, and "&" is doubled so it is not read as a mnemonic.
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
				if (selectedObjects != null && selectedObjects.Count > 0) return selectedObjects[0];
				return null;
			}
			set {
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

		/// <summary>
		/// Активирует документ в данном окне.
		/// </summary>
		public void Activate() {
			OnDocumentStateChanged();
			ServiceManager.Windows.ActiveWindow = this;
			ServiceManager.Documents.ActiveDocument = document;
		}

		public void Close() {
			 // Closing the pane always saves a modified document, without prompting.
			 ServiceManager.Documents.CloseDocument(document, document.Modified ? SaveOptions.SaveChanges : SaveOptions.DiscardChanges);
		}

		#region ICommandTarget members

		public string ShortcutContext {
			get {
				ICommandTarget commandTarget = ActiveView != null ? ActiveView.Control as ICommandTarget : null;
				return commandTarget != null ? commandTarget.ShortcutContext : String.Empty;
			}
		}

		/// <summary>
		/// Command handlers belong in commandTargetHelper, so this call always throws.
		/// </summary>
		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update) {
			throw new InvalidOperationException();
		}

		public CommandStatus UpdateCommand(ICommand command, object instance) {
			return ServiceManager.Commands.UpdateCommand(command, instance, GetCommandTargetChain());
		}

		public CommandStatus InvokeCommand(ICommand command, object instance) {
			return ServiceManager.Commands.InvokeCommand(command, instance, GetCommandTargetChain());
		}

		#endregion

		#region IWindow Members

		bool IWindow.Visible {
			get { return Visible; }
			set { Visible = value; }
		}

		#endregion

	}

}
