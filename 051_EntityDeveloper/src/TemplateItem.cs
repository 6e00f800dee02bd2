/*
 * Pairs a name and a template file path with a parsed Template object. The template is parsed from
 * the file on first access to TemplateObject, or earlier by LoadTemplate from the file or from
 * supplied text. All parsing goes through the same template service's ParseStream.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;

using Microsoft.Win32;
using Devart.Common;
using System.IO;

namespace EntityDeveloper
{
  public class TemplateItem
  {
    #region Fields

    private String fName;
    private String fFileName;
    private Template fTemplate;

    #endregion

    #region Constructors

    public TemplateItem(string name, string filename)
    {
      fName = name;
      fFileName = filename;
      fTemplate = null;
    }

    #endregion

    #region Properties

    internal string Name
    {
      get { return fName; }
      set { fName = value; }
    }

    internal string FileName
    {
      get { return fFileName; }
      set { fFileName = value; }
    }

    #endregion
    #region Methods

    /// <summary>
    /// Parses the supplied text rather than the file and replaces any cached template.
    /// </summary>
    internal void LoadTemplate(string text)
    {
      using (StringReader reader = new StringReader(text))
      {
        fTemplate = TemplateServices.GetTemplateService().ParseStream(reader);
      }
    }

    internal void LoadTemplate()
    {
      using (StreamReader reader = new StreamReader(fFileName))
      {
        fTemplate = TemplateServices.GetTemplateService().ParseStream(reader);
      }
    }

    #endregion

    internal Template TemplateObject
    {
      get
      {
        // The file is parsed only once; changing FileName afterwards has no effect until
        // LoadTemplate is called.
        if (fTemplate == null)
        {
          using (StreamReader reader = new StreamReader(fFileName))
          {
            fTemplate = TemplateServices.GetTemplateService().ParseStream(reader);
          }
        }
        return fTemplate;
      }
    }
    public bool IsSystem
    {
      get
      {
        // This check uses Name, so renaming an item can change whether it counts as a system
        // template.
        return TemplateSystem.SystemTemplatesNames.Contains(fName);
      }
    }

    public override string ToString()
    {
      return Name;
    }


  }
}
