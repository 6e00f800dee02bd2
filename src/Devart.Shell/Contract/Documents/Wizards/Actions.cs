using System;

namespace Devart.Shell.Wizards
{
    // What the wizard form does after moving to the next page.
    [Flags]
    public enum Actions
    {
        None = 0,
        Execute = 1,
        Close = 2,
        Restart = 4
    }
}
