using System;
using System.Collections.Generic;

namespace EntityDeveloper.TemplateEngine
{
    /// <summary>
    /// A node in a tree of projects and folders; Parent is not set automatically when an item is
    /// added to SubItems.
    /// </summary>
    public class OutputProjectItem
    {
        public OutputProjectItem()
        {
            SubItems = new List<OutputProjectItem>();
        }

        /// <summary>
        /// Gets or sets the project item name.
        /// </summary>
        /// <value>The project item name.</value>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the project item type.
        /// </summary>
        /// <value>The project item type.</value>
        public OutputProjectItemType Type
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the output project item parent.
        /// </summary>
        /// <value>The output project item parent.</value>
        public OutputProjectItem Parent
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the project item sub items.
        /// </summary>
        /// <value>The project item sub items.</value>
        public List<OutputProjectItem> SubItems
        {
            get;
            private set;
        }
    }
}
