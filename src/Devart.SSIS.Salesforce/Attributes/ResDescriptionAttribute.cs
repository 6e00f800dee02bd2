using System;
using System.ComponentModel;

namespace Devart.SSIS.Salesforce.Attributes
{
  // A property's description, named by its resource key; the key is shown where no text is stored for it.
  [AttributeUsage(AttributeTargets.All)]
  internal sealed class ResDescriptionAttribute : DescriptionAttribute
  {
    public ResDescriptionAttribute(string key)
      : base(key)
    {
    }
  }
}
