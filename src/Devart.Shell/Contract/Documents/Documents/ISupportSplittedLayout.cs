using System.Collections.Generic;

namespace Devart.Shell
{
    /// <summary>
    /// Layout of a document split into several views, one of which is MainView.
    /// </summary>
    public interface ISupportSplittedLayout
    {
        IDocumentView MainView { get; set; }
        IList<IDocumentView> VisibleViews { get; }
        bool IsLayoutActive { get; set; }
        bool IsMainViewProminent { get; set; }
        int MainViewSpace { get; set; }
    }
}
