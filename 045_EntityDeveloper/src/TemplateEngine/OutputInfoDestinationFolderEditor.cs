/*
 * Supplies a modal folder-browser editor for a DestinationFolder string. The dialog preselects the
 * current value or, when that is empty, the folder given by IModelProjectPathProvider, and the
 * editor returns the chosen path.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Devart.Shell;

namespace EntityDeveloper.TemplateEngine
{
    public class OutputInfoDestinationFolderEditor : UITypeEditor
    {
        public OutputInfoDestinationFolderEditor() : base()
        {
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                string dbfolder = value as string;

                // A value that is not a string also becomes null through the as cast and takes
                // this fallback. If no provider service is found, dbfolder stays null.
                if (string.IsNullOrEmpty(dbfolder))
                {
                    IModelProjectPathProvider pathProvider = ServiceManager.GetService<IModelProjectPathProvider>();
                    if (pathProvider != null)
                    {
                        dbfolder = pathProvider.GetActiveModelProjectFolder();
                    }
                }
                dlg.ShowNewFolderButton = true;
                dlg.SelectedPath = dbfolder;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    return dlg.SelectedPath;
                }
            }

            // Cancelling returns the original value, not the fallback folder shown in the dialog.
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
