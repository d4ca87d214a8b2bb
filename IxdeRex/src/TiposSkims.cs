/*
 * Read-only lookups on the TiposSkim table: one row by IdTipoSkim, or every row. Each method
 * catches and logs any exception with RegistrarError and returns its initially empty DataTable
 * instead.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class TiposSkims
    {
        /// <summary>
        /// Filters only on the id; an unmatched id comes back as a table with no rows, as far as
        /// the query goes.
        /// </summary>
        public static DataTable ObtenerTipoSkim(int idLicencia, int idUsuario, int IdTipoSkim)
        {
            DataTable dtr = new DataTable();
            try
            {
                dtr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM TiposSkim WHERE IdTipoSkim = @IdTipoSkim", 
                    new Sql.Parametro("@IdTipoSkim", SqlDbType.Int, IdTipoSkim));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposSkims.cs");
            }
            return dtr;
        }

        /// <summary>
        /// No WHERE clause, so every row of the table is returned.
        /// </summary>
        public static DataTable ObtenerTiposSkim(int idLicencia, int idUsuario)
        {
            DataTable dtr = new DataTable();
            try
            {
                dtr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM TiposSkim");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposSkims.cs");
            }
            return dtr;
        }
    }
}
