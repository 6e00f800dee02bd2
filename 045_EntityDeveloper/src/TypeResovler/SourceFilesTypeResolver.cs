/*
 * Resolves property types by parsing a list of C# or Visual Basic source files and reading the
 * Type attribute of each property node. The first lookup through FindTypeName triggers a single
 * Parse pass. That pass walks every file, skips over region nodes by reading their contents in
 * place, and fills the inherited types dictionary with one ResolverTypeInfo per property, keyed by
 * namespace, class and property name. Each declared type string goes through language-specific
 * normalisation. It strips nullable wrappers, maps keywords and short CLR names to
 * System-qualified names, and pulls out the element type of arrays and of the recognised set, list
 * and dictionary interfaces. Later lookups are answered from the dictionary by the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelneNo.Syntax;
using System.IO;
using VelneNo.Syntax.DataSources;
using VelneNo.Syntax.Parsers;
using VelneNo.Syntax.CodeCompletion;

namespace EntityDeveloper.TypeResovler
{
  /// <summary>
  /// SourceFilesTypeResolver
  /// </summary>
  public class SourceFilesTypeResolver : TypeResolver {

    /// <summary>
    /// Initializes a new instance of the <see cref="SourceFilesTypeResolver"/> class.
    /// </summary>
    /// <param name="files">The files.</param>
    public SourceFilesTypeResolver(List<string> files) {
      // The list is kept as given and not read here; files are only opened when the first lookup
      // triggers Parse.
      this.files = files;
      // Starts false so that the first FindTypeName call parses; only Parse sets it to true.
      this.parsed = false;
    }

    /// <summary>
    /// Builds the whole property map in one pass over all files, adding entries straight into the
    /// inherited types dictionary. Only two layouts are searched: classes directly under a
    /// root-level namespace, and classes at the root of the file. Nested namespaces and nested
    /// classes are not walked.
    /// </summary>
    private void Parse() {
      // The finally block marks the resolver as parsed even when a file fails, so a failed pass is
      // not retried on the next lookup, and files after the failing one are never read.
      try { 
      foreach (string file in this.files) {
        StringList strl = new StringList();
        // Loads the whole file text into the string list that the parser reads when building the
        // syntax tree.
        strl.LoadFile(file);
        string ext = Path.GetExtension(file);
        // The extension picks the parser; any extension other than .cs or .vb throws
        // ArgumentException and ends the pass.
        NetSyntaxParser parser = this.InstantiateParserByExt(ext);
        parser.Strings = strl;
        // Reparsing fills parser.SyntaxTree, which the loops below read from its root.
        parser.ReparseText();

        // Takes root-level namespaces and classes, with the contents of any root-level regions
        // lifted to this level as though the region were absent.
        foreach (var n in this.GetSyntaxNodeIncludeRegions(new NetNodeType[] { NetNodeType.SyntaxNamespace, NetNodeType.SyntaxClass}, parser.SyntaxTree.Root.ChildList.ToList())) {
  
          if ((NetNodeType)n.NodeType == NetNodeType.SyntaxNamespace) {
            if (n.ChildList != null) {

              // Only classes directly inside the namespace, or inside its regions, are taken;
              // their properties are read below.
              foreach (var n2 in this.GetSyntaxNodeIncludeRegions(new NetNodeType[] { NetNodeType.SyntaxClass }, n.ChildList.ToList())) {
                if (n2.ChildList != null) {
                  foreach (var n3 in this.GetSyntaxNodeIncludeRegions(new NetNodeType[] { NetNodeType.SyntaxProperty }, n2.ChildList.ToList())) {

                    // Properties without a Type attribute, or with a null value, are skipped and
                    // get no entry.
                    var attr = n3.FindAttribute("Type");
                    if (attr != null) {
                      if (attr.Value != null) {
                        bool nullable;
                        string  elementType;
                        // The raw type text is normalised per language; nullable and elementType
                        // come back as out values and are copied onto the info.
                        ResolverTypeInfo info = new ResolverTypeInfo(this.ResolveTypeByExt(attr.Value.ToString(), ext, out nullable, out elementType));
                        info.Nullable = nullable;
                        info.ElementTypeName = elementType;
                        // The key is namespace.class.property, for example "Shop.Order.Id".
                        // Dictionary.Add throws on a key already present, such as the same
                        // property found in two files, and that exception ends the pass through
                        // the finally block.
                        this.types.Add(this.GetKey(n.Name, n2.Name, n3.Name), info);
                      }
                    }
                  }
                }
              }
            }
          } else {
            // A class at file root has no namespace node above it, so its properties are read
            // directly.
            if (n.ChildList != null) {

              foreach (var n2 in this.GetSyntaxNodeIncludeRegions(new NetNodeType[] { NetNodeType.SyntaxProperty }, n.ChildList.ToList())) {
                var attr = n2.FindAttribute("Type");
                if (attr != null) {
                  if (attr.Value != null) {
                    bool nullable;
                    string elementType;
                    ResolverTypeInfo info = new ResolverTypeInfo(this.ResolveTypeByExt(attr.Value.ToString(), ext, out nullable, out elementType)); 
                    info.Nullable = nullable;
                    info.ElementTypeName = elementType;
                    // The namespace part is empty, so a root class Order with property Id is
                    // stored under ".Order.Id", and GetPropertyType finds it only when called with
                    // an empty namespace.
                    this.types.Add(this.GetKey(string.Empty, n.Name, n2.Name), info);
                  }
                }
              }
            }       

          }
        }

      }
      } finally {
      this.parsed = true;
      }
    }

    #region Helper

    /// <summary>
    /// Returns the children of the requested node types in their original order. Each region node
    /// is replaced by the matching nodes found inside it, recursively through nested regions. Nodes
    /// of other types, and regions with no child list, add nothing.
    /// </summary>
    List<ISyntaxNode> GetSyntaxNodeIncludeRegions(NetNodeType[] netNodeTypes, List<ISyntaxNode> childList) {
      List<ISyntaxNode> result = new List<ISyntaxNode>();

      // Regions pass the filter regardless of the requested types so that their contents can be
      // searched.
      var list = childList.Where(n => netNodeTypes.Contains((NetNodeType)n.NodeType) || (NetNodeType)n.NodeType == NetNodeType.SyntaxRegion);

      foreach (var n in list) {
        if ((NetNodeType)n.NodeType == NetNodeType.SyntaxRegion) {
          if(n.ChildList != null)
            result.AddRange(this.GetSyntaxNodeIncludeRegions(netNodeTypes, n.ChildList.ToList()));
        } else {
          result.Add(n);
        }
      }

      return result;
    }

    /// <summary>
    /// Finds the name of the type.
    /// </summary>
    /// <param name="nmspace">The nmspace.</param>
    /// <param name="className">Name of the class.</param>
    /// <param name="property">The property.</param>
    protected override ResolverTypeInfo FindTypeName(string nmspace, string className, string property) {
      // Only the first call does any work: it parses everything and then answers through
      // GetPropertyType, which now finds the entry in the dictionary if the property was present.
      // After that this method returns null. A property missing from the parsed files therefore
      // resolves to null, and anything found is returned by the base class's dictionary lookup
      // before this method is reached.
      if (!this.parsed) {
        this.Parse();
        return this.GetPropertyType(nmspace, className, property);
      }
      return null;
    }

    /// <summary>
    /// Instantiates the parser by ext.
    /// </summary>
    /// <param name="ext">The extension.</param>
    private NetSyntaxParser InstantiateParserByExt(string ext) {
      // Matching is case-insensitive, so .CS and .Vb are accepted too.
      switch (ext.ToLowerInvariant()) {
        case ".cs":
          return new CsParser();
        case ".vb":
          return new VbParser();
      }
      throw new ArgumentException(string.Format("Invalid file extension ({0})", ext));
    }

    /// <summary>
    /// Resoves the type by ext.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="ext">The extension.</param>
    private string ResolveTypeByExt(string type, string ext, out bool nullable, out string elementType) {
      // Uses the same extension rules as InstantiateParserByExt, so both methods accept and reject
      // the same files.
      switch (ext.ToLowerInvariant()) {
        case ".cs":
          return this.GetTypeByCSharp(type, out nullable, out elementType);
        case ".vb":
          return this.GetTypeByVisualBasic(type, out nullable, out elementType);
      }
      throw new ArgumentException(string.Format("Invalid file extension ({0})", ext));
    }

    /// <summary>
    /// Maps CLR type names written without the System prefix to their full names. Both languages
    /// check this table before their own keyword tables. Matching is exact and case-sensitive, so
    /// "int32" is not found here and falls through.
    /// </summary>
    private bool CheckCLRWithoutNamespace(string type, out string fullName) {

      switch (type) {
        case "Boolean": fullName = "System.Boolean"; return true;
        case "Byte": fullName = "System.Byte"; return true;
        case "Byte[]": fullName = "System.Byte[]"; return true;          
        case "Char": fullName = "System.Char"; return true;
        case "Guid": fullName = "System.Guid"; return true;
        case "Decimal": fullName = "System.Decimal"; return true;
        case "Double": fullName = "System.Double"; return true;
        case "DateTime": fullName = "System.DateTime"; return true;
        case "DateTimeOffset": fullName = "System.DateTimeOffset"; return true;
        case "Int16": fullName = "System.Int16"; return true;
        case "Int32": fullName = "System.Int32"; return true;
        case "Int64": fullName = "System.Int64"; return true;
        case "Object": fullName = "System.Object"; return true;
        case "SByte": fullName = "System.SByte"; return true;
        case "Single": fullName = "System.Single"; return true;
        case "String": fullName = "System.String"; return true;
        case "TimeSpan": fullName = "System.TimeSpan"; return true;
        case "UInt16": fullName = "System.UInt16"; return true;
        case "UInt32": fullName = "System.UInt32"; return true;
        case "UInt64": fullName = "System.UInt64"; return true;
      }
      

      // An out parameter must be assigned on every path; null here signals no match.
      fullName = null;
      return false;
    }

    /// <summary>
    /// Gets the type name in Visual Basic.
    /// </summary>
    /// <param name="type">The type.</param>
    private string GetTypeByVisualBasic(string type, out bool nullable, out string elementType) {
     
      // Visual Basic form of the normalisation. The element type is worked out from the original
      // text before any nullable wrapper is stripped.
      string cleanType = type;
      nullable = false;
      elementType = null;

      
      //IList
      if (cleanType.EndsWith("()"))
        elementType = cleanType.Remove(cleanType.Length - 2);
      else {
        // Generic syntax such as IList(Of Order) is rewritten to angle brackets so that the shared
        // ParseGenericElementType can read it. ofIndex must be above zero, so text beginning with
        // "(Of " is left as it is.
        int ofIndex = cleanType.IndexOf("(Of ", StringComparison.OrdinalIgnoreCase);
        string genericType = cleanType;
        // For "IList(Of Order)" (length 15), ofIndex is 5. The result is "IList" + "<" +
        // Substring(9, 5), which is "Order", + ">", giving "IList<Order>", whose element type is
        // Order.
        if (ofIndex > 0 && cleanType.EndsWith(")"))
          genericType = cleanType.Substring(0, ofIndex) + "<" + cleanType.Substring(ofIndex + 4, cleanType.Length - ofIndex - 5) + ">";
        elementType = this.ParseGenericElementType(genericType);
      }
      
      // Three nullable spellings are recognised: a trailing ?, and Nullable(Of ...) with or
      // without the System prefix. Each sets nullable and keeps only the inner name, so
      // "Nullable(Of Integer)" becomes "Integer".
      if (cleanType.EndsWith("?")) {
        cleanType = cleanType.Remove(cleanType.Length - 1);
        nullable = true;
      } else if (cleanType.StartsWith("System.Nullable(Of ") && cleanType.EndsWith(")")) {
          cleanType = cleanType.Substring("System.Nullable(Of ".Length);
          cleanType = cleanType.Remove(cleanType.Length - 1);
          cleanType = cleanType.Trim(new char[] { ' ' });
          nullable = true;
      } else if (cleanType.StartsWith("Nullable(Of ") && cleanType.EndsWith(")")) {
        cleanType = cleanType.Substring("Nullable(Of ".Length);
        cleanType = cleanType.Remove(cleanType.Length - 1);
        cleanType = cleanType.Trim(new char[] { ' ' });
        nullable = true;
      }


      string fullName;
      // Short CLR names are tried first; the switch below adds VB keywords such as Integer and
      // Date.
      if (this.CheckCLRWithoutNamespace(cleanType, out fullName))
        return fullName;

      switch (cleanType) {
          case "Boolean": return  "System.Boolean";
          case "Byte": return "System.Byte";
          case "Char": return "System.Char";
          case "Date": return "System.DateTime";
          case "Decimal": return "System.Decimal";
          case "Double": return "System.Double";
          case "Short": return "System.Int16";
          case "Integer": return "System.Int32";
          case "Long": return "System.Int64";
          case "Object": return "System.Object";
          case "SByte": return "System.SByte";
          case "Single": return "System.Single";
          case "String": return "System.String";    
          case "UShort": return "System.UInt16";
          case "UInteger": return "System.UInt32";
          case "ULong": return "System.UInt64";
      }

      // Anything unrecognised, including user types and generic types, is returned as written
      // after nullable stripping.
      return cleanType;
    }

    /// <summary>
    /// Resoves the type name by using CSharp language.
    /// </summary>
    /// <param name="type">The type.</param>
    private string GetTypeByCSharp(string type, out bool nullable, out string elementType) {
     
      // C# form of the same steps: array or generic element type from the original text, then
      // nullable stripping, then name mapping.
      string cleanType = type;
      nullable = false;
	    elementType = null;

      //IList
      if (cleanType.EndsWith("[]")) 
		    elementType = cleanType.Remove(cleanType.Length - 2);
      else {
        // Non-array types only get an element type when they match one of the collection patterns;
        // otherwise it stays null.
        elementType = this.ParseGenericElementType(cleanType);
      }

      // For example, "int?" becomes "int" with nullable true and then maps to System.Int32 below,
      // while "System.Nullable<DateTime>" becomes "DateTime" and maps to System.DateTime.
      if (cleanType.EndsWith("?")) {
        cleanType = cleanType.Remove(cleanType.Length - 1);
        nullable = true;
      } else if (cleanType.StartsWith("System.Nullable<") && cleanType.EndsWith(">")) {
          cleanType = cleanType.Substring("System.Nullable<".Length);
          cleanType = cleanType.Remove(cleanType.Length - 1);
          cleanType = cleanType.Trim(new char[] { ' ' });
          nullable = true;
      } else if (cleanType.StartsWith("Nullable<") && cleanType.EndsWith(">")) {
        cleanType = cleanType.Substring("Nullable<".Length);
        cleanType = cleanType.Remove(cleanType.Length - 1);
        cleanType = cleanType.Trim(new char[] { ' ' });
        nullable = true;
      }
	        
      string fullName;
      // CLR short names such as Int32 or Guid are checked before the C# keyword table.
      if (this.CheckCLRWithoutNamespace(cleanType, out fullName))
        return fullName;

      switch (cleanType) {
        case "bool": return "System.Boolean";        
        case "byte": return "System.Byte";        
        case "sbyte": return "System.SByte";
        case "char": return "System.Char";
        case "decimal": return "System.Decimal";
        case "double": return "System.Double";
        case "float": return "System.Single";
        case "short": return "System.Int16";
        case "int": return "System.Int32";
        case "long": return "System.Int64";
        case "object": return "System.Object";      
        case "string": return "System.String";        
        case "ushort": return "System.UInt16";
        case "uint": return "System.UInt32";
        case "ulong": return "System.UInt64";
      }

      // Unmapped names, such as user classes and collection types, come back unchanged.
      return cleanType;
    }


    /// <summary>
    /// Parses the generic element type.
    /// </summary>
    /// <param name="type">The type.</param>
    private string ParseGenericElementType(string type) {
      // Recognises ISet<T> (Iesi, System or unqualified), IList<T> (System or unqualified) and
      // IDictionary<K,V> (unqualified or System); any other text returns null. Prefix matching is
      // exact and case-sensitive.
      string elementType = null;
      
      // For sets and lists the element is the text between the prefix and the final '>', trimmed
      // of spaces.
      if (type.StartsWith("Iesi.Collections.Generic.ISet<") && type.EndsWith(">")) {
        elementType = type.Substring("Iesi.Collections.Generic.ISet<".Length);
        elementType = elementType.Remove(elementType.Length - 1);
        elementType = elementType.Trim(new char[] { ' ' });
	    } else if (type.StartsWith("System.Collections.Generic.ISet<") && type.EndsWith(">")) {
        elementType = type.Substring("System.Collections.Generic.ISet<".Length);
        elementType = elementType.Remove(elementType.Length - 1);
        elementType = elementType.Trim(new char[] { ' ' });
      } else if (type.StartsWith("ISet<") && type.EndsWith(">")) {
        elementType = type.Substring("ISet<".Length);
        elementType = elementType.Remove(elementType.Length - 1);
        elementType = elementType.Trim(new char[] { ' ' });
      } else if (type.StartsWith("System.Collections.Generic.IList<") && type.EndsWith(">")) {
        elementType = type.Substring("System.Collections.Generic.IList<".Length);
        elementType = elementType.Remove(elementType.Length - 1);
        elementType = elementType.Trim(new char[] { ' ' });
      } else if (type.StartsWith("IList<") && type.EndsWith(">")) {
        elementType = type.Substring("IList<".Length);
        elementType = elementType.Remove(elementType.Length - 1);
        elementType = elementType.Trim(new char[] { ' ' });
      } else if (type.StartsWith("IDictionary<") && type.EndsWith(">")) {
        elementType = type.Substring("IDictionary<".Length);
        // For dictionaries the element is the value type. "IDictionary<string, Order>" leaves
        // "string, Order>", then the part after the first comma, " Order>", and after removing '>'
        // and trimming, "Order".
        elementType = elementType.Substring(elementType.IndexOf(",") + 1);
        elementType = elementType.Remove(elementType.Length - 1);
        elementType = elementType.Trim(new char[] { ' ' });
      } else if (type.StartsWith("System.Collections.Generic.IDictionary<") && type.EndsWith(">")) {
        elementType = type.Substring("System.Collections.Generic.IDictionary<".Length);
        elementType = elementType.Substring(elementType.IndexOf(",") + 1);
        elementType = elementType.Remove(elementType.Length - 1);
        elementType = elementType.Trim(new char[] { ' ' });
	    }
      return elementType;
    }

    #endregion
    
    #region Data
    /// <summary>
    /// Source file paths; each must end in .cs or .vb or parsing stops at it.
    /// </summary>
    private List<string> files;

    private bool parsed;

    #endregion


  }
}
