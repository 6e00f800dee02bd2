/*
 * Hosts the active document's outline control in a tool window and shows a text label when there
 * is no outline to show. The constructor subscribes to view, activation and close events of the
 * window and document services, and Dispose removes those handlers. Each document's outline
 * control is added once as a fill-docked child tagged with a document, then only hidden or shown
 * as the active document changes. When the tool window is not visible or cannot take focus, a flag
 * is set so the next paint fetches the outline. Closing a document drops its cached outline
 * controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
namespace Devart.Shell
{
	internal sealed class OutlineWindowControl : ToolWindowControl
	{
		public OutlineWindowControl() : base()
		{
			HelpKeyword = CommonHelpKeywords.DocumentOutline;

			CreateEmtpyLabel();

			// These handlers are detached in Dispose, so every subscription added here must also
			// be removed there.
			ServiceManager.Windows.WindowActiveViewChanged += WindowActiveViewChanged;
			ServiceManager.Documents.DocumentActivated += document_Activated;
			ServiceManager.Documents.DocumentClosed += document_Closed;

			// Picks up a document that is already active; the outline itself is not built yet but
			// deferred to the first OnPaint through the flag.
			document = ServiceManager.Documents.ActiveDocument;
			outlineUpdateRequired = document != null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Each service is looked up with TryGetService and checked for null, so
				// unsubscribing skips any service that is not available at disposal time.
				IDocumentService documentService = ServiceManager.TryGetService<IDocumentService>();
				if (documentService != null)
				{
					documentService.DocumentActivated -= document_Activated;
					documentService.DocumentClosed -= document_Closed;
				}

				IWindowService windowService = ServiceManager.TryGetService<IWindowService>();
				if (windowService != null)
					windowService.WindowActiveViewChanged -= WindowActiveViewChanged;
			}

			base.Dispose(disposing);
		}

		public Control CurrentControl
		{
			get
			{
				return currentControl;
			}
			set
			{
				// Switching hides the previous control, and the label is visible only while the
				// new value is null.
				if (currentControl != value)
				{
					if (currentControl != null)
						currentControl.Visible = false;

					emptyLabel.Visible = value == null;

					if (value != null)
					{
						// Controls are cached: a control is added and tagged with the current
						// document only the first time, and document_Closed later removes controls
						// by that tag.
						int i = Controls.IndexOf(value);

						if (i == -1)
						{
							value.Dock = DockStyle.Fill;
							value.Tag = document;
							Controls.Add(value);
						}
						value.Visible = true;
					}
					currentControl = value;
				}
			}
		}

		public void AssignDocument(IDocument document, bool force)
		{
			// With force false, re-activating the current document does nothing; force true
			// rebuilds even for the same document.
			if (this.document != document || force)
			{
				this.document = document;

				if (outlineWindow == null)
					outlineWindow = ServiceManager.Windows.FindToolWindow(ToolWindows.Outline);

				// The outline is fetched only when the tool window exists, is visible and this
				// control can focus; otherwise the flag defers the work to OnPaint and the label
				// is shown meanwhile. A document whose OutlineControl is null also ends with the
				// label, but without setting the flag.
				if (document != null && outlineWindow != null && outlineWindow.Visible && CanFocus)
				{
					Control outlineControl = document.OutlineControl;
					if (outlineControl != null)
					{
						CurrentControl = outlineControl;
						return;
					}
				}
				else
					outlineUpdateRequired = true;

				CurrentControl = null;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (outlineUpdateRequired && document != null && Visible)
			{
				// The flag is cleared before the assignment, so the deferred fetch happens once
				// per request.
				outlineUpdateRequired = false;
				CurrentControl = document.OutlineControl;
			}
		}

		private void CreateEmtpyLabel()
		{
			emptyLabel = new Label();
			emptyLabel.TextAlign = ContentAlignment.TopCenter;
			// The label starts 32 pixels below the top, is sized from the current control size,
			// and its four anchors keep it stretched when the window resizes.
			emptyLabel.Location = new Point(0, 32);
			emptyLabel.Size = new Size(Width, Height - 32);
			emptyLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			emptyLabel.AutoSize = false;
			emptyLabel.Text = ShellSR.EmptyOutline;

			Controls.Add(emptyLabel);
		}

		private void WindowActiveViewChanged(IDocumentWindow window, IDocumentView view, IDocumentView oldView)
		{
			AssignDocument(window.Document, true);
		}

		private void document_Activated(IDocument doc)
		{
			AssignDocument(doc, false);
		}

		private void document_Closed(IDocument doc)
		{
			// The current outline is dropped only when the closed document is the assigned one and
			// still has a window.
			if (document == doc && doc.Window != null)
			{
				CurrentControl = null;
				document = null;
			}

			// The index advances only when nothing is removed, because RemoveAt shifts the next
			// control into slot i; the control currently shown is kept even if it is tagged with
			// the closed document.
			for (int i = 0; i < Controls.Count;)
				if (Controls[i].Tag == doc && Controls[i] != currentControl)
					Controls.RemoveAt(i);
				else
					i++;
		}
		/// <summary>
		/// Found lazily on the first AssignDocument and retried there while it is still null.
		/// </summary>
		private IToolWindow outlineWindow;

		private IDocument document;
		private Control currentControl;
		private Label emptyLabel;
		private bool outlineUpdateRequired;
	}
}
