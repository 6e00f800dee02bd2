/*
 * Type converters for HibernateMethod properties that report conversion as possible only in
 * certain states of the method: one when no stored procedure is set, one when the return type is a
 * BaseClass, and a Boolean one when a procedure is set. CanConvertFrom gives false for a null
 * context or an instance that is not a HibernateMethod.
 */
using System;
using System.ComponentModel;
using EntityDeveloper.NHibernate;


namespace EntityDeveloper.NHibernate {
  #region EmptyProcedureStringConverter

  class EmptyProcedureStringConverter : StringConverter {

    public EmptyProcedureStringConverter() {
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      return context != null && context.Instance is HibernateMethod &&
        String.IsNullOrEmpty(((HibernateMethod)context.Instance).Procedure) && base.CanConvertFrom(context, sourceType);
    }
  }

  #endregion

  #region BaseClassReturnStringConverter

  class BaseClassReturnStringConverter : StringConverter {

    public BaseClassReturnStringConverter() {
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      return context != null && context.Instance is HibernateMethod &&
        ((HibernateMethod)context.Instance).ReturnType is BaseClass &&
        base.CanConvertFrom(context, sourceType);
    }

  }

  #endregion

  #region ProcedureBooleanConverter

  class ProcedureBooleanConverter : BooleanConverter {

    public ProcedureBooleanConverter() {
    }

    /// <summary>
    /// Virtual so a subclass can change the test; returns true only for a non-null method with a
    /// non-empty Procedure.
    /// </summary>
    protected virtual bool HasProcedure(HibernateMethod method) {
      if (method != null && !String.IsNullOrEmpty(method.Procedure))
        return true;
      return false;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      return context != null && HasProcedure((context.Instance as HibernateMethod));
    }

    /// <summary>
    /// The standard true/false list is offered only while a procedure is set.
    /// </summary>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return HasProcedure((context.Instance as HibernateMethod));
    }
  }

  #endregion
}
