// Own code: the parts of the PostgreSQL EF Core provider API that part 010 (the NetTopologySuite plug-in) calls:
// the options builder UseNetTopologySuite extends and the base of its geometry type mapping.
using System;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Data.PostgreSql.Entity
{
    // The provider-specific options of a DbContext over PostgreSQL; plug-ins reach the options builder through it.
    public class PgSqlDbContextOptionsBuilder : IRelationalDbContextOptionsBuilderInfrastructure
    {
        private readonly DbContextOptionsBuilder optionsBuilder;

        public PgSqlDbContextOptionsBuilder(DbContextOptionsBuilder optionsBuilder)
        {
            this.optionsBuilder = optionsBuilder;
        }

        DbContextOptionsBuilder IRelationalDbContextOptionsBuilderInfrastructure.OptionsBuilder
        {
            get { return optionsBuilder; }
        }
    }

    // A PostgreSQL type mapping: the relational mapping with the provider's primitive kind and server type code.
    public abstract class PgSqlTypeMapping : RelationalTypeMapping
    {
        private protected PgSqlTypeMapping(RelationalTypeMappingParameters parameters, PrimitiveTypeKind primitiveTypeKind, int pgSqlType)
            : base(parameters)
        {
            PrimitiveTypeKind = primitiveTypeKind;
            PgSqlType = pgSqlType;
        }

        internal PrimitiveTypeKind PrimitiveTypeKind { get; private set; }

        public int PgSqlType { get; private set; }
    }
}
