// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        static readonly object queryPopUp = new object(), closeUp = new object(), popup = new object();
        bool immediatePopup = true, showPopupCloseButton = true;

        public RepositoryItemPopupBase() { AppearanceDropDown = new AppearanceObject(); ActionButtonIndex = 0; }

        public AppearanceObject AppearanceDropDown { get; private set; }
        // Zero size means the popup takes the editor's width and its own height.
        public Size PopupFormSize { get; set; }
        public int PopupFormWidth { get { return PopupFormSize.Width; } set { PopupFormSize = new Size(value, PopupFormSize.Height); } }
        public int ActionButtonIndex { get; set; }
        // Whether typing opens the popup at once.
        public bool ImmediatePopup { get { return immediatePopup; } set { immediatePopup = value; } }
        public bool ShowPopupCloseButton { get { return showPopupCloseButton; } set { showPopupCloseButton = value; } }
        public bool CloseOnOuterMouseClick { get; set; } = true;
        // The user may resize the popup; the size dragged is kept for the next opening.
        public bool PopupSizeable { get; set; }
        public ShowDropDown ShowDropDown { get; set; } = ShowDropDown.SingleClick;

        public event CancelEventHandler QueryPopUp { add { Events.AddHandler(queryPopUp, value); } remove { Events.RemoveHandler(queryPopUp, value); } }
        // Raised once the popup is shown.
        public event EventHandler Popup { add { Events.AddHandler(popup, value); } remove { Events.RemoveHandler(popup, value); } }
        public event CloseUpEventHandler CloseUp { add { Events.AddHandler(closeUp, value); } remove { Events.RemoveHandler(closeUp, value); } }

        protected internal override ButtonPredefines DefaultButtonKind { get { return ButtonPredefines.Combo; } }

        protected internal virtual void RaiseQueryPopUp(CancelEventArgs e) { RaiseEvent(queryPopUp, e); }
        protected internal virtual void RaisePopup(EventArgs e) { RaiseEvent(popup, e); }
        protected internal virtual void RaiseCloseUp(CloseUpEventArgs e) { (Events[closeUp] as CloseUpEventHandler)?.Invoke(EventSender, e); }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemPopupBase source = item as RepositoryItemPopupBase;
            if (source == null) return;
            AppearanceDropDown.Assign(source.AppearanceDropDown);
            PopupFormSize = source.PopupFormSize; PopupSizeable = source.PopupSizeable; ShowDropDown = source.ShowDropDown; ActionButtonIndex = source.ActionButtonIndex; immediatePopup = source.immediatePopup;
            showPopupCloseButton = source.showPopupCloseButton; CloseOnOuterMouseClick = source.CloseOnOuterMouseClick;
        }
    }
}
