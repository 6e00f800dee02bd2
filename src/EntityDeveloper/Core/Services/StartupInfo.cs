using System;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace EntityDeveloper
{
  // How the designer was started: inside the IDE or on its own, in a console tool or with a UI,
  // and facts about the process that the start fixes.
  public static class StartupInfo
  {
    private static bool? isConsole;

    public static bool IsUnderVs { get; private set; }

    public static bool IsWebProject { get; set; }

    public static bool Is64Bit
    {
      get { return Environment.Is64BitProcess; }
    }

    // A console tool runs from an entry assembly whose image is marked for the console subsystem.
    public static bool IsConsole
    {
      get
      {
        if (isConsole == null)
          isConsole = GetIsConsole();
        return isConsole.Value;
      }
    }

    public static void SetStartupInfo(bool isUnderVs)
    {
      IsUnderVs = isUnderVs;
    }

    public static bool IsLargeFonts()
    {
      using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
        return graphics.DpiX > 96;
    }

    // A reference is a file path or an assembly name; null when it can't be loaded.
    public static Assembly TryLoadAssembly(string reference)
    {
      if (string.IsNullOrEmpty(reference))
        return null;
      try
      {
        if (Path.HasExtension(reference) && File.Exists(reference))
          return Assembly.LoadFrom(reference);
        return Assembly.Load(reference);
      }
      catch (Exception)
      {
        string local = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, reference.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? reference : reference + ".dll");
        try
        {
          return File.Exists(local) ? Assembly.LoadFrom(local) : null;
        }
        catch (Exception)
        {
          return null;
        }
      }
    }

    private static bool GetIsConsole()
    {
      Assembly entry = Assembly.GetEntryAssembly();
      if (entry == null || string.IsNullOrEmpty(entry.Location))
        return false;
      using (BinaryReader reader = new BinaryReader(File.OpenRead(entry.Location)))
      {
        reader.BaseStream.Position = 0x3C;
        reader.BaseStream.Position = reader.ReadInt32() + 0x5C;
        return reader.ReadUInt16() == 3; // IMAGE_SUBSYSTEM_WINDOWS_CUI
      }
    }
  }
}
