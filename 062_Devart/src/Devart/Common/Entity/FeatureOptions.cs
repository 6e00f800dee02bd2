/*
 * Plain option holders: each class keeps private fields behind Get/Set method pairs and sets its
 * defaults in its constructor by calling its own setters. No setter validates or converts its
 * value, and the classes share no state. FeatureOptions also tests AccessFlags bits through
 * HasFeature. ToggleBase is abstract and carries a single enabled flag that starts false.
 */
using System.Diagnostics.CodeAnalysis;

namespace Devart.Common.Entity
{
  internal class FeatureOptions
  {
    private bool includeSchemas;
    private bool includeViews;
    private bool includeProcedures;
    private bool includeFunctions;
    private bool includeSequences;
    /// <summary>
    /// Tri-state: null means no override, while true or false is an explicit choice.
    /// </summary>
    private bool? nullableOverride;
    /// <summary>
    /// A flags value tested bit by bit through HasFeature.
    /// </summary>
    private AccessFlags behavior;

    /// <summary>
    /// Schemas, views, procedures and sequences start off, functions start on, behavior starts as
    /// Execute, and nullableOverride is left null.
    /// </summary>
    public FeatureOptions()
    {
      this.SetIncludeSchemas(false);
      this.SetIncludeViews(false);
      this.SetIncludeProcedures(false);
      this.SetIncludeSequences(false);
      this.SetBehavior(AccessFlags.Execute);
      this.SetIncludeFunctions(true);
    }

    public bool GetIncludeSchemas()
    {
      return this.includeSchemas;
    }

    public void SetIncludeSchemas(bool value)
    {
      this.includeSchemas = value;
    }

    public bool GetIncludeViews()
    {
      return this.includeViews;
    }

    public void SetIncludeViews(bool value)
    {
      this.includeViews = value;
    }

    public bool GetIncludeProcedures()
    {
      return this.includeProcedures;
    }

    public void SetIncludeProcedures(bool value)
    {
      this.includeProcedures = value;
    }

    public bool GetIncludeFunctions()
    {
      return this.includeFunctions;
    }

    public void SetIncludeFunctions(bool value)
    {
      this.includeFunctions = value;
    }

    public bool GetIncludeSequences()
    {
      return this.includeSequences;
    }

    public void SetIncludeSequences(bool value)
    {
      this.includeSequences = value;
    }

    public bool? GetNullableOverride()
    {
      return this.nullableOverride;
    }

    public void SetNullableOverride(bool? value)
    {
      this.nullableOverride = value;
    }

    public AccessFlags GetBehavior()
    {
      return this.behavior;
    }

    public void SetBehavior(AccessFlags value)
    {
      this.behavior = value;
    }

    /// <summary>
    /// True only when every bit of feature is set in behavior. A mask with one bit missing gives
    /// false, and an empty mask always gives true because x &amp; 0 == 0.
    /// </summary>
    public bool HasFeature(AccessFlags feature)
    {
      return ((this.GetBehavior() & feature) == feature);
    }
  }

  internal class ModelOptions
  {
    private bool useCache;
    private bool useLazyLoading;
    private bool useTracking;
    private bool useProxies;
    private bool useBatching;

    /// <summary>
    /// Cache and batching start off; lazy loading, tracking and proxies start on.
    /// </summary>
    public ModelOptions()
    {
      this.SetUseCache(false);
      this.SetUseLazyLoading(true);
      this.SetUseTracking(true);
      this.SetUseBatching(false);
      this.SetUseProxies(true);
    }

    public bool GetUseCache()
    {
      return this.useCache;
    }

    public void SetUseCache(bool value)
    {
      this.useCache = value;
    }

    public bool GetUseLazyLoading()
    {
      return this.useLazyLoading;
    }

    public void SetUseLazyLoading(bool value)
    {
      this.useLazyLoading = value;
    }

    public bool GetUseTracking()
    {
      return this.useTracking;
    }

    public void SetUseTracking(bool value)
    {
      this.useTracking = value;
    }

    public bool GetUseProxies()
    {
      return this.useProxies;
    }

    public void SetUseProxies(bool value)
    {
      this.useProxies = value;
    }

    public bool GetUseBatching()
    {
      return this.useBatching;
    }

    public void SetUseBatching(bool value)
    {
      this.useBatching = value;
    }
  }

  internal abstract class ToggleBase
  {
    private bool enabled;

    /// <summary>
    /// Runs before any derived constructor body, so derived types start disabled unless they call
    /// SetEnabled(true).
    /// </summary>
    public ToggleBase()
    {
      this.SetEnabled(false);
    }

    public bool GetEnabled()
    {
      return this.enabled;
    }

    public void SetEnabled(bool value)
    {
      this.enabled = value;
    }
  }

  internal class ExecutionOptions
  {
    private bool autoMigrate;
    private int timeoutSeconds;
    private bool useTransactions;
    private bool enableLogging;
    private bool validateOnSave;

    /// <summary>
    /// The timeout starts at 30 seconds and validation on save starts on; the other flags start
    /// off.
    /// </summary>
    public ExecutionOptions()
    {
      this.SetAutoMigrate(false);
      this.SetTimeoutSeconds(30);
      this.SetUseTransactions(false);
      this.SetEnableLogging(false);
      this.SetValidateOnSave(true);
    }

    public bool GetAutoMigrate()
    {
      return this.autoMigrate;
    }

    public void SetAutoMigrate(bool value)
    {
      this.autoMigrate = value;
    }

    public int GetTimeoutSeconds()
    {
      return this.timeoutSeconds;
    }

    /// <summary>
    /// Any int is accepted here, including zero or negative values.
    /// </summary>
    public void SetTimeoutSeconds(int value)
    {
      this.timeoutSeconds = value;
    }

    public bool GetUseTransactions()
    {
      return this.useTransactions;
    }

    public void SetUseTransactions(bool value)
    {
      this.useTransactions = value;
    }

    public bool GetEnableLogging()
    {
      return this.enableLogging;
    }

    public void SetEnableLogging(bool value)
    {
      this.enableLogging = value;
    }

    public bool GetValidateOnSave()
    {
      return this.validateOnSave;
    }

    public void SetValidateOnSave(bool value)
    {
      this.validateOnSave = value;
    }
  }
}
