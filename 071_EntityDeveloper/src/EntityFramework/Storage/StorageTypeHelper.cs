/*
 * Property-grid support for storage functions, their parameters and storage columns.
 * StorageReturnTypeConveror shows an empty return type as "(None)" or "(Table-Valued)" and lists
 * EDM primitive type names. The two selector editors fill a drop-down with the manifest provider's
 * primitive types, sorted by name, and preselect the current one, while the paired data type
 * converters report no conversion in either direction. The column converters allow editing only
 * when every selected object is a column whose matching CanBeEdit flag is set, and the Int32 ones
 * store empty text as -1 and show any negative number as empty text. Each NeedConvert helper
 * accepts one object or an enumerable multi-selection and returns false as soon as an item of
 * another type appears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;

namespace EntityDeveloper.EntityFramework.Storage
{
  #region class StorageReturnTypeConveror : StringConverter

  /// <summary>
  /// Treats the empty string as "no return type" and shows it as a placeholder; ConvertFrom maps
  /// the placeholder back, so a round trip stores an empty string.
  /// </summary>
  class StorageReturnTypeConveror : StringConverter
  {

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // Choosing "(None)" stores string.Empty; any other text goes to StringConverter.
      if (Equals(value, "(None)"))
        return string.Empty;
      return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// A non-string value, null or "" shows a placeholder; other strings come back unchanged,
    /// whatever destinationType is. For example, a composable function with two result columns, in
    /// a model set to Version5 or later, shows "(Table-Valued)"; the same function with no result
    /// columns shows "(None)".
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      var strValue = value as string;
      if (strValue == null || strValue == string.Empty)
      {
        if (context != null)
        {
          var function = context.Instance as StorageFunction;
          if (function != null && function.IsComposable && function.ResultColumns.Count > 0 && function.StorageModel.EntityContextModel.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version5) 
            return "(Table-Valued)";
        }
        return "(None)";
      }
      return value;
    }

    /// <summary>
    /// Returns false when any selected object is not a StorageFunction, or when any function is
    /// composable with result columns under Version5 or later, the case ConvertTo shows as
    /// "(Table-Valued)". An enumerable with no items yields true.
    /// </summary>
    private bool NeedConvert(object instance)
    {

      List<StorageFunction> functionList = new List<StorageFunction>();

      if (instance is StorageFunction)
        functionList.Add((StorageFunction)instance);
      else if (instance is System.Collections.IEnumerable)
      {
        foreach (var o in (System.Collections.IEnumerable)instance)
        {
          if (o is StorageFunction)
            functionList.Add((StorageFunction)o);
          else
            return false;
        }
      }
      else
        return false;

      foreach (var storageFunction in functionList)
      {
        if (storageFunction.IsComposable && storageFunction.ResultColumns.Count > 0 && storageFunction.StorageModel.EntityContextModel.Settings.EntityFrameworkVersion >= EntityFrameworkVersion.Version5)
          return false;
      }

      return true;
    }

    /// <summary>
    /// Text input is accepted only when NeedConvert passes; a null context refuses it.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return context != null && NeedConvert(context.Instance);
    }

    /// <summary>
    /// The list of standard values is offered under the same rule as text input.
    /// </summary>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return NeedConvert(context.Instance);
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      List<string> l = new List<string>();
      // Under a multi-selection the first selected StorageFunction supplies the list.
      StorageFunction f = context.Instance as StorageFunction ?? ((System.Collections.IEnumerable)context.Instance).OfType<StorageFunction>().First();

      // A function that is neither composable nor concealed can only have "(None)". Otherwise the
      // list holds every primitive type of the manifest provider, sorted by name, and stays empty
      // when the model or provider is missing.
      if (!f.IsComposable && !f.IsConcealedFunction)
        l.Add("(None)");
      else if (f.StorageModel != null && f.StorageModel.EntityContextModel != null)
      {
        {
          var returnType = f.ReturnType;

          if (f.StorageModel.EntityContextModel.ManifestProvider != null)
          {
            foreach (var type in f.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes.OrderBy(o => o.Name))
              l.Add(type.Name);
          }
        }
      }
      return new StandardValuesCollection(l);
    }

  }

  #endregion

  #region class StorageParameterDataTypeEditor : ObjectSelectorEditor

  /// <summary>
  /// Replaces the selector's default content with the model's EDM primitive type names, sorted by
  /// name, for a StorageParameter's type.
  /// </summary>
  class StorageParameterDataTypeEditor : ObjectSelectorEditor
  {

    protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
    {
      base.FillTreeWithData(selector, context, provider);

      StorageParameter param = (StorageParameter)context.Instance;

      // Clears whatever the base call added, so only the primitive types remain.
      selector.Clear();
      if (param.Function != null && param.Function.StorageModel != null && param.Function.StorageModel.EntityContextModel != null)
      {
        SelectorNode selectedNode = null;
        string paramType = param.Type;
        if (param.Function.StorageModel.EntityContextModel.ManifestProvider != null)
        {
          foreach (var type in param.Function.StorageModel.EntityContextModel.ManifestProvider.EdmPrimitiveTypes.OrderBy(o => o.Name))
          {
            // Matching ignores case through ToLower, so a parameter type "INT32" preselects the
            // node "Int32". With no match SelectedNode is set to null and nothing is preselected.
            if (paramType.ToLower() == type.Name.ToLower())
              selectedNode = selector.AddNode(type.Name, type.Name, null);
            else
              selector.AddNode(type.Name, type.Name, null);
          }

          selector.SelectedNode = selectedNode;
        }
      }
    }

    /// <summary>
    /// Lets the user resize the drop-down that holds the type list.
    /// </summary>
    public override bool IsDropDownResizable
    {
      get
      {
        return true;
      }
    }

  }

  #endregion

  #region class StorageParameterDataTypeConverter : TypeConverter

  /// <summary>
  /// Reports no conversion from or to any type, so the parameter's data type is not edited as text.
  /// </summary>
  class StorageParameterDataTypeConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
     return false;
    }
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return false;
    }
  }

  #endregion

}

namespace EntityDeveloper.EntityFramework.Storage
{

  /// <summary>
  /// Builds the same primitive-type list as the parameter editor, for a storage column, reaching
  /// the context model through the column's parent storage model.
  /// </summary>
  class EntityStorageColumnBaseDataTypeEditor : ObjectSelectorEditor
  {

    protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
    {
      base.FillTreeWithData(selector, context, provider);

      EntityStorageColumnBase param = (EntityStorageColumnBase)context.Instance;

      selector.Clear();
      // Casting through object allows the conversion whatever the declared type of StorageModel,
      // and it throws InvalidCastException at run time when the object is not an
      // EntityStorageModel.
      if (param.Parent != null && param.Parent.StorageModel != null && ((EntityStorageModel)(object)param.Parent.StorageModel).EntityContextModel != null)
      {
        SelectorNode selectedNode = null;
        // A null DataType is compared as the empty string, so ToLower below is not called on null.
        string paramType = param.DataType != null ? param.DataType : string.Empty;
        if (((EntityStorageModel)(object)param.Parent.StorageModel).EntityContextModel.ManifestProvider != null)
        {
          foreach (var type in ((EntityStorageModel)(object)param.Parent.StorageModel).EntityContextModel.ManifestProvider.EdmPrimitiveTypes.OrderBy(o => o.Name))
          {
            if (paramType.ToLower() == type.Name.ToLower())
              selectedNode = selector.AddNode(type.Name, type.Name, null);
            else
              selector.AddNode(type.Name, type.Name, null);
          }

          // Stays null when no type name matched the column's data type.
          selector.SelectedNode = selectedNode;
        }
      }
    }

    /// <summary>
    /// Lets the user resize the drop-down that holds the type list.
    /// </summary>
    public override bool IsDropDownResizable
    {
      get
      {
        return true;
      }
    }

  }

  /// <summary>
  /// Like the parameter converter, it reports no conversion either way, so a column's data type is
  /// not edited as text.
  /// </summary>
  class EntityStorageColumnBaseDataTypeConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return false;
    }
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return false;
    }
  }

  /// <summary>
  /// Maps the column's scale between -1 and empty text: -1 or any other negative value shows as "",
  /// and clearing the text stores -1.
  /// </summary>
  class EntityStorageColumnBaseScaleConverter : Int32Converter
  {

    /// <summary>
    /// True only when the selection consists solely of columns and each has ScaleCanBeEdit set; an
    /// empty enumerable yields true.
    /// </summary>
    private bool NeedConvert(object instance)
    {

      List<EntityStorageColumnBase> l = new List<EntityStorageColumnBase>();

      if (instance is EntityStorageColumnBase)
        l.Add((EntityStorageColumnBase)instance);
      else if (instance is System.Collections.IEnumerable)
      {
        foreach (var o in (System.Collections.IEnumerable)instance)
        {
          if (o is EntityStorageColumnBase)
            l.Add((EntityStorageColumnBase)o);
          else
            return false;
        }
      }
      else
        return false;

      foreach (var f in l)
      {
        if (!f.ScaleCanBeEdit)
          return false;
      }

      return true;
    }

    /// <summary>
    /// A null context or a failed check refuses text input for the scale.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return context != null && NeedConvert(context.Instance);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // Null or empty text becomes -1; other text is parsed by Int32Converter, so "4" gives 4.
      if (value == null || (value is string && value.Equals(String.Empty)))
        return -1;
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        // Only display as a string is special-cased: a value below 0, such as -1, shows as a blank
        // cell, while 0 still shows as "0".
        if (value != null && (int)value < 0)
        {
          return string.Empty;
        }
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }

  }

  /// <summary>
  /// Uses the same -1 and empty-text mapping as the scale converter, with editing gated by
  /// PrecisionCanBeEdit on every selected column.
  /// </summary>
  class EntityStorageColumnBasePrecisionConverter : Int32Converter
  {

    private bool NeedConvert(object instance)
    {

      List<EntityStorageColumnBase> l = new List<EntityStorageColumnBase>();

      if (instance is EntityStorageColumnBase)
        l.Add((EntityStorageColumnBase)instance);
      else if (instance is System.Collections.IEnumerable)
      {
        foreach (var o in (System.Collections.IEnumerable)instance)
        {
          if (o is EntityStorageColumnBase)
            l.Add((EntityStorageColumnBase)o);
          else
            return false;
        }
      }
      else
        return false;

      foreach (var f in l)
      {
        if (!f.PrecisionCanBeEdit)
          return false;
      }

      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return context != null && NeedConvert(context.Instance);
    }

    /// <summary>
    /// Null or empty text becomes -1, the value shown as blank by ConvertTo.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value == null || (value is string && value.Equals(String.Empty)))
        return -1;
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        if (value != null && (int)value < 0)
        {
          return string.Empty;
        }
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }

  }

  /// <summary>
  /// Uses the same mapping for maximum length: a stored -1 appears blank, and entering "" stores
  /// -1. Editing is gated by MaxLengthCanBeEdit.
  /// </summary>
  class EntityStorageColumnBaseMaxLengthConverter : Int32Converter
  {

    private bool NeedConvert(object instance)
    {

      List<EntityStorageColumnBase> l = new List<EntityStorageColumnBase>();

      if (instance is EntityStorageColumnBase)
        l.Add((EntityStorageColumnBase)instance);
      else if (instance is System.Collections.IEnumerable)
      {
        foreach (var o in (System.Collections.IEnumerable)instance)
        {
          if (o is EntityStorageColumnBase)
            l.Add((EntityStorageColumnBase)o);
          else
            return false;
        }
      }
      else
        return false;

      foreach (var f in l)
      {
        if (!f.MaxLengthCanBeEdit)
          return false;
      }

      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return context != null && NeedConvert(context.Instance);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value == null || (value is string && value.Equals(String.Empty)))
        return -1;
      return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Negative values show as empty text; others are formatted by Int32Converter.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        if (value != null && (int)value < 0)
        {
          return string.Empty;
        }
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }

  }

  /// <summary>
  /// Allows the true/false value for fixed length to be set only when every selected column has
  /// FixedLengthCanBeEdit set.
  /// </summary>
  class EntityStorageColumnBaseFixedLengthConverter : BooleanConverter
  {

    private bool NeedConvert(object instance)
    {

      List<EntityStorageColumnBase> l = new List<EntityStorageColumnBase>();

      if (instance is EntityStorageColumnBase)
        l.Add((EntityStorageColumnBase)instance);
      else if (instance is System.Collections.IEnumerable)
      {
        foreach (var o in (System.Collections.IEnumerable)instance)
        {
          if (o is EntityStorageColumnBase)
            l.Add((EntityStorageColumnBase)o);
          else
            return false;
        }
      }
      else
        return false;

      foreach (var f in l)
      {
        if (!f.FixedLengthCanBeEdit)
          return false;
      }

      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return context != null && NeedConvert(context.Instance);
    }

    /// <summary>
    /// When NeedConvert fails, no standard true/false list is offered.
    /// </summary>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return NeedConvert(context.Instance);
    }

  }

  /// <summary>
  /// Uses the same gating for the Unicode flag, through UnicodeCanBeEdit on every selected column.
  /// </summary>
  class EntityStorageColumnBaseUnicodeConverter : BooleanConverter
  {

    private bool NeedConvert(object instance)
    {

      List<EntityStorageColumnBase> l = new List<EntityStorageColumnBase>();

      if (instance is EntityStorageColumnBase)
        l.Add((EntityStorageColumnBase)instance);
      else if (instance is System.Collections.IEnumerable)
      {
        foreach (var o in (System.Collections.IEnumerable)instance)
        {
          if (o is EntityStorageColumnBase)
            l.Add((EntityStorageColumnBase)o);
          else
            return false;
        }
      }
      else
        return false;

      foreach (var f in l)
      {
        if (!f.UnicodeCanBeEdit)
          return false;
      }

      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return context != null && NeedConvert(context.Instance);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return NeedConvert(context.Instance);
    }

  }

  /// <summary>
  /// Collation stays free text; only whether it can be typed depends on CollationCanBeEdit being
  /// set on every selected column.
  /// </summary>
  class EntityStorageColumnBaseCollationConverter : StringConverter
  {

    private bool NeedConvert(object instance)
    {

      List<EntityStorageColumnBase> l = new List<EntityStorageColumnBase>();

      if (instance is EntityStorageColumnBase)
        l.Add((EntityStorageColumnBase)instance);
      else if (instance is System.Collections.IEnumerable)
      {
        foreach (var o in (System.Collections.IEnumerable)instance)
        {
          if (o is EntityStorageColumnBase)
            l.Add((EntityStorageColumnBase)o);
          else
            return false;
        }
      }
      else
        return false;

      foreach (var f in l)
      {
        if (!f.CollationCanBeEdit)
          return false;
      }

      return true;
    }

    /// <summary>
    /// A null context or any column that forbids collation edits refuses text input.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return context != null && NeedConvert(context.Instance);
    }

  }

}
