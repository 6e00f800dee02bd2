/*
 * Identifies one override by a read-only ordered path of objects. Two keys are equal when their
 * paths hold the same objects, by reference, in the same order. Constructors copy the given
 * sequence, so later changes to it do not affect the key.
 */
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections;

namespace EntityDeveloper.Mapping
{
    [DataContract]
    public class PropertyMappingKey
    {
        // The empty path: the property itself, reached from its own class.
        public PropertyMappingKey() : this(null, null) {}

        public PropertyMappingKey(IEnumerable<object> propertyPath) : this(propertyPath, null) {}

        /// <summary>
        /// Copies propertyPath, skipping it when null, and appends last when it is not null; for
        /// example ([A], B) gives [A, B] and (null, null) gives the empty path.
        /// </summary>
        public PropertyMappingKey(IEnumerable<object> propertyPath, object last)
        {
            var path = new List<object>();
            if (propertyPath != null)
                path.AddRange(propertyPath);
            if (last != null)
                path.Add(last);
            this.propertyPath = new ReadOnlyCollection<object>(path);
        }

        [DataMember]
        private ReadOnlyCollection<object> propertyPath;

        public ReadOnlyCollection<object> PropertyPath { get => this.propertyPath; }

        public override bool Equals(object obj)
        {
            var key = obj as PropertyMappingKey;
            return (obj == (object)this) || (key != null && PathEquals(this.PropertyPath, key.PropertyPath));
        }

        /// <summary>
        /// XOR of element hashes ignores order, so [A, B] and [B, A] share a hash while Equals
        /// still tells them apart.
        /// </summary>
        public override int GetHashCode() =>
            this.PropertyPath.Aggregate(0, (p1, p2) => p1 ^ p2.GetHashCode());

        /// <summary>
        /// Each element's text is followed by a slash, so [A, B] gives "A/B/".
        /// </summary>
        public override string ToString() =>
            this.PropertyPath.Aggregate("", (p1, p2) => p1 + p2.ToString() + '/');

        public static bool PathEquals(IList sourcePath, IList destPath)
        {
            // Elements come out of IList as object, so != compares references, not values.
            if (sourcePath.Count != destPath.Count) return false;
            for (int i = 0; i < destPath.Count; i++)
                if (sourcePath[i] != destPath[i]) return false;
            return true;
        }

        public static bool PathContainsComplexTypeProperty(IList sourcePath, ComplexType type)
        {
            foreach (var path in sourcePath)
                if (path is Property && ((Property)path).Type == type) return true;
            return false;
        }

        public static bool PathContainsProperty(IList sourcePath, object property)
        {
            foreach (var path in sourcePath)
                if (path == property) return true;
            return false;
        }
    }
}
