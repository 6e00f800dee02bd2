/*
 * Shows list items with images taken from each item's own SmallImage or LargeImage rather than
 * from an image-list index. The view is owner-drawn: OnDrawItem lets the default drawing run
 * first, then paints the item's image over it. The image is scaled to the image-list size and
 * tinted toward the system highlight color when the item is selected. The two image lists are
 * created empty and are used here only for their sizes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Devart.Shell
{
  public class ImageListView: ListView
  {
		private System.Drawing.Imaging.ImageAttributes selectedImageDrawAttributes;
		
    public ImageListView()
			:base()
    {
      DoubleBuffered = true;

      ImageList largeImageList = new ImageList();
			largeImageList.ColorDepth = ColorDepth.Depth32Bit;
      largeImageList.ImageSize = new Size(32,32);
      largeImageList.TransparentColor = Color.Transparent;
      
      ImageList smallImageList = new ImageList();
      smallImageList.ColorDepth = ColorDepth.Depth32Bit;
      smallImageList.ImageSize = new Size(16,16);
      smallImageList.TransparentColor = Color.Transparent;
      
      LargeImageList = largeImageList;
      SmallImageList = smallImageList;

      OwnerDraw = true;
      
      // The matrix keeps 60% of each color channel and adds the highlight channel times the
      // constant and 0.4, leaving alpha unchanged. For example, a white pixel's red becomes 0.6
      // plus that added amount.
      float lighten = 0.6f;

      float addr = SystemColors.Highlight.R * 0.003921f * (1 - lighten);
      float addg = SystemColors.Highlight.G * 0.003921f * (1 - lighten);
      float addb = SystemColors.Highlight.B * 0.003921f * (1 - lighten);
      
      selectedImageDrawAttributes = new System.Drawing.Imaging.ImageAttributes();
      selectedImageDrawAttributes.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(new float[][]
      {
        new float[]{lighten, 0, 0, 0, 0},
        new float[]{0, lighten, 0, 0, 0},
        new float[]{0, 0, lighten, 0, 0},
        new float[]{0, 0, 0, 1f, 0},
        new float[]{addr, addg, addb, 0, 1}
      }));
    }

    protected override void OnDrawItem(DrawListViewItemEventArgs e)
    {
      // Default drawing of text and selection runs first; the image is then drawn over it.
      e.DrawDefault = true;
      base.OnDrawItem(e);

      ImageListViewItem item = e.Item as ImageListViewItem;

      // Items of plain ListViewItem type get only the default drawing.
      if (item == null)
        return;

      Image img = null;

      int x = 0, y = 0;
      int srcWidth = 0, srcHeight = 0;
      int destWidth = 0, destHeight = 0;

      if (View == View.SmallIcon)
      {
        destWidth = SmallImageList.ImageSize.Width;
        destHeight = SmallImageList.ImageSize.Width;
        img = item.SmallImage;
        if (img == null)
          return;
        srcWidth = img.Width;
        srcHeight = img.Height;
        x = e.Bounds.X;
        // Left-aligned and vertically centered: a row 20 high with a 16-pixel image gives y =
        // Bounds.Y + 2.
        y = e.Bounds.Y + (e.Bounds.Height - destHeight) / 2;
      }
      else if (View == View.LargeIcon)
      {
        destWidth = LargeImageList.ImageSize.Width;
        destHeight = LargeImageList.ImageSize.Width;
        img = item.LargeImage;
        if (img == null)
          return;
        srcWidth = img.Width;
        srcHeight = img.Height;
        // Centered horizontally and placed 2 pixels below the top of the item bounds.
        x = e.Bounds.X + (e.Bounds.Width - destWidth) / 2;
        y = e.Bounds.Y + 2;
      }

      // Views other than SmallIcon and LargeIcon leave img null, so nothing is painted over the
      // default drawing.
      if (img == null)
        return;

      // The whole source image is scaled into the target rectangle, so a 48x48 image shrinks to
      // 32x32 in LargeIcon view.
      if (SelectedItems.Contains(e.Item))
        e.Graphics.DrawImage(img, 
                             new Rectangle(x, y, destWidth, destHeight),
                             0, 0, 
                             srcWidth, srcHeight, 
                             GraphicsUnit.Pixel, 
                             selectedImageDrawAttributes);
      else
        e.Graphics.DrawImage(img,
                             new Rectangle(x, y, destWidth, destHeight),
                             0, 0, 
                             srcWidth, srcHeight, 
                             GraphicsUnit.Pixel);
    }
  }

  /// <summary>
  /// Holds image references for ImageListView. A null image makes OnDrawItem skip painting in the
  /// matching view.
  /// </summary>
  public class ImageListViewItem: ListViewItem
  {
    private Image imageSmall;
    private Image imageLarge;
    
    public ImageListViewItem()
      : base()
    {
    }

    public ImageListViewItem(string displayText, ListViewGroup group)
      : base (displayText, group)
    {
    }

    public Image SmallImage
    {
      get
      {
        return imageSmall;
      }
      set
      {
        this.imageSmall = value;
      }
    }
    
    public Image LargeImage
    {
      get
      {
        return imageLarge;
      }
      set
      {
        this.imageLarge = value;
      }
    }
  }
}
