/*
 * A ParseException for LINQ serialization; the private parameterless constructor means every
 * instance is created with a message.
 */
namespace EntityDeveloper.Linq.Serialization
{
  using System;

  using EntityDeveloper.Serialization;

  internal class LinqParseException : ParseException
  {
    private LinqParseException()
    {
    }

    public LinqParseException(string message)
      : base(message)
    {
    }

    public LinqParseException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
