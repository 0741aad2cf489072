// Stands in for the provider manifest of the EntityFramework6.Npgsql package (not served): the PostgreSQL store
// types and how Entity Framework 6 conceptual types map to them and back.
using System;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Xml;

namespace Npgsql
{
    public class NpgsqlProviderManifest : DbXmlEnabledProviderManifest
    {
        public const char LikeEscape = '\\';

        /// <summary>
        /// The package's manifest is built for a given server version; this stub's manifest takes
        /// none.
        /// </summary>
        public NpgsqlProviderManifest()
            : base(XmlReader.Create(typeof(NpgsqlProviderManifest).Assembly.GetManifestResourceStream("Npgsql.NpgsqlProviderManifest.xml")))
        {
        }

        // Only design-time tools read the store schema definitions; the running program never asks.
        protected override XmlReader GetDbInformation(string informationType)
        {
            // Throws for every kind of information in this stub; the package returns the store
            // schema definition and mapping here.
            throw new ProviderIncompatibleException("The Npgsql provider has no " + informationType + ".");
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var kind = ((PrimitiveType)storeType.EdmType).PrimitiveTypeKind;
            var edm = PrimitiveType.GetEdmPrimitiveType(kind);
            switch (kind)
            {
                case PrimitiveTypeKind.String:
                    var max = storeType.EdmType.Name == "text" ? null : Facet(storeType, MaxLengthFacetName);
                    var fixedLength = storeType.EdmType.Name == "bpchar";
                    return max == null ? TypeUsage.CreateStringTypeUsage(edm, true, fixedLength)
                        : TypeUsage.CreateStringTypeUsage(edm, true, fixedLength, (int)max);
                case PrimitiveTypeKind.Decimal:
                    var precision = Facet(storeType, PrecisionFacetName);
                    var scale = Facet(storeType, ScaleFacetName);
                    return precision == null ? TypeUsage.CreateDecimalTypeUsage(edm)
                        : TypeUsage.CreateDecimalTypeUsage(edm, (byte)precision, (byte)(scale ?? (byte)0));
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(edm, false);
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(edm, (byte?)Facet(storeType, PrecisionFacetName));
                case PrimitiveTypeKind.DateTimeOffset:
                    return TypeUsage.CreateDateTimeOffsetTypeUsage(edm, (byte?)Facet(storeType, PrecisionFacetName));
                case PrimitiveTypeKind.Time:
                    return TypeUsage.CreateTimeTypeUsage(edm, (byte?)Facet(storeType, PrecisionFacetName));
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            switch (kind)
            {
                case PrimitiveTypeKind.String:
                    var max = Facet(edmType, MaxLengthFacetName);
                    var fixedLength = Facet(edmType, FixedLengthFacetName) as bool? == true;
                    if (max == null)
                        return TypeUsage.CreateStringTypeUsage(Store("text"), true, false);
                    return TypeUsage.CreateStringTypeUsage(Store(fixedLength ? "bpchar" : "varchar"), true, fixedLength, (int)max);
                case PrimitiveTypeKind.Decimal:
                    var precision = Facet(edmType, PrecisionFacetName);
                    return precision == null ? TypeUsage.CreateDecimalTypeUsage(Store("numeric"))
                        : TypeUsage.CreateDecimalTypeUsage(Store("numeric"), (byte)precision, (byte)(Facet(edmType, ScaleFacetName) ?? (byte)0));
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(Store("bytea"), false);
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(Store("timestamp"), (byte?)Facet(edmType, PrecisionFacetName));
                case PrimitiveTypeKind.DateTimeOffset:
                    return TypeUsage.CreateDateTimeOffsetTypeUsage(Store("timestamptz"), (byte?)Facet(edmType, PrecisionFacetName));
                case PrimitiveTypeKind.Time:
                    return TypeUsage.CreateTimeTypeUsage(Store("time"), (byte?)Facet(edmType, PrecisionFacetName));
                default:
                    return TypeUsage.CreateDefaultTypeUsage(Store(StoreTypeName(kind)));
            }
        }

        // The store type name that holds values of a conceptual primitive type (PostgreSQL has no one-byte integer).
        public static string StoreTypeName(PrimitiveTypeKind kind)
        {
            switch (kind)
            {
                case PrimitiveTypeKind.Byte: case PrimitiveTypeKind.SByte: case PrimitiveTypeKind.Int16: return "int2";
                case PrimitiveTypeKind.Int32: return "int4";
                case PrimitiveTypeKind.Int64: return "int8";
                case PrimitiveTypeKind.Decimal: return "numeric";
                case PrimitiveTypeKind.Single: return "float4";
                case PrimitiveTypeKind.Double: return "float8";
                case PrimitiveTypeKind.Boolean: return "bool";
                case PrimitiveTypeKind.DateTime: return "timestamp";
                case PrimitiveTypeKind.DateTimeOffset: return "timestamptz";
                case PrimitiveTypeKind.Time: return "time";
                case PrimitiveTypeKind.Binary: return "bytea";
                case PrimitiveTypeKind.Guid: return "uuid";
                case PrimitiveTypeKind.String: return "text";
                default: throw new NotSupportedException("PostgreSQL has no store type for " + kind + ".");
            }
        }

        public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
        {
            escapeCharacter = LikeEscape;
            return true;
        }

        public override string EscapeLikeArgument(string argument)
        {
            return argument.Replace(@"\", @"\\").Replace("%", @"\%").Replace("_", @"\_");
        }

        public override bool SupportsInExpression()
        {
            return true;
        }

        PrimitiveType Store(string name)
        {
            return StoreTypeNameToStorePrimitiveType[name];
        }

        static object Facet(TypeUsage type, string name)
        {
            Facet facet;
            return type.Facets.TryGetValue(name, false, out facet) && !facet.IsUnbounded ? facet.Value : null;
        }
    }
}
