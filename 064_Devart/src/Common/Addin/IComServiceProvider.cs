/*
 * COM interop declaration based on IUnknown: QueryService takes a service GUID and an interface
 * GUID by reference and returns the object marshaled as IUnknown.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.Common.Addin
{
    [ComImport]
    [Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IComServiceProvider
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object QueryService(
          ref Guid guidService, 
          ref Guid riid
        );
    }
}
