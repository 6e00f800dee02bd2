/*
 * A plain value type of public text fields and a tag array, with no methods or validation, so
 * every field starts out null.
 */
using System;

namespace Devart.Common.Addin
{
  struct ConnectionInfo
  {
    // Fields
    public string DisplayName;
    public string Description;
    public string Version;
    public string Publisher;
    public string Copyright;

    public string[] Tags;

    public string Url;
    public string IconPath;
    public string HelpUrl;
    public string Author;
    public string License;
    public string Category;
    public string Keywords;
    public string Summary;
  }
}
