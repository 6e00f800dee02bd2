/*
 * Groups the view-model factory, the OID extractor and the action service as read-only properties.
 */
namespace Devart.Diagram
{
    public interface IDiagramServices
    {
        IViewModelFactory ViewModelFactory { get; }

        IOidExtractor OidExtractor { get; }

        IDiagramActionService ActionService { get; }
    }
}
