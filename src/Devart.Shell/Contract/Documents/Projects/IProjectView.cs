namespace Devart.Shell
{
    // A view of a project's objects as a tree (the object view); a search gives another tree.
    public interface IProjectView : IHierarchy
    {
        IProject Project { get; }
        bool AllowRefresh { get; set; }
        void ClearHierarchy();
        IHierarchy Search(string text);
    }
}
