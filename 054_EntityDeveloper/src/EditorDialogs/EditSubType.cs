/*
 * Declares IEdit, which reports whether editing is possible, and IColumnEdit, which adds getting
 * and setting a MappableDbColumn.
 */
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EditorDialogs
{
    public interface IColumnEdit : IEdit
    {
        MappableDbColumn GetSource();
        MappableDbColumn GetSourceForEdit();
        void SetSource(MappableDbColumn column);
    }

    public interface IEdit
    {
        bool CanEdit();
    }
}
