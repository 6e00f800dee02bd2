// Stand-in for DevExpress Utils (not available here), written from its callers.
using System.Windows.Forms;

namespace DevExpress.Utils
{
    // A key with its modifiers (Ctrl+Enter...) that runs something when pressed.
    public class KeyShortcut
    {
        public KeyShortcut(Keys key) { Key = key; }

        public Keys Key { get; private set; }
        public bool IsExist { get { return Key != Keys.None; } }

        public override string ToString() { return IsExist ? new KeysConverter().ConvertToString(Key) : string.Empty; }
    }
}
