// Own code: the rules of the generated SQL parser that no part file holds, written from their callers and the
// neighbouring rules, in their style (a failed match returns at once; events only outside a trial). They read
// the SQL the provider's commands need: names (a.b), values (literals, parameters, names, CASE, a bracketed
// value, a function call) joined by operators, bracketed lists, FROM targets and the type names.
// Token numbers as the rules use them: 34 a name, 27 and 30 parameters, 71 '.', 48 '*', 68 '(', 69 ')', 95 ',',
// 75 CASE, 93 a trailing clause's keyword.
using System;
using Antlr.Runtime;
using Devart.Data.Expressions;
using Devart.Data.Internal.Parser;

internal partial class SqlExpressionParser
{
	private static readonly TokenSet FollowRuleToken = new TokenSet(new ulong[0]);

	// The decision number of a NoViableAltException where the rules name none.
	private const int ExpectedTokenType = 0;

	// The operators between two values: comparisons, arithmetic, concatenation, AND and OR.
	private static readonly int[] ValueOperators = { 42, 43, 45, 46, 47, 48, 49, 50, 51, 203, 204, 205 };

	// A statement of a command: a query (SELECT, 146), an INSERT (256), an UPDATE (248) or a DELETE (247).
	public void ParseSqlStatement()
	{
		try
		{
			switch (input.LA(1))
			{
				case 146:
					ParseQueryExpression();
					break;
				case 256:
					ParseInsertStatement();
					break;
				case 248:
					ParseUpdateStatement();
					break;
				case 247:
					ParseDeleteStatement();
					break;
				default:
					Expect(-1, SkipExpectations ? null : new int[] { 146, 247, 248, 256 }, true);
					throw new NoViableAltException("", ExpectedTokenType, 0, input);
			}
		}
		catch (RecognitionException e)
		{
			ReportError(e);
			Recover(input, e);
		}
	}

	// A name, maybe qualified: name { '.' name }.
	public string ParseName()
	{
		string name = null;
		try
		{
			IToken part = input.LT(1);
			Match(input, 34, FollowRuleToken);
			if (failed) return name;
			name = part.Text;
			while (input.LA(1) == 71 && input.LA(2) == 34)
			{
				Match(input, 71, FollowRuleToken);
				part = input.LT(1);
				Match(input, 34, FollowRuleToken);
				if (failed) return name;
				name += "." + part.Text;
			}
		}
		catch (RecognitionException e)
		{
			ReportError(e);
			Recover(input, e);
		}
		return name;
	}

	public string ParseObjectName()
	{
		return ParseName();
	}

	public string ai()
	{
		return ParseName();
	}

	public void dh()
	{
		ParseName();
	}

	// A name list: name { ',' name }.
	public void ParseColumnList()
	{
		try
		{
			ParseName();
			if (failed) return;
			while (input.LA(1) == 95)
			{
				Match(input, 95, FollowRuleToken);
				ParseName();
				if (failed) return;
			}
		}
		catch (RecognitionException e)
		{
			ReportError(e);
			Recover(input, e);
		}
	}

	public void ParseAliasColumnList()
	{
		Match(input, 68, FollowRuleToken);
		if (failed) return;
		ParseColumnList();
		if (failed) return;
		Match(input, 69, FollowRuleToken);
	}

	// A value: operand { operator operand }.
	public SqlExpression dp()
	{
		SqlExpression res = null;
		try
		{
			res = ParseValueOperand();
			if (failed) return res;
			while (Array.IndexOf(ValueOperators, input.LA(1)) >= 0)
			{
				ConsumeToken();
				ParseValueOperand();
				if (failed) return res;
			}
		}
		catch (RecognitionException e)
		{
			ReportError(e);
			Recover(input, e);
		}
		return res;
	}

