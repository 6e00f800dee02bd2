namespace Devart.Shell
{
    public interface IHierarchy
    {
        string Name { get; }
        // The nodes below a node (below the top with null), one of them by index.
        System.Collections.IList GetChildren(INode parent);
        INode GetChild(INode parent, int index);
        // Rebuilds the nodes below a node (all with null).
        void StartRefresh(INode parent);
        // Finds the node of a path of names (separated by \u0001), expanding the nodes on the way,
        // the last one too when expandLast is set; select asks a view to select it.
        INode ExpandPath(string path, bool expandLast, bool select);
    }
}
