/*
 * Names a value passed to a template along with the type used to declare it. The writers emit a
 * public field from Name and TypeName, and the compiler references TypeAssembly.
 */
namespace EntityDeveloper.TemplateEngine
{
  public class TemplateParameter
  {
    private string name;
    private object value;
    private string typeName;
    private string typeAssembly;

    public TemplateParameter(string name, object value)
    {
      this.name = name;
      this.value = value;
      // A null value leaves TypeName and TypeAssembly null. Otherwise both come from the value's
      // runtime type; for example, "abc" gives System.String and the location of the core library.
      if (value != null)
      {
        this.typeName = value.GetType().FullName;
        this.typeAssembly = value.GetType().Assembly.Location;
      }
    }

    public TemplateParameter(string name, object value, string typeName, string typeAssembly)
    {
      this.name = name;
      this.value = value;
      this.typeName = typeName;
      this.typeAssembly = typeAssembly;
    }

    public string Name
    {
      get
      {
        return name;
      }
      set
      {
        name = value;
      }
    }

    public object Value
    {
      get
      {
        return this.value;
      }
      set
      {
        this.value = value;
      }
    }

    public string TypeName
    {
      get
      {
        return typeName;
      }
      set
      {
        typeName = value;
      }
    }

    public string TypeAssembly
    {
      get
      {
        return typeAssembly;
      }
      set
      {
        typeAssembly = value;
      }
    }
  }
}
