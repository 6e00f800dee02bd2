/*
 * Swaps a description key for a localized string from an embedded resource table on first read.
 * The first constructed attribute loads the resource manager once for all instances, and the
 * Description getter replaces the key with the looked-up text on its first call, keeping the key
 * when no entry matches.
 */
using System;
using System.Text;
using System.Reflection;
using System.Resources;
using System.ComponentModel;
using Devart.Common;

namespace Devart.Data.Sugar
{
  #region LocalizableAttributes

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Event)]
  internal class LocalizedDescriptionAttribute : DescriptionAttribute
  {
    private static bool initialized;
    private static ResourceManager resourceManager;
    private bool replaced;

    public LocalizedDescriptionAttribute(string description)
      : base(description)
    {
      if (!initialized)
      {
        Assembly assembly = Assembly.GetExecutingAssembly();
        // If the resource is not embedded, resourceManager stays null and Description returns the
        // key unchanged.
        if (assembly.GetManifestResourceInfo("Devart.Data.Sugar.Strings.resources") != null)
          resourceManager = new ResourceManager("Devart.Data.Sugar.Strings", assembly);

        initialized = true;
      }
    }

    public override string Description
    {
      get
      {
        if (!replaced)
        {
          // Set before the lookup, so a key with no resource entry is looked up only once.
          replaced = true;
          string value = null;
          if (value == null && resourceManager != null)
            value = resourceManager.GetString(base.Description);
          if (value != null)
            DescriptionValue = value;
        }

        return base.Description;
      }
    }
  }

  #endregion
}
