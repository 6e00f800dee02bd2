using System.Collections.Generic;

namespace EntityDeveloper.Mapping {
  /// <summary>
  /// Entity property information.
  /// </summary>
  internal class PropertyFullInfo {
    
    #region Data
    
    private Property property;
    
    private List<Property> parentProperties;
    
    /// <summary>
    /// Stays null until assigned.
    /// </summary>
    private RelationProperty relationProperty;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyFullInfo"/> class.
    /// </summary>
    /// <param name="property">The property.</param>
    public PropertyFullInfo(Property property) {
      this.property = property;
      // Starts empty and is never replaced; with no setter, callers add parents through the
      // getter.
      this.parentProperties = new List<Property>();
    }

    /// <summary>
    /// Gets the property.
    /// </summary>
    /// <value>The property.</value>
    public Property Property {
      get {
        return this.property;
      }
    }
    
    /// <summary>
    /// Gets the parent properties.
    /// </summary>
    /// <value>The parent properties.</value>
    public List<Property> ParentProperties {
      get {
        return this.parentProperties;
      }
    }

    /// <summary>
    /// Gets or sets the relation property.
    /// </summary>
    /// <value>The relation property.</value>
    public RelationProperty RelationProperty {
      get {
        return this.relationProperty;
      }
      set {
        this.relationProperty = value;
      }
    }
  }
}
