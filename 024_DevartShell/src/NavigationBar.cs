/*
 * Panel holding two sorted, owner-drawn drop-down lists for types and members, side by side,
 * resized so each takes about half the width.
 */
using System;
using System.Windows.Forms;

namespace Devart.Shell
{
    internal class NavigationBar : Panel
    {
        public NavigationBar()
        {
            InitializeComponent();
        }

        public ComboBox CbTypes { get; private set; }

        public ComboBox CbMembers { get; private set; }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            SuspendLayout();

            // For example, a width of 400 gives 197 for each list, with members placed 203 pixels
            // right of types, leaving a 6-pixel gap.
            int width = Width / 2 - 3;
            
            CbTypes.Width = width;
            CbMembers.Width = width;
            CbMembers.Left = CbTypes.Left + width + 6;

            ResumeLayout();
        }

        private void InitializeComponent()
        {
            CbMembers = new ComboBox();
            CbTypes = new ComboBox();
            SuspendLayout();
            // 
            // CbMembers
            // 
            CbMembers.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            CbMembers.DrawMode = DrawMode.OwnerDrawFixed;
            CbMembers.DropDownStyle = ComboBoxStyle.DropDownList;
            CbMembers.FormattingEnabled = true;
            CbMembers.Sorted = true;
            CbMembers.Location = new System.Drawing.Point(464, 2);
            CbMembers.Name = "CbMembers";
            CbMembers.Size = new System.Drawing.Size(440, 22);
            CbMembers.TabIndex = 2;
            // 
            // CbTypes
            // 
            CbTypes.DrawMode = DrawMode.OwnerDrawFixed;
            CbTypes.DropDownStyle = ComboBoxStyle.DropDownList;
            CbTypes.FormattingEnabled = true;
            CbTypes.Sorted = true;
            CbTypes.Location = new System.Drawing.Point(0, 2);
            CbTypes.Name = "CbTypes";
            CbTypes.Size = new System.Drawing.Size(456, 22);
            CbTypes.TabIndex = 1;
            // 
            // NavigationBar
            // 
            Controls.Add(CbMembers);
            Controls.Add(CbTypes);
            TabIndex = 3;
            ResumeLayout(false);

        }
    }
}
