// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Ellipsis, Close, Delete, DropDown, Combo, OK, Plus, Minus, Left, Right, Up, Down }
}
