namespace Devart.Shell
{
    [System.Runtime.InteropServices.Guid("19135ADC-1DA6-551A-8644-BE4709007001")]
    public interface IOutputService
    {
        string ActivePane { get; set; }
        IWindow Window { get; }
        /// <summary>
        /// Panes are named by string; this overload leaves pane activation to the implementation.
        /// </summary>
        void OutputString(string paneName, string text);
        void OutputString(string paneName, string text, bool activatePane);
        void OutputErrorString(string paneName, string text, IError error);
        void Clear(string paneName);
        void SetScroll(string paneName, bool enabled);
        /// <summary>
        /// StartGroup and EndGroup bracket a block of output, so call them in pairs on the same
        /// pane.
        /// </summary>
        void StartGroup(string paneName, string startText, bool activatePane);
        void EndGroup(string paneName, string endText, bool activatePane);
    }
}
