// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    // The settings and event handlers of one editor kind; a grid or bar keeps it as a template and
    // copies it into each editor it opens (CreateEditor), a stand-alone editor owns its own.
    public class RepositoryItem : Component, ISupportInitialize
    {
        internal static readonly EditorClassInfo BaseInfo = new EditorClassInfo("BaseEdit", typeof(BaseEdit), typeof(RepositoryItem), typeof(BaseEditViewInfo), new BaseEditPainter(), false);
        static readonly object editValueChanged = new object(), editValueChanging = new object(), keyDown = new object(),
            keyUp = new object(), keyPress = new object(), enter = new object(), leave = new object(), validating = new object(),
            click = new object(), doubleClick = new object(), mouseDown = new object(), mouseUp = new object(), parseEditValue = new object();

        string name = string.Empty, nullText = string.Empty;
        bool readOnly, autoHeight = true, allowFocused = true;
        BorderStyles borderStyle;
        DefaultBoolean allowNullInput = DefaultBoolean.Default;
        EditValueChangedFiringMode firingMode;
        int updateCount;

        System.Collections.Specialized.HybridDictionary propertyStore;
        // Settings kept by name for the editor's parts (a sizeable combo popup keeps its size here
        // as "ComboPopupSize").
        internal System.Collections.Specialized.HybridDictionary PropertyStore { get { return propertyStore ?? (propertyStore = new System.Collections.Specialized.HybridDictionary()); } }

        public RepositoryItem()
        {
            Appearance = new AppearanceObject();
        }

        protected virtual EditorClassInfo EditorClassInfo { get { return BaseInfo; } }
        public BaseEdit OwnerEdit { get; private set; }

        public string Name { get { return name; } set { name = value ?? string.Empty; } }
        public object Tag { get; set; }
        public AppearanceObject Appearance { get; private set; }
        UserLookAndFeel lookAndFeel;
        public UserLookAndFeel LookAndFeel { get { return lookAndFeel ?? (lookAndFeel = new UserLookAndFeel(this)); } }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; OnPropertiesChanged(); } }
        public bool AutoHeight { get { return autoHeight; } set { autoHeight = value; OnPropertiesChanged(); } }
        public bool AllowFocused { get { return allowFocused; } set { allowFocused = value; OnPropertiesChanged(); } }
        public string NullText { get { return nullText; } set { nullText = value ?? string.Empty; OnPropertiesChanged(); } }
        public BorderStyles BorderStyle { get { return borderStyle; } set { borderStyle = value; OnPropertiesChanged(); } }
        // With True, Ctrl+Delete and Ctrl+0 clear the editor's value to null.
        public DefaultBoolean AllowNullInput { get { return allowNullInput; } set { allowNullInput = value; } }
        public EditValueChangedFiringMode EditValueChangedFiringMode { get { return firingMode; } set { firingMode = value; } }

        public event EventHandler EditValueChanged { add { Events.AddHandler(editValueChanged, value); } remove { Events.RemoveHandler(editValueChanged, value); } }
        public event ChangingEventHandler EditValueChanging { add { Events.AddHandler(editValueChanging, value); } remove { Events.RemoveHandler(editValueChanging, value); } }
        public event KeyEventHandler KeyDown { add { Events.AddHandler(keyDown, value); } remove { Events.RemoveHandler(keyDown, value); } }
        public event KeyEventHandler KeyUp { add { Events.AddHandler(keyUp, value); } remove { Events.RemoveHandler(keyUp, value); } }
        public event KeyPressEventHandler KeyPress { add { Events.AddHandler(keyPress, value); } remove { Events.RemoveHandler(keyPress, value); } }
        public event EventHandler Enter { add { Events.AddHandler(enter, value); } remove { Events.RemoveHandler(enter, value); } }
        public event EventHandler Leave { add { Events.AddHandler(leave, value); } remove { Events.RemoveHandler(leave, value); } }
        public event CancelEventHandler Validating { add { Events.AddHandler(validating, value); } remove { Events.RemoveHandler(validating, value); } }
        public event EventHandler Click { add { Events.AddHandler(click, value); } remove { Events.RemoveHandler(click, value); } }
        public event EventHandler DoubleClick { add { Events.AddHandler(doubleClick, value); } remove { Events.RemoveHandler(doubleClick, value); } }
        public event MouseEventHandler MouseDown { add { Events.AddHandler(mouseDown, value); } remove { Events.RemoveHandler(mouseDown, value); } }
        public event MouseEventHandler MouseUp { add { Events.AddHandler(mouseUp, value); } remove { Events.RemoveHandler(mouseUp, value); } }
        // Raised when typed text becomes the edit value; a handler may give the value itself.
        public event ConvertEditValueEventHandler ParseEditValue { add { Events.AddHandler(parseEditValue, value); } remove { Events.RemoveHandler(parseEditValue, value); } }
        internal event EventHandler PropertiesChanged;

        // The editor an event is raised for: the owning editor, else the item itself.
        protected object EventSender { get { return (object)OwnerEdit ?? this; } }
        protected internal void RaiseEvent(object key, EventArgs e)
        {
            Delegate d = Events[key];
            if (d == null) return;
            object sender = EventSender;
            if (d is EventHandler) ((EventHandler)d)(sender, e);
            else if (d is CancelEventHandler) ((CancelEventHandler)d)(sender, (CancelEventArgs)e);
            else if (d is KeyEventHandler) ((KeyEventHandler)d)(sender, (KeyEventArgs)e);
            else if (d is KeyPressEventHandler) ((KeyPressEventHandler)d)(sender, (KeyPressEventArgs)e);
            else if (d is MouseEventHandler) ((MouseEventHandler)d)(sender, (MouseEventArgs)e);
            else if (d is ConvertEditValueEventHandler) ((ConvertEditValueEventHandler)d)(sender, (ConvertEditValueEventArgs)e);
            else if (d is ChangingEventHandler) ((ChangingEventHandler)d)(sender, (ChangingEventArgs)e);
            else d.DynamicInvoke(sender, e);
        }

        protected internal virtual void RaiseEditValueChanged(EventArgs e) { RaiseEvent(editValueChanged, e); }
        protected internal virtual void RaiseEditValueChanging(ChangingEventArgs e) { RaiseEvent(editValueChanging, e); }
        protected internal virtual void RaiseParseEditValue(ConvertEditValueEventArgs e) { RaiseEvent(parseEditValue, e); }
        protected internal virtual void RaiseKeyDown(KeyEventArgs e) { RaiseEvent(keyDown, e); }
        protected internal virtual void RaiseKeyUp(KeyEventArgs e) { RaiseEvent(keyUp, e); }
        protected internal virtual void RaiseKeyPress(KeyPressEventArgs e) { RaiseEvent(keyPress, e); }
        protected internal virtual void RaiseEnter(EventArgs e) { RaiseEvent(enter, e); }
        protected internal virtual void RaiseLeave(EventArgs e) { RaiseEvent(leave, e); }
        protected internal virtual void RaiseValidating(CancelEventArgs e) { RaiseEvent(validating, e); }
        protected internal virtual void RaiseClick(EventArgs e) { RaiseEvent(click, e); }
        protected internal virtual void RaiseDoubleClick(EventArgs e) { RaiseEvent(doubleClick, e); }
        protected internal virtual void RaiseMouseDown(MouseEventArgs e) { RaiseEvent(mouseDown, e); }
        protected internal virtual void RaiseMouseUp(MouseEventArgs e) { RaiseEvent(mouseUp, e); }

        internal void SetOwnerEdit(BaseEdit edit) { OwnerEdit = edit; }

        // Copies the settings and the event handlers of another item into this one.
        public virtual void Assign(RepositoryItem item)
        {
            if (item == null || item == this) return;
            BeginUpdate();
            try
            {
                name = item.name; nullText = item.nullText; readOnly = item.readOnly; autoHeight = item.autoHeight;
                allowFocused = item.allowFocused; borderStyle = item.borderStyle; allowNullInput = item.allowNullInput; firingMode = item.firingMode; Tag = item.Tag;
                Appearance.Assign(item.Appearance);
                if (item.lookAndFeel != null) LookAndFeel.Assign(item.lookAndFeel);
                Events.AddHandlers(item.Events);
            }
            finally { EndUpdate(); }
        }

        public virtual BaseEdit CreateEditor()
        {
            BaseEdit edit = EditorClassInfo.CreateEditor();
            edit.Properties.Assign(this);
            return edit;
        }

        public virtual BaseEditViewInfo CreateViewInfo() { return EditorClassInfo.CreateViewInfo(this); }
        public virtual BaseEditPainter CreatePainter() { return EditorClassInfo.Painter; }

        // The text an editor of this kind shows for a value.
        public virtual string GetDisplayText(object editValue)
        {
            if (editValue == null || editValue is DBNull) return NullText;
            // Here any other value shows its plain ToString; the library would apply the item's
            // DisplayFormat.
            return editValue.ToString();
        }

        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount == 0) OnPropertiesChanged(); }
        public virtual void BeginInit() { BeginUpdate(); }
        public virtual void EndInit() { EndUpdate(); }

        protected internal virtual void OnPropertiesChanged()
        {
            if (updateCount == 0) PropertiesChanged?.Invoke(EventSender, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) OwnerEdit = null;
            base.Dispose(disposing);
        }
    }
}
