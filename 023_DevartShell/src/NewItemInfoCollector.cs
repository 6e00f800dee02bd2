/*
 * Reads the NewItemDialog registry key once into a process-wide cache of dialog groups, kept both
 * as a sorted list and as a table keyed by lower-case group name, and resolves item icons into
 * cached small and large bitmaps. GatherInfo creates every table, so it must run before Groups,
 * GroupTable or GetItemImages are used; each group's items are loaded later and lazily by
 * FileGroupInfo.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.Reflection;
using Devart.Shell.Utils;
using Devart.Shell.Controls;

namespace Devart.Shell
{
  internal sealed class NewItemInfoCollector
  {
    internal const string RegistryKeyName = "NewItemDialog";
    internal const string SnippetExtension = "snippet";
    #region Static stuff (global info cache)

    /// <summary>
    /// Guards GatherInfo so repeated calls keep the first result; it is set even when the registry
    /// key is absent, leaving the collections empty.
    /// </summary>
    private static bool initialized;

    private static List<GroupInfo> itemGroups;
    private static Hashtable groupTable;

    /// <summary>
    /// Maps an ImagesCode hash to its ImagePair, so items sharing an icon resource or file
    /// extension load their images once.
    /// </summary>
    private static Hashtable itemImageTable;

    public static List<GroupInfo> Groups
    {
      get { return itemGroups; }
    }
    public static Hashtable GroupTable
    {
      get { return groupTable; }
    }

    public static void GatherInfo()
    {
      if (initialized)
        return;

      itemGroups = new List<GroupInfo>();
      groupTable = new Hashtable();
      itemImageTable = new Hashtable();
      RegistryKey groupsKey = null;
      try
      {
        groupsKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + RegistryKeyName, false);
      }
      catch (Exception e)
      {
        Tracer.WriteException(e);
      }
      if (groupsKey != null)
      {
        try
        {
          string[] groupNames = null;
          try
          {
            groupNames = groupsKey.GetSubKeyNames();
          }
          catch (Exception ex)
          {
            Tracer.WriteException(ex);
          }
          if (groupNames != null)
          {
            foreach (string groupName in groupNames)
            {
              RegistryKey groupKey = null;
              try
              {
                groupKey = groupsKey.OpenSubKey(groupName, false);
              }
              catch (Exception ex)
              {
                Tracer.WriteException(ex);
              }
              if (groupKey == null)
                continue;

              try
              {
                // Only group attributes are read here; the group's items stay unread until its
                // Items property is first used.
                FileGroupInfo group = new FileGroupInfo();
                group.Name = groupName;
                group.DisplayName = MiscUtils.GetStringResource(groupKey, "DisplayName", groupName);
                group.Description = MiscUtils.GetStringResource(groupKey, "Description", "");
                try
                {
                  // A non-DWORD value throws on the cast, and the group keeps its default order.
                  group.DisplayOrder = (int)groupKey.GetValue("DisplayOrder", group.DisplayOrder);
                }
                catch { }
                try
                {
                  string factoryIdStr = groupKey.GetValue("FactoryId", null) as string;
                  if (factoryIdStr != null)
                    group.FactoryId = new Guid(factoryIdStr);
                }
                catch { }

                itemGroups.Add(group);
                // Lookups go by lower-cased name; Hashtable.Add throws if that key is already
                // present.
                groupTable.Add(group.Name.ToLower(), group);
              }
              finally
              {
                groupKey.Close();
              }
            }
            itemGroups.Sort(new GroupInfoComparer());
          }
        }
        finally
        {
          groupsKey.Close();
        }
      }
      initialized = true;

    }

    public static ImagePair GetItemImages(FileItemInfo itemInfo)
    {
      // Looks up by the code the item carries, which is the assembly-and-resource hash when both
      // were registered.
      object cachedImages = itemImageTable[itemInfo.ImagesCode];
      if (cachedImages != null)
        return (ImagePair)cachedImages;

      Icon resIcon = null;
      // Only the listed load and format exceptions are traced and fall through to the extension
      // icon; any other exception propagates.
      if (!string.IsNullOrEmpty(itemInfo.IconResourceAssembly) && !string.IsNullOrEmpty(itemInfo.IconResourceName))
      {
        Assembly itemImagesDll = null;
        try
        {
          itemImagesDll = Assembly.Load(itemInfo.IconResourceAssembly);
          if (itemImagesDll != null)
          {
            Stream stream = itemImagesDll.GetManifestResourceStream(itemInfo.IconResourceName);
            if (stream != null)
              resIcon = new Icon(stream);
          }
        }
        catch (ArgumentNullException e)
        {
          Tracer.WriteException(e);
        }
        catch (ArgumentException e)
        {
          Tracer.WriteException(e);
        }
        catch (FileNotFoundException e)
        {
          Tracer.WriteException(e);
        }
        catch (FileLoadException e)
        {
          Tracer.WriteException(e);
        }
        catch (BadImageFormatException e)
        {
          Tracer.WriteException(e);
        }

      }
      Icon icon16, icon32;
      if (resIcon == null)
      {
        string itemExt;
        if (itemInfo.TemplateItem)
          itemExt = Path.GetExtension(itemInfo.Name);
        else
          itemExt = Path.GetExtension(itemInfo.Pattern);

        // Without an embedded icon the item's code is rewritten to the hash of its extension, such
        // as ".sql", so later calls for this item and others with that extension hit the same
        // cache entry.
        int itemImageCode = itemExt.GetHashCode();
        itemInfo.ImagesCode = itemImageCode;

        cachedImages = itemImageTable[itemImageCode];
        if (cachedImages != null)
          return (ImagePair)cachedImages;

        icon16 = MiscUtils.ExtractAssociatedIcon(itemExt, true);
        icon32 = MiscUtils.ExtractAssociatedIcon(itemExt, false);

        // If the shell gives neither size, nothing is returned or cached; a single missing size is
        // scaled from the other.
        if (icon16 == null && icon32 == null)
          return null;
        else if (icon16 == null)
          icon16 = new Icon(icon32, 16, 16);
        else if (icon32 == null)
          icon32 = new Icon(icon16, 32, 32);
      }
      else
      {
        icon16 = new Icon(resIcon, 16, 16);
        icon32 = new Icon(resIcon, 32, 32);
        resIcon.Dispose();
      }
      ImagePair images = new ImagePair();
      // Only the bitmaps are kept; the icons are disposed right after conversion.
      images.SmallImage = icon16.ToBitmap();
      images.LargeImage = icon32.ToBitmap();
      icon16.Dispose();
      icon32.Dispose();

      itemImageTable[itemInfo.ImagesCode] = images;

      return images;
    }

    #endregion
  }
}
