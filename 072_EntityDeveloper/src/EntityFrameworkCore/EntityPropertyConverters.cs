/*
 * Two property-grid converters that make editing depend on whether an EntityMethod has a stored
 * procedure. EmptyProcedureStringConverter accepts text only when the instance is an EntityMethod
 * with a null or empty Procedure and the base StringConverter agrees. ProcedureBooleanConverter
 * works the other way: it converts and offers standard values only when Procedure is non-empty,
 * and HasProcedure is virtual so subclasses can change that test.
 */
using System.ComponentModel;
using System.Diagnostics.Contracts;

namespace EntityDeveloper.EntityFrameworkCore
{
  #region Internal class EmptyProcedureStringConverter : StringConverter

  internal class EmptyProcedureStringConverter : StringConverter
  {
    public EmptyProcedureStringConverter()
    {
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
    {
      return context != null && context.Instance is EntityMethod && string.IsNullOrEmpty(((EntityMethod)context.Instance).Procedure) &&
        base.CanConvertFrom(context, sourceType);
    }
  }
  #endregion

  #region Internal class ProcedureBooleanConverter : BooleanConverter

  internal class ProcedureBooleanConverter : BooleanConverter
  {
    public ProcedureBooleanConverter()
      : base()
    {
    }

    protected virtual bool HasProcedure(EntityMethod method)
    {
      if (method != null && !string.IsNullOrEmpty(method.Procedure))
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
    {
      EntityMethod method = context != null ? context.Instance as EntityMethod : null;
      // The base converter is not consulted here; whether conversion is allowed depends only on
      // the procedure check.
      return context != null && HasProcedure(method);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      EntityMethod method = context != null ? context.Instance as EntityMethod : null;
      return HasProcedure(method);
    }
  }
  #endregion
}
