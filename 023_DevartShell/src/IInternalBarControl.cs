/*
 * Extends a command bar control with its DevExpress XtraBars bar item, item link and persisted
 * link info, along with grouping and state-update calls and an event raised once the bar item
 * exists.
 */
using System;
using DevExpress.XtraBars;
namespace Devart.Shell
{
    internal interface IInternalBarControl : ICommandBarControl
    {
        bool IsCreated { get; }
        LinkPersistInfo LinkPersistInfo { get; set; }
        BarItemLink BarItemLink { get; set; }
        BarItem BarItem { get; }

        void SetBeginGroup(bool value);
        void PrepareForUpdate();
        void UpdateState(bool byDefault);

        event EventHandler BarItemCreated;
    }
}
