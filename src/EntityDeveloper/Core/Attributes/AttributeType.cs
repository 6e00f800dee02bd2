using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // An attribute class found in an attribute assembly: its public constructors and its writable
  // public properties.
  [DataContract(IsReference = true)]
  public class AttributeType
  {
    [DataMember] private readonly AttributeAssembly assembly;
    [DataMember] private string fullName;
    [DataMember] private readonly List<AttributeConstructor> constructors = new List<AttributeConstructor>();
    [DataMember] private readonly List<ObjectProperty> properties = new List<ObjectProperty>();

    public AttributeType(AttributeAssembly assembly, string fullName)
    {
      this.assembly = assembly;
      this.fullName = fullName;
      // With no AttributeUsage the attribute may go on any target. The Type constructor narrows
      // this when the attribute declares one.
      ValidOn = AttributeTargets.All;
    }

    public AttributeType(AttributeAssembly assembly, Type type)
      : this(assembly, type.FullName)
    {
      // With inherit set, a usage declared on a base attribute class also counts.
      AttributeUsageAttribute usage = (AttributeUsageAttribute)Attribute.GetCustomAttribute(type, typeof(AttributeUsageAttribute), true);
      if (usage != null)
      {
        AllowMultiple = usage.AllowMultiple;
        ValidOn = usage.ValidOn;
      }
      foreach (ConstructorInfo info in type.GetConstructors())
      {
        // There is one entry per public constructor. Parameters keep their declared order, which
        // AttributeValue relies on for its value list.
        AttributeConstructor constructor = new AttributeConstructor(this);
        foreach (ParameterInfo parameter in info.GetParameters())
          constructor.ConstructorParameters.Add(new ObjectProperty(parameter.Name, parameter.ParameterType));
        constructors.Add(constructor);
      }
      // Only settable properties can be named in an attribute usage. Those declared by Attribute
      // itself are left out.
      foreach (PropertyInfo info in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        if (info.CanWrite && info.DeclaringType != typeof(Attribute))
          properties.Add(new ObjectProperty(info.Name, info.PropertyType));
    }

    public AttributeAssembly Assembly
    {
      get { return assembly; }
    }

    public string FullName
    {
      get { return fullName; }
    }

    // The namespace part of the full name; setting it moves the type to another namespace.
    public string Namespace
    {
      get
      {
        // No dot means no namespace: "Foo" gives "" here and "Foo" as Name.
        int dot = fullName.LastIndexOf('.');
        return dot >= 0 ? fullName.Substring(0, dot) : string.Empty;
      }
      // Name is read before fullName is replaced, so the short name survives: "A.B.Foo" set to "C"
      // gives "C.Foo", and null or "" gives "Foo".
      set { fullName = string.IsNullOrEmpty(value) ? Name : value + "." + Name; }
    }

    [DataMember]
    public bool AllowMultiple { get; set; }

    [DataMember]
    public AttributeTargets ValidOn { get; set; }

    public string Name
    {
      get
      {
        int dot = fullName.LastIndexOf('.');
        return dot >= 0 ? fullName.Substring(dot + 1) : fullName;
      }
    }

    public List<AttributeConstructor> Constructors
    {
      get { return constructors; }
    }

    public List<ObjectProperty> Properties
    {
      get { return properties; }
    }

    public override string ToString()
    {
      return fullName;
    }
  }
}
