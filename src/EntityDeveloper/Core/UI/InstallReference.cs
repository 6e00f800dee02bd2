using System;
using System.Runtime.InteropServices;

namespace CrGacUtil
{
  // The reference an application keeps on an assembly it installs into the global assembly cache
  // (the native install reference structure: size, flags, scheme, identifier, data).
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
  internal class InstallReference
  {
    int cbSize;
    int flags;
    Guid guidScheme;
    [MarshalAs(UnmanagedType.LPWStr)] string identifier;
    [MarshalAs(UnmanagedType.LPWStr)] string description;

    public InstallReference(Guid guidScheme, string identifier, string description)
    {
      cbSize = 2 * IntPtr.Size + 16 + (identifier.Length + description.Length) * 2;
      this.guidScheme = guidScheme;
      this.identifier = identifier;
      this.description = description;
    }
  }
}
