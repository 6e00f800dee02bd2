/*
 * Handles dragging properties and navigation properties to another class or onto the diagram
 * background. The constructor resolves the dragged row's domain object to capture its context
 * model and owning class. Init collects the dragged controllers plus every selected property
 * controller, sorts them and maps them to domain objects. On mouse up, ValidateMove gates the
 * drop. A background drop runs the move in an undo transaction that may create a new class shape.
 * A drop on a class or property moves the properties into that class, re-routes affected
 * associations and selects the moved items; Close runs in every case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Diagram;
using Devart.ObjectModel;

namespace EntityDeveloper
{
    internal class PropertyMoveInteractionHandler : MoveInteractionHandler
    {
        public PropertyMoveInteractionHandler(Controller controller, ControllerService controllerService)
            : base(controller, controllerService)
        {
            movableProperties = new List<ModelObjectBase>();
            var diagramSyncService = ControllerService.Diagram.GetService<DiagramSyncService>();
            // Precondition: the dragged model must map to a Property or RelationProperty, because
            // any other type fails the casts on the next two lines.
            ModelObjectBase model = (ModelObjectBase)diagramSyncService.GetDomainModel(controller.Model);
            contextModel = model is Property ? ((Property)model).Model : ((RelationProperty)model).Model;
            sourceClass = model is Property ? ((Property)model).ParentClass : ((RelationProperty)model).ParentClass;
        }

        public override void Init()
        {
            base.Init();
            var movableControllers = GetMovableControllers();
            // The controllers are sorted with IndexComparer before mapping, so movableProperties
            // follows that order. Clear stops entries from building up if Init runs again.
            Array.Sort(movableControllers, new IndexComparer<Controller>());
            movableProperties.Clear();
            movableProperties.AddRange(Array.ConvertAll(movableControllers, c => (ModelObjectBase)GetObjectByModel(c.Model)));
        }

        protected override Controller[] GetMovableControllers()
        {
            // A null result from the base is passed through. Otherwise each selected
            // PropertyController or RelationPropertyController not already listed is added. For
            // example, base [A] with selection [A, B] gives [A, B].
            var movableControllers = base.GetMovableControllers();
            if (movableControllers == null)
                return movableControllers;
            var allMovableControllers = new List<Controller>(movableControllers);
            foreach (var selection in ControllerService.SelectionService.Selections.Where(s => s is RelationPropertyController || s is PropertyController))
            {
                if (!allMovableControllers.Contains(selection))
                    allMovableControllers.Add(selection);
            }
            return allMovableControllers.ToArray();
        }

        protected override void OnMouseUp(DiagramMouseEventArgs e)
        {
            var orgParent = Controller.Parent;
            try
            {
                // ValidateMove can replace a text-box NewParent with its parent, so it must run
                // before NewParent is read below. An early return here still reaches Close in
                // finally.
                if (NewParent == null || !ValidateMove(e.Shape.Controller))
                {
                    return;
                }

                var ctx = NewParent as ContextController;
                var syncService = ControllerService.GetService<DiagramSyncService>() as ModelDiagramSyncService;
                ModelUtils.CheckArgumentNull(syncService, "syncService");

                if (ctx != null)
                {
                    // The lambda returns MoveProperties' result. Creating the new class shape and
                    // re-routing connectors happen inside the same transaction as the move.
                    Services.GetUndoHelper(ctx.ContextModel).ExecuteInTransaction("Properties migration",
                        () =>
                            {
                                BaseClass targetClass;
                                bool createShapeObject;
                                bool actionResult = ActionProvider.MoveProperties(movableProperties, out targetClass,
                                                                                  out createShapeObject);
                                if (actionResult)
                                {
                                    // When the move produced a new class, its shape is added if
                                    // the class is non-null and then placed at the drop point.
                                    if (createShapeObject)
                                    {
                                        if (targetClass != null)
                                            syncService.AddDomainClasses(new List<BaseClass> { targetClass }, true);
                                        ctx.ModifyShapeObjectLocation(targetClass, e.Point);
                                    }
                                    // For each moved navigation property whose association has a
                                    // view model and controller, the connector is re-routed after
                                    // the move.
                                    foreach (var p in movableProperties.Where(p => p is RelationProperty))
                                    {
                                        var viewModel = syncService.GetViewModel(((RelationProperty)p).Association);
                                        if (viewModel == null)
                                            continue;
                                        var controller = ControllerService.GetControllerForModel(viewModel);
                                        if (controller != null)
                                            new AutoRouteAction(ControllerService).Execute(controller);
                                    }
                                }
                                return actionResult;
                            });
                }
                else
                {
                    // index stays -1 unless the drop hits a property row. In that case the
                    // properties go to that row's position in its class. A compartment drop
                    // targets the compartment's owning shape, and any other target aborts.
                    int index = -1;
                    BaseClass target;
                    if (NewParent.Model is PropertyVwModel)
                    {
                        target = ((Property)GetObjectByModel(NewParent.Model)).ParentClass;
                        index = ((ITreeItem<IModel>)NewParent.Model).Index;
                    }
                    else if (NewParent.Model is ShapeObjectVwModel)
                        target = (BaseClass)GetObjectByModel(NewParent.Model);
                    else if (NewParent.Model is PropertiesVwModel || NewParent.Model is RelationPropertiesVwModel)
                        target = (BaseClass)GetObjectByModel(NewParent.Parent.Model);
                    else
                        return;

                    var movedProperties = ActionProvider.MoveProperties(movableProperties, target, index);
                    if (movedProperties == null)
                        return;
                    foreach (var p in movableProperties.Where(p => p is RelationProperty))
                    {
                        var viewModel = syncService.GetViewModel(((RelationProperty)p).Association);
                        if (viewModel == null)
                            continue;
                        var controller = ControllerService.GetControllerForModel(viewModel);
                        if (controller != null)
                            new AutoRouteAction(ControllerService).Execute(controller);
                    }
                    // Selects the view models of the actually moved properties and focuses the
                    // first one, if there are any.
                    var syncSvc = ControllerService.Diagram.GetService<DiagramSyncService>();
                    var selection = movedProperties.ConvertAll(p => syncSvc.GetViewModel(p)).ToArray();
                    ControllerService.SelectionService.ModelSelections = selection;
                    if (selection.Length > 0)
                        ControllerService.SelectionService.FocusedController =
                            ControllerService.GetControllerForModel(selection[0]);
                }
            }
            finally
            {
                Close();
            }
        }

        protected override bool ValidateMove(Controller parent)
        {
            bool canMove = base.ValidateMove(parent);
            if (!canMove)
                return canMove;
            // A text-box hit is lifted to its owning controller, so the checks below see the
            // property, compartment or shape.
            if (NewParent is TextBoxController)
                NewParent = NewParent.Parent;
            // Example: a navigation property owned by a complex type passes the first check only
            // when it is dropped on the diagram background (ContextController). Any navigation
            // property dropped on a class shape, its compartments or its rows is rejected.
            var rProperties = movableProperties.OfType<RelationProperty>();
            // Forbid complex association migration
            if (rProperties.Any(p => (p.RelationClass is ComplexType) || (p.ParentClass is ComplexType && !(NewParent is ContextController))))
                return false;
            // Forbid migration from another class
            if (rProperties.Any(p => p.ParentClass != sourceClass) || movableProperties.OfType<Property>().Any(p => p.ParentClass != sourceClass))
                return false;
            // Forbid migration of complex association property from/into another property
            if (movableProperties.Any(r => r is RelationProperty) 
                && (NewParent is ClassController || ((NewParent is RelationPropertiesController || NewParent is PropertiesController) && NewParent.Parent is ClassController) || ((NewParent is RelationPropertyController || NewParent is PropertyController) && NewParent.Parent.Parent is ClassController)))
                return false;
            // Also rejects the dragged row's own grandparent controller, which is the class it
            // already belongs to when the row sits in a compartment, and rejects enum types.
            canMove = NewParent != Controller.Parent.Parent && !(NewParent is EnumTypeController);
            return canMove;
        }

        #region Fields

        ContextModel contextModel;
        BaseClass sourceClass;

        #endregion

        #region Properties

        /// <summary>
        /// Resolved on every access from the context model captured in the constructor.
        /// </summary>
        ModelActionProvider ActionProvider
        {
            get
            {
                return Services.GetActionProvider(contextModel);
            }
        }

        #endregion

        /// <summary>
        /// Maps a view model to its domain object through its Oid, and returns null when the model
        /// is not an IOidHolder.
        /// </summary>
        object GetObjectByModel(IModel model)
        {
            IOidHolder holder = model as IOidHolder;
            if (holder != null)
            {
                var diagramSyncService = ControllerService.GetService<DiagramSyncService>();
                ModelUtils.CheckArgumentNull(diagramSyncService, "syncService");
                return diagramSyncService.DomainServices.OidProvider.GetObject(holder.Oid);
            }
            return null;
        }

        /// <summary>
        /// Domain objects being dragged. Init rebuilds it in sorted order, and ValidateMove and
        /// OnMouseUp read it.
        /// </summary>
        readonly List<ModelObjectBase> movableProperties;

    }
}
