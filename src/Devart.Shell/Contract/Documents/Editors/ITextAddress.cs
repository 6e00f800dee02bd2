namespace Devart.Shell
{
    public interface ITextAddress
    {
        /// <summary>
        /// The offsets and TextSpan are two setters for one range, so keep them consistent.
        /// </summary>
        int StartOffset { get; set; }
        int EndOffset { get; set; }
        TextSpan TextSpan { get; set; }
    }
}
