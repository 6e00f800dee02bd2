using System;

namespace EntityDeveloper.SourceControl
{
  // Asks source control (through its request handler) for the checkout of the model's files once
  // the model is first changed; CheckoutPerformed follows a granted checkout.
  public class SourceControlRequestor
  {
    readonly IRequestHandler handler;
    readonly string[] files;
    bool checkedOut;

    public SourceControlRequestor(IRequestHandler handler, params string[] files)
    {
      this.handler = handler;
      this.files = files;
    }

    public event CheckoutPerformedHandler CheckoutPerformed;

    public void AskForCheckout()
    {
      if (checkedOut || handler == null || !handler.CanModify(files))
        return;
      checkedOut = true;
      CheckoutPerformed?.Invoke(this, EventArgs.Empty);
    }
  }
}
