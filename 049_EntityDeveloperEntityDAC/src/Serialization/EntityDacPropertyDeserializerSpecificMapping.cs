/*
 * Holds types used to read and write EntityDAC model files. One is a holder that pairs an owner
 * class and a property name with a path list and a column object, both filled later through their
 * getters. Another is an exception for model parse errors. The last is a settings serializer that
 * stores two nullable-type generation options as XML attributes: it writes each one only when true
 * and reads back only the attributes that are present.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.EntityDAC;
using EntityDeveloper.Serialization;

namespace EntityDeveloper.EntityDAC.Serialization{
  public class EntityDacPropertyDeserializerSpecificMapping
  {
    private string property;
    private List<string> propertyPath;
    private Class owner;
    private EntityMappingColumnObject column;

    /// <summary>
    /// The path starts empty and the column starts as a fresh object; there are no setters, so
    /// callers fill both through the getters.
    /// </summary>
    public EntityDacPropertyDeserializerSpecificMapping(Class owner, string property)
    {
      this.owner = owner;
      this.property = property;
      this.propertyPath = new List<string>();
      this.column = new EntityMappingColumnObject();
    }

    public Class Owner
    {
      get { return owner; }
    }

    public string Property
    {
      get { return property; }
    }

    public List<string> PropertyPath
    {
      get { return propertyPath; }
    }

    public EntityMappingColumnObject Column
    {
      get { return column; }
    }
    
  }
  
  /// <summary>
  /// Error in parsing a model file
  /// </summary>
  public class ParseModelException : ParseException
  {
    private ParseModelException()
      : base()
    {
    }

    public ParseModelException(string errorText)
			: base(errorText)
		{
		}

    public ParseModelException(string errorText, Exception innerException)
      : base(errorText, innerException)
    {
    }

  }

  class EntityDacModelSettingsSerializer : EntityDeveloper.Serialization.ModelSettingsSerializer
  {
    public EntityDacModelSettingsSerializer(EntityContextModel model):
      base(model)
    {
    }
    
    #region Save

    /// <summary>
    /// Only true values are written, and Boolean.ToString gives "True"; a false option leaves no
    /// attribute.
    /// </summary>
    protected override void WriteAdditionalGenerationOptions(System.Xml.XmlTextWriter writer)
    {
      if (Model.Settings.AllowNullableStringTypes)
        writer.WriteAttributeString("AllowNullableStringTypes", Model.Settings.AllowNullableStringTypes.ToString());

      if (Model.Settings.AllowNullableBytesTypes)
        writer.WriteAttributeString("AllowNullableBytesTypes", Model.Settings.AllowNullableBytesTypes.ToString());
    }

    #endregion Save

    #region Open

    /// <summary>
    /// An absent attribute leaves the current setting untouched, which matches how a false value
    /// was saved. Boolean.Parse ignores case but throws FormatException on any other text.
    /// </summary>
    protected override void ReadAdditionalGenerationOptions(System.Xml.XmlTextReader reader)
    {
      string attrValue;

      attrValue = reader.GetAttribute("AllowNullableStringTypes");
      if (attrValue != null)
        Model.Settings.AllowNullableStringTypes = Boolean.Parse(attrValue);

      attrValue = reader.GetAttribute("AllowNullableBytesTypes");
      if (attrValue != null)
        Model.Settings.AllowNullableBytesTypes = Boolean.Parse(attrValue);
    }

    #endregion Open

    #region Properties

    /// <summary>
    /// Hides the base Model with the EntityDAC type; the constructor accepts only
    /// EntityContextModel, so the cast holds for models set through it.
    /// </summary>
    public new EntityContextModel Model
    {
      get { return (EntityContextModel)base.Model; }
    }

    #endregion Properties
  }

}
