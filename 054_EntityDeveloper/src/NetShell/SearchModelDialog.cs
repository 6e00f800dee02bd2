/*
 * Defines criteria that decide whether a model object matches a search. Two of them test the
 * object's Name, one as a substring and one as a regular expression. A third requires both of two
 * criteria, and a fourth tests the object's type. Each implements IsMatch so that a caller can run
 * any of them the same way.
 */
using System;
using System.Text.RegularExpressions;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Devart.Shell;

using EntityDeveloper.ModelServices;

namespace EntityDeveloper.NetShell
{
    internal class StringModelSearchCriteria : IModelCriterion
    {
        private string pattern;
        private TextSearchOptions options;

        public StringModelSearchCriteria(string pattern, TextSearchOptions options)
        {
            this.pattern = pattern;
            this.options = options;
        }

        public bool IsMatch(ModelObjectBase model)
        {
            string name = model.Name;
            // Without the CaseSensitive flag, the comparison ignores case in the current culture.
            StringComparison comparison = (options & TextSearchOptions.CaseSensitive) == TextSearchOptions.CaseSensitive ?
                StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            // An empty pattern gives index 0 and so matches every name.
            return name.IndexOf(pattern, comparison) != -1;
        }
    }

    internal class RegexModelSearchCriteria : IModelCriterion
    {
        private Regex expression;

        /// <summary>
        /// Reuses the pattern and options of the given Regex and passes CaseSensitive, so
        /// IgnoreCase is added only if the source expression already had it.
        /// </summary>
        public RegexModelSearchCriteria(Regex expression)
            : this(expression.ToString(), expression.Options, TextSearchOptions.CaseSensitive)
        {
        }

        public RegexModelSearchCriteria(string pattern, RegexOptions regexOptions, TextSearchOptions options)
        {
            // Singleline lets '.' match newline characters in names.
            regexOptions |= RegexOptions.Singleline;

            // Case is ignored unless the CaseSensitive flag is set.
            if ((options & TextSearchOptions.CaseSensitive) == 0)
            {
                regexOptions |= RegexOptions.IgnoreCase;
            }
            expression = new Regex(pattern, regexOptions);
        }

        public RegexModelSearchCriteria(string pattern, TextSearchOptions options)
            : this(pattern, RegexOptions.None, options)
        {
        }

        public bool IsMatch(ModelObjectBase model)
        {
            // The match is unanchored, so a hit anywhere in the name counts unless the pattern
            // itself anchors it.
            return expression.Match(model.Name).Success;
        }
    }

    internal class ComplexCriterion : IModelCriterion
    {
        private IModelCriterion criterion1;
        private IModelCriterion criterion2;

        public ComplexCriterion(IModelCriterion criterion1, IModelCriterion criterion2)
        {
            this.criterion1 = criterion1;
            this.criterion2 = criterion2;
        }

        public bool IsMatch(ModelObjectBase model)
        {
            // The second criterion is evaluated only when the first one matches.
            return criterion1.IsMatch(model) && criterion2.IsMatch(model);
        }
    }

    internal class ModelTypeLookInCriterion<T> : IModelCriterion
    {
        private string displayName;

        public ModelTypeLookInCriterion(string displayName)
        {
            this.displayName = displayName;
        }

        public bool IsMatch(ModelObjectBase model)
        {
            // Only the type test decides the match; displayName affects nothing but ToString.
            return model is T;
        }

        public override string ToString()
        {
            return displayName;
        }
    }
}
