using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell
{
    /// The shell's shared images, addressed by image id.
    public interface IImageRepository
    {
        ImageList ImageList { get; }
        Size ImageSize { get; }
        Image GetImage(int imageId);
        int GetImageIndex(int imageId);
    }
}
