// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Popup
{
    // The dropdown of a combo box: a list of its items; a click or Enter picks one.
    public class PopupListBoxForm : PopupBaseForm
    {
        readonly ListBox list;

        public PopupListBoxForm(ComboBoxEdit ownerEdit) : base(ownerEdit)
        {
            RepositoryItemComboBox p = ownerEdit.Properties;
            list = new ListBox();
            list.BorderStyle = BorderStyle.None;
            list.IntegralHeight = false;
            list.DrawMode = DrawMode.OwnerDrawFixed;
            Font font = p.AppearanceDropDown.Options.UseFont ? p.AppearanceDropDown.Font : ownerEdit.Font;
            list.Font = font;
            list.ItemHeight = Math.Max(font.Height + 2, Images != null ? Images.ImageSize.Height + 2 : 0);
            foreach (object item in p.Items) list.Items.Add(item);
            list.SelectedIndex = ownerEdit.SelectedIndex;
            if (list.SelectedIndex < 0 && ownerEdit.AutoSearchText.Length > 0)
                for (int i = 0; i < list.Items.Count; i++)
                    if (p.GetDisplayText(p.ValueOfItem(list.Items[i])).StartsWith(ownerEdit.AutoSearchText, StringComparison.CurrentCultureIgnoreCase)) { list.SelectedIndex = i; break; }
            list.DrawItem += ListDrawItem;
            list.MouseUp += delegate (object s, MouseEventArgs e) { if (e.Button == MouseButtons.Left && list.IndexFromPoint(e.Location) >= 0) OwnerEdit.ClosePopup(PopupCloseMode.Normal); };
            list.MouseMove += delegate (object s, MouseEventArgs e) { int i = list.IndexFromPoint(e.Location); if (i >= 0 && i != list.SelectedIndex) list.SelectedIndex = i; };
            list.Dock = DockStyle.Fill;
            Padding = new Padding(1);
            Controls.Add(list);
        }

        protected override string PopupSizeKey { get { return "ComboPopupSize"; } }

        public new ComboBoxEdit OwnerEdit { get { return (ComboBoxEdit)base.OwnerEdit; } }
        ImageList Images { get { RepositoryItemImageComboBox p = OwnerEdit.Properties as RepositoryItemImageComboBox; return p == null ? null : p.SmallImages as ImageList; } }

        // The chosen item; the editor turns it into its edit value.
        public override object ResultValue { get { return list.SelectedIndex < 0 ? OwnerEdit.SelectedItem : list.SelectedItem; } }

        protected override Size ContentSize
        {
            get { return new Size(OwnerEdit.Width, Math.Max(1, Math.Min(list.Items.Count, Math.Max(1, OwnerEdit.Properties.DropDownRows))) * list.ItemHeight + 2); }
        }

        void ListDrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            object item = list.Items[e.Index];
            bool selected = (e.State & DrawItemState.Selected) != 0;
            ListBoxDrawItemEventArgs args = new ListBoxDrawItemEventArgs(e.Graphics, OwnerEdit.Properties.AppearanceDropDown, e.Bounds, item, e.Index, selected ? DrawItemState.Selected : DrawItemState.None);
            OwnerEdit.Properties.RaiseDrawItem(args);
            if (args.Handled) return;
            e.Graphics.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Window, e.Bounds);
            Rectangle r = e.Bounds;
            ImageComboBoxItem ii = item as ImageComboBoxItem;
            ImageList images = Images;
            if (images != null)
            {
                if (ii != null && ii.ImageIndex >= 0 && ii.ImageIndex < images.Images.Count)
                    e.Graphics.DrawImage(images.Images[ii.ImageIndex], r.X + 1, r.Y + (r.Height - images.ImageSize.Height) / 2);
                r.X += images.ImageSize.Width + 3; r.Width -= images.ImageSize.Width + 3;
            }
            string text = OwnerEdit.Properties.GetDisplayText(OwnerEdit.Properties.ValueOfItem(item));
            TextRenderer.DrawText(e.Graphics, text, list.Font, r, selected ? SystemColors.HighlightText : SystemColors.WindowText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
        }

        public override void ShowPopupForm()
        {
            base.ShowPopupForm();
            list.Focus();
        }
    }
}
