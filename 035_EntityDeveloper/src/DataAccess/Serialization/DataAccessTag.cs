/*
 * Holds the XML element names of the DataAccess mapping format as string constants. They cover the
 * mapping element itself, then class, identity, association, property, subclass and method
 * elements.
 */
namespace EntityDeveloper.DataAccess.Serialization
{
  /// <summary>
  /// Defines core DataAccess XML tags
  /// </summary>
  public class DataAccessTag
  {
		public const string DataAccessMapping = "dataaccess-mapping";
		
		public const string Class = "class";
		public const string Column = "column";
		public const string Component = "component";
		public const string CompositeId = "composite-id";
		public const string Discriminator = "discriminator";
		public const string Generator = "generator";
		public const string Id = "id";
		public const string Join = "join";
		public const string JoinedSubclass = "joined-subclass";
		public const string Key = "key";
		public const string KeyProperty = "key-property";
    
      /// <summary>
      /// Associations and Association differ only by the plural, as do Properties and Property, so
      /// element matching must be exact.
      /// </summary>
      public const string Associations = "associations";
      public const string Association = "association";
      public const string End1 = "end1";
      public const string End2 = "end2";
      public const string Param = "param";
    
        public const string Properties = "properties";
		public const string Property = "property";
		public const string Parameter = "parameter";
		public const string Return = "return";
		public const string ReturnScalar = "return-scalar";

		public const string Subclass = "subclass";
		public const string UnionSubclass = "union-subclass";
		
		public const string Method = "method";

		public const string Concurrency = "concurrency";
  }
}
