/*
 * Hosts an option-editing grid between a filter box, a description box and three default-value
 * buttons, and lays them out around the grid. Filter text goes to the grid, and the grid's
 * selection and value events come back as description text and a forwarded ValueChanged event. The
 * buttons copy values between the edited group (grid.OptionGroup) and the stored group named by
 * OptionsId through ServiceManager.Options, so OptionsId and a loaded group are needed before they
 * are clicked. A custom check-box repository item, its view info and its painter together let the
 * grid draw each row's check box greyed when Master reports that row as disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Utils;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;

namespace Devart.Shell.Controls
{
    public class OptionsEditControl : UserControl
    {
        public OptionsEditControl()
        {
            InitializeComponent();
            InitializeStrings();

            // Set after InitializeComponent because the designer places the grid at y=36, below
            // the filter panel, so the field must start true to match that layout.
            showFilter = true;

            // With large system fonts the editor starts without its text box; OnEnter restores the
            // standard style the first time focus arrives.
            if (WinUtils.SystemHasLargeFonts)
                cbFilter.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
        }

        public IOptionGroup OptionGroup
        {
            get { return grid.OptionGroup; }
        }

        public string OptionsId
        {
            get { return optionsId; }
            set { optionsId = value; }
        }

        public bool ShowDefaultButtons
        {
            get { return showDefaultButtons; }
            set
            {
                showDefaultButtons = value;
                UpdateControls();
            }
        }

        public bool EnableDefaultButtons
        {
            get { return enableDefaultButtons; }
            set
            {
                enableDefaultButtons = value;
                UpdateControls();
            }
        }

        public bool ShowDescription
        {
            get { return showDescription; }
            set
            {
                showDescription = value;
                UpdateControls();
            }
        }

        public bool ShowFilter
        {
            get { return showFilter; }
            set
            {
                // The guard matters because each toggle shifts the grid by 28 pixels, and a
                // repeated toggle would keep adding the shift; hiding the filter moves the grid
                // from y=36 to y=8 and grows a 136-high grid to 164.
                if (showFilter != value)
                {
                    showFilter = value;
                    filterPanel.Visible = showFilter;
                    if (showFilter)
                    {
                        grid.Location = new Point(8, 36);
                        grid.Height -= 28;
                    }
                    else
                    {
                        grid.Location = new Point(8, 8);
                        grid.Height += 28;
                    }
                }
            }
        }

        public void LoadOptionsGroup(IOptionGroup optionGroup, object context)
        {
            grid.EditOptionGroup(optionGroup, context);
        }

        public void UpdateOptions()
        {
            grid.UpdateOptions();
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            if (cbFilter.Properties.TextEditStyle != TextEditStyles.Standard)
                cbFilter.Properties.TextEditStyle = TextEditStyles.Standard;
        }

        /// <summary>
        /// Moves the find label and box to the panel's left edge and anchors them left; passing
        /// false leaves the designer's right-aligned placement untouched.
        /// </summary>
        protected void PlaceFilter(bool toLeftCorner)
        {
            if (toLeftCorner)
            {
                lbFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                cbFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                lbFilter.SetBounds(0, 9, 100, 20);
                cbFilter.SetBounds(45, 5, 125, 20);
            }
        }

        /// <summary>
        /// Called only from the three layout property setters, so the designer layout stays as it
        /// is until one of them is assigned.
        /// </summary>
        private void UpdateControls()
        {
            this.SuspendLayout();

            gbDescription.Visible = ShowDescription;
            btSaveMyDefaults.Visible = btMyDefaults.Visible = btFactoryDefaults.Visible = ShowDefaultButtons;
            btSaveMyDefaults.Enabled = btMyDefaults.Enabled = btFactoryDefaults.Enabled = EnableDefaultButtons;

            // The grid takes whatever height remains after the visible blocks, each with an
            // 8-pixel gap. For example, with a 246-high control, grid top 36 and both blocks
            // shown: 246 - 36 - (70+8) - (25+8) - 8 = 91.
            grid.Height = this.Height - grid.Top -
               (ShowDescription ? gbDescription.Height + 8 : 0) -
               (ShowDefaultButtons ? btMyDefaults.Height + 8 : 0) - 8;

            if (ShowDescription)
                gbDescription.Top = grid.Bottom + 8;
            // The buttons sit below the description box when it is shown, and otherwise directly
            // below the grid.
            if (ShowDefaultButtons)
                btMyDefaults.Top = btSaveMyDefaults.Top = btFactoryDefaults.Top =
                   (ShowDescription ? gbDescription.Bottom : grid.Bottom) + 8;

            this.ResumeLayout(false);
        }

        private void InitializeComponent()
        {
            this.lbFilter = new DevExpress.XtraEditors.LabelControl();
            this.filterPanel = new DevExpress.XtraEditors.PanelControl();
            this.cbFilter = new Devart.Shell.Controls.FilterMRUEdit();
            this.lbOptionDescription = new System.Windows.Forms.Label();
            this.gbDescription = new DevExpress.XtraEditors.GroupControl();
            this.grid = new Devart.Shell.Controls.OptionsEditGrid();
            this.btSaveMyDefaults = new DevExpress.XtraEditors.SimpleButton();
            this.btMyDefaults = new DevExpress.XtraEditors.SimpleButton();
            this.btFactoryDefaults = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // filterPanel
            // 
            this.filterPanel.Name = "filterPanel";
            this.filterPanel.Location = new System.Drawing.Point(8, 0);
            this.filterPanel.Size = new System.Drawing.Size(382, 28);
            this.filterPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.filterPanel.BorderStyle = BorderStyles.Default;
            this.filterPanel.Controls.Add(this.lbFilter);
            this.filterPanel.Controls.Add(this.cbFilter);
            // 
            // lbFilter
            // 
            this.lbFilter.Name = "lbFilter";
            this.lbFilter.LineLocation = DevExpress.XtraEditors.LineLocation.Right;
            this.lbFilter.SetBounds(212, 9, 100, 20);
            this.lbFilter.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lbFilter.AutoSize = true;
            this.lbFilter.TabIndex = 0;
            this.lbFilter.Text = "&Find:";
            // 
            // cbFilter
            // 
            this.cbFilter.Name = "cbFilter";
            this.cbFilter.SetBounds(257, 5, 125, 20);
            this.cbFilter.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cbFilter.FilterInvalid = false;
            this.cbFilter.TabIndex = 1;
            this.cbFilter.EnterMoveNextControl = false;
            this.cbFilter.FilterTextChanged += new System.EventHandler(this.cbFilter_FilterTextChanged);
            // 
            // grid
            // 
            this.grid.Name = "grid";
            this.grid.Location = new System.Drawing.Point(8, 36);
            this.grid.Size = new System.Drawing.Size(382, 136);
            this.grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grid.TabIndex = 1;
            this.grid.SelectedItemChanged += new System.EventHandler<OptionsEditGrid.SelectedItemChangedEventArgs>(this.grid_SelectedItemChanged);
            this.grid.ValueChanged += new System.EventHandler<OptionsEditGrid.SelectedItemChangedEventArgs>(this.grid_ValueChanged);
            // 
            // gbDescription
            // 
            this.gbDescription.Name = "gbDescription";
            this.gbDescription.Location = new System.Drawing.Point(8, 188);
            this.gbDescription.Size = new System.Drawing.Size(382, 70);
            this.gbDescription.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gbDescription.Controls.Add(this.lbOptionDescription);
            this.gbDescription.Text = "Description";
            // 
            // lbOptionDescription
            // 
            this.lbOptionDescription.AutoEllipsis = true;
            this.lbOptionDescription.Name = "lbOptionDescription";
            this.lbOptionDescription.Location = new System.Drawing.Point(8, 24);
            this.lbOptionDescription.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lbOptionDescription.AutoSize = false;
            this.lbOptionDescription.Size = new System.Drawing.Size(366, 43);
            this.lbOptionDescription.TabIndex = 0;
            // 
            // btSaveMyDefaults
            // 
            this.btSaveMyDefaults.Name = "btSaveMyDefaults";
            this.btSaveMyDefaults.Location = new System.Drawing.Point(8, 213);
            this.btSaveMyDefaults.Size = new System.Drawing.Size(130, 25);
            this.btSaveMyDefaults.TabIndex = 10;
            this.btSaveMyDefaults.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btSaveMyDefaults.Visible = false;
            this.btSaveMyDefaults.Click += new System.EventHandler(this.btSaveMyDefaults_Click);
            this.btSaveMyDefaults.Text = "&Save As My Defaults";
            // 
            // btFactoryDefaults
            // 
            this.btFactoryDefaults.Name = "btFactoryDefaults";
            this.btFactoryDefaults.Location = new System.Drawing.Point(125, 213);
            this.btFactoryDefaults.Size = new System.Drawing.Size(130, 25);
            this.btFactoryDefaults.TabIndex = 11;
            this.btFactoryDefaults.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btFactoryDefaults.Visible = false;
            this.btFactoryDefaults.Click += new System.EventHandler(this.btFactoryDefaults_Click);
            this.btFactoryDefaults.Text = "&Devart Defaults";
            // 
            // btMyDefaults
            // 
            this.btMyDefaults.Name = "btMyDefaults";
            this.btMyDefaults.Location = new System.Drawing.Point(260, 213);
            this.btMyDefaults.Size = new System.Drawing.Size(130, 25);
            this.btMyDefaults.TabIndex = 12;
            this.btMyDefaults.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btMyDefaults.Visible = false;
            this.btMyDefaults.Click += new System.EventHandler(this.btMyDefaults_Click);
            this.btMyDefaults.Text = "&My Defaults";
            // 
            // OptionsEditControl
            // 
            this.Controls.Add(grid);
            this.Controls.Add(filterPanel);
            this.Controls.Add(gbDescription);
            this.Controls.Add(btSaveMyDefaults);
            this.Controls.Add(btMyDefaults);
            this.Controls.Add(btFactoryDefaults);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "OptionsEditControl";
            this.Size = new System.Drawing.Size(400, 246);
            this.ResumeLayout(false);
        }

        private void InitializeStrings()
        {
            lbFilter.Text = ControlsRes.OptionsEditControl_lbFilter_Text;
            gbDescription.Text = ControlsRes.OptionsEditControl_gbDescription_Text;
            btSaveMyDefaults.Text = ControlsRes.OptionsEditControl_btSaveMyDefaults_Text;
            btFactoryDefaults.Text = ControlsRes.OptionsEditControl_btFactoryDefaults_Text;
            btMyDefaults.Text = ControlsRes.OptionsEditControl_btMyDefaults_Text;
        }

        private void cbFilter_FilterTextChanged(object sender, EventArgs e)
        {
            grid.OptionFilter = cbFilter.FilterText;
            // Marks the filter as invalid when the new filter leaves no visible grid items.
            cbFilter.FilterInvalid = grid.VisibleItemCount == 0;
        }

        private void grid_SelectedItemChanged(object sender, OptionsEditGrid.SelectedItemChangedEventArgs e)
        {
            lbOptionDescription.Text = e.Description;
        }

        private void btMyDefaults_Click(object sender, EventArgs e)
        {
            // Overwrites the edited values with the stored group for OptionsId, then refreshes the
            // grid so it shows them.
            ServiceManager.Options.GetOptionGroup(OptionsId).CopyTo(OptionGroup);
            UpdateOptions();
        }

        private void btSaveMyDefaults_Click(object sender, EventArgs e)
        {
            // The edited values are copied into the group returned by StartEditGroup, and the copy
            // is closed by FinishEditGroup, which is called with true.
            IOptionGroup groupToEdit = ServiceManager.Options.StartEditGroup(OptionsId);
            OptionGroup.CopyTo(groupToEdit);
            ServiceManager.Options.FinishEditGroup(OptionsId, true);
        }

        private void btFactoryDefaults_Click(object sender, EventArgs e)
        {
            IOptionGroupController controller = grid.Controller;
            // Without a controller, the group applies its own defaults. With one, each option that
            // OptionGroupInfo lists for the group's runtime type gets the controller's default for
            // the grid's current context.
            if (controller == null)
            {
                OptionGroup.SetDefaults();
                UpdateOptions();
            }
            else
            {
                OptionGroupInfo groupInfo = OptionGroupInfo.FromType(OptionGroup.GetType());
                object context = grid.Context;
                foreach (OptionInfo optionInfo in groupInfo.Options)
                {
                    object defaultValue = controller.GetDefaultValue(context, OptionGroup, optionInfo.Id);
                    OptionGroup.SetValue(optionInfo.Id, defaultValue);
                }
                UpdateOptions();
            }
        }

        public event EventHandler<OptionsEditGrid.SelectedItemChangedEventArgs> ValueChanged;
        private void grid_ValueChanged(object sender, OptionsEditGrid.SelectedItemChangedEventArgs e)
        {
            // The grid is passed on as the sender, not this control.
            if (ValueChanged != null)
                ValueChanged(sender, e);
        }

        protected DevExpress.XtraEditors.PanelControl filterPanel;
        private DevExpress.XtraEditors.LabelControl lbFilter;
        private DevExpress.XtraEditors.GroupControl gbDescription;
        private System.Windows.Forms.Label lbOptionDescription;
        private FilterMRUEdit cbFilter;
        private OptionsEditGrid grid;
        private DevExpress.XtraEditors.SimpleButton btSaveMyDefaults;
        private DevExpress.XtraEditors.SimpleButton btMyDefaults;
        private DevExpress.XtraEditors.SimpleButton btFactoryDefaults;
        private bool showDescription;
        private bool showFilter;
        private string optionsId;
        private bool showDefaultButtons;
        private bool enableDefaultButtons;
    }

    internal sealed class OptionCheckEditViewInfo : CheckEditViewInfo
    {
        public OptionCheckEditViewInfo(RepositoryItem item)
            : base(item)
        {
        }

        /// <summary>
        /// Only grid data cells consult Master.IsEnabled for their row, so a Master must be
        /// assigned for them; other cells, or a Tag that is not GridCellInfo, use the base rule.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                GridCellInfo cellInfo = Tag as GridCellInfo;
                if (cellInfo == null || !cellInfo.IsDataCell)
                    return base.Enabled;
                return ((OptionRepositoryItemCheckEdit)Owner).Master.IsEnabled(cellInfo.RowHandle);
            }
        }
    }
    internal sealed class OptionRepositoryItemCheckEdit : RepositoryItemCheckEdit
    {
        public OptionRepositoryItemCheckEdit()
            : base()
        {
        }

        protected override EditorClassInfo EditorClassInfo
        {
            get { return Info; }
        }

        /// <summary>
        /// Ties the CheckEdit editor to this item, OptionCheckEditViewInfo and the painter, and the
        /// EditorClassInfo override returns it, so the grid creates and draws these cells with the
        /// custom classes.
        /// </summary>
        public static readonly EditorClassInfo Info = new EditorClassInfo(
          "OptionRepositoryItemCheckEdit",
          typeof(DevExpress.XtraEditors.CheckEdit), typeof(OptionRepositoryItemCheckEdit),
          typeof(OptionCheckEditViewInfo), new OptionCheckEditPainter(), false);

        private OptionsEditGrid master;
        public OptionsEditGrid Master
        {
            get { return master; }
            set { master = value; }
        }
    }
    internal class OptionCheckEditPainter : CheckEditPainter
    {
        protected override void DrawCheck(ControlGraphicsInfoArgs info)
        {
            OptionCheckEditViewInfo viewInfo = (OptionCheckEditViewInfo)info.ViewInfo;
            // The check state is set from the row-aware Enabled just before the base painter
            // draws, so disabled rows show a greyed check even though the editor itself is
            // enabled.
            viewInfo.CheckInfo.State = viewInfo.Enabled ? DevExpress.Utils.Drawing.ObjectState.Normal : DevExpress.Utils.Drawing.ObjectState.Disabled;
            base.DrawCheck(info);
        }
    }
}
