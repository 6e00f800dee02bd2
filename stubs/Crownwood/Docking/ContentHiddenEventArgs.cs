// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;

namespace Crownwood.DotNetMagic.Docking
{
  public class ContentHiddenEventArgs : EventArgs
  {
    public ContentHiddenEventArgs(bool closeOnHide)
    {
      CloseOnHide = closeOnHide;
    }

    // True when the user closed the content, false when code hid it.
    public bool CloseOnHide { get; private set; }
  }
}
