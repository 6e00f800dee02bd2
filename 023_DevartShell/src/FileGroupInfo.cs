/*
 * Builds, on first request, the list of new-item entries for one dialog group from the registry
 * subkeys under the shell's NewItemDialog key named after the group. Each subkey yields either a
 * single pattern-based entry or, when it names a templates directory, one entry per matching file
 * there, with snippet files loaded as code templates through the shell's template manager. Entries
 * inherit the group's FactoryId when their own is absent or unparsable, and the finished list is
 * sorted once. Registry, directory and template failures are traced, and the affected key or file
 * is skipped without stopping the load.
 */
using System;
using System.Collections.Generic;
using Devart.Shell.Controls;
using System.IO;
using System.Drawing;
using Microsoft.Win32;
using System.Globalization;
using Devart.Shell.Utils;


namespace Devart.Shell
{
  internal class FileGroupInfo: GroupInfo
  {
    /// <summary>
    /// Set after the first load attempt, even when the group key is missing, so the registry is
    /// read at most once per instance.
    /// </summary>
    bool initialized = false;
    /// <summary>
    /// Fallback factory for entries that have no valid FactoryId of their own; NewItemInfoCollector
    /// fills it from the group key.
    /// </summary>
    public Guid FactoryId = Guid.Empty;

    /// <summary>
    /// Reading Items triggers the registry load, so callers see a populated list without an
    /// explicit setup call.
    /// </summary>
    public override IList<ItemInfo> Items
    {
      get
      {
        Initialize();
        return base.Items;
      }
    }

