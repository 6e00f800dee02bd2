/*
 * Window service that can also be counted and enumerated. It exposes the main form plus docking
 * and document managers typed as object, and offers layout and tabbed-window operations.
 */
using System.Collections;
namespace Devart.Shell.Studio
{
    public interface IStudioWindowService : IWindowService, IService, ICollection, IEnumerable
    {
        object DockingManager { get; }
        object DocumentManager { get; }
        IMainForm MainForm { get; }

        void BeginLayout();
        void EndLayout();
        void RemoveTabbedWindows();
        void RestoreTabbedWindows();
        void PrepareToSave();
    }
}
