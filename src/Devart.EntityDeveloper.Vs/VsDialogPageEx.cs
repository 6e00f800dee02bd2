using System;
using Microsoft.VisualStudio.Shell;

namespace Devart.EntityDeveloper.Vs
{
  // Names the option group of the designer (its name and Guid) that an options page of Visual Studio shows.
  [AttributeUsage(AttributeTargets.Class, Inherited = false)]
  public sealed class FormattingGroupAttribute : Attribute
  {
    public FormattingGroupAttribute(string name, string guid)
    {
      Name = name;
      Guid = new Guid(guid);
    }

    public string Name { get; private set; }
    public Guid Guid { get; private set; }
  }

  // An options page of Visual Studio for one option group of the designer.
  public class VsDialogPageEx : DialogPage
  {
  }
}
