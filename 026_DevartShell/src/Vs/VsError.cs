/*
 * Wraps an IError in a shell ErrorTask so it can appear in the task list, converting its category
 * and position. Navigating from the task opens the error's source when needed and then asks the
 * error provider to go to the error. Help requests only show a message.
 */
#region Files and Directories
#region Using directives

using System;
using Microsoft.VisualStudio.Shell;
using Devart.Shell.Utils;

#endregion

namespace Devart.Shell.Vs
{
	/// <summary>
	/// VsError wraps the IError objects in Task
	/// objects for UIShell to display. This also presents the proper callback
	/// mechinisms for navigating to the error source and showing its help topic.
	/// </summary>
	internal sealed class VsError
	{
		#region General Private members

		ErrorTask errorTask = null;
		IError error = null;

		#endregion

		#region Constructors and Disposal

		public VsError(IError error) {
			this.error = error;

			errorTask = new ErrorTask();
			// category
			switch (error.Category) {
				case ErrorCategory.Error:
				case ErrorCategory.SevereError:
					errorTask.ErrorCategory = TaskErrorCategory.Error;
					break;
				case ErrorCategory.Warning:
					errorTask.ErrorCategory = TaskErrorCategory.Warning;
					break;
				case ErrorCategory.Message:
					errorTask.ErrorCategory = TaskErrorCategory.Message;
					break;
			}
			errorTask.Line   = error.Line > 0 ? error.Line-1 : 0;
			errorTask.Column = error.Column > 0 ? error.Column-1 : 0;
			errorTask.Document = error.Moniker;
			errorTask.Text = error.Description;

			// Let's make sure Task List can take us places when user asks.
			errorTask.Navigate += new EventHandler(this.OnNavigate);
			errorTask.Help += new EventHandler(this.OnShowHelp);
		}

		#endregion

		#region Public methods and properties
		public ErrorTask ErrorTask {
			get {return errorTask;}
		}

		public IError Error {
			get {return error;}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// When the error has no provider, its document is opened in the "Code" view. That document
		/// then becomes the provider for every listed error with the same moniker, so later
		/// navigations to them skip opening the editor. Any exception is traced and swallowed.
		/// </summary>
		private void OnNavigate(object sender, EventArgs args) {
			try {
				IErrorProvider errProv = null;

				if (error != null) {
					errProv = error.ErrorProvider;
					if (errProv == null && error.Moniker != null && error.Moniker != String.Empty) {
						IDocumentWindow win = ServiceManager.UIShell.OpenEditor(error.Moniker, "Code", error.EditorFactoryId, System.Text.Encoding.Default, null, null);
						if (win != null) {
							errProv = win.Document as IErrorProvider;
							IErrorList list = ServiceManager.ErrorList;
							for (int i = list.Count, j = 0; j < i; j++) {
								IError err = list[j];
								if (err.Moniker == error.Moniker)
									err.ErrorProvider = errProv;
							}
						}
					}
				}
				if( errProv != null ) {
					errProv.NavigateToError(error);
				}
			}
			catch( Exception ex )	{
				Tracer.WriteException(ex);
			}
		}

		private void OnShowHelp(object sender, EventArgs args) {
			ServiceManager.Messages.ShowError(null, "Help is not available.");
		}
		#endregion

	}
} /* end of Devart.Shell.Vs */
#endregion
