using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Devart.Diagram
{
  // Writes the whole diagram, at 100% scale, to an image file chosen by the user.
  public class ExportToImageAction : Action
  {
    public ExportToImageAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Export To Image"; } }
    public override string Caption { get { return "Export to Image..."; } }

    public override bool IsEnabled(Controller controller) { return controllerService.RootController != null; }

    protected override bool InternalExecute(Controller controller)
    {
      using (var dialog = new SaveFileDialog())
      {
        dialog.Filter = "PNG Image (*.png)|*.png|JPEG Image (*.jpg)|*.jpg|Bitmap (*.bmp)|*.bmp|GIF Image (*.gif)|*.gif";
        dialog.DefaultExt = "png";
        // Cancelling returns false and writes nothing. The dialog is shown with the diagram as
        // owner.
        if (dialog.ShowDialog(controllerService.Diagram) != DialogResult.OK) return false;
        Export(dialog.FileName);
        return true;
      }
    }

    public void Export(string fileName)
    {
      // The image is disposed once it has been saved.
      using (var image = controllerService.Diagram.CreateImage())
        image.Save(fileName, GetFormat(Path.GetExtension(fileName)));
    }

    private static ImageFormat GetFormat(string ext)
    {
      // Matching ignores case, so ".JPG" and ".Jpeg" also give JPEG.
      switch ((ext ?? "").ToLowerInvariant())
      {
        case ".jpg": case ".jpeg": return ImageFormat.Jpeg;
        case ".bmp": return ImageFormat.Bmp;
        case ".gif": return ImageFormat.Gif;
        default: return ImageFormat.Png;
      }
    }
  }
}
