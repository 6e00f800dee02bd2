/*
 * Kinds of host application, with None as the zero default.
 */
namespace Devart.Common.Entity
{
  internal enum RunningApplication
  {
    None,
    User,
    Untrusted,
    VisualStudio,
    EdmGen,
    Migrate,
    DotNet,
    DotNetEF,
    DotNetEF6
  }
}
