/*
 * Located error that also carries the MethodParameter it concerns, returned by GetParameter.
 */
using EntityDeveloper.Serialization;

namespace EntityDeveloper.EntityFramework.Serialization
{
	internal class MethodParameterError : LocatedError
	{
		private MethodParameter _parameter;

		public MethodParameterError(MethodParameter parameter, string errorText, int lineNum)
			: base(errorText, lineNum)
		{
			_parameter = parameter;
		}

		public MethodParameter GetParameter()
		{
			return _parameter;
		}
	}
}
