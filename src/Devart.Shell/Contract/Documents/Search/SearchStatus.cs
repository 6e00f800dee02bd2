namespace Devart.Shell
{
    public enum SearchStatus
    {
        /// <summary>
        /// Continue is 0, so a new, unset status means the search goes on.
        /// </summary>
        Continue,
        End,
        NotFound,
        SearchFinished
    }
}
