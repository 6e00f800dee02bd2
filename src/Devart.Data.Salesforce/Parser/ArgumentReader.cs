// Own code: the reader of the arguments the parser passes with its CreateNode events (element 0 is the node
// kind, the others the node's parts), written from the statement builders' calls.
namespace Devart.Data.Internal.Parser
{
	internal static class ArgumentReader
	{
		// The argument at the index, or the type's default when the parser passed fewer or a null.
		public static T GetParameter<T>(object[] arguments, int index)
		{
			if (arguments == null || index >= arguments.Length || arguments[index] == null)
				return default(T);
			return (T)arguments[index];
		}

		// An identifier as the statement names it: a quoted name loses its quotes, a plain one stays as written.
		public static string CaseIdent(string name)
		{
			if (name == null || name.Length < 2)
				return name;
			char first = name[0];
			char last = name[name.Length - 1];
			if ((first == '"' && last == '"') || (first == '`' && last == '`'))
				return name.Substring(1, name.Length - 2).Replace(new string(first, 2), new string(first, 1));
			if (first == '[' && last == ']')
				return name.Substring(1, name.Length - 2);
			return name;
		}
	}
}
