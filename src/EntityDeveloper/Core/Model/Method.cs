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
    [DataMember] private readonly Devart.ObjectModel.ObservableCollection<MethodParameter> parameters = new Devart.ObjectModel.ObservableCollection<MethodParameter>();
    private MethodResultTypeMapping resultTypeMapping;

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
