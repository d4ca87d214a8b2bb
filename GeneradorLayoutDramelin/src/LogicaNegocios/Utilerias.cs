using System;
using System.Data;
using System.IO;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    /// <summary>
    /// Helpers shared by the export rows and the logic classes: the column check of the DataRow
    /// constructors and the folders, beside the program, where data.json and the error log live.
    /// </summary>
    public static class Utilerias
    {
        /// <summary>
        /// True when the row's table has the column and its value is not DBNull; the same check
        /// as IxdeRex.Entidades.Utilerias.ValidaColumna, which it uses.
        /// </summary>
        public static bool ValidaColumna(DataRow dataRow, string columna)
        {
            return IxdeRex.Entidades.Utilerias.ValidaColumna(dataRow, columna);
        }

        /// <summary>
        /// Folder "Datos" beside the program (created when missing), where data.json lives.
        /// </summary>
        public static string ObtenerDirectorioDatos()
        {
            return Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Datos")).FullName;
        }

        /// <summary>
        /// Folder "Bitacoras" beside the program (created when missing), where BitacoraError.txt
        /// goes.
        /// </summary>
        public static string ObtenerDirectoriBitacoras()
        {
            return Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bitacoras")).FullName;
        }
    }
}
