// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
  public class BarShortcut
  {
    public BarShortcut(Keys key) : this(key, Keys.None)
    {
    }

    public BarShortcut(Keys key, Keys secondKey)
    {
      Key = key;
      SecondKey = secondKey;
    }

    public Keys Key { get; }
    public Keys SecondKey { get; }

    public override string ToString()
    {
      string text = KeyText(Key);
      return SecondKey == Keys.None ? text : text + ", " + KeyText(SecondKey);
    }

    static string KeyText(Keys keys)
    {
      if (keys == Keys.None)
        return "";
      string text = "";
      if ((keys & Keys.Control) != 0) text += "Ctrl+";
      if ((keys & Keys.Shift) != 0) text += "Shift+";
      if ((keys & Keys.Alt) != 0) text += "Alt+";
      Keys code = keys & Keys.KeyCode;
      if (code >= Keys.D0 && code <= Keys.D9)
        return text + (char)('0' + (code - Keys.D0));
      return text + code;
    }
  }
}
