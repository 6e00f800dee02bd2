// Stand-in for DevExpress Utils (not available here), written from its callers.
using System;

namespace DevExpress.Utils.Drawing
{
    [Flags]
    public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }
}
