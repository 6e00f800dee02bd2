/*
 * Status bar actions with explicit values 0 through 4, passed to StatusBarActionDelegate along
 * with its argument array.
 */
namespace Devart.Shell.Studio
{
    internal enum StatusAction
    {
        Clear = 0,
        SetText = 1,
        Progress = 2,
        SetLineColumnChar = 3,
        Animation = 4,
    }
}
