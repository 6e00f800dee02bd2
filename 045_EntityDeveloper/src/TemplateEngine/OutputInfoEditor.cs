/*
 * Edits an OutputInfo in place from a modal dialog, choosing the dialog by host mode. When
 * StartupInfo.IsUnderVs is false, a folder browser writes DestinationFolder. Otherwise the object
 * itself is handed to the ISolutionStructureProvider service.
 */
#region Imports

using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Devart.Shell;

#endregion

namespace EntityDeveloper.TemplateEngine
{
    public class OutputInfoEditor : UITypeEditor
    {
        public OutputInfoEditor():base()
        {
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (!StartupInfo.IsUnderVs)
            {
                // Show FolderBrowserDialog for AddOn
                string dbfolder = ((OutputInfo)value).DestinationFolder;

                // An empty DestinationFolder falls back to the active model project folder, when
                // that provider service exists, but only to preselect the dialog. A folder is
                // stored only if the user confirms with OK.
                if (string.IsNullOrEmpty(dbfolder))
                {
                    IModelProjectPathProvider pathProvider = ServiceManager.GetService<IModelProjectPathProvider>();
                    if (pathProvider != null)
                    {
                        dbfolder = pathProvider.GetActiveModelProjectFolder();
                    }
                }

                using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                {
                    dlg.ShowNewFolderButton = true;
                    dlg.SelectedPath = dbfolder;
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        ((OutputInfo)value).DestinationFolder = dlg.SelectedPath;
                    }
                }
            }
            else
            {
                ISolutionStructureProvider selectionProvider = ServiceManager.GetService<ISolutionStructureProvider>();
                if (selectionProvider != null)
                {
                    selectionProvider.GetSolution((OutputInfo)value);
                }
            }

            // The base UITypeEditor.EditValue returns value unchanged, so the same OutputInfo
            // instance comes back with any edit already applied to it. In the folder branch, value
            // must be an OutputInfo for the cast to succeed.
            return base.EditValue(context, provider, value);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
