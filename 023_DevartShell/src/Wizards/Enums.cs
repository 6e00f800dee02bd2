/*
 * Wizard action kinds (export, import, reset) and which file dialog type to show.
 */
namespace Devart.Shell.Wizards
{
    internal enum ActionType
    {
        Export = 0,
        Import = 1,
        Reset = 2,
    }

    internal enum DialogType
    {
        OpenDialog = 0,
        SaveDialog = 1,
    }
}
