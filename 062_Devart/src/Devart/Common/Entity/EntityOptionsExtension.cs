using System.Collections.Generic;
using System.Data.Common;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace Devart.Common.Entity
{
  /// <summary>
  /// Abstract class EntityOptionsExtension.
  /// Implements the <see cref="Microsoft.EntityFrameworkCore.Infrastructure.RelationalOptionsExtension" />
  /// </summary>
  /// <seealso cref="Microsoft.EntityFrameworkCore.Infrastructure.RelationalOptionsExtension" />
  public abstract class EntityOptionsExtension : RelationalOptionsExtension
  {
    /// <summary>
    /// The info object is created lazily, once for each extension instance.
    /// </summary>
    private EntityExtensionInfo _info;

    /// <summary>
    /// Gets the info.
    /// </summary>
    /// <value>The info.</value>
    public override DbContextOptionsExtensionInfo Info
    {
      get
      {
        if (this._info == null)
          this._info = this.CreateEntityExtensionInfo();
        return this._info;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityOptionsExtension"/> class.
    /// </summary>
    protected EntityOptionsExtension()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityOptionsExtension"/> class.
    /// </summary>
    /// <param name="copyFrom">The copy from.</param>
    protected EntityOptionsExtension(EntityOptionsExtension copyFrom)
      : base((RelationalOptionsExtension) copyFrom)
    {
    }

    /// <summary>
    /// Creates the entity extension information.
    /// </summary>
    /// <returns>EntityExtensionInfo.</returns>
    protected virtual EntityExtensionInfo CreateEntityExtensionInfo()
    {
      return new EntityExtensionInfo(this);
    }

    /// <summary>
    /// Class EntityExtensionInfo.
    /// Implements the <see cref="Microsoft.EntityFrameworkCore.Infrastructure.RelationalOptionsExtension.RelationalExtensionInfo" />
    /// </summary>
    /// <seealso cref="Microsoft.EntityFrameworkCore.Infrastructure.RelationalOptionsExtension.RelationalExtensionInfo" />
    protected class EntityExtensionInfo : RelationalExtensionInfo
    {
      private long? _serviceProviderHash;

      /// <summary>
      /// Initializes a new instance of the <see cref="EntityExtensionInfo"/> class.
      /// </summary>
      /// <param name="extension">The extension.</param>
      public EntityExtensionInfo(IDbContextOptionsExtension extension)
        : base(extension)
      {
      }

      /// <summary>
      /// Gets the service provider hash code.
      /// </summary>
      /// <returns>System.Int64.</returns>
      public override long GetServiceProviderHashCode()
      {
        // The hash is computed once and reused for this info instance. A connection or connection
        // string set later is never reflected in it.
        if (!this._serviceProviderHash.HasValue)
        {
          int definingQueryMethodsHashCode = 0;
          // A live connection takes precedence over the connection string. If neither is set, the
          // extra term stays 0 and the hash depends only on the base value.
          if (this.ExtensionConnection != null)
            definingQueryMethodsHashCode = this.ExtensionConnection.ConnectionString.GetHashCode();
          else if (!string.IsNullOrEmpty(this.ExtensionConnectionString))
            definingQueryMethodsHashCode = this.ExtensionConnectionString.GetHashCode();
          // This combines the base hash with the connection-string hash, using the multiply-by-397
          // and XOR pattern. For example, a base of 2 and a string hash of 5 give 2*397 ^ 5 = 794
          // ^ 5 = 799.
          this._serviceProviderHash = new long?(base.GetServiceProviderHashCode() * 397L ^ (long) definingQueryMethodsHashCode);
        }
        return this._serviceProviderHash.Value;
      }

      /// <summary>
      /// Gets the connection.
      /// </summary>
      /// <value>The connection.</value>
      protected DbConnection ExtensionConnection => this.Extension.Connection;

      /// <summary>
      /// Gets the connection string.
      /// </summary>
      /// <value>The connection string.</value>
      protected string ExtensionConnectionString => this.Extension.ConnectionString;

      /// <summary>Populates debug info about extension.</summary>
      /// <param name="debugInfo">Debug info dictionary.</param>
      public override void PopulateDebugInfo(IDictionary<string, string> debugInfo)
      {
      }
    }
  }
}
