/*
 * Wraps one FunctionBase and its SQLiteConnection behind five delegates that native code can call:
 * scalar invoke, aggregate step and final, and UTF-8 and UTF-16 comparison. Each delegate checks
 * the function's runtime type and forwards the native arguments plus the stored connection.
 * Holding the delegates in fields keeps them referenced for as long as the binding is. Dispose
 * drops every reference and disposes the function only if the binding was created with ownsHandle.
 */
using System;

namespace Devart.Data.SQLite
{
  internal class NativeCallbackBinding : IDisposable
  {
    #region Fields

    private SQLiteConnection _connection;
    private FunctionBase _function;
    private NativeScalarCallback _readDelegate;
    private NativeScalarCallback _writeDelegate;
    private NativeFinalCallback _closeDelegate;
    private NativeDestroyCallback _readRowsDelegate;
    private NativeDestroyCallback _writeRowsDelegate;
    private bool _ownsHandle;

    #endregion Fields

    public NativeCallbackBinding(SQLiteConnection connection, FunctionBase function, bool ownsHandle = false)
    {
      _connection = connection;
      _function = function;
      _ownsHandle = ownsHandle;
      // Each delegate is created once here, so every read of a delegate property returns the same
      // instance until Dispose.
      _readDelegate = new NativeScalarCallback(InvokeScalar);
      _writeDelegate = new NativeScalarCallback(InvokeStep);
      _closeDelegate = new NativeFinalCallback(InvokeFinal);
      // The fields named ReadRows and WriteRows hold the UTF-8 and UTF-16 comparers, even though
      // their type is NativeDestroyCallback.
      _readRowsDelegate = new NativeDestroyCallback(CompareUtf8);
      _writeRowsDelegate = new NativeDestroyCallback(CompareUtf16);
    }

    public bool OwnsHandle
    {
      get { return _ownsHandle; }
    }

    public FunctionBase Handle
    {
      get { return _function; }
    }

    public NativeScalarCallback ReadDelegate
    {
      get { return _readDelegate; }
    }

    public NativeScalarCallback WriteDelegate
    {
      get { return _writeDelegate; }
    }

    public NativeFinalCallback CloseDelegate
    {
      get { return _closeDelegate; }
    }

    public NativeDestroyCallback ReadRowsDelegate
    {
      get { return _readRowsDelegate; }
    }

    public NativeDestroyCallback WriteRowsDelegate
    {
      get { return _writeRowsDelegate; }
    }

    private void InvokeScalar(IntPtr context, int argumentCount, IntPtr arguments)
    {
      // A function of any other type is ignored, so a scalar call on an aggregate does nothing and
      // returns normally.
      if (_function is SQLiteScalarFunctionBase)
        ((SQLiteScalarFunctionBase)_function).Invoke(_connection, context, argumentCount, arguments);
    }

    private void InvokeStep(IntPtr context, int argumentCount, IntPtr arguments)
    {
      // Step and Final do nothing unless the function is an AggregateFunction2.
      if (_function is AggregateFunction2)
        ((AggregateFunction2)_function).Step(_connection, context, argumentCount, arguments);
    }

    private void InvokeFinal(IntPtr context)
    {
      if (_function is AggregateFunction2)
        ((AggregateFunction2)_function).Final(_connection, context);
    }

    private int CompareUtf8(IntPtr userData, int length1, IntPtr string1, int length2, IntPtr string2)
    {
      if (_function is SQLiteCollation)
        return ((SQLiteCollation)_function).CompareUtf8(userData, length1, string1, length2, string2, _connection);
      // A comparison must return a value, so a non-collation function throws here instead of being
      // skipped like the scalar and aggregate cases.
      throw new InvalidOperationException();
    }

    private int CompareUtf16(IntPtr userData, int length1, IntPtr string1, int length2, IntPtr string2)
    {
      if (_function is SQLiteCollation)
        return ((SQLiteCollation)_function).CompareUtf16(userData, length1, string1, length2, string2, _connection);
      throw new InvalidOperationException();
    }

    public void Dispose()
    {
      _connection = null;
      // The function is disposed only when the binding owns it, and only once.
      if (_ownsHandle && _function != null)
        _function.Dispose();
      // After Dispose the function and the delegate properties are null, so native code must have
      // been given the delegates beforehand.
      _function = null;
      _readDelegate = null;
      _writeDelegate = null;
      _closeDelegate = null;
      _readRowsDelegate = null;
      _writeRowsDelegate = null;
    }
  }
}
