/*
 * These types live in Devart.Shell.Studio, so this OutputActionDelegate is a separate type from
 * the one with the same signature in Devart.Shell, and the two are not interchangeable.
 */
using System.Windows.Forms;
namespace Devart.Shell.Studio
{
    internal delegate void OutputActionDelegate(OutputAction action, string paneName, object[] args);

    public delegate void OutputEventHandler(object sender, OutputEventArgs e);

    internal delegate void StatusBarActionDelegate(StatusAction action, params object[] args);

    internal delegate bool WndProcDelegate(ref Message m);
}
