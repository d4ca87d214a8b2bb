using System;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// Provides methods for managing adjustments, including creation, retrieval, and status updates.
    /// </summary>
    public static class Ajustes
    {
        /// <summary>
        /// Adds a new adjustment to the system.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="idUsuario">User ID.</param>
        /// <param name="idAlmacen">Warehouse ID.</param>
        /// <param name="tipo">Type of adjustment.</param>
        /// <param name="motivo">Reason for the adjustment.</param>
        /// <param name="referencia">Reference for the adjustment.</param>
        /// <returns>A DataTable containing the result of the operation.</returns>
        public static DataTable AgregarAjuste(int idLicencia, int idUsuario, int idAlmacen, string tipo, string motivo, string referencia)
        {
            var resultado = new DataTable();
            try
            {
                // The procedure's result set is returned as-is, so the columns callers read depend
                // on AgregarAjuste. An empty table means the call failed.
                resultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarAjuste",
                                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                                    new Sql.Parametro("@Tipo", SqlDbType.NVarChar, tipo),
                                    new Sql.Parametro("@Motivo", SqlDbType.NVarChar, motivo),
                                    new Sql.Parametro("@Referencia", SqlDbType.NVarChar, referencia),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ajustes.cs"); }
            return resultado;
        }

        /// <summary>
        /// Retrieves all adjustments in the system.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="idUsuario">User ID.</param>
        /// <returns>A DataTable containing all adjustments.</returns>
        public static DataTable ObtenerAjustes(int idLicencia, int idUsuario)
        {
            var resultado = new DataTable();
            try
            {
                // Reads the vwAjustes view rather than the base table, so columns come from the
                // view definition. There is no filter by company or date.
                var consulta = @"SELECT * FROM vwAjustes";
                resultado = Sql.ObtenerDTDesdeQuery(idLicencia, consulta);
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ajustes.cs"); }
            return resultado;
        }

        /// <summary>
        /// The dates travel as strings typed SqlDbType.DateTime, so conversion happens when the
        /// parameter is sent. An unparsable string throws, is logged, and yields an empty table. No
        /// company filter is sent here.
        /// </summary>
        public static DataTable ObtenerAjustes(int idLicencia, int idUsuario, string fechaIni, string fechaFin)
        {
            var resultado = new DataTable();
            try
            {
                resultado = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerAjustesEnRangoFechas",
                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin));
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ajustes.cs"); }
            return resultado;
        }

        public static DataTable ObtenerAjustes(int idLicencia, int idUsuario, string fechaIni, string fechaFin, int IdRol, int IdEmpresa)
        {
            var resultado = new DataTable();
            try
            {
                // This checks whether the role may see data from all companies.
                bool Valida = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);

                // When the permission is granted, IdEmpresa is replaced with 0 before the call.
                // The procedure is expected to read 0 as "every company", so the caller's company
                // is ignored for such users. Without the permission, results are limited to the
                // IdEmpresa given.
                if (Valida) IdEmpresa = 0; // El usuario se toma como SuperAdmunistrador
                // This calls the same procedure as the two-date overload but adds @IdEmpresa.
                resultado = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerAjustesEnRangoFechas",
                                                new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni),
                                                new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin),
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ajustes.cs"); }
            return resultado;
        }

        /// <summary>
        /// Retrieves a specific adjustment based on its ID.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="idUsuario">User ID.</param>
        /// <param name="idAjuste">Adjustment ID.</param>
        /// <returns>A DataTable containing the details of the adjustment.</returns>
        public static DataTable ObtenerAjuste(int idLicencia, int idUsuario, int idAjuste)
        {
            var resultado = new DataTable();
            try
            {
                // Reads from the view, so the detail columns match those returned by
                // ObtenerAjustes.
                var consulta = @"SELECT * FROM vwAjustes WHERE IdAjuste = @IdAjuste";

                resultado = Sql.ObtenerDTDesdeQuery(idLicencia, consulta,
                    new Sql.Parametro("@IdAjuste", SqlDbType.Int, idAjuste));
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ajustes.cs"); }
            return resultado;
        }

        /// <summary>
        /// Changes the status of an adjustment.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="idUsuario">User ID.</param>
        /// <param name="idAjuste">Adjustment ID.</param>
        /// <param name="estatusAjuste">New status for the adjustment.</param>
        /// <returns>True if the status is successfully updated, otherwise false.</returns>
        public static bool CambiarEstatusAjuste(int idLicencia, int idUsuario, int idAjuste, int estatusAjuste)
        {
            try
            {
                // The status is passed as a raw int, so its allowed values and any transition
                // rules are enforced only by the procedure.
                Sql.EjecutarSP(idLicencia, "CambiarEstatusAjuste",
                    new Sql.Parametro("@IdAjuste", System.Data.SqlDbType.Int, idAjuste),
                    new Sql.Parametro("@IdEstatusAjuste", System.Data.SqlDbType.Int, estatusAjuste));
                return true;
            }
            catch (Exception ex)
            {
                // False means an exception was logged. True does not prove that a row with
                // idAjuste existed.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ajustes.cs");
                return false;
            }
        }

    }
}
