using System.Globalization;
using System.Resources;

namespace Devart.Shell
{
  // Texts of Resources/ShellSR.resx (embedded as Devart.Shell.ShellSR.resources).
  internal static class ShellSR
  {
    private static ResourceManager resourceManager;

    internal static ResourceManager ResourceManager
    {
      get { return resourceManager ?? (resourceManager = new ResourceManager("Devart.Shell.ShellSR", typeof(ShellSR).Assembly)); }
    }

    internal static CultureInfo Culture { get; set; }

    internal static string AppWindowService_AutoHide { get { return ResourceManager.GetString("AppWindowService_AutoHide", Culture); } }
    internal static string AppWindowService_Dockable { get { return ResourceManager.GetString("AppWindowService_Dockable", Culture); } }
    internal static string AppWindowService_Hide { get { return ResourceManager.GetString("AppWindowService_Hide", Culture); } }
    internal static string AppWindowService_Tabbed { get { return ResourceManager.GetString("AppWindowService_Tabbed", Culture); } }
    internal static string AskDownloadCancel { get { return ResourceManager.GetString("AskDownloadCancel", Culture); } }
    internal static string AskFileOverwrite { get { return ResourceManager.GetString("AskFileOverwrite", Culture); } }
    internal static string CannotSaveReadOnlyFile { get { return ResourceManager.GetString("CannotSaveReadOnlyFile", Culture); } }
    internal static string CaptionReadOnly { get { return ResourceManager.GetString("CaptionReadOnly", Culture); } }
    internal static string CaseSensitive { get { return ResourceManager.GetString("CaseSensitive", Culture); } }
    internal static string ChangeDocumentViewLayoutText { get { return ResourceManager.GetString("ChangeDocumentViewLayoutText", Culture); } }
    internal static string ChangeDocumentViewLayoutToolTip { get { return ResourceManager.GetString("ChangeDocumentViewLayoutToolTip", Culture); } }
    internal static string ChangeMainDocumentViewText { get { return ResourceManager.GetString("ChangeMainDocumentViewText", Culture); } }
    internal static string ChangeMainDocumentViewToolTip { get { return ResourceManager.GetString("ChangeMainDocumentViewToolTip", Culture); } }
    internal static string CloseAlreadyOpenDocument { get { return ResourceManager.GetString("CloseAlreadyOpenDocument", Culture); } }
    internal static string DeleteToolBar { get { return ResourceManager.GetString("DeleteToolBar", Culture); } }
    internal static string DocumentModification { get { return ResourceManager.GetString("DocumentModification", Culture); } }
    internal static string EmptyOutline { get { return ResourceManager.GetString("EmptyOutline", Culture); } }
    internal static string ErrorNavigationFailed { get { return ResourceManager.GetString("ErrorNavigationFailed", Culture); } }
    internal static string ErrorReport_MailFromName { get { return ResourceManager.GetString("ErrorReport_MailFromName", Culture); } }
    internal static string ErrorReport_MailSubject { get { return ResourceManager.GetString("ErrorReport_MailSubject", Culture); } }
    internal static string ErrorReport_MailToName { get { return ResourceManager.GetString("ErrorReport_MailToName", Culture); } }
    internal static string ErrorReport_StepsToReproduce { get { return ResourceManager.GetString("ErrorReport_StepsToReproduce", Culture); } }
    internal static string ErrorReport_UserComments { get { return ResourceManager.GetString("ErrorReport_UserComments", Culture); } }
    internal static string ExecuteCmdText { get { return ResourceManager.GetString("ExecuteCmdText", Culture); } }
    internal static string FileInUse { get { return ResourceManager.GetString("FileInUse", Culture); } }
    internal static string FileNamesOnly { get { return ResourceManager.GetString("FileNamesOnly", Culture); } }
    internal static string FileSizeNotAvailableFromSite { get { return ResourceManager.GetString("FileSizeNotAvailableFromSite", Culture); } }
    internal static string FindReplaceControl_ChooseFolderHint { get { return ResourceManager.GetString("FindReplaceControl_ChooseFolderHint", Culture); } }
    internal static string FindReplaceControl_PatternListFindHint { get { return ResourceManager.GetString("FindReplaceControl_PatternListFindHint", Culture); } }
    internal static string FindReplaceControl_PatternListReplaceHint { get { return ResourceManager.GetString("FindReplaceControl_PatternListReplaceHint", Culture); } }
    internal static string FindReplace_ReplacedCount { get { return ResourceManager.GetString("FindReplace_ReplacedCount", Culture); } }
    internal static string FindReplace_TextNotFound { get { return ResourceManager.GetString("FindReplace_TextNotFound", Culture); } }
    internal static string FinishPage_Description { get { return ResourceManager.GetString("FinishPage_Description", Culture); } }
    internal static string Global { get { return ResourceManager.GetString("Global", Culture); } }
    internal static string HideAdditionalViewsText { get { return ResourceManager.GetString("HideAdditionalViewsText", Culture); } }
    internal static string HideAdditionalViewsToolTip { get { return ResourceManager.GetString("HideAdditionalViewsToolTip", Culture); } }
    internal static string HideCmdText { get { return ResourceManager.GetString("HideCmdText", Culture); } }
    internal static string HideDetails { get { return ResourceManager.GetString("HideDetails", Culture); } }
    internal static string InclideSubfolder { get { return ResourceManager.GetString("InclideSubfolder", Culture); } }
    internal static string InvalidRecentFile { get { return ResourceManager.GetString("InvalidRecentFile", Culture); } }
    internal static string MiscellaneousFiles { get { return ResourceManager.GetString("MiscellaneousFiles", Culture); } }
    internal static string ModuleLoadDisable { get { return ResourceManager.GetString("ModuleLoadDisable", Culture); } }
    internal static string ModuleLoadFailed { get { return ResourceManager.GetString("ModuleLoadFailed", Culture); } }
    internal static string ModuleResetNote { get { return ResourceManager.GetString("ModuleResetNote", Culture); } }
    internal static string OutsideEditorFileModification { get { return ResourceManager.GetString("OutsideEditorFileModification", Culture); } }
    internal static string PageMainSettingsCaption { get { return ResourceManager.GetString("PageMainSettingsCaption", Culture); } }
    internal static string PageMainSettingsDescription { get { return ResourceManager.GetString("PageMainSettingsDescription", Culture); } }
    internal static string PageSaveSettingsCaption { get { return ResourceManager.GetString("PageSaveSettingsCaption", Culture); } }
    internal static string PageSaveSettingsDescription { get { return ResourceManager.GetString("PageSaveSettingsDescription", Culture); } }
    internal static string PageSettingsExportFinish { get { return ResourceManager.GetString("PageSettingsExportFinish", Culture); } }
    internal static string PageSettingsImportFinish { get { return ResourceManager.GetString("PageSettingsImportFinish", Culture); } }
    internal static string PageSettingsResetFinish { get { return ResourceManager.GetString("PageSettingsResetFinish", Culture); } }
    internal static string PageSettingsSelectionCaptionExport { get { return ResourceManager.GetString("PageSettingsSelectionCaptionExport", Culture); } }
    internal static string PageSettingsSelectionCaptionImport { get { return ResourceManager.GetString("PageSettingsSelectionCaptionImport", Culture); } }
    internal static string PageSettingsSelectionDescriptionExport { get { return ResourceManager.GetString("PageSettingsSelectionDescriptionExport", Culture); } }
    internal static string PageSettingsSelectionDescriptionImport { get { return ResourceManager.GetString("PageSettingsSelectionDescriptionImport", Culture); } }
    internal static string ProductUpdate_AskRestart { get { return ResourceManager.GetString("ProductUpdate_AskRestart", Culture); } }
    internal static string ProductUpdate_Completed { get { return ResourceManager.GetString("ProductUpdate_Completed", Culture); } }
    internal static string ProductUpdate_FileLocation { get { return ResourceManager.GetString("ProductUpdate_FileLocation", Culture); } }
    internal static string ProductUpdate_SaveFileError { get { return ResourceManager.GetString("ProductUpdate_SaveFileError", Culture); } }
    internal static string ProductUpdate_SelectLocation { get { return ResourceManager.GetString("ProductUpdate_SelectLocation", Culture); } }
    internal static string ProductUpdate_Status { get { return ResourceManager.GetString("ProductUpdate_Status", Culture); } }
    internal static string ProductUpdate_UnexpectedError { get { return ResourceManager.GetString("ProductUpdate_UnexpectedError", Culture); } }
    internal static string RedoActions { get { return ResourceManager.GetString("RedoActions", Culture); } }
    internal static string RedoSingleAction { get { return ResourceManager.GetString("RedoSingleAction", Culture); } }
    internal static string ReloadQuestion { get { return ResourceManager.GetString("ReloadQuestion", Culture); } }
    internal static string SaveSettingsPage_lbDescription_TextLoadDefault { get { return ResourceManager.GetString("SaveSettingsPage_lbDescription_TextLoadDefault", Culture); } }
    internal static string ShortcutInvalidKeyCombination { get { return ResourceManager.GetString("ShortcutInvalidKeyCombination", Culture); } }
    internal static string ShortcutResetQuestion { get { return ResourceManager.GetString("ShortcutResetQuestion", Culture); } }
    internal static string ShortcutWaitingForSecondKey { get { return ResourceManager.GetString("ShortcutWaitingForSecondKey", Culture); } }
    internal static string ShowAllViews { get { return ResourceManager.GetString("ShowAllViews", Culture); } }
    internal static string ShowDetails { get { return ResourceManager.GetString("ShowDetails", Culture); } }
    internal static string UndoActions { get { return ResourceManager.GetString("UndoActions", Culture); } }
    internal static string UndoSingleAction { get { return ResourceManager.GetString("UndoSingleAction", Culture); } }
    internal static string UserSettingsFailExportedTo { get { return ResourceManager.GetString("UserSettingsFailExportedTo", Culture); } }
    internal static string UserSettingsFailImportedFrom { get { return ResourceManager.GetString("UserSettingsFailImportedFrom", Culture); } }
    internal static string UserSettingsFailReset { get { return ResourceManager.GetString("UserSettingsFailReset", Culture); } }
    internal static string UserSettingsImportDontSave { get { return ResourceManager.GetString("UserSettingsImportDontSave", Culture); } }
    internal static string UserSettingsInvalidFileContent { get { return ResourceManager.GetString("UserSettingsInvalidFileContent", Culture); } }
    internal static string UserSettingsResetDontSave { get { return ResourceManager.GetString("UserSettingsResetDontSave", Culture); } }
    internal static string UserSettingsSuccessExportedTo { get { return ResourceManager.GetString("UserSettingsSuccessExportedTo", Culture); } }
    internal static string UserSettingsSuccessImportedFrom { get { return ResourceManager.GetString("UserSettingsSuccessImportedFrom", Culture); } }
    internal static string UserSettingsSuccessReset { get { return ResourceManager.GetString("UserSettingsSuccessReset", Culture); } }
    internal static string UserSettingsWizard_Caption { get { return ResourceManager.GetString("UserSettingsWizard_Caption", Culture); } }
    internal static string Version { get { return ResourceManager.GetString("Version", Culture); } }
    internal static string WholeWordsOnly { get { return ResourceManager.GetString("WholeWordsOnly", Culture); } }
  }
}
