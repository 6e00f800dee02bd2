namespace Devart.Shell
{
    public interface IProjectWorkspace
    {
        /// <summary>
        /// The ref parameters let the workspace change the save options and the target file name.
        /// </summary>
        bool PreSaveProject(IProject project, ref SaveOptions saveOptions, ref string newFileName);
        bool SaveProject(IProject project, ref SaveOptions saveOptions, ref string newFileName);
        bool RemoveProject(IProject project);
        void OnWorkspaceSaved();
    }
}
