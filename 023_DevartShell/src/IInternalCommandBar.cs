/*
 * Extends ICommandBar with the DevExpress BarManager, link collections and native item behind a
 * bar. It adds calls to create and refresh its controls, route command update and invoke requests,
 * and react to clicks and popups. OnBeforePopup takes its flag by reference so the implementation
 * can change the caller's value.
 */
using System;
using DevExpress.XtraBars;
namespace Devart.Shell
{
    internal interface IInternalCommandBar : ICommandBar
    {
        BarManager BarManager { get; }
        LinksInfo LinksPersistInfo { get; }
        BarItemLinkCollection BarItemLinks { get; }
        object NativeItem { get; }

        CommandStatus UpdateCommand(ICommandBarControl control);
        CommandStatus InvokeCommand(ICommandBarControl control);
        void CreateControls();
        void UpdateControls();
        void OnItemClicked(IInternalBarControl control);
        void OnBeforePopup(ref bool cancelPopup);

        event EventHandler ItemClicked;
    }
}
