using System;

namespace EntityDeveloper
{
  // The text of a method parameter's direction in the ORMs' model files: "In", "Out", "InOut".
  public static class ParameterDirectionConverter
  {
    // The texts in the order of the directions (Input, Output, InputOutput), for choosing one.
    public static readonly string[] Strings = { "In", "Out", "InOut" };

    public static string ToString(ParameterDirection direction)
    {
      switch (direction)
      {
        case ParameterDirection.Output: return "Out";
        case ParameterDirection.InputOutput: return "InOut";
        default: return "In";
      }
    }

    // Also takes the enum's own names; anything else is an error in the file.
    public static ParameterDirection Parse(string text)
    {
      switch (text)
      {
        case "In": return ParameterDirection.Input;
        case "Out": return ParameterDirection.Output;
        case "InOut": return ParameterDirection.InputOutput;
        default: return (ParameterDirection)Enum.Parse(typeof(ParameterDirection), text);
      }
    }
  }
}
