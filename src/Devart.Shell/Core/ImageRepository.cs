using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell
{
    // The shell's shared images by image id. The art is not here: each id gets a blank image of the
    // repository's size, added to the image list when it is first asked for.
    internal sealed class ImageRepository : IImageRepository, IService
    {
        private readonly ImageList imageList = new ImageList();
        private readonly Dictionary<int, int> indexes = new Dictionary<int, int>();

        public ImageRepository(Size imageSize)
        {
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = imageSize;
        }

        public ImageList ImageList { get { return imageList; } }
        public Size ImageSize { get { return imageList.ImageSize; } }

        // -1 for a negative id (no image).
        public int GetImageIndex(int imageId)
        {
            if (imageId < 0)
                return -1;
            int index;
            if (!indexes.TryGetValue(imageId, out index))
            {
                index = imageList.Images.Count;
                imageList.Images.Add(new Bitmap(ImageSize.Width, ImageSize.Height));
                indexes.Add(imageId, index);
            }
            return index;
        }

        // Adds the images of a strip (a bitmap resource of images side by side, of the repository's size)
        // under the ids stripId, stripId + 1, ...; the transparent color is cleared.
        public void AddImageStrip(string resourceAssembly, string resourceName, int stripId, Color transparentColor)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.Load(resourceAssembly);
            using (System.IO.Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    throw new System.ArgumentException("Resource " + resourceName + " not found in " + resourceAssembly + ".");
                using (Bitmap strip = new Bitmap(stream))
                {
                    strip.MakeTransparent(transparentColor);
                    for (int i = 0; (i + 1) * ImageSize.Width <= strip.Width; i++)
                    {
                        Bitmap image = strip.Clone(new Rectangle(i * ImageSize.Width, 0, ImageSize.Width, System.Math.Min(ImageSize.Height, strip.Height)), strip.PixelFormat);
                        indexes[stripId + i] = imageList.Images.Count;
                        imageList.Images.Add(image);
                    }
                }
            }
        }

        public Image GetImage(int imageId)
        {
            int index = GetImageIndex(imageId);
            return index < 0 ? null : imageList.Images[index];
        }

        public void Unload()
        {
            imageList.Dispose();
        }
    }
}
