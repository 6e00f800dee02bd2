/*
 * Adds interactive encoding selection to the base factory. Unless the open is silent, a dialog
 * asks for the encoding: Cancel returns false to abort the open, and any result other than OK or
 * Cancel throws. When no encoding was chosen, whether in silent mode or because the dialog
 * returned null, FileUtils.GetFileEncoding reads it from the file.
 */
using System;
using System.Text;

namespace Devart.Shell.Vs
{
  public class VsBaseEditorFactoryWithEncoding : VsBaseEditorFactory
  {
    protected override bool ChooseFileEncoding(string filePath, bool silent, out System.Text.Encoding encoding)
    {
      encoding = null;
      if (!silent)
      {
        using (var dialog = new ChooseFileEncodingDialog())
        {
          dialog.Encoding = encoding;
          dialog.FilePath = filePath;

          var result = dialog.ShowDialog(ServiceManager.Windows.DialogOwner);
          if (result == System.Windows.Forms.DialogResult.OK)
          {
            encoding = dialog.Encoding;
          }
          else if (result == System.Windows.Forms.DialogResult.Cancel)
          {
            return false;
          }
          else
          {
            throw new System.InvalidOperationException(string.Format("Unexprected dialog result '{0}'", result));
          }
        }
      }

      if (encoding == null)
        encoding = Utils.FileUtils.GetFileEncoding(filePath);

      return true;
    }
  }

}
