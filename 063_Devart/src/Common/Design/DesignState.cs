/*
 * Enumerates three states, hidden, visible and locked, numbered 0, 1, 2.
 */
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace Devart.Common.Design
{
    internal enum DesignState
    {
        Hidden,
        Visible,
        Locked,
    }
}
