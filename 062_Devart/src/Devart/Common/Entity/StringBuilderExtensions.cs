/*
 * Appends a sequence to a StringBuilder with a separator between items, and defines the generation
 * option holders. GenerationOptions creates one each of DeleteOptions, ProviderOptions,
 * CommandOptions and ConstraintOptions in its constructor. Its setters are private, so those
 * objects stay the same for its lifetime, while their own settings remain changeable through
 * public setters.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace Devart.Common.Entity
{
  internal static class StringBuilderExtensions
  {
    /// <summary>
    /// Appends each string as is, using ", " between items unless another separator is given.
    /// </summary>
    public static StringBuilder AppendJoined(this StringBuilder builder, IEnumerable<string> values, string separator = ", ")
    {
      return AppendJoinedWith<string>(builder, values, (sb, value) => sb.Append(value), separator);
    }

    /// <summary>
    /// Writes the separator after every item and then trims the last one. For example, "a" and "b"
    /// with ", " give "a, b, " and then "a, b". An empty sequence leaves the builder untouched.
    /// </summary>
    public static StringBuilder AppendJoinedWith<T>(this StringBuilder builder, IEnumerable<T> values, System.Action<StringBuilder, T> append, string separator)
    {
      bool appended = false;
      foreach (T value in values)
      {
        append(builder, value);
        builder.Append(separator);
        appended = true;
      }

      if (appended)
      {
        // The separator was the last text appended, so shortening Length by its length removes
        // exactly that trailing copy.
        builder.Length -= separator.Length;
      }

      return builder;
    }
  }

  internal class GenerationOptions
  {
    private DeleteOptions deleteOptions;
    private ProviderOptions providerOptions;
    private CommandOptions commandOptions;
    private ConstraintOptions constraintOptions;

    /// <summary>
    /// Internal, so only this assembly can build the option tree.
    /// </summary>
    internal GenerationOptions()
    {
      this.SetDeleteOptions(new DeleteOptions());
      this.SetProviderOptions(new ProviderOptions());
      this.SetCommandOptions(new CommandOptions());
      this.SetConstraintOptions(new ConstraintOptions());
    }

    public DeleteOptions GetDeleteOptions()
    {
      return this.deleteOptions;
    }

    private void SetDeleteOptions(DeleteOptions value)
    {
      this.deleteOptions = value;
    }

    public ProviderOptions GetProviderOptions()
    {
      return this.providerOptions;
    }

    private void SetProviderOptions(ProviderOptions value)
    {
      this.providerOptions = value;
    }

    public CommandOptions GetCommandOptions()
    {
      return this.commandOptions;
    }

    private void SetCommandOptions(CommandOptions value)
    {
      this.commandOptions = value;
    }

    public ConstraintOptions GetConstraintOptions()
    {
      return this.constraintOptions;
    }

    private void SetConstraintOptions(ConstraintOptions value)
    {
      this.constraintOptions = value;
    }
  }

  internal class DeleteOptions
  {
    private DeleteDatabaseBehaviour deleteBehavior;

    internal DeleteOptions()
    {
      // Starts as ModelObjectsOnly.
      this.SetDeleteBehavior(DeleteDatabaseBehaviour.ModelObjectsOnly);
    }

    public DeleteDatabaseBehaviour GetDeleteBehavior()
    {
      return this.deleteBehavior;
    }

    public void SetDeleteBehavior(DeleteDatabaseBehaviour value)
    {
      this.deleteBehavior = value;
    }
  }

  internal class ProviderOptions
  {
    /// <summary>
    /// Null until SetProviderName is called, because the constructor leaves it unset.
    /// </summary>
    private string providerName;

    internal ProviderOptions()
    {
    }

    public string GetProviderName()
    {
      return this.providerName;
    }

    public void SetProviderName(string value)
    {
      this.providerName = value;
    }
  }

  internal class CommandOptions
  {
    private bool includeData;
    private bool includeIndexes;

    /// <summary>
    /// Both data and indexes are included by default.
    /// </summary>
    public CommandOptions()
    {
      this.SetIncludeData(true);
      this.SetIncludeIndexes(true);
    }

    public bool GetIncludeData()
    {
      return this.includeData;
    }

    public void SetIncludeData(bool value)
    {
      this.includeData = value;
    }

    public bool GetIncludeIndexes()
    {
      return this.includeIndexes;
    }

    public void SetIncludeIndexes(bool value)
    {
      this.includeIndexes = value;
    }
  }

  internal class ConstraintOptions
  {
    private bool includeConstraints;

    /// <summary>
    /// Constraints are included by default.
    /// </summary>
    public ConstraintOptions()
    {
      this.SetIncludeConstraints(true);
    }

    public bool GetIncludeConstraints()
    {
      return this.includeConstraints;
    }

    public void SetIncludeConstraints(bool value)
    {
      this.includeConstraints = value;
    }
  }
}
