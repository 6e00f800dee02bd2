using System;
using System.Windows.Forms;

namespace Devart.Shell.Studio
{
    // The File commands on documents: Open opens the files the user picks in their editors, Save
    // saves the active document and Save As saves it under a name the user gives, through the
    // document service.
    public partial class StudioShell
    {
        private void RegisterFileCommandHandlers()
        {
            RegisterCommandHandlers("Open", "Standard", Open_Invoke, null);
            RegisterCommandHandlers("Save", "Standard", delegate { SaveActiveDocument(SaveOptions.SaveIfDirty); },
                delegate(ICommand command, ref CommandStatus status, object instance)
                {
                    IDocument document = ServiceManager.Documents.ActiveDocument;
                    command.Enabled = document != null && (document.IsNew || document.Modified);
                });
            RegisterCommandHandlers("SaveAs", "Standard", delegate { SaveActiveDocument(SaveOptions.ProvideNewName); },
                delegate(ICommand command, ref CommandStatus status, object instance) { command.Enabled = ServiceManager.Documents.ActiveDocument != null; });
        }

        private static void SaveActiveDocument(SaveOptions saveOptions)
        {
            ServiceManager.Documents.SaveDocument(ServiceManager.Documents.ActiveDocument, saveOptions, null);
        }

        private void Open_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = OpenFileDialogCaption;
                dialog.Filter = GlossaryRes.AnyFileFilter;
                dialog.Multiselect = true;
                if (dialog.ShowDialog(mainForm) == DialogResult.OK)
                    foreach (string fileName in dialog.FileNames)
                        OpenEditor(fileName, null, Guid.Empty, null, null, null);
            }
        }
    }
}
