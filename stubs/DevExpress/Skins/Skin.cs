// Stand-in for DevExpress Skins (not available here), written from its callers.
using System;
using System.Collections.Generic;

namespace DevExpress.Skins
{
    // A named set of skin elements.
    public class Skin
    {
        readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>(StringComparer.OrdinalIgnoreCase);

        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public SkinElement this[string elementName]
        {
            get
            {
                SkinElement element;
                return elements.TryGetValue(elementName, out element) ? element : null;
            }
        }

        internal void Add(SkinElement element)
        {
            elements[element.Name] = element;
        }
    }
}
