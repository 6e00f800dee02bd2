using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // The model-layer half of ModelObjectBase (051 holds the naming half): identity, owning model,
  // validation state and documentation.
  [DataContract(IsReference = true)]
  public partial class ModelObjectBase : IValidable
  {
    [DataMember]
    private string guid = System.Guid.NewGuid().ToString();
    [DataMember]
    protected ContextModel contextModel;
    [DataMember]
    private Documentation documentation;
    private Validator validator;
    private bool isValid = true;
    [DataMember]
    private System.Collections.Generic.List<CustomAttribute> customAttributes;

    // The unknown XML attributes read with the object.
    [Browsable(false)]
    public System.Collections.Generic.List<CustomAttribute> CustomAttributes
    {
      get { return customAttributes ?? (customAttributes = new System.Collections.Generic.List<CustomAttribute>()); }
    }

    // The extended properties the model defines for this kind of object; null when it has none.
    public ExtendedObjectProperties GetExtendedProperties()
    {
      return Model != null ? Model.ExtendedPropertiesStorage.GetProperties(this) : null;
    }

    // The object's identity as text; it stays the same when the object is renamed or moved.
    [Browsable(false)]
    public string Guid
    {
      get { return guid; }
      set { guid = value; }
    }

    [Browsable(false)]
    public virtual ContextModel Model
    {
      get { return contextModel; }
      set { contextModel = value; }
    }

    // Renames the object without events or name checks.
    public void SetInternalName(string name)
    {
      InternalSetName = name;
    }

    // Joins the object to its model without any other change (used while a model is read).
    public void IntitializeModel(ContextModel model)
    {
      contextModel = model;
    }

    [Category("General")]
    [DisplayName("Documentation")]
    [Description("Documentation of the item.")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public virtual Documentation Documentation
    {
      get
      {
        if (documentation == null)
          documentation = new Documentation(this);
        return documentation;
      }
      set
      {
        if (documentation != value)
        {
          SendPropertyChanging("Documentation");
          documentation = value;
          SendPropertyChanged("Documentation");
        }
      }
    }

    [Browsable(false)]
    public Validator Validator
    {
      get
      {
        if (validator == null)
          validator = CreateValidator();
        return validator;
      }
      protected set { validator = value; }
    }

    protected virtual Validator CreateValidator()
    {
      return null;
    }

    // Throws when name can't be the name of this object.
    public virtual void ValidateName(string name)
    {
      if (string.IsNullOrEmpty(name))
        throw new EDApplicationException(string.Format(EmptyPropertyValueException, "Name"));
      if (!NamesValidator.IsValidIdentifier(name))
        throw new EDApplicationException(string.Format(InvalidPropertyValueException, "Name"));
    }

    [Browsable(false)]
    public bool IsValid
    {
      get { return isValid; }
    }

    public virtual void SetIsValid(bool value)
    {
      if (isValid != value)
      {
        isValid = value;
        SendPropertyChanged("IsValid");
      }
    }
  }
}
