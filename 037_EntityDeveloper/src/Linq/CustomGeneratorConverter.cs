/*
 * Gives the property grid the LinqConnect id generators, keyed by display name, along with the
 * type to use for a custom generator.
 */
using System;
using System.ComponentModel.Design;

using Devart.ObjectModel;

using EntityDeveloper.Common;
using EntityDeveloper.CodeGeneration.Linq;

namespace EntityDeveloper.Linq
{
	internal class CustomGeneratorConverter : PropertyIdGeneratorConverter
	{
		public CustomGeneratorConverter()
			: base(true, true) { }

		protected override void FillGenerators()
		{
			// Indexer assignment replaces any entry already stored under a name instead of adding
			// a second one.
			generators["Identity"] = typeof(EntityDeveloper.IdentityGenerator);
			generators["Sequence"] = typeof(LinqConnectSequenceGenerator);
			generators["TableHiLo"] = typeof(LinqConnectTableHiLoGenerator);
			generators["SequenceHiLo"] = typeof(EntityDeveloper.SequenceHiLoGenerator);
			generators["Guid"] = typeof(EntityDeveloper.GuidGenerator);
		}

		protected override Type GetCustomGeneratorType()
		{ return typeof(LinqConnectCustomGenerator); }
	}
}
