using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // A base/derived link between two classes.
  [DataContract(IsReference = true)]
  public abstract class Inheritance : AttributedModelObject
  {
    [DataMember] protected Class baseClass;
    [DataMember] protected Class derivedClass;

    [Browsable(false)]
    public Class BaseClass
    {
      get { return baseClass; }
      set
      {
        if (baseClass != value)
        {
          SendPropertyChanging("BaseClass");
          baseClass = value;
          SendPropertyChanged("BaseClass");
        }
      }
    }

    [Browsable(false)]
    public Class DerivedClass
    {
      get { return derivedClass; }
      set
      {
        if (derivedClass != value)
        {
          SendPropertyChanging("DerivedClass");
          derivedClass = value;
          SendPropertyChanged("DerivedClass");
        }
      }
    }

    public virtual List<string> CheckInheritance(bool validator)
    {
      List<string> result = new List<string>();
      if (baseClass == null || derivedClass == null)
        result.Add("Inheritance must have both the base and the derived class set.");
      else if (baseClass == derivedClass)
        result.Add(string.Format("Class '{0}' cannot inherit from itself.", baseClass.Name));
      else
        for (Class cls = baseClass; cls != null; cls = cls.BaseClass)
          if (cls == derivedClass)
          {
            result.Add(string.Format("Inheritance between '{0}' and '{1}' makes a cycle.", baseClass.Name, derivedClass.Name));
            break;
          }
      return result;
    }

    public virtual List<string> GetWarnings()
    {
      return new List<string>();
    }
  }
}
