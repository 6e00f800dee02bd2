/*
 * Keeps a two-way lookup between singular and plural word forms. Each pair is stored in both
 * directions, so either form finds the other. Lookups are case-sensitive under the default string
 * comparer.
 */
using System.Collections.Generic;

namespace EntityDeveloper
{
    class PlurilizationDictionary
    {
        Dictionary<string, string> SingularToPlural;
        Dictionary<string, string> PluralToSingular;

        internal PlurilizationDictionary()
	    {
            SingularToPlural = new Dictionary<string, string>();
            PluralToSingular = new Dictionary<string, string>();
        }

        /// <summary>
        /// Both maps must stay in step, and a duplicate or null key throws. A repeated plural
        /// throws only after the singular entry has already been stored.
        /// </summary>
        internal void Add(string singularWord, string pluralWord)
        {
            SingularToPlural.Add(singularWord, pluralWord);
            PluralToSingular.Add(pluralWord, singularWord);
        }

        internal bool ContainsSingular(string word)
        {
            return SingularToPlural.ContainsKey(word);
        }
        
        internal bool ContainsPlural(string word)
        {
            return PluralToSingular.ContainsKey(word);
        }

        internal bool TryGetPlural(string singularWord, out string pluralWord)
        {
            return SingularToPlural.TryGetValue(singularWord, out pluralWord);
        }
        
        internal bool TryGetSingular(string pluralWord, out string singularWord)
        {
            return PluralToSingular.TryGetValue(pluralWord, out singularWord);
        }
    }
}
