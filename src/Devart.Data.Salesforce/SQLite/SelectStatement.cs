// Own code: the select-statement base of SqliteSelectStatement, written from its overrides and base calls: it
// parses SELECT [modifiers] columns FROM tables [WHERE ...] [GROUP BY ...] [HAVING ...] [ORDER BY ...] with the
// subclass's lexer, keeps each part with its place in the text, and rebuilds the text where a part changed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Devart.Common
{
	// A column of the select list, GROUP BY or ORDER BY: its expression and alias.
	internal sealed class SelectColumn : SelectStatementNode
	{
		public SelectColumn(string expression, string alias)
		{
			Expression = expression;
			Alias = alias;
		}

		public string Expression { get; private set; }
		public string Alias { get; private set; }

		public string ToString(string asKeyword)
		{
			return Alias == null || asKeyword == null ? Expression : Expression + asKeyword + Alias;
		}

		public override string ToString()
		{
			return ToString(" ");
		}
	}

	// A table of the FROM list: schema, name, alias (and the join text after it, kept as written).
	internal sealed class SelectTable : SelectStatementNode
	{
		public SelectTable(string text, string schema, string name, string alias)
		{
			Text = text;
			Schema = schema;
			Name = name;
			Alias = alias;
		}

		public string Text { get; private set; }
		public string Schema { get; private set; }
		public string Name { get; private set; }
		public string Alias { get; private set; }

		public override string ToString()
		{
			return Text;
		}
	}

	// The place of a list in the text (Node) and whether its items changed since it was parsed.
	internal sealed class SelectCollectionNode
	{
		public SelectCollectionNode()
		{
			Node = new SelectStatementNode();
		}

		public SelectStatementNode Node { get; private set; }
		internal bool Changed { get; set; }
		// Whether the text before the list (after SELECT) was changed; the list is then written again.
		internal bool PrefixChanged { get; private set; }

		public void ResetSqlPrefix()
		{
			PrefixChanged = true;
		}
	}

	internal class SelectCollection<T> : IEnumerable<T> where T : SelectStatementNode
	{
		private readonly List<T> items = new List<T>();

		public SelectCollection()
		{
			CollectionNode = new SelectCollectionNode();
		}

		public SelectCollectionNode CollectionNode { get; private set; }
		public int Count { get { return items.Count; } }
		public T this[int index] { get { return items[index]; } }

		public void Add(T item)
		{
			items.Add(item);
			CollectionNode.Changed = true;
		}

		public void Remove(T item)
		{
			items.Remove(item);
			CollectionNode.Changed = true;
		}

		internal void AddParsed(T item)
		{
			items.Add(item);
		}

		internal void ClearItems()
		{
			items.Clear();
			CollectionNode = new SelectCollectionNode();
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	internal abstract partial class SelectStatement
	{
		protected string _sourceQuery;
		protected bool _throwOnError;
		private string where;
		private string having;

		// The WHERE and HAVING conditions: their place in the text (node), the condition now (exprs[0]) and the
		// conditions added to it (none are added here).
		protected SelectStatementNode m_WhereNode = new SelectStatementNode();
		protected ArrayList m_WhereExprs = new ArrayList();
		protected ArrayList m_addedWhereParams = new ArrayList();
		protected SelectStatementNode m_HavingNode = new SelectStatementNode();
		protected ArrayList m_HavingExprs = new ArrayList();
		protected ArrayList m_addedHavingParams = new ArrayList();

		// The quotes of names (the lexer reads quoted names).
		protected SelectStatement(string quotePrefix, string quoteSuffix)
		{
			Columns = new SelectCollection<SelectColumn>();
			Tables = new SelectCollection<SelectTable>();
			GroupBy = new SelectCollection<SelectColumn>();
			OrderBy = new SelectCollection<SelectColumn>();
		}

		public SelectCollection<SelectColumn> Columns { get; private set; }
		public SelectCollection<SelectTable> Tables { get; private set; }
		public SelectCollection<SelectColumn> GroupBy { get; private set; }
		public SelectCollection<SelectColumn> OrderBy { get; private set; }
		public bool Distinct { get; set; }
		protected Token SelectToken { get; private set; }
		protected string AsKeyword { get { return AliasSeparator; } }

		public string Where
		{
			get { return where; }
			set { where = value; SetCondition(m_WhereExprs, value); }
		}

		public string Having
		{
			get { return having; }
			set { having = value; SetCondition(m_HavingExprs, value); }
		}

		private static void SetCondition(ArrayList exprs, string value)
		{
			exprs.Clear();
			if (!string.IsNullOrEmpty(value))
				exprs.Add(value);
		}

		// A parse error: thrown when the statement is parsed to throw, else the parse fails.
		protected bool CreateErrorInfo(string message)
		{
			if (_throwOnError)
				throw new InvalidOperationException(ResourceStrings.GetString(message));
			return false;
		}

		public override string ToString()
		{
			BuildStatement();
			return _sourceQuery;
		}

		protected bool MatchQuery(ParserBehavior behavior)
		{
			Clear();
			Lexer lexer = (Lexer)CreateLexer();
			Token token = lexer.GetNextToken();
			if (!Is(token, "SELECT"))
				return CreateErrorInfo("SelectStatement_SelectExpected");
			SelectToken = token;
			token = lexer.GetNextToken();
			while (token.Type != TokenType.XEOF && TryAddModifier(token))
				token = lexer.GetNextToken();
			if (!ParseList(lexer, Columns, true, "FROM"))
				return CreateErrorInfo("SelectStatement_FromExpected");
			if (!Is(lexer.Current, "FROM"))
				return CreateErrorInfo("SelectStatement_FromExpected");
			lexer.GetNextToken();
			ParseTables(lexer);
			if (Is(lexer.Current, "WHERE"))
				where = ParseCondition(lexer, true, m_WhereNode, m_WhereExprs);
			if (Is(lexer.Current, "GROUP"))
			{
				lexer.GetNextToken();
				lexer.GetNextToken();
				ParseList(lexer, GroupBy, false, "HAVING", "ORDER");
			}
			if (Is(lexer.Current, "HAVING"))
				having = ParseCondition(lexer, false, m_HavingNode, m_HavingExprs);
			if (Is(lexer.Current, "ORDER"))
			{
				lexer.GetNextToken();
				lexer.GetNextToken();
				ParseList(lexer, OrderBy, false);
			}
			if (!ParseStatementEnd(lexer))
				return false;
			if (lexer.Current.Type != TokenType.XEOF && lexer.Current.ToString().Length > 0)
				return CreateErrorInfo("SelectStatement_EndExpected");
			return true;
		}

		public virtual void Clear()
		{
			Columns.ClearItems();
			Tables.ClearItems();
			GroupBy.ClearItems();
			OrderBy.ClearItems();
			where = null;
			having = null;
			m_WhereNode = new SelectStatementNode();
			m_HavingNode = new SelectStatementNode();
			m_WhereExprs.Clear();
			m_HavingExprs.Clear();
		}

		private static bool Is(Token token, string word)
		{
			return (token.Type == TokenType.Keyword || token.Type == TokenType.Identifier) && string.Equals(token.ToString(), word, StringComparison.OrdinalIgnoreCase);
		}

		// Whether the token ends a list: a word given, a clause word, a token the statement doesn't take in a list,
		// a ';' or the end.
		private bool EndsList(Token token, string[] stops)
		{
			if (token.Type == TokenType.XEOF || token.ToString() == ";")
				return true;
			if (token.Type == TokenType.Keyword && !AcceptsTokenId(token.Id))
				return true;
			foreach (string stop in stops)
				if (Is(token, stop))
					return true;
			foreach (string clause in new[] { "WHERE", "GROUP", "HAVING", "ORDER" })
				if (Is(token, clause))
					return true;
			return false;
		}

		// Reads a comma-separated list from the current token up to the token ending it (left current).
		private bool ParseList(Lexer lexer, SelectCollection<SelectColumn> list, bool aliases, params string[] stops)
		{
			List<Token> item = new List<Token>();
			int depth = 0;
			Token token = lexer.Current;
			while (true)
			{
				if (depth == 0 && (EndsList(token, stops) || token.ToString() == ","))
				{
					if (item.Count > 0)
						list.AddParsed(MakeColumn(item, aliases));
					item.Clear();
					if (token.ToString() != ",")
						break;
				}
				else
				{
					if (token.ToString() == "(")
						depth++;
					else if (token.ToString() == ")")
						depth--;
					item.Add(token);
				}
				token = lexer.GetNextToken();
			}
			SetSpan(list.CollectionNode.Node, list);
			return list.Count > 0 || !aliases;
		}

		private SelectColumn MakeColumn(List<Token> item, bool aliases)
		{
			int last = item.Count - 1;
			string alias = null;
			int end = last;
			if (aliases && item.Count >= 3 && Is(item[last - 1], "AS"))
			{
				alias = item[last].ToString();
				end = last - 2;
			}
			else if (aliases && item.Count >= 2 && item[last].Type == TokenType.Identifier && item[last - 1].ToString() != ".")
			{
				alias = item[last].ToString();
				end = last - 1;
			}
			SelectColumn column = new SelectColumn(Text(item[0], item[end]), alias);
			column.StartPosition = item[0].StartPosition;
			column.EndPosition = item[last].EndPosition - 1;
			return column;
		}

		private void ParseTables(Lexer lexer)
		{
			List<Token> item = new List<Token>();
			int depth = 0;
			Token token = lexer.Current;
			while (true)
			{
				if (depth == 0 && (EndsList(token, new string[0]) || token.ToString() == ","))
				{
					if (item.Count > 0)
						Tables.AddParsed(MakeTable(item));
					item.Clear();
					if (token.ToString() != ",")
						break;
				}
				else
				{
					if (token.ToString() == "(")
						depth++;
					else if (token.ToString() == ")")
						depth--;
					item.Add(token);
				}
				token = lexer.GetNextToken();
			}
			SetSpan(Tables.CollectionNode.Node, Tables);
		}

		private SelectTable MakeTable(List<Token> item)
		{
			string schema = null;
			string name = item[0].Value as string ?? item[0].ToString();
			int next = 1;
			if (item.Count >= 3 && item[1].ToString() == ".")
			{
				schema = name;
				name = item[2].Value as string ?? item[2].ToString();
				next = 3;
			}
			if (next < item.Count && Is(item[next], "AS"))
				next++;
			string alias = next < item.Count && item[next].Type == TokenType.Identifier ? item[next].ToString() : null;
			SelectTable table = new SelectTable(Text(item[0], item[item.Count - 1]), schema, name, alias);
			table.StartPosition = item[0].StartPosition;
			table.EndPosition = item[item.Count - 1].EndPosition - 1;
			return table;
		}

		// The condition after WHERE or HAVING (current), up to the token the subclass stops at.
		private string ParseCondition(Lexer lexer, bool isWhere, SelectStatementNode node, ArrayList exprs)
		{
			Token keyword = lexer.Current;
			SkipToClauseEnd(lexer, isWhere);
			int end = lexer.Current.Type == TokenType.XEOF ? _sourceQuery.Length : lexer.Current.StartPosition;
			string condition = _sourceQuery.Substring(keyword.EndPosition, end - keyword.EndPosition).Trim();
			node.StartPosition = keyword.StartPosition;
			node.EndPosition = keyword.EndPosition + _sourceQuery.Substring(keyword.EndPosition, end - keyword.EndPosition).TrimEnd().Length - 1;
			exprs.Add(condition);
			return condition;
		}

		private static void SetSpan<T>(SelectStatementNode node, SelectCollection<T> list) where T : SelectStatementNode
		{
			if (list.Count == 0)
				return;
			node.StartPosition = list[0].StartPosition;
			node.EndPosition = list[list.Count - 1].EndPosition;
		}

		private string Text(Token first, Token last)
		{
			return _sourceQuery.Substring(first.StartPosition, last.EndPosition - first.StartPosition);
		}

		// Writes a changed list again in place of its text (loc: where the text after it goes on; move: how far
		// the text has shifted so far).
		protected void RebuildCollection(SelectCollectionNode collection, StringBuilder strq, ref int move, ref int loc, string separator)
		{
			IEnumerable items = collection == Columns.CollectionNode ? (IEnumerable)Columns
				: collection == Tables.CollectionNode ? (IEnumerable)Tables
				: collection == GroupBy.CollectionNode ? (IEnumerable)GroupBy
				: OrderBy;
			RebuildCollection(collection, items, strq, ref move, ref loc, separator);
		}

		private static void RebuildCollection(SelectCollectionNode collection, IEnumerable items, StringBuilder strq, ref int move, ref int loc, string separator)
		{
			SelectStatementNode node = collection.Node;
			if (!node.Binded)
				return;
			if (collection.Changed || collection.PrefixChanged)
			{
				StringBuilder text = new StringBuilder();
				foreach (object item in items)
				{
					if (text.Length > 0)
						text.Append(", ");
					SelectColumn column = item as SelectColumn;
					text.Append(column != null ? column.ToString(separator) : item.ToString());
				}
				int start = node.StartPosition + move;
				int length = node.EndPosition - node.StartPosition + 1;
				strq.Remove(start, length);
				strq.Insert(start, text.ToString());
				move += text.Length - length;
			}
			loc = node.EndPosition + 1 + move;
		}

		// Writes a changed WHERE or HAVING condition again (the keyword too when the statement had none).
		protected static void RemoveExprCollection(ArrayList addedParams, ArrayList exprs, SelectStatementNode node, StringBuilder strq, ref int move, ref int loc, string keyword)
		{
			string condition = exprs.Count > 0 ? (string)exprs[0] : null;
			foreach (string added in addedParams)
				condition = string.IsNullOrEmpty(condition) ? added : "(" + condition + ") AND (" + added + ")";
			string text = string.IsNullOrEmpty(condition) ? string.Empty : keyword + " " + condition;
			if (node.Binded)
			{
				int start = node.StartPosition + move;
				int length = node.EndPosition - node.StartPosition + 1;
				if (strq.ToString(start, length) != text)
				{
					strq.Remove(start, length);
					strq.Insert(start, text);
					move += text.Length - length;
				}
				loc = node.EndPosition + 1 + move;
			}
			else if (text.Length > 0)
			{
				strq.Insert(loc, " " + text);
				move += text.Length + 1;
				loc += text.Length + 1;
			}
		}
	}
}
