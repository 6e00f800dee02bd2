// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
  // One page of a TabControl: a panel shown in the control's page area while selected.
  [ToolboxItem(false)]
  public class TabPage : Panel
  {
    private string title = string.Empty;
    private string toolTip = string.Empty;
    private ImageList imageList;
    private int imageIndex = -1;
    private Image image;

    public TabPage()
    {
      Visible = false;
    }

    public TabPage(string title) : this()
    {
      this.title = title ?? string.Empty;
    }

    public string Title
    {
      get { return title; }
      set { title = value ?? string.Empty; Changed(); }
    }

    public string ToolTip
    {
      get { return toolTip; }
      set { toolTip = value ?? string.Empty; }
    }

    public ImageList ImageList
    {
      get { return imageList; }
      set { imageList = value; Changed(); }
    }

    public int ImageIndex
    {
      get { return imageIndex; }
      set { imageIndex = value; Changed(); }
    }

    public Image Image
    {
      get { return image; }
      set { image = value; Changed(); }
    }

    // Control that receives the focus when the page is selected.
    public Control StartFocus { get; set; }

    internal Image DisplayImage(ImageList fallback)
    {
      if (image != null)
        return image;
      ImageList list = imageList ?? fallback;
      if (list != null && imageIndex >= 0 && imageIndex < list.Images.Count)
        return list.Images[imageIndex];
      return null;
    }

    private void Changed()
    {
      TabControl owner = Parent as TabControl;
      if (owner != null)
        owner.PagesChanged();
    }

    public override string ToString()
    {
      return title;
    }
  }
}
