/*
 * Extends the DevExpress virtual tree list data interface with a method that returns an integer
 * image index.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using System.Diagnostics.CodeAnalysis;
using Devart.Shell;

namespace EntityDeveloper.EditorDialogs
{
    public interface ITreeListData : DevExpress.XtraTreeList.TreeList.IVirtualTreeListData
    {
        int GetImageIndex();
    }
}
