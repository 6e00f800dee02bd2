/*
 * Provides a DescriptionAttribute whose constructor text serves as a key into the
 * Devart.Data.QuickBooks.Strings resources of the assembly holding this code. The first instance
 * built checks once, through static fields, whether that resource exists. Each instance then looks
 * its text up once, on first read of Description. When no resource or entry is found, the key text
 * itself is returned.
 */
using System;
using System.Resources;
using System.ComponentModel;

namespace Devart.Data.QuickBooks
{
  [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Property | global::System.AttributeTargets.Event)]
  internal class LocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute
  {
    private static bool initialized = false;
    private static ResourceManager resManager = null;

    public LocalizedDescriptionAttribute(string description)
      : base(description)
    {
      if (!initialized)
      {
        // GetExecutingAssembly returns the assembly containing this attribute, whatever the
        // variable name says.
        System.Reflection.Assembly entryAssembly = System.Reflection.Assembly.GetExecutingAssembly();
        if (entryAssembly.GetManifestResourceInfo("Devart.Data.QuickBooks.Strings.resources") != null)
        {
          resManager = new ResourceManager("Devart.Data.QuickBooks.Strings", entryAssembly);
        }
        initialized = true;
      }
    }

    private bool lookedUp;
    public override string Description
    {
      get
      {
        if (!lookedUp)
        {
          // Set before the lookup, so a lookup is tried at most once per instance, even if
          // GetString returns null.
          lookedUp = true;

          string description = null;

          if (description == null && resManager != null)
          {
            description = resManager.GetString(base.Description);
          }

          // Replacing DescriptionValue makes base.Description return the resolved text on this and
          // later reads.
          if (description != null)
            DescriptionValue = description;
        }

        return base.Description;
      }
    }
  }
}
