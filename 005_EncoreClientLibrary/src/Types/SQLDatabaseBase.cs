/*
 * Declares the database operations the DAOs call, which a concrete subclass implements for its
 * engine. It also provides GetDbType, a shared helper that subclasses can use to pick the DbType
 * for a parameter value when binding the name/value pairs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// The database calls the DAOs make, independent of the engine behind them (SQLiteDatabase
    /// fills them in). Parameters are passed as name/value pairs.
    /// </summary>
    public abstract class SQLDatabaseBase
    {
        public abstract DbConnection CreateConnection();
        public abstract DbTransaction BeginTransaction(DbConnection dbConnection);
        public abstract DataTable ExecuteQuery(string sqlCmd);
        public abstract DataTable ExecuteQuery(string sqlCmd, SqlParameterList parameterList);
        public abstract Int64 ExecuteNonQueryGetLastInsertID(string sqlCmd, SqlParameterList parameterList);
        public abstract Object ExecuteScalar(string sqlCmd, SqlParameterList parameterList);
        /// <summary>
        /// Unlike ExecuteNonQueryGetLastInsertID, this runs on a connection the caller supplies,
        /// such as one from CreateConnection on which BeginTransaction was started.
        /// </summary>
        public abstract Int64 ExecuteNonQueryOnConnectionGetLastInsertID(DbConnection conn, string sqlCmd, SqlParameterList parameterList);
        public abstract void ExecuteCommands(List<string> commandList);
        public abstract int ExecuteNonQuery(string sqlCmd);
        public abstract int ExecuteNonQuery(string sqlCmd, SqlParameterList parameterList);

        /// <summary>
        /// The parameter type for a value; null and DBNull bind as Object (SQL NULL), an enum as
        /// its underlying integer.
        /// </summary>
        protected DbType GetDbType(object value)
        {
            if (value == null || value == DBNull.Value)
                return DbType.Object;
            Type type = value.GetType();
            // An enum is mapped through its underlying type, so an int-based enum binds as Int32
            // and one declared ": byte" binds as Byte.
            if (type.IsEnum)
                type = Enum.GetUnderlyingType(type);
            // Types whose TypeCode is not listed, such as char, fall through to the checks below
            // and end as Object.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return DbType.Boolean;
                case TypeCode.Byte: return DbType.Byte;
                case TypeCode.SByte: return DbType.SByte;
                case TypeCode.Int16: return DbType.Int16;
                case TypeCode.UInt16: return DbType.UInt16;
                case TypeCode.Int32: return DbType.Int32;
                case TypeCode.UInt32: return DbType.UInt32;
                case TypeCode.Int64: return DbType.Int64;
                case TypeCode.UInt64: return DbType.UInt64;
                case TypeCode.Single: return DbType.Single;
                case TypeCode.Double: return DbType.Double;
                case TypeCode.Decimal: return DbType.Decimal;
                case TypeCode.DateTime: return DbType.DateTime;
                case TypeCode.String: return DbType.String;
            }
            // byte[] and Guid report TypeCode.Object, so they can only be recognised after the
            // switch; anything else, such as TimeSpan, binds as Object.
            if (type == typeof(byte[]))
                return DbType.Binary;
            if (type == typeof(Guid))
                return DbType.Guid;
            return DbType.Object;
        }
    }
}
