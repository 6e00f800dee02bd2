/*
 * Delegate types shared across the shell. UserSettingsProcessErrorHandler passes cancel by
 * reference, so a handler's change to it reaches the caller.
 */
using System;
namespace Devart.Shell
{
    internal delegate void InvokeDelegate();

    public delegate object ObjectCreator();

    internal delegate void OutputActionDelegate(OutputAction action, string paneName, object[] args);

    internal delegate void ShowWindowDelegate(IWindow window, bool activate);

    internal delegate void UserSettingsProcessErrorHandler(UserSettingInfo info, IUserSettings controller, Exception ex, ref bool cancel);
}
