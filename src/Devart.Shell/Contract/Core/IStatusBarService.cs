using System.Drawing;

namespace Devart.Shell
{
    /// <summary>
    /// ServiceManager.StatusBar finds the service by this GUID. Changing it breaks that lookup.
    /// </summary>
    [System.Runtime.InteropServices.Guid("FAB6FE78-FE3D-55A7-A621-0C55E4253548")]
    public interface IStatusBarService
    {
        Bitmap Animation { get; set; }
        void SetText(string text);
        void SetText(string text, Color foreColor, Color backColor);
        void SetLineColumnChar(int line, int column, int character);
        void Progress(bool inProgress, string label, int complete, int total);
        void Clear();
    }
}
