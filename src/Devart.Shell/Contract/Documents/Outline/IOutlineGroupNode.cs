namespace Devart.Shell
{
    // A node shown under a group title; nodes of one group share a GroupIndex above 0.
    public interface IOutlineGroupNode : IOutlineNode
    {
        int GroupIndex { get; }
        string GroupTitle { get; }
    }
}
