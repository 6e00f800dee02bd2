/*
 * Base error provider tied to one shell document. AddError builds an Error that points back at
 * this provider and adds it to the shell-wide error list. NavigateToError activates the document's
 * window, then hands off to a subclass hook that moves to the error.
 */
using System;

using Devart.Shell;
using Devart.Shell.Utils;

namespace EntityDeveloper.NetShell {
	internal class ErrorProviderBase<TDocument> : IErrorProvider where TDocument : IDocument {
		/// <summary>
		/// Leaves the document null, so NavigateToError does nothing and CanNavigate returns false.
		/// </summary>
		protected ErrorProviderBase() {
		}

		public ErrorProviderBase(TDocument parentDocument) {
			if (parentDocument == null) {
				throw new ArgumentNullException("parentDocument");
			}
			this.parentDocument = parentDocument;
		}

		public virtual IError AddError(ErrorCategory category, string description, string moniker, TextSpan span) {
			IError newError = new Error(this, category, description, moniker, span);
			ServiceManager.ErrorList.Add(newError);
			return newError;
		}

		public void NavigateToError(IError error) {
			if (Document == null) return;
			if (Document.Window != null) {
				Document.Window.Activate();
			}
			NavigateToErrorInternal(error);
		}

		protected virtual void NavigateToErrorInternal(IError error) {
		}

		public virtual void OnRemoveError(IError error) {
		}

		public bool CanNavigate(IError error) {
			return parentDocument != null;
		}

		#region Properties

		protected TDocument Document {
			get { return parentDocument; }
		}

		#endregion

		#region Fields

		private TDocument parentDocument;

		#endregion
	}
}
