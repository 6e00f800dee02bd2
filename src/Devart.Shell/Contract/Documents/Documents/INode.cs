namespace Devart.Shell
{
    public interface INode
    {
        string Name { get; }
        IHierarchy ParentHierarchy { get; }
        INode ParentNode { get; }
        string EditText { get; }
        bool IsExpanded { get; }
        // The object the property browser shows for the node.
        object BrowseObject { get; }
    }
}
