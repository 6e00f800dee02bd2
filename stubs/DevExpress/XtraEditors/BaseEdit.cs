// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    // An editor control: it edits EditValue and keeps its settings and handlers in Properties.
    public class BaseEdit : Control, ISupportInitialize
    {
        static ToolTip toolTips;
        internal static ToolTip SharedToolTip { get { return toolTips ?? (toolTips = new ToolTip()); } }
        readonly RepositoryItem properties;
        object editValue;
        string toolTip = string.Empty;

        public BaseEdit()
        {
            properties = CreateRepositoryItem();
            properties.SetOwnerEdit(this);
            properties.PropertiesChanged += delegate { OnPropertiesChanged(); };
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        protected virtual EditorClassInfo EditorClassInfo { get { return RepositoryItem.BaseInfo; } }
        protected virtual RepositoryItem CreateRepositoryItem() { return EditorClassInfo.CreateRepositoryItem(); }
        public RepositoryItem Properties { get { return properties; } }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get { return properties.LookAndFeel; } }
        public bool EnterMoveNextControl { get; set; }
        public BorderStyles BorderStyle { get { return properties.BorderStyle; } set { properties.BorderStyle = value; } }

        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                toolTip = value ?? string.Empty;
                SharedToolTip.SetToolTip(this, showToolTips ? toolTip : null);
            }
        }

        bool showToolTips = true;
        // Whether ToolTip is shown over the editor.
        public bool ShowToolTips
        {
            get { return showToolTips; }
            set { showToolTips = value; SharedToolTip.SetToolTip(this, showToolTips ? toolTip : null); }
        }

        public virtual object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value)) return;
                ChangingEventArgs e = new ChangingEventArgs(editValue, value);
                properties.RaiseEditValueChanging(e);
                if (e.Cancel) { OnEditValueChangingCanceled(); return; }
                editValue = e.NewValue;
                OnEditValueChanged();
            }
        }

        public override string Text
        {
            get { return properties.GetDisplayText(EditValue); }
            set { EditValue = value; }
        }

        public event EventHandler EditValueChanged { add { properties.EditValueChanged += value; } remove { properties.EditValueChanged -= value; } }
        public event ConvertEditValueEventHandler ParseEditValue { add { properties.ParseEditValue += value; } remove { properties.ParseEditValue -= value; } }
        public event ChangingEventHandler EditValueChanging { add { properties.EditValueChanging += value; } remove { properties.EditValueChanging -= value; } }

        protected virtual void OnEditValueChanged()
        {
            properties.RaiseEditValueChanged(EventArgs.Empty);
            Invalidate();
        }

        // A handler cancelled a change: the editor shows the kept value again.
        protected virtual void OnEditValueChangingCanceled() { }
        protected virtual void OnPropertiesChanged() { PerformLayout(); Invalidate(); }

        // Raises validation as leaving the editor does; false when a handler cancelled it.
        public virtual bool DoValidate()
        {
            CancelEventArgs e = new CancelEventArgs();
            OnValidating(e);
            if (e.Cancel) return false;
            OnValidated(EventArgs.Empty);
            return true;
        }

        public void BeginInit() { properties.BeginInit(); }
        public void EndInit() { properties.EndInit(); }

        public override bool Focused { get { return ContainsFocus; } }

        // Width of the border drawn for BorderStyle.
        protected int BorderWidth { get { return properties.BorderStyle == BorderStyles.NoBorder ? 0 : 1; } }
        protected Rectangle ContentRect { get { Rectangle r = ClientRectangle; r.Inflate(-BorderWidth, -BorderWidth); return r; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (BorderWidth > 0)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Focused && properties.BorderStyle == BorderStyles.HotFlat ? SystemColors.Highlight : SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled) properties.RaiseKeyDown(e);
            if (!e.Handled && properties.AllowNullInput == DevExpress.Utils.DefaultBoolean.True && !properties.ReadOnly
                && e.Modifiers == Keys.Control && (e.KeyCode == Keys.Delete || e.KeyCode == Keys.D0))
            {
                e.Handled = true;
                EditValue = null;
            }
            if (!e.Handled && e.KeyCode == Keys.Enter && e.Modifiers == Keys.None && EnterMoveNextControl)
            {
                e.Handled = true;
                if (Parent != null) Parent.SelectNextControl(this, true, true, true, true);
            }
        }
        protected override void OnKeyUp(KeyEventArgs e) { base.OnKeyUp(e); properties.RaiseKeyUp(e); }
        protected override void OnKeyPress(KeyPressEventArgs e) { base.OnKeyPress(e); if (!e.Handled) properties.RaiseKeyPress(e); }
        protected override void OnEnter(EventArgs e) { base.OnEnter(e); properties.RaiseEnter(e); Invalidate(); }
        protected override void OnLeave(EventArgs e) { base.OnLeave(e); properties.RaiseLeave(e); Invalidate(); }
        protected override void OnValidating(CancelEventArgs e) { base.OnValidating(e); properties.RaiseValidating(e); }
        protected override void OnClick(EventArgs e) { base.OnClick(e); properties.RaiseClick(e); }
        protected override void OnDoubleClick(EventArgs e) { base.OnDoubleClick(e); properties.RaiseDoubleClick(e); }
        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); properties.RaiseMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); properties.RaiseMouseUp(e); }

        // Child controls of an editor pass their keys and mouse clicks on as the editor's own.
        protected void HookChild(Control child)
        {
            child.KeyDown += (s, e) => OnKeyDown(e);
            child.KeyUp += (s, e) => OnKeyUp(e);
            child.KeyPress += (s, e) => OnKeyPress(e);
            child.MouseDown += (s, e) => OnMouseDown(e);
            child.MouseUp += (s, e) => OnMouseUp(e);
            child.Click += (s, e) => OnClick(e);
            child.DoubleClick += (s, e) => OnDoubleClick(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && toolTips != null) toolTips.SetToolTip(this, null);
            base.Dispose(disposing);
        }
    }
}
