namespace Devart.Shell
{
    public interface IProject : IHierarchy
    {
        bool IsNew { get; }
        bool Modified { get; }
        IProjectConfigurationCollection Configurations { get; }
        INode GetItemByMoniker(string moniker, bool create);
        void OnClosing(ref SaveOptions saveOptions);
    }
}
