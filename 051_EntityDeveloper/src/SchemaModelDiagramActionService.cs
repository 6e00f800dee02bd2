/*
 * Single shared action service for schema diagrams: it attaches a child view model to its parent
 * and lays out newly placed shapes, notes and stamps incrementally. AddModel chooses where the
 * child goes by the parent's runtime type.
 */
using Devart.Diagram;

namespace EntityDeveloper
{
    internal class SchemaModelDiagramActionService : IDiagramActionService
    {
        private static SchemaModelDiagramActionService instance = new SchemaModelDiagramActionService();

        private SchemaModelDiagramActionService()
        {
        }

        public static SchemaModelDiagramActionService Instance
        {
            get { return instance; }
        }

        #region IDiagramActionService Members

        public void AddModel(IModel parent, IModel child, DiagramSyncService syncService)
        {
            // A null parent with a non-null child reaches parent.AddChild and throws
            // NullReferenceException.
            if (child == null) return;

            // Children given to association, inheritance or relation property parents are not
            // attached anywhere.
            if (parent is ShapeObjectVwModel)
            {
                // Relation properties go to the separate RelationProperties collection, and a
                // complex type whose collection is null drops the child without error; every other
                // child goes to Properties.
                if ((parent is ClassVwModel || parent is ComplexTypeVwModel) && child is RelationPropertyVwModel)
                {
                    if (parent is ClassVwModel)
                        ((ClassVwModel)parent).RelationProperties.AddChild((RelationPropertyVwModel)child);
                    else
                    {
                        var modelT = (ComplexTypeVwModel)parent;
                        if (modelT.RelationProperties != null)
                            modelT.RelationProperties.AddChild((RelationPropertyVwModel)child);
                    }
                }
                else
                    ((ShapeObjectVwModel)parent).Properties.AddChild(child);
            }

            else if (parent is AssociationVwModel)
            { }
            else if (parent is InheritanceVwModel)
            { }
            else if (parent is RelationPropertyVwModel)
            { }
            else
                parent.AddChild(child);
        }

        /// <summary>
        /// Returns null rather than an empty array, so callers must handle null.
        /// </summary>
        public IModel[] GetDependencyModels(IModel model)
        {
            return null;
        }

        public void Layout(IModel model, Diagram diagram)
        {
            // Other model kinds keep their current position.
            if (model is ShapeObjectVwModel || model is NoteVwModel || model is StampVwModel)
                diagram.ControllerService.LayoutService.IncrementalLayout(new IModel[] { model });
        }

        #endregion
    }
}
