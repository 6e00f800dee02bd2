/*
 * Single shared bundle of the schema diagram's services: each property returns the shared Instance
 * of the view model factory, OidExtractor and action service classes, so every caller gets the
 * same objects.
 */
using System.ComponentModel.Design;

using Devart.Diagram;

namespace EntityDeveloper
{
    internal class SchemaModelDiagramServices : IDiagramServices
    {
        /// <summary>
        /// Created when the type is initialised; the private constructor prevents other instances.
        /// </summary>
        private static SchemaModelDiagramServices instance = new SchemaModelDiagramServices();

        private SchemaModelDiagramServices()
        {
        }

        public static SchemaModelDiagramServices Instance
        {
            get { return instance; }
        }

        #region IDiagramServices Members

        public IViewModelFactory ViewModelFactory
        {
            get { return SchemaModelViewModelFactory.Instance; }
        }

        public IOidExtractor OidExtractor
        {
            get { return SchemaModelOidExtractor.Instance; }
        }

        public IDiagramActionService ActionService
        {
            get { return SchemaModelDiagramActionService.Instance; }
        }

        #endregion
    }
}
