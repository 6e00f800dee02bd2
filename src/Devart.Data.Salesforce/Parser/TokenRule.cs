// Own code: the scanner rule of TextScanner (TextScanner.cs) and SqlTokenizer, written from its callers: a rule starts at
// Cursor, moves Cursor past its token and returns the token kind.
namespace Devart.Data.Internal.Parser
{
	internal delegate int TokenRule();
}
