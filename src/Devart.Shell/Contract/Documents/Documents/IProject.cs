namespace Devart.Shell
{
    public interface IProject : IHierarchy
    {
        bool IsNew { get; }
        System.Guid Guid { get; }
        string ProjectPath { get; }
        void Save(string path);
        // The project's objects as a tree for the object view.
        IProjectView CreateViewHierarchy();
        bool Modified { get; }
        IProjectConfigurationCollection Configurations { get; }
        INode GetItemByMoniker(string moniker, bool create);
        void OnClosing(ref SaveOptions saveOptions);
    }
}
