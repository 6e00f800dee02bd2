// Stand-in for DevExpress Utils (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    // A context menu; shown as a context menu strip unless a menu manager shows it.
    public class DXPopupMenu : DXSubMenuItem
    {
        public DXPopupMenu()
        {
        }

        public DXPopupMenu(string caption) : base(caption)
        {
        }

        public void ShowPopup(Control control, Point position)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            Fill(strip.Items, Items);
            strip.Closed += (s, e) => control.BeginInvoke((MethodInvoker)strip.Dispose);
            strip.Show(control, position);
        }

        static void Fill(ToolStripItemCollection target, DXMenuItemCollection items)
        {
            foreach (DXMenuItem item in items)
            {
                if (!item.Visible)
                    continue;
                if (item.BeginGroup && target.Count > 0)
                    target.Add(new ToolStripSeparator());
                ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Caption, item.Image);
                menuItem.Enabled = item.Enabled;
                DXMenuCheckItem check = item as DXMenuCheckItem;
                if (check != null)
                    menuItem.Checked = check.Checked;
                DXSubMenuItem sub = item as DXSubMenuItem;
                if (sub != null && !(sub is DXPopupMenu) && sub.Items.Count > 0)
                    Fill(menuItem.DropDownItems, sub.Items);
                else
                    menuItem.Click += (s, e) => item.GenerateClickEvent();
                target.Add(menuItem);
            }
        }
    }
}
