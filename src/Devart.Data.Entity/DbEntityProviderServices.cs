// Own code: the shared base of the Entity Framework (System.Data.Entity) provider services: command definitions
// that hand out fresh copies of the command a provider builds for a command tree.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;

namespace Devart.Common.Entity
{
    public abstract class DbEntityProviderServices : DbProviderServices
    {
        // The manifest token of a connection's server, or the given token as it is.
        protected string ResolveManifestToken(DbConnection connection)
        {
            return GetProviderManifestToken(connection);
        }

        protected string ResolveManifestToken(string providerManifestToken)
        {
            return providerManifestToken;
        }

        // A definition that hands out fresh copies of the prototype (the providers' commands are not ICloneable).
        public override DbCommandDefinition CreateCommandDefinition(DbCommand prototype)
        {
            return new EntityCommandDefinition(prototype);
        }

        private sealed class EntityCommandDefinition : DbCommandDefinition
        {
            private readonly DbCommand prototype;

            public EntityCommandDefinition(DbCommand prototype)
            {
                this.prototype = prototype;
            }

            public override DbCommand CreateCommand()
            {
                DbCommand command = (DbCommand)Activator.CreateInstance(prototype.GetType());
                command.CommandText = prototype.CommandText;
                command.CommandType = prototype.CommandType;
                foreach (DbParameter parameter in prototype.Parameters)
                {
                    DbParameter copy = command.CreateParameter();
                    copy.ParameterName = parameter.ParameterName;
                    copy.Direction = parameter.Direction;
                    copy.IsNullable = parameter.IsNullable;
                    if (parameter.DbType != DbType.AnsiString || parameter.Value != null)
                        copy.DbType = parameter.DbType;
                    copy.Size = parameter.Size;
                    copy.Value = parameter.Value;
                    command.Parameters.Add(copy);
                }
                return command;
            }
        }

        // The DbType of an EDM primitive type.
        public static DbType GetDbType(TypeUsage type)
        {
            var primitive = type.EdmType as PrimitiveType;
            if (primitive == null)
                return DbType.Object;
            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Binary: return DbType.Binary;
                case PrimitiveTypeKind.Boolean: return DbType.Boolean;
                case PrimitiveTypeKind.Byte: return DbType.Byte;
                case PrimitiveTypeKind.DateTime: return DbType.DateTime;
                case PrimitiveTypeKind.DateTimeOffset: return DbType.DateTimeOffset;
                case PrimitiveTypeKind.Decimal: return DbType.Decimal;
                case PrimitiveTypeKind.Double: return DbType.Double;
                case PrimitiveTypeKind.Guid: return DbType.Guid;
                case PrimitiveTypeKind.Single: return DbType.Single;
                case PrimitiveTypeKind.SByte: return DbType.SByte;
                case PrimitiveTypeKind.Int16: return DbType.Int16;
                case PrimitiveTypeKind.Int32: return DbType.Int32;
                case PrimitiveTypeKind.Int64: return DbType.Int64;
                case PrimitiveTypeKind.Time: return DbType.Time;
                default: return DbType.String;
            }
        }
    }
}
