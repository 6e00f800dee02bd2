using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Devart.Common;
using Devart.Shell.Controls;
using Devart.Shell.Utils;

namespace Devart.Shell
{
  // The "CheckUpdates" command: asks the update service (HttpHandler.UpdateServiceUrl, the
  // "UpdateServiceUrl" update option read at start) about the latest installation, as an
  // unlicensed product unless a licence key is registered. The request is a background operation of
  // the async operation service, with a wait dialog whose Cancel cancels it. A newer version opens
  // the update form, the installed one or an older one is told as up to date, a failed request shows
  // its error.
  internal sealed class ProductUpdateCheck : IAsyncUIOperation
  {
    private readonly HttpHandler http = new HttpHandler();
    private DownloadCompletedEventArgs<HttpFileInfo?> result;
    private WaitControlDialog dialog;

    public static void Register(ShellBase shell)
    {
      HttpHandler.UpdateServiceUrl = (string)UpdateOptionGroup.LoadUpdateOptions().GetValue("UpdateServiceUrl");
      shell.RegisterCommandHandlers("CheckUpdates", "Standard",
        delegate(ICommand command, ref CommandStatus status, object instance) { new ProductUpdateCheck().Run(); }, null);
    }

    public string Name { get { return "CheckUpdates"; } }
    public bool IsDone { get { return result != null; } }
    public int UIPriority { get { return 0; } }
    public string StatusText { get { return ShellSR.ProductUpdate_Checking; } }
    public Bitmap Animation { get { return null; } }
    public event StatusTextChangedEventHandler StatusTextChanged;

    public void Cancel()
    {
      http.CancelAsync(this);
    }

    private void Run()
    {
      IAsyncOperationService operations = ServiceManager.GetService<IAsyncOperationService>();
      if (operations.IsRunning(Name))
        return;
      IProductInfo productInfo = ServiceManager.Shell.ProductInfo;
      ILaysenseInfo licenseInfo = productInfo as ILaysenseInfo;
      http.DownloadInfoCompleted += Completed;
      http.GetFileInfoAsync(this, productInfo.GetString(ProductInfoString.Version), productInfo.BuildType,
        productInfo.GetString(ProductInfoString.EditionCategory), ProductUpdateForm.GetProductEdition(productInfo, null),
        licenseInfo != null && licenseInfo.LaysenseStatus != LaysenseStatus.None, ServiceManager.Shell.LocaleInfo);
      operations.RegisterOperation(this);

      IWin32Window owner = ServiceManager.Windows.DialogOwner;
      using (dialog = new WaitControlDialog(CommonHelpKeywords.UpdateManager))
      {
        dialog.Text = ShellRes.ProductUpdateForm_this_Text;
        dialog.WaitText = ShellSR.ProductUpdate_Checking;
        if (result == null)
          dialog.ShowDialog(owner);
      }
      dialog = null;
      // Closed by Cancel: the request is cancelled, and its completion only ends the operation.
      if (result == null)
      {
        Cancel();
        return;
      }
      if (result.Cancelled)
        return;
      if (result.Error != null)
        ServiceManager.Messages.ShowError(owner, result.Error.Message);
      else if (result.Result == null)
        ServiceManager.Messages.ShowMessage(owner, ShellSR.ProductUpdate_UnexpectedError);
      else if (new Version(result.Result.Value.Version) > productInfo.Version)
      {
        using (ProductUpdateForm form = new ProductUpdateForm(result.Result.Value.Version, result.Result,
          UpdateOptionGroup.LoadUpdateOptions(), productInfo))
          form.ShowDialog(owner);
      }
      else
        ServiceManager.Messages.ShowMessage(owner, string.Format(CultureInfo.CurrentCulture, ShellSR.ProductUpdate_UpToDate,
          productInfo.GetString(ProductInfoString.Name), productInfo.Version));
    }

    private void Completed(object sender, DownloadCompletedEventArgs<HttpFileInfo?> e)
    {
      http.DownloadInfoCompleted -= Completed;
      result = e;
      ServiceManager.GetService<IAsyncOperationService>().UnregisterOperation(this);
      if (dialog != null)
        dialog.DialogResult = DialogResult.OK;
    }
  }
}
