// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    // A check box with its caption (Properties.Caption), drawn through its view info and painter;
    // a click or Space toggles it.
    public class CheckEdit : BaseEdit
    {
        BaseEditViewInfo viewInfo;
        bool pressed;

        public CheckEdit()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.Selectable, true);
            SetStyle(ControlStyles.StandardDoubleClick, false);
            base.EditValue = Properties.ValueUnchecked;
            Size = new Size(75, 19);
            DataBindings.CollectionChanged += DataBindings_CollectionChanged;
        }

        // A bool source bound to CheckState is shown as Checked/Unchecked and read back as a bool
        // (the runtime's Binding does not convert between the two by itself).
        void DataBindings_CollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            Binding binding = e.Element as Binding;
            if (e.Action != System.ComponentModel.CollectionChangeAction.Add || binding == null || binding.PropertyName != "CheckState")
                return;
            binding.Format += delegate(object s, ConvertEventArgs ce)
            {
                if (ce.Value is bool && ce.DesiredType == typeof(CheckState))
                    ce.Value = (bool)ce.Value ? CheckState.Checked : CheckState.Unchecked;
            };
            binding.Parse += delegate(object s, ConvertEventArgs ce)
            {
                if (ce.Value is CheckState && ce.DesiredType == typeof(bool))
                    ce.Value = (CheckState)ce.Value == CheckState.Checked;
            };
        }

        protected override EditorClassInfo EditorClassInfo { get { return RepositoryItemCheckEdit.CheckEditInfo; } }
        public new RepositoryItemCheckEdit Properties { get { return (RepositoryItemCheckEdit)base.Properties; } }

        public override string Text { get { return Properties.Caption; } set { Properties.Caption = value; } }

        public CheckState CheckState
        {
            get { return Properties.GetStateByValue(EditValue); }
            set { EditValue = Properties.GetValueByState(value); }
        }

        public bool Checked
        {
            get { return CheckState == CheckState.Checked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        public event EventHandler CheckedChanged { add { Properties.CheckedChanged += value; } remove { Properties.CheckedChanged -= value; } }
        public event EventHandler CheckStateChanged { add { Properties.CheckStateChanged += value; } remove { Properties.CheckStateChanged -= value; } }

        // Unchecked goes to checked, checked to grayed where allowed, else to unchecked.
        public virtual void Toggle()
        {
            CheckState s = CheckState;
            if (s == CheckState.Unchecked) CheckState = CheckState.Checked;
            else if (s == CheckState.Checked && Properties.AllowGrayed) CheckState = CheckState.Indeterminate;
            else CheckState = CheckState.Unchecked;
        }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            Properties.RaiseCheckedChanged(EventArgs.Empty);
            Properties.RaiseCheckStateChanged(EventArgs.Empty);
        }

        // The view info of the registered kind (a derived editor may register its own).
        protected BaseEditViewInfo ViewInfo
        {
            get
            {
                if (viewInfo == null || viewInfo.Item != Properties) viewInfo = Properties.CreateViewInfo();
                return viewInfo;
            }
        }

        protected override void OnPropertiesChanged()
        {
            viewInfo = null;
            if (Properties.AutoWidth && IsHandleCreated) UpdateAutoWidth();
            base.OnPropertiesChanged();
        }

        void UpdateAutoWidth()
        {
            using (Graphics g = CreateGraphics())
            {
                BaseEditViewInfo vi = ViewInfo;
                CheckEditViewInfo cvi = vi as CheckEditViewInfo;
                if (cvi != null) cvi.ShowCaption = true;
                vi.PaintAppearance.Font = Font;
                Width = vi.CalcBestFit(g).Width;
            }
        }

        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); if (Properties.AutoWidth) UpdateAutoWidth(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); OnPropertiesChanged(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            BaseEditViewInfo vi = ViewInfo;
            CheckEditViewInfo cvi = vi as CheckEditViewInfo;
            if (cvi != null) cvi.ShowCaption = true;
            vi.EditValue = EditValue;
            vi.Bounds = ClientRectangle;
            vi.Enabled = Enabled;
            vi.State = !Enabled ? ObjectState.Disabled : pressed ? ObjectState.Pressed : ObjectState.Normal;
            vi.PaintAppearance.Font = Font;
            vi.PaintAppearance.ForeColor = ForeColor;
            using (GraphicsCache cache = new GraphicsCache(e.Graphics))
                Properties.CreatePainter().Draw(new ControlGraphicsInfoArgs(vi, cache, ClientRectangle));
            if (Focused && ShowFocusCues && cvi != null && !cvi.CaptionBounds.IsEmpty)
            {
                Size ts = TextRenderer.MeasureText(e.Graphics, Text, Font);
                Rectangle f = new Rectangle(cvi.CaptionBounds.X - 1, cvi.CaptionBounds.Y + (cvi.CaptionBounds.Height - ts.Height) / 2, Math.Min(ts.Width + 2, cvi.CaptionBounds.Width), ts.Height);
                ControlPaint.DrawFocusRectangle(e.Graphics, f);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) { pressed = true; Focus(); Invalidate(); }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            bool wasPressed = pressed;
            pressed = false;
            Invalidate();
            base.OnMouseUp(e);
            if (wasPressed && e.Button == MouseButtons.Left && ClientRectangle.Contains(e.Location) && !Properties.ReadOnly) Toggle();
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Space && !e.Handled && !Properties.ReadOnly) Toggle();
        }

        protected override bool ProcessMnemonic(char charCode)
        {
            if (CanSelect && IsMnemonic(charCode, Text)) { Focus(); if (!Properties.ReadOnly) Toggle(); return true; }
            return base.ProcessMnemonic(charCode);
        }

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
    }
}
