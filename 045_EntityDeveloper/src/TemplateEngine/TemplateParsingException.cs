/*
 * Exception that carries only a message, for template parsing failures.
 */
using System;


namespace EntityDeveloper.TemplateEngine
{
  public class TemplateParsingException : Exception
  {
    public TemplateParsingException(string message)
      : base(message)
    {
    }
  }
}
