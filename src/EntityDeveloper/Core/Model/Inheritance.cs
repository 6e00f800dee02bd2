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

    [DataMember] private InheritanceType type;

    // Display texts of the inheritance kinds, indexed by InheritanceType (TPH, TPT, TPC).
    public static readonly string[] TypeDescriptions = new string[]
    {
      "Table Per Hierarchy",
      "Table Per Type",
      "Table Per Concrete Type"
    };

    // How the hierarchy is stored; kept on the derived class as well, whose InheritanceType the
    // mapping services read.
    public InheritanceType Type
    {
      get { return derivedClass != null ? derivedClass.InheritanceType : type; }
      set
      {
        if (Type != value)
        {
          SendPropertyChanging("Type");
          type = value;
          if (derivedClass != null)
            derivedClass.InheritanceType = value;
          SendPropertyChanged("Type");
        }
      }
    }

    // Throws when the inheritance can't join model as it is (the first of its errors).
    public virtual void CheckAddInheritance(ContextModel model)
    {
      List<string> errors = CheckInheritance(false);
      if (errors.Count > 0)
        throw new EDApplicationException(errors[0]);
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
