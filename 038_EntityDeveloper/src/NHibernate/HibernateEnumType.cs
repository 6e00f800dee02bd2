/*
 * Models an enum type in an NHibernate model. It adds an assembly name and resolves the namespace
 * and assembly against the model's defaults when they are left empty. Setting Name can also set
 * Namespace and Assembly, because the value is split into its parts first. FullName then combines
 * the name with the resolved namespace and assembly. IsEnumStringTypeNeeded scans the model's
 * classes and complex types for properties of this enum that are stored as strings.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace EntityDeveloper.NHibernate
{
  [DataContract(IsReference = true)]
  public class HibernateEnumType : EnumType, IHibernateClass, ICodeElement
  {
    public HibernateEnumType()
    { }

    protected override Validator CreateValidator()
    {
      return new NoOpValidator(this);
    }

    public override string Name
    {
      get
      {
        return base.Name;
      }
      set
      {
        if (value != base.Name)
        {

          string typeName;
          string modelNamespace;
          string assemblyName;

          // Splits the assigned value into type name, namespace and assembly. Only the type name
          // is stored as Name. The namespace or assembly overwrites the current one only when the
          // parsed part is non-empty, so a bare name keeps both.
          BaseClass.ParseClassName(value,
            out typeName,
            out modelNamespace,
            out assemblyName);
          base.Name = typeName;
          if (!string.IsNullOrEmpty(modelNamespace))
          {
            base.Namespace = modelNamespace;
          }
          if (!string.IsNullOrEmpty(assemblyName))
          {
            Assembly = assemblyName;
          }
        }
      }
    }


    [Description("Assembly that contains the enum type.")]
    [DisplayName("Assembly")]
    [Category("General")]
    public string Assembly
    {
      get
      {
        return assembly;
      }
      set
      {
        if (assembly != value)
        {
          this.SendPropertyChanging("Assembly");
          assembly = value;
          this.SendPropertyChanged("Assembly");
        }
      }
    }

    [Category("Code Generation")]
    [DisplayName("Modifier")]
    [Description("Specifies the visibility level of the enum type."), DefaultValue(ClassAccess.Public)]
    public new ClassAccess Access
    {
      get
      {
        return base.Access;
      }
      set
      {
        base.Access = value;
      }
    }

    [DataMember]
    private string assembly;

    [Browsable(false)]
    public string AssemblyUsed
    {
      get
      {
        // Falls back to the model's DefaultAssembly only when the own value is null or empty and a
        // model is attached. Otherwise it returns the own value, which may be empty.
        return string.IsNullOrEmpty(assembly)
          && this.Model != null ? ((HibernateContextModel)this.Model).DefaultAssembly : assembly;
      }
    }

    [Browsable(false)]
    public override string NamespaceUsed
    {
      get
      {
        // Resolved the same way as AssemblyUsed, using the model's DefaultNamespace.
        return string.IsNullOrEmpty(this.Namespace)
          && this.Model != null ? ((HibernateContextModel)this.Model).DefaultNamespace : this.Namespace;
      }
    }

    [Browsable(false)]
    public override string FullName
    {
      get
      {
        return BaseClass.GetFullName(this.Name, this.NamespaceUsed, this.AssemblyUsed);
      }
    }

    [Browsable(false)]
    public HibernateType HibernateUnderlyingDataType
    {
      // Maps the enum's underlying type to the matching Hibernate type, and GetEquivalentOrmType
      // returns the same value.
      get { return HibernateTypes.ToHibernateType(this.UnderlyingType); }
    }

    public override object GetEquivalentOrmType()
    {
      return HibernateUnderlyingDataType;
    }

    [Browsable(false)]
    public bool IsEnumStringTypeNeeded
    {
      // Returns true at the first property of this enum type whose storage mode is String. That
      // mode may be set on the property, or taken from the model's DefaultEnumStorageMode when the
      // property leaves it null. Returns false when there is no model or no such property. Each
      // matching property must be a HibernateProperty, or Cast throws.
      get
      {
        if (this.Model != null)
        {
          foreach (var cl in this.Model.Classes)
          {
            foreach (var prop in cl.Properties.Where(p => (p.IsEnumType && p.Type == this)).Cast<HibernateProperty>())
            {
              if (prop.EnumStorageMode != null)
              {
                if (prop.EnumStorageMode.Value == HibernateEnumStorageMode.String)
                {
                  return true;
                }
              }
              else if (((HibernateContextModel)this.Model).DefaultEnumStorageMode == HibernateEnumStorageMode.String)
              {
                return true;
              }
            }
          }

          // Complex types are checked the same way as classes.
          foreach (var cl in this.Model.ComplexTypes)
          {
            foreach (var prop in cl.Properties.Where(p => (p.IsEnumType && p.Type == this)).Cast<HibernateProperty>())
            {
              if (prop.EnumStorageMode != null)
              {
                if (prop.EnumStorageMode.Value == HibernateEnumStorageMode.String)
                {
                  return true;
                }
              }
              else if (((HibernateContextModel)this.Model).DefaultEnumStorageMode == HibernateEnumStorageMode.String)
              {
                return true;
              }
            }
          }
        }
        return false;
      }
    }

  }
}
