using System;
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace Devart.Shell
{
    /// Common part of the controls placed on command bars: it keeps the state of the control
    /// until its bar item exists, creates the item on first use and mirrors the command into it.
    internal abstract class BarControlBase : IInternalBarControl
    {
        protected IInternalCommandBar parentBar;
        protected CommandBarControlType type;
        protected ICommand command;
        protected int position;
        protected BarItem barItem;
        protected bool showCaption = true;
        protected bool executing;

        /// <summary>
        /// Pending values, applied when the bar item is set. Once the item exists, the getters read
        /// the item instead.
        /// </summary>
        private string caption;
        private string toolTip;
        private bool enabled = true;
        private bool visible = true;
        private bool beginGroup;
        private IShortcutTableEntry shortcut;
        private BarItemLink barItemLink;
        private LinkPersistInfo linkPersistInfo;

        protected BarControlBase(IInternalCommandBar parentBar, CommandBarControlType type, ICommand command, int position)
        {
            this.parentBar = parentBar;
            this.type = type;
            this.command = command;
            this.position = position;
        }

        protected abstract void CreateBarItem();

        public event EventHandler BarItemCreated;

        /// The native item; reading it creates the item when it does not exist yet.
        public BarItem BarItem
        {
            get
            {
                // Returns whatever CreateBarItem assigned, which is null if it assigned nothing.
                if (barItem == null)
                    CreateBarItem();
                return barItem;
            }
            protected set
            {
                // Pending values are applied first, then UpdateState(true) overrides them with the
                // command's text, state and icon. BarItemCreated fires last, on a fully set-up
                // item.
                barItem = value;
                if (barItem == null)
                    return;
                // A null caption or hint keeps the item's own value.
                if (caption != null)
                    barItem.Caption = caption;
                if (toolTip != null)
                    barItem.Hint = toolTip;
                barItem.Enabled = enabled;
                barItem.Visibility = visible ? BarItemVisibility.Always : BarItemVisibility.Never;
                ApplyShortcut();
                UpdateState(true);
                if (BarItemCreated != null)
                    BarItemCreated(this, EventArgs.Empty);
            }
        }

        public bool Created
        {
            get { return barItem != null; }
        }

        public bool IsCreated
        {
            // Created means the item exists. IsCreated means it is placed on a bar through a link
            // or through persist info.
            get { return barItemLink != null || linkPersistInfo != null; }
        }

        public BarItemLink BarItemLink
        {
            get { return barItemLink; }
            set
            {
                barItemLink = value;
                // The link takes the group start stored by SetBeginGroup.
                if (barItemLink != null)
                    barItemLink.BeginGroup = beginGroup;
            }
        }

        public LinkPersistInfo LinkPersistInfo
        {
            get { return linkPersistInfo; }
            set
            {
                linkPersistInfo = value;
                if (linkPersistInfo != null)
                    linkPersistInfo.BeginGroup = beginGroup;
            }
        }

        public ICommand Command
        {
            get { return command; }
        }

        public ICommandBar ParentBar
        {
            get { return parentBar; }
        }

        public CommandBarControlType Type
        {
            get { return type; }
        }

        public int Position
        {
            get { return position; }
        }

        public string Caption
        {
            get { return barItem != null ? barItem.Caption : caption; }
            set
            {
                caption = value;
                if (barItem != null)
                    barItem.Caption = value;
            }
        }

        public string ToolTip
        {
            get { return barItem != null ? barItem.Hint : toolTip; }
            set
            {
                toolTip = value;
                if (barItem != null)
                    barItem.Hint = value;
            }
        }

        public virtual bool CaptionVisible
        {
            get { return showCaption; }
            set { showCaption = value; }
        }

        public bool Enabled
        {
            get { return barItem != null ? barItem.Enabled : enabled; }
            set
            {
                enabled = value;
                if (barItem != null)
                    barItem.Enabled = value;
            }
        }

        public virtual bool Visible
        {
            // Any visibility other than Never counts as visible.
            get { return barItem != null ? barItem.Visibility != BarItemVisibility.Never : visible; }
            set
            {
                visible = value;
                if (barItem != null)
                    barItem.Visibility = value ? BarItemVisibility.Always : BarItemVisibility.Never;
            }
        }

        public IShortcutTableEntry Shortcut
        {
            get { return shortcut; }
            set
            {
                shortcut = value;
                ApplyShortcut();
            }
        }

        private void ApplyShortcut()
        {
            // Before the item exists, the shortcut is only kept. The BarItem setter applies it
            // later.
            if (barItem == null)
                return;
            // No entry, or no first key, removes the item's shortcut. Otherwise both keys form a
            // two-key chord.
            barItem.ItemShortcut = shortcut == null || shortcut.FirstKey == System.Windows.Forms.Shortcut.None ? null
                : new BarShortcut((Keys)shortcut.FirstKey, (Keys)shortcut.SecondKey);
        }

        public void SetBeginGroup(bool value)
        {
            beginGroup = value;
            // When both a link and persist info exist, only the link is updated.
            if (barItemLink != null)
                barItemLink.BeginGroup = value;
            else if (linkPersistInfo != null)
                linkPersistInfo.BeginGroup = value;
        }

        /// Called before the command is updated, so the control can hand its state to the command.
        public virtual void PrepareForUpdate()
        {
        }

        /// Copies the command's text, tooltip, icon and state into the control.
        public virtual void UpdateState(bool byDefault)
        {
            // Does nothing until both the item and the command exist. The setters used below also
            // update the pending values.
            if (barItem == null || command == null)
                return;
            Caption = command.Text;
            ToolTip = command.ToolTip;
            // byDefault forces the command's icon. Otherwise the icon only fills a missing glyph,
            // so a glyph set later is kept.
            if (byDefault || barItem.Glyph == null)
                barItem.Glyph = command.Icon;
            Enabled = command.Enabled;
            Visible = command.Visible;
        }
    }
}
