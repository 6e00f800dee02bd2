/*
 * A DevExpress panel with a header row (a +/- button and a caption label) over a group box that
 * holds the content. It collapses to a fixed header height and expands back to the last recorded
 * full height. The button, the caption's click, double-click and mnemonic, IsExpanded, DoExpand
 * and DoCollapse all route into ExpandCollapse. ExpandCollapse swaps the button glyph, shows or
 * hides the group box, raises Expand or Collapse and then resizes. While the constructor runs,
 * Controls points at the panel itself so the header parts land there; afterwards it points at the
 * group box, so callers' child controls go into the collapsible area.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;

using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
    public class ExpandableControl : DevExpress.XtraEditors.PanelControl
    {
        private DevExpress.XtraEditors.SimpleButton btButton;
        private DevExpress.XtraEditors.GroupControl gbGroupBox;
        private DevExpress.XtraEditors.LabelControl lbLabel;

        /// <summary>
        /// Stored only for the Parent property below; nothing in this class adds the control to it.
        /// </summary>
        private System.Windows.Forms.Control parentControl = null;
        private int collapsedHeight = 20;
        /// <summary>
        /// Height restored on expand; zero until the Size property is set or the control first
        /// collapses.
        /// </summary>
        private int expandedHeight = 0;
        public const int ButtonWidth = 16;
        public const int ButtonHeight = 16;
        private bool isExpanded = true;
        private const int HeaderLabelLeft = 20;
        /// <summary>
        /// True only while the default constructor runs InitializeComponent; see the Controls
        /// property.
        /// </summary>
        private bool loading = false;
        private bool expandEnabled = true;

        private System.ComponentModel.Container components = null;

        #region Constructors
        public ExpandableControl()
        {
            // Must be set before InitializeComponent so its this.Controls.Add calls reach the
            // panel's own collection rather than the group box's.
            loading = true;

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            WinUtils.FixFPU();
            btButton.Font = new Font("Courier New", 12);
            // The initial minus glyph matches isExpanded starting as true.
            btButton.Text = "-";

            // Add any constructor code after InitializeComponent call
            loading = false;

            // Places the caption just right of the 16-pixel button, which sits at x=2.
            lbLabel.Left = HeaderLabelLeft;
            lbLabel.Height = ButtonHeight;
            btButton.Size = new Size(ButtonWidth, ButtonHeight);
        }

        public ExpandableControl(Control parentControl)
            :this()
        {
            // The given control is only remembered for the Parent property; Anchor None keeps this
            // control from being tied to any edge of its container.
            this.Anchor = System.Windows.Forms.AnchorStyles.None;

            this.parentControl = parentControl;
        }
        #endregion

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region properties
        [Category("Expandable Group"),
        DefaultValue(20),
        Description("The height of the control when collapsed"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int CollapsedHeight
        {
            get { return collapsedHeight; }
            set { collapsedHeight = value; }
        }

        /// <summary>
        /// Hides Control.Parent: reads and writes only the stored reference, never the real
        /// WinForms parent.
        /// </summary>
        [Category("Expandable Group"),
        DefaultValue(null),
        Description("The parent control"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        new public Control Parent
        {
            get { return parentControl; }
            set { parentControl = value; }
        }

        /// <summary>
        /// Read-only; updated by the Size setter and by ExpandCollapse.
        /// </summary>
        [Category("Expandable Group"),
        Description("The height of the control when expanded"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int ExpandedHeight
        {
            get { return expandedHeight; }
        }
        
        [Category("Expandable Group")]
        [Description("Indicates whether the panel is expanded")]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                // Only a real change toggles; when ExpandEnabled is false ExpandCollapse returns
                // early, so the assignment is ignored.
                if (isExpanded != value)
                    ExpandCollapse();
            }
        }
        
        [Category("Expandable Group")]
        [Description("The text of the panel's header")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return lbLabel.Text; }
            set { lbLabel.Text = value; }
        }
        
        /// <summary>
        /// Hides Control.Size; setting through this member also resizes the group box, makes the
        /// caption the width minus 10 and records the height as the expanded height. Setting Height
        /// or Width directly goes through the base property and skips all of this.
        /// </summary>
        [Category("Expandable Group"), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        new public Size Size
        {
            get { return base.Size; }
            set 
            { 
                base.Size = value;
                gbGroupBox.Size = value;
                lbLabel.Width = value.Width - 10;
                expandedHeight = value.Height;
            }
        }

        [Category("Expandable Group"),
         Browsable(false)]
        new public Control.ControlCollection Controls
        {
            get { return loading ? base.Controls : gbGroupBox.Controls; }
        }

        [Category("Expandable Group"),
        Description("Determines whether the panel is able to expand and collapse"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ExpandEnabled
        {
            set
            {
                expandEnabled = value;
                btButton.Visible = value;
                if (value)
                {
                    // With a button, the separator line shows only while collapsed, through the
                    // caption's centre.
                    lbLabel.Left = HeaderLabelLeft;
                    lbLabel.Height = ButtonHeight;
                    this.lbLabel.LineVisible = !isExpanded;
                    this.lbLabel.LineLocation = LineLocation.Center;
                }
                else
                {
                    // Without a button the caption shifts left to 10, takes a height of 20
                    // (HeaderLabelLeft reused) and always shows a line along its top.
                    lbLabel.Left = 10;
                    lbLabel.Height = HeaderLabelLeft;
                    this.lbLabel.LineVisible = true;
                    this.lbLabel.LineLocation = LineLocation.Top;
                }
                // Keeps equal side margins: with a 150-pixel group box the caption is 110 wide
                // when enabled (left 20) and 130 when disabled (left 10).
                lbLabel.Width = gbGroupBox.Width - (lbLabel.Left * 2);
            }
            get
            {
                return expandEnabled;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Toggles only when the state differs, so repeated calls change nothing.
        /// </summary>
        public void DoExpand()
        {
            if (!this.IsExpanded)
                this.ExpandCollapse();
        }

        public void DoCollapse()
        {
            if (this.IsExpanded)
                this.ExpandCollapse();
        }
        #endregion

        #region overridden methods
        protected override void OnResize(EventArgs e)
        {
            base.OnResize (e);
            
            // Keeps the group box and caption widths in step with the panel; heights are left to
            // Size and ExpandCollapse.
            gbGroupBox.Width = this.Width;
            lbLabel.Width = gbGroupBox.Width - (lbLabel.Left * 2);
        }
        
        protected override bool ProcessMnemonic(char charCode) 
        {
            // An Alt-key mnemonic in the caption text toggles the panel; returning true marks the
            // key as handled.
            if (IsMnemonic(charCode, this.lbLabel.Text))
            {
                ExpandCollapse();
                return true;
            }
            return base.ProcessMnemonic (charCode);
        }
        #endregion
        
        #region private methods
        /// <summary>
        /// Runs in a fixed order: record the height, flip the visuals, flip the flag, raise the
        /// event, then resize. Example: expanded at 150 with collapsedHeight 20, it records 150,
        /// hides the group box, shows "+", raises Collapse and sets Height to 20; the next call
        /// restores 150.
        /// </summary>
        private void ExpandCollapse()
        {
            if (!ExpandEnabled) return;

            if (isExpanded)
                expandedHeight = this.Height;

            gbGroupBox.Visible = !isExpanded;
            // isExpanded still holds the old state here, so the group box and line take the
            // opposite of it.
            this.lbLabel.LineVisible = isExpanded;

            WinUtils.FixFPU();
            if (isExpanded)
            {
                btButton.Text = "+";
                btButton.Font = new Font("Courier New", (float)9.4);
            }
            else
            {
                btButton.Text = "-";
                btButton.Font = new Font("Courier New", 12);
            }
				
            isExpanded = !isExpanded;

            // Handlers run before the height changes, so they still see the old size.
            if (isExpanded) 
                OnExpand();
            else
                OnCollapse();

            // Toggle the display of the control
            if (!isExpanded) 
            {
                // Re-read after the Collapse handlers ran, so a handler that resized the control
                // decides the height restored on the next expand.
                expandedHeight = this.Height;
                this.Height = collapsedHeight;
            }
            else   
            {
                this.Height = expandedHeight;
            } 
        }

        private void OnExpand()
        {
            if (Expand != null)
                Expand(this, EventArgs.Empty);
        }

        private void OnCollapse()
        {
            if (Collapse != null)
                Collapse(this, EventArgs.Empty);
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised after the flag and button have changed but before the height is applied.
        /// </summary>
        public event EventHandler Expand;
        public event EventHandler Collapse;
        #endregion

        #region Designer generated code
        private void InitializeComponent()
        {
            this.gbGroupBox = new DevExpress.XtraEditors.GroupControl();
            this.btButton = new DevExpress.XtraEditors.SimpleButton();
            this.lbLabel = new DevExpress.XtraEditors.LabelControl();
            this.SuspendLayout();
            // 
            // gbGroupBox
            // 
            this.gbGroupBox.Location = new System.Drawing.Point(0, 0);
            this.gbGroupBox.Name = "gbGroupBox";
            this.gbGroupBox.Size = new System.Drawing.Size(150, 150);
            this.gbGroupBox.TabIndex = 2;
            this.gbGroupBox.TabStop = false;
            this.gbGroupBox.ShowCaption = false;
            // 
            // btButton
            // 
            this.btButton.Location = new System.Drawing.Point(2, 2);
            this.btButton.Name = "btButton";
            this.btButton.TabIndex = 1;
            this.btButton.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.btButton.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.btButton.Click += new System.EventHandler(this.btButton_Click);
            // 
            // lbLabel
            // 
            this.lbLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lbLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.lbLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.lbLabel.LineVisible = false;
            this.lbLabel.LineLocation = DevExpress.XtraEditors.LineLocation.Default;
            this.lbLabel.LineOrientation = DevExpress.XtraEditors.LabelLineOrientation.Default;
            this.lbLabel.Location = new System.Drawing.Point(22, 1);
            this.lbLabel.Name = "lbLabel";
            this.lbLabel.Size = new System.Drawing.Size(106, 16);
            this.lbLabel.TabIndex = 0;
            this.lbLabel.Click += new System.EventHandler(this.lbLabel_Click);
            this.lbLabel.DoubleClick += new System.EventHandler(this.lbLabel_Click);
            //
            this.Controls.Add(this.lbLabel);
            this.Controls.Add(btButton);
            this.Controls.Add(gbGroupBox);
            this.Size = new System.Drawing.Size(150, 150);
            this.ResumeLayout(false);
        }
        #endregion

        #region event handlers
        private void btButton_Click(object sender, System.EventArgs e)
        {
            ExpandCollapse();
        }

        /// <summary>
        /// Wired to both Click and DoubleClick of the caption; focus then moves to the button.
        /// </summary>
        private void lbLabel_Click(object sender, System.EventArgs e)
        {
            ExpandCollapse();
            btButton.Focus();
        }
        #endregion
    }
}
