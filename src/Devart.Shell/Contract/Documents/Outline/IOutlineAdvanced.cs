namespace Devart.Shell
{
    public interface IOutlineAdvanced : IOutline
    {
        /// <summary>
        /// With AutoRefresh off, callers must call Refresh to rebuild the outline.
        /// </summary>
        bool AutoRefresh { get; set; }
        void Refresh();
    }
}
