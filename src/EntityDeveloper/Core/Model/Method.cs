using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // A method of the context: a stored procedure or function call with parameters and a result
  // type (a type name, a class or a complex type).
  [DataContract(IsReference = true)]
  public abstract class Method : AttributedModelObject
  {
    [DataMember] private object returnType;
    [DataMember] protected readonly Devart.ObjectModel.ObservableCollection<MethodParameter> parameters = new Devart.ObjectModel.ObservableCollection<MethodParameter>();
    private MethodResultTypeMapping resultTypeMapping;
    [DataMember] private MemberAccess access = MemberAccess.Public;
    [DataMember] private MethodType methodType = MethodType.Procedure;
    [DataMember] private MemberInheritanceModifier inheritanceModifier = MemberInheritanceModifier.None;

    private void Change<T>(ref T field, T value, string propertyName)
    {
      if (Equals(field, value))
        return;
      SendPropertyChanging(propertyName);
      field = value;
      SendPropertyChanged(propertyName);
    }

    [Category("Code Generation")]
    [DefaultValue(MemberAccess.Public)]
    public virtual MemberAccess Access
    {
      get { return access; }
      set { Change(ref access, value, "Access"); }
    }

    // What the method returns: nothing, a scalar, entities, several result sets and so on.
    [Category("General")]
    [DisplayName("Method Type")]
    public virtual MethodType MethodType
    {
      get { return methodType; }
      set { Change(ref methodType, value, "MethodType"); }
    }

    [Category("Code Generation")]
    [DisplayName("Inheritance Modifier")]
    public virtual MemberInheritanceModifier InheritanceModifier
    {
      get { return inheritanceModifier; }
      set { Change(ref inheritanceModifier, value, "InheritanceModifier"); }
    }

    // The name with the parameter types in order, e.g. "GetOrders(Int32, String)"; two methods
    // with the same signature clash in the generated code.
    [Browsable(false)]
    public string MethodSignature
    {
      get
      {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(Name).Append('(');
        for (int i = 0; i < parameters.Count; i++)
        {
          if (i > 0)
            sb.Append(", ");
          sb.Append(parameters[i].Type);
        }
        return sb.Append(')').ToString();
      }
    }

    [Category("General")]
    [DisplayName("Return Type")]
    public virtual object ReturnType
    {
      get { return returnType; }
      set
      {
        if (!Equals(returnType, value))
        {
          SendPropertyChanging("ReturnType");
          returnType = value;
          SendPropertyChanged("ReturnType");
        }
      }
    }

    [Browsable(false)]
    public Collection<MethodParameter> Parameters
    {
      get { return parameters; }
    }

    // Whether the model gives methods an extended property of this name.
    public bool IsPropertyExist(string name)
    {
      ExtendedObjectProperties extended = GetExtendedProperties();
      return extended != null && extended.FindProperty(name) != null;
    }

    // The value of an extended property of this name, else of the ordinary property of this name.
    public object GetProperty(string name)
    {
      ExtendedObjectProperties extended = GetExtendedProperties();
      ExtendedObjectProperty property = extended != null ? extended.FindProperty(name) : null;
      if (property != null)
        return property.GetValue(this);
      PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this)[name];
      return descriptor != null ? descriptor.GetValue(this) : null;
    }

    public void AddParameter(MethodParameter parameter)
    {
      parameter.Method = this;
      parameters.Add(parameter);
    }

    public void RemoveParameter(MethodParameter parameter)
    {
      if (parameters.Remove(parameter))
        RemovedParameter(parameter);
    }

    protected virtual void RemovedParameter(MethodParameter parameter)
    {
    }

    [Browsable(false)]
    public virtual bool IsResultTypeMappingDetailsEnabled
    {
      get { return ReturnType is BaseClass; }
    }

    [Browsable(false)]
    public MethodResultTypeMapping ResultTypeMapping
    {
      get
      {
        if (resultTypeMapping == null)
          resultTypeMapping = CreateMethodResultTypeMapping();
        return resultTypeMapping;
      }
    }

    public virtual MethodResultTypeMapping CreateMethodResultTypeMapping()
    {
      return new MethodResultTypeMapping(this);
    }
  }
}
