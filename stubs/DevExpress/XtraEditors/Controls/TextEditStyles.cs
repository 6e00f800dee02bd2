// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
namespace DevExpress.XtraEditors.Controls
{
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
}