    private void Initialize()
    {
      if (initialized)
        return;

      RegistryKey itemsKey = null;
      try
      {
        itemsKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"NewItemDialog\" + Name, false);
      }
      catch (Exception e)
      {
        Tracer.WriteException(e);
      }
      if (itemsKey != null)
      {
        try
        {
          string[] groupItemNames = null;
          try
          {
            groupItemNames = itemsKey.GetSubKeyNames();
          }
          catch (Exception ex)
          {
            Tracer.WriteException(ex);
          }
          if (groupItemNames != null)
          {
            foreach (string templateName in groupItemNames)
            {
              RegistryKey itemKey = null;
              try
              {
                itemKey = itemsKey.OpenSubKey(templateName, false);
              }
              catch (Exception ex)
              {
                Tracer.WriteException(ex);
              }
              if (itemKey == null)
                continue;

              try
              {
                string displayName = MiscUtils.GetStringResource(itemKey, "DisplayName", templateName);
                string description = MiscUtils.GetStringResource(itemKey, "Description", "");
                int displayOrder = -1;
                try
                {
                  // The cast throws when the stored value is not a DWORD; the empty catch then
                  // keeps -1.
                  displayOrder = (int)itemKey.GetValue("DisplayOrder", displayOrder);
                }
                catch { }
                string pattern = MiscUtils.GetStringResource(itemKey, "ItemPattern", null);
                string iconName = itemKey.GetValue("Icon") as string;
                string iconResourceAssembly = itemKey.GetValue("IconResourceAssembly") as string;
                // An icon-specific assembly wins; otherwise the general ResourceAssembly value is
                // used.
                if (iconResourceAssembly == null)
                  iconResourceAssembly = itemKey.GetValue("ResourceAssembly") as string;
                string templateDir = itemKey.GetValue("TemplatesDirectory", null) as string;
                string initialViewName = itemKey.GetValue("InitialView", null) as string;

                Guid factoryId = Guid.Empty;
                try
                {
                  string factoryIdStr = itemKey.GetValue("FactoryId", null) as string;
                  if (factoryIdStr != null)
                    factoryId = new Guid(factoryIdStr);
                }
                catch { }
                // An absent or malformed FactoryId string leaves Guid.Empty here, which is then
                // replaced by the group's factory.
                if (factoryId == Guid.Empty)
                  factoryId = FactoryId;

                // A templates directory switches this key to one entry per file; the else branch
                // handles a key that describes a single item.
                if (!string.IsNullOrEmpty(templateDir))
                {
                  ICodeTemplateManager codeTemplateContainer = ServiceManager.GetService(typeof(ICodeTemplateManager)) as ICodeTemplateManager;
                  string fileFilter = itemKey.GetValue("FileFilter", null) as string;
                  // Without a FileFilter value every entry in the directory is listed.
                  if (string.IsNullOrEmpty(fileFilter))
                    fileFilter = "*.*";
                  string[] templateFiles = null;
                  try
                  {
                    templateFiles = Directory.GetFileSystemEntries(templateDir, fileFilter);
                  }
                  catch (Exception e)
                  {
                    Tracer.WriteException(e);
                  }
                  if (templateFiles != null && pattern != null)
                  {
                    foreach (string fileName in templateFiles)
                    {
                      ICodeTemplate template = null;
                      string itemName = Path.GetFileNameWithoutExtension(fileName);
                      string fileExt = Path.GetExtension(fileName).TrimStart(new char[] { '.' });

                      // Only snippet files become code templates, and only when the template
                      // manager service exists; a snippet that fails to create or load is skipped
                      // entirely, while other files keep a null template.
                      if (string.Compare(fileExt, NewItemInfoCollector.SnippetExtension, StringComparison.InvariantCultureIgnoreCase) == 0 && codeTemplateContainer != null)
                      {
                        try
                        {
                          template = codeTemplateContainer.CreateTemplate(fileName);
                          if (template == null)
                            continue;
                          template.Load(true);
                        }
                        catch (Exception ex)
                        {
                          Tracer.WriteException(ex);
                          continue;
                        }
                      }

                      // Format arguments: {0} a marker number, {1} file name without extension,
                      // {2} extension, {3} template title or file name, {4} template description
                      // or registry key name. A key without a pattern lists none of its files.
                      string adjustedPattern = string.Format(CultureInfo.CurrentCulture, pattern, 123456789, itemName, fileExt, template == null ? itemName : template.Title, template == null ? templateName : template.Description);

                      // Formatting turned {0} into the marker digits; putting "{0}" back keeps a
                      // placeholder for the later name number. For example, pattern "{1}{0}.{2}"
                      // with file "Form.cs" gives "Form123456789.cs", then "Form{0}.cs".
                      int fileNamePos = adjustedPattern.IndexOf("123456789");
                      if (fileNamePos >= 0)
                        adjustedPattern = adjustedPattern.Remove(fileNamePos, 9).Insert(fileNamePos, "{0}");
                      else if (adjustedPattern.IndexOf("{0}") < 0)
                      {
                        fileNamePos = adjustedPattern.LastIndexOf('.');
                        if (fileNamePos < 0)
                          fileNamePos = adjustedPattern.Length;
                        adjustedPattern = adjustedPattern.Insert(fileNamePos, "{0}");
                      }

                      FileItemInfo item = new FileItemInfo();
                      item.TemplateItem = true;
                      item.Name = fileName;
                      // Here 0 fills {0}, so display text and description never carry the marker
                      // digits.
                      item.DisplayName = string.Format(CultureInfo.CurrentCulture, displayName, 0, itemName, fileExt, template == null ? itemName : template.Title, template == null ? templateName : template.Description);
                      item.Description = string.Format(CultureInfo.CurrentCulture, description, 0, itemName, fileExt, template == null ? itemName : template.Title, template == null ? templateName : template.Description);
                      item.Pattern = adjustedPattern;
                      item.FactoryId = factoryId;
                      item.CodeTemplate = template;
                      item.IconResourceName = iconName;
                      item.IconResourceAssembly = iconResourceAssembly;
                      if (!string.IsNullOrEmpty(iconName) && !string.IsNullOrEmpty(iconResourceAssembly))
                        item.ImagesCode = (iconResourceAssembly + "." + iconName).GetHashCode();
                      item.InitialViewName = initialViewName;
                      items.Add(item);
                    }
                  }

                }
                else if (!string.IsNullOrEmpty(pattern))
                {
                  string defaultExt = MiscUtils.GetStringResource(itemKey, "ItemPatternExtension", null);
                  // Without ItemPatternExtension the pattern keeps its own extension and gets {0}
                  // before the last dot if it lacks one; with it, "{0}" and the extension are
                  // appended, so "Query" and ".sql" give "Query{0}.sql".
                  if (string.IsNullOrEmpty(defaultExt))
                  {
                    if (pattern.IndexOf("{0}") < 0)
                    {
                      int insertPos = pattern.LastIndexOf('.');
                      if (insertPos < 0)
                        insertPos = pattern.Length;
                      pattern = pattern.Insert(insertPos, "{0}");
                    }
                  }
                  else
                    pattern = pattern + "{0}" + defaultExt;

                  FileItemInfo item = new FileItemInfo();
                  // Non-template entries are named by their registry key rather than a file path,
                  // which is why GetItemImages takes their extension from Pattern.
                  item.Name = templateName;
                  item.DisplayName = displayName;
                  item.Description = description;
                  item.DisplayOrder = displayOrder; ;
                  item.Pattern = pattern;
                  item.FactoryId = factoryId;
                  item.IconResourceName = iconName;
                  item.IconResourceAssembly = iconResourceAssembly;
                  if (!string.IsNullOrEmpty(iconName) && !string.IsNullOrEmpty(iconResourceAssembly))
                    item.ImagesCode = (iconResourceAssembly + "." + iconName).GetHashCode();
                  item.InitialViewName = initialViewName;
                  items.Add(item);
                }
              }
              finally
              {
                itemKey.Close();
              }
            }
          }

          // Sorting runs once, after all subkeys have been read.
          items.Sort(new ItemInfoComparer());
        }
        finally
        {
          itemsKey.Close();
        }
      }
      initialized = true;
    }
  }
}
