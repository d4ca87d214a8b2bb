/*
 * Every member forwards to the SQLite reader that OleDbCommand.ExecuteReader runs, so each value,
 * field type and exception the callers see is that reader's.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;

namespace GeneradorLayoutDramelin.Datos
{
    /// <summary>
    /// The rows of an OleDbCommand, read from SQLite; a column of a table has the type TablaDbf
    /// declared for its field.
    /// </summary>
    public class OleDbDataReader : DbDataReader
    {
        private readonly DbDataReader lector;

        internal OleDbDataReader(DbDataReader lector)
        {
            this.lector = lector;
        }

        public override object this[int ordinal] => lector[ordinal];
        public override object this[string name] => lector[name];
        public override int Depth => lector.Depth;
        public override int FieldCount => lector.FieldCount;
        public override bool HasRows => lector.HasRows;
        public override bool IsClosed => lector.IsClosed;
        public override int RecordsAffected => lector.RecordsAffected;
        public override void Close() => lector.Close();
        public override bool GetBoolean(int ordinal) => lector.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => lector.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => lector.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => lector.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => lector.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => lector.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => lector.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => lector.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => lector.GetDouble(ordinal);
        public override IEnumerator GetEnumerator() => lector.GetEnumerator();
        public override Type GetFieldType(int ordinal) => lector.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => lector.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => lector.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => lector.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => lector.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => lector.GetInt64(ordinal);
        public override string GetName(int ordinal) => lector.GetName(ordinal);
        public override int GetOrdinal(string name) => lector.GetOrdinal(name);
        public override DataTable GetSchemaTable() => lector.GetSchemaTable();
        public override string GetString(int ordinal) => lector.GetString(ordinal);
        public override object GetValue(int ordinal) => lector.GetValue(ordinal);
        public override int GetValues(object[] values) => lector.GetValues(values);
        public override bool IsDBNull(int ordinal) => lector.IsDBNull(ordinal);
        public override bool NextResult() => lector.NextResult();
        public override bool Read() => lector.Read();
    }
}
