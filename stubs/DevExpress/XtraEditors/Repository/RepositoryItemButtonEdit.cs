// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        internal static readonly EditorClassInfo ButtonEditInfo = new EditorClassInfo("ButtonEdit", typeof(ButtonEdit), typeof(RepositoryItemButtonEdit), typeof(BaseEditViewInfo), new BaseEditPainter(), true);
        static readonly object buttonClick = new object();
        TextEditStyles textEditStyle;
        BorderStyles buttonsStyle;

        public RepositoryItemButtonEdit()
        {
            Buttons = new EditorButtonCollection();
            Buttons.DefaultButton = () => new EditorButton(DefaultButtonKind);
            Buttons.CollectionChanged += delegate { OnPropertiesChanged(); };
        }

        protected override EditorClassInfo EditorClassInfo { get { return ButtonEditInfo; } }
        public EditorButtonCollection Buttons { get; private set; }
        public TextEditStyles TextEditStyle { get { return textEditStyle; } set { textEditStyle = value; OnPropertiesChanged(); } }
        public BorderStyles ButtonsStyle { get { return buttonsStyle; } set { buttonsStyle = value; OnPropertiesChanged(); } }

        public event ButtonPressedEventHandler ButtonClick { add { Events.AddHandler(buttonClick, value); } remove { Events.RemoveHandler(buttonClick, value); } }

        // The kind of button an editor of this kind shows when none was set up.
        protected internal virtual ButtonPredefines DefaultButtonKind { get { return ButtonPredefines.Ellipsis; } }

        // Adds the default button unless the buttons were set up (or cleared) on purpose.
        protected internal void EnsureDefaultButton()
        {
            if (Buttons.Count == 0 && !Buttons.Modified) Buttons.Add(new EditorButton(DefaultButtonKind));
        }

        protected internal virtual void RaiseButtonClick(ButtonPressedEventArgs e) { (Events[buttonClick] as ButtonPressedEventHandler)?.Invoke(EventSender, e); }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemButtonEdit source = item as RepositoryItemButtonEdit;
            if (source == null) return;
            textEditStyle = source.textEditStyle; buttonsStyle = source.buttonsStyle;
            Buttons.Assign(source.Buttons);
            Buttons.Modified = source.Buttons.Modified;
        }
    }
}
