/*
 * Converts model objects to object identifiers and back, through one shared instance. GetOid wraps
 * any ModelObjectBase in a SchemaModelOID. GetObject returns the identifier's cached target and,
 * when that is null, resolves it by type name and path against the context model. That model is
 * set through SetContext, which must be called first for any lookup to find something.
 */
using System;
using Devart.ObjectModel;
using System.Linq;

namespace EntityDeveloper {
    public class SchemaModelOIDProvider : IOidProvider {
        #region IOidProvider Members

        private LinqContextModel contextModel;

        /// <summary>
        /// Private so that only the static instance exists.
        /// </summary>
        private SchemaModelOIDProvider() {
        }

        public static SchemaModelOIDProvider Instance {
            get { return instance; }
        }

        internal void SetContext(LinqContextModel context) {
            this.contextModel = context;
        }

        /// <summary>
        /// The type name is compared with the full name of each model type; a type not listed here
        /// leaves the target untouched, and a name with no match yields null.
        /// </summary>
        private void RestoreObject(SchemaModelOID oid) {
            if (contextModel == null) {
                oid.Target = null;
                return;
            }
            if (oid.TypeName == typeof(LinqContextModel).ToString()) {
                if (oid.Path == contextModel.Name) oid.Target = contextModel;
                return;
            }
            if (oid.TypeName == typeof(LinqClass).ToString()) {
                oid.Target = contextModel.Classes.FirstOrDefault(c => c.Name
                    == oid.Path);
                return;
            }
            if (oid.TypeName == typeof(LinqAssociation).ToString()) {
                oid.Target = contextModel.Associations.FirstOrDefault(a => a
                    .Name == oid.Path);
                return;
            }
            if (oid.TypeName == typeof(LinqInheritance).ToString()) {
                oid.Target = contextModel.Inheritances.FirstOrDefault(i => i
                    .Name == oid.Path);
                return;
            }
            if (oid.TypeName == typeof(LinqProperty).ToString()) {
                // Property paths take the form Class.Property, e.g. Order.Total looks up property
                // Total of class Order; a path that does not split into exactly two parts throws.
                string[] split = oid.Path.Split('.');
                if (split.Length != 2) throw new ArgumentException(
                    "Wrong OID path");
                string className = split[0];
                string propName = split[1];

                oid.Target = contextModel.Classes.Where(c => c.Name ==
                    className).SelectMany(c => c.Properties, (c, p) => new
                        { c, p }).Where(x => x.p
                    .Name == propName).Select(x => x.p).FirstOrDefault();

                return;
            }
        }

        public Oid GetOid(object o) {
            if (o is ModelObjectBase)
                return new SchemaModelOID((ModelObjectBase)o);
            return null;
        }

        public object GetObject(Oid oid) {
            SchemaModelOID o = oid as SchemaModelOID;
            // Only identifiers made by this provider are accepted.
            if (o == null) throw new ArgumentException("Wrong OID type");
            if (o.Target == null) RestoreObject(o);
            return o.Target;
        }

        #endregion
        private static SchemaModelOIDProvider instance =
            new SchemaModelOIDProvider();
    }
}
