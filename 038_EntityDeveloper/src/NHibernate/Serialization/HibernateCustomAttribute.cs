/*
 * Lists the extra attribute names this program adds to its Hibernate mapping data, beside the
 * standard ones in HibernateAttribute. Like those, they are compile-time constants whose values
 * are copied into callers at build time.
 */
using System;

namespace EntityDeveloper.NHibernate.Serialization {
    /// <summary>
    /// Provides class that contains all custom attributes for Hibernate 2.0
    /// </summary>
    public class HibernateCustomAttribute {
        public const string Modifier = "modifier";
        public const string InheritanceModifier = "inheritance-modifier";
        public const string EnumStorageMode = "enum-storage";
        public const string UserConverter = "user-converter";
        public const string GetterModifier = "getter-modifier";
        public const string SetterModifier = "setter-modifier";
        public const string Nullable = "nullable";        
        public const string Unicode = "unicode";
        public const string FixedLength = "fixed-length";
        public const string Prefix = "prefix";
        /// <summary>
        /// Unlike the other values, this one uses an underscore instead of a hyphen, so readers
        /// must match it exactly.
        /// </summary>
        public const string OneToOneSeparateFK = "one_to_one";
        public const string Generate = "generate";
        public const string Procedure = "procedure";
        /// <summary>
        /// This value and the one on Property below repeat values already defined in
        /// HibernateAttribute.
        /// </summary>
        public const string Source = "source";
        /// <summary>
        /// The constant name and its value differ: DbType is stored under the name server-type.
        /// </summary>
        public const string DbType = "server-type";
        public const string Property = "property";
        public const string ParameterDirection = "parameter-direction";
        public const string TableValuedFunction = "table-valued-function";
    }
}
