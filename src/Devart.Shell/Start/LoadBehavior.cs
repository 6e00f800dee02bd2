using System;

namespace Devart.Shell
{
    /// Registry value LoadBehavior of a module: when the module manager loads it.
    [Flags]
    public enum LoadBehavior
    {
        OnDemand = 0,
        Startup = 1
    }
}
