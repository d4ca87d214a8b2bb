using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;


namespace IxdeRex
{
    /// <summary>
    /// Each public method here logs its own exceptions through Sql.RegistrarError and reports
    /// failure by return value (false, an empty table, 0 or an empty folio) rather than
    /// throwing.
    /// </summary>
    public static class RecibosHonorarios
    {
        /// <summary>
        /// Función para agregar un recibo de honorarios
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idTipoDocumento"></param>
        /// <param name="idDocumento"></param>
        /// <param name="observaciones"></param>
        /// <param name="metodoPago"></param>
        /// <param name="referenciaPago"></param>
        /// <param name="impuestosRetIVA"></param>
        /// <param name="impuestosRetISR"></param>
        /// <param name="folio"></param>
        /// <param name="importeTotal"></param>
        /// <param name="impuestosRetISR_RTP"></param>
        /// <param name="claveFormaPago"></param>
        /// <param name="descripcionFormaPago"></param>
        /// <param name="claveMetodoPago"></param>
        /// <param name="descripcionMetodoPago"></param>
        /// <param name="claveUsoCFDI"></param>
        /// <param name="descripcionUsoCFDI"></param>
        /// <returns></returns>
        public static bool AgregarReciboHonorarios (int idLicencia, int idUsuario, int idTipoDocumento, int idDocumento, string observaciones, string metodoPago, string referenciaPago, decimal impuestosRetIVA, decimal impuestosRetISR, string folio, decimal importeTotal, decimal impuestosRetISR_RTP, string claveFormaPago, string descripcionFormaPago, string claveMetodoPago, string descripcionMetodoPago, string claveUsoCFDI, string descripcionUsoCFDI)
        {
            try
            {                    
                // Only Folio is passed here, not a company id, so the folio must have been
                // produced beforehand, for example by GenerarFolioReciboHonorarios.
                Sql.EjecutarSP(idLicencia, "AgregarReciboHonorarios",
                        new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, idTipoDocumento),
                        new Sql.Parametro("@IdDocumento", SqlDbType.Int, idDocumento),
                        new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                        new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, observaciones),
                        new Sql.Parametro("@MetodoPago", SqlDbType.NVarChar, metodoPago),
                        new Sql.Parametro("@ReferenciaPago", SqlDbType.NVarChar, referenciaPago),
                        new Sql.Parametro("@ImpuestosRetenidosIVA", SqlDbType.Money, impuestosRetIVA),
                        new Sql.Parametro("@ImpuestosRetenidosISR", SqlDbType.Money, impuestosRetISR),
                        new Sql.Parametro("@ImporteTotal", SqlDbType.Money, importeTotal),
                        new Sql.Parametro("@ImpuestosRetenidosISR_RTP", SqlDbType.Money, impuestosRetISR_RTP),
                        new Sql.Parametro("@ClaveFormaPago", SqlDbType.NVarChar, claveFormaPago),
                        new Sql.Parametro("@DescripcionFormaPago", SqlDbType.NVarChar, descripcionFormaPago),
                        new Sql.Parametro("@ClaveMetodoPago", SqlDbType.NVarChar, claveMetodoPago),
                        new Sql.Parametro("@DescripcionMetodoPago", SqlDbType.NVarChar, descripcionMetodoPago),
                        new Sql.Parametro("@ClaveUsoCFDI", SqlDbType.NVarChar, claveUsoCFDI),
                        new Sql.Parametro("@DescripcionUsoCFDI", SqlDbType.NVarChar, descripcionUsoCFDI));
                return true;
            }
            catch (Exception F)
            {
                Sql.RegistrarError(idLicencia, idUsuario, F.Message, F.ToString(), "RecibosHonorarios.cs");
                return false;
            }            
        }

        /// <summary>
        /// Función para generar el folio del recibo de honorario
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idEmpresa"></param>
        /// <param name="idTipoDocumento"></param>
        /// <param name="idDocumento"></param>
        /// <param name="observaciones"></param>
        /// <param name="metodoPago"></param>
        /// <param name="referenciaPago"></param>
        /// <param name="tipoDocumentoIdea"></param>
        /// <param name="claveFormaPago"></param>
        /// <param name="descripcionFormaPago"></param>
        /// <param name="claveMetodoPago"></param>
        /// <param name="descripcionMetodoPago"></param>
        /// <param name="claveUsoCFDI"></param>
        /// <param name="descripcionUsoCFDI"></param>
        /// <param name="ClaveRegimenFiscal"></param>
        /// <returns></returns>
        public static string GenerarFolioReciboHonorarios(int idLicencia, int idUsuario, int idEmpresa, int idTipoDocumento, int idDocumento, string observaciones, string metodoPago, string referenciaPago, int tipoDocumentoIdea, string claveFormaPago, string descripcionFormaPago, string claveMetodoPago, string descripcionMetodoPago, string claveUsoCFDI, string descripcionUsoCFDI, string ClaveRegimenFiscal)
        {
            // Empty whenever the transaction fails, and that empty string is what the caller
            // receives.
            string ultimoFolioNC = "";

            // Looked up outside the transaction and its connection. This is the id later sent to
            // ActualizarFolioReciboHonorarios, not the idTipoDocumento argument.
            DataTable dtTiposDocumentosNotaCredito = TiposDocumentos.ObtenerTipoDocumentoPorDescripcion(idLicencia, idUsuario, "VENTA");
            // Falls back to 0 when no document type with the description "VENTA" exists. The
            // update below then runs with IdTipoDocumento 0 instead of failing here.
            int idTipoDocumentoVenta = dtTiposDocumentosNotaCredito.Rows.Count > 0 ? Convert.ToInt32(dtTiposDocumentosNotaCredito.Rows[0]["IdTipoDocumento"]) : 0;

            SqlCommand command = new SqlCommand();
            SqlTransaction transaction;

            SqlConnection connection = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            connection.Open();

            // The increment, the read-back and the receipt update share this transaction. A
            // rollback therefore also undoes the folio increment, so a failed call does not
            // consume a number.
            transaction = connection.BeginTransaction("GenerarFolioReciboHonorarios");
            command.Transaction = transaction;

            command.Connection = connection;


            // Step order matters. The counter is incremented first and then read back inside the
            // same transaction, so the folio read is the one this call reserved.
            try
            {
                //------------------------OBTENER CONFIGURACION DE DOCUMENTO(S)---------------------------//

                bool bGenerarEnSinPFisc = false;
                // A failure reading the CFD configuration is swallowed on purpose.
                // bGenerarEnSinPFisc then stays false and the defaults below fall back to "P01" /
                // "Por definir".
                try
                {
                    // Only the configuration for version "4.0" of the given company is consulted.
                    DataTable dtConfDocs = ConfiguracionCFDs.ObtenerConfiguracionCFD(idLicencia, idUsuario, "4.0", idEmpresa);
                    if ((dtConfDocs != null) && (dtConfDocs.Rows.Count > 0))
                    {
                        // Compared as strings so the match works whatever numeric type the column
                        // holds. Only the existence of a row for this document type matters, not
                        // its contents.
                        DataRow drConfDoc = dtConfDocs.AsEnumerable().FirstOrDefault(dr => dr["IdTipoDocumento"].ToString() == idTipoDocumento.ToString());
                        bGenerarEnSinPFisc = drConfDoc != null;
                    }
                }
                catch { }

                //------------------------ACTUALIZAR EL FOLIO DOCUMENTO CFD---------------------------//
                command.CommandText = "IncrementarEnUnoFolioDocumentoCFDPorTipoDocIdea";
                command.CommandType = CommandType.StoredProcedure;

                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                command.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumento;
                command.Parameters.Add("@TipoDocumentoIdea", SqlDbType.Int).Value = tipoDocumentoIdea;
                command.ExecuteNonQuery();

                // Parameters are cleared between commands because the same SqlCommand object is
                // reused for all three procedures.
                command.Parameters.Clear();

                //------------------------OBTENER EL FOLIO DEL DOCUMENTO CFD--------------------------//
                command.CommandText = "ObtenerUltimoFolioDocumentoCFDPorTipoDocIdea";
                command.CommandType = CommandType.StoredProcedure;

                command.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                command.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumento;
                command.Parameters.Add("@TipoDocumentoIdea", SqlDbType.Int).Value = tipoDocumentoIdea;
                // The folio comes back as an int output parameter and is stored as a string,
                // because the receipt's @Folio column is passed as NVarChar.
                command.Parameters.Add("@Folio", SqlDbType.Int).Direction = ParameterDirection.Output;

                command.ExecuteNonQuery();

                // If the procedure leaves the output unset, the value is DBNull and ToString()
                // yields an empty string.
                ultimoFolioNC = command.Parameters["@Folio"].Value.ToString();

                command.Parameters.Clear();

                command.CommandText = "ActualizarFolioReciboHonorarios";
                command.CommandType = CommandType.StoredProcedure;

                command.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumentoVenta;
                command.Parameters.Add("@IdDocumento", SqlDbType.Int).Value = idDocumento;
                command.Parameters.Add("@Folio", SqlDbType.NVarChar).Value = ultimoFolioNC;
                command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                command.Parameters.Add("@ClaveFormaPago", SqlDbType.NVarChar).Value = claveFormaPago;
                command.Parameters.Add("@DescripcionFormaPago", SqlDbType.NVarChar).Value = descripcionFormaPago;
                command.Parameters.Add("@ClaveMetodoPago", SqlDbType.NVarChar).Value = claveMetodoPago;
                command.Parameters.Add("@DescripcionMetodoPago", SqlDbType.NVarChar).Value = descripcionMetodoPago;
                // An empty key or "0" means nothing was chosen. It becomes "S01" when a CFD
                // configuration row exists for this document type, otherwise "P01".
                command.Parameters.Add("@ClaveUsoCFDI", SqlDbType.NVarChar).Value = (claveUsoCFDI == "" || claveUsoCFDI == "0") ? (bGenerarEnSinPFisc ? "S01" : "P01") : claveUsoCFDI;
                // Mirrors the key default above. "Seleccione..." is the unselected placeholder
                // text and is treated like an empty value.
                command.Parameters.Add("@DescripcionUsoCFDI", SqlDbType.NVarChar).Value = (descripcionUsoCFDI == "" || descripcionUsoCFDI == "Seleccione...") ? (bGenerarEnSinPFisc ? "Sin efectos fiscales" : "Por definir") : descripcionUsoCFDI;
                command.Parameters.Add("@ClaveRegimenFiscal", SqlDbType.NVarChar).Value = ClaveRegimenFiscal;
                command.ExecuteNonQuery();

                // Commit only after all three procedures succeed. Any exception before this point
                // goes to the rollback below.
                transaction.Commit();
            }
            catch (Exception ex)
            {
                ultimoFolioNC = "";
                // Rollback itself can throw, for example when the connection is already broken.
                // The error is logged in both branches so the original exception is never lost.
                try
                {
                    transaction.Rollback();
                    
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecibosHonorarios.cs");
                }
                catch
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RecibosHonorarios.cs");
                }
            }
            finally
            {
                // Runs on success and on failure, so the connection is always closed. The return
                // value is the folio only when the commit succeeded.
                connection.Close();
                command.Dispose();
                command = null;
            }

            // On any failure this returns an empty string, because the increment was rolled back.
            return ultimoFolioNC;
        }

        /// <summary>
        /// Función para actualizar los impuestos retenidos de un recibo de honorario
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idTipoDocumento"></param>
        /// <param name="idDocumento"></param>
        /// <param name="impuestosRetIVA"></param>
        /// <param name="impuestosRetISR"></param>
        /// <param name="importeTotal"></param>
        /// <param name="impuestosRetISR_RTP"></param>
        /// <returns></returns>
        public static bool ActualizarImpuestosRetenidos(int idLicencia, int idUsuario, int idTipoDocumento, int idDocumento, decimal impuestosRetIVA, decimal impuestosRetISR, decimal importeTotal, decimal impuestosRetISR_RTP)
        {
            try
            {
                // Only the withheld taxes and total are rewritten. The receipt is identified by
                // document type and document id.
                Sql.EjecutarSP(idLicencia, "ActualizarImpuestosRetenidos",
                        new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, idTipoDocumento),
                        new Sql.Parametro("@IdDocumento", SqlDbType.Int, idDocumento),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                        new Sql.Parametro("@ImpuestosRetenidosIVA", SqlDbType.Money, impuestosRetIVA),
                        new Sql.Parametro("@ImpuestosRetenidosISR", SqlDbType.Money, impuestosRetISR),
                        new Sql.Parametro("@ImporteTotal", SqlDbType.Money, importeTotal),
                        new Sql.Parametro("@ImpuestosRetenidosISR_RTP", SqlDbType.Money, impuestosRetISR_RTP));

                return true;
            }
            catch (Exception F)
            {
                Sql.RegistrarError(idLicencia, idUsuario, F.Message, F.ToString(), "RecibosHonorarios.cs");
                return false;
            }
        }

        /// <summary>
        /// Función para actualizar el UUID de un recibo de honorario
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdReciboHonorario"></param>
        /// <param name="UUID"></param>
        /// <returns></returns>
        public static bool ActualizarUUIDReciboHonorario(int idLicencia, int idUsuario, int IdReciboHonorario, string UUID)
        {
            try
            {
                // Stores the fiscal stamp id given by the caller. No check is made here that the
                // receipt exists.
                Sql.EjecutarSP(idLicencia, "ActualizarUUIDReciboHonorario",
                        new Sql.Parametro("@IdReciboHonorario", SqlDbType.Int, IdReciboHonorario),
                        new Sql.Parametro("@UUID", SqlDbType.NVarChar, UUID));

                return true;
            }
            catch (Exception F)
            {
                Sql.RegistrarError(idLicencia, idUsuario, F.Message, F.ToString(), "RecibosHonorarios.cs");
                return false;
            }
        }

        /// <summary>
        /// Función para obtener el recibo de honorario por Id de Documento
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdDocumento"></param>
        /// <returns></returns>
        public static DataTable ObtenerReciboHonorarioPorIdDocumento(int idLicencia, int idUsuario, int IdDocumento)
        {
            DataTable dtReciboHonorario = new DataTable();

            try
            {
                // An empty table is returned both when nothing matches and when the query fails,
                // so the two cases cannot be told apart from the result.
                dtReciboHonorario = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRecibosHonorarios WHERE IdDocumento = @IdDocumento", new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento));
            }
            catch (Exception F)
            {
                Sql.RegistrarError(idLicencia, idUsuario, F.Message, F.ToString(), "RecibosHonorarios.cs");
            }

            return dtReciboHonorario;
        }

        /// <summary>
        /// Función para obtener el recibo de honorarios por Id de Empresa y folio del recibo de honorarios
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdEmpresa"></param>
        /// <param name="folio"></param>
        /// <returns></returns>
        public static DataTable ObtenerReciboHonorarioPorIdEmpresaPorFolio(int idLicencia, int idUsuario, int IdEmpresa, string folio)
        {
            DataTable dtReciboHonorario = new DataTable();

            try
            {
                // Folio is matched as text, so the folio string must be given exactly as stored.
                dtReciboHonorario = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRecibosHonorarios WHERE Folio = @Folio and IdEmpresa = @IdEmpresa", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa), new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio));
            }
            catch (Exception F)
            {
                Sql.RegistrarError(idLicencia, idUsuario, F.Message, F.ToString(), "RecibosHonorarios.cs");
            }

            return dtReciboHonorario;
        }

        /// <summary>
        /// Función para obtener el recibo de honorarios por Id de Empresa, folio del recibo de honorarios y el Id de estatus de pedido
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdEmpresa"></param>
        /// <param name="folio"></param>
        /// <param name="IdEstatusPedido"></param>
        /// <returns></returns>
        public static DataTable ObtenerReciboHonorarioPorIdEmpresaPorFolioPorIdEstatusPedido(int idLicencia, int idUsuario, int IdEmpresa, string folio, int IdEstatusPedido)
        {
            DataTable dtReciboHonorario = new DataTable();

            try
            {
                // Overload that also requires the order status. The six-argument overload below
                // adds the customer as well.
                dtReciboHonorario = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRecibosHonorarios WHERE Folio = @Folio and IdEmpresa = @IdEmpresa and IdEstatusPedido = @IdEstatusPedido", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa), new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio), new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, IdEstatusPedido));
            }
            catch (Exception F)
            {
                Sql.RegistrarError(idLicencia, idUsuario, F.Message, F.ToString(), "RecibosHonorarios.cs");
            }

            return dtReciboHonorario;
        }

        /// <summary>
        /// Función para obtener el recibo de honorarios por Id de Empresa, folio del recibo de honorarios, el Id de estatus de pedido y el Id del cliente
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdEmpresa"></param>
        /// <param name="folio"></param>
        /// <param name="IdEstatusPedido"></param>
        /// <param name="IdCliente"></param>
        /// <returns></returns>
        public static DataTable ObtenerReciboHonorarioPorIdEmpresaPorFolioPorIdEstatusPedido(int idLicencia, int idUsuario, int IdEmpresa, string folio, int IdEstatusPedido, int IdCliente)
        {
            DataTable dtReciboHonorario = new DataTable();

            try
            {
                dtReciboHonorario = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRecibosHonorarios WHERE Folio = @Folio and IdEmpresa = @IdEmpresa and IdEstatusPedido = @IdEstatusPedido and IdCliente = @IdCliente", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa), new Sql.Parametro("@Folio", SqlDbType.NVarChar, folio), new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, IdEstatusPedido), new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente));
            }
            catch (Exception F)
            {
                Sql.RegistrarError(idLicencia, idUsuario, F.Message, F.ToString(), "RecibosHonorarios.cs");
            }

            return dtReciboHonorario;
        }

        /// <summary>
        /// Función para obtener los recibos de honorarios por Id de Empresa, Id de estatus de pedido y el Id del cliente
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdEmpresa"></param>
        /// <param name="IdEstatusPedido"></param>
        /// <param name="IdCliente"></param>
        /// <returns></returns>
        public static DataTable ObtenerRecibosHonorariosPorIdEmpresaPorIdEstatusPedido(int idLicencia, int idUsuario, int IdEmpresa, int IdEstatusPedido, int IdCliente)
        {
            DataTable dtReciboHonorario = new DataTable();

            try
            {
                // Unlike the overloads above there is no folio filter, so several receipts can be
                // returned.
                dtReciboHonorario = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRecibosHonorarios WHERE IdEmpresa = @IdEmpresa and IdEstatusPedido = @IdEstatusPedido and IdCliente = @IdCliente", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa), new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, IdEstatusPedido), new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente));
            }
            catch (Exception F)
            {
                Sql.RegistrarError(idLicencia, idUsuario, F.Message, F.ToString(), "RecibosHonorarios.cs");
            }

            return dtReciboHonorario;
        }

        /// <summary>
        /// Función para obtener los recibos de honorarios por Id de Empresa, fecha inicio y fecha fin
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdEmpresa"></param>
        /// <param name="fechaIni"></param>
        /// <param name="fechaFin"></param>
        /// <returns></returns>
        public static DataTable ObtenerRecibosHonorariosPorIdEmpresa(int idLicencia, int idUsuario, int IdEmpresa, string fechaIni, string fechaFin)
        {
            DataTable dtReciboHonorario = new DataTable();

            try
            {
                // CONVERT style 112 yields yyyymmdd, which strips the time before the comparison,
                // so FechaFin covers its whole day. For example, a receipt at 2020-03-05 18:40
                // matches a range ending 2020-03-05.
                dtReciboHonorario = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRecibosHonorarios WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @FechaIni and @FechaFin and IdEmpresa = @IdEmpresa", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa), new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni), new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin));
            }
            catch (Exception F)
            {
                Sql.RegistrarError(idLicencia, idUsuario, F.Message, F.ToString(), "RecibosHonorarios.cs");
            }

            return dtReciboHonorario;
        }

        /// <summary>
        /// Función para obtener los recibos de honorarios por Id de Empresa, fecha inicio, fecha fin y el Id estatus del pedido
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdEmpresa"></param>
        /// <param name="fechaIni"></param>
        /// <param name="fechaFin"></param>
        /// <param name="IdEstatusPedido"></param>
        /// <returns></returns>
        public static DataTable ObtenerRecibosHonorariosPorIdEmpresa(int idLicencia, int idUsuario, int IdEmpresa, string fechaIni, string fechaFin, int IdEstatusPedido)
        {
            DataTable dtReciboHonorario = new DataTable();

            try
            {
                // Same day-granularity date filter as the overload above, additionally restricted
                // to one order status.
                dtReciboHonorario = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRecibosHonorarios WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @FechaIni and @FechaFin and IdEmpresa = @IdEmpresa and IdEstatusPedido = @IdEstatusPedido", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa), new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni), new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin), new Sql.Parametro("@IdEstatusPedido", SqlDbType.Int, IdEstatusPedido));
            }
            catch (Exception F)
            {
                Sql.RegistrarError(idLicencia, idUsuario, F.Message, F.ToString(), "RecibosHonorarios.cs");
            }

            return dtReciboHonorario;
        }

        /// <summary>
        /// Función para obtener los recibos de honorarios por rango de fechas
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="fechaIni"></param>
        /// <param name="fechaFin"></param>
        /// <returns></returns>
        public static DataTable ObtenerRecibosHonorariosPorRangoFechas(int idLicencia, int idUsuario, string fechaIni, string fechaFin)
        {
            DataTable dtReciboHonorario = new DataTable();

            try
            {
                // No company filter, so this returns receipts of every company in the license's
                // database for the range.
                dtReciboHonorario = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRecibosHonorarios WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @FechaIni and @FechaFin", new Sql.Parametro("@FechaIni", SqlDbType.DateTime, fechaIni), new Sql.Parametro("@FechaFin", SqlDbType.DateTime, fechaFin));
            }
            catch (Exception F)
            {
                Sql.RegistrarError(idLicencia, idUsuario, F.Message, F.ToString(), "RecibosHonorarios.cs");
            }

            return dtReciboHonorario;
        }

        /// <summary>
        /// Función para Obtener la última parcialidad por Id del recibo de honorario
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdReciboHonorarios"></param>
        /// <returns></returns>
        public static int ObtenerUltimaParcialidad(int idLicencia, int idUsuario, int IdReciboHonorarios)
        {
            // Stays 0 on error, which is the same value as a receipt with no payments.
            int ultParcialidad = 0;

            try
            {
                // Counts the payment rows whose IdReferencia is the receipt's document. For
                // example, three earlier payments give 3. If the subquery returns more than one
                // row, SQL Server raises an error, which is logged here.
                ultParcialidad = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "select isnull(count(*), 0) as UltParcialidad from Pagos where IdReferencia = ( select IdDocumento from RecibosHonorarios where IdReciboHonorarios = @IdReciboHonorarios )", CommandType.Text, new Sql.Parametro("@IdReciboHonorarios", SqlDbType.Int, IdReciboHonorarios)));
            }
            catch (Exception F)
            {
                Sql.RegistrarError(idLicencia, idUsuario, F.Message, F.ToString(), "RecibosHonorarios.cs");
            }

            return ultParcialidad;
        }

        /// <summary>
        /// Función para obtener el saldo en movimientos clientes por Id del recibo de honorario
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdReciboHonorarios"></param>
        /// <returns></returns>
        public static decimal ObtenerSaldo(int idLicencia, int idUsuario, int IdReciboHonorarios)
        {
            // Stays 0 on error, indistinguishable from a fully settled receipt.
            decimal saldo = 0;
            try
            {
                // The balance is the plain sum of Importe over the customer movements linked to
                // the receipt's document, with 0 when there are none. For example, movements of
                // 1000 and -400 give 600.
                saldo = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "select isnull(sum(Importe), 0) as Saldo from MovtosClientes where IdReferenciaDocumento = ( select IdDocumento from RecibosHonorarios where IdReciboHonorarios = @IdReciboHonorarios )", CommandType.Text, new Sql.Parametro("@IdReciboHonorarios", SqlDbType.Int, IdReciboHonorarios)));
            }
            catch(Exception F)
            {
                Sql.RegistrarError(idLicencia, idUsuario, F.Message, F.ToString(), "RecibosHonorarios.cs");
            }

            return saldo;
        }
    }
}
