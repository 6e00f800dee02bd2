namespace Devart.Shell
{
  // F1 help keywords of the shell's own windows and dialogs.
  public static class CommonHelpKeywords
  {
    /// <summary>
    /// Each value is "Shell." followed by the constant's own name, and new keywords keep that form.
    /// These are const, so other assemblies compile the string into their own code. Changing a
    /// value takes effect there only after they are rebuilt.
    /// </summary>
    public const string ChooseSearchFoldersForm = "Shell.ChooseSearchFoldersForm";
    public const string CustomFilterDialog = "Shell.CustomFilterDialog";
    public const string DocumentDialog = "Shell.DocumentDialog";
    public const string DocumentOutline = "Shell.DocumentOutline";
    public const string ErrorList = "Shell.ErrorList";
    public const string FilterBuilderDialog = "Shell.FilterBuilderDialog";
    public const string FindReplaceForm = "Shell.FindReplaceForm";
    public const string HelpContents = "Shell.HelpContents";
    public const string HelpIndex = "Shell.HelpIndex";
    public const string HelpIndexResults = "Shell.HelpIndexResults";
    public const string HelpSearch = "Shell.HelpSearch";
    public const string HelpSearchResults = "Shell.HelpSearchResults";
    public const string ObjectView = "Shell.ObjectView";
    public const string OptionValueEditor = "Shell.OptionValueEditor";
    public const string OptionsEnvironmentKeyboard = "Shell.OptionsEnvironmentKeyboard";
    public const string OptionsTextEditorPrinting = "Shell.OptionsTextEditorPrinting";
    public const string Output = "Shell.Output";
    public const string Properties = "Shell.Properties";
    public const string SavePrompt = "Shell.SavePrompt";
    public const string SaveReadOnly = "Shell.SaveReadOnly";
    /// <summary>
    /// The settings pages come per mode: Export, Import and Reset for the save and finish pages.
    /// The selection page has only Export and Import.
    /// </summary>
    public const string SaveSettingsPageExport = "Shell.SaveSettingsPageExport";
    public const string SaveSettingsPageImport = "Shell.SaveSettingsPageImport";
    public const string SaveSettingsPageReset = "Shell.SaveSettingsPageReset";
    public const string SettingsFinishPageExport = "Shell.SettingsFinishPageExport";
    public const string SettingsFinishPageImport = "Shell.SettingsFinishPageImport";
    public const string SettingsFinishPageReset = "Shell.SettingsFinishPageReset";
    public const string SettingsSelectionPageExport = "Shell.SettingsSelectionPageExport";
    public const string SettingsSelectionPageImport = "Shell.SettingsSelectionPageImport";
    public const string StartSettingsPage = "Shell.StartSettingsPage";
    public const string StringsEditor = "Shell.StringsEditor";
    // The keyword of a window that has no help topic of its own.
    public const string TopicNotFound = "Shell.TopicNotFound";
    public const string UpdateManager = "Shell.UpdateManager";
    public const string VisibleColumns = "Shell.VisibleColumns";
  }
}
