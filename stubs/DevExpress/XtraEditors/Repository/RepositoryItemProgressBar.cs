// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemProgressBar : RepositoryItem
    {
        internal static readonly EditorClassInfo ProgressBarInfo = new EditorClassInfo("ProgressBarControl", typeof(ProgressBarControl), typeof(RepositoryItemProgressBar), typeof(BaseEditViewInfo), new BaseEditPainter(), true);
        int minimum, maximum = 100;

        protected override EditorClassInfo EditorClassInfo { get { return ProgressBarInfo; } }
        public int Minimum { get { return minimum; } set { minimum = value; OnPropertiesChanged(); } }
        public int Maximum { get { return maximum; } set { maximum = value; OnPropertiesChanged(); } }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemProgressBar source = item as RepositoryItemProgressBar;
            if (source != null) { minimum = source.minimum; maximum = source.maximum; }
        }
    }
}
