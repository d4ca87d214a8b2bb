/*
 * Wraps the database calls for the lines of a global transfer. There are three ways to add a line,
 * calls that record a later stage or change a quantity, unit keys, notes or accounting links by
 * line id, and queries that read lines back as DataTables. Every method passes its license id to
 * the Sql helper first and logs failures under this file's name together with the caller's user
 * id. The accounting link methods and the pending-lines query share state through the
 * IdDetalleDocumentoCONTPAQEntrada and IdDetalleDocumentoCONTPAQSalida columns: storing a non-zero
 * id removes the line from that side of the pending list. Cancelling a line or rewriting its notes
 * also changes which lines the list queries return.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace IxdeRex
{
    /// <summary>
    /// This class holds static data-access helpers for transfer lines. Every method catches its own
    /// exceptions and reports them through Sql.RegistrarError, so failures reach callers only as
    /// false, 0 or an empty table, never as exceptions.
    /// </summary>
    public static class DetalleTransferenciasGlobales
    {
        #region Write

        /// <summary>
        /// This adds a line and reports success as true when the procedure returns at least one
        /// row. The entry does not decide success. The nullable user and timestamp parameters carry
        /// the state of each stage; a null value means that stage has not happened yet.
        /// </summary>
        public static bool AgregarDetalleTransferenciaGlobal(int idLicencia, int idUsuario, int IdTransferenciaGlobal, int IdProducto,
            decimal CantidadRequisitada, decimal CantidadSurtida, decimal CantidadRecibida, int? IdUsuarioRequisita,
            DateTime? FechaHoraRequisitado, int? IdUsuarioSurte,
            DateTime? FechaHoraSurtido, int? IdUsuarioRecibe,
            DateTime? FechaHoraRecibido, int? IdUsuarioCancela,
            DateTime? FechaHoraCancelado, string Observaciones)
        {
            // The parameter array is built inside the try as well as the call, so a failure at
            // either point is logged and reported as false.
            try
            {
                var dt = new DataTable();
                // These fourteen parameters match, name for name and in order, those sent by
                // AgregarDetalleTransferenciaGlobalRetId and
                // AgregarDetalleTransferenciaGlobalRetDT. A change to the procedure's parameters
                // must be copied into all three. The caller's idUsuario is not sent to the
                // procedure; it is used only if an error is logged.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarDetalleTransferenciaGlobal", new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal),
                                                               new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                                                               new Sql.Parametro("@CantidadRequisitada", SqlDbType.Decimal, CantidadRequisitada),
                                                               new Sql.Parametro("@CantidadSurtida", SqlDbType.Decimal, CantidadSurtida),
                                                               new Sql.Parametro("@CantidadRecibida", SqlDbType.Decimal, CantidadRecibida),
                                                               new Sql.Parametro("@IdUsuarioRequisita", SqlDbType.Int, IdUsuarioRequisita),
                                                               new Sql.Parametro("@FechaHoraRequisitado", SqlDbType.DateTime, FechaHoraRequisitado),
                                                               new Sql.Parametro("@IdUsuarioSurte", SqlDbType.Int, IdUsuarioSurte),
                                                               new Sql.Parametro("@FechaHoraSurtido", SqlDbType.DateTime, FechaHoraSurtido),
                                                               new Sql.Parametro("@IdUsuarioRecibe", SqlDbType.Int, IdUsuarioRecibe),
                                                               new Sql.Parametro("@FechaHoraRecibido", SqlDbType.DateTime, FechaHoraRecibido),
                                                               new Sql.Parametro("@IdUsuarioCancela", SqlDbType.Int, IdUsuarioCancela),
                                                               new Sql.Parametro("@FechaHoraCancelado", SqlDbType.DateTime, FechaHoraCancelado),
                                                               new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones)});

                // If the procedure runs but returns no rows, the result is false, the same as when
                // an exception is thrown.
                if (dt.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // ex.Message gives the short text and ex.ToString() adds the exception type and
                // stack trace, so the log keeps both a summary and the full detail.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// This version of the add returns the new line id, or 0 when the procedure fails or
        /// returns no rows. Callers must treat 0 as "not created".
        /// </summary>
        public static int AgregarDetalleTransferenciaGlobalRetId(int idLicencia, int idUsuario, int IdTransferenciaGlobal, int IdProducto,
           decimal CantidadRequisitada, decimal CantidadSurtida, decimal CantidadRecibida, int? IdUsuarioRequisita,
           DateTime? FechaHoraRequisitado, int? IdUsuarioSurte,
           DateTime? FechaHoraSurtido, int? IdUsuarioRecibe,
           DateTime? FechaHoraRecibido, int? IdUsuarioCancela,
           DateTime? FechaHoraCancelado, string Observaciones)
        {
            // Declared before the try so the single return at the end has a value on every path.
            // The id stays 0 unless a row is actually read.
            var dt = new DataTable();
            int IdDetalleTransferenciaGlobal = 0;
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarDetalleTransferenciaGlobal", new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal),
                                                               new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                                                               new Sql.Parametro("@CantidadRequisitada", SqlDbType.Decimal, CantidadRequisitada),
                                                               new Sql.Parametro("@CantidadSurtida", SqlDbType.Decimal, CantidadSurtida),
                                                               new Sql.Parametro("@CantidadRecibida", SqlDbType.Decimal, CantidadRecibida),
                                                               new Sql.Parametro("@IdUsuarioRequisita", SqlDbType.Int, IdUsuarioRequisita),
                                                               new Sql.Parametro("@FechaHoraRequisitado", SqlDbType.DateTime, FechaHoraRequisitado),
                                                               new Sql.Parametro("@IdUsuarioSurte", SqlDbType.Int, IdUsuarioSurte),
                                                               new Sql.Parametro("@FechaHoraSurtido", SqlDbType.DateTime, FechaHoraSurtido),
                                                               new Sql.Parametro("@IdUsuarioRecibe", SqlDbType.Int, IdUsuarioRecibe),
                                                               new Sql.Parametro("@FechaHoraRecibido", SqlDbType.DateTime, FechaHoraRecibido),
                                                               new Sql.Parametro("@IdUsuarioCancela", SqlDbType.Int, IdUsuarioCancela),
                                                               new Sql.Parametro("@FechaHoraCancelado", SqlDbType.DateTime, FechaHoraCancelado),
                                                               new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones)});

                // Only the first row is read and any further rows are ignored. For example, if the
                // procedure returns one row with IdDetalleTransferenciaGlobal = 57, the method
                // returns 57. If that column is missing, the DataRow indexer throws, and if it
                // holds DBNull, Convert.ToInt32 throws. Both cases are caught below and the result
                // stays 0.
                if (dt.Rows.Count > 0)
                    IdDetalleTransferenciaGlobal = Convert.ToInt32(dt.Rows[0]["IdDetalleTransferenciaGlobal"]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
            }
            // Reached after a logged failure as well, and then it returns the 0 set before the
            // try.
            return IdDetalleTransferenciaGlobal;
        }

        /// <summary>
        /// This version returns the procedure's raw result table. On failure it returns an empty
        /// DataTable with no columns, so callers should check the row count before reading columns.
        /// </summary>
        public static DataTable AgregarDetalleTransferenciaGlobalRetDT(int idLicencia, int idUsuario, int IdTransferenciaGlobal, int IdProducto,
          decimal CantidadRequisitada, decimal CantidadSurtida, decimal CantidadRecibida, int? IdUsuarioRequisita,
          DateTime? FechaHoraRequisitado, int? IdUsuarioSurte,
          DateTime? FechaHoraSurtido, int? IdUsuarioRecibe,
          DateTime? FechaHoraRecibido, int? IdUsuarioCancela,
          DateTime? FechaHoraCancelado, string Observaciones)
        {
            var dt = new DataTable();
            try
            {
                // No row check is made here. A call that runs and selects no rows and a call that
                // throws both come back as a table with no rows, so the row count alone cannot
                // tell the two apart.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarDetalleTransferenciaGlobal", new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal),
                                                               new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                                                               new Sql.Parametro("@CantidadRequisitada", SqlDbType.Decimal, CantidadRequisitada),
                                                               new Sql.Parametro("@CantidadSurtida", SqlDbType.Decimal, CantidadSurtida),
                                                               new Sql.Parametro("@CantidadRecibida", SqlDbType.Decimal, CantidadRecibida),
                                                               new Sql.Parametro("@IdUsuarioRequisita", SqlDbType.Int, IdUsuarioRequisita),
                                                               new Sql.Parametro("@FechaHoraRequisitado", SqlDbType.DateTime, FechaHoraRequisitado),
                                                               new Sql.Parametro("@IdUsuarioSurte", SqlDbType.Int, IdUsuarioSurte),
                                                               new Sql.Parametro("@FechaHoraSurtido", SqlDbType.DateTime, FechaHoraSurtido),
                                                               new Sql.Parametro("@IdUsuarioRecibe", SqlDbType.Int, IdUsuarioRecibe),
                                                               new Sql.Parametro("@FechaHoraRecibido", SqlDbType.DateTime, FechaHoraRecibido),
                                                               new Sql.Parametro("@IdUsuarioCancela", SqlDbType.Int, IdUsuarioCancela),
                                                               new Sql.Parametro("@FechaHoraCancelado", SqlDbType.DateTime, FechaHoraCancelado),
                                                               new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones)});
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
            }
            // On failure dt is still the table created before the try, not null, so callers can
            // read dt.Rows without a null check.
            return dt;
        }

        /// <summary>
        /// This method returns true once the procedure completes. The returned table is not
        /// inspected, so a run that changes no row still counts as success.
        /// </summary>
        public static bool RequisitarDetalleTransferenciaGlobal(int idLicencia, int idUsuario, int IdDetalleTransferenciaGlobal, decimal CantidadRequisitada,
                                                                   int IdUsuarioRequisita, DateTime FechaHoraRequisitado)
        {
            var dt = new DataTable();
            try
            {
                // The requisition stage gets its own acting-user parameter, separate from
                // idUsuario, so the user recorded for the stage and the user recorded in an error
                // log can differ.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "RequisitarDetalleTransferenciaGlobal", new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdDetalleTransferenciaGlobal", SqlDbType.Int, IdDetalleTransferenciaGlobal),
                                                               new Sql.Parametro("@CantidadRequisitada", SqlDbType.Decimal, CantidadRequisitada),
                                                               new Sql.Parametro("@IdUsuarioRequisita", SqlDbType.Int, IdUsuarioRequisita),
                                                               new Sql.Parametro("@FechaHoraRequisitado", SqlDbType.DateTime, FechaHoraRequisitado)});
                // Reached as soon as the call returns, whatever rows it produced.
                return true;
            }
            catch (Exception ex)
            {
                // idUsuario here is the caller, not IdUsuarioRequisita, so a logged error is
                // attributed to whoever made the call.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// This records the filled quantity with EjecutarSP. The result is true unless an exception
        /// is thrown, whether or not any row was affected.
        /// </summary>
        public static bool SurtirDetalleTransferenciaGlobal(int idLicencia, int idUsuario, int IdDetalleTransferenciaGlobal, decimal CantidadSurtida,
                                                                   int IdUsuarioSurte, DateTime FechaHoraSurtido)
        {
            var dt = new DataTable();
            try
            {
                // This goes through EjecutarSP rather than ObtenerDTDesdeSP, so no result set is
                // collected. Besides the line id, the procedure receives only the filled quantity
                // and the filling user and time.
                Sql.EjecutarSP(idLicencia, "SurtirDetalleTransferenciaGlobal", new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdDetalleTransferenciaGlobal", SqlDbType.Int, IdDetalleTransferenciaGlobal),
                                                               new Sql.Parametro("@CantidadSurtida", SqlDbType.Decimal, CantidadSurtida),
                                                               new Sql.Parametro("@IdUsuarioSurte", SqlDbType.Int, IdUsuarioSurte),
                                                               new Sql.Parametro("@FechaHoraSurtido", SqlDbType.DateTime, FechaHoraSurtido)});
                // A line id that matches no row is still reported as true unless the procedure
                // itself raises an error.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// This records the received quantity. Success means only that no exception was thrown.
        /// </summary>
        public static bool RecibirDetalleTransferenciaGlobal(int idLicencia, int idUsuario, int IdDetalleTransferenciaGlobal, decimal CantidadRecibida,
                                                                   int IdUsuarioRecibe, DateTime FechaHoraRecibido)
        {
            var dt = new DataTable();
            try
            {
                // This mirrors SurtirDetalleTransferenciaGlobal with the receipt fields. The
                // filled quantity is not sent; the gap between the two is reported later by the
                // list query as DiferenciaRecibidoSurtido, computed as CantidadRecibida -
                // CantidadSurtida.
                Sql.EjecutarSP(idLicencia, "RecibirDetalleTransferenciaGlobal", new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdDetalleTransferenciaGlobal", SqlDbType.Int, IdDetalleTransferenciaGlobal),
                                                               new Sql.Parametro("@CantidadRecibida", SqlDbType.Decimal, CantidadRecibida),
                                                               new Sql.Parametro("@IdUsuarioRecibe", SqlDbType.Int, IdUsuarioRecibe),
                                                               new Sql.Parametro("@FechaHoraRecibido", SqlDbType.DateTime, FechaHoraRecibido)});
                // The receipt time is the DateTime the caller passed in, not a value taken from
                // the database clock here.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// Sends one quantity with a status id and the caller's own user id. Which stored quantity
        /// the procedure changes is not chosen here; the status id is passed through for the
        /// procedure to use. Unlike the stage methods, no separate acting user or timestamp is
        /// passed. Like the other EjecutarSP calls, true means only that the call did not throw.
        /// </summary>
        public static bool ModificarCantidadDetalleTransferenciaGlobal(int idLicencia, int idUsuario, int IdDetalleTransferenciaGlobal,
            decimal Cantidad, int IdEstatusTransferenciaGlobal)
        {
            var dt = new DataTable();
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarCantidadDetalleTransferenciaGlobal", new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdDetalleTransferenciaGlobal", SqlDbType.Int, IdDetalleTransferenciaGlobal),
                                                               new Sql.Parametro("@IdEstatusTransferenciaGlobal", SqlDbType.Int, IdEstatusTransferenciaGlobal),
                                                               new Sql.Parametro("@Cantidad", SqlDbType.Decimal, Cantidad),
                                                               new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)});
                // True whenever EjecutarSP returns, so a line id that matches no row counts as
                // success unless the procedure raises an error.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// This marks a line cancelled by user and time. Cancelled lines are left out of every read
        /// query here that filters on FechaHoraCancelado IS NULL.
        /// </summary>
        public static bool CancelarDetalleTransferenciaGlobal(int idLicencia, int idUsuario, int IdDetalleTransferenciaGlobal,
                                                                 int IdUsuarioCancela, DateTime FechaHoraCancelado)
        {
            var dt = new DataTable();
            try
            {
                // Only the cancelling user and time are sent. ObtenerDetalleTransferenciaGlobal
                // has no FechaHoraCancelado test, so a cancelled line can still be read by its id.
                // The query text of ObtenerDetalleTransferenciaGlobalNoEnviados has no such test
                // of its own either.
                Sql.EjecutarSP(idLicencia, "CancelarDetalleTransferenciaGlobal", new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdDetalleTransferenciaGlobal", SqlDbType.Int, IdDetalleTransferenciaGlobal),
                                                               new Sql.Parametro("@IdUsuarioCancela", SqlDbType.Int, IdUsuarioCancela),
                                                               new Sql.Parametro("@FechaHoraCancelado", SqlDbType.DateTime, FechaHoraCancelado)});
                // Returned without checking here whether the line was already cancelled or already
                // linked to accounting documents.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// This stores the unit keys and the base-unit quantities for all three stages in one call.
        /// The result of the call is not used, and success means only that no exception was thrown.
        /// </summary>
        public static bool ActualizarUnidadesMedidaDetalleTransferenciaGlobal(int idLicencia, int idUsuario, int IdDetalleTransferenciaGlobal, string ClaveUnidad,
            string ClaveUnidadBase, decimal CantidadBaseRequisitada, decimal CantidadBaseSurtida, decimal CantidadBaseRecibida)
        {
            try
            {
                var dt = new DataTable();
                // The unit key stored here feeds the list query, which joins UnidadesMedida on
                // ClaveUnidad and the company to pick NumeroDecimales. A key with no match for
                // that company falls back to the company's decimals and then to 2. All three base
                // quantities are sent on every call, so the caller supplies values even for stages
                // that may not have happened yet.
                Sql.ObtenerDTDesdeSP(idLicencia, "ActualizarUnidadesMedidaDetalleTransferenciaGlobal", new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdDetalleTransferenciaGlobal", SqlDbType.Int, IdDetalleTransferenciaGlobal),
                                                               new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                               new Sql.Parametro("@ClaveUnidad", SqlDbType.NVarChar, ClaveUnidad),
                                                               new Sql.Parametro("@ClaveUnidadBase", SqlDbType.NVarChar, ClaveUnidadBase),
                                                               new Sql.Parametro("@CantidadBaseRequisitada", SqlDbType.Decimal, CantidadBaseRequisitada),
                                                               new Sql.Parametro("@CantidadBaseSurtida", SqlDbType.Decimal, CantidadBaseSurtida),
                                                               new Sql.Parametro("@CantidadBaseRecibida", SqlDbType.Decimal, CantidadBaseRecibida)});
                // The table that ObtenerDTDesdeSP returns is discarded; only an exception changes
                // the result.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// This replaces the line's notes. The notes also drive filtering: the list queries match
        /// the "Lote:", "Serie:" and "Pedimento:" prefixes, and the layer query excludes empty or
        /// NULL notes.
        /// </summary>
        public static bool ActualizarObservacionesDetalleTransferenciaGlobal(int idLicencia, int idUsuario, int IdDetalleTransferenciaGlobal, string Observaciones)
        {
            try
            {
                var dt = new DataTable();
                // The new text decides list membership. For example, changing a note from
                // "Revisado" to "Lote: A1" hides the line from
                // ObtenerDetalleTransferenciasGlobalesPorIdTransferenciaGlobal when layers are
                // excluded. Setting a note to an empty string drops the line from
                // ObtenerDetallesTransferenciaGlobalConCapasPorIdProducto.
                Sql.ObtenerDTDesdeSP(idLicencia, "ActualizarObservacionesDetalleTransferenciaGlobal", new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdDetalleTransferenciaGlobal", SqlDbType.Int, IdDetalleTransferenciaGlobal),
                                                               new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                               new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones)});
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// This links the line to its entry document line in the accounting system. A non-zero id
        /// makes ObtenerDetalleTransferenciaGlobalNoEnviados stop treating the line as pending on
        /// the entry side.
        /// </summary>
        public static bool ActualizarCONTPAQEntrada(int idLicencia, int idUsuario, int IdDetalleTransferenciaGlobal, int IdDetalleDocumentoCONTPAQEntrada)
        {
            try
            {
                var dt = new DataTable();
                // Example: take a header with IdDocumentoCONTPAQEntrada = 80 and
                // EnviadoACONTPAQiEntrada = 1. A line whose IdDetalleDocumentoCONTPAQEntrada is 0
                // is listed as pending. After this call stores 312, it is no longer pending on the
                // entry side. Storing 0 would make it pending again while those header values
                // hold.
                Sql.EjecutarSP(idLicencia, "ActualizarCONTPAQEntradaDetalleTransferenciasGlobales", new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdDetalleTransferenciaGlobal", SqlDbType.Int, IdDetalleTransferenciaGlobal),
                                                               new Sql.Parametro("@IdDetalleDocumentoCONTPAQEntrada", SqlDbType.Int, IdDetalleDocumentoCONTPAQEntrada),
                                                               new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)});
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// This links the line to its exit document line. A non-zero id makes the line stop
        /// counting as pending on the exit side.
        /// </summary>
        public static bool ActualizarCONTPAQSalida(int idLicencia, int idUsuario, int IdDetalleTransferenciaGlobal, int IdDetalleDocumentoCONTPAQSalida)
        {
            try
            {
                var dt = new DataTable();
                // The exit side works the same way against the header's IdDocumentoCONTPAQSalida
                // and EnviadoACONTPAQi. A line linked on only one side can still be listed as
                // pending for the other side.
                Sql.EjecutarSP(idLicencia, "ActualizarCONTPAQSalidaDetalleTransferenciasGlobales", new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdDetalleTransferenciaGlobal", SqlDbType.Int, IdDetalleTransferenciaGlobal),
                                                               new Sql.Parametro("@IdDetalleDocumentoCONTPAQSalida", SqlDbType.Int, IdDetalleDocumentoCONTPAQSalida),
                                                               new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)});
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
                return false;
            }
        }

        #endregion

        #region Read

        /// <summary>
        /// This reads one line with product stock-control and category fields. The LEFT JOIN keeps
        /// the line even when no product row matches; in that case the product columns are DBNull.
        /// On failure the result is an empty table.
        /// </summary>
        public static DataTable ObtenerDetalleTransferenciaGlobal(int idLicencia, int idUsuario, int IdDetalleTransferenciaGlobal)
        {
            var dt = new DataTable();
            try
            {
                // The filter is on the line id alone, with no FechaHoraCancelado test, so
                // cancelled lines are returned too. Callers reading Rows[0] need a row-count
                // check, because an unknown id and a failed query both give no rows.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT VW.*, P.ControlExistencia, P.IdProductoCONTPAQi, P.IdTipoCategoriaProducto FROM vwDetalleTransferenciasGlobales VW 
                         LEFT JOIN vwProductos P ON  VW.IdProducto = P.IdProducto
                         WHERE VW.IdDetalleTransferenciaGlobal = @IdDetalleTransferenciaGlobal ",
                                       new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdDetalleTransferenciaGlobal", SqlDbType.Int, IdDetalleTransferenciaGlobal)});
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
            }
            return dt;
        }        

        /// <summary>
        /// This lists a product's lines in one transfer together with the serial, lot and customs
        /// numbers of their layers. A line with several layer movements appears once per movement.
        /// </summary>
        public static DataTable ObtenerDetallesTransferenciaGlobalConCapasPorIdProducto(int idLicencia, int idUsuario, int iProducto, int idTransferenciaGlobal )
        {
            // Example: a line with CantidadSurtida 5 drawn from two layers comes back as two rows,
            // each showing 5. Summing CantidadSurtida over this result therefore gives 10, so line
            // quantities must be totalled once per IdDetalleTransferenciaGlobal, not once per row.
            var dt = new DataTable();
            try
            {
                // The INNER JOIN to ProductosCapas follows a LEFT JOIN to MovtosProductosCapas, so
                // lines with no matching layer movement are dropped from the result. Only exit
                // movements ('S') of document type 13 that point at this line and this transfer
                // are matched.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,   @"SELECT DTG.*, NumeroSerie, NumeroLote, NumeroPedimento
                        FROM vwDetalleTransferenciasGlobales DTG
                             LEFT JOIN MovtosProductosCapas MPC ON MPC.IdReferenciaDetalleDocumento = DTG.IdDetalleTransferenciaGlobal AND MPC.TipoMovto = 'S' AND MPC.IdReferenciaDocumento = DTG.IdTransferenciaGlobal AND IdTipoDocumento = 13
	                         INNER JOIN ProductosCapas PC ON PC.IdProductoCapa = MPC.IdProductoCapa
                        WHERE DTG.IdProducto = @IdProducto 
                              AND IdTransferenciaGlobal = @IdTransferenciaGlobal 
                              AND FechaHoraCancelado IS NULL
                              AND Observaciones <> ''"
                             , new Sql.Parametro[] {                                                             
                                 new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, idTransferenciaGlobal),
                                 new Sql.Parametro("@IdProducto", SqlDbType.Int, iProducto)});
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
            }
            // Returned even after a failure, as the empty table created before the try.
            return dt;
        }

        /// <summary>
        /// This lists the lines of a transfer that are not cancelled. IncluirDetallesConCapas
        /// chooses whether lines with layer-related notes are included.
        /// </summary>
        public static DataTable ObtenerDetalleTransferenciasGlobalesPorIdTransferenciaGlobal(int idLicencia, int idUsuario, int IdTransferenciaGlobal, bool IncluirDetallesConCapas)
        {
            // Created before the try so a failure in either branch still returns a table rather
            // than null.
            var dt = new DataTable();
            try
            {
                // The two queries are the same except for the final filter. When layers are
                // excluded, lines whose notes start with "Lote:", "Serie:" or "Pedimento:" are
                // left out. Column changes must be made in both branches to keep the result shape
                // the same.
                if (IncluirDetallesConCapas == false)
                {
                    // Company data is reached through the header's origin warehouse, so
                    // NumeroDecimales follows the origin company. It takes the unit's decimals for
                    // that company first, then the company's, then 2. Example: a unit with no
                    // UnidadesMedida row for that company and a company value of 3 gives 3; a
                    // header whose origin warehouse has no company gives 2. ISNULL around
                    // Observaciones keeps lines with NULL notes, because NOT LIKE on NULL is
                    // unknown and would drop them.
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
						dtg.IdDetalleTransferenciaGlobal,
						dtg.IdTransferenciaGlobal,
						dtg.IdProducto,
						dtg.CantidadRequisitada,
						dtg.CantidadSurtida,
						dtg.CantidadRecibida,
						dtg.CantidadSurtida - dtg.CantidadRequisitada AS DiferenciaSurtidoRequisitado,
						dtg.CantidadRecibida - dtg.CantidadSurtida AS DiferenciaRecibidoSurtido,
						dtg.CantidadBaseRequisitada,
						dtg.CantidadBaseSurtida,
						dtg.CantidadBaseRecibida,
						dtg.Observaciones,
						dtg.ClaveUnidad,
						dtg.ClaveUnidadBase,
						dtg.IdUsuarioRequisita,
						dtg.FechaHoraRequisitado,
						dtg.IdUsuarioSurte,
						dtg.FechaHoraSurtido,
						dtg.IdUsuarioRecibe,
						dtg.FechaHoraRecibido,
						dtg.IdUsuarioCancela,
						dtg.FechaHoraCancelado,
						tg.TotalRecibido,
						tg.TotalRequisitado,
						tg.TotalSurtido,
						tg.IdAlmacenista,
						tg.IdAlmacenDestino,
						tg.IdAlmacenOrigen,
						pro.CodigoProducto,
						pro.NumeroProducto,
						pro.Descripcion,
						pro.Producto,
						ureq.Usuario AS UsuarioRequisita,
						usur.Usuario AS UsuarioSurte,
						urec.Usuario AS UsuarioRecibe,
						ucan.Usuario AS UsuarioCancela,
						dtg.Enviando,
						dtg.IdDetalleDocumentoCONTPAQEntrada,
						dtg.FechaHoraEnviadoACONTPAQEntrada,
						dtg.IdDetalleDocumentoCONTPAQSalida,
						dtg.FechaHoraEnviadoACONTPAQSalida, 
						P.ControlExistencia,
						ISNULL(ISNULL(U.NumeroDecimales, E.NumeroDecimales), 2) NumeroDecimales,
						E.NumeroDecimales NumeroDecimalesEmpresa
						FROM DetalleTransferenciasGlobales dtg
						LEFT JOIN TransferenciasGlobales tg ON dtg.IdTransferenciaGlobal = tg.IdTransferenciaGlobal
						LEFT JOIN dbo.Almacenes AS alm WITH (NOLOCK) ON tg.IdAlmacenOrigen = alm.IdAlmacen 
						LEFT JOIN Empresas E WITH (NOLOCK) ON E.idempresa = alm.IdEmpresa
						LEFT JOIN Productos pro ON dtg.IdProducto = pro.IdProducto
						LEFT JOIN Usuarios ureq ON dtg.IdUsuarioRequisita = ureq.IdUsuario
						LEFT JOIN Usuarios usur ON dtg.IdUsuarioSurte = usur.IdUsuario
						LEFT JOIN Usuarios urec ON dtg.IdUsuarioRecibe = urec.IdUsuario
						LEFT JOIN Usuarios ucan ON dtg.IdUsuarioCancela = ucan.IdUsuario 
                        LEFT JOIN Productos P ON  pro.IdProducto = P.IdProducto
						LEFT JOIN UnidadesMedida U WITH (NOLOCK) ON U.ClaveUnidad = dtg.ClaveUnidad AND E.IdEmpresa = U.IdEmpresa
                        WHERE dtg.IdTransferenciaGlobal = @IdTransferenciaGlobal AND dtg.FechaHoraCancelado IS NULL 
                        AND ISNULL(dtg.Observaciones, '') NOT LIKE('Lote:%') 
                        AND ISNULL(dtg.Observaciones, '') NOT LIKE('Serie:%') 
                        AND ISNULL(dtg.Observaciones, '') NOT LIKE('Pedimento:%')",
                                   new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal)});
                }
                else
                {
                    // The difference columns are signed. Requisitioned 10, filled 8 and received 7
                    // give DiferenciaSurtidoRequisitado = -2 and DiferenciaRecibidoSurtido = -1.
                    // The user-name columns come from LEFT JOINs, so each stays NULL until that
                    // stage's user id is set. This branch does not test the notes at all, so it
                    // returns lines with layer prefixes and lines with NULL notes alike.
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
						dtg.IdDetalleTransferenciaGlobal,
						dtg.IdTransferenciaGlobal,
						dtg.IdProducto,
						dtg.CantidadRequisitada,
						dtg.CantidadSurtida,
						dtg.CantidadRecibida,
						dtg.CantidadSurtida - dtg.CantidadRequisitada AS DiferenciaSurtidoRequisitado,
						dtg.CantidadRecibida - dtg.CantidadSurtida AS DiferenciaRecibidoSurtido,
						dtg.CantidadBaseRequisitada,
						dtg.CantidadBaseSurtida,
						dtg.CantidadBaseRecibida,
						dtg.Observaciones,
						dtg.ClaveUnidad,
						dtg.ClaveUnidadBase,
						dtg.IdUsuarioRequisita,
						dtg.FechaHoraRequisitado,
						dtg.IdUsuarioSurte,
						dtg.FechaHoraSurtido,
						dtg.IdUsuarioRecibe,
						dtg.FechaHoraRecibido,
						dtg.IdUsuarioCancela,
						dtg.FechaHoraCancelado,
						tg.TotalRecibido,
						tg.TotalRequisitado,
						tg.TotalSurtido,
						tg.IdAlmacenista,
						tg.IdAlmacenDestino,
						tg.IdAlmacenOrigen,
						pro.CodigoProducto,
						pro.NumeroProducto,
						pro.Descripcion,
						pro.Producto,
						ureq.Usuario AS UsuarioRequisita,
						usur.Usuario AS UsuarioSurte,
						urec.Usuario AS UsuarioRecibe,
						ucan.Usuario AS UsuarioCancela,
						dtg.Enviando,
						dtg.IdDetalleDocumentoCONTPAQEntrada,
						dtg.FechaHoraEnviadoACONTPAQEntrada,
						dtg.IdDetalleDocumentoCONTPAQSalida,
						dtg.FechaHoraEnviadoACONTPAQSalida, 
						P.ControlExistencia,
						ISNULL(ISNULL(U.NumeroDecimales, E.NumeroDecimales), 2) NumeroDecimales,
						E.NumeroDecimales NumeroDecimalesEmpresa
						FROM DetalleTransferenciasGlobales dtg
						LEFT JOIN TransferenciasGlobales tg ON dtg.IdTransferenciaGlobal = tg.IdTransferenciaGlobal
						LEFT JOIN dbo.Almacenes AS alm WITH (NOLOCK) ON tg.IdAlmacenOrigen = alm.IdAlmacen 
						LEFT JOIN Empresas E WITH (NOLOCK) ON E.idempresa = alm.IdEmpresa
						LEFT JOIN Productos pro ON dtg.IdProducto = pro.IdProducto
						LEFT JOIN Usuarios ureq ON dtg.IdUsuarioRequisita = ureq.IdUsuario
						LEFT JOIN Usuarios usur ON dtg.IdUsuarioSurte = usur.IdUsuario
						LEFT JOIN Usuarios urec ON dtg.IdUsuarioRecibe = urec.IdUsuario
						LEFT JOIN Usuarios ucan ON dtg.IdUsuarioCancela = ucan.IdUsuario 
                        LEFT JOIN Productos P ON  pro.IdProducto = P.IdProducto
						LEFT JOIN UnidadesMedida U WITH (NOLOCK) ON U.ClaveUnidad = dtg.ClaveUnidad AND E.IdEmpresa = U.IdEmpresa
                        WHERE dtg.IdTransferenciaGlobal = @IdTransferenciaGlobal AND dtg.FechaHoraCancelado IS NULL",
                                   new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal)});
                }
            }
            catch (Exception ex)
            {
                // Logged with the same file tag as the write methods, so a failed list read is
                // told apart from a failed write only by the exception text.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
            }
            // Both branches fall through to this return. After a failure it is the empty table
            // from before the try, which has neither rows nor any of the listed columns.
            return dt;
        }        

        /// <summary>
        /// This lists lines for sending to the accounting system, filtered by the creation date of
        /// the header, status, company and optionally one line. The rows are ordered by transfer
        /// and then by line, so lines of the same transfer come together.
        /// </summary>
        public static DataTable ObtenerDetalleTransferenciaGlobalNoEnviados(int idLicencia, int idUsuario, int IdDetalleTransferenciaGlobal,
            DateTime FechaIni, DateTime FechaFin,
            string EstatusTransferenciaGlobal, int IdEmpresa, bool IncluirEnviados)
        {
            // BETWEEN includes both ends, and only the stored date is truncated, not the
            // parameters. If @FechaIni carries a time, for example 09:00 on the first day, rows
            // from that day compare as midnight, which is earlier than 09:00, so they are
            // excluded. The other optional filters use a CASE that compares a column with itself:
            // '' for status, 0 for line and 0 for company each mean "any". A row whose column is
            // NULL still fails its own comparison.
            var dt = new DataTable();
            // A line is pending on the exit side when the header's IdDocumentoCONTPAQSalida is
            // non-zero, EnviadoACONTPAQi is 1 and the line's IdDetalleDocumentoCONTPAQSalida is 0.
            // The entry side works the same way with its own columns. For example, a header with
            // IdDocumentoCONTPAQSalida = 120 and EnviadoACONTPAQi = 1 lists its unlinked lines.
            // Lines of headers not yet sent on either side appear only when @IncluirEnviados is 1
            // and the line is already linked on some side.
            try
            {
                // Date filter: FechaHoraAlta is cut to its date with style 112 (yyyymmdd) and cast
                // back, so the time of day is dropped. A row created on the last day at 18:30
                // still matches when @FechaFin is that day at 00:00, because both sides compare as
                // midnight.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT dt.*, vt.FechaHoraAlta, vt.NombreEmpresa, vt.EstatusTransferenciaGlobal, vt.IdDocumentoCONTPAQSalida, vt.EnviadoACONTPAQi, 
                            vt.IdDocumentoCONTPAQEntrada, vt.EnviadoACONTPAQiEntrada, vt.Serie, vt.Folio, vt.SerieEntrada, vt.FolioEntrada
                        FROM vwDetalleTransferenciasGlobales dt INNER JOIN vwTransferenciasGlobales vt ON vt.IdTransferenciaGlobal = dt.IdTransferenciaGlobal	
                        WHERE CAST(CONVERT(nvarchar(10), vt.FechaHoraAlta, 112) as datetime) between @FechaIni and @FechaFin			
	                        and vt.EstatusTransferenciaGlobal = (case @EstatusTransferenciaGlobal when '' then vt.EstatusTransferenciaGlobal else @EstatusTransferenciaGlobal end)
	                        and ((vt.IdDocumentoCONTPAQSalida <> 0 and vt.EnviadoACONTPAQi = 1 and dt.IdDetalleDocumentoCONTPAQSalida = 0) 
	                        OR (vt.IdDocumentoCONTPAQEntrada <> 0 and vt.EnviadoACONTPAQiEntrada = 1 and dt.IdDetalleDocumentoCONTPAQEntrada = 0)
                            OR (@IncluirEnviados = 1 and (dt.IdDetalleDocumentoCONTPAQEntrada <> 0 OR dt.IdDetalleDocumentoCONTPAQSalida <> 0)))
	                        and dt.IdDetalleTransferenciaGlobal = (case @IdDetalleTransferenciaGlobal when 0 then dt.IdDetalleTransferenciaGlobal else @IdDetalleTransferenciaGlobal end)
	                        AND IdEmpresa = CASE WHEN @IdEmpresa = 0 THEN IdEmpresa ELSE @IdEmpresa END
                        ORDER BY dt.IdTransferenciaGlobal, dt.IdDetalleTransferenciaGlobal",
                                            new Sql.Parametro[] {
                                                                    new Sql.Parametro("@IdDetalleTransferenciaGlobal", SqlDbType.Int, IdDetalleTransferenciaGlobal),
                                                                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                                                                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                                                                    new Sql.Parametro("@EstatusTransferenciaGlobal", SqlDbType.NVarChar, EstatusTransferenciaGlobal),
                                                                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                                    new Sql.Parametro("@IncluirEnviados", SqlDbType.Bit, IncluirEnviados)});
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
            }
            // Returned after a failure too. Rows arrive sorted by transfer, so callers grouping by
            // transfer can rely on lines of one transfer being adjacent.
            return dt;
        }

        /// <summary>
        /// This sets or clears the line's Enviando flag. Returning true means only that no
        /// exception was thrown, so it does not confirm that the flag changed.
        /// </summary>
        public static bool MarcarDetalleTransferenciaGlobalEnviando(int idLicencia, int idUsuario, 
            int idDetalleTransferenciaGlobal, bool Enviando)
        {
            try
            {
                // The flag is written here, but no query in this class filters on it. A line
                // marked Enviando is still listed by ObtenerDetalleTransferenciaGlobalNoEnviados,
                // and only ObtenerDetalleTransferenciasGlobalesPorIdTransferenciaGlobal names the
                // column, returning it as dtg.Enviando.
                Sql.EjecutarSP(idLicencia, "MarcarDetalleTransferenciaGlobalEnviando", new Sql.Parametro[] {
                                                               new Sql.Parametro("@IdDetalleTransferenciaGlobal", SqlDbType.Int, idDetalleTransferenciaGlobal),
                                                               new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                               new Sql.Parametro("@Enviando", SqlDbType.Bit, Enviando)});
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleTransferenciasGlobales.cs");
                return false;
            }
        }

        #endregion
    }
}
