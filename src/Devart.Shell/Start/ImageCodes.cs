namespace Devart.Shell
{
    /// The shell's command images by meaning; the values are positions in the shared image strip
    /// (ImageConsts).
    internal enum ImageCodes
    {
        /// <summary>
        /// Each member takes its value from ImageConsts, so member order doesn't matter and a
        /// member cast to int is the ImageConsts id. The value, not the member's name, picks the
        /// image.
        /// </summary>
        New = ImageConsts.NewFile,
        Open = ImageConsts.Open,
        Save = ImageConsts.Save,
        SaveAll = ImageConsts.SaveAll,
        Template = ImageConsts.PageSetup,
        Print = ImageConsts.Print,
        Cut = ImageConsts.Cut,
        Copy = ImageConsts.Copy,
        Paste = ImageConsts.Paste,
        Clear = ImageConsts.Delete,
        Undo = ImageConsts.Undo,
        Redo = ImageConsts.Redo,
        FindBinoculars = ImageConsts.Find,
        FindReplace = ImageConsts.Replace,
        FindBinocularsHourglass = ImageConsts.FindInFiles,
        FindReplaceHourglass = ImageConsts.ReplaceInFiles,
        Window = ImageConsts.FindResults,
        CloseBook = ImageConsts.NewFolder,
        FindReload = ImageConsts.Refresh,
        FindStop = ImageConsts.StopRefresh,
        HistoryBack = ImageConsts.LeftArrow,
        HistoryForward = ImageConsts.RightArrow,
        File = ImageConsts.StartPage,
        DocumentOutline = ImageConsts.DocumentOutline,
        Output = ImageConsts.Output,
        TaskList = ImageConsts.ErrorList,
        Properties = ImageConsts.PropWindow,
        Settings = ImageConsts.Options,
        HelpBook = ImageConsts.HelpDocument
    }
}
