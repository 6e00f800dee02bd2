using System;
using System.ComponentModel.Design.Serialization;

namespace Devart.Common.Design
{
    // Writes a provider's component into the designer's code as the serializer of its base type does.
    public abstract class DbComponentSerializer : CodeDomSerializer
    {
        /// <summary>
        /// The type whose base type picks the serializer; it must have a base type with a
        /// CodeDomSerializer registered for it.
        /// </summary>
        protected abstract Type GetSerializedType();

        private CodeDomSerializer BaseSerializer(IDesignerSerializationManager manager)
        {
            // The serializer is looked up again on each call; if the manager returns null, the
            // Serialize or Deserialize call that follows throws NullReferenceException.
            return (CodeDomSerializer)manager.GetSerializer(GetSerializedType().BaseType, typeof(CodeDomSerializer));
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            return BaseSerializer(manager).Serialize(manager, value);
        }

        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            return BaseSerializer(manager).Deserialize(manager, codeObject);
        }
    }

    public abstract class DbCommandSerializer : DbComponentSerializer
    {
    }

    public abstract class DbConnectionSerializer : DbComponentSerializer
    {
    }

    public abstract class DbDataAdapterSerializer : DbComponentSerializer
    {
    }
}
