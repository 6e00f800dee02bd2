/*
 * Fills the caller's dictionary with each visited layout item, keyed by the item's Name.
 */
namespace DevExpress.XtraGrid.Views.Layout.Designer
{
    using DevExpress.XtraLayout;
    using System.Windows.Forms;
    using DevExpress.XtraLayout.Utils;
    using System.Collections.Generic;

    internal class ItemNameVisitor : BaseVisitor
    {
        private Dictionary<string, BaseLayoutItem> items;

        public ItemNameVisitor(Dictionary<string, BaseLayoutItem> items)
        {
            this.items = items;
        }

        public override void Visit(BaseLayoutItem item)
        {
            // Dictionary.Add throws if two items share a name or if a Name is null.
            items.Add(item.Name, item);
        }
    }
}
