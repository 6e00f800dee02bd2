/*
 * Validator for LINQ models whose Finish step does nothing.
 */
namespace EntityDeveloper.Linq
{
    internal class LinqValidator : Validator
	{
        public LinqValidator(IValidable container)
            : base(container)
        {
        }

		public override void Finish() { }
	}
}
