/*
 * Converts EDM type names between qualified and bare forms for one schema, using a namespace
 * prefix and an alias prefix, each made of the name plus a dot and fixed at construction. It also
 * builds and strips the Collection(...) and IsTypeOf(...) wrappers, and wrapping always uses the
 * namespace prefix, never the alias.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper.EntityFramework.Serialization
{
    internal class SchemaScope
    {
        private string _namespace;
        private string _alias;
        private string _namespacePrefix;
        private string _aliasPrefix;

        private const string NotQualifiedError = "Identifier '{0}' is not qualified with a correct namespace or alias.";
        private const string TypeOperatorName = "IsTypeOf(";
        private const string CollectionName = "Collection(";

        #region Constructors

        private SchemaScope()
        {
        }

        public SchemaScope(string targetNamespace, string alias)
        {
            _namespace = targetNamespace;
            _alias = alias;
            _namespacePrefix = targetNamespace + ".";
            _aliasPrefix = alias + ".";
        }
        #endregion

        #region Functions

        /// <summary>
        /// Tries the namespace prefix before the alias: with namespace "Model" and alias "Self",
        /// both "Model.Order" and "Self.Order" give "Order", while an unqualified name throws
        /// InvalidOperationException.
        /// </summary>
        public string Unqualify(string qualifiedName)
        {
            if(qualifiedName.IndexOf(_namespacePrefix) == 0)
            {
                return qualifiedName.Substring(_namespacePrefix.Length);
            }
            else if (qualifiedName.IndexOf(_aliasPrefix) == 0)
            {
                return qualifiedName.Substring(_aliasPrefix.Length);
            }                             
            
            throw new InvalidOperationException(
                String.Format(NotQualifiedError, qualifiedName));
        }

        public bool IsQualified(string qualifiedName)
        {
            return qualifiedName.StartsWith(_aliasPrefix) ||
                   qualifiedName.StartsWith(_namespacePrefix);
        }

        public string QualifyWithAlias(string name)
        {
            return _aliasPrefix + name;
        }

        /// <summary>
        /// Unlike Unqualify, this checks the alias first and returns the input unchanged when
        /// neither prefix matches.
        /// </summary>
        public string StripQualifier(string qualifiedName)
        {
            if(IsQualified(qualifiedName))
            {
                 if (qualifiedName.StartsWith(_aliasPrefix))
                 {
                     return qualifiedName.Remove(0, _aliasPrefix.Length);
                 }
                 else
                 {
                    return qualifiedName.Remove(0, _namespacePrefix.Length);
                 }
            }              
            return qualifiedName;
        }

        public string QualifyWithNamespace(string name)
        {
            return _namespacePrefix + name;
        }

        public string WrapInCollection(string name)
        {
            return CollectionName + _namespacePrefix + name + ")";
        }

        public string WrapInIsTypeOf(string name)
        {
            return TypeOperatorName + _namespacePrefix + name + ")";
        }

        /// <summary>
        /// Requires the IsTypeOf( prefix at position 0 and a final ')'; null or empty input returns
        /// false.
        /// </summary>
        public bool IsTypeOfWrapped(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            else if (name.IndexOf(TypeOperatorName) == 0 && name[name.Length - 1] == ')')
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For example, "IsTypeOf(Model.Order)" loses the 9-character prefix and the closing
        /// parenthesis to give "Model.Order", and Unqualify then returns "Order"; the inner name
        /// must be qualified or this throws.
        /// </summary>
        public string UnwrapIsTypeOf(string name)
        {
            string retName;
            if (IsTypeOfWrapped(name)) 			
            {
                retName = name.Substring(
                    TypeOperatorName.Length,
                    name.Length - TypeOperatorName.Length - 1
                    );
            }
            else
            {
                retName = name;
            }
            return Unqualify(retName);
        }


        /// <summary>
        /// Strips only the wrapper and keeps any qualifier, so "Collection(Model.Order)" becomes
        /// "Model.Order"; unwrapped names come back unchanged.
        /// </summary>
        public string UnwrapCollection(string name)
        {
            if (IsCollectionWrapped(name))
            {
                return name.Substring(CollectionName.Length, name.Length - 1 - CollectionName.Length);
            }
            return name;
        }

        public bool IsCollectionWrapped(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            else if (name.IndexOf(CollectionName) == 0 && name[name.Length - 1] == ')')
            {
                return true;
            }
            return false;
        }

        public string GetAlias()
        {
            return _alias;
        }

        public string GetNamespace()
        {
            return _namespace;
        }

        #endregion
    }
}
