/*
 * Holds one process-wide spatial services instance and defines what each spatial provider must
 * report: its CLR geography and geometry types, its DbType, how it reads an SRID and which
 * provider values it accepts. SetDefault stores the instance in a static field with no locking.
 * Default throws NotSupportedException until an instance has been set, and HasDefault lets callers
 * test first without the exception. The protected helpers turn null or unsupported provider values
 * into exceptions, while the virtual members give pass-through or null defaults that a provider
 * can override.
 */
using System;
using System.Data;
using System.ComponentModel;

using Microsoft.EntityFrameworkCore;

namespace Devart.Common.Entity
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class EntitySpatialServices
    {
      #region Members

      private static EntitySpatialServices _spatialServices;

      #endregion

      #region Properties

      internal abstract string SpatialServiceName { get; }

      internal abstract bool SqlTransformationNeeded { get; }

      internal abstract DbType DbType { get; }

      internal abstract bool UseWkbComparison { get; }
      public abstract Type GeographyType { get; }

      public abstract Type GeometryType { get; }

      public abstract int GetSridFromProviderValue(object providerValue);

      public abstract bool IsAllowedClrType(Type type);

      protected abstract bool ProviderValueTypeSupported(object providerValue);

      internal abstract SridValueHandling SridValueHandling { get; }

      #endregion

      #region Constructors

      protected EntitySpatialServices()
      {
      }

      static EntitySpatialServices()
      {
      }

      #endregion

      #region Methods

      internal static EntitySpatialServices Default
      {
        get
        {
          if (_spatialServices == null)
          {
            throw new NotSupportedException(Strings.ProviderDoesNotSupportSpatial(SR.NpgsqlName));
          }
          return _spatialServices;
        }
      }

      /// <summary>
      /// Passing null clears the default, so HasDefault becomes false and Default throws again.
      /// </summary>
      public static void SetDefault(EntitySpatialServices spatialServices)
      {
        _spatialServices = spatialServices;
      }

      internal static bool HasDefault => _spatialServices != null;

      internal virtual string FromProviderValueAsSimpleValueEdmFunction => (string)null;

      /// <summary>
      /// Falls back to the simple-value function name, so a subclass that overrides only the simple
      /// one gets it for both; both names are null by default.
      /// </summary>
      internal virtual string FromProviderValueAsExtendedValueEdmFunction => FromProviderValueAsSimpleValueEdmFunction;

      internal virtual string SimpleValueToProviderValueEdmFunction => (string)null;

      internal virtual string ExtendedValueToProviderValueEdmFunction => SimpleValueToProviderValueEdmFunction;

      public bool IsAllowedProviderValue(object providerValue)
      {
        return ProviderValueTypeSupported(providerValue);
      }

      protected void CheckProviderValueIsNull(object providerValue)
      {
        if (ProviderValueTypeIsNull(providerValue))
        {
          throw new ArgumentNullException(SR.ProviderArgumentNull(SR.Value));
        }
      }

      protected virtual bool ProviderValueTypeIsNull(object providerValue)
      {
        return (providerValue == null);
      }

      /// <summary>
      /// Expects a non-null value, because the exception message reads the value's runtime type
      /// name.
      /// </summary>
      protected virtual void CheckProviderValueType(object providerValue)
      {
        if (!ProviderValueTypeSupported(providerValue))
        {
          throw new InvalidOperationException(Strings.EFCore.InvalidProviderType(SpatialServiceName, providerValue.GetType().FullName));
        }
      }


      protected internal virtual object ConvertToDbValue(object spatialValue)
      {
        return spatialValue;
      }

      protected internal virtual bool SupportsNativeExtendedValue => false;

      #endregion
    }
}
