using System;
using System.Data.SqlTypes;
using System.Xml;


namespace EntityDeveloper.EntityFramework {
	/// <summary>
	/// Base class for implementing representation of a serverside type facet.
	/// </summary>	
	public abstract class Facet {				
		/// <summary>
		/// Range fields use -1 as "not specified"; defaultValue is null when the manifest gives
		/// none.
		/// </summary>
		protected bool		isConstant;
		protected object	defaultValue;
		protected int		maxValue;
		protected int		minValue;				

		/// <summary>
		/// Reads the property with information from XmlTextRader.
		/// <para>The implementation depends on a concrete type of the property.</para>
		/// </summary>
		/// <param name="reader">The XmlTextRader stream with information.</param>
		protected abstract void ReadFacet(XmlTextReader reader);		

		/// <summary>
		/// Protected constructor.
		/// </summary>
		protected Facet() {
			this.isConstant		= false;
			this.defaultValue	= null;
			this.maxValue		= -1;
			this.minValue		= -1;
		}
		/// <summary>
		/// Constructor for bool based facets.
		/// </summary>
		/// <param name="defaultValue">Default value.</param>
		/// <param name="isConstant">Is constant.</param>
		protected Facet(bool defaultValue, bool isConstant) {
			this.minValue		= -1;
			this.maxValue		= -1;
			this.defaultValue	= defaultValue;
			this.isConstant		= isConstant;
		}
		/// <summary>
		/// Constructor for int based facets.
		/// </summary>
		/// <param name="minimum">Minimum value.</param>
		/// <param name="maximum">Maximum value.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <param name="isConstant">Is constant.</param>
		protected Facet(int minimum, int maximum, int defaultValue, bool isConstant) {
			this.minValue		= minimum;
			this.maxValue		= maximum;
			this.defaultValue	= defaultValue;
			this.isConstant		= isConstant;		
		}

		/// <summary>
		/// Reads the information position for is constant.
		/// </summary>
		/// <param name="reader">The xml stream of data, which contains the information about constant.</param>
		protected void ReadConstant(XmlTextReader reader) {
			// The constant attribute is required; a missing or empty value is reported with tag
			// name and line, and a non-boolean text makes bool.Parse throw FormatException.
			string constant = reader.GetAttribute(ProviderManifestAttribute.Constant);
			if (string.IsNullOrEmpty(constant))
				throw new EDApplicationException(string.Format("The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.",
				ProviderManifestAttribute.Constant, reader.Name, reader.LineNumber));

            isConstant = bool.Parse(constant);
		}

		/// <summary>
		/// Gets the raw default value, without any conversions. 
		/// <remarks>Source data should have logical type. Like a boolean, string type. Int boolean in xml is not supported.</remarks>
		/// </summary>
		public object RawDefaultValue {
			get {
				return defaultValue; 
			}
		}
		/// <summary>
		/// Has or not a default value.
		/// </summary>
		public bool HasDefaultValue {
			get {
				return defaultValue != null;
			}
		}
		/// <summary>
		/// Is constant.
		/// </summary>
		public bool IsConstant {
			get {
				return isConstant;
			}
		}
		/// <summary>
		/// Maximum value.
		/// </summary>
		public int MaxValue {
			get {
				return maxValue;
			}
			// Internal setter lets the maximum be adjusted after construction, unlike the minimum.
			internal set {
				this.maxValue = value;
			}
		}
		/// <summary>
		/// Minimum value.
		/// </summary>
		public int MinValue {
			get {
				return minValue;
			}
		}		
	}
	/// <summary>
	/// Facet based on a boolean type facet, f.e. default value as Boolean.
	/// </summary>
	public abstract class BoolBasedFacet : Facet {
		/// <summary>
		/// Default constructor.
		/// </summary>
		protected BoolBasedFacet() {}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="defaultValue">Default value.</param>
		/// <param name="isConstant">Is constant.</param>
		public BoolBasedFacet(bool defaultValue, bool isConstant) : base(defaultValue, isConstant) {}

		/// <summary>
		/// Reads the default value and the constant flag of the facet.
		/// </summary>
		/// <param name="reader">The xml stream of data, which contains the facet.</param>
		protected override void ReadFacet(XmlTextReader reader) {
			string defaultV = reader.GetAttribute(ProviderManifestAttribute.DefaultValue);
			if (string.IsNullOrEmpty(defaultV))
				throw new EDApplicationException(string.Format("The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.",
				ProviderManifestAttribute.DefaultValue, reader.Name, reader.LineNumber));

			// Only "true"/"false" text parses (case-insensitive); numeric forms like "1" throw, as
			// the RawDefaultValue remarks state.
			defaultValue = bool.Parse(defaultV);

			ReadConstant(reader);            
		}
		protected void ConvertFacet(FacetDescription facetDescription) {
			// A null description default keeps the current value, so a facet built with the
			// parameterless constructor may still have no default.
			if (facetDescription.DefaultValue != null)			
				defaultValue = Convert.ToBoolean(facetDescription.DefaultValue);			
			isConstant = facetDescription.IsConstant;
		}

		/// <summary>
		/// Default Value.
		/// </summary>
		public bool DefaultValue {
			get { 
                // Throws if no default was ever set; callers should check HasDefaultValue first,
                // as the column Unicode and FixedLength getters do.
                return (bool)defaultValue; 
            }			
		}
	}	
}
