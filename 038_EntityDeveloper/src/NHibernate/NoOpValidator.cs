/*
 * A Validator that only forwards its object to the base and whose Finish does nothing.
 */
using System.ComponentModel.Design;
using EntityDeveloper.NHibernate;
using EntityDeveloper;

namespace EntityDeveloper.NHibernate
{
	internal class NoOpValidator : Validator
	{
		public NoOpValidator(IValidable obj)
			: base(obj)
		{ }

		public override void Finish()
		{ }
	}
}
