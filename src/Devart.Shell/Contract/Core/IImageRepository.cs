using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell
{
    /// The shell's shared images, addressed by image id.
    [System.Runtime.InteropServices.Guid("57C757EA-489A-5FF7-89BD-95570B2536BE")]
    public interface IImageRepository
    {
        ImageList ImageList { get; }
        Size ImageSize { get; }
        Image GetImage(int imageId);
        int GetImageIndex(int imageId);
    }
}
