// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Registrator
{
    // Ties an editor kind's name to its control, repository item, view info and painter types.
    public class EditorClassInfo
    {
        public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible)
        {
            Name = name; EditorType = editorType; PropertiesType = propertiesType; ViewInfoType = viewInfoType;
            Painter = painter; DesignTimeVisible = designTimeVisible;
        }

        public string Name { get; private set; }
        public Type EditorType { get; private set; }
        public Type PropertiesType { get; private set; }
        public Type ViewInfoType { get; private set; }
        public BaseEditPainter Painter { get; private set; }
        public bool DesignTimeVisible { get; private set; }

        public BaseEdit CreateEditor() { return (BaseEdit)Activator.CreateInstance(EditorType); }
        public RepositoryItem CreateRepositoryItem() { return (RepositoryItem)Activator.CreateInstance(PropertiesType); }
        public BaseEditViewInfo CreateViewInfo(RepositoryItem item) { return (BaseEditViewInfo)Activator.CreateInstance(ViewInfoType, item); }
    }
}
