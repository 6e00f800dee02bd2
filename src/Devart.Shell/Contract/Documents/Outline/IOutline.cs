namespace Devart.Shell
{
    public interface IOutline
    {
        IOutlineNode Root { get; }
        IOutlineNode ActiveNode { get; }
        void Synchronize(IOutlineNode node);
        bool Navigate(IOutlineNode node);
        event OutlineChangedEventHandler OutlineChanged;
        /// <summary>
        /// OutlineChanging fires before a change, with the affected node; OutlineChanged fires
        /// after it.
        /// </summary>
        event OutlineChangingEventHandler OutlineChanging;
    }
}
