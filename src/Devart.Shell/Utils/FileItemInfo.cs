using System;
using Devart.Shell.Controls;

namespace Devart.Shell.Utils
{
  // One entry of the New Item dialog: a file template or a registered item pattern. Its images
  // come from the item's icon resource or, failing that, from the icon of its file extension.
  public class FileItemInfo : ItemInfo
  {
    public string Pattern;
    public Guid FactoryId;
    public bool TemplateItem;
    public ICodeTemplate CodeTemplate;
    public string IconResourceName;
    public string IconResourceAssembly;
    public int ImagesCode;
    public string InitialViewName;

    public override ImagePair Images
    {
      get
      {
        if (images == null)
          images = NewItemInfoCollector.GetItemImages(this) ?? new ImagePair();
        return images;
      }
    }
  }
}
