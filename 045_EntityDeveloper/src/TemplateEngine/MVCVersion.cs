/*
 * Lists two MVC targets, each tagged with a display Description; conversion to and from text goes
 * through CustomMemberNameEnumConverter.
 */
using System.ComponentModel;

namespace EntityDeveloper.TemplateEngine
{
  [TypeConverter(typeof(CustomMemberNameEnumConverter<MVCVersion>))]
  public enum MVCVersion
  {
    [Description("ASP.NET MVC")]
    MVC,
    [Description("ASP.NET Core MVC")]
    Core
  }
}
