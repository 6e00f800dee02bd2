namespace Devart.Shell
{
    public interface IHierarchy
    {
        string Name { get; }
    }
}
