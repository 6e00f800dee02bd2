/*
 * A modal dialog that offers a newer product version, refreshes the installation file's details
 * from the server, and downloads that file. The constructor copies stored update options into the
 * controls. Refresh fetches file details asynchronously and can be cancelled. Update makes sure
 * the file name is known, fetching details first if needed, and then starts the download. The
 * first progress event closes the dialog with OK while the download continues. On completion the
 * bytes are written to disk and the resulting path is recorded in the options. Options are
 * persisted both when the dialog closes and when the download ends.
 */
namespace Devart.Shell
{

using System;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using System.Net;
using System.Security.Authentication;
using System.Security;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using Devart.Common;

public class ProductUpdateForm : SizeableDialog
{
  /// <summary>
  /// Static, so it is shared by every instance. It is set when a download starts and cleared in the
  /// completion handler's finally block, whatever the outcome.
  /// </summary>
  internal static bool IsDownloading = false;
  /// <summary>
  /// Non-null only from StartProductUpdate until the download completes. The IDE-closing and Cancel
  /// handlers test it to decide whether a transfer is still running.
  /// </summary>
  private HttpHandler downloadHttpHandler;
  /// <summary>
  /// Server-side name of the installation file. If it is empty when Update is pressed, file details
  /// are fetched before downloading.
  /// </summary>
  private string installationFileName;
  /// <summary>
  /// True while the password box holds the value loaded from options, not one typed by the user.
  /// Typing clears it, and OnClosing then hashes the new text before storing it.
  /// </summary>
  private bool passwordIsCached;
  private bool showLoginInfo;
  /// <summary>
  /// Counts authentication or security failures reported by any request. The third failure cancels
  /// the dialog.
  /// </summary>
  private int invalidLoginCount;
  private UpdateOptionGroup options;
  private bool canAutoUpdate;
  private IProductInfo productInfo;

  private ProductUpdateForm(UpdateOptionGroup options, IProductInfo productInfo)
  {
    InitializeComponent();
    InitializeStrings();

    this.options = options;
    if (ServiceManager.Shell.LocaleInfo.TwoLetterISOLanguageName.Equals("ru",
      StringComparison.InvariantCultureIgnoreCase))
    {
      // When the shell's UI language is "ru", the refresh button is moved left and widened and the
      // spinner shifted with it.
      btRefresh.Left = 270;
      btRefresh.Width = 108;
      lcRefresh.Left = 237;
    }

    if (productInfo == null)
      productInfo = ServiceManager.Shell.ProductInfo;
    this.productInfo = productInfo;

    pbLogo.BackgroundImage = productInfo.GetImage(ProductImage.AboutBox);
    lbProductName.Text = productInfo.GetString(ProductInfoString.Name);
    lbCurrentVersion.Text = string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}",
      productInfo.Version.Major, productInfo.Version.Minor, productInfo.Version.Build);

    // Set install/backup options
    edFilePath.Text = (string)options.GetValue("ProductUpdateFolder");
    // canAutoUpdate must be assigned before chkSaveFile.Checked changes, because that change
    // raises chkBackup_CheckedChanged, which reads it.
    canAutoUpdate = (bool)options.GetValue("CanAutoUpdate");
    chkSaveFile.Enabled = canAutoUpdate;
    // Without auto-update both boxes are forced on, so the file can only be saved and never
    // launched. For example, canAutoUpdate false gives a disabled, checked "save" box and a
    // disabled, checked "just download" box.
    chkSaveFile.Checked = (!canAutoUpdate || (bool)options.GetValue("ProductSaveInstallation"));
    chkJustDownload.Enabled = (canAutoUpdate && chkSaveFile.Checked);
    chkJustDownload.Checked = (!canAutoUpdate || (bool)options.GetValue("ProductJustDownload"));

