/*
 * Runs a multi-page wizard that exports, imports or resets user settings, depending on actionType.
 * Pages pass values in and out through SetProperty and GetProperty by string key. CanShowPage
 * allows only the page transitions listed for the current action. IsPageValid checks and
 * normalizes the backup file path on the save pages. On execution the chosen folder is remembered
 * in the registry and the work is handed to UserSettingsManager. Any failure it reports through
 * the error handler marks the run as failed and refreshes an open finish page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using Devart.Shell.Utils;
using Devart.Shell;
using Devart.Shell.Wizards;

namespace Devart.Shell.Wizards
{
  internal sealed class UserSettingsWizard : Wizard
  {
    /// <summary>
    /// The error handler is bound before any operation can run, and InitSettingsPath gives
    /// currentSettingsPath a starting folder before the first page reads it.
    /// </summary>
    public UserSettingsWizard()
    {
      Name = "UserSettingsWizard";
      Caption = ShellSR.UserSettingsWizard_Caption;

      actionText = ShellSR.ExecuteCmdText;
      errorHandler = UserSettingsManager_OnErrorOccured;
      InitSettingsPath();
    }

    #region Page Consts
    /// <summary>
    /// These IDs are used both by RegisterPages and by the forward and backward transition tables,
    /// so a rename must be made in all of them.
    /// </summary>
    public const string PageMainSettings = "PageMainSettings";
    public const string PageSaveSettingsExport = "PageSaveSettingsExport";
    public const string PageSaveSettingsImport = "PageSaveSettingsImport";
    public const string PageSaveSettingsReset = "PageSaveSettingsReset";
    public const string PageSettingsSelectionExport = "PageSettingsSelectionExport";
    public const string PageSettingsSelectionImport = "PageSettingsSelectionImport";
    public const string PageSettingsResetFinish = "PageSettingsResetFinish";
    public const string PageSettingsImportFinish = "PageSettingsImportFinish";
    public const string PageSettingsExportFinish = "PageSettingsExportFinish";
    #endregion

    #region Properties
    /// <summary>
    /// Keys understood by SetProperty and GetProperty. Both new-settings keys can only be read: the
    /// import source file is set only by ShowSettingsDialog with an open dialog.
    /// </summary>
    public const string WizardPropertyActionType = "WizardPropertyActionType";
    public const string WizardPropertySettingsPath = "WizardPropertySettingsPath";
    public const string WizardPropertySettingsFileName = "WizardPropertySettingsFileName";
    public const string WizardPropertyNewSettingsPath = "WizardPropertyNewSettingsPath";
    public const string WizardPropertyNewSettingsFileName = "WizardPropertyNewSettingsFileName";
    public const string WizardPropertySettingsNeedSave = "WizardPropertySettingsNeedSave";
    public const string WizardPropertyUserSettings = "WizardPropertyUserSettings";
    public const string WizardPropertyExecutionFinishEvent = "WizardPropertyExecutionFinishEvent";
    #endregion

    /// <summary>
    /// The current path and name give the file that is written: the export target, or the backup
    /// made before an import or reset.
    /// </summary>
    string currentSettingsPath;
    string currentSettingsFileName;
    /// <summary>
    /// The new path and name give the file read on import.
    /// </summary>
    string newSettingsPath;
    string newSettingsFileName;
    /// <summary>
    /// Decides whether a backup is written before import or reset, whether the save pages validate
    /// the file name, and whether the folder is remembered.
    /// </summary>
    bool needSaveCurrentSettings = true;
    ActionType actionType = ActionType.Export;
    /// <summary>
    /// Starts true and is set false only by the error handler; it decides which message
    /// ResultMessage returns.
    /// </summary>
    bool operationSuccess = true;
    /// <summary>
    /// While true, IsPageValid validates the path on the save pages. A successful check turns it
    /// off, so later checks pass until a page sets it again.
    /// </summary>
    bool checkFileName = true;
    List<UserSettingInfo> userSettings;
    string errorMessage;

    UserSettingsProcessErrorHandler errorHandler;

    public bool CheckFileName
    {
      get { return checkFileName; }
      set { checkFileName = value; }
    }

    /// <summary>
    /// An open dialog fills the new-settings path and name (the file to import). A save dialog
    /// fills the current ones. The method returns true only when the user confirms with OK.
    /// </summary>
    public bool ShowSettingsDialog(DialogType dialogType, string path, string fileName)
    {
      FileDialog fileDialog = dialogType == DialogType.OpenDialog ? (FileDialog)(new OpenFileDialog()) : new SaveFileDialog();

      fileDialog.InitialDirectory = path;
      fileDialog.FileName = fileName;
      fileDialog.Filter = GlossaryRes.UserSettingsFileFilter + "|" + GlossaryRes.AnyFileFilter;
      // FilterIndex is 1-based, so the user settings filter is preselected ahead of the any-file
      // filter.
      fileDialog.FilterIndex = 1;

      DialogResult dlgResult = DialogResult.None;

      IWindowService windowService = ServiceManager.TryGetService<IWindowService>();
      if (windowService != null)
        windowService.EnterModalMode(IntPtr.Zero);

      // The dialog runs between EnterModalMode and LeaveModalMode. LeaveModalMode is in a finally
      // block, so an exception from ShowDialog does not leave the shell in modal mode.
      try
      {
        dlgResult = fileDialog.ShowDialog(windowService != null ? windowService.DialogOwner : ServiceManager.MainWindow);
      }
      finally
      {
        if (windowService != null)
          windowService.LeaveModalMode();
      }

      if (dlgResult == DialogResult.OK)
      {
        if (dialogType == DialogType.OpenDialog)
          FileUtils.DecomposePath(fileDialog.FileName, out newSettingsPath, out newSettingsFileName);
        else
          FileUtils.DecomposePath(fileDialog.FileName, out currentSettingsPath, out currentSettingsFileName);
        return true;
      }
      return false;
    }

    public event EventHandler<StringEventArgs> ExecutionFinish;

    #region Path folders

    private static string RecentSettingsPathKey
    {
      get
      {
        return ServiceManager.Shell.RegistryRoot + @"Dialogs\Wizards";
      }
    }

    private static string DefaultSettingsPathKey
    {
      get { return ServiceManager.Shell.RegistryRoot + @"Folders\"; }
    }

    private static string UserSettingsKey
    {
      get { return ServiceManager.Shell.RegistryRoot + @"UserSettings"; }
    }

    /// <summary>
    /// A relative result is resolved against the process's current directory. For example, an empty
    /// path and "a.settings" combine to "a.settings", which becomes a full path under that
    /// directory. A null part makes Path.Combine throw ArgumentNullException.
    /// </summary>
    private string CurrentSettingsFullPath
    {
      get
      {
        string curPath = Path.Combine(currentSettingsPath, currentSettingsFileName);
        if (!Path.IsPathRooted(curPath))
          curPath = Path.GetFullPath(curPath);
        return curPath;
      }
    }

    private string NewSettingsFullPath
    {
      get { return Path.Combine(newSettingsPath, newSettingsFileName); }
    }

    /// <summary>
    /// Picks the folder in order: the last used folder under the wizard's HKCU key; then the
    /// default folder under Folders; and then the Personal folder if that default does not exist.
    /// CreateSubKey creates missing keys rather than failing.
    /// </summary>
    private void InitSettingsPath()
    {
      string key = RecentSettingsPathKey;
      RegistryKey regKey = null;
      try
      {
        regKey = Registry.CurrentUser.CreateSubKey(key);
        currentSettingsPath = regKey.GetValue("UserSettingsFolder") as string;
        if (string.IsNullOrEmpty(currentSettingsPath))
        {
          regKey = Registry.CurrentUser.CreateSubKey(DefaultSettingsPathKey);
          currentSettingsPath = regKey.GetValue("UserSettingsFolder") as string;
          if (!Directory.Exists(currentSettingsPath))
            currentSettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }
      }
      finally
      {
        if (regKey != null)
          regKey.Close();
      }
    }

    /// <summary>
    /// Runs only when a backup or export file is written, and writes the registry value only when
    /// it differs from the stored one.
    /// </summary>
    private void SaveRecentPath()
    {
      if (!needSaveCurrentSettings)
        return;

      string key = RecentSettingsPathKey;
      RegistryKey regKey = null;
      try
      {
        regKey = Registry.CurrentUser.CreateSubKey(key);
        string saveKey = regKey.GetValue("UserSettingsFolder") as string;
        
        if (string.IsNullOrEmpty(saveKey) || saveKey != currentSettingsPath)
          regKey.SetValue("UserSettingsFolder", currentSettingsPath);
      }
      finally
      {
        if (regKey != null)
          regKey.Close();
      }
    }
    #endregion

    /// <summary>
    /// Unknown names are ignored. The path and name values must be non-null because ToString is
    /// called on them, and the other values must have the cast type.
    /// </summary>
    public override void SetProperty(string propertyName, object value)
    {
      if (propertyName == WizardPropertyActionType)
      {
        // Goes through OnActionTypeChanging, so switching the action clears the file name and
        // reloads the folder.
        OnActionTypeChanging((ActionType) value);
      }
      else if (propertyName == WizardPropertySettingsPath)
      {
        currentSettingsPath = value.ToString();
      }
      else if (propertyName == WizardPropertySettingsFileName)
      {
        currentSettingsFileName = value.ToString();
      }
      else if (propertyName == WizardPropertySettingsNeedSave)
      {
        needSaveCurrentSettings = (bool)value;
      }
      else if (propertyName == WizardPropertyUserSettings)
      {
        userSettings = (List<UserSettingInfo>)value;
      }
      else if (propertyName == WizardPropertyExecutionFinishEvent)
      {
        // Adds a subscriber rather than replacing one, so setting this key twice subscribes the
        // handler twice.
        ExecutionFinish += (EventHandler<StringEventArgs>)value;
      }
    }

    /// <summary>
    /// Unknown names return null. The literal "UserSettings" returns the registry key path, which
    /// is a different key from WizardPropertyUserSettings; the selected list cannot be read back.
    /// </summary>
    public override object GetProperty(string propertyName)
    {
      object val = null;
      if (propertyName == WizardPropertyActionType)
        val = actionType;
      else if (propertyName == WizardPropertySettingsPath)
        val = currentSettingsPath;
      else if (propertyName == WizardPropertySettingsFileName)
        val = currentSettingsFileName;
      else if (propertyName == WizardPropertyNewSettingsPath)
        val = newSettingsPath;
      else if (propertyName == WizardPropertyNewSettingsFileName)
        val = newSettingsFileName;
      else if (propertyName == WizardPropertySettingsNeedSave)
        val = needSaveCurrentSettings;
      else if (propertyName == "UserSettings")
        val = UserSettingsKey;
      else if (propertyName == WizardPropertyExecutionFinishEvent)
        val = ExecutionFinish;
      else if (propertyName == "ResultMessage")
        val = operationSuccess ? GenerateOperationResultMessage(operationSuccess, null) : errorMessage;
      else if (propertyName == "VisibleOpenResult")
        val = false;
        
      return val;
    }

    /// <summary>
    /// Only "VisibleOpenResult" is reported as supported, and GetProperty returns false for it.
    /// </summary>
    public override bool IsPropertySupported(string propertyName)
    {
      return propertyName == "VisibleOpenResult";
    }

    /// <summary>
    /// An empty current page (the start) allows any candidate. The listed pairs lead to finish
    /// pages and are allowed whatever the action. Otherwise, Export runs Main → SelectionExport →
    /// SaveExport → ExportFinish, Import runs Main → SaveImport → SelectionImport → ImportFinish,
    /// and Reset runs Main → SaveReset → ResetFinish.
    /// </summary>
    private bool ProcessForwardDirection(string currentPageId, string candidateId)
    {
      if (string.IsNullOrEmpty(currentPageId))
        return true;

      if ( (currentPageId == PageSettingsSelectionImport && candidateId == PageSettingsImportFinish)  ||
           (currentPageId == PageSettingsSelectionExport && candidateId == PageSettingsImportFinish)  ||
           (currentPageId == PageSaveSettingsImport && candidateId == PageSettingsImportFinish)       ||
           (currentPageId == PageSaveSettingsExport && candidateId == PageSettingsExportFinish)       ||
           (currentPageId == PageSaveSettingsReset && candidateId == PageSettingsResetFinish) )
        return true;

      if (actionType == ActionType.Export)
        return ProcessForwardExportAction(currentPageId, candidateId);
      else if (actionType == ActionType.Import)
        return ProcessForwardImportAction(currentPageId, candidateId);
      else if (actionType == ActionType.Reset)
        return ProcessForwardResetAction(currentPageId, candidateId);
      else
        return false;
    }

    private static bool ProcessForwardExportAction(string currentPageId, string candidateId)
    {
      return (currentPageId == PageMainSettings && candidateId == PageSettingsSelectionExport) ||
             (currentPageId == PageSettingsSelectionExport && candidateId == PageSaveSettingsExport);
    }

    private static bool ProcessForwardImportAction(string currentPageId, string candidateId)
    {
      return (currentPageId == PageMainSettings && candidateId == PageSaveSettingsImport) ||
             (currentPageId == PageSaveSettingsImport && candidateId == PageSettingsSelectionImport);
    }

    private static bool ProcessForwardResetAction(string currentPageId, string candidateId)
    {
      return (currentPageId == PageMainSettings && candidateId == PageSaveSettingsReset);
    }

    /// <summary>
    /// Each backward pair reverses a forward step. No pair starts at a finish page, so moving back
    /// from any finish page is refused.
    /// </summary>
    private bool ProcessBackwardDirection(string currentPageId, string candidateId)
    {
      if (actionType == ActionType.Export)
        return ProcessBackwardExportAction(currentPageId, candidateId);
      else if (actionType == ActionType.Import)
        return ProcessBackwardImportAction(currentPageId, candidateId);
      else if (actionType == ActionType.Reset)
        return ProcessBackwardResetAction(currentPageId, candidateId);
      else
        return false;
    }

    private static bool ProcessBackwardExportAction(string currentPageId, string candidateId)
    {
      return (currentPageId == PageSettingsSelectionExport && candidateId == PageMainSettings) ||
             (currentPageId == PageSaveSettingsExport && candidateId == PageSettingsSelectionExport);
    }

    private static bool ProcessBackwardImportAction(string currentPageId, string candidateId)
    {
      return (currentPageId == PageSettingsSelectionImport && candidateId == PageSaveSettingsImport) ||
             (currentPageId == PageSaveSettingsImport && candidateId == PageMainSettings);
    }

    private static bool ProcessBackwardResetAction(string currentPageId, string candidateId)
    {
      return (currentPageId == PageSaveSettingsReset && candidateId == PageMainSettings);
    }

    /// <summary>
    /// The step is chosen from CurrentPageId. pageId is only passed on to the base for pages not
    /// listed.
    /// </summary>
    protected override UISequenceSteps GetUISequenceStep(string pageId)
    {
      if (CurrentPageId == PageSettingsSelectionExport ||
          CurrentPageId == PageSettingsSelectionImport ||
          CurrentPageId == PageSaveSettingsExport ||
          CurrentPageId == PageSaveSettingsReset ||
          CurrentPageId == PageSaveSettingsImport)
        return UISequenceSteps.DataSource;

      if (CurrentPageId == PageSettingsImportFinish ||
          CurrentPageId == PageSettingsExportFinish ||
          CurrentPageId == PageSettingsResetFinish)
        return UISequenceSteps.ExecutionOptions;

      return base.GetUISequenceStep(pageId);
    }

    /// <summary>
    /// The same page types are registered under several IDs: SaveSettingsPage three times,
    /// SettingsSelectionPage twice and FinishPage three times. Each ID has its own caption and help
    /// keyword.
    /// </summary>
    protected override void RegisterPages()
    {
      RegisterPage(typeof(MainSettingsPage), PageMainSettings, ShellSR.PageMainSettingsCaption, ShellSR.PageMainSettingsDescription, CommonHelpKeywords.StartSettingsPage);
      RegisterPage(typeof(SaveSettingsPage), PageSaveSettingsReset, ShellSR.PageSaveSettingsCaption, ShellSR.PageSaveSettingsDescription, CommonHelpKeywords.SaveSettingsPageReset);
      RegisterPage(typeof(SettingsSelectionPage), PageSettingsSelectionExport, ShellSR.PageSettingsSelectionCaptionExport, ShellSR.PageSettingsSelectionDescriptionExport,
        CommonHelpKeywords.SettingsSelectionPageExport);
      RegisterPage(typeof(SaveSettingsPage), PageSaveSettingsExport, ShellSR.PageSaveSettingsCaption, ShellSR.PageSaveSettingsDescription, CommonHelpKeywords.SaveSettingsPageExport);
      RegisterPage(typeof(SaveSettingsPage), PageSaveSettingsImport, ShellSR.PageSaveSettingsCaption, ShellSR.PageSaveSettingsDescription, CommonHelpKeywords.SaveSettingsPageImport);
      RegisterPage(typeof(SettingsSelectionPage), PageSettingsSelectionImport, ShellSR.PageSettingsSelectionCaptionImport, ShellSR.PageSettingsSelectionDescriptionImport,
        CommonHelpKeywords.SettingsSelectionPageImport);
      RegisterPage(typeof(FinishPage), PageSettingsImportFinish, ShellSR.PageSettingsImportFinish, ShellSR.FinishPage_Description, CommonHelpKeywords.SettingsFinishPageImport);
      RegisterPage(typeof(FinishPage), PageSettingsExportFinish, ShellSR.PageSettingsExportFinish, ShellSR.FinishPage_Description, CommonHelpKeywords.SettingsFinishPageExport);
      RegisterPage(typeof(FinishPage), PageSettingsResetFinish, ShellSR.PageSettingsResetFinish, ShellSR.FinishPage_Description, CommonHelpKeywords.SettingsFinishPageReset);
    }

    protected override bool CanShowPage(bool forward, string currentPageId, string candidateId) 
    {
      return forward ? ProcessForwardDirection(currentPageId, candidateId)
                     : ProcessBackwardDirection(currentPageId, candidateId);
    }

    protected override void DoExecuteInternal()
    {
      // The folder is stored before the operation runs, so it is remembered even if the operation
      // then reports errors.
      SaveRecentPath();
      
      // An action type other than these three runs nothing.
      switch (actionType)
      {
        case ActionType.Export:
          ProcessExportOperation();
          break;
        case ActionType.Import:
          ProcessImportOperation();
          break;
        case ActionType.Reset:
          ProcessResetOperation();
          break;
      }
    }

    protected override bool IsPageValid(string pageId)
    {
      if (!base.IsPageValid(pageId))
        return false;

      // Only the three save pages are checked, and only while checkFileName and
      // needSaveCurrentSettings are both true; any other page passes once the base accepts it.
      if ((pageId == PageSaveSettingsReset || pageId == PageSaveSettingsExport || pageId == PageSaveSettingsImport) && checkFileName && needSaveCurrentSettings)
      {
        Exception exception = null;
        try
        {
          string val = CurrentSettingsFullPath;
          // When ValidateFile accepts the file it may rewrite val. The result is split back into
          // folder and name, and ".settings" is added when there is no extension; for example,
          // "C:\Backup\mine" becomes folder "C:\Backup" and name "mine.settings".
          checkFileName = !ValidateFile(ref val, false);
          if (!checkFileName)
          {
            currentSettingsPath = Path.GetDirectoryName(val);
            currentSettingsFileName = Path.GetFileName(val);
            if(!Path.HasExtension(currentSettingsFileName))
              currentSettingsFileName += ".settings";
          }
        }
        catch (ArgumentException ex)
        {
          exception = ex;
        }
        catch (System.Security.SecurityException ex)
        {
          exception = ex;
        }
        catch (NotSupportedException ex)
        {
          exception = ex;
        }
        catch (PathTooLongException ex)
        {
          exception = ex;
        }
        // An exception thrown before the result is stored leaves checkFileName true. The user sees
        // the warning, and the page is reported invalid.
        if (exception != null)
          ServiceManager.Messages.ShowWarning(null, exception.Message);

        return !checkFileName;
      }
      else
      {
        return true;
      }
    }

    #region Execute operations

    /// <summary>
    /// When enabled, the current settings listed in the registry are backed up to the current file
    /// first. The selected settings are then imported from the new file.
    /// </summary>
    private void ProcessImportOperation()
    {
      if (needSaveCurrentSettings)
        UserSettingsManager.ExportSettings(CurrentSettingsFullPath, GetCurrentSettings(), errorHandler);
      UserSettingsManager.ImportSettings(NewSettingsFullPath, userSettings, errorHandler);
    }

    private void ProcessExportOperation()
    {
      UserSettingsManager.ExportSettings(CurrentSettingsFullPath, userSettings, errorHandler);
    }

    private void ProcessResetOperation()
    {
      // The list is read once and used for both the backup and the reset, so the same set is saved
      // and then reset.
      List<UserSettingInfo> settings = GetCurrentSettings();
      if (needSaveCurrentSettings)
        UserSettingsManager.ExportSettings(CurrentSettingsFullPath, settings, errorHandler);
      UserSettingsManager.ResetSettings(settings, errorHandler);
    }

    /// <summary>
    /// Opens the key under HKLM read-only. If the key is absent, null is passed on to
    /// GetSettingsFromRegistry; using accepts a null key.
    /// </summary>
    private static List<UserSettingInfo> GetCurrentSettings()
    {
      List<UserSettingInfo> result = null;
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UserSettingsKey))
      {
        result = UserSettingsManager.GetSettingsFromRegistry(key);
      }
      return result;
    }

    #endregion

    /// <summary>
    /// Only an actual change has an effect: the file name is cleared and the folder is reloaded
    /// from the registry, so a file chosen for one action is not used for another.
    /// </summary>
    private void OnActionTypeChanging(ActionType newType)
    {
      if (actionType != newType)
      {
        actionType = newType;
        currentSettingsFileName = null;
        InitSettingsPath();
      }
    }

    /// <summary>
    /// A report with neither controller nor exception sets cancel to false. Anything else records
    /// the failure and its message; if a finish page is showing, it is marked for reload and its
    /// state is reloaded.
    /// </summary>
    private void UserSettingsManager_OnErrorOccured(UserSettingInfo info, IUserSettings controller, Exception ex, ref bool cancel)
    {
      if (controller == null && ex == null)
        cancel = false;
      else
      {
        operationSuccess = false;
        errorMessage = GenerateOperationResultMessage(false, ex);

        if (CurrentPage is FinishPage)
        {
          ((WizardPage)CurrentPage).NextTimeReload();
          CurrentPage.LoadState();
        }
      }
    }

    /// <summary>
    /// Export reports the current file and Import the new file. Any other action gets the reset
    /// text with no path. An exception message is added after a blank line; for example, a failed
    /// export gives the fail text, the full path, a blank line, then the message.
    /// </summary>
    private string GenerateOperationResultMessage(bool success, Exception ex)
    {   
      string msgResult=null;

      if (actionType == ActionType.Export)
      {
        msgResult = success ? ShellSR.UserSettingsSuccessExportedTo : ShellSR.UserSettingsFailExportedTo;
        msgResult = msgResult + Environment.NewLine + CurrentSettingsFullPath;
      }
      else if (actionType == ActionType.Import)
      {
        msgResult = success ? ShellSR.UserSettingsSuccessImportedFrom : ShellSR.UserSettingsFailImportedFrom;
        msgResult = msgResult + Environment.NewLine + NewSettingsFullPath;
      }
      else
        msgResult = success ? ShellSR.UserSettingsSuccessReset : ShellSR.UserSettingsFailReset;

      if (ex != null)
        msgResult = msgResult + Environment.NewLine + Environment.NewLine + ex.Message;

      return msgResult;
    }
  }
}
