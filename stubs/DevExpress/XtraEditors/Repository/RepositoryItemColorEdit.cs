// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemColorEdit : RepositoryItemPopupBase
    {
        internal static readonly EditorClassInfo ColorEditInfo = new EditorClassInfo("ColorEdit", typeof(ColorEdit), typeof(RepositoryItemColorEdit), typeof(BaseEditViewInfo), new BaseEditPainter(), true);

        protected override EditorClassInfo EditorClassInfo { get { return ColorEditInfo; } }

        public override string GetDisplayText(object editValue)
        {
            if (!(editValue is Color)) return base.GetDisplayText(editValue);
            Color c = (Color)editValue;
            if (c.IsEmpty) return NullText;
            return c.IsNamedColor ? c.Name : string.Format("{0}, {1}, {2}", c.R, c.G, c.B);
        }
    }
}
