namespace Devart.Shell
{
    public interface IClipboardUser
    {
        /// <summary>
        /// Callers check CanCopy, CanCut or CanPaste before calling the matching method.
        /// </summary>
        bool CanCopy { get; }
        bool CanCut { get; }
        bool CanPaste { get; }
        void Copy();
        void Cut();
        void Paste();
    }
}
