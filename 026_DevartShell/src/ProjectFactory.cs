/*
 * Describes project factories and holds the list of projects. ProjectFactoryInfo splits a
 * pipe-separated filter string into dialog filter pairs and bare extensions. ProjectCollection is
 * a List of IProject with lookups by Guid or by path.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;

namespace Devart.Shell
{
  /// <summary>
  /// Info about a project factory
  /// </summary>
  public sealed class ProjectFactoryInfo
  {
    public string Name;
    public Guid FactoryId;
    public Guid ModuleId;
    public string[] DialogFilters = new string[0];
    public string[] Extensions = new string[0];
    public IProjectFactory Factory = null;

    public ProjectFactoryInfo(string name, Guid factoryId, Guid moduleId, string filters)
    {
      this.Name = name;
      this.FactoryId = factoryId;
      this.ModuleId = moduleId;

      // Example: "Projects|*.prj|All|*.*" splits into four parts, giving DialogFilters
      // "Projects|*.prj" and "All|*.*" and Extensions "prj" and an empty string, since TrimStart
      // strips every leading star and dot. An odd part count leaves both arrays empty.
      if (!String.IsNullOrEmpty(filters))
      {
        string[] filtersArray = filters.Split('|');

        if (filtersArray.Length % 2 == 0)
        {
          int len = filtersArray.Length >> 1;
          this.DialogFilters = new string[len];
          this.Extensions = new string[len];
          for (int i = 0; i < len; i++)
          {
            string name0 = filtersArray[i << 1];
            string mask = filtersArray[(i << 1) + 1];
            this.DialogFilters[i] = name0 + "|" + mask;
            // ToLower uses the current culture.
            this.Extensions[i] = mask.TrimStart('*', '.').ToLower();
          }
        }
      }
    }
  }

  public sealed class ProjectCollection : List<IProject>, IProjectCollection
  {
    public ProjectCollection()
    {
    }

    /// <summary>
    /// Linear search that returns the first match, or null.
    /// </summary>
    public IProject this[Guid guid]
    {
      get
      {
        foreach (IProject project in this)
          if (project.Guid == guid)
            return project;

        return null;
      }
    }

    /// <summary>
    /// Compares paths ignoring case under the invariant culture and returns the first match, or
    /// null.
    /// </summary>
    public IProject this[string moniker]
    {
      get
      {
        foreach (IProject project in this)
          if (string.Compare(project.ProjectPath, moniker, StringComparison.InvariantCultureIgnoreCase) == 0)
            return project;

        return null;
      }
    }
  }
}
