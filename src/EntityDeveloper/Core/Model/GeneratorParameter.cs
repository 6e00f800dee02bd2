namespace EntityDeveloper
{
  // One name/value parameter of an id generator, as the parameters editor shows it.
  public class GeneratorParameter
  {
    public GeneratorParameter()
      : this("parameter", string.Empty)
    {
    }

    public GeneratorParameter(string name, string value)
    {
      Name = name;
      Value = value;
    }

    public string Name { get; set; }
    public string Value { get; set; }

    public override string ToString()
    {
      return Name;
    }
  }
}
