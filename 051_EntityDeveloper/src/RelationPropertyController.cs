/*
 * Controller for a navigation-property row in a shape. Every access reads the current
 * RelationProperty through DiagramSyncService, and renames are written back to it. The row is
 * drawn grey and disabled when the property is not generated, and its hint shows the name plus any
 * documentation. A double-click runs SelectRelationClassAction and sets a flag so the following
 * mouse-up is marked handled. Dragging is offered only when the model descriptor supports
 * complex-type relation properties.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Devart.Common;
using Devart.Diagram;
using Devart.Diagram.Theme;
using Devart.ObjectModel;

namespace EntityDeveloper
{
	[ComVisible(false)]
    internal class RelationPropertyController : PropertyControllerBase
	{
        public RelationPropertyController(ControllerService controllerService, IModel model)
			: base(controllerService, model)
		{ }

		public override string Name
		{
			get { return Property.Name; }
			set { Property.Name = value; }
		}

        public RelationProperty Property
		{
			get
			{
				DiagramSyncService syncService = ControllerService.Diagram.GetService<DiagramSyncService>();
				// Looked up on each access rather than cached. The cast fails if the view model
				// maps to another type.
				return (RelationProperty)syncService.GetDomainModel(Model);
			}
		}

		#region Properties

		protected override Color ForeColor
		{
			get 
			{
			    return Property.Generate ? base.ForeColor : Color.Gray;
			}
        }

        #endregion

        protected override void RegisterCommandHandlers()
        {
            base.RegisterCommandHandlers();
            // Marks the mouse-up handled exactly when a double-click has just run, then clears the
            // flag, so only that one mouse-up is affected.
            var forceRelationDrawingHandler = new AnonymousCommandHandler(this, ControllerService, new[] { typeof(MouseUpCommand) }, null);
            CommandHandlers.Add(forceRelationDrawingHandler);
            forceRelationDrawingHandler.CommandExecute += (sender, e) => { (e.Command as HandlableCommand).Handled = dblClicked; dblClicked = false; };
            CommandHandlers.Add(new RelationPropertyDeleteCommandHandler(this, ControllerService));
            CommandHandlers.Add(new AnonymousCommandHandler(this, ControllerService, new[] { typeof(SetTextCommand) }, new[] { typeof(EditAction) }, OnSetNameExecute));
        }

    	public override InteractionHandler GetInteractionHandler(Command command)
        {
            // Returns null when the property has no model or its descriptor lacks complex-type
            // relation property support.
            if (Property.Model != null && Property.Model.GetModelDescriptor().IsComplexTypeRelationPropertiesSupported)
                return new PropertyMoveInteractionHandler(this, ControllerService);
            return null;
        }

    	protected override Type[] GetAdditionalSupportedActions()
		{
			return new[] { typeof(SelectAssociationAction), typeof(SelectRelationClassAction), typeof(MigratePropertyAction) };
		}

        #region IPropertyController Members

        protected internal override Type GetPropertyEditAction()
        {
            // There is no edit action for navigation properties. Renaming goes through the
            // SetTextCommand handler registered above.
            return null;
        }
        #endregion

        protected override IShape CreateShape()
        {
            IShape shape = base.CreateShape();
            // The image update is bracketed by BeginUpdate and EndUpdate, and the bitmap comes
            // from the shared static cache.
            icon.BeginUpdate();
            icon.Image = IconBitmap;
            icon.MakeTransparent();
            icon.EndUpdate();
            return shape;
        }

        protected override void FillShape(IShape shapeToFill)
        {
            // Enabled is set from Generate before the base fill, so the fill sees the current
            // state.
            Model.Enabled = Property.Generate;
            base.FillShape(shapeToFill);
            shapeToFill.HintText = GetHint();
        }

        public override bool Execute(Command command)
        {
            // The hint is rebuilt on hover, so renames and documentation edits made since the last
            // fill are shown.
            if ((command is MouseEnterCommand) && (Shape != null))
            {
                Shape.HintText = GetHint();
            }
            return base.Execute(command);
        }

        private string GetHint()
        {
            string hint = string.Format("Navigation Property: {0}", Property.Name) + Environment.NewLine;
            // The name line always ends with a newline, for example "Navigation Property: Orders"
            // plus a line break. The documentation line is added only when its text is non-empty.
            if (!string.IsNullOrEmpty(Property.Documentation.ToString()))
                hint += "Documentation: " + Property.Documentation;
            return hint;
        }

        /// <summary>
        /// Static and loaded lazily, so every instance shares one bitmap taken from ThemedImages
        /// the first time it is requested.
        /// </summary>
        static Bitmap iconBitmap;
        private Bitmap IconBitmap
        {
            get
            {
                if (iconBitmap == null)
                    iconBitmap = ThemedImages.RelationProperty;
                return iconBitmap;
            }
        }

        private void OnSetNameExecute(object sender, CommandExecuteEventArgs e)
        {
            SetTextCommand setTextCommand = e.Command as SetTextCommand;
            // Writes the name only when the text actually differs from the current one.
            if (setTextCommand != null && Property.Name != setTextCommand.Text)
            {
                Property.Name = setTextCommand.Text;
            }
        }

        bool dblClicked;

        protected override void OnDblClickExecute(object sender, CommandExecuteEventArgs e)
        {
            Devart.Diagram.Action action = ControllerService.InteractionService.ActionService.GetAction(typeof(SelectRelationClassAction));
            action.Execute(this);
            ((MouseDoubleClickCommand)e.Command).Handled = true;
            // Read and cleared by the mouse-up handler registered in RegisterCommandHandlers.
            dblClicked = true;
        }
	}
}
