/*
 * Immutable pair of a name and a flag marking it as required.
 */
using Devart.Data.Expressions;

namespace Devart.Data.QuickBooks {
  internal struct NameFlag {
    public readonly string Name;

    public readonly bool Required;

    internal NameFlag(string name, bool required) {
      Name = name;
      Required = required;
    }
  }
}
