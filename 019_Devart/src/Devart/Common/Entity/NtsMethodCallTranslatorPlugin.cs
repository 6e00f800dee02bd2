/*
 * Supplies EF Core's method-call translation step with one translator, created from the injected
 * SQL expression factory. The list can be reached only through the interface because Translators
 * is implemented explicitly.
 */
namespace Devart.Common.Entity
{
	using Microsoft.EntityFrameworkCore.Query;
	using System.Collections.Generic;

	internal class NtsMethodCallTranslatorPlugin : IMethodCallTranslatorPlugin
	{
		private readonly IEnumerable<IMethodCallTranslator> _translators;

		public NtsMethodCallTranslatorPlugin(ISqlExpressionFactory sqlExpressionFactory)
		{
			_translators = new IMethodCallTranslator[]
			{
				new NetTopologyMethodCallTranslator(sqlExpressionFactory)
			};
		}

		IEnumerable<IMethodCallTranslator> IMethodCallTranslatorPlugin.Translators => _translators;
	}
}
