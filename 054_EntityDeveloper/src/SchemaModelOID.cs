/*
 * Identifies a model object by its Guid string, which ExtractTargetPath reads from the target.
 */
using System;
using Devart.ObjectModel;
namespace EntityDeveloper
{
    public class SchemaModelOID : Oid
    {
        public SchemaModelOID() : this(null as ModelObjectBase) {}
        
        public SchemaModelOID(ModelObjectBase element)
            : base(element)
        {
        }

        protected override string ExtractTargetPath()
        {
            return ((ModelObjectBase)Target).Guid;
        }
    }
}
