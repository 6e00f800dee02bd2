/*
 * Two abstract base classes for shell documents. EdDocumentBase passes command routing to a
 * CommandTargetHelper, creates its error provider lazily through an overridable factory, and when
 * StartupInfo.IsUnderVs is set and themed colours are on, calls AdjustColors on each theme change.
 * OnClose clears the document's error list entries and detaches the theme handler. EdModelDocument
 * adds a ContextModel supplied through the explicit IModelContainer.Initialize; its descriptor,
 * action and dialog provider properties read that model, so they need Initialize to have run with
 * a non-null model.
 */
using System;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Utils;

namespace EntityDeveloper.NetShell
{
    internal abstract class EdDocumentBase : Document, ICommandTarget
    {
        /// <summary>
        /// Stays null until ErrorProvider is first read; because the base CreateErrorProvider
        /// returns null, every read calls the factory again unless a subclass returns an object.
        /// </summary>
        private IErrorProvider errorProvider;
        /// <summary>
        /// Set only when StartupInfo.IsUnderVs is set, and may still be null if the service is not
        /// found; being non-null enables UseThemedMenus and the unsubscribe in OnClose.
        /// </summary>
        private IVsThemeService vsThemeService;
        private CommandTargetHelper commandTargetHelper;

        public EdDocumentBase(string viewName)
            : base(null, null, viewName)
        {
            commandTargetHelper = new CommandTargetHelper();
            if (StartupInfo.IsUnderVs)
            {
                vsThemeService = ServiceManager.TryGetService<IVsThemeService>();
                // The theme is tracked only when themed colours are on; the handler is
                // detached when the document closes.
                if (vsThemeService != null && vsThemeService.UseThemedColors)
                {
                    vsThemeService.ThemeChanged += vsThemeService_ThemeChanged;                    
                }
            }
        }

        #region ICommandTarget members

        public CommandStatus InvokeCommand(ICommand command, object instance)
        {
            return commandTargetHelper.InvokeCommand(command, instance);
        }

        public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
        {
            commandTargetHelper.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
        }

        public string ShortcutContext
        {
            get { return commandTargetHelper.ShortcutContext; }
        }

        public CommandStatus UpdateCommand(ICommand command, object instance)
        {
            return commandTargetHelper.UpdateCommand(command, instance);
        }
        #endregion

        public IErrorProvider ErrorProvider
        {
            get
            {
                if (errorProvider == null)
                    errorProvider = CreateErrorProvider();
                return errorProvider;
            }
        }

        public override void OnClose()
        {
            ErrorList.Clear(this);
            // Removing a handler that was never attached is a no-op in C#, so this is fine when
            // themed colours were off and no subscription was made.
            if (vsThemeService != null)
                vsThemeService.ThemeChanged -= vsThemeService_ThemeChanged;
        }

        protected virtual IErrorProvider CreateErrorProvider()
        {
            return null;
        }

        /// <summary>
        /// True whenever the theme service was obtained, even when UseThemedColors was false and no
        /// theme handler was attached.
        /// </summary>
        protected bool UseThemedMenus
        {
            get
            {
                return vsThemeService != null;
            }
        }

        /// <summary>
        /// Dereferences vsThemeService, so it needs UseThemedMenus to be true; the casts to short
        /// wrap coordinates outside -32768 to 32767.
        /// </summary>
        protected void ShowContextMenu(ContextMenuKind kind, int x, int y)
        {            
            vsThemeService.ShowContextMenu(kind, (short)x, (short)y);            
        }

        protected virtual void AdjustUI()
        {            
        }

        protected virtual void AdjustColors(IVsThemeSnapshot themeSnap)
        {            
        }

        /// <summary>
        /// Takes a fresh snapshot on each change, so AdjustColors always receives the current
        /// theme.
        /// </summary>
        private void vsThemeService_ThemeChanged(object sender, EventArgs e)
        {
            AdjustColors(vsThemeService.GetSnapshot());
        }
    }
    
    internal abstract class EdModelDocument : EdDocumentBase, IModelContainer
    {
        /// <summary>
        /// Null until IModelContainer.Initialize runs; ModelDescriptor, ActionProvider and
        /// DialogProvider dereference it.
        /// </summary>
        private ContextModel contextModel;

        public EdModelDocument(string viewName):
            base(viewName)
        {            
        }

        protected ModelDescriptor ModelDescriptor
        {
            get { return contextModel.GetModelDescriptor(); }
        }

        protected ModelActionProvider ActionProvider
        {
            get { return contextModel.GetActionProvider(); }
        }

        protected ModelDialogProvider DialogProvider
        {
            get { return contextModel.GetDialogProvider(); }
        }

        #region IModelContainer
        protected virtual void Initialize(ContextModel contextModel)
        {
            // do nothing
        }

        /// <summary>
        /// Stores the model even when it is null, so passing null clears it; the overridable hook
        /// is called only for a non-null model.
        /// </summary>
        void IModelContainer.Initialize(ContextModel contextModel)
        {
            this.contextModel = contextModel;
            if (contextModel != null)
            {
                Initialize(contextModel);
            }
        }

        public ContextModel Model
        {
            get { return contextModel; }
        }        
        #endregion

    }

    
}
