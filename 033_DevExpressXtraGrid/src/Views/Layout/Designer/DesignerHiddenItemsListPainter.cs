/*
 * Draws the list box through the base painter, but DrawBorder is left empty, so no border is
 * drawn.
 */
namespace DevExpress.XtraGrid.Views.Layout.Designer
{
    #region Using
    using DevExpress.Utils.Paint;
    using DevExpress.XtraEditors.Drawing;
    #endregion

    internal class DesignerHiddenItemsListPainter : BaseListBoxPainter
    {
        protected override void DrawBorder(ControlGraphicsInfoArgs info)
        {
        }
    }
}
