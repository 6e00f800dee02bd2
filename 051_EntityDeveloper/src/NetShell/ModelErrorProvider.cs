/*
 * Connects model-related errors to the shared error list and turns navigation from an entry into
 * selecting the error's tagged model object. Storage-model objects also bring up the model
 * explorer.
 */
namespace EntityDeveloper.NetShell
{
	using System;
	using Devart.Shell;
	using Devart.Shell.Utils;
	using EntityDeveloper;
	using EntityDeveloper.ModelServices;
	using EntityDeveloper.Storage;
	internal class ModelErrorProvider : IErrorProvider
	{

		// constructors 
		public ModelErrorProvider(ContextModel model) : 
				base()
		{
			// Navigation resolves the selection service from this model, so a null model is
			// rejected at construction.
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}

			this.Model = model;
		}


		// instance properties 
		internal ContextModel Model
		{
			get;
			set;
		}

		// instance methods 
		public IError AddError(ErrorCategory category, string description, string moniker, TextSpan span)
		{
			var error = new Error(this, category, description, moniker, span);
			ServiceManager.ErrorList.Add(error);
			return error;
		}

		public bool CanNavigate(IError error)
		{
			return true;
		}

		/// <summary>
		/// An error with no Tag object does nothing when navigated to.
		/// </summary>
		public void NavigateToError(IError error)
		{
			var errorObject = error.Tag;
			if (errorObject != null)
			{
				// select object 
				EntityDeveloper.Services.GetSelectionService(this.Model).SelectObject(null, errorObject);

				// activate model explorer 
				if (errorObject is StorageModelObjectBase)
				{
					EntityDeveloperModule.ActivateModelExplorerToolWindow();
				}
			}
		}

		public void OnRemoveError(IError error)
		{
		}

	}

}
