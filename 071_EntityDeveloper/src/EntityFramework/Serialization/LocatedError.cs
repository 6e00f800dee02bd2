/*
 * Abstract base for serialization errors, holding the message and source line number given at
 * construction; neither can change afterwards.
 */
using EntityDeveloper.Serialization;

namespace EntityDeveloper.EntityFramework.Serialization
{
	internal abstract class LocatedError
	{
		string _errorText;
		int _lineNumber;

		public LocatedError(string errorText, int lineNumber)
		{
			_errorText = errorText;
			_lineNumber = lineNumber;
		}

		public string GetErrorText()
		{
			return _errorText;
		}

		public int GetLineNumber()
		{
			return _lineNumber;
		}
	}
}
