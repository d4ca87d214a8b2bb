using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace GeneradorLayoutDramelin.Datos
{
    /// <summary>
    /// Reads a dBase/FoxPro table file (.dbf: a header, one 32-byte descriptor a field ended by 0x0D,
    /// then fixed-width records, each after its deletion mark) into a SQLite table of the same name,
    /// skipping deleted records. Fields get the types the provider gives: C text as stored
    /// (right-padded, Windows-1252), N, F and Y decimal, I int, L bool, D and T DateTime (a blank
    /// date is the OLE zero date, 30/12/1899). Other fields (memo, general, blob, the null flags)
    /// are left out of the table.
    /// </summary>
    internal static class TablaDbf
    {
        private static readonly Dictionary<char, string> Tipos = new Dictionary<char, string>
        {
            ['C'] = "TEXT", ['N'] = "DECIMAL", ['F'] = "DECIMAL", ['Y'] = "DECIMAL", ['I'] = "INT", ['L'] = "BOOLEAN", ['D'] = "DATETIME", ['T'] = "DATETIME"
        };
        private static readonly DateTime FechaCero = new DateTime(1899, 12, 30);
        private static readonly Encoding Texto = Encoding.GetEncoding(1252);

        internal static void Cargar(string archivo, string tabla, SqliteConnection sqlite)
        {
            byte[] datos = File.ReadAllBytes(archivo);
            int registros = BitConverter.ToInt32(datos, 4), inicio = BitConverter.ToUInt16(datos, 8), largo = BitConverter.ToUInt16(datos, 10);
            var campos = new List<(string Nombre, char Tipo, int Posicion, int Largo)>();
            for (int d = 32, posicion = 1; datos[d] != 0x0D; posicion += datos[d + 16], d += 32)
                campos.Add((Encoding.ASCII.GetString(datos, d, 11).Split('\0')[0], (char)datos[d + 11], posicion, datos[d + 16]));
            campos.RemoveAll(c => !Tipos.ContainsKey(c.Tipo));

            using (SqliteTransaction transaccion = sqlite.BeginTransaction())
            using (SqliteCommand comando = sqlite.CreateCommand())
            {
                comando.CommandText = $"CREATE TABLE [{tabla}] ({string.Join(", ", campos.Select(c => $"[{c.Nombre}] {Tipos[c.Tipo]}"))})";
                comando.ExecuteNonQuery();
                comando.CommandText = $"INSERT INTO [{tabla}] VALUES ({string.Join(", ", campos.Select(c => "?"))})";
                for (int registro = inicio; registro < inicio + registros * largo; registro += largo)
                {
                    if (datos[registro] == '*')
                        continue;
                    comando.Parameters.Clear();
                    foreach (var campo in campos)
                        comando.Parameters.Add(new SqliteParameter { Value = Valor(datos, registro + campo.Posicion, campo.Tipo, campo.Largo) });
                    comando.ExecuteNonQuery();
                }
                transaccion.Commit();
            }
        }

        private static object Valor(byte[] datos, int posicion, char tipo, int largo)
        {
            string texto = Texto.GetString(datos, posicion, largo);
            switch (tipo)
            {
                case 'C':
                    return texto;
                case 'N':
                case 'F':
                    return texto.Trim().Length == 0 ? 0m : decimal.Parse(texto, NumberStyles.Float, CultureInfo.InvariantCulture);
                case 'Y':
                    return BitConverter.ToInt64(datos, posicion) / 10000m;
                case 'I':
                    return BitConverter.ToInt32(datos, posicion);
                case 'L':
                    return "TtYy".IndexOf(texto[0]) >= 0;
                case 'D':
                    return texto.Trim().Length == 0 ? FechaCero : DateTime.ParseExact(texto, "yyyyMMdd", CultureInfo.InvariantCulture);
                default:
                    // T: the Julian day number, then the milliseconds since midnight.
                    int dia = BitConverter.ToInt32(datos, posicion);
                    return dia == 0 ? FechaCero : new DateTime(1970, 1, 1).AddDays(dia - 2440588).AddMilliseconds(BitConverter.ToInt32(datos, posicion + 4));
            }
        }
    }
}
