namespace Devart.Shell
{
    public enum LookInPlace
    {
        /// <summary>
        /// None is 0, the default, meaning that no search scope is chosen.
        /// </summary>
        None,
        Selection,
        CurrentWindow,
        CurrentDocument,
        AllOpenDocuments,
        CurrentProject,
        FolderSet
    }
}
