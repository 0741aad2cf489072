// Stands in for NpgsqlServices of the EntityFramework6.Npgsql package (not served): the Entity Framework 6 provider
// services for PostgreSQL over Npgsql, registered under the invariant name "Npgsql".
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using NpgsqlTypes;

namespace Npgsql
{
    public class NpgsqlServices : DbProviderServices
    {
        public static readonly NpgsqlServices Instance = new NpgsqlServices();

        static readonly NpgsqlProviderManifest Manifest = new NpgsqlProviderManifest();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // Always "15" in this stub, and the connection is not opened; the package reads the
            // version from the server.
            return "15";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            // The token is ignored in this stub; the package builds a manifest for the server
            // version the token names.
            return Manifest;
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new NpgsqlCommand();
            foreach (var parameter in commandTree.Parameters)
                command.Parameters.Add(new NpgsqlParameter(parameter.Key, DbType(parameter.Value)));
            var generator = new NpgsqlSqlGenerator(command);
            command.CommandText = generator.Generate(commandTree);
            return CreateCommandDefinition(command);
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            if (connection.State == System.Data.ConnectionState.Open)
                return true;
            try
            {
                using (var probe = new NpgsqlConnection(connection.ConnectionString))
                    probe.Open();
                return true;
            }
            catch (PostgresException e) when (e.SqlState == "3D000") // invalid_catalog_name: no such database
            {
                return false;
            }
        }

        // The Npgsql parameter type that carries values of a conceptual or store primitive type.
        public static NpgsqlDbType DbType(TypeUsage type)
        {
            switch (((PrimitiveType)type.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Byte: case PrimitiveTypeKind.SByte: case PrimitiveTypeKind.Int16: return NpgsqlDbType.Smallint;
                case PrimitiveTypeKind.Int32: return NpgsqlDbType.Integer;
                case PrimitiveTypeKind.Int64: return NpgsqlDbType.Bigint;
                case PrimitiveTypeKind.Decimal: return NpgsqlDbType.Numeric;
                case PrimitiveTypeKind.Single: return NpgsqlDbType.Real;
                case PrimitiveTypeKind.Double: return NpgsqlDbType.Double;
                case PrimitiveTypeKind.Boolean: return NpgsqlDbType.Boolean;
                case PrimitiveTypeKind.DateTime: return type.EdmType.Name == "date" ? NpgsqlDbType.Date : NpgsqlDbType.Timestamp;
                case PrimitiveTypeKind.DateTimeOffset: return NpgsqlDbType.TimestampTz;
                case PrimitiveTypeKind.Time: return NpgsqlDbType.Time;
                case PrimitiveTypeKind.Binary: return NpgsqlDbType.Bytea;
                case PrimitiveTypeKind.Guid: return NpgsqlDbType.Uuid;
                default: return NpgsqlDbType.Text;
            }
        }
    }
}
