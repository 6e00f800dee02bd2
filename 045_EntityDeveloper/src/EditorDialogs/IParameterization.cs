/*
 * Lets an editor object expose its template parser parameters as a list.
 */
using System.Collections.Generic;

namespace EntityDeveloper.EditorDialogs
{
	public interface IParameterization
	{
		List<TemplateParserParameter> TemplateParameters { get; }
	}
}
