/*
 * Holds the ContextModel passed through IModelContainer.Initialize and exposes model-scoped
 * services that are fetched lazily. On first read, each protected property asks
 * Services.GetService for its type, keyed by Model, and caches the result in its field, so
 * Initialize must run before any of them is used. A null lookup result is not cached, and the next
 * read asks for it again.
 */
using System;

namespace EntityDeveloper
{
	public class ModelService : IModelContainer
	{
		private ContextModel model;
		private ModelDescriptor modelDescriptor;
		private ModelActionProvider actionProvider;
		private ModelDialogProvider dialogProvider;
		private ModelServices.ISearchService searchTargetProvider;
		private UndoHelper undoHelper;

		/// <summary>
		/// The explicit interface member forwards to the virtual overload, so subclasses can extend
		/// setup.
		/// </summary>
		void IModelContainer.Initialize(ContextModel contextModel)
		{
			Initialize(contextModel);
		}

		/// <summary>
		/// Rejects null. Calling it again replaces the model but keeps any services already cached
		/// for the previous model.
		/// </summary>
		protected virtual void Initialize(ContextModel model)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			this.model = model;
		}

		public ContextModel Model
		{
			get { return model; }
		}

		protected ModelDescriptor ModelDescriptor
		{
			get 
			{
				if (modelDescriptor == null)
					modelDescriptor = Services.GetService<ModelDescriptor>(Model);

				return modelDescriptor;
			}
		}

		protected ModelActionProvider ActionProvider
		{
			get
			{
				if (actionProvider == null)
					actionProvider = Services.GetService<ModelActionProvider>(Model);

				return actionProvider;
			}
		}

		protected ModelDialogProvider DialogProvider
		{
			get 
			{
				if (dialogProvider == null)
					dialogProvider = Services.GetService<ModelDialogProvider>(Model);

				return dialogProvider;
			}
		}

		protected ModelServices.ISearchService SearchTargetProvider
		{
			get
			{
				if (searchTargetProvider == null)
					searchTargetProvider = Services.GetService<ModelServices.ISearchService>(Model);

				return searchTargetProvider;
			}
		}

		protected UndoHelper UndoHelper
		{
			get 
			{
				if (undoHelper == null)
					undoHelper = Services.GetService<UndoHelper>(Model);

				return undoHelper;
			}
		}
	}
}
