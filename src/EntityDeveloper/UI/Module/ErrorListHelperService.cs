using System.Runtime.InteropServices;
using Devart.Shell;
using EntityDeveloper.ModelServices;
using EntityDeveloper.NetShell;

namespace EntityDeveloper
{
    // The designer's entries in the shell's error list: messages about model objects (validation,
    // updates from the database), which navigate to their object through the model's error provider.
    internal sealed class ErrorListHelperService : IErrorListHelperService
    {
        public static readonly ErrorListHelperService Instance = new ErrorListHelperService();

        private ErrorListHelperService()
        {
        }

        public void Clear()
        {
            ServiceManager.ErrorList.Clear();
        }

        public void AddModelEntry(ContextModel contextModel, string message, ErrorCategory errorCategory, object tag)
        {
            IError error = new ModelErrorProvider(contextModel).AddError(errorCategory, message, contextModel.FullFileName, new TextSpan());
            error.Tag = tag;
        }

        public void ActivateErrorWindow()
        {
            IWindow window = ServiceManager.ErrorList.Window;
            if (window != null)
                window.Activate();
        }
    }
}
