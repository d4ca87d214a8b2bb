// Stand-in for the Visual FoxPro OLE DB provider (VFPOLEDB, a Windows-only COM provider; Mono has no
// OLE DB), through which part 001 reads the AdminPAQ company tables. Declared in 001's namespace
// GeneradorLayoutDramelin.Datos, so that Datos/OleDb.cs and the query classes resolve their OleDb*
// types here, before System.Data.OleDb, when this project is referenced (not on Windows). Only the
// members they call. The connection string's Data Source is the company folder; a command loads the
// tables its text names (MGW10005 is MGW10005.dbf, see TablaDbf) into an in-memory SQLite database
// (Mono.Data.Sqlite) and runs its own text there, its ? parameters bound in order. Of FoxPro's SQL,
// only what the queries use and SQLite lacks is rewritten: SELECT TOP n and ISNULL(x).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace GeneradorLayoutDramelin.Datos
{
    public class OleDbConnection
    {
        public string ConnectionString { get; set; }

        internal SqliteConnection Sqlite { get; private set; }

        /// <summary>
        /// The company folder, Data Source of the connection string.
        /// </summary>
        internal string Carpeta => new DbConnectionStringBuilder { ConnectionString = ConnectionString }["Data Source"].ToString();

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(this);
        }

        public void Open()
        {
            Sqlite = new SqliteConnection("Data Source=:memory:");
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite?.Dispose();
            Sqlite = null;
        }
    }

    public class OleDbCommand
    {
        private readonly OleDbConnection conexion;

        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public int CommandTimeout { get; set; }
        public List<OleDbParameter> Parameters { get; } = new List<OleDbParameter>();

        internal OleDbCommand(OleDbConnection conexion)
        {
            this.conexion = conexion;
        }

        /// <summary>
        /// Loads the .dbf files of the folder whose names the text holds. A table without its file
        /// is missing in SQLite too, and the query fails ("no such table"), as a missing column does.
        /// </summary>
        public OleDbDataReader ExecuteReader()
        {
            foreach (string archivo in Directory.GetFiles(conexion.Carpeta).Where(a => Path.GetExtension(a).Equals(".dbf", StringComparison.OrdinalIgnoreCase)))
            {
                string tabla = Path.GetFileNameWithoutExtension(archivo);
                if (Regex.IsMatch(CommandText, @"\b" + Regex.Escape(tabla) + @"\b", RegexOptions.IgnoreCase))
                    TablaDbf.Cargar(archivo, tabla, conexion.Sqlite);
            }
            SqliteCommand comando = conexion.Sqlite.CreateCommand();
            comando.CommandText = TraducirFoxPro(CommandText);
            foreach (OleDbParameter parametro in Parameters)
                comando.Parameters.Add(new SqliteParameter { Value = parametro.Value });
            return new OleDbDataReader(comando.ExecuteReader());
        }

        /// <summary>
        /// TOP n becomes LIMIT n at the end of its SELECT (the parenthesis that closes its subquery,
        /// or the end of the text); ISNULL(x) becomes (x IS NULL).
        /// </summary>
        private static string TraducirFoxPro(string texto)
        {
            Match top;
            while ((top = Regex.Match(texto, @"\bTOP\s+(\d+)\s+", RegexOptions.IgnoreCase)).Success)
            {
                int fin = top.Index + top.Length, nivel = 0;
                for (; fin < texto.Length; fin++)
                {
                    if (texto[fin] == '(') nivel++;
                    else if (texto[fin] == ')' && nivel-- == 0) break;
                }
                texto = texto.Insert(fin, " LIMIT " + top.Groups[1].Value).Remove(top.Index, top.Length);
            }
            return Regex.Replace(texto, @"\bISNULL\s*\(([^()]*)\)", "($1 IS NULL)", RegexOptions.IgnoreCase);
        }
    }

    /// <summary>
    /// Bound by its place in the command (?), as the provider binds it; name, type and size are kept.
    /// </summary>
    public class OleDbParameter
    {
        public string ParameterName { get; }
        public OleDbType OleDbType { get; }
        public int Size { get; }
        public object Value { get; set; }

        public OleDbParameter(string name, OleDbType dataType, int size)
        {
            ParameterName = name;
            OleDbType = dataType;
            Size = size;
        }
    }

    public enum OleDbType
    {
        Boolean
    }
}
