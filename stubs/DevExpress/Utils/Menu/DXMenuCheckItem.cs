// Stand-in for DevExpress Utils (not available here), written from its callers.
using System;

namespace DevExpress.Utils.Menu
{
    public class DXMenuCheckItem : DXMenuItem
    {
        bool isChecked;

        public DXMenuCheckItem()
        {
        }

        public DXMenuCheckItem(string caption, bool isChecked) : base(caption)
        {
            this.isChecked = isChecked;
        }

        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        // A click toggles the check before the click handlers run.
        protected override void OnClick()
        {
            Checked = !Checked;
            base.OnClick();
        }
    }
}
