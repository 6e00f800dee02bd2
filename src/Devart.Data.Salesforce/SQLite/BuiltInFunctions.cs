// Own code: the built-in functions SQLiteConnection registers on every open that no part names (05..53,
// 55..58). Their SQL names are nowhere, so no function is bound for them: SQLite's own built-in functions stand
// in, and registering one records only its entry in the connection's registry (neither a scalar function, an
// aggregate nor a collation).
namespace Devart.Data.SQLite
{
	/// <summary>
	/// Abstract, so only the numbered classes below are ever created. None of them overrides
	/// anything, so each behaves exactly as this base.
	/// </summary>
	internal abstract class UnnamedBuiltInFunction : FunctionBase
	{
		/// <summary>
		/// Every derived class takes the implicit constructor, so all 53 of them (49 from 05 to 53,
		/// four from 55 to 58) pass this same 0 to FunctionBase. A change here changes it for all
		/// of them.
		/// </summary>
		protected UnnamedBuiltInFunction() : base(0) { }
	}

	/// <summary>
	/// Empty sealed classes that differ only in their type. Giving one a member makes it behave
	/// differently from its siblings.
	/// </summary>
	internal sealed class BuiltInFunction05 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction06 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction07 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction08 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction09 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction10 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction11 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction12 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction13 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction14 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction15 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction16 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction17 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction18 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction19 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction20 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction21 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction22 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction23 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction24 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction25 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction26 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction27 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction28 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction29 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction30 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction31 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction32 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction33 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction34 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction35 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction36 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction37 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction38 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction39 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction40 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction41 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction42 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction43 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction44 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction45 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction46 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction47 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction48 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction49 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction50 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction51 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction52 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction53 : UnnamedBuiltInFunction { }
	/// <summary>
	/// The run goes from 53 straight to 55; no class 54 is declared here.
	/// </summary>
	internal sealed class BuiltInFunction55 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction56 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction57 : UnnamedBuiltInFunction { }
	internal sealed class BuiltInFunction58 : UnnamedBuiltInFunction { }
}
