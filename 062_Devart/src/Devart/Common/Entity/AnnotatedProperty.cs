/*
 * Extends the Entity Framework Core Property so that, once the owning model reports IsReadonly,
 * changes to nullability, value generation, max length and annotations are kept on this instance
 * instead of being passed to the base. While the model is not read-only, every setter simply
 * defers to the base implementation. Getters read the local value first and fall back to the base,
 * so a locally stored value shadows whatever the base holds. The CLR type reported is the one
 * given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Internal;
using Microsoft.EntityFrameworkCore.Metadata.Internal;

namespace Devart.Common.Entity
{
  /// <summary>Represents a property of an entity type.</summary>
  internal class AnnotatedProperty : Property, IAnnotatable
  {
    /// <summary>
    /// Type returned by ClrType, captured once in the constructor.
    /// </summary>
    private Type clrType;
    /// <summary>
    /// For this and the next three fields, null means no local value, and the matching getter then
    /// falls back to the base.
    /// </summary>
    private bool? isNullable;
    private ValueGenerated? valueGenerated;
    private ConfigurationSource? isNullableSource;
    private ConfigurationSource? valueGeneratedSource;
    /// <summary>
    /// Created on the first local add. While it is null, GetAnnotations returns the base set
    /// unchanged.
    /// </summary>
    private List<ConventionAnnotation> localAnnotations;

    /// <summary>
    /// The base is given no PropertyInfo or FieldInfo and ConfigurationSource.Explicit.
    /// </summary>
    public AnnotatedProperty(string name, Type type, EntityType entityType, ConfigurationSource configurationSource)
      : base(name, type, (PropertyInfo) null, (FieldInfo) null, entityType, ConfigurationSource.Explicit, new ConfigurationSource?())
    {
      this.clrType = type;
      // This goes through SetValueGenerated with Explicit. If the model is already read-only here,
      // Never is stored locally; otherwise it goes to the base.
      this.ValueGenerated = ValueGenerated.Never;
    }

    public override Type ClrType
    {
      get
      {
        return clrType;
      }
    }

    /// <summary>
    /// When the model is read-only, the length becomes a local "MaxLength" annotation that replaces
    /// any earlier local one. The source is not kept, because SetAnnotation ignores it in that
    /// branch.
    /// </summary>
    public override void SetMaxLength(int? value, ConfigurationSource configurationSource)
    {
      if (IsModelReadonly())
        SetAnnotation("MaxLength", (object) value, configurationSource);
      else
        base.SetMaxLength(value, configurationSource);
    }

    /// <summary>
    /// Passing null clears both the local value and its source, so IsNullable and
    /// GetIsNullableConfigurationSource fall back to the base again.
    /// </summary>
    public override void SetIsNullable(bool? nullable, ConfigurationSource configurationSource)
    {
      if (IsModelReadonly())
      {
        if (!nullable.HasValue)
        {
          this.isNullable = new bool?();
          this.isNullableSource = new ConfigurationSource?();
        } else
        {
          // Keeps the stronger of the new source and the stored one. For example, if Explicit was
          // stored and Convention arrives, Explicit stays, but the value is still overwritten.
          this.isNullableSource = new ConfigurationSource?(configurationSource.Max(this.isNullableSource));
          this.isNullable = nullable;
        }
      }
      else
        base.SetIsNullable(nullable, configurationSource);
    }

    public override bool IsNullable
    {
      get
      {
        if (isNullable.HasValue)
          return isNullable.Value;
        else
          return base.IsNullable;
      }
      set
      {
        SetIsNullable(value, ConfigurationSource.Explicit);
      }
    }

    /// <summary>
    /// Reports the local source whenever one was recorded, even if the base holds a different one.
    /// </summary>
    public override ConfigurationSource? GetIsNullableConfigurationSource()
    {
      if (this.isNullableSource.HasValue)
        return this.isNullableSource;
      else
        return base.GetIsNullableConfigurationSource();
    }

    /// <summary>
    /// Same scheme as SetIsNullable. Here the value is assigned before the source is decided, which
    /// has the same effect.
    /// </summary>
    public override void SetValueGenerated(ValueGenerated? value, ConfigurationSource configurationSource)
    {
      if (IsModelReadonly())
      {
        valueGenerated = value;
        if (!value.HasValue)
        {
          this.valueGeneratedSource = new ConfigurationSource?();
        } else
        {
          this.valueGeneratedSource = new ConfigurationSource?(configurationSource.Max(this.valueGeneratedSource));
        }
      }
      else
        base.SetValueGenerated(value, configurationSource);
    }

    /// <summary>
    /// The setter always uses Explicit, so assigning through the property gives the strongest
    /// source when stored locally.
    /// </summary>
    public override ValueGenerated ValueGenerated
    {
      get
      {
        if (valueGenerated.HasValue)
          return valueGenerated.Value;
        else
          return base.ValueGenerated;
      }
      set
      {
        SetValueGenerated(value, ConfigurationSource.Explicit);
      }
    }

    public override ConfigurationSource? GetValueGeneratedConfigurationSource()
    {
      if (this.valueGeneratedSource.HasValue)
        return this.valueGeneratedSource;
      else
        return base.GetValueGeneratedConfigurationSource();
    }

    /// <summary>
    /// Read on every call. Values stored locally are not cleared if this flag changes, and getters
    /// keep preferring them.
    /// </summary>
    private bool IsModelReadonly()
    {
      return DeclaringEntityType.Model.IsReadonly;
    }

    #region Обработка аннотаций


    /// <summary>
    /// Does not check for an existing local entry with the same name. A second add leaves two
    /// entries, and FindLocalAnnotation returns the earlier one.
    /// </summary>
    public override Annotation AddAnnotation(string name, object value)
    {
      if (IsModelReadonly())
      {
        return AddLocalAnnotation(name, value);
      }
      else
      {
        return base.AddAnnotation(name, value);
      }
    }

    /// <summary>
    /// Local entries win even when the model is writable, so a name overridden while read-only
    /// keeps hiding the base annotation.
    /// </summary>
    public override ConventionAnnotation FindAnnotation(string name)
    {
      return FindLocalAnnotation(name) ?? base.FindAnnotation(name);
    }

    /// <summary>
    /// Removing before adding keeps one local entry per name. The new entry always gets source
    /// Explicit, whatever configurationSource is.
    /// </summary>
    public override ConventionAnnotation SetAnnotation(string name, object value, ConfigurationSource configurationSource)
    {
      if (IsModelReadonly())
      {
        RemoveLocalAnnotation(name);

        return AddLocalAnnotation(name, value);
      }
      else
      {
        return base.SetAnnotation(name, value, configurationSource);
      }
    }

    /// <summary>
    /// Not gated on IsModelReadonly. If a local entry is removed, a base annotation of the same
    /// name stays in place and becomes visible again.
    /// </summary>
    public override ConventionAnnotation RemoveAnnotation(string name)
    {
      ConventionAnnotation oldAnnotation = RemoveLocalAnnotation(name);

      if (oldAnnotation != null)
      {
        return oldAnnotation;
      }
      else
      {
        return base.RemoveAnnotation(name);
      }
    }

    /// <summary>
    /// Local annotations come first, followed by base annotations whose names are not overridden
    /// locally. Union also drops repeated references.
    /// </summary>
    public override IEnumerable<ConventionAnnotation> GetAnnotations()
    {
      if (localAnnotations != null)
      {
        IEnumerable<ConventionAnnotation> baseAnnotations = base.GetAnnotations().Where(IsNotOverridden);

        return localAnnotations.Union(baseAnnotations);
      }
      else
      {
        return base.GetAnnotations();
      }
    }

    /// <summary>
    /// The explicit interface members route to the overrides, so IAnnotatable callers see the same
    /// merged view.
    /// </summary>
    IAnnotation IAnnotatable.FindAnnotation(string name)
    {
      return this.FindAnnotation(name);
    }

    IEnumerable<IAnnotation> IAnnotatable.GetAnnotations()
    {
      return this.GetAnnotations();
    }

    public override object this[string name]
    {
      get
      {
        // A local annotation whose value is null still wins, so null is returned rather than the
        // base value.
        ConventionAnnotation annotation = FindLocalAnnotation(name);
        if (annotation != null)
        {
          return annotation.Value;
        }
        else
        {
          return base[name];
        }
      }
      set
      {
        // When the model is read-only, the value is recorded locally instead of being passed on to
        // the base indexer.
        if (IsModelReadonly())
        {
          // Same remove-then-add order as SetAnnotation, keeping at most one local entry for the
          // name.
          RemoveLocalAnnotation(name);
          AddLocalAnnotation(name, value);
        }
        else
          base[name] = value;
      }
    }

    private ConventionAnnotation AddLocalAnnotation(string name, object value)
    {
      if (localAnnotations == null)
      {
        localAnnotations = new List<ConventionAnnotation>();
      }

      ConventionAnnotation annotation = new ConventionAnnotation(name, value, ConfigurationSource.Explicit);
      localAnnotations.Add(annotation);
      return annotation;
    }

    /// <summary>
    /// Gets the annotation for the given annotation name, returning <c>null</c> if no annotation is found.
    /// </summary>
    /// <param name="name"> The name of the annotation to be found. </param>
    /// <returns> The annotation, or <c>null</c> if none is found. </returns>
    private ConventionAnnotation FindLocalAnnotation(string name)
    {
      // Names are compared with ==, which is ordinal and case-sensitive.
      return localAnnotations == null ? null : localAnnotations.FirstOrDefault(existing => existing.Name == name);
    }

    private ConventionAnnotation RemoveLocalAnnotation(string name)
    {
      ConventionAnnotation annotation = FindLocalAnnotation(name);
      if (annotation != null)
      {
        localAnnotations.Remove(annotation);

        return annotation;
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Scans the whole local list for each base annotation. It is only called after GetAnnotations
    /// has checked that localAnnotations is not null.
    /// </summary>
    private bool IsNotOverridden(ConventionAnnotation annotation)
    {
      return !localAnnotations.Any(existing => existing.Name == annotation.Name);
    }
    #endregion
  }
}