    // Set authentication options
    showLoginInfo = UpdateHelper.IsShellRegistered(productInfo);
    gbAuthentication.Visible = showLoginInfo;
    if (showLoginInfo)
    {
      chkSaveAuth.Checked = (bool)options.GetValue("ProductSaveLoginInfo");
      if (chkSaveAuth.Checked)
      {
        edLogin.Text = (string)options.GetValue("ProductUserLogin");
        edPasssword.Text = (string)options.GetValue("ProductUserPassword");
        // Set after edPasssword.Text is assigned, because that assignment raises TextChanged,
        // which clears the flag.
        passwordIsCached = true;
      }
    }
  }

  public ProductUpdateForm(string latestVersion, HttpFileInfo? fileInfo,
    UpdateOptionGroup options, IProductInfo productInfo) : this(options, productInfo)
  {
    // Set versions and file info
    lbVersion.Text = latestVersion;
    // Also replaces the raw format template left in lbSize by InitializeStrings and normalises the
    // folder path.
    SetFileInfo(fileInfo);
  }

  protected override string HelpKeyword { get { return CommonHelpKeywords.UpdateManager; } }

  public static string GetProductEdition(IProductInfo productInfo, string login)
  {
    // Returns null, so no edition is sent, when the product carries license info with a status
    // other than None and no login was given. Otherwise it returns the product's edition string.
    ILaysenseInfo licenseInfo = productInfo as ILaysenseInfo;
    if (licenseInfo != null && licenseInfo.LaysenseStatus != LaysenseStatus.None &&
      String.IsNullOrEmpty(login))
      return null;
    return productInfo.GetString(ProductInfoString.Edition);
  }

  #region Event Handlers

  protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
  {
    base.OnClosing(e);
    // Spinners are stopped even if closing is then cancelled.
    lcRefresh.Active = lcUpdate.Active = false;

    if (e.Cancel)
      return;

    // Cancel info download
    if (btRefresh.Tag != null)
      btRefresh_Click(btRefresh, EventArgs.Empty);

    // Cache options
    if (System.IO.Directory.Exists(edFilePath.Text))
      options.SetValue("ProductUpdateFolder", edFilePath.Text);
    options.SetValue("ProductSaveInstallation", chkSaveFile.Checked);
    options.SetValue("ProductJustDownload", chkJustDownload.Checked);
    if (showLoginInfo)
    {
      options.SetValue("ProductSaveLoginInfo", chkSaveAuth.Checked);
      options.SetValue("ProductUserLogin", chkSaveAuth.Checked ? edLogin.Text : string.Empty);
      string password = string.Empty;
      if (chkSaveAuth.Checked && !string.IsNullOrEmpty(edLogin.Text))
        password = passwordIsCached ? edPasssword.Text : HttpHandler.HashPassword(edPasssword.Text);
      options.SetValue("ProductUserPassword", password);
    }
    UpdateOptionGroup.SaveUpdateOptions(options);
  }

  private void CheckInvalidLogin(Exception ex)
  {
    // Only inner exceptions count, so a failure thrown directly as one of these types is not
    // tallied.
    if (ex.InnerException is AuthenticationException || ex.InnerException is SecurityException)
    {
      invalidLoginCount++;
      if (invalidLoginCount >= 3)
        this.DialogResult = DialogResult.Cancel;
    }
  }

  private void SetFileInfo(HttpFileInfo? fileInfo)
  {
    double satSize = fileInfo != null && fileInfo.HasValue ?
      fileInfo.Value.Size : 0;
    // Covers both a missing result and a reported size of zero.
    if (satSize == 0)
    {
      lbSize.Text = ShellSR.FileSizeNotAvailableFromSite;
    }
    else
      lbSize.Text = string.Format(CultureInfo.CurrentCulture,
        ShellRes.ProductUpdateForm_lbSize_Text, satSize);
    if ((fileInfo != null) && (fileInfo.HasValue))
      this.installationFileName = fileInfo.Value.Name;
    // Falls back to the user's Personal folder when the stored path is empty, badly formed or
    // missing. For example, a stored "C:\Gone" that does not exist becomes the Personal folder.
    string folderDefault = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
    string folderPath = edFilePath.Text;
    if (!string.IsNullOrEmpty(folderPath))
    {
      string resultPath = folderPath;
      ValidatePathResult pathResult = FileUtils.ValidatePath(ref resultPath, folderDefault,
        ValidatePathOptions.FolderPathRequired);
      if (pathResult == ValidatePathResult.InvalidPathFormat || !Directory.Exists(resultPath))
        resultPath = folderDefault;
      folderPath = resultPath;
    }
    if (string.IsNullOrEmpty(folderPath))
      folderPath = folderDefault;
    edFilePath.Text = folderPath;
  }

  private void GetFileInfo(HttpHandler httpHandler)
  {
    string currentVersion = productInfo.GetString(ProductInfoString.Version);
    string login = edLogin.Text;
    string password = edPasssword.Text;

    ILaysenseInfo licenseInfo = productInfo as ILaysenseInfo;
    bool hasLaysenseInfo = licenseInfo != null && licenseInfo.LaysenseStatus != LaysenseStatus.None;

    // The restricted request carries credentials when the shell is registered or a login was
    // typed. The last argument tells the handler whether the password was typed rather than loaded
    // from options. The result arrives through the handler's DownloadInfoCompleted event.
    if (UpdateHelper.IsShellRegistered(productInfo) || !String.IsNullOrEmpty(login))
      httpHandler.GetRestrictedFileInfoAsync(this, currentVersion, productInfo.BuildType,
        productInfo.GetString(ProductInfoString.EditionCategory), GetProductEdition(productInfo, login), hasLaysenseInfo,
        ServiceManager.Shell.LocaleInfo, login, password, !passwordIsCached);
    else
      httpHandler.GetFileInfoAsync(this, currentVersion, productInfo.BuildType,
        productInfo.GetString(ProductInfoString.EditionCategory), GetProductEdition(productInfo, null), hasLaysenseInfo,
        ServiceManager.Shell.LocaleInfo);
  }

  private void StartProductUpdate()
  {
    IsDownloading = true;

    // Get product info
    string currentVersion = productInfo.GetString(ProductInfoString.Version);

    ILaysenseInfo licenseInfo = productInfo as ILaysenseInfo;
    bool hasLaysenseInfo = licenseInfo != null && licenseInfo.LaysenseStatus != LaysenseStatus.None;

    // Get file
    this.downloadHttpHandler = new HttpHandler();
    this.downloadHttpHandler.DownloadProgress += httpHandler_DownloadProgress;
    this.downloadHttpHandler.DownloadDataCompleted += httpHandler_DownloadDataCompleted;

    string login = edLogin.Text;
    string password = edPasssword.Text;
    if (UpdateHelper.IsShellRegistered(productInfo) || !String.IsNullOrEmpty(login))
      this.downloadHttpHandler.DownloadRestrictedFileAsync(ServiceManager.Shell,
        currentVersion, productInfo.BuildType, productInfo.GetString(ProductInfoString.EditionCategory),
        GetProductEdition(productInfo, login), hasLaysenseInfo,
        ServiceManager.Shell.LocaleInfo, login, password, !passwordIsCached);
    else
      this.downloadHttpHandler.DownloadFileAsync(ServiceManager.Shell,
        currentVersion, productInfo.BuildType, productInfo.GetString(ProductInfoString.EditionCategory),
        GetProductEdition(productInfo, null), hasLaysenseInfo,
        ServiceManager.Shell.LocaleInfo);
  }

  private void chkBackup_CheckedChanged(object sender, EventArgs e)
  {
    // This also runs from the constructor when the stored option checks the box, because the
    // designer leaves it unchecked by default.
    lbFileName.Enabled =
      edFilePath.Enabled =
      btBrowse.Enabled =
      chkSaveFile.Checked;

    chkJustDownload.Enabled = canAutoUpdate && chkSaveFile.Checked;
  }

  private void btRefresh_Click(object sender, EventArgs e)
  {
    // Tag doubles as the running-request marker, so the same button either starts a refresh or
    // cancels the one in flight.
    HttpHandler httpHandler = btRefresh.Tag as HttpHandler;
    if (httpHandler != null)
    {
      btRefresh.Tag = null;
      httpHandler.CancelAsync(this);
    }
    else
    {
      httpHandler = new HttpHandler();
      httpHandler.DownloadInfoCompleted += (sender1, ex) =>
        {
          // Reset runs for every outcome, including cancellation, so the button and spinner always
          // return to their idle state.
          btRefresh.Tag = null;
          lcRefresh.Visible = lcRefresh.Active = false;
          btRefresh.Text = ShellRes.ProductUpdateForm_btRefresh_Text;
          if (ex.Cancelled)
            return;
          if (ex.Error != null)
          {
            ServiceManager.HandleException(this, ex.Error);
            CheckInvalidLogin(ex.Error);
          }
          else
            SetFileInfo(ex.Result);
        };

      lcRefresh.Visible = lcRefresh.Active = true;
      btRefresh.Text = GlossaryRes.CancelButton;
      // Tag is set before the request starts, so a quick second click can already cancel it.
      btRefresh.Tag = httpHandler;
      GetFileInfo(httpHandler);
    }
  }

  private void btBrowse_Click(object sender, EventArgs e)
  {
    AskForFolder();
  }

  private bool AskForFolder()
  {
    // The current path seeds the dialog. Confirming overwrites edFilePath, which the save loop
    // then combines with the file name.
    FolderBrowserDialog dlg = new FolderBrowserDialog();
    dlg.SelectedPath = edFilePath.Text;
    dlg.Description = ShellSR.ProductUpdate_SelectLocation;
    dlg.ShowNewFolderButton = true;
    if (dlg.ShowDialog() == DialogResult.OK)
    {
      this.edFilePath.Text = dlg.SelectedPath;
      return true;
    }
    else
      return false;
  }

  private void btUpdate_Click(object sender, EventArgs e)
  {
    if (chkSaveFile.Checked)
    {
      // The target folder is checked only when the file is to be kept. Otherwise a temporary path
      // is used.
      if (!System.IO.Directory.Exists(edFilePath.Text))
      {
        ServiceManager.Messages.ShowError(this, string.Format(
          CultureInfo.CurrentCulture, ErrorsRes.FolderNotExists, edFilePath.Text));
        return;
      }
    }

    btUpdate.Enabled = false;
    lcUpdate.Visible = lcUpdate.Active = true;

    // No file name is known yet, for example when no file info was available at construction or
    // from a refresh, so details are fetched first and the download starts from
    // BeforeUpdate_DownloadInfoCompleted.
    if (string.IsNullOrEmpty(this.installationFileName))
    {
      HttpHandler httpHandler = new HttpHandler();
      httpHandler.DownloadInfoCompleted += BeforeUpdate_DownloadInfoCompleted;
      GetFileInfo(httpHandler);
    }
    else
      StartProductUpdate();
  }

  private void BeforeUpdate_DownloadInfoCompleted(object sender, DownloadCompletedEventArgs<HttpFileInfo?> e)
  {
    // The spinner and Update button are restored only on cancel or error, which are the outcomes
    // that leave the form open for another try.
    if (e.Cancelled || e.Error != null)
    {
      lcUpdate.Visible = lcUpdate.Active = false;
      btUpdate.Enabled = true;
      if (e.Cancelled)
        return;
      if (e.Error != null)
      {
        ServiceManager.HandleException(this, e.Error);
        CheckInvalidLogin(e.Error);
        return;
      }
    }

    if (e.Result == null)
    {
      ServiceManager.Messages.ShowMessage(this, ShellSR.ProductUpdate_UnexpectedError);
    }
    else
    {
      this.installationFileName = e.Result.Value.Name;
      StartProductUpdate();
    }
  }

  private void httpHandler_DownloadProgress(object sender, System.Net.DownloadProgressChangedEventArgs e)
  {
    IShell shell = ServiceManager.Shell;
    if (e.UserState != shell)
      return;

    // The first progress event closes the dialog with OK while the transfer continues. The
    // IDE-closing hook then lets the user cancel or keep the IDE open while it runs.
    if (this.IsHandleCreated)
    {
      this.DialogResult = DialogResult.OK;
      UnsafeNativeMethods.PostMessage(this.Handle, UnsafeNativeMethods.WM_CLOSE, 0, 0);
      Application.DoEvents();
      ServiceManager.Shell.IdeClosing +=
        new IdeClosingEventHandler(this.Shell_IdeClosing);
    }
    // Progress continues to be reported in the status bar after the dialog has closed.
    ServiceManager.StatusBar.SetText(String.Format(CultureInfo.CurrentCulture,
      ShellSR.ProductUpdate_Status, e.BytesReceived, e.ProgressPercentage));
  }

  private void httpHandler_DownloadDataCompleted(object sender, DownloadCompletedEventArgs<byte[]> e)
  {
    try
    {
      // The early return also runs the finally block, which saves options and clears
      // IsDownloading.
      if (e.UserState != ServiceManager.Shell)
        return;

      // We no longer need the downloadHttpHandler object
      lcUpdate.Visible = lcUpdate.Active = false;
      btUpdate.Enabled = true;
      ServiceManager.Shell.IdeClosing -=
        new IdeClosingEventHandler(this.Shell_IdeClosing);
      downloadHttpHandler.DownloadDataCompleted -= httpHandler_DownloadDataCompleted;
      downloadHttpHandler.DownloadProgress -= httpHandler_DownloadProgress;
      this.downloadHttpHandler = null;
      ServiceManager.StatusBar.Clear();

      if (e.Cancelled)
        return;
      else if (e.Error != null)
      {
        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, e.Error.Message);
        CheckInvalidLogin(e.Error);
        return;
      }
      else if (e.Result == null)
      {
        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner,
          ShellSR.ProductUpdate_UnexpectedError);
        return;
      }

      // Save site file
      bool doBackup = chkSaveFile.Checked;
      string fileName = Path.GetFileName(installationFileName);
      string filePath = string.Empty;
      // First attempt: the chosen folder if saving, otherwise a temp path. After a write failure
      // the user may pick another folder and the loop retries there. Declining exits without
      // saving, and the finally block still runs.
      while (true)
      {
        try
        {
          if (string.IsNullOrEmpty(filePath))
            filePath = doBackup ? Path.Combine(edFilePath.Text, fileName) :
              FileUtils.GetTempFilePath(fileName);
          File.WriteAllBytes(filePath, e.Result);
          break;
        }
        catch (IOException) { }
        catch (UnauthorizedAccessException) { }
        catch (SecurityException) { }
        catch (NotSupportedException) { }

        if (ServiceManager.Messages.AskQuestion(ServiceManager.MainWindow, ShellSR.ProductUpdate_SaveFileError) && AskForFolder())
          filePath = Path.Combine(edFilePath.Text, fileName);
        else
        {
          return;
        }
      }

      // Just download: the pending-update options are cleared and the file location is shown.
      // Otherwise the path, new version and registration state are stored and the user is told to
      // restart.
      if (doBackup && chkJustDownload.Checked)
      {
        options.SetValue("ProductUpdatePath", string.Empty);
        options.SetValue("DownloadedProductVersion", string.Empty);
        ServiceManager.Messages.ShowMessageFormatted(ServiceManager.Windows.DialogOwner,
          ShellSR.ProductUpdate_Completed + ShellSR.ProductUpdate_FileLocation, filePath);
      }
      else
      {
        options.SetValue("ProductUpdatePath", filePath);
        options.SetValue("DownloadedProductVersion", lbVersion.Text);
        options.SetValue("IsRegisteredProduct", UpdateHelper.IsShellRegistered(productInfo));
        ServiceManager.Messages.ShowMessage(ServiceManager.Windows.DialogOwner,
          ShellSR.ProductUpdate_Completed + ShellSR.ProductUpdate_AskRestart);
      }
    }
    finally
    {
      UpdateOptionGroup.SaveUpdateOptions(options);
      IsDownloading = false;
    }
  }

  private void Shell_IdeClosing(ref bool cancel)
  {
    // When the user agrees, the download is cancelled. When they refuse, the IDE close is vetoed.
    if (this.downloadHttpHandler != null && downloadHttpHandler.IsBusy)
    {
      if (ServiceManager.Messages.AskQuestion(null, ShellSR.AskDownloadCancel))
        this.downloadHttpHandler.CancelAsync(ServiceManager.Shell);
      else
        cancel = true;
    }
  }

  private void btCancel_Click(object sender, EventArgs e)
  {
    // btCancel's DialogResult closes the dialog. This also cancels a download that is still
    // running.
    if (this.downloadHttpHandler != null && downloadHttpHandler.IsBusy)
      this.downloadHttpHandler.CancelAsync(ServiceManager.Shell);
  }

  private void btHelp_Click(object sender, EventArgs e)
  {
    this.ShowHelp();
  }

  private void edPasssword_TextChanged(object sender, EventArgs e)
  {
    // Clears the undo buffer and marks the password as typed, so it will be hashed on save.
    edPasssword.ClearUndo();
    passwordIsCached = false;
  }

  private void lbHistoryLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
  {
    this.lbHistoryLink.LinkVisited = true;
    IdeType ideType = ServiceManager.Shell.IdeType;
    string sitePath = null;
    // The page path depends on the host IDE type, with a generic page for any other type.
    if (ideType == IdeType.Borland)
      sitePath = productInfo.GetString(ProductInfoString.Site) + "/bds/revision_history.html";
    else if (ideType == IdeType.VisualStudio)
      sitePath = productInfo.GetString(ProductInfoString.Site) + "/vs/revision_history.html";
    else
      sitePath = productInfo.GetString(ProductInfoString.Site) + "/revision_history.html";
    // For old versions of products on Ru server
    sitePath = sitePath.Replace("/ru", string.Empty);

    MiscUtils.OpenLinkNewWindow(sitePath);
  }

  #endregion

  #region Components

  protected override void Dispose(bool disposing)
  {
    if (disposing && (components != null))
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
  private System.Windows.Forms.GroupBox gbProductInfo;
  private Devart.Shell.Controls.LoadingCircle lcRefresh;
  private System.Windows.Forms.Button btRefresh;
  private System.Windows.Forms.Label lbSize;
  private System.Windows.Forms.Label lbVersion;
  private System.Windows.Forms.Label lbProductName;
  private System.Windows.Forms.Label lbSizeCaption;
  private System.Windows.Forms.Label lbProductCaption;
  private System.Windows.Forms.Label lbVersionCaption;
  private System.Windows.Forms.GroupBox gbAuthentication;
  private System.Windows.Forms.TextBox edLogin;
  private System.Windows.Forms.Label lbLogin;
  private System.Windows.Forms.CheckBox chkSaveAuth;
  private System.Windows.Forms.Label lbPassword;
  private System.Windows.Forms.TextBox edPasssword;
  private System.Windows.Forms.GroupBox gbBackup;
  private System.Windows.Forms.Button btBrowse;
  private System.Windows.Forms.TextBox edFilePath;
  private System.Windows.Forms.CheckBox chkSaveFile;
  private System.Windows.Forms.Label lbFileName;
  private System.Windows.Forms.Panel pButtons;
  private System.Windows.Forms.Button btHelp;
  private Devart.Shell.Controls.LoadingCircle lcUpdate;
  private System.Windows.Forms.Label lbSeparator;
  private System.Windows.Forms.CheckBox chkJustDownload;
  private System.Windows.Forms.Button btCancel;
  private System.Windows.Forms.Button btUpdate;
  private System.Windows.Forms.PictureBox pbLogo;
  private System.Windows.Forms.Label lbBanner;
  private System.Windows.Forms.Panel pBanner;
  private System.Windows.Forms.LinkLabel lbHistoryLink;
  private System.Windows.Forms.Label lbCurrentVersion;
  private System.Windows.Forms.Label lbCurrentVersionCaption;
  private System.ComponentModel.IContainer components = null;

  /// <summary>
  /// Designer layout. Captions set here are replaced by InitializeStrings, which the constructor
  /// calls afterwards.
  /// </summary>
  private void InitializeComponent()
  {
    this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
    this.gbProductInfo = new System.Windows.Forms.GroupBox();
    this.lbCurrentVersion = new System.Windows.Forms.Label();
    this.lbCurrentVersionCaption = new System.Windows.Forms.Label();
    this.lbHistoryLink = new System.Windows.Forms.LinkLabel();
    this.lcRefresh = new Devart.Shell.Controls.LoadingCircle();
    this.btRefresh = new System.Windows.Forms.Button();
    this.lbSize = new System.Windows.Forms.Label();
    this.lbVersion = new System.Windows.Forms.Label();
    this.lbProductName = new System.Windows.Forms.Label();
    this.lbSizeCaption = new System.Windows.Forms.Label();
    this.lbProductCaption = new System.Windows.Forms.Label();
    this.lbVersionCaption = new System.Windows.Forms.Label();
    this.gbAuthentication = new System.Windows.Forms.GroupBox();
    this.edLogin = new System.Windows.Forms.TextBox();
    this.lbLogin = new System.Windows.Forms.Label();
    this.chkSaveAuth = new System.Windows.Forms.CheckBox();
    this.lbPassword = new System.Windows.Forms.Label();
    this.edPasssword = new System.Windows.Forms.TextBox();
    this.gbBackup = new System.Windows.Forms.GroupBox();
    this.btBrowse = new System.Windows.Forms.Button();
    this.edFilePath = new System.Windows.Forms.TextBox();
    this.chkSaveFile = new System.Windows.Forms.CheckBox();
    this.lbFileName = new System.Windows.Forms.Label();
    this.pButtons = new System.Windows.Forms.Panel();
    this.btHelp = new System.Windows.Forms.Button();
    this.lcUpdate = new Devart.Shell.Controls.LoadingCircle();
    this.lbSeparator = new System.Windows.Forms.Label();
    this.chkJustDownload = new System.Windows.Forms.CheckBox();
    this.btCancel = new System.Windows.Forms.Button();
    this.btUpdate = new System.Windows.Forms.Button();
    this.pbLogo = new System.Windows.Forms.PictureBox();
    this.lbBanner = new System.Windows.Forms.Label();
    this.pBanner = new System.Windows.Forms.Panel();
    this.flowLayoutPanel.SuspendLayout();
    this.gbProductInfo.SuspendLayout();
    this.gbAuthentication.SuspendLayout();
    this.gbBackup.SuspendLayout();
    this.pButtons.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
    this.pBanner.SuspendLayout();
    this.SuspendLayout();
    // 
    // flowLayoutPanel
    // 
    this.flowLayoutPanel.AutoSize = true;
    this.flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.flowLayoutPanel.Controls.Add(this.gbProductInfo);
    this.flowLayoutPanel.Controls.Add(this.gbAuthentication);
    this.flowLayoutPanel.Controls.Add(this.gbBackup);
    this.flowLayoutPanel.Controls.Add(this.pButtons);
    this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
    this.flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
    this.flowLayoutPanel.Location = new System.Drawing.Point(0, 73);
    this.flowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
    this.flowLayoutPanel.Name = "flowLayoutPanel";
    this.flowLayoutPanel.Padding = new System.Windows.Forms.Padding(8, 0, 8, 8);
    this.flowLayoutPanel.Size = new System.Drawing.Size(408, 393);
    this.flowLayoutPanel.TabIndex = 9;
    // 
    // gbProductInfo
    // 
    this.gbProductInfo.Controls.Add(this.lbCurrentVersion);
    this.gbProductInfo.Controls.Add(this.lbCurrentVersionCaption);
    this.gbProductInfo.Controls.Add(this.lbHistoryLink);
    this.gbProductInfo.Controls.Add(this.lcRefresh);
    this.gbProductInfo.Controls.Add(this.btRefresh);
    this.gbProductInfo.Controls.Add(this.lbSize);
    this.gbProductInfo.Controls.Add(this.lbVersion);
    this.gbProductInfo.Controls.Add(this.lbProductName);
    this.gbProductInfo.Controls.Add(this.lbSizeCaption);
    this.gbProductInfo.Controls.Add(this.lbProductCaption);
    this.gbProductInfo.Controls.Add(this.lbVersionCaption);
    this.gbProductInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.gbProductInfo.Location = new System.Drawing.Point(11, 3);
    this.gbProductInfo.Name = "gbProductInfo";
    this.gbProductInfo.Size = new System.Drawing.Size(386, 122);
    this.gbProductInfo.TabIndex = 19;
    this.gbProductInfo.TabStop = false;
    this.gbProductInfo.Text = "Product information";
    // 
    // lbCurrentVersion
    // 
    this.lbCurrentVersion.AutoSize = true;
    this.lbCurrentVersion.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbCurrentVersion.Location = new System.Drawing.Point(100, 39);
    this.lbCurrentVersion.Name = "lbCurrentVersion";
    this.lbCurrentVersion.Size = new System.Drawing.Size(0, 13);
    this.lbCurrentVersion.TabIndex = 11;
    // 
    // lbCurrentVersionCaption
    // 
    this.lbCurrentVersionCaption.AutoSize = true;
    this.lbCurrentVersionCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbCurrentVersionCaption.Location = new System.Drawing.Point(12, 39);
    this.lbCurrentVersionCaption.Name = "lbCurrentVersionCaption";
    this.lbCurrentVersionCaption.Size = new System.Drawing.Size(86, 13);
    this.lbCurrentVersionCaption.TabIndex = 10;
    this.lbCurrentVersionCaption.Text = "Current version:";
    // 
    // lbHistoryLink
    // 
    this.lbHistoryLink.AutoSize = true;
    this.lbHistoryLink.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbHistoryLink.LinkArea = new System.Windows.Forms.LinkArea(0, 100);
    this.lbHistoryLink.Location = new System.Drawing.Point(11, 96);
    this.lbHistoryLink.Name = "lbHistoryLink";
    this.lbHistoryLink.Size = new System.Drawing.Size(107, 18);
    this.lbHistoryLink.TabIndex = 7;
    this.lbHistoryLink.TabStop = true;
    this.lbHistoryLink.Text = "View revision history";
    this.lbHistoryLink.UseCompatibleTextRendering = true;
    this.lbHistoryLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbHistoryLink_LinkClicked);
    // 
    // lcRefresh
    // 
    this.lcRefresh.Active = false;
    this.lcRefresh.Color = System.Drawing.Color.DarkGray;
    this.lcRefresh.InnerCircleRadius = 5;
    this.lcRefresh.Location = new System.Drawing.Point(272, 91);
    this.lcRefresh.Name = "lcRefresh";
    this.lcRefresh.NumberSpoke = 12;
    this.lcRefresh.OuterCircleRadius = 11;
    this.lcRefresh.RotationSpeed = 100;
    this.lcRefresh.Size = new System.Drawing.Size(27, 23);
    this.lcRefresh.SpokeThickness = 2;
    this.lcRefresh.StylePreset = Devart.Shell.Controls.LoadingCircle.StylePresets.MacOSX;
    this.lcRefresh.TabIndex = 8;
    this.lcRefresh.Visible = false;
    // 
    // btRefresh
    // 
    this.btRefresh.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.btRefresh.Location = new System.Drawing.Point(305, 91);
    this.btRefresh.Name = "btRefresh";
    this.btRefresh.Size = new System.Drawing.Size(75, 23);
    this.btRefresh.TabIndex = 9;
    this.btRefresh.Text = "&Refresh";
    this.btRefresh.UseVisualStyleBackColor = true;
    this.btRefresh.Click += new System.EventHandler(this.btRefresh_Click);
    // 
    // lbSize
    // 
    this.lbSize.AutoSize = true;
    this.lbSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbSize.Location = new System.Drawing.Point(66, 77);
    this.lbSize.Name = "lbSize";
    this.lbSize.Size = new System.Drawing.Size(50, 13);
    this.lbSize.TabIndex = 6;
    this.lbSize.Text = "{0:F} MB";
    // 
    // lbVersion
    // 
    this.lbVersion.AutoSize = true;
    this.lbVersion.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbVersion.Location = new System.Drawing.Point(100, 58);
    this.lbVersion.Name = "lbVersion";
    this.lbVersion.Size = new System.Drawing.Size(0, 13);
    this.lbVersion.TabIndex = 4;
    // 
    // lbProductName
    // 
    this.lbProductName.AutoSize = true;
    this.lbProductName.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbProductName.Location = new System.Drawing.Point(55, 20);
    this.lbProductName.Name = "lbProductName";
    this.lbProductName.Size = new System.Drawing.Size(0, 13);
    this.lbProductName.TabIndex = 2;
    // 
    // lbSizeCaption
    // 
    this.lbSizeCaption.AutoSize = true;
    this.lbSizeCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbSizeCaption.Location = new System.Drawing.Point(12, 77);
    this.lbSizeCaption.Name = "lbSizeCaption";
    this.lbSizeCaption.Size = new System.Drawing.Size(48, 13);
    this.lbSizeCaption.TabIndex = 5;
    this.lbSizeCaption.Text = "File size:";
    // 
    // lbProductCaption
    // 
    this.lbProductCaption.AutoSize = true;
    this.lbProductCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbProductCaption.Location = new System.Drawing.Point(12, 20);
    this.lbProductCaption.Name = "lbProductCaption";
    this.lbProductCaption.Size = new System.Drawing.Size(38, 13);
    this.lbProductCaption.TabIndex = 1;
    this.lbProductCaption.Text = "Name:";
    // 
    // lbVersionCaption
    // 
    this.lbVersionCaption.AutoSize = true;
    this.lbVersionCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbVersionCaption.Location = new System.Drawing.Point(12, 58);
    this.lbVersionCaption.Name = "lbVersionCaption";
    this.lbVersionCaption.Size = new System.Drawing.Size(70, 13);
    this.lbVersionCaption.TabIndex = 3;
    this.lbVersionCaption.Text = "New version:";
    // 
    // gbAuthentication
    // 
    this.gbAuthentication.Controls.Add(this.edLogin);
    this.gbAuthentication.Controls.Add(this.lbLogin);
    this.gbAuthentication.Controls.Add(this.chkSaveAuth);
    this.gbAuthentication.Controls.Add(this.lbPassword);
    this.gbAuthentication.Controls.Add(this.edPasssword);
    this.gbAuthentication.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.gbAuthentication.Location = new System.Drawing.Point(11, 131);
    this.gbAuthentication.Name = "gbAuthentication";
    this.gbAuthentication.Size = new System.Drawing.Size(386, 95);
    this.gbAuthentication.TabIndex = 20;
    this.gbAuthentication.TabStop = false;
    this.gbAuthentication.Text = "Devart authentication (registered users only)";
    // 
    // edLogin
    // 
    this.edLogin.Location = new System.Drawing.Point(88, 20);
    this.edLogin.Name = "edLogin";
    this.edLogin.Size = new System.Drawing.Size(209, 21);
    this.edLogin.TabIndex = 2;
    // 
    // lbLogin
    // 
    this.lbLogin.AutoSize = true;
    this.lbLogin.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbLogin.Location = new System.Drawing.Point(12, 23);
    this.lbLogin.Name = "lbLogin";
    this.lbLogin.Size = new System.Drawing.Size(36, 13);
    this.lbLogin.TabIndex = 1;
    this.lbLogin.Text = "&Login:";
    // 
    // chkSaveAuth
    // 
    this.chkSaveAuth.AutoSize = true;
    this.chkSaveAuth.Checked = true;
    this.chkSaveAuth.CheckState = System.Windows.Forms.CheckState.Checked;
    this.chkSaveAuth.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkSaveAuth.Location = new System.Drawing.Point(88, 70);
    this.chkSaveAuth.Name = "chkSaveAuth";
    this.chkSaveAuth.Size = new System.Drawing.Size(102, 18);
    this.chkSaveAuth.TabIndex = 5;
    this.chkSaveAuth.Text = "Sa&ve login info";
    this.chkSaveAuth.UseVisualStyleBackColor = true;
    // 
    // lbPassword
    // 
    this.lbPassword.AutoSize = true;
    this.lbPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbPassword.Location = new System.Drawing.Point(12, 46);
    this.lbPassword.Name = "lbPassword";
    this.lbPassword.Size = new System.Drawing.Size(57, 13);
    this.lbPassword.TabIndex = 3;
    this.lbPassword.Text = "&Password:";
    // 
    // edPasssword
    // 
    this.edPasssword.Location = new System.Drawing.Point(88, 43);
    this.edPasssword.MaxLength = 255;
    this.edPasssword.Name = "edPasssword";
    this.edPasssword.Size = new System.Drawing.Size(209, 21);
    this.edPasssword.TabIndex = 4;
    this.edPasssword.UseSystemPasswordChar = true;
    this.edPasssword.TextChanged += new System.EventHandler(this.edPasssword_TextChanged);
    // 
    // gbBackup
    // 
    this.gbBackup.Controls.Add(this.btBrowse);
    this.gbBackup.Controls.Add(this.edFilePath);
    this.gbBackup.Controls.Add(this.chkSaveFile);
    this.gbBackup.Controls.Add(this.lbFileName);
    this.gbBackup.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.gbBackup.Location = new System.Drawing.Point(11, 232);
    this.gbBackup.Name = "gbBackup";
    this.gbBackup.Size = new System.Drawing.Size(386, 71);
    this.gbBackup.TabIndex = 26;
    this.gbBackup.TabStop = false;
    // 
    // btBrowse
    // 
    this.btBrowse.Enabled = false;
    this.btBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.btBrowse.Location = new System.Drawing.Point(305, 41);
    this.btBrowse.Name = "btBrowse";
    this.btBrowse.Size = new System.Drawing.Size(75, 23);
    this.btBrowse.TabIndex = 9;
    this.btBrowse.Text = "&Browse...";
    this.btBrowse.UseVisualStyleBackColor = true;
    this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
    // 
    // edFilePath
    // 
    this.edFilePath.Enabled = false;
    this.edFilePath.Location = new System.Drawing.Point(11, 42);
    this.edFilePath.Name = "edFilePath";
    this.edFilePath.Size = new System.Drawing.Size(286, 21);
    this.edFilePath.TabIndex = 8;
    // 
    // chkSaveFile
    // 
    this.chkSaveFile.AutoSize = true;
    this.chkSaveFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkSaveFile.Location = new System.Drawing.Point(6, 0);
    this.chkSaveFile.Name = "chkSaveFile";
    this.chkSaveFile.Size = new System.Drawing.Size(171, 18);
    this.chkSaveFile.TabIndex = 6;
    this.chkSaveFile.Text = "&Save downloaded installation";
    this.chkSaveFile.UseVisualStyleBackColor = true;
    this.chkSaveFile.CheckedChanged += new System.EventHandler(this.chkBackup_CheckedChanged);
    // 
    // lbFileName
    // 
    this.lbFileName.AutoSize = true;
    this.lbFileName.Enabled = false;
    this.lbFileName.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbFileName.Location = new System.Drawing.Point(11, 26);
    this.lbFileName.Name = "lbFileName";
    this.lbFileName.Size = new System.Drawing.Size(56, 13);
    this.lbFileName.TabIndex = 7;
    this.lbFileName.Text = "&File name:";
    // 
    // pButtons
    // 
    this.pButtons.Controls.Add(this.btHelp);
    this.pButtons.Controls.Add(this.lcUpdate);
    this.pButtons.Controls.Add(this.lbSeparator);
    this.pButtons.Controls.Add(this.chkJustDownload);
    this.pButtons.Controls.Add(this.btCancel);
    this.pButtons.Controls.Add(this.btUpdate);
    this.pButtons.Location = new System.Drawing.Point(11, 309);
    this.pButtons.Name = "pButtons";
    this.pButtons.Size = new System.Drawing.Size(386, 73);
    this.pButtons.TabIndex = 27;
    // 
    // btHelp
    // 
    this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.btHelp.Location = new System.Drawing.Point(0, 50);
    this.btHelp.Name = "btHelp";
    this.btHelp.Size = new System.Drawing.Size(75, 23);
    this.btHelp.TabIndex = 30;
    this.btHelp.Text = "&Help";
    this.btHelp.UseVisualStyleBackColor = true;
    this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
    // 
    // lcUpdate
    // 
    this.lcUpdate.Active = false;
    this.lcUpdate.Color = System.Drawing.Color.DarkGray;
    this.lcUpdate.InnerCircleRadius = 5;
    this.lcUpdate.Location = new System.Drawing.Point(193, 49);
    this.lcUpdate.Name = "lcUpdate";
    this.lcUpdate.NumberSpoke = 12;
    this.lcUpdate.OuterCircleRadius = 11;
    this.lcUpdate.RotationSpeed = 100;
    this.lcUpdate.Size = new System.Drawing.Size(27, 23);
    this.lcUpdate.SpokeThickness = 2;
    this.lcUpdate.StylePreset = Devart.Shell.Controls.LoadingCircle.StylePresets.MacOSX;
    this.lcUpdate.TabIndex = 28;
    this.lcUpdate.Visible = false;
    // 
    // lbSeparator
    // 
    this.lbSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
    this.lbSeparator.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbSeparator.Location = new System.Drawing.Point(0, 33);
    this.lbSeparator.Name = "lbSeparator";
    this.lbSeparator.Size = new System.Drawing.Size(386, 2);
    this.lbSeparator.TabIndex = 29;
    // 
    // chkJustDownload
    // 
    this.chkJustDownload.AutoSize = true;
    this.chkJustDownload.Enabled = false;
    this.chkJustDownload.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkJustDownload.Location = new System.Drawing.Point(4, 2);
    this.chkJustDownload.Name = "chkJustDownload";
    this.chkJustDownload.Size = new System.Drawing.Size(248, 18);
    this.chkJustDownload.TabIndex = 25;
    this.chkJustDownload.Text = "&Just download file (do not launch installation)";
    this.chkJustDownload.UseVisualStyleBackColor = true;
    // 
    // btCancel
    // 
    this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.btCancel.Location = new System.Drawing.Point(311, 50);
    this.btCancel.Name = "btCancel";
    this.btCancel.Size = new System.Drawing.Size(75, 23);
    this.btCancel.TabIndex = 27;
    this.btCancel.Text = "Cancel";
    this.btCancel.UseVisualStyleBackColor = true;
    this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
    // 
    // btUpdate
    // 
    this.btUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.btUpdate.Location = new System.Drawing.Point(226, 50);
    this.btUpdate.Name = "btUpdate";
    this.btUpdate.Size = new System.Drawing.Size(75, 23);
    this.btUpdate.TabIndex = 26;
    this.btUpdate.Text = "&Update";
    this.btUpdate.UseVisualStyleBackColor = true;
    this.btUpdate.Click += new System.EventHandler(this.btUpdate_Click);
    // 
    // pbLogo
    // 
    this.pbLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
    this.pbLogo.Location = new System.Drawing.Point(12, 12);
    this.pbLogo.Name = "pbLogo";
    this.pbLogo.Size = new System.Drawing.Size(48, 48);
    this.pbLogo.TabIndex = 7;
    this.pbLogo.TabStop = false;
    // 
    // lbBanner
    // 
    this.lbBanner.AutoSize = true;
    this.lbBanner.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.lbBanner.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
    this.lbBanner.Location = new System.Drawing.Point(70, 25);
    this.lbBanner.Name = "lbBanner";
    this.lbBanner.Size = new System.Drawing.Size(252, 24);
    this.lbBanner.TabIndex = 4;
    this.lbBanner.Text = "The new version is available!";
    // 
    // pBanner
    // 
    this.pBanner.BackColor = System.Drawing.Color.White;
    this.pBanner.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
    this.pBanner.Controls.Add(this.lbBanner);
    this.pBanner.Controls.Add(this.pbLogo);
    this.pBanner.Dock = System.Windows.Forms.DockStyle.Top;
    this.pBanner.Location = new System.Drawing.Point(0, 0);
    this.pBanner.Name = "pBanner";
    this.pBanner.Size = new System.Drawing.Size(408, 73);
    this.pBanner.TabIndex = 8;
    // 
    // ProductUpdateForm
    // 
    this.AcceptButton = this.btUpdate;
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.AutoSize = true;
    this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.CancelButton = this.btCancel;
    this.ClientSize = new System.Drawing.Size(408, 466);
    this.Controls.Add(this.flowLayoutPanel);
    this.Controls.Add(this.pBanner);
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    this.Name = "ProductUpdateForm";
    this.Text = "Product Update Manager";
    this.flowLayoutPanel.ResumeLayout(false);
    this.gbProductInfo.ResumeLayout(false);
    this.gbProductInfo.PerformLayout();
    this.gbAuthentication.ResumeLayout(false);
    this.gbAuthentication.PerformLayout();
    this.gbBackup.ResumeLayout(false);
    this.gbBackup.PerformLayout();
    this.pButtons.ResumeLayout(false);
    this.pButtons.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
    this.pBanner.ResumeLayout(false);
    this.pBanner.PerformLayout();
    this.ResumeLayout(false);
    this.PerformLayout();

  }

  private void InitializeStrings()
  {
    this.Text = ShellRes.ProductUpdateForm_this_Text;
    lbLogin.Text = ShellRes.ProductUpdateForm_lbLogin_Text;
    lbPassword.Text = ShellRes.ProductUpdateForm_lbPassword_Text;
    gbProductInfo.Text = ShellRes.ProductUpdateForm_gbProductInfo_Text;
    lbSizeCaption.Text = ShellRes.ProductUpdateForm_lbSizeCaption_Text;
    lbProductCaption.Text = ShellRes.ProductUpdateForm_lbProductCaption_Text;
    lbVersionCaption.Text = ShellRes.ProductUpdateForm_lbVersionCaption_Text;
    btUpdate.Text = ShellRes.ProductUpdateForm_btUpdate_Text;
    btCancel.Text = ShellRes.ProductUpdateForm_btCancel_Text;
    chkSaveFile.Text = ShellRes.ProductUpdateForm_chkSaveFile_Text;
    btBrowse.Text = ShellRes.ProductUpdateForm_btBrowse_Text;
    lbBanner.Text = ShellRes.ProductUpdateForm_lbBanner_Text;
    // Holds the format template until SetFileInfo writes the actual size or a "not available"
    // text.
    lbSize.Text = ShellRes.ProductUpdateForm_lbSize_Text;
    lbFileName.Text = ShellRes.ProductUpdateForm_lbFileName_Text;
    btRefresh.Text = ShellRes.ProductUpdateForm_btRefresh_Text;
    chkJustDownload.Text = ShellRes.ProductUpdateForm_chkJustDownload_Text;
    gbAuthentication.Text = ShellRes.ProductUpdateForm_gbAuthentication_Text;
    chkSaveAuth.Text = ShellRes.ProductUpdateForm_chkSaveAuth_Text;
    btHelp.Text = ShellRes.ProductUpdateForm_btHelp_Text;
    this.lbHistoryLink.Text = ShellRes.ProductUpdateForm_lbHistoryLink_Text;
    this.lbCurrentVersionCaption.Text = ShellRes.ProductUpdateForm_lbCurrentVersionCaption_Text;
  }
  #endregion
}
}
