namespace Devart.Shell
{
    public interface INode
    {
        string Name { get; }
        IHierarchy ParentHierarchy { get; }
    }
}