	// An operand: '(' value ')', CASE, a function call, a name, a parameter or a literal.
	private SqlExpression ParseValueOperand()
	{
		SqlExpression res = null;
		int la = input.LA(1);
		if (la == 68)
		{
			Match(input, 68, FollowRuleToken);
			if (failed) return res;
			res = dp();
			if (failed) return res;
			Match(input, 69, FollowRuleToken);
		}
		else if (la == 75)
			res = ParseCaseExpression();
		else if (la == 34 && input.LA(2) == 68)
		{
			res = ParseFunctionName();
			if (failed) return res;
			ParseFunctionSuffix();
		}
		else if (la == 27 || la == 30)
			res = ParseOperand3();
		else if (la == 34)
		{
			string name = ParseName();
			if (!failed && backtracking == 0)
				res = Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Column, name });
		}
		else if (la == TokenTypes.EndOfFile || la == 69 || la == 95)
		{
			if (backtracking > 0)
			{
				failed = true;
				return res;
			}
			throw new NoViableAltException("", ExpectedTokenType, 0, input);
		}
		else
		{
			IToken token = input.LT(1);
			ConsumeToken();
			if (backtracking == 0)
				res = Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Constant, token.Text });
		}
		return res;
	}

	public void ParseValueExpression() { dp(); }
	public void ParseNestedExpression() { dp(); }
	public void ParseSearchCondition() { dp(); }
	public void ParseCondition() { dp(); }
	public void ParseLogicalExpression() { dp(); }
	public void ParseBitwiseExpression() { dp(); }
	public void ParsePrimaryExpression() { ParseValueOperand(); }
	public void ParseAtom() { ParseValueOperand(); }
	public void ee() { dp(); }
	public SqlExpression ParseBracketedExpression() { return dp(); }
	public SqlExpression b5() { return dp(); }

	// An operand whose text the caller keeps.
	public string l()
	{
		string text = GetTokenText(1);
		dp();
		return text;
	}

	public string cv()
	{
		return l();
	}

	// An aggregate's argument: '*' or a value.
	public SqlExpression ParseAggregateArgument()
	{
		if (input.LA(1) == 48)
		{
			Match(input, 48, FollowRuleToken);
			return null;
		}
		return dp();
	}

	public SqlExpression ParseFunctionName()
	{
		string name = ParseName();
		if (failed || backtracking > 0)
			return null;
		return Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Column, name });
	}

	// A call's arguments: '(' [ list ] ')'.
	public void ParseFunctionSuffix()
	{
		Match(input, 68, FollowRuleToken);
		if (failed) return;
		if (input.LA(1) != 69)
		{
			ParseBracketedList2();
			if (failed) return;
		}
		Match(input, 69, FollowRuleToken);
	}

	// The values inside brackets: value { ',' value }.
	public void ParseBracketedList2()
	{
		ParseAggregateArgument();
		if (failed) return;
		while (input.LA(1) == 95)
		{
			Match(input, 95, FollowRuleToken);
			dp();
			if (failed) return;
		}
	}

	// A sign or NOT before a value.
	public void ParsePrefixTerm()
	{
		ConsumeToken();
	}

	public void ParseNestedQuery()
	{
		ParseQueryExpression();
	}

	public void ParseNestedValues()
	{
		ParseValueList();
	}

	// FROM name, as the statements' FROM target.
	public void ParseSourceClause()
	{
		ParseFromTarget();
	}

	public void az()
	{
		ParseFromTarget();
	}

	// A trailing clause: its keyword, then a value.
	public void k()
	{
		Match(input, 93, FollowRuleToken);
		if (failed) return;
		dp();
	}

	// A type name: the type's word, then an optional size in brackets.
	private string ParseTypeWord()
	{
		IToken token = input.LT(1);
		ConsumeToken();
		string typeName = token.Text;
		if (input.LA(1) == 68)
			typeName += ParseParenthesizedNumeric();
		return typeName;
	}

	public string ParseNumericTypeName() { return ParseTypeWord(); }
	public string ParseCharacterTypeName() { return ParseTypeWord(); }
	public string ParseDateTimeTypeName() { return ParseTypeWord(); }
	public string ParseBinaryTypeName() { return ParseTypeWord(); }
	public string ParseSpecialTypeName() { return ParseTypeWord(); }

	// A quoted name as the name it stands for.
	public string KeywordToken(Token2 name)
	{
		return name == null ? null : ArgumentReader.CaseIdent(name.Text);
	}

	// The syntactic predicates: a trial of the fragment, after which the input is put back.
	private bool Speculate(string name, Action fragment)
	{
		backtracking++;
		int start = input.Mark();
		expectations.BeginPredicate(name, start, backtracking);
		try
		{
			fragment();
		}
		catch (RecognitionException re)
		{
			Console.Error.WriteLine("impossible: " + re);
		}
		bool success = !failed;
		expectations.EndPredicate(failed, backtracking);
		input.Rewind(start);
		backtracking--;
		failed = false;
		return success;
	}

	public bool TestSetAlternative() { return Speculate("synpred_set", () => ParseSetExpression()); }
	public bool TestSetAlternative2() { return Speculate("synpred_set2", () => ParseSetExpression()); }
	public bool TestSelectAlternative() { return Speculate("synpred_select", ParseSelectClause); }
	public bool bm() { return Speculate("synpred_query", ParseBracketedQuery); }
	public bool c9() { return Speculate("synpred_list", () => ParseFunctionSuffix()); }
	public bool fp() { return Speculate("synpred_value", () => dp()); }

	private void ParseBracketedQuery()
	{
		Match(input, 68, FollowRuleToken);
		if (failed) return;
		ParseQueryExpression();
		if (failed) return;
		Match(input, 69, FollowRuleToken);
	}

	// The fragments the Test*Alternative predicates try.
	public void b0() { dp(); }
	public void b6() { dp(); }
	public void eu() { dp(); }
	public void bt() { dp(); }
	public void dl() { dp(); }
	public void cm() { dp(); }
	public void ea() { dp(); }
}
