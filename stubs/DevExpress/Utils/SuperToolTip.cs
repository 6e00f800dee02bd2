// Stand-in for DevExpress Utils (not available here), written from its callers.
using System.Collections.Generic;

namespace DevExpress.Utils
{
    // A tool tip made of items; its text is the items' texts, one a line.
    public class SuperToolTip
    {
        public SuperToolTip()
        {
            Items = new ToolTipItemCollection();
        }

        public ToolTipItemCollection Items { get; private set; }

        public override string ToString()
        {
            List<string> lines = new List<string>();
            foreach (ToolTipItem item in Items)
                if (!string.IsNullOrEmpty(item.Text)) lines.Add(item.Text);
            return string.Join("\n", lines);
        }
    }

    public class ToolTipItemCollection : List<ToolTipItem>
    {
    }

    public class ToolTipItem
    {
        public string Text { get; set; } = string.Empty;
    }
}
