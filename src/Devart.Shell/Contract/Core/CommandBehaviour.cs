using System;

namespace Devart.Shell
{
    [Flags]
    public enum CommandBehaviour
    {
        None = 0,
        Always = None,
        Disabled = 0x1,
        Disable = Disabled,
        Invisible = 0x2,
        Hide = Invisible,
        Checked = 0x4,
        CanChangeText = 0x8,
        CanChangeToolTip = 0x10,
        ResetText = 0x20,
        IsList = 0x40,
        // The command drives a combo of values (a list command).
        MultiCombo = IsList,
        DynamicHelp = 0x80,
        KeepShortcut = 0x100,
        Invokable = 0x200,
        Updatable = 0x400,
        Checkable = 0x800,
        HideInMenuBar = 0x1000,
        // Hints for a host that runs commands from its own menus: run the command after the
        // menu has closed (DelayedExec), and do not run it again while it runs (SingleUse).
        // The Studio shell's command service runs every command at once and once.
        DelayedExec = 0x2000,
        SingleUse = 0x4000,
        // Hosted shell (an IDE's own command table): a command of the session or of the
        // interface, a plain command, one that only runs (no state), a fixed check state, and
        // states kept whatever the IDE reports as active or visible.
        Session = 0x8000,
        Interface = 0x10000,
        Command = 0x20000,
        JustExecute = 0x40000,
        ExecuteOnly = JustExecute,
        CheckedFixed = 0x80000,
        IgnoreActive = 0x100000,
        IgnoreVisible = 0x200000,
        ExecuteAfterCommandHandled = DelayedExec
    }
}
