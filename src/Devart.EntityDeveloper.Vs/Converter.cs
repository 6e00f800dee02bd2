using System;
using System.Diagnostics;

namespace Devart.Common.Design
{
  // Values Visual Studio hands out in its own encodings.
  internal static class Converter
  {
    // A project's TargetFramework property packs the framework's version one part a byte (0x00040601: 4.6.1),
    // high byte first.
    public static Version GetTargetFramework(int code)
    {
      return new Version((code >> 24) & 0xFF, (code >> 16) & 0xFF, (code >> 8) & 0xFF, code & 0xFF);
    }

    // The Visual Studio this code runs in, by the major version of its program; Unknown outside it.
    public static VsVersion GetCurrentVersion()
    {
      ProcessModule module = Process.GetCurrentProcess().MainModule;
      if (module == null || !string.Equals(System.IO.Path.GetFileNameWithoutExtension(module.FileName), "devenv", StringComparison.OrdinalIgnoreCase))
        return VsVersion.Unknown;
      switch (module.FileVersionInfo.ProductMajorPart)
      {
        case 9: return VsVersion.Vs2008;
        case 10: return VsVersion.Vs2010;
        case 11: return VsVersion.Vs2012;
        case 12: return VsVersion.Vs2013;
        case 14: return VsVersion.Vs2015;
        case 15: return VsVersion.v15;
        case 16: return VsVersion.v16;
        case 17: return VsVersion.v17;
        default: return VsVersion.Unknown;
      }
    }
  }
}
