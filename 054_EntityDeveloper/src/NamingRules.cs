/*
 * Turns database identifiers into code identifiers in a fixed order: it strips one listed prefix
 * and one listed suffix, optionally pluralizes or singularizes the last word, recases the name and
 * filters its characters, then wraps the result in the added prefix and suffix. The eight
 * serialized settings drive that instance pipeline, and each setter raises base-class change
 * notifications. Pluralize and Singularize are static and share word tables that the static
 * constructor fills once. Each splits off the last word, checks the fixed-word list and the
 * exception pairs, then falls back to ending rules. The casing of the original word is carried
 * onto the new ending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  /// <summary>
  /// NameRules object used to convert database identifiers to the programming language identifiers.
  /// </summary>
  [DataContract]
  public class NamingRules: NotifiedPropertyObjectBase
  {
    /// <summary>
    /// String separator that is used in <see cref="NamingRules.RemovePrefixes"/> and <see cref="NamingRules.RemoveSuffixes"/>.
    /// </summary>
    public const char Separator = ';';

    #region Fields

    /// <summary>
    /// The [DataMember] fields are the whole serialized state of an instance; the static word
    /// tables below are not serialized and are rebuilt by the static constructor.
    /// </summary>
    [DataMember]
    NameCase codeCase;
    [DataMember]
    Pluralization pluralization;
    [DataMember]
    string addPrefix;
    [DataMember]
    string addSuffix;
    [DataMember]
    string removePrefixes;
    [DataMember]
    string removeSuffixes;
    [DataMember]
    bool removeUnderscores;
    [DataMember]
    bool removeInvalidCharacters;

    /// <summary>
    /// Lowercase words that Pluralize and Singularize return unchanged; the lowered last word is
    /// compared, so a match ignores case.
    /// </summary>
    private static List<string> Immutables;
    /// <summary>
    /// Singular-to-plural pairs: Pluralize looks words up by singular, Singularize by plural, and
    /// each also checks whether the word is already in its target form.
    /// </summary>
    private static PlurilizationDictionary Exceptions;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes new instance of <see cref="NamingRules"/> type.
    /// </summary>
    public NamingRules()
      : this(string.Empty, string.Empty, string.Empty, string.Empty, NameCase.Unchanged, Pluralization.Unchanged, false, true)
    {
    }

    /// <summary>
    /// Initializes new instance of <see cref="NamingRules"/> type.
    /// </summary>
    /// <param name="nameCase">Name case used for code generation.</param>
    public NamingRules(NameCase nameCase)
      : this(nameCase, Pluralization.Unchanged, false, true)
    {
    }

    /// <summary>
    /// Initializes new instance of <see cref="NamingRules"/> type.
    /// </summary>
    /// <param name="pluralization">Kind of pluralization for the name.</param>
    public NamingRules(Pluralization pluralization)
      : this(NameCase.Unchanged, pluralization, false, true)
    {
    }

    /// <summary>
    /// Initializes new instance of <see cref="NamingRules"/> type.
    /// </summary>
    /// <param name="nameCase">Name case used for code generation.</param>
    /// <param name="pluralization">Kind of pluralization for the name.</param>
    public NamingRules(NameCase nameCase, Pluralization pluralization, bool removeUnderscores, bool removeInvalidCharacters)
      : this(string.Empty, string.Empty, string.Empty, string.Empty, nameCase, pluralization, removeUnderscores, removeInvalidCharacters)
    {
    }

    /// <summary>
    /// Initializes new instance of <see cref="NamingRules"/> type.
    /// </summary>
    /// <param name="addPrefix">Prefix that should be added to the calculated name.</param>
    /// <param name="addSuffix">Suffix that should be added to the calculated name.</param>
    /// <param name="removePrefixes">Semicolon separated list of prefixes that should be removed from the name.</param>
    /// <param name="removeSuffixes">Semicolon separated list of suffixes that should be removed from the name.</param>
    /// <param name="codeCase">Name case used for code generation.</param>
    /// <param name="pluralization">Kind of pluralization for the name.</param>
    public NamingRules(string addPrefix, string addSuffix, string removePrefixes, string removeSuffixes, NameCase codeCase, Pluralization pluralization, bool removeUnderscores, bool removeInvalidCharacters)
    {
      // The strings are stored as given; a null remove list is skipped by Convert's IsNullOrEmpty
      // tests, and a null add prefix or suffix concatenates as nothing.
      this.addPrefix = addPrefix;
      this.addSuffix = addSuffix;
      this.removePrefixes = removePrefixes;
      this.removeSuffixes = removeSuffixes;
      this.codeCase = codeCase;
      this.pluralization = pluralization;
      this.removeUnderscores = removeUnderscores;
      this.removeInvalidCharacters = removeInvalidCharacters;
    }

    /// <summary>
    /// Runs once, before the first use of the type, so the tables exist even when only the static
    /// Pluralize or Singularize is called.
    /// </summary>
    static NamingRules()
    {
      InitializeDictionaries();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating the kind of case that should be used for code generation.
    /// </summary>
    public NameCase CodeCase
    {
      get { return codeCase; }
      set
      {
        // Notifications are sent only when the value really changes, with Changing before the
        // assignment and Changed after it; assigning the same value raises nothing.
        if (codeCase != value)
        {
          SendPropertyChanging("CodeCase");
          codeCase = value;
          SendPropertyChanged("CodeCase");
        }
      }
    }

    /// <summary>
    /// Gets or sets a list of prefixes that should be added to the language identifier.
    /// </summary>
    public string AddPrefix
    {
      get { return addPrefix; }
      set
      {
        // This text is concatenated in front of the converted name as is, so it is not recased or
        // filtered.
        if (addPrefix != value)
        {
          SendPropertyChanging("AddPrefix");
          addPrefix = value;
          SendPropertyChanged("AddPrefix");
        }
      }
    }

    /// <summary>
    /// Gets or sets a list of suffixes that should be added to the language identifier.
    /// </summary>
    public string AddSuffix
    {
      get { return addSuffix; }
      set
      {
        // Appended after case conversion, like AddPrefix, so its characters are not checked.
        if (addSuffix != value)
        {
          SendPropertyChanging("AddSuffix");
          addSuffix = value;
          SendPropertyChanged("AddSuffix");
        }
      }
    }

    /// <summary>
    /// Gets or sets a list of prefixes that should be removed from the generated language identifier.
    /// </summary>
    public string RemovePrefixes
    {
      get { return removePrefixes; }
      set
      {
        // Split on Separator by Convert; empty entries are ignored and only the first matching
        // entry is removed.
        if (removePrefixes != value)
        {
          SendPropertyChanging("RemovePrefixes");
          removePrefixes = value;
          SendPropertyChanged("RemovePrefixes");
        }
      }
    }

    /// <summary>
    /// Gets or sets a list of suffixes that should be removed from the generated language identifier.
    /// </summary>
    public string RemoveSuffixes
    {
      get { return removeSuffixes; }
      set
      {
        // Same format and first-match rule as RemovePrefixes, but matched against the end of the
        // name.
        if (removeSuffixes != value)
        {
          SendPropertyChanging("RemoveSuffixes");
          removeSuffixes = value;
          SendPropertyChanged("RemoveSuffixes");
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether generator should remove underscore characters from the language identifiers.
    /// </summary>
    public bool RemoveUnderscores
    {
      get { return removeUnderscores; }
      set
      {
        // Underscores mark a word boundary for capitalization whether or not this is set; it only
        // decides whether they stay in the output.
        if (removeUnderscores != value)
        {
          SendPropertyChanging("RemoveUnderscores");
          removeUnderscores = value;
          SendPropertyChanged("RemoveUnderscores");
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether generator should remove invalid characters from the language identifiers.
    /// </summary>
    public bool RemoveInvalidCharacters
    {
      get { return removeInvalidCharacters; }
      set
      {
        // When false, each character that is not a letter, digit or underscore becomes an
        // underscore instead of being dropped.
        if (removeInvalidCharacters != value)
        {
          SendPropertyChanging("RemoveInvalidCharacters");
          removeInvalidCharacters = value;
          SendPropertyChanged("RemoveInvalidCharacters");
        }
      }
    }

    /// <summary>
    /// Gets the kind of pluralization required for the converted name.
    /// </summary>
    public Pluralization Pluralization
    {
      get { return pluralization; }
      set
      {
        // Convert throws InvalidOperationException for any value other than the three it handles.
        if (pluralization != value)
        {
          SendPropertyChanging("Pluralization");
          pluralization = value;
          SendPropertyChanged("Pluralization");
        }
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a name that is converted using current rules. 
    /// </summary>
    /// <param name="name">The source name.</param>
    /// <returns>A name that is converted using current rules.</returns>
    public string Convert(string name)
    {
      // Null and empty names come back unchanged, with no added prefix or suffix.
      if (string.IsNullOrEmpty(name))
        return name;

      // A name equal to the whole prefix list, or to one prefix, is left alone. Only the first
      // listed prefix that matches is removed, so list order matters: with "tbl;t" and "tblUser"
      // the result is "User".
      if (!string.IsNullOrEmpty(RemovePrefixes) && RemovePrefixes != name)
      {
        string[] str = RemovePrefixes.Split(Separator);
        foreach (string s in str)
        {
          // Empty entries, as produced by ";;" or a trailing ';', are skipped, since every name
          // starts with an empty string.
          if (s != string.Empty && name.StartsWith(s) && name.Length > s.Length)
          {
            name = name.Remove(0, s.Length);
            break;
          }
        }
      }

      // As with prefixes, only the first matching suffix is removed, and never the whole name
      // (Pluralize and Singularize reject an empty name).
      if (!string.IsNullOrEmpty(RemoveSuffixes) && RemoveSuffixes != name)
      {
        string[] str = RemoveSuffixes.Split(Separator);
        foreach (string s in str)
        {
          if (s != string.Empty && name.EndsWith(s) && name.Length > s.Length)
          {
            // Cuts the matched ending off: with "OrderTable" and suffix "Table", lastpos is 10 - 5
            // = 5 and the result is "Order".
            int lastpos = name.Length - s.Length;
            name = name.Remove(lastpos);
            break;
          }
        }
      }

      // Pluralization sees the name before recasing, while separators and case still mark the last
      // word. Example: RemovePrefixes "tbl", Singularize, Capitalized, RemoveUnderscores:
      // "tbl_order_items" loses "tbl", Singularize drops the final s to give "_order_item", and
      // ConvertName produces "OrderItem".
      switch (Pluralization)
      {
        case Pluralization.Singularize:
         name = Singularize(name);
          break;
        case Pluralization.Pluralize:
          name = Pluralize(name);
          break;
        case Pluralization.Unchanged:
          break;
        default:
          // Reached only for an enum value outside the three defined cases.
          throw new InvalidOperationException("Unexpected Pluralization found.");
      }

      // Applies CodeCase, underscore removal and character filtering in one pass.
      string convertName = ConvertName(name);

      // If filtering removed every character, for example "123" where leading digits are dropped,
      // the unconverted name is kept rather than an empty identifier.
      name = !string.IsNullOrEmpty(convertName) ? convertName : name;

      // Added last, so AddPrefix and AddSuffix are never affected by the removal lists or by case
      // conversion.
      name = AddPrefix + name + AddSuffix;
      return name;
    }

    /// <summary>
    /// Builds the identifier in a char buffer, copying or transforming each input character or
    /// skipping it; the output is never longer than the input.
    /// </summary>
    private string ConvertName(string name)
    {
      if (name != null && name.Length > 0)
      {
        // Sized to the input because each input character yields at most one output character.
        char[] c = new char[name.Length];
        // Write position in c; it advances only when a character is actually written.
        int ci = 0;
		int converted = 0;
        // Index of the last underscore seen; starting at -2 keeps up == k - 1 false for the first
        // character, where k - 1 is -1.
        int up = -2;

        for (int k = 0; k < name.Length; k++)
        {
          char m = name[k];
          if (m == '_')
          {
            // The boundary is recorded before the removal check, so the next letter is treated as
            // a word start even when the underscore is dropped.
            up = k;
            if (RemoveUnderscores)
              continue;
            c[ci] = m;
            converted++;
          }
          else
          {
            if (Char.IsLetter(m))
            {
              switch (CodeCase)
              {
                case NameCase.Capitalized:
                  // A letter is a word start when it is the first output character or directly
                  // follows an underscore. Example: "ORDER_LINE" with underscores removed becomes
                  // "OrderLine"; every other letter is lowered.
                  if (ci == 0 || converted == k + 1 || up == k - 1)
                    c[ci] = Char.ToUpperInvariant(m);
                  else
                    c[ci] = Char.ToLowerInvariant(m);
                  break;
                case NameCase.FirstLetterUppercase:
                  // Only word-start letters are raised; the rest keep their case, so "order_line"
                  // with underscores kept becomes "Order_Line".
                  if (ci == 0 || converted == k + 1 || up == k - 1)
                    c[ci] = Char.ToUpperInvariant(m);
                  else
                    c[ci] = m;
                  break;
                case NameCase.FirstLetterLowercase:
                  // Mirror of FirstLetterUppercase: word-start letters are lowered, the rest kept.
                  if (ci == 0 || converted == k + 1 || up == k - 1)
                    c[ci] = Char.ToLowerInvariant(m);
                  else
                    c[ci] = m;
                  break;
                case NameCase.Lower:
                  c[ci] = Char.ToLowerInvariant(m);
                  break;
                case NameCase.Upper:
                  c[ci] = Char.ToUpperInvariant(m);
                  break;
                case NameCase.Unchanged:
                  c[ci] = m;
                  break;
              }
            }
            else
            {
              // Letters that are not word starts and non-letters use the branches below; only
              // digits and other symbols reach here.
              if (Char.IsDigit(m))
              {
                // Digits are dropped while nothing has been written yet, so an identifier does not
                // begin with a digit: "2ndItem" with Unchanged case becomes "ndItem".
                if (ci == 0 || converted == k + 1)
                {
                  continue;
                }

                c[ci] = m;
              }
              else
              {
                // Any character that is neither a letter, a digit nor an underscore, such as a
                // space or '-', is dropped here.
                if (RemoveInvalidCharacters)
                  continue;
                // The replacement underscore does not update up, so the following letter is not a
                // word start: Capitalized "order-line" becomes "Order_line".
                c[ci] = '_';
              }
            }
          }

          // Every continue above skips this step, which is how a character is left out of the
          // output.
          ci++;
        }

        // Only the first ci characters are filled, so the unused tail of the buffer is cut off.
        return new string(c, 0, ci);
      }
      else
      {
        // Convert never passes an empty name here, but this keeps the method total.
        return string.Empty;
      }
    }

    /// <summary>
    /// Pluralizes the word.
    /// </summary>
    /// <param name="name">The word to be pluralized.</param>
    /// <returns>The pluralized word.</returns>
    public static string Pluralize(string name)
    {
      #region Performance parameter checking
      // An empty name throws the same ArgumentNullException as null.
      if (string.IsNullOrEmpty(name))
        throw new ArgumentNullException("name");
      #endregion

      // Names of one or two characters are returned unchanged.
      if (name.Length < 3)
        return name;

      string prefix;
      string suffix;
      // Only the last word is pluralized; the prefix is kept verbatim. For names of three or more
      // characters the suffix has at least two.
      SplitSentence(name, out prefix, out suffix);

      if (string.IsNullOrEmpty(suffix))
        return name;

      // All tables hold lowercase words, so lookups use the lowered last word.
      string lowerSuffixName = suffix.ToLower();

      if (Immutables.Contains(lowerSuffixName))
        return name;

      // A word that is already the plural of an exception pair is left as it is.
      if (Exceptions.ContainsPlural(lowerSuffixName))
        return name;

      string storedPluralName;
      // ReplaceSuffix swaps the whole last word and carries its casing over: "OrderChild" splits
      // into "Order" and "Child", and the stored "children" comes back as "Children", giving
      // "OrderChildren".
      if (Exceptions.TryGetPlural(lowerSuffixName, out storedPluralName))
        return prefix + ReplaceSuffix(suffix, lowerSuffixName, storedPluralName);

      // A name ending in a digit just gets an "s", uppercased for an all-caps name: "Item2"
      // becomes "Item2s", "ITEM2" becomes "ITEM2S".
      if (Char.IsDigit(name[name.Length - 1]))
        return AppendSuffix(name, "s");

      return PlularizeByRules(name, prefix, suffix, lowerSuffixName, true);
    }

    /// <summary>
    /// Tries the ending tables in order and, when none matches and useDefaultRule is set, appends
    /// "s"; with useDefaultRule false it only reports whether a table matched, which
    /// SingularizeByRules uses.
    /// </summary>
    private static string PlularizeByRules(string name, string prefix, string suffix, string lowerSuffixName, bool useDefaultRule)
    {
      string newSuffix;
      // Each test has an empty body, so the first table that matches wins and the rest are
      // skipped; order matters, for example "ay" precedes "y" so "day" gives "days", not "daies".
      // A match sets newSuffix and reaches the return at the end.
      if (TryReplaceSuffix(lowerSuffixName, new[] { "trix" }, 1, "ces", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "ch", "sh", "ss", "x" }, 0, "es", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "cis", "sis", "xis" }, 2, "es", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "ay", "ey", "iy", "oy", "uy" }, 0, "s", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "y" }, 1, "ies", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "man" }, 2, "en", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "cis", "sis", "xis" }, 2, "es", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "knife", "life", "wife" }, 2, "ves", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "alf", "elf", "olf", "eaf", "arf", "thief", "loaf" }, 1, "ves", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "tooth" }, 4, "eeth", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "mouse" }, 4, "ice", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "goose" }, 4, "eece", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "zoon" }, 3, "oa", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "eau", "ieu" }, 0, "x", out newSuffix)) ;
      else
      {
        // Only Pluralize passes true; the inner call passes false, so the two rule methods cannot
        // recurse into each other.
        if (useDefaultRule)
        {
          // If a singular ending rule matches, the word is taken to be plural already and is
          // returned unchanged.
          string singleName = SingularizeByRules(name, prefix, suffix, lowerSuffixName, false);
          if (singleName != name)
            return name;

          char lastSymbol = lowerSuffixName[lowerSuffixName.Length - 1];
          // A word ending in 's' with no matching rule is left as it is; otherwise a lowercase "s"
          // is appended to the whole name.
          if (lastSymbol != 's')
            return name + "s";
        }

        return name;
      }

      // newSuffix is the whole lowered last word with its new ending; ReplaceSuffix puts back the
      // original casing. Example: "Category" matches "y", newSuffix is "categories", and the
      // result is "Categories".
      return prefix + ReplaceSuffix(suffix, lowerSuffixName, newSuffix);
    }

    /// <summary>
    /// Singularizes the word.
    /// </summary>
    /// <param name="name">The word to be singularized.</param>
    /// <returns>The singularized word.</returns>
    public static string Singularize(string name)
    {
      #region Performance parameter checking
      // As in Pluralize, an empty name throws ArgumentNullException.
      if (string.IsNullOrEmpty(name))
        throw new ArgumentNullException("name");
      #endregion

      // Names of one or two characters are returned unchanged.
      if (name.Length < 3)
        return name;

      string prefix;
      string suffix;
      SplitSentence(name, out prefix, out suffix);

      string lowerSuffixName = suffix.ToLower();

      if (Immutables.Contains(lowerSuffixName))
        return name;

      // A word that is already the singular of an exception pair is left as it is.
      if (Exceptions.ContainsSingular(lowerSuffixName))
        return name;

      string storedSingularName;
      if (Exceptions.TryGetSingular(lowerSuffixName, out storedSingularName))
        return prefix + ReplaceSuffix(suffix, lowerSuffixName, storedSingularName);

      // The suffix has at least two characters here, so both indexes are in range; "Item2s"
      // becomes "Item2".
      if (lowerSuffixName[lowerSuffixName.Length - 1] == 's'
          && Char.IsDigit(lowerSuffixName[lowerSuffixName.Length - 2]))
        return name.Remove(name.Length - 1);

      return SingularizeByRules(name, prefix, suffix, lowerSuffixName, true);
    }

    /// <summary>
    /// Reverse of PlularizeByRules: the first plural ending that matches is replaced; otherwise,
    /// with useDefaultRule set, a final single 's' is dropped.
    /// </summary>
    private static string SingularizeByRules(string name, string prefix, string suffix, string lowerSuffixName, bool useDefaultRule)
    {
      string newSuffix;
      // "trices" must precede "ces": "matrices" drops three characters to "matri", then "tri" +
      // "x" gives "matrix", where the "ces" rule would give "matrice".
      if (TryReplaceSuffix(lowerSuffixName, new[] { "trices" }, 3, "x", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "ces" }, 1, string.Empty, out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "ches", "shes", "sses", "xes" }, 2, string.Empty, out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "ays", "eys", "iys", "oys", "uys" }, 1, string.Empty, out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "ies" }, 3, "y", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "men" }, 2, "an", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "knives", "lives", "wives" }, 3, "fe", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "alves", "elves", "olves", "eaves", "arves", "thieves", "loaves" }, 3, "f", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "teeth" }, 4, "ooth", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "mice" }, 3, "ouse", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "geece" }, 4, "oose", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "zoa" }, 2, "oon", out newSuffix)) ;
      else if (TryReplaceSuffix(lowerSuffixName, new[] { "eaux", "ieux" }, 1, string.Empty, out newSuffix)) ;
      else
      {
        if (useDefaultRule)
        {
          // Called with false, so it only checks the tables; a match means the word has a singular
          // ending and is returned unchanged.
          string pluralizedName = PlularizeByRules(name, prefix, suffix, lowerSuffixName, false);
          if (pluralizedName != name)
            return name;

          char lastSymbol = lowerSuffixName[lowerSuffixName.Length - 1];
          char prevSymbol = lowerSuffixName[lowerSuffixName.Length - 2];
          // Drops one trailing 's' unless it follows another 's': "Orders" becomes "Order".
          if (lastSymbol == 's' && prevSymbol != 's')
            return name.Remove(name.Length - 1);
        }

        return name;
      }

      return prefix + ReplaceSuffix(suffix, lowerSuffixName, newSuffix);
    }
    #endregion

    #region Utilities

    #region Capitalization

    /// <summary>
    /// Splits a name into the part kept verbatim and its last word. The split is made at the last
    /// underscore, else at the last space, else at the last change of letter case. A split that
    /// would leave a last word under two characters is discarded. With no split, the prefix is
    /// empty and the whole name is the last word.
    /// </summary>
    private static void SplitSentence(string sentence, out string prefix, out string suffix)
    {
      int index = sentence.LastIndexOf('_');
      // "ORDER_A" has its underscore at 5 and 7 - 5 = 2 < 3, so a one-character tail is not split
      // off and the space search runs instead.
      if (index > 0 && sentence.Length - index < 3)
        index = -1;

      if (index < 0)
        index = sentence.LastIndexOf(' ');

      if (index > 0 && sentence.Length - index < 3)
        index = -1;

      // Camel-case search: walking back from the second-to-last character, it finds the nearest
      // character whose case differs from the last letter.
      if (index < 0)
      {
        char lastSymbol = sentence[sentence.Length - 1];
        if (Char.IsLetter(lastSymbol))
        {
          // The loop stops before index 0, so a leading capital never causes a split: "Category"
          // stays whole.
          for (int i = sentence.Length - 2; i > 0; i--)
          {
            char c = sentence[i];

            if ((Char.IsUpper(lastSymbol) && Char.IsLower(c))
              || (Char.IsLower(lastSymbol) && Char.IsUpper(c)))
            {
              // The prefix ends just before the character found, so in "OrderChild" the 'C' at 5
              // gives index 4, prefix "Order" and suffix "Child".
              index = i - 1;

              if (sentence.Length - index < 3)
                index = -1;

              break;
            }
          }
        }
      }

      // With index -1, the prefix is empty and the suffix is the whole sentence.
      prefix = sentence.Substring(0, index + 1);
      suffix = sentence.Substring(index + 1);
    }

    /// <summary>
    /// Replaces the last wantedSuffix.Length characters of originalWord with newSuffix and copies
    /// the casing of the replaced part; only the length of wantedSuffix is used, not its text.
    /// </summary>
    private static string ReplaceSuffix(string originalWord, string wantedSuffix, string newSuffix)
    {
      if (originalWord.Length < wantedSuffix.Length)
        return originalWord;

      int pos = originalWord.Length - wantedSuffix.Length;

      string originalSuffix = originalWord.Substring(pos);
      string originalPrefix = originalWord.Substring(0, pos);

      // An all-caps word gets an all-caps ending, so "CATEGORY" becomes "CATEGORIES".
      bool isUpper = IsUppercaseString(originalWord);
      bool isCapitalized = !string.IsNullOrEmpty(originalSuffix) ? Char.IsUpper(originalSuffix, 0) : false;
      string result;
      if (isUpper)
      {
        result = originalPrefix + newSuffix.ToUpperInvariant();
      }
      else if (isCapitalized)
      {
        // Counts the run of uppercase letters at the start of the replaced part and uppercases
        // that many leading characters of newSuffix. Example: "Child" has a run of 1, so
        // "children" becomes "Children".
        int capitalizeCount = 1;
        for (; capitalizeCount < originalSuffix.Length && Char.IsUpper(originalSuffix, capitalizeCount); capitalizeCount++) { }

        if (newSuffix.Length > capitalizeCount)
          result = originalPrefix + newSuffix.Substring(0, capitalizeCount).ToUpperInvariant() + newSuffix.Substring(capitalizeCount);
        else
          result = originalPrefix + newSuffix.ToUpperInvariant();
      }
      else
      {
        result = originalPrefix + newSuffix;
      }

      return result;
    }

    /// <summary>
    /// True only when the word has at least one uppercase letter and no lowercase one; digits and
    /// underscores count as neither, so "ITEM2" is true and "123" is false.
    /// </summary>
    private static bool IsUppercaseString(string word)
    {
      bool containsUpper = false;
      foreach (char c in word)
      {
        if (Char.IsLower(c))
          return false;
        if (!containsUpper && Char.IsUpper(c))
          containsUpper = true;
      }

      return containsUpper;
    }

    private static string AppendSuffix(string word, string addedSuffix)
    {
      // An empty word yields just the added suffix.
      if (string.IsNullOrEmpty(word))
        return addedSuffix;

      if (IsUppercaseString(word))
        return word + addedSuffix.ToUpperInvariant();

      return word + addedSuffix;
    }
    #endregion

    #region Exceptions
    /// <summary>
    /// Returns the first listed suffix that the word ends with, ignoring case, or null; the list
    /// order decides which entry wins.
    /// </summary>
    private static string EndsWithSuffix(string word, IEnumerable<string> suffixes)
    {
      foreach (string suffix in suffixes)
      {
        if (word.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
          return suffix;
      }

      return null;
    }

    private static bool TryReplaceSuffix(string word, IEnumerable<string> suffixes, string newSuffix, out string newWord)
    {
      return TryReplaceSuffix(word, suffixes, 0, newSuffix, out newWord);
    }

    /// <summary>
    /// removedLastSymbolCount is how many characters of the matched ending are dropped before
    /// newSuffix is appended. Example: "woman" matches "man" with 2, giving "wom" and then "m" +
    /// "en", so the result is "women".
    /// </summary>
    private static bool TryReplaceSuffix(string word, IEnumerable<string> suffixes, byte removedLastSymbolCount, string newSuffix, out string newWord)
    {
      newWord = null;
      string suffix = EndsWithSuffix(word, suffixes);

      if (suffix == null)
        return false;

      // Throws when the count exceeds the matched suffix, which would make the Substring calls
      // below fail.
      if (word.Length < removedLastSymbolCount || suffix.Length < removedLastSymbolCount)
        throw new InvalidOperationException("Unexpected symbol count.");

      string sufficWithoutLastSymbols = word.Substring(0, word.Length - removedLastSymbolCount);
      string wantedSuffixWithoutLastSymbols = suffix.Substring(0, suffix.Length - removedLastSymbolCount);

      // Both arguments have already lost the same number of characters, so only the kept part of
      // the matched ending plus newSuffix replaces the end of the word.
      newWord = ReplaceSuffix(sufficWithoutLastSymbols, wantedSuffixWithoutLastSymbols,
        wantedSuffixWithoutLastSymbols + newSuffix);
      return true;
    }
    #endregion

    #endregion

    #region Data

    /// <summary>
    /// Called only from the static constructor, so the tables are filled once, before any lookup.
    /// </summary>
    private static void InitializeDictionaries()
    {
      // Pronoun-like and quantity words that Pluralize and Singularize return unchanged.
      Immutables = new List<string>(new[] { 
        "all", "another", "any", "anybody", "anyone", "anything",
        "both", "each", "other", "either", "everyone", "everybody", "everything",
        "her", "hers", "herself", "him", "himself", "his", "its", "itself",
        "mine", "most", "much", "myself", "nothing", "nobody", "none", "one", 
        "oneself", "oneselves", "others", "our", "ourselves", "she", "some", 
        "somebody", "someone", "something", "that", "their", "theirs", "them", 
        "these", "they", "this", "those", "what", "whatever", "which", "whichever", 
        "who", "whoever", "whom", "whomever", "whose", "you", "your", "yours", "yourself" 
      });

      // Each Add pairs a singular with its plural; both directions of lookup use this one table.
      Exceptions = new PlurilizationDictionary();
      Exceptions.Add("brother", "brothers");
      Exceptions.Add("child", "children");
      Exceptions.Add("cow", "cows");
      Exceptions.Add("ephemeris", "ephemerides");
      Exceptions.Add("genie", "genies");
      Exceptions.Add("money", "moneys");
      Exceptions.Add("mongoose", "mongooses");
      Exceptions.Add("mythos", "mythoi");
      Exceptions.Add("octopus", "octopuses");
      Exceptions.Add("ox", "oxen");
      Exceptions.Add("soliloquy", "soliloquies");
      Exceptions.Add("trilby", "trilbys");

      Exceptions.Add("synopsis", "synopses");

      Exceptions.Add("gas", "gases");
      Exceptions.Add("bus", "buses");
      Exceptions.Add("axis", "axes");
      Exceptions.Add("memo", "memos");
      Exceptions.Add("casino", "casinos");
      Exceptions.Add("silo", "silos");
      Exceptions.Add("stereo", "stereos");
      Exceptions.Add("studio", "studios");
      Exceptions.Add("lens", "lenses");
      Exceptions.Add("alias", "aliases");
      Exceptions.Add("pie", "pies");
      Exceptions.Add("corpus", "corpora");
      Exceptions.Add("viscus", "viscera");
      Exceptions.Add("hippopotamus", "hippopotami");
      Exceptions.Add("trace", "traces");
      Exceptions.Add("person", "people");
      Exceptions.Add("chili", "chilies");
      Exceptions.Add("neurosis", "neuroses");
      Exceptions.Add("oasis", "oases");
      Exceptions.Add("thesis", "theses");
      Exceptions.Add("change", "changes");
      Exceptions.Add("lie", "lies");
      Exceptions.Add("calorie", "calories");
      Exceptions.Add("freebie", "freebies");
      Exceptions.Add("valve", "valves");
      Exceptions.Add("cloth", "clothes");
      Exceptions.Add("tie", "ties");
      Exceptions.Add("movie", "movies");
      Exceptions.Add("bonus", "bonuses");
      Exceptions.Add("specimen", "specimens");

      Exceptions.Add("foot", "feet");

      Exceptions.Add("alumna", "alumnae");
      Exceptions.Add("alga", "algae");
      Exceptions.Add("vertebra", "vertebrae");

      Exceptions.Add("codex", "codices");
      Exceptions.Add("murex", "murices");
      Exceptions.Add("silex", "silices");

      Exceptions.Add("aphelion", "aphelia");
      Exceptions.Add("hyperbaton", "hyperbata");
      Exceptions.Add("perihelion", "perihelia");
      Exceptions.Add("asyndeton", "asyndeta");
      Exceptions.Add("noumenon", "noumena");
      Exceptions.Add("phenomenon", "phenomena");
      Exceptions.Add("criterion", "criteria");
      Exceptions.Add("organon", "organa");
      Exceptions.Add("prolegomenon", "prolegomena");

      Exceptions.Add("agendum", "agenda");
      Exceptions.Add("datum", "data");
      Exceptions.Add("extremum", "extrema");
      Exceptions.Add("bacterium", "bacteria");
      Exceptions.Add("desideratum", "desiderata");
      Exceptions.Add("stratum", "strata");
      Exceptions.Add("candelabrum", "candelabra");
      Exceptions.Add("erratum", "errata");
      Exceptions.Add("ovum", "ova");
      Exceptions.Add("forum", "fora");
      Exceptions.Add("addendum", "addenda");
      Exceptions.Add("stadium", "stadia");
      Exceptions.Add("automaton", "automata");
      Exceptions.Add("polyhedron", "polyhedra");

      Exceptions.Add("stamen", "stamina");
      Exceptions.Add("foramen", "foramina");
      Exceptions.Add("lumen", "lumina");

      Exceptions.Add("anathema", "anathemata");
      Exceptions.Add("enema", "enemata");
      Exceptions.Add("oedema", "oedemata");
      Exceptions.Add("bema", "bemata");
      Exceptions.Add("enigma", "enigmata");
      Exceptions.Add("sarcoma", "sarcomata");
      Exceptions.Add("carcinoma", "carcinomata");
      Exceptions.Add("gumma", "gummata");
      Exceptions.Add("schema", "schemata");
      Exceptions.Add("charisma", "charismata");
      Exceptions.Add("lemma", "lemmata");
      Exceptions.Add("soma", "somata");
      Exceptions.Add("diploma", "diplomata");
      Exceptions.Add("lymphoma", "lymphomata");
      Exceptions.Add("stigma", "stigmata");
      Exceptions.Add("dogma", "dogmata");
      Exceptions.Add("magma", "magmata");
      Exceptions.Add("stoma", "stomata");
      Exceptions.Add("drama", "dramata");
      Exceptions.Add("melisma", "melismata");
      Exceptions.Add("trauma", "traumata");
      Exceptions.Add("edema", "edemata");
      Exceptions.Add("miasma", "miasmata");

      Exceptions.Add("abscissa", "abscissae");
      Exceptions.Add("formula", "formulae");
      Exceptions.Add("medusa", "medusae");
      Exceptions.Add("amoeba", "amoebae");
      Exceptions.Add("hydra", "hydrae");
      Exceptions.Add("nebula", "nebulae");
      Exceptions.Add("antenna", "antennae");
      Exceptions.Add("hyperbola", "hyperbolae");
      Exceptions.Add("nova", "novae");
      Exceptions.Add("aurora", "aurorae");
      Exceptions.Add("lacuna", "lacunae");
      Exceptions.Add("parabola", "parabolae");

      Exceptions.Add("apex", "apices");
      Exceptions.Add("latex", "latices");
      Exceptions.Add("vertex", "vertices");
      Exceptions.Add("cortex", "cortices");
      Exceptions.Add("pontifex", "pontifices");
      Exceptions.Add("vortex", "vortices");
      Exceptions.Add("index", "indices");
      Exceptions.Add("simplex", "simplices");

      Exceptions.Add("iris", "irides");
      Exceptions.Add("clitoris", "clitorides");

      Exceptions.Add("alto", "alti");
      Exceptions.Add("contralto", "contralti");
      Exceptions.Add("soprano", "soprani");
      Exceptions.Add("basso", "bassi");
      Exceptions.Add("crescendo", "crescendi");
      Exceptions.Add("tempo", "tempi");
      Exceptions.Add("canto", "canti");
      Exceptions.Add("solo", "soli");

      Exceptions.Add("aquarium", "aquaria");
      Exceptions.Add("interregnum", "interregna");
      Exceptions.Add("quantum", "quanta");
      Exceptions.Add("compendium", "compendia");
      Exceptions.Add("lustrum", "lustra");
      Exceptions.Add("rostrum", "rostra");
      Exceptions.Add("consortium", "consortia");
      Exceptions.Add("maximum", "maxima");
      Exceptions.Add("spectrum", "spectra");
      Exceptions.Add("cranium", "crania");
      Exceptions.Add("medium", "media");
      Exceptions.Add("speculum", "specula");
      Exceptions.Add("curriculum", "curricula");
      Exceptions.Add("memorandum", "memoranda");
      Exceptions.Add("dictum", "dicta");
      Exceptions.Add("millenium", "millenia");
      Exceptions.Add("trapezium", "trapezia");
      Exceptions.Add("emporium", "emporia");
      Exceptions.Add("minimum", "minima");
      Exceptions.Add("ultimatum", "ultimata");
      Exceptions.Add("enconium", "enconia");
      Exceptions.Add("momentum", "momenta");
      Exceptions.Add("vacuum", "vacua");
      Exceptions.Add("gymnasium", "gymnasia");
      Exceptions.Add("optimum", "optima");
      Exceptions.Add("velum", "vela");
      Exceptions.Add("honorarium", "honoraria");
      Exceptions.Add("phylum", "phyla");

      Exceptions.Add("focus", "foci");
      Exceptions.Add("nimbus", "nimbi");
      Exceptions.Add("succubus", "succubi");
      Exceptions.Add("fungus", "fungi");
      Exceptions.Add("nucleolus", "nucleoli");
      Exceptions.Add("torus", "tori");
      Exceptions.Add("genius", "genii");
      Exceptions.Add("radius", "radii");
      Exceptions.Add("umbilicus", "umbilici");
      Exceptions.Add("incubus", "incubi");
      Exceptions.Add("stylus", "styli");
      Exceptions.Add("uterus", "uteri");
      Exceptions.Add("stimulus", "stimuli");

      Exceptions.Add("apparatus", "apparatus");
      Exceptions.Add("impetus", "impetus");
      Exceptions.Add("prospectus", "prospectus");
      Exceptions.Add("cantus", "cantus");
      Exceptions.Add("nexus", "nexus");
      Exceptions.Add("sinus", "sinus");
      Exceptions.Add("coitus", "coitus");
      Exceptions.Add("plexus", "plexus");
      Exceptions.Add("status", "status");
      Exceptions.Add("hiatus", "hiatus");

      Exceptions.Add("afreet", "afreeti");
      Exceptions.Add("afrit", "afriti");
      Exceptions.Add("efreet", "efreeti");
      Exceptions.Add("cherub", "cherubim");
      Exceptions.Add("goy", "goyim");
      Exceptions.Add("seraph", "seraphim");

      Exceptions.Add("alumnus", "alumni");
      Exceptions.Add("house", "houses");
      Exceptions.Add("case", "cases");
      Exceptions.Add("enterprise", "enterprises");
      Exceptions.Add("purchase", "purchases");
      Exceptions.Add("surprise", "surprises");
      Exceptions.Add("release", "releases");
      Exceptions.Add("disease", "diseases");
      Exceptions.Add("promise", "promises");
      Exceptions.Add("refuse", "refuses");
      Exceptions.Add("whose", "whoses");
      Exceptions.Add("phase", "phases");
      Exceptions.Add("noise", "noises");
      Exceptions.Add("nurse", "nurses");
      Exceptions.Add("rose", "roses");
      Exceptions.Add("franchise", "franchises");
      Exceptions.Add("supervise", "supervises");
      Exceptions.Add("farmhouse", "farmhouses");
      Exceptions.Add("suitcase", "suitcases");
      Exceptions.Add("recourse", "recourses");
      Exceptions.Add("impulse", "impulses");
      Exceptions.Add("license", "licenses");
      Exceptions.Add("diocese", "dioceses");
      Exceptions.Add("excise", "excises");
      Exceptions.Add("demise", "demises");
      Exceptions.Add("blouse", "blouses");
      Exceptions.Add("bruise", "bruises");
      Exceptions.Add("misuse", "misuses");
      Exceptions.Add("curse", "curses");
      Exceptions.Add("prose", "proses");
      Exceptions.Add("purse", "purses");
      Exceptions.Add("goose", "gooses");
      Exceptions.Add("tease", "teases");
      Exceptions.Add("poise", "poises");
      Exceptions.Add("vase", "vases");
      Exceptions.Add("fuse", "fuses");
      Exceptions.Add("muse", "muses");
      Exceptions.Add("slaughterhouse", "slaughterhouses");
      Exceptions.Add("clearinghouse", "clearinghouses");
      Exceptions.Add("endonuclease", "endonucleases");
      Exceptions.Add("steeplechase", "steeplechases");
      Exceptions.Add("intercourse", "intercourses");
      Exceptions.Add("commonsense", "commonsenses");
      Exceptions.Add("intersperse", "intersperses");
      Exceptions.Add("merchandise", "merchandises");
      Exceptions.Add("phosphatase", "phosphatases");
      Exceptions.Add("summerhouse", "summerhouses");
      Exceptions.Add("watercourse", "watercourses");
      Exceptions.Add("catchphrase", "catchphrases");
      Exceptions.Add("compromise", "compromises");
      Exceptions.Add("greenhouse", "greenhouses");
      Exceptions.Add("lighthouse", "lighthouses");
      Exceptions.Add("paraphrase", "paraphrases");
      Exceptions.Add("mayonnaise", "mayonnaises");
      Exceptions.Add("racecourse", "racecourses");
      Exceptions.Add("apocalypse", "apocalypses");
      Exceptions.Add("courthouse", "courthouses");
      Exceptions.Add("powerhouse", "powerhouses");
      Exceptions.Add("storehouse", "storehouses");
      Exceptions.Add("glasshouse", "glasshouses");
      Exceptions.Add("hypotenuse", "hypotenuses");
      Exceptions.Add("peroxidase", "peroxidases");
      Exceptions.Add("pillowcase", "pillowcases");
      Exceptions.Add("roundhouse", "roundhouses");
      Exceptions.Add("streetwise", "streetwises");
      Exceptions.Add("expertise", "expertises");
      Exceptions.Add("discourse", "discourses");
      Exceptions.Add("warehouse", "warehouses");
      Exceptions.Add("staircase", "staircases");
      Exceptions.Add("workhouse", "workhouses");
      Exceptions.Add("briefcase", "briefcases");
      Exceptions.Add("clubhouse", "clubhouses");
      Exceptions.Add("clockwise", "clockwises");
      Exceptions.Add("concourse", "concourses");
      Exceptions.Add("playhouse", "playhouses");
      Exceptions.Add("turquoise", "turquoises");
      Exceptions.Add("boathouse", "boathouses");
      Exceptions.Add("cellulose", "celluloses");
      Exceptions.Add("epitomise", "epitomises");
      Exceptions.Add("gatehouse", "gatehouses");
      Exceptions.Add("grandiose", "grandioses");
      Exceptions.Add("menopause", "menopauses");
      Exceptions.Add("penthouse", "penthouses");
      Exceptions.Add("racehorse", "racehorses");
      Exceptions.Add("transpose", "transposes");
      Exceptions.Add("almshouse", "almshouses");
      Exceptions.Add("customise", "customises");
      Exceptions.Add("footloose", "footlooses");
      Exceptions.Add("galvanise", "galvanises");
      Exceptions.Add("princesse", "princesses");
      Exceptions.Add("universe", "universes");
      Exceptions.Add("workhorse", "workhorses");

      Exceptions.Add("analysis", "analyses");
      Exceptions.Add("crisis", "crises");
      Exceptions.Add("basis", "bases");

      Exceptions.Add("atherosclerosis", "atheroscleroses");
      Exceptions.Add("electrophoresis", "electrophoreses");
      Exceptions.Add("psychoanalysis", "psychoanalyses");
      Exceptions.Add("photosynthesis", "photosyntheses");
      Exceptions.Add("amniocentesis", "amniocenteses");
      Exceptions.Add("metamorphosis", "metamorphoses");
      Exceptions.Add("toxoplasmosis", "toxoplasmoses");
      Exceptions.Add("endometriosis", "endometrioses");
      Exceptions.Add("tuberculosis", "tuberculoses");
      Exceptions.Add("pathogenesis", "pathogeneses");
      Exceptions.Add("osteoporosis", "osteoporoses");
      Exceptions.Add("parenthesis", "parentheses");
      Exceptions.Add("anastomosis", "anastomoses");
      Exceptions.Add("peristalsis", "peristalses");
      Exceptions.Add("hypothesis", "hypotheses");
      Exceptions.Add("antithesis", "antitheses");
      Exceptions.Add("apotheosis", "apotheoses");
      Exceptions.Add("thrombosis", "thromboses");
      Exceptions.Add("diagnosis", "diagnoses");
      Exceptions.Add("synthesis", "syntheses");
      Exceptions.Add("paralysis", "paralyses");
      Exceptions.Add("prognosis", "prognoses");
      Exceptions.Add("cirrhosis", "cirrhoses");
      Exceptions.Add("sclerosis", "scleroses");
      Exceptions.Add("psychosis", "psychoses");
      Exceptions.Add("apoptosis", "apoptoses");
      Exceptions.Add("symbiosis", "symbioses");

      Exceptions.Add("consensus", "consensuses");
      Exceptions.Add("census", "censuses");

      Exceptions.Add("sphinx", "sphinxes");
      Exceptions.Add("larynx", "larynges");
      Exceptions.Add("lynx", "lynxes");
      Exceptions.Add("pharynx", "pharynxes");
      Exceptions.Add("phalanx", "phalanxes");
      Exceptions.Add("louse", "lice");
    }
    #endregion
  }
}
