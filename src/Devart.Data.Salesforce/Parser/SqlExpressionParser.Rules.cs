// Own code: the rules of the generated SQL parser that no part file holds, written from their callers and the
// neighbouring rules, in their style (a failed match returns at once; events only outside a trial). They read
// the SQL the provider's commands need: the statement (SELECT with WHERE/ORDER BY/LIMIT, INSERT, UPDATE, DELETE),
// names (a.b), values (literals, parameters, names, CASE, a bracketed value, a function call) joined by
// operators, bracketed lists, FROM targets and the type names.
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

	// A statement of a command: a query (SELECT, 146), an INSERT (256), an UPDATE (248) or a DELETE (247). The
	// statements build their nodes through the events the rules raise (Table, Column, Value, Where).
	public void ParseSqlStatement()
	{
		try
		{
			switch (input.LA(1))
			{
				case 146:
					ParseSelectStatement();
					break;
				case 256:
					ParseInsertValues();
					break;
				case 248:
					ParseUpdateSet();
					break;
				case 247:
					ParseDeleteWhere();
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

	// SELECT [DISTINCT] [TOP n] columns FROM name [WHERE condition] [GROUP BY value {, value} [HAVING condition]]
	// [ORDER BY value [ASC|DESC] {, ...}]
	// [LIMIT n [OFFSET m]], the whole text.
	public SqlExpression ParseSelectStatement()
	{
		SqlExpression res = null;
		if (backtracking == 0)
			RaiseEvent(ParserEvent.BeginStatement, new object[] { StatementKind.Select });
		try
		{
			ParseSelectClause3();
			if (failed) return res;
			if (input.LA(1) == 152)
			{
				ParseFromTarget();
				if (failed) return res;
			}
			if (input.LA(1) == 198)
			{
				Match(input, 198, FollowRuleToken);
				SqlExpression condition = ParseOrCondition();
				if (failed) return res;
				AddClause(NodeKind.Where, condition, null);
			}
			if (IsWord(1, "GROUP") && input.LA(2) == 151)
			{
				ConsumeToken();
				ConsumeToken();
				do
				{
					if (input.LA(1) == 95)
						ConsumeToken();
					SqlExpression item = ParseSum();
					if (failed) return res;
					AddClause(NodeKind.ColumnExpr, item, null);
				}
				while (input.LA(1) == 95);
				if (IsWord(1, "HAVING"))
				{
					ConsumeToken();
					SqlExpression having = ParseOrCondition();
					if (failed) return res;
					AddClause(NodeKind.Having, having, null);
				}
			}
			if (input.LA(1) == 243)
			{
				Match(input, 243, FollowRuleToken);
				Match(input, 151, FollowRuleToken);
				if (failed) return res;
				do
				{
					if (input.LA(1) == 95)
						ConsumeToken();
					SqlExpression item = ParseOrCondition();
					if (failed) return res;
					string direction = null;
					if (input.LA(1) == 73 || input.LA(1) == 74)
					{
						direction = GetTokenText(1);
						ConsumeToken();
					}
					AddClause(NodeKind.SortSpecification, item, direction);
				}
				while (input.LA(1) == 95);
			}
			if (IsWord(1, "LIMIT"))
			{
				ConsumeToken();
				SqlExpression count = ParseValueOperand();
				SqlExpression offset = null;
				if (!failed && IsWord(1, "OFFSET"))
				{
					ConsumeToken();
					offset = ParseValueOperand();
				}
				if (failed) return res;
				AddClause(NodeKind.Limit, count, offset);
			}
			if (input.LA(1) != TokenTypes.EndOfFile && input.LA(1) != 93)
				throw new NoViableAltException("", ExpectedTokenType, 0, input);
			if (backtracking == 0)
				res = Do<SqlExpression>(ParserEvent.EndStatement, new object[0]);
		}
		catch (RecognitionException e)
		{
			ReportError(e);
			Recover(input, e);
		}
		return res;
	}

	// INSERT [INTO] name [(column {, column})] VALUES (value {, value}) [RETURNING column {, column}].
	public void ParseInsertValues()
	{
		if (backtracking == 0)
			RaiseEvent(ParserEvent.BeginStatement, new object[] { StatementKind.Insert });
		try
		{
			Match(input, 256, FollowRuleToken);
			if (IsWord(1, "INTO"))
				ConsumeToken();
			ParseTableName();
			if (failed) return;
			if (input.LA(1) == 68)
			{
				Match(input, 68, FollowRuleToken);
				do
				{
					if (input.LA(1) == 95)
						ConsumeToken();
					ParseTargetColumn();
					if (failed) return;
				}
				while (input.LA(1) == 95);
				Match(input, 69, FollowRuleToken);
			}
			Match(input, 153, FollowRuleToken);
			Match(input, 68, FollowRuleToken);
			if (failed) return;
			do
			{
				if (input.LA(1) == 95)
					ConsumeToken();
				SqlExpression value = ParseOrCondition();
				if (failed) return;
				AddClause(NodeKind.Value, value, null);
			}
			while (input.LA(1) == 95);
			Match(input, 69, FollowRuleToken);
			if (failed) return;
			ParseReturning();
			if (failed) return;
			EndDmlStatement();
		}
		catch (RecognitionException e)
		{
			ReportError(e);
			Recover(input, e);
		}
	}

	// UPDATE name SET column = value {, column = value} [WHERE condition].
	public void ParseUpdateSet()
	{
		if (backtracking == 0)
			RaiseEvent(ParserEvent.BeginStatement, new object[] { StatementKind.Update });
		try
		{
			Match(input, 248, FollowRuleToken);
			ParseTableName();
			Match(input, 249, FollowRuleToken);
			if (failed) return;
			do
			{
				if (input.LA(1) == 95)
					ConsumeToken();
				ParseTargetColumn();
				Match(input, 45, FollowRuleToken);
				if (failed) return;
				SqlExpression value = ParseOrCondition();
				if (failed) return;
				AddClause(NodeKind.AssignmentValue, value, null);
			}
			while (input.LA(1) == 95);
			ParseDmlWhere();
			if (failed) return;
			EndDmlStatement();
		}
		catch (RecognitionException e)
		{
			ReportError(e);
			Recover(input, e);
		}
	}

	// DELETE [FROM] name [WHERE condition].
	public void ParseDeleteWhere()
	{
		if (backtracking == 0)
			RaiseEvent(ParserEvent.BeginStatement, new object[] { StatementKind.Delete });
		try
		{
			Match(input, 247, FollowRuleToken);
			if (input.LA(1) == 152)
				ConsumeToken();
			ParseTableName();
			ParseDmlWhere();
			if (failed) return;
			EndDmlStatement();
		}
		catch (RecognitionException e)
		{
			ReportError(e);
			Recover(input, e);
		}
	}

	private void ParseTableName()
	{
		string name = ParseName();
		if (failed || backtracking > 0)
			return;
		SqlExpression table = Do<SqlExpression>(ParserEvent.CreateNode, new object[] { NodeKind.Table, name });
		RaiseEvent(ParserEvent.AddNode, new object[] { NodeKind.Table, table });
	}

	private void ParseTargetColumn()
	{
		string name = ParseName();
		if (failed || backtracking > 0)
			return;
		SqlExpression column = Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Column, name });
		AddClause(NodeKind.AssignmentTarget, column, null);
	}

	// [RETURNING column {, column}]: the columns of the new row the statement reads back (its Id).
	private void ParseReturning()
	{
		if (input.LA(1) != 255)
			return;
		ConsumeToken();
		if (backtracking == 0)
			Do<SqlExpression>(ParserEvent.CreateNode, new object[] { NodeKind.Returning });
		do
		{
			if (input.LA(1) == 95)
				ConsumeToken();
			string name = ParseName();
			if (failed) return;
			if (backtracking == 0)
				RaiseEvent(ParserEvent.AddNode, new object[] { NodeKind.Returning, Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Column, name }) });
		}
		while (input.LA(1) == 95);
	}

	private void ParseDmlWhere()
	{
		if (failed || input.LA(1) != 198)
			return;
		Match(input, 198, FollowRuleToken);
		SqlExpression condition = ParseOrCondition();
		if (!failed)
			AddClause(NodeKind.Where, condition, null);
	}

	// The statement reads the whole text.
	private void EndDmlStatement()
	{
		if (input.LA(1) != TokenTypes.EndOfFile)
			throw new NoViableAltException("", ExpectedTokenType, 0, input);
		if (backtracking == 0)
			RaiseEvent(ParserEvent.EndStatement, new object[0]);
	}

	private void AddClause(NodeKind kind, SqlExpression expression, object argument)
	{
		if (backtracking > 0)
			return;
		SqlExpression node = Do<SqlExpression>(ParserEvent.CreateNode, new object[] { kind, expression, argument });
		RaiseEvent(ParserEvent.AddNode, new object[] { kind, node });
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

	// A value: a condition of comparisons joined by AND and OR (AND binds first), a comparison of sums.
	public SqlExpression ParseOrCondition()
	{
		SqlExpression res = null;
		try
		{
			res = ParseAndCondition();
			while (!failed && IsWord(1, "OR"))
			{
				ConsumeToken();
				SqlExpression right = ParseAndCondition();
				res = CreateBinary(BinaryOperation.Or, res, right);
			}
		}
		catch (RecognitionException e)
		{
			ReportError(e);
			Recover(input, e);
		}
		return res;
	}

	private SqlExpression ParseAndCondition()
	{
		SqlExpression res = ParseComparison();
		while (!failed && input.LA(1) == 52)
		{
			ConsumeToken();
			SqlExpression right = ParseComparison();
			res = CreateBinary(BinaryOperation.And, res, right);
		}
		return res;
	}

	// sum [ op sum | IS [NOT] NULL | [NOT] IN (sum {, sum}) | [NOT] BETWEEN sum AND sum | [NOT] LIKE sum ], and NOT
	// before a condition.
	private SqlExpression ParseComparison()
	{
		if (input.LA(1) == 44 && input.LA(2) != 64)
		{
			ConsumeToken();
			return CreateUnary(UnaryOperation.Not, ParseComparison());
		}
		SqlExpression res = ParseSum();
		if (failed)
			return res;
		string op = ComparisonOperator();
		if (op != null)
		{
			SqlExpression right = ParseSum();
			return CreateBinary(ToOperation(op), res, right);
		}
		if (input.LA(1) == 61)
		{
			ConsumeToken();
			bool not = input.LA(1) == 44;
			if (not)
				ConsumeToken();
			Match(input, 62, FollowRuleToken);
			return CreateUnary(not ? UnaryOperation.IsNotNull : UnaryOperation.IsNull, res);
		}
		if (IsText(1, "IN") || IsText(1, "BETWEEN") || input.LA(1) == 44 && (IsText(2, "IN") || IsText(2, "BETWEEN")))
		{
			bool not = input.LA(1) == 44;
			if (not)
				ConsumeToken();
			SqlExpression test;
			if (IsText(1, "IN"))
			{
				ConsumeToken();
				Match(input, 68, FollowRuleToken);
				System.Collections.Generic.List<SqlExpression> values = new System.Collections.Generic.List<SqlExpression>();
				do
				{
					if (input.LA(1) == 95)
						ConsumeToken();
					values.Add(ParseSum());
					if (failed) return res;
				}
				while (input.LA(1) == 95);
				Match(input, 69, FollowRuleToken);
				test = failed || backtracking > 0 ? null : Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.In, res, values });
			}
			else
			{
				ConsumeToken();
				SqlExpression begin = ParseSum();
				if (input.LA(1) != 52)
					Match(input, 52, FollowRuleToken);
				if (failed) return res;
				ConsumeToken();
				SqlExpression end = ParseSum();
				test = failed || backtracking > 0 ? null : Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Between, res, begin, end });
			}
			return not ? CreateUnary(UnaryOperation.Not, test) : test;
		}
		if (input.LA(1) == 64 || input.LA(1) == 44 && input.LA(2) == 64)
		{
			bool not = input.LA(1) == 44;
			if (not)
				ConsumeToken();
			ConsumeToken();
			SqlExpression pattern = ParseSum();
			SqlExpression like = backtracking == 0 ? Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Like, res, pattern }) : null;
			return not ? CreateUnary(UnaryOperation.Not, like) : like;
		}
		return res;
	}

	// operand { + - * / || operand }, left to right.
	private SqlExpression ParseSum()
	{
		SqlExpression res = ParseValueOperand();
		while (!failed)
		{
			string text = GetTokenText(1);
			BinaryOperation operation;
			if (text == "+") operation = BinaryOperation.Plus;
			else if (text == "-") operation = BinaryOperation.Minus;
			else if (text == "*" && input.LA(1) == 48) operation = BinaryOperation.Multiply;
			else if (text == "/") operation = BinaryOperation.Divide;
			else if (text == "|" && GetTokenText(2) == "|") { ConsumeToken(); operation = BinaryOperation.Concat; }
			else break;
			ConsumeToken();
			SqlExpression right = ParseValueOperand();
			res = CreateBinary(operation, res, right);
		}
		return res;
	}

	// A comparison operator, read from its one or two symbol tokens; null (nothing read) if none stands here.
	private string ComparisonOperator()
	{
		string first = input.LA(1) == 45 ? "=" : GetTokenText(1);
		if (first != "=" && first != "<" && first != ">" && first != "!")
			return null;
		ConsumeToken();
		string second = GetTokenText(1);
		if (first != "=" && (second == "=" || first == "<" && second == ">"))
		{
			ConsumeToken();
			return first + second;
		}
		return first;
	}

	private static BinaryOperation ToOperation(string op)
	{
		switch (op)
		{
			case "=": return BinaryOperation.Equals;
			case "<>":
			case "!=": return BinaryOperation.NotEquals;
			case "<": return BinaryOperation.LessThan;
			case "<=": return BinaryOperation.LessThanOrEquals;
			case ">": return BinaryOperation.GreaterThan;
			default: return BinaryOperation.GreaterThanOrEquals;
		}
	}

	private SqlExpression CreateBinary(BinaryOperation operation, SqlExpression left, SqlExpression right)
	{
		if (failed || backtracking > 0)
			return null;
		return Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Binary, operation, left, right });
	}

	private SqlExpression CreateUnary(UnaryOperation operation, SqlExpression argument)
	{
		if (failed || backtracking > 0)
			return null;
		return Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Unary, operation, argument });
	}

	// Whether the k-th token reads as the word, keyword or name.
	private bool IsText(int k, string word)
	{
		return string.Equals(GetTokenText(k), word, StringComparison.OrdinalIgnoreCase);
	}

	// Whether the k-th token is the word (a word the keyword table doesn't name comes as a name).
	private bool IsWord(int k, string word)
	{
		return input.LA(k) == 34 && string.Equals(GetTokenText(k), word, StringComparison.OrdinalIgnoreCase);
	}

	// An operand: '(' value ')', CASE, a function call, a name, a parameter, a string (6), a number (15), TRUE,
	// FALSE or NULL.
	private SqlExpression ParseValueOperand()
	{
		SqlExpression res = null;
		int la = input.LA(1);
		if (la == 68)
		{
			Match(input, 68, FollowRuleToken);
			if (failed) return res;
			res = ParseOrCondition();
			if (failed) return res;
			Match(input, 69, FollowRuleToken);
		}
		else if (la == 75)
			res = ParseCaseExpression();
		else if (la == 34 && input.LA(2) == 68)
			res = ParseFunctionCallValue();
		else if (la == 30 && GetTokenText(1) == ":" && input.LA(2) == 34)
		{
			ConsumeToken();
			IToken name = input.LT(1);
			ConsumeToken();
			if (backtracking == 0)
				res = Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Parameter, ":" + name.Text });
		}
		else if (la == 27 || la == 30)
			res = ParseOperand3();
		else if (la == 34)
		{
			string name = ParseName();
			if (!failed && backtracking == 0)
				res = Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Column, name });
		}
		else if (GetTokenText(1) == "-" && input.LA(2) == 15)
		{
			ConsumeToken();
			IToken token = input.LT(1);
			ConsumeToken();
			if (backtracking == 0)
				res = Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Constant, "-" + token.Text });
		}
		else if (la == 6 || la == 15 || la == 66 || la == 67)
		{
			IToken token = input.LT(1);
			ConsumeToken();
			if (backtracking == 0)
				res = Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Constant, token.Text });
		}
		else if (la == 62)
		{
			ConsumeToken();
			if (backtracking == 0)
				res = Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Null });
		}
		else
		{
			if (backtracking > 0)
			{
				failed = true;
				return res;
			}
			throw new NoViableAltException("", ExpectedTokenType, 0, input);
		}
		return res;
	}

	// name '(' [ '*' | value {, value} ] ')': an aggregate (COUNT, SUM, AVG, MIN, MAX) or another function.
	private SqlExpression ParseFunctionCallValue()
	{
		string name = GetTokenText(1);
		Match(input, 34, FollowRuleToken);
		Match(input, 68, FollowRuleToken);
		if (failed) return null;
		System.Collections.Generic.List<SqlExpression> args = new System.Collections.Generic.List<SqlExpression>();
		bool star = input.LA(1) == 48;
		if (star)
			ConsumeToken();
		else if (input.LA(1) != 69)
		{
			do
			{
				if (input.LA(1) == 95)
					ConsumeToken();
				args.Add(ParseOrCondition());
				if (failed) return null;
			}
			while (input.LA(1) == 95);
		}
		Match(input, 69, FollowRuleToken);
		if (failed || backtracking > 0)
			return null;
		// COUNT(*) counts over the star column.
		if (star)
			args.Add(Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.Column, "*" }));
		SqlAggregationType aggregation;
		if (Enum.TryParse(name, true, out aggregation))
			return Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.AggregateFunction, name, args.Count > 0 ? args[0] : null });
		return Do<SqlExpression>(ParserEvent.CreateExpression, new object[] { SqlExpressionType.CoreFunction, name, args });
	}

	public void ParseValueExpression() { ParseOrCondition(); }
	public void ParseNestedExpression() { ParseOrCondition(); }
	public void ParseSearchCondition() { ParseOrCondition(); }
	public void ParseCondition() { ParseOrCondition(); }
	public void ParseLogicalExpression() { ParseOrCondition(); }
	public void ParseBitwiseExpression() { ParseOrCondition(); }
	public void ParsePrimaryExpression() { ParseValueOperand(); }
	public void ParseAtom() { ParseValueOperand(); }
	public SqlExpression ParseBracketedExpression() { return ParseOrCondition(); }

	// An operand whose text the caller keeps.
	public string ParseOperandText()
	{
		string text = GetTokenText(1);
		ParseOrCondition();
		return text;
	}

	// An aggregate's argument: '*' or a value.
	public SqlExpression ParseAggregateArgument()
	{
		if (input.LA(1) == 48)
		{
			Match(input, 48, FollowRuleToken);
			return null;
		}
		return ParseOrCondition();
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
			ParseOrCondition();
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

	// A trailing clause: its keyword, then a value.
	public void ParseTrailingClause()
	{
		Match(input, 93, FollowRuleToken);
		if (failed) return;
		ParseOrCondition();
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
	public bool TestQueryAlternative() { return Speculate("synpred_query", ParseBracketedQuery); }
	public bool TestListAlternative() { return Speculate("synpred_list", () => ParseFunctionSuffix()); }
	public bool TestValueAlternative() { return Speculate("synpred_value", () => ParseOrCondition()); }

	private void ParseBracketedQuery()
	{
		Match(input, 68, FollowRuleToken);
		if (failed) return;
		ParseQueryExpression();
		if (failed) return;
		Match(input, 69, FollowRuleToken);
	}
}
