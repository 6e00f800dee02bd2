/*
 * Tracks SQL input aliases in one scope, keyed by the alias upper-cased with the invariant culture
 * so lookups ignore case. Registering an alias already present throws ArgumentException from
 * Dictionary.Add, and null or empty aliases are ignored.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using Devart.Common.Entity;

namespace Devart.Data.Expressions 
{
	internal sealed class AliasRegistry
	{
		private Dictionary<string, SqlInput> scope = new Dictionary<string, SqlInput>();
		
		internal void Register(SqlInput input)
		{
			if (!string.IsNullOrEmpty(input.Alias))
				scope.Add(input.Alias.ToUpperInvariant(), input);
		}

		internal void Register(string alias, SqlInput input)
		{
			if (!string.IsNullOrEmpty(alias))
				scope.Add(alias.ToUpperInvariant(), input);
		}

		/// <summary>
		/// Removes the input's own alias, then recurses into a select's From and both sides of a
		/// join or union, so a whole nested input leaves scope together. Unregistered aliases are
		/// skipped silently.
		/// </summary>
		internal void Unregister(SqlInput input)
		{
			if (!string.IsNullOrEmpty(input.Alias))
				scope.Remove(input.Alias.ToUpperInvariant());

			switch (input.Type)
			{
				case SqlExpressionType.Select:
					SqlSelect clause = (SqlSelect)input;
					if (clause.From != null)
						Unregister(clause.From);
					break;
				case SqlExpressionType.Join:
					SqlJoin join = (SqlJoin)input;
					Unregister(join.Left);
					Unregister(join.Right);
					break;
				case SqlExpressionType.Union:
					SqlUnion union = (SqlUnion)input;
					Unregister(union.Left);
					Unregister(union.Right);
					break;
			}
		}

		internal SqlInput Find(string alias)
		{
			SqlInput result;
			// Returns null when the alias is unknown. A null alias throws on ToUpperInvariant.
			scope.TryGetValue(alias.ToUpperInvariant(), out result);
			return result;
		}
	}
}
