using System;

namespace EntityDeveloper.Serialization
{
  // A model file that can't be read; the ORM serializers derive their own (EdmException, ...).
  public class ParseException : Exception
  {
    public ParseException() { }

    public ParseException(string message) : base(message) { }

    public ParseException(string message, Exception innerException) : base(message, innerException) { }
  }
}
