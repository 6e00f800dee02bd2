/*
 * Plugs NetTopologySuite geometry support into the Devart PostgreSQL Entity Framework Core
 * provider. UseNetTopologySuite adds an options extension, and its ApplyServices registers the
 * geometry services, a type-mapping plugin and the method and member translator plugins. It also
 * makes the PostgreSQL spatial services instance the global default.
 * GeometryTypeMappingSourcePlugin answers mapping requests for Geometry CLR types or for the store
 * types geometry and geography with a GeometryTypeMapping<T>. That mapping moves values as WKT
 * text: parameters and SQL literals are written from geometries, and reader values are read with
 * GetString and parsed back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using NetTopologySuite;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using Devart;
using Devart.Common.Entity;
using Devart.Data.PostgreSql.Entity;
using Devart.Data.PostgreSql.Entity.Spatials;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

#region System
namespace System {
    public static class StringExtensions {
        /// <summary>
        /// Takes a culture argument but calls the parameterless ToUpper, so the result follows the
        /// current culture rather than the one passed in.
        /// </summary>
        public static string ToUpper(this string value, CultureInfo culture) {
            return value.ToUpper();
        }

        /// <summary>
        /// Same pattern as ToUpper: the culture argument is not used, and the parameterless ToLower
        /// decides the casing.
        /// </summary>
        public static string ToLower(this string value, CultureInfo culture) {
            return value.ToLower();
        }
    }
}
#endregion

#region Microsoft.EntityFrameworkCore
namespace Microsoft.EntityFrameworkCore {
    public static class PgSqlNetTopologySuiteDbContextOptionsBuilderExtensions {
        /// <summary>
        /// Can be chained, because the same PostgreSQL options builder is returned. Calling it more
        /// than once still leaves a single NetTopologySuite extension in the options.
        /// </summary>
        public static Devart.Data.PostgreSql.Entity.PgSqlDbContextOptionsBuilder UseNetTopologySuite(
      this Devart.Data.PostgreSql.Entity.PgSqlDbContextOptionsBuilder optionsBuilder) {
            ArgumentGuard.ThrowIfNull(optionsBuilder, nameof(optionsBuilder));
            // The explicit interface cast reaches the general DbContextOptionsBuilder that sits
            // under the provider-specific builder; extensions are stored there.
            DbContextOptionsBuilder optionsBuilder1 = ((IRelationalDbContextOptionsBuilderInfrastructure)optionsBuilder).OptionsBuilder;
            // Reuses an extension already in the options so that repeated calls do not lose its
            // state. AddOrUpdateExtension then replaces it or adds it.
            PgSqlNetTopologySuiteOptionsExtension extension = Microsoft.EntityFrameworkCore.PgSqlNetTopologySuiteDbContextOptionsBuilderExtensions.FindOrCreateExtension(optionsBuilder1);
            ((IDbContextOptionsBuilderInfrastructure)optionsBuilder1).AddOrUpdateExtension<PgSqlNetTopologySuiteOptionsExtension>(extension);
            return optionsBuilder;
        }

        private static PgSqlNetTopologySuiteOptionsExtension FindOrCreateExtension(
            DbContextOptionsBuilder optionsBuilder) {
            // Returns a fresh extension when none is registered yet.
            return optionsBuilder.Options.FindExtension<PgSqlNetTopologySuiteOptionsExtension>() ?? new PgSqlNetTopologySuiteOptionsExtension();
        }
    }
}
#endregion

#region Devart.Data.PostgreSql.Entity
namespace Devart.Data.PostgreSql.Entity {
    public class PgSqlNetTopologySuiteOptionsExtension : EntityNetTopologySuiteOptionsExtension {
        public PgSqlNetTopologySuiteOptionsExtension() {
        }

        public PgSqlNetTopologySuiteOptionsExtension(PgSqlNetTopologySuiteOptionsExtension copyFrom)
            : base(copyFrom) {
        }

        /// <summary>
        /// Runs when EF Core builds the internal service provider. This is what makes geometry
        /// mappings and translators available to queries.
        /// </summary>
        public override void ApplyServices(IServiceCollection services) => Devart.Data.PostgreSql.Entity.NetTopologySuiteServiceRegistration.AddNetTopologySuiteServices(services);

        /// <summary>
        /// Checks only when the application supplies its own internal service provider. In that
        /// case the provider may have been built without ApplyServices, so the plugin list is
        /// inspected. Without one, no check is made.
        /// </summary>
        public override void Validate(IDbContextOptions options) {
            IServiceProvider internalServiceProvider = options.FindExtension<CoreOptionsExtension>()?.InternalServiceProvider;
            if (internalServiceProvider != null)
            {
                using (IServiceScope serviceScope = ServiceProviderServiceExtensions.CreateScope(internalServiceProvider))
                {
                    // A scope is created because the plugins are resolved from the provider.
                    // Disposing the scope releases anything it created.
                    IEnumerable<IRelationalTypeMappingSourcePlugin> service = ServiceProviderServiceExtensions.GetService<IEnumerable<IRelationalTypeMappingSourcePlugin>>(serviceScope.ServiceProvider);
                    // Throws when no GeometryTypeMappingSourcePlugin is registered, because
                    // geometry columns could not be mapped without it.
                    if (service == null || !Enumerable.Any<IRelationalTypeMappingSourcePlugin>(service, (Func<IRelationalTypeMappingSourcePlugin, bool>)(p => p is GeometryTypeMappingSourcePlugin)))
                        throw new InvalidOperationException("NetTopologySuite services are missing.");
                }
            }
        }

        /// <summary>
        /// Copies through the copy constructor. No state is carried beyond what the base copy
        /// constructor keeps.
        /// </summary>
        public PgSqlNetTopologySuiteOptionsExtension Clone() => new Devart.Data.PostgreSql.Entity.PgSqlNetTopologySuiteOptionsExtension(this);
    }
}
#endregion

#region Devart.Common.Entity
namespace Devart.Common.Entity {
    internal static class ArgumentGuard {
        /// <summary>
        /// Used at public entry points so that a null argument fails at once, with the parameter's
        /// name.
        /// </summary>
        public static void ThrowIfNull(object value, string paramName) {
            if (value == null)
                throw new ArgumentNullException(paramName);
        }

        /// <summary>
        /// Throws ArgumentNullException for null and also for empty or whitespace-only strings.
        /// </summary>
        public static void ThrowIfNullOrWhiteSpace(string value, string paramName) {
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentNullException(paramName);
        }

        /// <summary>
        /// A null string passes. Only a zero-length string throws.
        /// </summary>
        public static void ThrowIfEmpty(string value, string paramName) {
            if (value != null && value.Length == 0)
                throw new ArgumentException(paramName);
        }

        /// <summary>
        /// Lets a constructor check and assign a field in one expression, as in the geometry
        /// mapping plugin.
        /// </summary>
        public static T RequireNotNull<T>(T value, string paramName) {
            ArgumentGuard.ThrowIfNull((object)value, paramName);
            return value;
        }
    }
}
#endregion

#region Devart.Data.PostgreSql
namespace Devart.Data.PostgreSql {
    internal static class EncodingProvider {
        /// <summary>
        /// Forwards to Encoding.Default, whose result depends on the platform the code runs on.
        /// </summary>
        public static Encoding DefaultEncoding => Encoding.Default;

        public static Encoding GetEncodingByCodePage(int codePage)
        {
            // A code page the platform does not support makes the framework call throw.
            return Encoding.GetEncoding(codePage);
        }
    }
}
#endregion

#region Devart.Common.Entity
namespace Devart.Common.Entity {
    public abstract class EntityNetTopologySuiteOptionsExtension : IDbContextOptionsExtension {
        /// <summary>
        /// Built lazily by Info and cached, so the same info object is returned for the lifetime of
        /// the extension.
        /// </summary>
        private ExtensionInfo _info;

        protected EntityNetTopologySuiteOptionsExtension() {
        }

        protected EntityNetTopologySuiteOptionsExtension(EntityNetTopologySuiteOptionsExtension copyFrom) {
        }

        /// <summary>
        /// The cast through object lets the null-coalescing assignment produce a value of the
        /// field's type. On first access it creates and stores the info object.
        /// </summary>
        public DbContextOptionsExtensionInfo Info => (DbContextOptionsExtensionInfo)(this._info ?? (object)(this._info = new ExtensionInfo((IDbContextOptionsExtension)this)));

        public abstract void ApplyServices(IServiceCollection services);

        public abstract void Validate(IDbContextOptions options);

        #region ExtensionInfo
        private class ExtensionInfo : DbContextOptionsExtensionInfo {
            public ExtensionInfo(IDbContextOptionsExtension extension)
                : base(extension) {
            }

            /// <summary>
            /// Returns false because this extension adds to the PostgreSQL provider rather than
            /// acting as the database provider.
            /// </summary>
            public override bool IsDatabaseProvider => false;

            /// <summary>
            /// Every instance reports the same hash code, so EF Core's service-provider cache
            /// treats any two option sets as equal on this extension's part.
            /// </summary>
            public override long GetServiceProviderHashCode() => 0;

            /// <summary>
            /// Adds nothing to the debug info. The extension has no settings that could make two
            /// configurations differ.
            /// </summary>
            public override void PopulateDebugInfo(IDictionary<string, string> debugInfo) {
            }

            /// <summary>
            /// Text that EF Core puts into its log line describing the configured options.
            /// </summary>
            public override string LogFragment => "NetTopologySuite";
        }
        #endregion
    }
}
#endregion

#region Devart.Data.PostgreSql.Entity
namespace Devart.Data.PostgreSql.Entity {
    internal class GeometryTypeMappingSourcePlugin : IRelationalTypeMappingSourcePlugin {
        private readonly NtsGeometryServices _ntsGeometryServices;
        /// <summary>
        /// Matching ignores case, so "Geometry" and "GEOGRAPHY" are recognized too.
        /// </summary>
        private readonly HashSet<string> _storeTypeNames = new HashSet<string>((IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase)
                                                            {
                                                              "geometry",
                                                              "geography"
                                                            };

        public GeometryTypeMappingSourcePlugin(NtsGeometryServices ntsGeometryServices)
        {
            this._ntsGeometryServices = ArgumentGuard.RequireNotNull(ntsGeometryServices, nameof(ntsGeometryServices));
        }

        /// <summary>
        /// Returns null for anything it does not handle, so other plugins or the provider's own
        /// mappings can answer.
        /// </summary>
        public virtual RelationalTypeMapping FindMapping(in RelationalTypeMappingInfo mappingInfo) {
            Type clrType = mappingInfo.ClrType;
            string storeTypeName = mappingInfo.StoreTypeName;
            // Either a CLR type deriving from Geometry or a known store type name is enough to
            // take the mapping.
            if (clrType != null && typeof(Geometry).IsAssignableFrom(clrType) || storeTypeName != null && this._storeTypeNames.Contains(storeTypeName)) {
                // Fills in whichever side is missing. For example, clrType Point with no store
                // type gives GeometryTypeMapping<Point> on "geography". Store type "geometry" with
                // no CLR type gives GeometryTypeMapping<Geometry> on "geometry".
                Type clrType1 = clrType ?? typeof(Geometry);
                string str = storeTypeName ?? "geography";
                // The generic mapping is created by reflection because T is only known at run
                // time. The arguments match the public constructor (NtsGeometryServices, string).
                return (RelationalTypeMapping)Activator.CreateInstance(typeof(GeometryTypeMapping<>).MakeGenericType(clrType1), (object)this._ntsGeometryServices, (object)str);
            }
            return (RelationalTypeMapping)null;
        }
    }
}
#endregion

#region Devart.Data.PostgreSql.Entity
namespace Devart.Data.PostgreSql.Entity {
    internal static class NetTopologySuiteServiceRegistration {
        public static IServiceCollection AddNetTopologySuiteServices(
      this IServiceCollection serviceCollection) {
            ArgumentGuard.ThrowIfNull(serviceCollection, nameof(serviceCollection));
            // TryAdd keeps any NtsGeometryServices the application has already registered. Only
            // when none exists is the shared NtsGeometryServices.Instance added.
            ServiceCollectionDescriptorExtensions.TryAddSingleton<NtsGeometryServices>(serviceCollection, NtsGeometryServices.Instance);
            // Sets process-wide state: each call makes the PostgreSQL NetTopologySuite spatial
            // services the default EntitySpatialServices.
            EntitySpatialServices.SetDefault((EntitySpatialServices)PgSqlNetTopologySuiteSpatialServices.Instance);
            // Adds the plugins to enumerable services without duplicating one that is already
            // present. This is how the type-mapping check in Validate can find
            // GeometryTypeMappingSourcePlugin.
            new EntityFrameworkRelationalServicesBuilder(serviceCollection).TryAddProviderSpecificServices(map => map
                .TryAddSingletonEnumerable<IRelationalTypeMappingSourcePlugin, GeometryTypeMappingSourcePlugin>()
                .TryAddSingletonEnumerable<IMethodCallTranslatorPlugin, NetTopologySuiteMethodCallPlugin>()
                .TryAddSingletonEnumerable<IMemberTranslatorPlugin, EntityNetTopologySuiteMemberTranslatorPlugin>());
            return serviceCollection;
        }
    }
}
#endregion

#region Devart.Common.Entity
namespace Devart.Common.Entity {
    internal class NetTopologySuiteMethodCallPlugin : IMethodCallTranslatorPlugin {
        private readonly IEnumerable<IMethodCallTranslator> _translators;

        /// <summary>
        /// The expression factory comes from dependency injection and is passed to the single
        /// translator the plugin exposes.
        /// </summary>
        public NetTopologySuiteMethodCallPlugin(ISqlExpressionFactory sqlExpressionFactory) {
            this._translators = (IEnumerable<IMethodCallTranslator>)new IMethodCallTranslator[1] {
              (IMethodCallTranslator) new EntityNetTopologySuiteMethodCallTranslator(sqlExpressionFactory)
            };
        }

        /// <summary>
        /// Explicit interface implementation, so the translators are reachable only through
        /// IMethodCallTranslatorPlugin.
        /// </summary>
        IEnumerable<IMethodCallTranslator> IMethodCallTranslatorPlugin.Translators => this._translators;
    }
}
#endregion

#region Devart.Common.Entity
namespace Devart.Common.Entity {
    public class EntityNetTopologySuiteMemberTranslatorPlugin : IMemberTranslatorPlugin {
        private readonly IEnumerable<IMemberTranslator> _translators;

        /// <summary>
        /// Wraps one member translator built with the injected SQL expression factory.
        /// </summary>
        public EntityNetTopologySuiteMemberTranslatorPlugin(ISqlExpressionFactory sqlExpressionFactory) {
            this._translators = (IEnumerable<IMemberTranslator>)new IMemberTranslator[1] {
              (IMemberTranslator) new EntityNetTopologySuiteMemberTranslator(sqlExpressionFactory)
            };
        }

        public IEnumerable<IMemberTranslator> Translators => this._translators;
    }
}
#endregion

#region Devart.Data.PostgreSql.Entity.Spatials
namespace Devart.Data.PostgreSql.Entity.Spatials {
    public class PgSqlNetTopologySuiteSpatialServices : EntityNetTopologySuiteSpatialServices {
        /// <summary>
        /// Set once, by the static constructor, before any member of the class is used. The private
        /// setter and constructor prevent further instances.
        /// </summary>
        private static PgSqlNetTopologySuiteSpatialServices _instance;

        public static PgSqlNetTopologySuiteSpatialServices Instance {
            get => PgSqlNetTopologySuiteSpatialServices._instance;
            private set => PgSqlNetTopologySuiteSpatialServices._instance = value;
        }

        private PgSqlNetTopologySuiteSpatialServices() {
        }

        static PgSqlNetTopologySuiteSpatialServices() {
            PgSqlNetTopologySuiteSpatialServices.Instance = new PgSqlNetTopologySuiteSpatialServices();
        }

        /// <summary>
        /// Returns true, telling the base spatial services that the PostgreSQL side supports native
        /// extended values.
        /// </summary>
        protected internal override bool SupportsNativeExtendedValue => true;
    }
}
#endregion

#region Devart.Data.PostgreSql.Entity
namespace Devart.Data.PostgreSql.Entity {
    public class PgSqlNetTopologySuiteCodeGeneratorPlugin : ProviderCodeGeneratorPlugin {
        /// <summary>
        /// Scaffolded DbContext code gets a call to UseNetTopologySuite() with no arguments, so the
        /// generated context registers the same services at run time.
        /// </summary>
        public override MethodCallCodeFragment GenerateProviderOptions() => new MethodCallCodeFragment("UseNetTopologySuite", Array.Empty<object>());
    }
}
#endregion

#region Devart.Data.PostgreSql.Entity
namespace Devart.Data.PostgreSql.Entity {
    public class SqlServerNetTopologySuiteDesignTimeServices : IDesignTimeServices {
        /// <summary>
        /// Design-time registration: adds the geometry type-mapping plugin and the code generator
        /// plugin, then NtsGeometryServices.Instance only if none is registered. Scaffolding can
        /// then map geometry columns and emit UseNetTopologySuite.
        /// </summary>
        public void ConfigureDesignTimeServices(IServiceCollection serviceCollection) => ServiceCollectionDescriptorExtensions.TryAddSingleton<NtsGeometryServices>(ServiceCollectionServiceExtensions.AddSingleton<IProviderCodeGeneratorPlugin, PgSqlNetTopologySuiteCodeGeneratorPlugin>(ServiceCollectionServiceExtensions.AddSingleton<IRelationalTypeMappingSourcePlugin, GeometryTypeMappingSourcePlugin>(serviceCollection)), NtsGeometryServices.Instance);
    }
}
#endregion

#region Devart.Data.PostgreSql.Entity
namespace Devart.Data.PostgreSql.Entity {
    internal class GeometryTypeMapping<T> : PgSqlTypeMapping where T : Geometry {
        /// <summary>
        /// Cached once for each closed T. It is returned by GetDataReaderMethod so that
        /// materialization reads the column as a string.
        /// </summary>
        private static readonly MethodInfo _getStringMethodInfo = typeof(DbDataReader).GetRuntimeMethod("GetString", new Type[1] {
      typeof (int)
    });
        /// <summary>
        /// Converts between T and WKT text. It is used for parameters and for reader values, and
        /// kept across Clone.
        /// </summary>
        private ValueConverter<T, string> _wktConverter;
        /// <summary>
        /// Decides between the geography and geometry SQL functions in generated literals. It is
        /// recomputed from the store type in both constructors.
        /// </summary>
        private bool _isGeography = true;

        public GeometryTypeMapping(NtsGeometryServices ntsGeometryServices, string storeType)
            : base(Devart.Data.PostgreSql.Entity.GeometryTypeMapping<T>.CreateParameters(storeType), PrimitiveTypeKind.String, 0) {
            this._isGeography = this.StoreTypeIsGeography(storeType);
            // The reader uses a factory from the injected services, so parsed geometries get that
            // factory's settings.
            this._wktConverter = new GeometryValueConverter<T>(new WKTReader(ntsGeometryServices.CreateGeometryFactory()), new WKTWriter());
        }

        protected GeometryTypeMapping(
          RelationalTypeMapping.RelationalTypeMappingParameters parameters,
          ValueConverter<T, string> converter)
            : base(parameters, PrimitiveTypeKind.String, 0) {
            // Recomputed from the parameters' store type because Clone can produce a mapping with
            // a different store type.
            this._isGeography = this.StoreTypeIsGeography(this.StoreType);
            this._wktConverter = converter;
        }

        private bool StoreTypeIsGeography(string storeType) => string.Equals(storeType, "geography", StringComparison.InvariantCultureIgnoreCase);

        private static RelationalTypeMapping.RelationalTypeMappingParameters CreateParameters(
          string storeType)
        {
            // The same comparer instance is used for value comparison and key comparison.
            ValueComparer<T> valueComparer = (ValueComparer<T>)new GeometryValueComparer<T>();
            // No converter is set at the core level; conversion is done by this class's own WKT
            // converter. StoreTypePostfix.None keeps the store type name exactly as given.
            return new RelationalTypeMapping.RelationalTypeMappingParameters(new CoreTypeMapping.CoreTypeMappingParameters(typeof(T), (ValueConverter)null, (ValueComparer)valueComparer, (ValueComparer)valueComparer), storeType, StoreTypePostfix.None, new DbType?(), false, new int?(), false, new int?(), new int?());
        }

        protected override RelationalTypeMapping Clone(
          RelationalTypeMapping.RelationalTypeMappingParameters parameters) {
            return (RelationalTypeMapping)new GeometryTypeMapping<T>(parameters, this._wktConverter);
        }

        /// <summary>
        /// Example: POINT (1 2) with SRID 4326 on a geometry column gives
        /// ST_GeomFromEWKT('SRID=4326;POINT (1 2)'). On a geography column it gives
        /// ST_GeogFromText('SRID=4326;POINT (1 2)').
        /// </summary>
        protected override string GenerateNonNullSqlLiteral(object value) {
            Geometry geometry = (Geometry)value;
            string wkt = geometry.AsText();
            string str = (string)null;
            // SRIDs 0 and -1 are left out of the literal, so the text carries no SRID prefix.
            if (geometry.SRID != 0 && geometry.SRID != -1)
                str = geometry.SRID.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            // The 19 extra characters are the 17 of the function-name prefix plus the closing
            // "')". The 6 extra with an SRID are "SRID=" and ";".
            StringBuilder stringBuilder = new StringBuilder(wkt.Length + 19 + (str == null ? 0 : str.Length + 6));
            if (this._isGeography)
                stringBuilder.Append("ST_GeogFromText('");
            else
                stringBuilder.Append("ST_GeomFromEWKT('");
            if (str != null) {
                stringBuilder.Append("SRID=");
                stringBuilder.Append(str);
                stringBuilder.Append(";");
            }
            stringBuilder.Append(wkt);
            stringBuilder.Append("')");
            return stringBuilder.ToString();
        }

        public override DbParameter CreateParameter(
            DbCommand command,
            string name,
            object value,
            bool? nullable = null) {
            // The base creates the parameter; the lines below overwrite its name, direction and
            // value.
            DbParameter parameter = base.CreateParameter(command, name, value, nullable);
            parameter.Direction = ParameterDirection.Input;
            parameter.ParameterName = name;
            // Any converter configured on the mapping runs first. The WKT converter then turns the
            // geometry into text for the database.
            if (this.Converter != null)
                value = this.Converter.ConvertToProvider(value);
            // A null value, whether passed in or produced by the converter, becomes DBNull.Value.
            if (value == null)
                parameter.Value = (object)DBNull.Value;
            else
                parameter.Value = this._wktConverter.ConvertToProvider(value);
            // IsNullable is set only when the caller states it; otherwise the base setting stays.
            if (nullable.HasValue)
                parameter.IsNullable = nullable.Value;
            return parameter;
        }

        public override MethodInfo GetDataReaderMethod() => Devart.Data.PostgreSql.Entity.GeometryTypeMapping<T>._getStringMethodInfo;

        /// <summary>
        /// Casts the reader's expression to the converter's provider type when the types differ. It
        /// then inlines the converter's from-provider lambda, putting the reader expression in
        /// place of its parameter. This yields a direct string-to-T parse inside the materializer.
        /// </summary>
        public override Expression CustomizeDataReaderExpression(Expression expression) {
            if (expression.Type != this._wktConverter.ProviderClrType)
                expression = Expression.Convert(expression, this._wktConverter.ProviderClrType);
            return ReplacingExpressionVisitor.Replace((Expression)Enumerable.Single<ParameterExpression>((IEnumerable<ParameterExpression>)this._wktConverter.ConvertFromProviderExpression.Parameters), expression, this._wktConverter.ConvertFromProviderExpression.Body);
        }

        public override Expression GenerateCodeLiteral(object value) {
            // Builds an expression tree equivalent to new WKTReader().Read(wkt), cast to the
            // value's runtime type. Generated code can then recreate the geometry from text.
            return Expression.Convert((Expression)Expression.Call(Expression.New(typeof(WKTReader)), typeof(WKTReader).GetMethod("Read", new Type[1] { typeof(string) }), (Expression)Expression.Constant((object)this.GetWKT(value), typeof(string))), value.GetType());
        }

        private string GetWKT(object value) {
            Geometry geometry = (Geometry)value;
            int srid = geometry.SRID;
            string str = geometry.AsText();
            // Only -1 is left out here, unlike the SQL literal. SRID 4326 gives "SRID=4326;POINT
            // (1 2)", and SRID 0 gives "SRID=0;POINT (1 2)".
            if (srid != -1)
                str = string.Format("SRID={0};", srid) + str;
            return str;
        }
    }

    internal partial class GeometryValueConverter<T> : ValueConverter<T, string> where T : Geometry {
    }
}
#endregion

#region Devart.Common.Entity
namespace Devart.Common.Entity {
    /// <summary>
    /// Provider specific implementation of the EntitySpatialServices.
    /// </summary>
    /// <remarks>This class is intended for internal use only.</remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class EntityNetTopologySuiteSpatialServices : EntityBaseNetTopologySuiteSpatialServices {
        protected EntityNetTopologySuiteSpatialServices() {
        }

        /// <summary>
        /// NetTopologySuite uses the one Geometry type for both geography and geometry values, so
        /// both properties return it.
        /// </summary>
        public override Type GeographyType => typeof(Geometry);

        public override Type GeometryType => typeof(Geometry);

        #region Public methods

        /// <summary>
        /// Gets the spatial reference identifier of a NetTopologySuite.Geometries.Geometry value returned by a query.
        /// </summary>
        /// <param name="providerValue">Value returned by the executed SQL query.</param>
        /// <returns>Returns the SRID of the value, or 0 when the value is null or DBNull.</returns>
        public override int GetSridFromProviderValue(object providerValue) {
            // Null and DBNull both yield 0; any other value is cast to Geometry.
            if (providerValue == null || providerValue == DBNull.Value)
                return 0;
            return ((Geometry)providerValue).SRID;
        }

        /// <summary>
        /// Returns true if type is allowed for spatial services.
        /// </summary>
        /// <returns>True if type is NetTopologySuite.Geometries.Geometry or any of its derivatives.</returns>
        public override bool IsAllowedClrType(Type type) {
            // True for Geometry itself and for any class derived from it, such as Point or
            // Polygon.
            return type == typeof(Geometry) || type.IsSubclassOf(typeof(Geometry));
        }
        #endregion

        #region Internal methods     
        protected internal override object ConvertToDbValue(object spatialValue) {
            // Null passes through as null, before any type check.
            if (spatialValue == null)
                return null;
            // Runs the base class check on the value's type before the cast below.
            CheckProviderValueType(spatialValue);

            var geom = (Geometry)spatialValue;
            var wktWriter = new WKTWriter();
            // The WKT carries no SRID. The SRID is passed separately so the helper can decide the
            // final text.
            var wkt = wktWriter.Write(geom);

            return GetWktOrEwktIfNeed(geom.SRID, wkt);
        }

        protected override bool ProviderValueTypeSupported(object providerValue) {
            var valueType = providerValue.GetType();
            // Same rule as IsAllowedClrType, applied to the runtime type of the value.
            return valueType == typeof(Geometry) || valueType.IsSubclassOf(typeof(Geometry));
        }
        #endregion

        internal WKTReader CreateWktReader() {
            // A positive PrecisionModel setting gives a reader whose factory uses it. Otherwise
            // the reader uses its default factory.
            if (PrecisionModel > 0)
                return new WKTReader(CreateGeometryFactory());
            return new WKTReader();

        }

        private GeometryFactory CreateGeometryFactory() {
            // Builds an NTS PrecisionModel from the numeric PrecisionModel property, and uses it
            // for every geometry the factory creates.
            PrecisionModel precisionModel = new PrecisionModel(PrecisionModel);
            return new GeometryFactory(precisionModel);
        }
    }
}
#endregion
