using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Devart.Shell;
using Devart.Shell.Utils;
using EntityDeveloper.ModelServices;

namespace EntityDeveloper.NetShell
{
    // Find in Model: the search target of a model diagram. It matches the names of the model's
    // elements (classes, complex and enum types, their members, associations, inheritances);
    // a found element is selected in the diagram and the Model Explorer.
    internal class ModelSearch : ILookInSearchable, ITextSearchProvider
    {
        private readonly EdDocument document;
        /// <summary>
        /// found holds the matches of the last Find. current is an index into it and -1 before the
        /// first match.
        /// </summary>
        private List<ModelObjectBase> found = new List<ModelObjectBase>();
        private int current = -1;
        private bool up;

        public ModelSearch(EdDocument document)
        {
            this.document = document;
        }

        private sealed class ModelSearchResult : SearchResult
        {
            /// <summary>
            /// The match spans the whole name, from 0 to Name.Length. FindAll skips null names, so
            /// Length is never read on null.
            /// </summary>
            public ModelSearchResult(ModelObjectBase element) : base(0, element.Name.Length, null) { Element = element; }

            public ModelObjectBase Element { get; private set; }
        }

        private IEnumerable<ModelObjectBase> Elements()
        {
            ContextModel model = document.Model;
            if (model == null)
                yield break;
            // The targets the model's ORM names, where it has a search service.
            ISearchService search = Services.GetService<ISearchService>(model);
            // With a search service, only its targets are searched and the walk below is skipped.
            if (search != null)
            {
                foreach (ModelObjectBase target in search.CreateSearchProvider().SearchTargets)
                    yield return target;
                yield break;
            }
            // Entity classes first, then complex types, each followed by its properties and
            // navigation properties. Enum types, associations and inheritances come after, so
            // results are listed in this order.
            foreach (BaseClass cls in model.Classes.OfType<BaseClass>().Concat(model.ComplexTypes))
            {
                yield return cls;
                foreach (Property property in cls.Properties)
                    yield return property;
                foreach (RelationProperty relationProperty in cls.RelationProperties)
                    yield return relationProperty;
            }
            foreach (EnumType enumType in model.EnumTypes)
            {
                yield return enumType;
                foreach (EnumTypeMember member in enumType.Members)
                    yield return member;
            }
            foreach (Association association in model.Associations)
                yield return association;
            foreach (Inheritance inheritance in model.Inheritances)
                yield return inheritance;
        }

        private static IModelCriterion Criterion(string what, TextSearchOptions options, Regex expression)
        {
            // A regex is rebuilt from its pattern and options, so both kinds of search go through
            // an IModelCriterion.
            return expression != null ? (IModelCriterion)new RegexModelSearchCriteria(expression.ToString(), expression.Options, options)
                : new StringModelSearchCriteria(what, options);
        }

        public bool FindAll(string what, TextSearchOptions options, Regex expression, IModelCriterion lookInCriterion, IList<ISearchResult> results, out int totalSearched)
        {
            IModelCriterion criterion = Criterion(what, options, expression);
            if (lookInCriterion != null)
                criterion = new ComplexCriterion(lookInCriterion, criterion);
            using (ModelSearchEnumerator matches = new ModelSearchEnumerator(Elements().Where(e => e.Name != null).GetEnumerator(), criterion))
            {
                while (matches.MoveNext())
                    results.Add(new ModelSearchResult(matches.Current) { Moniker = DocumentMoniker, LineText = matches.Current.Name, LocationInfo = matches.Current.GetType().Name });
                totalSearched = matches.TotalSearched;
            }
            // Results are appended, never cleared, so the answer also counts entries that were in
            // the list before the call.
            return results.Count > 0;
        }

        public bool FindAll(string what, TextSearchOptions options, Regex expression, IList<ISearchResult> results)
        {
            int totalSearched;
            return FindAll(what, options, expression, null, results, out totalSearched);
        }

        // Finds the first (or, searching up, the last) element that matches and selects it.
        public bool Find(string what, TextSearchOptions options, Regex expression)
        {
            List<ISearchResult> results = new List<ISearchResult>();
            FindAll(what, options, expression, results);
            // The list is new here, so every entry is a ModelSearchResult from this call.
            found = results.Cast<ModelSearchResult>().Select(r => r.Element).ToList();
            // Searching up swaps the meaning of FindNext and FindPrevious.
            up = (options & TextSearchOptions.SearchUp) != 0;
            FirstSearch = false;
            current = up ? found.Count : -1;
            return up ? FindPrevious() : FindNext();
        }

        public bool FindNext()
        {
            return up ? Move(-1) : Move(1);
        }

        public bool FindPrevious()
        {
            return up ? Move(1) : Move(-1);
        }

        private bool Move(int step)
        {
            int next = current + step;
            // There is no wrap-around. Past either end Move gives false and current stays where it
            // was.
            if (next < 0 || next >= found.Count)
                return false;
            current = next;
            Select(found[current]);
            return true;
        }

        private void Select(ModelObjectBase element)
        {
            Services.GetSelectionService(document.Model).SelectObject(null, element);
        }

        public void GoToResult(ISearchResult searchResult)
        {
            ModelSearchResult result = searchResult as ModelSearchResult;
            // Results of other searches are ignored. Nothing is selected once the document has no
            // model.
            if (result != null && document.Model != null)
                Select(result.Element);
        }

        public TextSearchOptions Options { get; set; }

        /// <summary>
        /// Replace isn't offered; MarkAll, ReplaceCurrent and ReplaceAll do nothing.
        /// </summary>
        public FindReplaceOperations SupportedOperations
        {
            get { return FindReplaceOperations.Find | FindReplaceOperations.FindAll | FindReplaceOperations.FindFromBottom | FindReplaceOperations.RegularExpressions; }
        }

        public bool FirstSearch { get; set; }

        public string DocumentMoniker
        {
            get { return document.Moniker; }
        }

        public string DocumentView
        {
            get { return "Diagram"; }
        }

        public Guid EditorFactoryId
        {
            get { return Guid.Empty; }
        }

        // The name of the element found last, as the text the window's Find box starts from.
        public string CurrentText
        {
            // Null before the first match and when the last Find matched nothing.
            get { return current >= 0 && current < found.Count ? found[current].Name : null; }
        }

        public ITargetSelection TargetSelection
        {
            get { return null; }
        }

        public void Release()
        {
        }

        public int MarkAll(string str, TextSearchOptions options, Regex expression, bool clearPrevious)
        {
            return 0;
        }

        public bool ReplaceCurrent(string replaceWith, TextSearchOptions options, Match match)
        {
            return false;
        }

        public int ReplaceAll(string replaceWhat, string replaceWith, TextSearchOptions options, Regex expression, IList<ISearchResult> results)
        {
            return 0;
        }

        public void TrackResults(IList<ISearchResult> results)
        {
        }

        public void SearchIncremental(bool reverse, bool searchFromBegin)
        {
        }

        int ITextSearchProvider.ItemCount
        {
            // The model is one target: NextTarget is null and SearchTarget is the search itself.
            get { return 1; }
        }

        ITextSearchProvider ITextSearchProvider.NextTarget
        {
            get { return null; }
        }

        ITextSearchProvider ITextSearchProvider.SearchTarget
        {
            get { return this; }
        }

        void ITextSearchProvider.SetSearchFilter(string filter)
        {
        }
    }
}
