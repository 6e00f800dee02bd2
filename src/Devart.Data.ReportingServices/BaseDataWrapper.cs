using System;

namespace Devart.Data.ReportingServices
{
  // Base of the wrappers that hand an ADO.NET object to the report server through its interfaces.
  internal class BaseDataWrapper : IDisposable
  {
    private object underlyingObject;

    protected internal BaseDataWrapper(object underlyingObject)
    {
      this.underlyingObject = underlyingObject;
    }

    protected internal object UnderlyingObject
    {
      get { return underlyingObject; }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing && underlyingObject is IDisposable disposable)
        disposable.Dispose();
      underlyingObject = null;
    }
  }
}
