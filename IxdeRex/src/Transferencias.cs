/*
 * Wraps warehouse-transfer operations in the Sql helper: one procedure creates transfers, others
 * query them by id, by date range or between two warehouses, and the rest change status or cancel.
 * Each call passes idLicencia as the helper's first argument, and any exception is logged with
 * licence, user and this file's name instead of being thrown. Query methods start from an empty
 * DataTable and return it unchanged on failure, so an empty result may mean either no rows or an
 * error. Command methods report success as true or false.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class Transferencias
    {
        /// <summary>
        /// Returns whatever rows the AgregarTransferencia procedure produces; their shape comes
        /// from the procedure, and on failure the table is empty with no columns.
        /// </summary>
        public static DataTable AgregarTransferencia(int idLicencia, int idUsuario, int idAlmacenOrigen, int idAlmacenDestino, string estatus, string tipo)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTransferencia",
                    new Sql.Parametro("@IdAlmacenOrigen", SqlDbType.Int, idAlmacenOrigen),
                    new Sql.Parametro("@IdAlmacenDestino", SqlDbType.Int, idAlmacenDestino),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Estatus", SqlDbType.NVarChar, estatus),
                    new Sql.Parametro("@Tipo", SqlDbType.NVarChar, tipo)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Transferencias.cs");
            }

            return dt;
        }

        /// <summary>
        /// Reads one transfer from the vwTransferencias view by id; an empty table means either no
        /// such id or a logged error.
        /// </summary>
        public static DataTable ObtenerTransferencia(int idLicencia, int idUsuario, int idTransferencia)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, 
                    "SELECT * FROM vwTransferencias WHERE IdTransferencia = @IdTransferencia",
                    new Sql.Parametro("@IdTransferencia", SqlDbType.Int, idTransferencia)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Transferencias.cs");
            }

            return dt;
        }

        /// <summary>
        /// Returns every row of vwTransferencias with no filter.
        /// </summary>
        public static DataTable ObtenerTransferencias(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTransferencias");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Transferencias.cs");
            }

            return dt;
        }

        /// <summary>
        /// The dates arrive as strings but are bound as DateTime parameters, so they must be in a
        /// format the conversion accepts. A failure is logged and leaves the table empty.
        /// </summary>
        public static DataTable ObtenerTransferencias(int idLicencia, int idUsuario, string fechaIni, string fechaFin)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerTransferenciasEnRangoFechas",
                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Transferencias.cs");
            }

            return dt;
        }

        public static DataTable ObtenerTransferencias(int idLicencia, int idUsuario, string fechaIni, string fechaFin, int IdRol, int IdEmpresa)
        {
            DataTable dt = new DataTable();

            try
            {
                bool tienePermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                if (tienePermiso) IdEmpresa = 0;

                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerTransferenciasEnRangoFechas",
                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Transferencias.cs");
            }

            return dt;
        }

        /// <summary>
        /// Returns the procedure's rows rather than a bool, so callers judge existence from the
        /// table's contents. An empty table also results from a logged failure.
        /// </summary>
        public static DataTable ExisteTransferenciaEntreAlmacenes(int idLicencia, int idUsuario, int idAlmacenOrigen, int idAlmacenDestino, string estatus)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ExisteTransferenciaEntreAlmacenes",
                    new Sql.Parametro("@IdAlmacenOrigen", SqlDbType.Int, idAlmacenOrigen),
                    new Sql.Parametro("@IdAlmacenDestino", SqlDbType.Int, idAlmacenDestino),
                    new Sql.Parametro("@Estatus", SqlDbType.NVarChar, estatus)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Transferencias.cs");
            }

            return dt;
        }

        /// <summary>
        /// Sends the new status and the acting user to the procedure; true means only that no
        /// exception occurred, not which status transition took place.
        /// </summary>
        public static bool CambiarEstatusTransferencia(int idLicencia, int idUsuario, int idTransferencia, string estatus)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "CambiarEstatusTransferencia",
                    new Sql.Parametro("@IdTransferencia", SqlDbType.Int, idTransferencia),
                    new Sql.Parametro("@Estatus", SqlDbType.NVarChar, estatus),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Transferencias.cs");
                return false;
            }
        }

        /// <summary>
        /// Cancels through its own procedure rather than CambiarEstatusTransferencia; the acting
        /// user is passed along, and false means the call threw and was logged.
        /// </summary>
        public static bool CancelarTransferencia(int idLicencia, int idUsuario, int idTransferencia)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "CancelarTransferencia",
                    new Sql.Parametro("@IdTransferencia", SqlDbType.Int, idTransferencia),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Transferencias.cs");
                return false;
            }
        }
    }
}
