using System.Drawing;

namespace Devart.Shell
{
    public interface ICollapsableRegion
    {
        /// <summary>
        /// Start and End are Points; in Error, X is the column and Y the line.
        /// </summary>
        Point Start { get; }
        Point End { get; }
        bool Collapsed { get; set; }
    }
}
