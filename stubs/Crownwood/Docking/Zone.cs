// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
  // Docked or floating area holding windows.
  [ToolboxItem(false)]
  public class Zone : Panel
  {
    private readonly List<Window> windows = new List<Window>();

    internal Zone(State state)
    {
      State = state;
    }

    public State State { get; internal set; }
    public List<Window> Windows { get { return windows; } }

    internal void AddWindow(Window window)
    {
      window.State = State;
      window.Dock = DockStyle.Fill;
      windows.Add(window);
      Controls.Add(window);
    }
  }
}
