/*
 * Moves user settings between settings controllers and XML files, and gathers setting descriptors
 * from a registry tree. Export writes a UserSettings root carrying a Version attribute, with one
 * Settings element per descriptor whose controller can be resolved, and lets that controller write
 * its own content inside it. Import walks the file's Settings elements, matches each one by
 * category against the caller's list and hands the positioned reader to the matching controller. A
 * module id picks the controller, and an empty id means the options service. Per-setting failures
 * go to an optional error handler, whose ref flag decides whether the loop carries on.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Xml;
using System.IO;
using Devart.Shell.Utils;
using Microsoft.Win32;

namespace Devart.Shell
{
  #region UserSettingsManager class

  internal sealed class UserSettingsManager
  {
    #region Constants

    public const string Settings = "Settings";
    public const string Category = "Category";
    public const string Controller = "Controller";
    public const string Version = "Version";
    /// <summary>
    /// Written as the root element's Version attribute by ExportSettings.
    /// </summary>
    public const string CurrentFileFormatVersion = "1.1";

    public const string UserSettings = "UserSettings";
    public const string UserSettingsCaption = "Caption";
    public const string UserSettingsCategory = "Category";
    public const string UserSettingsCategoryId = "CategoryId";
    public const string UserSettingsDescription = "Description";
    public const string UserSettingsExtentsion = ".settings";
    public const string UserSettingsFolder = "UserSettingsFolder";
    public const string UserSettingsModuleId = "ModuleId";
    public const string UserSettingsResourceAssembly = "ResourceAssembly";
    public const string UserSettingsWizard = "UserSettingsWizard";
    #endregion

    #region Static Methods

    /// <summary>
    /// Gets the list of <b>UserSettingInfo</b> from the existing settings file.
    /// </summary>
    /// <param name="filePath">Path to the settings file</param>
    /// <returns>List of user settings information at supplied settings file.</returns>
    public static List<UserSettingInfo> GetSettingsFromFile(string filePath)
    {
      List<UserSettingInfo> settings = new List<UserSettingInfo>();

      XmlTextReader xmlIn = null;

      UserSettingInfo info = UserSettingInfo.Empty;
      try
      {
        xmlIn = new XmlTextReader(new StreamReader(filePath));
        xmlIn.DtdProcessing = DtdProcessing.Prohibit;
        xmlIn.XmlResolver = null;

        xmlIn.WhitespaceHandling = WhitespaceHandling.None;
        // MoveToContent skips the XML declaration, and ReadStartElement then consumes the root,
        // leaving the reader on the first Settings child.
        xmlIn.MoveToContent();
        xmlIn.ReadStartElement();             // User settings

        // The loop ends at the root's end tag, so each child element adds exactly one entry.
        while (xmlIn.NodeType != XmlNodeType.EndElement)
        {
          ReadInfo(out info, xmlIn);
          settings.Add(info);
          // ReadInfo leaves the reader on an attribute, and Skip moves past the rest of the
          // current element so the next pass starts on its sibling.
          xmlIn.Skip();
        }
      }
      catch (XmlException e)
      {
        // Only XML parse errors are wrapped here; I/O errors such as a missing file propagate
        // unchanged.
        throw new MessageException(string.Format(CultureInfo.CurrentCulture, ShellSR.UserSettingsInvalidFileContent, filePath), e);
      }
      finally
      {
        if (xmlIn != null)
          xmlIn.Close();
      }

      return settings;
    }

    /// <summary>
    /// Gets the list of <b>UserSettingInfo</b> from the registry storage.
    /// </summary>
    /// <param name="key">Registry key, holding user settings</param>
    /// <returns>List of user settings information from registry.</returns>
    public static List<UserSettingInfo> GetSettingsFromRegistry(RegistryKey key)
    {
      List<UserSettingInfo> settings = new List<UserSettingInfo>();

      // Recurses depth-first through the key and all its subkeys, appending a parent's descriptor
      // before its children's.
      RetrieveSettings(key, settings);

      return settings;
    }

    /// <summary>
    /// Saving <b>UserSettings</b> to the file.
    /// </summary>
    /// <param name="filePath">Path to settings file</param>
    /// <param name="settings">List of user settings information for exporting</param>
    /// <param name="errorHandler">An error handler delegate</param>
    public static bool ExportSettings(string filePath, List<UserSettingInfo> settings, UserSettingsProcessErrorHandler errorHandler)
    {
      bool result = false;
      Exception exception = null;

      // An empty list returns false without creating or touching the file.
      if (settings.Count == 0)
        return result;

      UserSettingInfo currentSetting = UserSettingInfo.Empty;

      XmlTextWriter xmlOut = null;
      IUserSettings controller = null;

      try
      {
        // The writer creates or overwrites the file before any controller runs.
        xmlOut = new XmlTextWriter(filePath, Encoding.UTF8);
        xmlOut.Formatting = Formatting.Indented;
        xmlOut.WriteStartDocument();
        xmlOut.WriteStartElement(UserSettings);
        xmlOut.WriteAttributeString(Version, CurrentFileFormatVersion);
        
        for (int i = 0; i < settings.Count; i++)
        {
          currentSetting = settings[i];
          controller = GetSettingsController(currentSetting.ModuleId);

          if (controller != null)
          {
            xmlOut.WriteStartElement(Settings);
            xmlOut.WriteAttributeString(Category, currentSetting.Category);
            // The "B" format writes the GUID in braces, and Guid.Empty is written as an empty
            // string, which ReadInfo turns back into Guid.Empty, the options service.
            xmlOut.WriteAttributeString(Controller, (currentSetting.ModuleId == Guid.Empty ? "" : currentSetting.ModuleId.ToString("B")));
            // The finally block closes the Settings element even when the controller throws;
            // exceptions of the five caught types end the export, and other types leave the
            // method.
            try
            {
              controller.ExportSettings(currentSetting.Category, xmlOut);
            }
            finally
            {
              xmlOut.WriteEndElement();
            }
          }
          else if (!ProcessError(errorHandler, controller, currentSetting, null))
            break;
        }

        xmlOut.WriteEndElement();
        // Reached after the loop finishes or breaks, so a break still yields true for the elements
        // already written.
        result = true;
      }
      catch (XmlException exc)
      {
        exception = exc;
      }
      catch (IOException exc)
      {
        exception = exc;
      }
      catch (ArgumentException exc)
      {
        exception = exc;
      }
      catch (UnauthorizedAccessException exc)
      {
        exception = exc;
      }
      catch (NotSupportedException exc)
      {
        exception = exc;
      }
      finally
      {
        if (xmlOut != null)
          xmlOut.Close();
      }

      // A caught exception is reported once with empty info and a null controller; the handler's
      // flag is ignored and false is returned.
      if (exception != null && errorHandler != null)
      {
        bool handled = true;

        errorHandler(UserSettingInfo.Empty, null, exception, ref handled);
      }

      return result;
    }

    /// <summary>
    /// Import <b>UserSettings</b> from the file.
    /// </summary>
    /// <param name="filePath">Path to the settings file</param>
    /// <param name="settings">List of user settings information for importing</param>
    /// <param name="errorHandler">An error handler delegate</param>
    public static bool ImportSettings(string filePath, List<UserSettingInfo> settings, UserSettingsProcessErrorHandler errorHandler)
    {
      bool result = true;

      // Nothing to match against, so the file is never opened.
      if (settings.Count == 0)
        return false;

      XmlTextReader xmlIn = null;

      try
      {
        xmlIn = new XmlTextReader(new StreamReader(filePath));
        xmlIn.DtdProcessing = DtdProcessing.Prohibit;
        xmlIn.XmlResolver = null;

        xmlIn.WhitespaceHandling = WhitespaceHandling.None;
        xmlIn.MoveToContent();
        xmlIn.ReadStartElement();          // User Settings

        // ReadSettings returns false at the root's end tag or after a failure the handler did not
        // accept, which ends the loop.
        while (!xmlIn.EOF)
        {
          if (!ReadSettings(xmlIn, settings, errorHandler))
            break;
        }
        xmlIn.ReadEndElement();
        result = true;
      }
      catch (XmlException x)
      {
        // Only XML parse errors are traced and turned into false; other exceptions rethrown by
        // ReadSettings when there is no handler propagate.
        ServiceManager.TraceException(null, x);
        result = false;
      }
      finally
      {
        if (xmlIn != null)
          xmlIn.Close();
      }
      return result;
    }

    /// <summary>
    /// Reseting user settings to their default states.
    /// </summary>
    /// <param name="settings">List of user settings information for resetting</param>
    /// <param name="errorHandler">An error handler delegate</param>
    public static bool ResetSettings(List<UserSettingInfo> settings, UserSettingsProcessErrorHandler errorHandler)
    {
      // Counts only successful resets. For example, with three settings where one controller
      // throws and the handler continues, processed is 2 and the result is false. An empty list
      // returns true because 0 == 0.
      int processed = 0;
      foreach (UserSettingInfo setting in settings)
      {
        IUserSettings controller = GetSettingsController(setting.ModuleId);
        if (controller == null)
        {
          if (!ProcessError(errorHandler, controller, setting, null))
            break;
          continue;
        }

        try
        {
          controller.ResetSettings(setting.Category);
        }
        catch (Exception e)
        {
          // With no handler, the exception goes to ServiceManager.HandleException and the loop
          // moves on to the next setting.
          if (errorHandler != null)
          {
            if (!ProcessError(errorHandler, controller, setting, e))
              break;
          }
          else
            ServiceManager.HandleException(controller, e);

          continue;
        }

        processed++;
      }

      return processed == settings.Count;
    }

    #endregion

    #region Private Class Methods

    /// <summary>
    /// An empty id resolves to the options service and any other id loads that module; the result
    /// is null when the object doesn't implement IUserSettings.
    /// </summary>
    private static IUserSettings GetSettingsController(Guid moduleId)
    {
      if (moduleId == Guid.Empty)
        return ServiceManager.Options as IUserSettings;
      else
        return ServiceManager.Modules.LoadModule(moduleId) as IUserSettings;
    }

    private static bool ReadSettings(XmlTextReader xmlIn, List<UserSettingInfo> settings, UserSettingsProcessErrorHandler errorHandler)
    {
      // The root's end tag signals that no Settings elements remain.
      if (xmlIn.NodeType == XmlNodeType.EndElement)
        return false;

      bool result = false;

      UserSettingInfo serialized = UserSettingInfo.Empty;
      IUserSettings controller = null;
      // Recorded so that error recovery can climb back to this element's level.
      int depth = xmlIn.Depth;

      try
      {
        // Self-closing elements have no controller content, so they are passed over before the
        // attributes are read.
        while (xmlIn.IsEmptyElement) 
          xmlIn.Skip();
       
        ReadInfo(out serialized, xmlIn);

        // Matching uses category only and takes the first hit; the module id stored in the file is
        // not used, and the caller's ModuleId picks the controller.
        UserSettingInfo current = settings.Find(delegate(UserSettingInfo setting) { return setting.Category == serialized.Category; });
        // A category the caller didn't ask for is skipped as a whole element.
        if (UserSettingInfo.IsEmpty(current))
          xmlIn.Skip();
        else
        {
          // Read moves off the attribute onto the element's first content node, where the
          // controller starts reading; ReadEndElement then consumes the Settings end tag.
          xmlIn.Read();
          controller = GetSettingsController(current.ModuleId);
          // A null controller throws here and is treated like any other failure in the catch
          // below.
          controller.ImportSettings(current.Category, xmlIn);
          xmlIn.ReadEndElement();
        }
        result = true;
      }
      catch (Exception e)
      {
        if (errorHandler != null)
        {
          // result is still false when it reaches the handler, and serialized may still be Empty
          // if ReadInfo failed; the handler sets it to true to continue the import.
          errorHandler(serialized, controller, e, ref result);
          if (result)
          {
            // Moves past the failed Settings element so the next pass starts on its sibling.
            xmlIn.MoveToElement();
            while (xmlIn.Depth > depth)
              xmlIn.Read();
            xmlIn.Skip();
          }
        }
        else
          throw;
      }
      
      // False makes ImportSettings stop reading further Settings elements.
      return result;
    }

    private static void ReadInfo(out UserSettingInfo setting, XmlTextReader xmlIn)
    {
      setting = UserSettingInfo.Empty;

      // Throws only when the element has no attribute and the reader reports no value.
      if (!xmlIn.MoveToFirstAttribute() && !xmlIn.HasValue)
        throw new MessageException("Invalid settings file content.");
      
      // Attributes are taken by position, not by name: the first is the category and the second
      // the module id. For example, Category="X" Controller="" leaves ModuleId as Guid.Empty.
      xmlIn.ReadAttributeValue();
      setting.Category = xmlIn.Value;
      if (xmlIn.MoveToNextAttribute() && xmlIn.HasValue)
      {
        xmlIn.ReadAttributeValue();
        if (!string.IsNullOrEmpty(xmlIn.Value))
          setting.ModuleId = new Guid(xmlIn.Value);
      }
    }

    private static void RetrieveSettings(RegistryKey key, List<UserSettingInfo> result)
    {
      UserSettingInfo setting = UserSettingInfo.Empty;
      // A value that isn't a string throws InvalidCastException; a missing value yields null.
      setting.Category = (string)key.GetValue(Category);

      string moduleIdString = (string)key.GetValue(UserSettingsModuleId);
      if (moduleIdString != null)
        setting.ModuleId = new Guid(moduleIdString);
      if (!UserSettingInfo.IsEmpty(setting))
        result.Add(setting);

      string[] childKeys = key.GetSubKeyNames();
      // Children are visited after the parent, so the list is in depth-first pre-order.
      foreach (string childKey in childKeys)
        RetrieveSettings(key.OpenSubKey(childKey), result);
    }

    /// <summary>
    /// With no handler, handled stays false, so callers stop at the first problem; a handler has to
    /// set it to true to continue.
    /// </summary>
    private static bool ProcessError(UserSettingsProcessErrorHandler errorHandler, IUserSettings controller, UserSettingInfo info, Exception exception)
    {
      bool handled = false;
      if (errorHandler != null)
        errorHandler(info, controller, exception, ref handled);
      return handled;
    }

    #endregion

  }

  #endregion

}
