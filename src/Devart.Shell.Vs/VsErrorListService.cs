using System;
using System.Collections.Generic;
using System.Text;

namespace Devart.Shell.Vs
{
  // The members of the shell's error list contract that the hosted error list (026) lacks: the initial
  // synchronization of a new listener and the navigation to an error's place.
  internal sealed partial class VsErrorListService
  {
    public event EventHandler<ErrorListEventArgs> InitialSynchronize;

    private void NotifyProviderOfErrorRemoval(IError error)
    {
      if (error.ErrorProvider != null)
        error.ErrorProvider.OnRemoveError(error);
    }

    // Hands the errors listed so far to the InitialSynchronize listeners (also when there are none).
    public void RequestInitialSynchronization()
    {
      ErrorListEventArgs e;
      lock (SyncRoot)
        e = new ErrorListEventArgs(GetErrors());
      EnqueueCall<ErrorListEventArgs>(OnInitialSynchronize, e);
    }

    private void OnInitialSynchronize(ErrorListEventArgs e)
    {
      if (InitialSynchronize != null)
        InitialSynchronize(this, e);
    }

    // An error with a provider is shown by it; else its document is opened and, when it provides
    // errors, shows it.
    public void NavigateToError(IError error)
    {
      EnqueueCall<IError>(NavigateToErrorInternal, error);
    }

    private void NavigateToErrorInternal(IError error)
    {
      IErrorProvider provider = error.ErrorProvider;
      if (provider == null && !string.IsNullOrEmpty(error.Moniker))
      {
        IDocumentWindow editor = ServiceManager.UIShell.OpenEditor(error.Moniker, "Text", error.EditorFactoryId,
          (Encoding)null, (IHierarchy)null, (INode)null);
        if (editor != null)
        {
          provider = editor.Document as IErrorProvider;
          error.ErrorProvider = provider;
        }
      }
      if (provider != null)
        provider.NavigateToError(error);
    }
  }
}
