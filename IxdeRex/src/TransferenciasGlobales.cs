/*
 * Creates, edits, lists and flags inter-warehouse transfer headers for one license. Each database
 * call goes to the Sql helper with idLicencia. Writes use stored procedures or short UPDATE
 * statements, and the listings read the vwTransferenciasGlobales view, filtered by dates,
 * warehouses, company and status. AfetarInventarioTransferenciaGlobal is the only method that
 * opens its own connection: it reads the transfer's detail rows through
 * DetalleTransferenciasGlobales and posts one stock movement per row inside a single transaction.
 * The document ids and flags written by the Actualizar and Marcar methods are cleared again by
 * DesmarcarTransferenciaComoEnviadaComercial, and no state is kept between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;

namespace IxdeRex
{
    /// <summary>
    /// Every method wraps its work in try/catch, logs any exception through Sql.RegistrarError
    /// under this file name, and returns a neutral value instead (false, 0 or an empty DataTable).
    /// Callers never see the exception and must check the return value, and a false or empty result
    /// can mean either "nothing found" or "the call failed".
    /// </summary>
    public static class TransferenciasGlobales
    {
        /// <summary>
        /// Agrega una transferencia entre almacenes
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idAlmacenOrigen"></param>
        /// <param name="idAlmacenDestino"></param>
        /// <param name="idAlmacenista"></param>
        /// <returns></returns>
        public static bool AgregarTransferenciaGlobal(int idLicencia, int idUsuario, string Serie, int Folio, int IdAlmacenOrigen, int IdAlmacenDestino,
        int IdAlmacenista, int IdEstatusTransferenciaGlobal, decimal TotalRequisitado, decimal TotalSurtido, decimal TotalRecibido)
        {
            DataTable dtAgregar = new DataTable();

            try
            {
                //Agrega la encabezado de la transferencia global
                    dtAgregar = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTransferenciaGlobal", new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                        new Sql.Parametro("@Folio", SqlDbType.Int, Folio), new Sql.Parametro("@IdAlmacenOrigen", SqlDbType.Int, IdAlmacenOrigen),
                        new Sql.Parametro("@IdAlmacenDestino", SqlDbType.Int, IdAlmacenDestino),
                        new Sql.Parametro("@IdAlmacenista", SqlDbType.Int,IdAlmacenista),
                        new Sql.Parametro("@IdEstatusTransferenciaGlobal", SqlDbType.Int,IdEstatusTransferenciaGlobal),
                        new Sql.Parametro("@TotalRequisitado", SqlDbType.Decimal,TotalRequisitado ), new Sql.Parametro("@TotalSurtido", SqlDbType.Decimal,TotalSurtido), new Sql.Parametro("@TotalRecibido", SqlDbType.Decimal,TotalRecibido),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                    // Success is judged only by the procedure returning at least one row. No
                    // column of that row is read here, and an empty result reports false exactly
                    // as an exception does.
                    if (dtAgregar.Rows.Count > 0)
                        return true;
                else
                        return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// Agrega una transferencia entre almacenes
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idAlmacenOrigen"></param>
        /// <param name="idAlmacenDestino"></param>
        /// <param name="idAlmacenista"></param>
        /// <returns></returns>
        public static int AgregarTransferenciaGlobalRetId(int idLicencia, int idUsuario, string Serie, int Folio, int IdAlmacenOrigen, int IdAlmacenDestino,
        int IdAlmacenista, int IdEstatusTransferenciaGlobal, decimal TotalRequisitado, decimal TotalSurtido, decimal TotalRecibido)
        {
            DataTable dtAgregar = new DataTable();
            // Stays 0 when the procedure returns no rows or the call throws, so a return of 0 is
            // the caller's only sign that no header id was obtained.
            int idTransferenciaGlobal = 0;

            try
            {
                //Agrega la encabezado de la transferencia global
                dtAgregar = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTransferenciaGlobal", new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio), new Sql.Parametro("@IdAlmacenOrigen", SqlDbType.Int, IdAlmacenOrigen),
                    new Sql.Parametro("@IdAlmacenDestino", SqlDbType.Int, IdAlmacenDestino),
                    new Sql.Parametro("@IdAlmacenista", SqlDbType.Int, IdAlmacenista),
                    new Sql.Parametro("@IdEstatusTransferenciaGlobal", SqlDbType.Int, IdEstatusTransferenciaGlobal),
                    new Sql.Parametro("@TotalRequisitado", SqlDbType.Decimal, TotalRequisitado),
                    new Sql.Parametro("@TotalSurtido", SqlDbType.Decimal, TotalSurtido),
                    new Sql.Parametro("@TotalRecibido", SqlDbType.Decimal, TotalRecibido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // Only the first row is read. If it lacks an IdTransferenciaGlobal column, or
                // holds a value Convert.ToInt32 can't convert (such as DBNull), the exception is
                // logged and 0 is returned.
                if (dtAgregar.Rows.Count > 0)
                    idTransferenciaGlobal = Convert.ToInt32(dtAgregar.Rows[0]["IdTransferenciaGlobal"]);                
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
            }

            return idTransferenciaGlobal;
        }

        /// <summary>
        /// Agrega una transferencia entre almacenes y regresa un DataTable
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idAlmacenOrigen"></param>
        /// <param name="idAlmacenDestino"></param>
        /// <param name="idAlmacenista"></param>
        /// <returns></returns>
        public static DataTable AgregarTransferenciaGlobalRetDT(int idLicencia, int idUsuario, string Serie, int Folio, int IdAlmacenOrigen, int IdAlmacenDestino,
        int IdAlmacenista, int IdEstatusTransferenciaGlobal, decimal TotalRequisitado, decimal TotalSurtido, decimal TotalRecibido)
        {
            // If the procedure call throws, this initial table is returned unchanged, so callers
            // get an empty table with no columns rather than null.
            DataTable dtAgregar = new DataTable();

            try
            {
                //Agrega la encabezado de la transferencia global
                dtAgregar = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTransferenciaGlobal", new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio), new Sql.Parametro("@IdAlmacenOrigen", SqlDbType.Int, IdAlmacenOrigen),
                    new Sql.Parametro("@IdAlmacenDestino", SqlDbType.Int, IdAlmacenDestino),
                    new Sql.Parametro("@IdAlmacenista", SqlDbType.Int, IdAlmacenista),
                    new Sql.Parametro("@IdEstatusTransferenciaGlobal", SqlDbType.Int, IdEstatusTransferenciaGlobal),
                    new Sql.Parametro("@TotalRequisitado", SqlDbType.Decimal, TotalRequisitado),
                    new Sql.Parametro("@TotalSurtido", SqlDbType.Decimal, TotalSurtido),
                    new Sql.Parametro("@TotalRecibido", SqlDbType.Decimal, TotalRecibido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
            }

            return dtAgregar;
        }

        /// <summary>
        /// Sends every header field to the procedure, including the status and all three totals. A
        /// true result only means no exception was raised; nothing here checks that a transfer with
        /// this id exists or that a row changed.
        /// </summary>
        public static bool ModificarTransferenciaGlobal(int idLicencia, int idUsuario, int IdTransferenciaGlobal, string Serie, int Folio, int IdAlmacenOrigen, int IdAlmacenDestino,
        int IdAlmacenista, int IdEstatusTransferenciaGlobal, decimal TotalRequisitado, decimal TotalSurtido, decimal TotalRecibido)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarTransferenciaGlobal", new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio), new Sql.Parametro("@IdAlmacenOrigen", SqlDbType.Int, IdAlmacenOrigen),
                        new Sql.Parametro("@IdAlmacenDestino", SqlDbType.Int, IdAlmacenDestino),
                        new Sql.Parametro("@IdAlmacenista", SqlDbType.Int, IdAlmacenista),
                        new Sql.Parametro("@IdEstatusTransferenciaGlobal", SqlDbType.Int, IdEstatusTransferenciaGlobal),
                        new Sql.Parametro("@TotalRequisitado", SqlDbType.Decimal, TotalRequisitado), new Sql.Parametro("@TotalSurtido", SqlDbType.Decimal, TotalSurtido),
                        new Sql.Parametro("@TotalRecibido", SqlDbType.Decimal, TotalRecibido), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// Revisa si Existe Transferencia Global para el al macen origen y almacen destino seleccionado
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdAlmacenOrigen"></param>
        /// <param name="IdAlmacenDestino"></param>
        /// <returns></returns>
        public static bool ExisteTransferenciaGlobal(int idLicencia, int idUsuario, int IdAlmacenOrigen, int IdAlmacenDestino)
        {
            DataTable dtInventario = new DataTable();

            try
            {
                // Converts the procedure's scalar with Convert.ToBoolean, so a numeric 1 becomes
                // true and 0 false. A value that can't be converted throws, is logged and becomes
                // false, which reads the same as "no transfer exists". idUsuario is used only for
                // the error log and isn't sent to the procedure.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteTransferenciaGlobal", CommandType.StoredProcedure, 
                    new Sql.Parametro("@IdAlmacenOrigen", SqlDbType.Int, IdAlmacenOrigen),
                    new Sql.Parametro("@IdAlmacenDestino", SqlDbType.Int, IdAlmacenDestino)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// Modifica el estatus de la transferencia global
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdTransferenciaGlobal"></param>
        /// <param name="IdEstatusTransferenciaGlobal"></param>
        /// <returns></returns>
        public static bool ModificarEstatusTransferenciaGlobal(int idLicencia, int idUsuario, int IdTransferenciaGlobal, int IdEstatusTransferenciaGlobal)
        {
            DataTable dtInventario = new DataTable();

            try
            {
                // Passes the transfer id, the new status id and the user. True only means the call
                // raised no exception; nothing in this method checks that the status id is valid
                // or that the transfer exists.
                Sql.EjecutarSP(idLicencia, "ModificarEstatusTransferenciaGlobal",
                    new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal),                    
                    new Sql.Parametro("@IdEstatusTransferenciaGlobal", SqlDbType.Int, IdEstatusTransferenciaGlobal),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        public static bool MarcarTransferenciaGlobalEnviadaACONTPAQ(int idLicencia, int idUsuario, int IdTransferenciaGlobal)
        {
            DataTable dtInventario = new DataTable();

            try
            {
                // Only the transfer id and the user are sent, so every value written comes from
                // the procedure itself. The next method calls a separate procedure with the same
                // two arguments.
                Sql.EjecutarSP(idLicencia, "MarcarTransferenciaGlobalEnviadaACONTPAQ",
                    new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        public static bool MarcarTransferenciaGlobalEnviadaACONTPAQEntrada(int idLicencia, int idUsuario, int IdTransferenciaGlobal)
        {
            try
            {
                // Like the method above, true only reports that EjecutarSP returned without
                // throwing.
                Sql.EjecutarSP(idLicencia, "MarcarTransferenciaGlobalEnviadaACONTPAQEntrada",
                    new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        public static bool ActualizarCONTPAQEntrada(int idLicencia, int idUsuario, int IdTransferenciaGlobal, int IdDocumentoCONTPAQEntrada)
        {
            DataTable dtInventario = new DataTable();

            try
            {
                // Sends the entry document id to the procedure.
                // DesmarcarTransferenciaComoEnviadaComercial later sets IdDocumentoCONTPAQEntrada
                // back to 0, and ObtenerTransferenciasGlobalesNoEnviadas treats 0 in that column
                // as one of its conditions for an entry still pending.
                Sql.EjecutarSP(idLicencia, "ActualizarCONTPAQEntradaTransferenciasGlobales",
                    new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal),
                    new Sql.Parametro("@IdDocumentoCONTPAQEntrada", SqlDbType.Int, IdDocumentoCONTPAQEntrada),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        public static bool ActualizarCONTPAQSalida(int idLicencia, int idUsuario, int IdTransferenciaGlobal, int IdDocumentoCONTPAQSalida)
        {
            DataTable dtInventario = new DataTable();

            try
            {
                // Sends the exit document id to the procedure.
                // ObtenerTransferenciasGlobalesNoEnviadas lists the exit side as pending only
                // while IdDocumentoCONTPAQSalida is 0, so once that column holds a nonzero id the
                // transfer leaves that list unless IncluirEnviadas is true.
                Sql.EjecutarSP(idLicencia, "ActualizarCONTPAQSalidaTransferenciasGlobales",
                    new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal),
                    new Sql.Parametro("@IdDocumentoCONTPAQSalida", SqlDbType.Int, IdDocumentoCONTPAQSalida),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        public static bool ModificarTotalRecibidoTransferenciaGlobal(int idLicencia, int idUsuario, int IdTransferenciaGlobal, decimal TotalRecibido)
        {
            DataTable dtInventario = new DataTable();

            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarEstatusTransferenciaGlobal",
                    new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal),
                    new Sql.Parametro("@TotalRecibido", SqlDbType.Decimal, TotalRecibido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        public static bool ModificarTotalRequisitadoTransferenciaGlobal(int idLicencia, int idUsuario, int IdTransferenciaGlobal, decimal TotalRequisitado)
        {
            DataTable dtInventario = new DataTable();

            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarEstatusTransferenciaGlobal",
                    new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal),
                    new Sql.Parametro("@TotalRequisitado", SqlDbType.Decimal, TotalRequisitado),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }
        public static bool ModificarTotalSurtidoTransferenciaGlobal(int idLicencia, int idUsuario, int IdTransferenciaGlobal, decimal TotalSurtido)
        {
            DataTable dtInventario = new DataTable();

            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarEstatusTransferenciaGlobal",
                    new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal),
                    new Sql.Parametro("@TotalSurtido", SqlDbType.Decimal, TotalSurtido),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        public static DataTable ExisteTransferenciaGlobalEntreAlmacenes(int idLicencia, int idUsuario, int idAlmacenOrigen, int idAlmacenDestino, int IdEstatusTransferenciaGlobal)
        {
            DataTable dtExisteTrasladoEntreAlmacenes = new DataTable();

            try
            {
                // Returns the procedure's rows rather than a bool, so callers can inspect the
                // matching transfers. On error the table is empty and has no columns, which a row
                // count alone can't tell apart from "no match".
                dtExisteTrasladoEntreAlmacenes = Sql.ObtenerDTDesdeSP(idLicencia, "ExisteTransferenciaGlobalEntreAlmacenes",  new Sql.Parametro("@IdAlmacenOrigen", SqlDbType.Int, idAlmacenOrigen), new Sql.Parametro("@IdAlmacenDestino", SqlDbType.Int, idAlmacenDestino),
                    new Sql.Parametro("@IdEstatusTransferenciaGlobal", SqlDbType.Int, IdEstatusTransferenciaGlobal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
            }

            return dtExisteTrasladoEntreAlmacenes;
        }
        public static DataTable ObtenerTransferenciasGlobalesPorIdAlmacenDestino(int idLicencia, int idUsuario, int IdAlmacenDestino, DateTime FechaInicial, DateTime FechaFinal)
        {
            DataTable dtTransGlobales = new DataTable();

            try
            {
                // Both ends of the date comparison are cast to DATE, so time parts are dropped and
                // both end days are included. For example, FechaInicial at 10:30 and FechaFinal at
                // 08:00 on the same day still match a row created at 18:00 that day. Rows with
                // status 'Cancelada' are excluded.
                dtTransGlobales = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTransferenciasGlobales WHERE (IdAlmacenDestino = @IdAlmacenDestino OR CAST(FechaHoraAlta as DATE) BETWEEN CAST(@FechaInicial as DATE) AND CAST(@FechaFinal as DATE)) AND EstatusTransferenciaGlobal != 'Cancelada'",
                    new Sql.Parametro("@IdAlmacenDestino", SqlDbType.Int, IdAlmacenDestino), new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial), new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
            }
            return dtTransGlobales;
        }

        public static DataTable ObtenerTransferenciasGlobalesPorIdAlmacenOrigen(int idLicencia, int idUsuario, int IdAlmacenOrigen, DateTime FechaInicial, DateTime FechaFinal)
        {
            DataTable dtTransGlobales = new DataTable();

            try
            {
                // Uses the same date and status conditions as the destination query, keyed on
                // IdAlmacenOrigen instead of IdAlmacenDestino.
                dtTransGlobales = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTransferenciasGlobales WHERE (IdAlmacenOrigen = @IdAlmacenOrigen OR CAST(FechaHoraAlta as DATE) BETWEEN CAST(@FechaInicial as DATE) AND CAST(@FechaFinal as DATE)) AND EstatusTransferenciaGlobal != 'Cancelada'", 
                    new Sql.Parametro("@IdAlmacenOrigen", SqlDbType.Int, IdAlmacenOrigen), 
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial), 
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
            }
            return dtTransGlobales;
        }

        /// <summary>
        /// Lists transfers created within the date range whose origin or destination warehouse is
        /// linked to IdAlmacenista, newest id first. If the permission check or the query throws,
        /// the result is an empty table.
        /// </summary>
        public static DataTable ObtenerTransferenciasGlobalesPorAlmacenista(int idLicencia, int idUsuario, int IdAlmacenista, DateTime FechaInicial, DateTime FechaFinal, int IdRol, int IdEmpresa, bool TodosAlmacenes)
        {
            DataTable dtTransGlobales = new DataTable();

            try
            {
                //Si es admin, aprueba el permiso de que todas las empresas jale todos los almacenes entonces cambiamos los filtros de empresa para que jale todas las empresas
                bool ApruebaPermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);

                //En caso de tener permiso trae todas las empresas
                if (ApruebaPermiso)
                    IdEmpresa = 0;

                dtTransGlobales = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwTransferenciasGlobales 
                                                            WHERE((IdAlmacenOrigen IN(SELECT IdAlmacen FROM AlmacenistasAlmacenes WHERE IdAlmacenista = @IdAlmacenista))  
                                                            OR (IdAlmacenDestino IN(SELECT IdAlmacen FROM AlmacenistasAlmacenes WHERE IdAlmacenista = @IdAlmacenista))
	                                                        OR @TodosAlmacenes = 1) 
                                                            AND CAST(FechaHoraAlta as DATE) BETWEEN CAST(@FechaInicial as DATE) AND CAST(@FechaFinal as DATE)
                                                            AND EstatusTransferenciaGlobal != 'Cancelada' 
	                                                        AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END 
	                                                        ORDER BY IdTransferenciaGlobal DESC",
                    new Sql.Parametro("@IdAlmacenista", SqlDbType.Int, IdAlmacenista),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@TodosAlmacenes", SqlDbType.Bit, TodosAlmacenes));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
            }
            return dtTransGlobales;
        }   
        
        /// <summary>
        /// Lists transfers leaving from or arriving at one warehouse, or at every warehouse when
        /// IdAlmacen is 0, within the date range. It uses the same permission override of IdEmpresa
        /// as the almacenista query and lists the newest ids first.
        /// </summary>
        public static DataTable ObtenerTransferenciasGlobalesPorIdAlmacen(int idLicencia, int idUsuario, int IdAlmacen, DateTime FechaInicial, DateTime FechaFinal, int IdRol, int IdEmpresa)
        {
            DataTable dtTransGlobales = new DataTable();

            try
            {
                //Si es admin, aprueba el permiso de que todas las empresas jale todos los almacenes entonces cambiamos los filtros de empresa para que jale todas las empresas
                bool ApruebaPermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);

                //En caso de tener permiso trae todas las empresas
                if (ApruebaPermiso)
                    IdEmpresa = 0;

                // With IdAlmacen 0, each CASE returns the column itself, so the warehouse test
                // drops away for rows whose origin or destination is not null. Any other value
                // keeps only transfers whose origin or destination equals it. The company test
                // behaves as in ObtenerTransferenciasGlobalesPorAlmacenista.
                dtTransGlobales = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTransferenciasGlobales " +
                        "WHERE((IdAlmacenOrigen = case when @IdAlmacen = 0 then IdAlmacenOrigen else @IdAlmacen end OR IdAlmacenDestino = case when @IdAlmacen = 0 then IdAlmacenDestino else @IdAlmacen end) AND " +
                        "CAST(FechaHoraAlta as DATE) BETWEEN CAST(@FechaInicial as DATE) AND CAST(@FechaFinal as DATE)) AND " +
                        "EstatusTransferenciaGlobal != 'Cancelada' " +
                        "AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END " +
                        "ORDER BY IdTransferenciaGlobal DESC",
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
            }
            return dtTransGlobales;
        }

        public static DataTable ObtenerTransferenciaGlobal(int idLicencia, int idUsuario, int IdTransferenciaGlobal)
        {
            DataTable dtTransGlobales = new DataTable();

            try
            {
                // Filters on the id alone, with no status test, so unlike the list queries this
                // returns a cancelled transfer too. An empty table means either the id wasn't
                // found or the query failed.
                dtTransGlobales = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTransferenciasGlobales WHERE IdTransferenciaGlobal = @IdTransferenciaGlobal ",
                    new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
            }
            return dtTransGlobales;
        }

        public static bool MarcarTransferenciaGlobalEnviando(int idLicencia, int idUsuario, int idTransferenciaGlobal, bool Enviando)
        {
            try
            {
                // Sets or clears the Enviando flag according to the bool.
                // DesmarcarTransferenciaComoEnviadaComercial also forces Enviando to 0 on the
                // header and its detail rows.
                Sql.EjecutarSP(idLicencia, "MarcarTransferenciaGlobalEnviando", 
                    new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, idTransferenciaGlobal), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Enviando", SqlDbType.Bit, Enviando));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        public static bool ModificarSerieFolioSalidaTransferenciaGlobal(int idLicencia, int idUsuario, string SerieSalida, int FolioSalida, int IdTransferenciaGlobal)
        {
            try
            {
                // Writes the header's Folio and Serie columns directly. No rows-affected count is
                // checked, so an id with no matching row still returns true.
                Sql.EjecutarQuery(idLicencia, @"UPDATE TransferenciasGlobales 
                                                    SET Folio = @Folio, Serie = @Serie
                                                WHERE IdTransferenciaGlobal = @IdTransferenciaGlobal",
                    new Sql.Parametro("@Folio", SqlDbType.Int, FolioSalida),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, SerieSalida),
                    new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        public static bool ModificarSerieFolioEntradaTransferenciaGlobal(int idLicencia, int idUsuario, string SerieEntrada, int FolioEntrada, int IdTransferenciaGlobal)
        {
            try
            {
                // Entry-side counterpart that writes FolioEntrada and SerieEntrada and leaves
                // Folio and Serie untouched. As above, an id with no matching row still returns
                // true.
                Sql.EjecutarQuery(idLicencia, @"UPDATE TransferenciasGlobales 
                                                    SET FolioEntrada = @FolioEntrada, SerieEntrada = @SerieEntrada
                                                WHERE IdTransferenciaGlobal = @IdTransferenciaGlobal",
                    new Sql.Parametro("@FolioEntrada", SqlDbType.Int, FolioEntrada),
                    new Sql.Parametro("@SerieEntrada", SqlDbType.NVarChar, SerieEntrada),
                    new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// Posts one movement per detail row to the warehouse IdAlmacenSalida, all on one
        /// connection and one transaction, so the rows are committed together. TipoMovto 'S' reads
        /// the surtida quantities and negates them; any other character reads the recibida
        /// quantities and keeps them positive. Returns true only after the commit.
        /// </summary>
        public static bool AfetarInventarioTransferenciaGlobal(int idLicencia, int idUsuario, int IdTransferenciaGlobal, int IdAlmacenSalida, char TipoMovto)
        {
            try
            {
                // The detail rows are read through a separate call before the connection opens. If
                // no rows come back, the loop does nothing, the empty transaction is committed and
                // true is returned.
                DataTable dtDetalleTransferencia = DetalleTransferenciasGlobales.ObtenerDetalleTransferenciasGlobalesPorIdTransferenciaGlobal(idLicencia, idUsuario, IdTransferenciaGlobal, false);

                string connectionString = Sql.obtenerCadConexion(idLicencia);
                SqlCommand cm = new SqlCommand();


                SqlConnection conn = new SqlConnection(connectionString);
                conn.Open();
                SqlTransaction trans;

                // Start a local transaction
                trans = conn.BeginTransaction("AfetarInvTransferenciaGlobal");

                // Asignamos la transaccion al command
                cm.Transaction = trans;
                // The command needs both Connection and Transaction set; ExecuteNonQuery refuses
                // to run a command without the transaction on a connection that has a pending
                // local transaction.
                cm.Connection = conn;


                // Each row must supply IdProducto, the quantity pair for the movement type,
                // ClaveUnidad and ClaveUnidadBase. A missing column or unconvertible value throws
                // out of the loop before Commit, so the commit is not reached.
                foreach (DataRow dr in dtDetalleTransferencia.Rows)
                {
                    // The factor defaults to 1, so a zero or negative base quantity never reaches
                    // the division. Example: CantidadSurtida 2 in the document unit and
                    // CantidadBaseSurtida 24 in the base unit give a factor of 2 / 24 = 0.0833…,
                    // and for 'S' the value sent as @Cantidad is -24.
                    decimal factorConversion = Convert.ToDecimal(1);
                    decimal cantidad = TipoMovto == 'S' ? Convert.ToDecimal(dr["CantidadBaseSurtida"]) : Convert.ToDecimal(dr["CantidadBaseRecibida"]);
                    decimal cantUM = TipoMovto == 'S' ? Convert.ToDecimal(dr["CantidadSurtida"]) : Convert.ToDecimal(dr["CantidadRecibida"]);

                    //Calculamos el factor de conversión
                    if (cantidad > 0)
                        factorConversion = Convert.ToDecimal(cantUM / cantidad);

                    // The same SqlCommand is reused for every row, so its parameters are cleared
                    // first. Without this, each row would add another full set of parameters after
                    // the previous row's.
                    cm.Parameters.Clear();
                    //Afectamos el almacen indicado
                    cm.CommandText = "AgregarMovtoProducto";
                    cm.CommandType = CommandType.StoredProcedure;

                    cm.Parameters.Add("@IdProducto", SqlDbType.Int).Value = Convert.ToInt32(dr["IdProducto"]);
                    cm.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = IdAlmacenSalida;
                    cm.Parameters.Add("@TipoMovto", SqlDbType.Char).Value = TipoMovto;
                    // The quantity sent is always the base-unit amount; the movement type changes
                    // only its sign.
                    cm.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = TipoMovto == 'S' ? cantidad * -1 : cantidad;
                    cm.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 5;
                    cm.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = IdTransferenciaGlobal;
                    cm.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = dr["ClaveUnidad"].ToString();
                    cm.Parameters.Add("@ClaveUnidadBase", SqlDbType.NVarChar).Value = dr["ClaveUnidadBase"].ToString();
                    cm.Parameters.Add("@FactorConversion", SqlDbType.Decimal).Value = factorConversion;
                    cm.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;

                    // If a row fails here, the exception jumps to the catch before Commit, so the
                    // error is logged and false is returned.
                    cm.ExecuteNonQuery();
                }

                // Attempt to commit the transaction.
                trans.Commit();

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns transfers created in the date range that still have a pending document. The
        /// entry side is pending with IdDocumentoCONTPAQEntrada 0, EnviadoACONTPAQiEntrada null and
        /// status Recibida. The exit side is pending with IdDocumentoCONTPAQSalida 0,
        /// EnviadoACONTPAQi null and status Surtida or Recibida. With IncluirEnviadas true,
        /// transfers with either document id nonzero are added. Transfer id, status, company and a
        /// document-id list narrow the result further.
        /// </summary>
        public static DataTable ObtenerTransferenciasGlobalesNoEnviadas(int idLicencia, int idUsuario, int IdTransferenciaGlobal, DateTime FechaIni, DateTime FechaFin, string EstatusTransferenciaGlobal, int IdEmpresa, bool IncluirEnviadas, string lstIdDoctosCONTPAQi)
        {
            DataTable dtReporte = new DataTable();

            // For example, the list "15, 22" becomes "15,22". A null EstatusTransferenciaGlobal is
            // treated as an empty string, and IncluirEnviadas is written into the batch as the
            // text 1 or 0.
            try
            {
                //La lista de documentos se concatena al SQL dinamico, solo se permiten digitos y comas
                if (lstIdDoctosCONTPAQi != null)
                    lstIdDoctosCONTPAQi = new string(lstIdDoctosCONTPAQi.Where(c => (c >= '0' && c <= '9') || c == ',').ToArray());

                // The filter runs as dynamic SQL inside @sql, so each quote in a literal must be
                // written twice per level. The status is doubled to four quotes for this reason:
                // A'B becomes A''''B in the C# text, A''B inside the outer batch literal, and A'B
                // when sp_executesql runs it. The numeric values go in through string.Format, and
                // the dates are inserted as CONVERT style 112 (yyyymmdd) text, so the range covers
                // whole days at both ends. An id of 0 and an empty status each mean no filter on
                // that column. The IN clause on document ids is appended only when the list is not
                // null or empty. Rows are returned only when the keeper's configuration has
                // UsaDoctoCONTPAQ = 1.
                dtReporte = Sql.ObtenerDTDesdeQuery(idLicencia, string.Format(@"DECLARE @sql NVARCHAR(MAX)

                        Set @sql='

                           DECLARE @IdTransferenciaGlobal INT = {0}
                           DECLARE @EstatusTransferenciaGlobal NVARCHAR(20) = ''{1}''
                           DECLARE @IdEmpresa INT = {2}
                           DECLARE @IncluirEnviadas BIT = {3}

                           SELECT * FROM vwTransferenciasGlobales vtg
                            LEFT JOIN ConfiguracionesTransferenciasGlobales ctg ON ctg.IdAlmacenista = vtg.IdAlmacenista
		                    WHERE CAST(CONVERT(nvarchar(10), vtg.FechaHoraAlta, 112) as datetime) between ''' + CONVERT(nvarchar(10), @FechaIni, 112) + ''' and ''' + CONVERT(nvarchar(10), @FechaFin, 112) + '''
			                AND vtg.IdTransferenciaGlobal = (CASE @IdTransferenciaGlobal WHEN 0 THEN vtg.IdTransferenciaGlobal ELSE @IdTransferenciaGlobal END)
	                        AND vtg.EstatusTransferenciaGlobal = (CASE @EstatusTransferenciaGlobal WHEN '''' THEN vtg.EstatusTransferenciaGlobal ELSE @EstatusTransferenciaGlobal END)
                            AND ((vtg.IdDocumentoCONTPAQEntrada = 0 AND vtg.EnviadoACONTPAQiEntrada IS NULL AND vtg.EstatusTransferenciaGlobal = ''Recibida'') 
                                OR (vtg.IdDocumentoCONTPAQSalida = 0 AND vtg.EnviadoACONTPAQi IS NULL AND vtg.EstatusTransferenciaGlobal in(''Surtida'', ''Recibida'')
		                        OR (@IncluirEnviadas = 1 and (vtg.IdDocumentoCONTPAQEntrada <> 0 OR vtg.IdDocumentoCONTPAQSalida <> 0))))
			                AND ctg.UsaDoctoCONTPAQ = 1
	                        AND vtg.IdEmpresa = CASE WHEN @IdEmpresa = 0 THEN vtg.IdEmpresa ELSE @IdEmpresa END
                        ", IdTransferenciaGlobal, (EstatusTransferenciaGlobal ?? "").Replace("'", "''''"), IdEmpresa, IncluirEnviadas ? "1" : "0") + (!string.IsNullOrEmpty(lstIdDoctosCONTPAQi) ? " AND (vtg.IdDocumentoCONTPAQEntrada IN (' + @lstIdDoctosCONTPAQi + ') OR vtg.IdDocumentoCONTPAQSalida IN (' + @lstIdDoctosCONTPAQi + ')) "  : "") + "' EXEC sp_executesql @sql ",
                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni), new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                    new Sql.Parametro("@lstIdDoctosCONTPAQi", SqlDbType.NVarChar, lstIdDoctosCONTPAQi));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
            }

            // On any error this is still the empty table created at the start, with no columns.
            return dtReporte;
        }

        /// <summary>
        /// Undoes a send for one side of the transfer. EsDoctoEntrada true resets the entry
        /// document fields; false resets the exit ones. Both the header and all its detail rows are
        /// reset, Enviando is cleared, and FechaHoraCambio and IdUsuarioCambio are stamped on the
        /// header. Then the sent fields are reset on the MovtosProductosCapas and
        /// MovtosProductosCaracteristicas rows that reference this transfer, using TipoMovto 'E'
        /// for entry or 'S' for exit.
        /// </summary>
        public static bool DesmarcarTransferenciaComoEnviadaComercial(int idLicencia, int idUsuario, int IdTransferenciaGlobal, bool EsDoctoEntrada)
        {
            try
            {
                // If no TiposDocumentos row has the description 'TRANSFERENCIA GLOBAL', the
                // subquery yields null, the IdTipoDocumento comparison is never true, and no
                // movement rows change. The header and detail updates still apply, and the method
                // still returns true.
                Sql.EjecutarQuery(idLicencia, "IF(@EsDoctoEntrada = 1) BEGIN\r\n\t                                                UPDATE TransferenciasGlobales SET \r\n\t\t                                                IdDocumentoCONTPAQEntrada = 0, EnviadoACONTPAQiEntrada = 0, FechaHoraEnviadoCONTPAQEntrada = NULL, IdUsuarioEnviaCONTPAQEntrada = NULL,\r\n\t\t                                                FechaHoraCambio = GETDATE(), IdUsuarioCambio = @IdUsuario, Enviando = 0\r\n\t                                                WHERE IdTransferenciaGlobal = @IdTransferenciaGlobal\r\n\t\r\n\t                                                UPDATE DetalleTransferenciasGlobales SET \r\n\t\t                                                IdDetalleDocumentoCONTPAQEntrada = 0,\t\r\n\t\t                                                FechaHoraEnviadoACONTPAQEntrada = NULL,\r\n\t\t                                                Enviando = 0\r\n\t                                                WHERE IdTransferenciaGlobal = @IdTransferenciaGlobal\r\n\t                                            END\r\n                                                ELSE BEGIN\r\n\t                                                UPDATE TransferenciasGlobales SET \r\n\t\t\t                                                IdDocumentoCONTPAQSalida = 0, EnviadoACONTPAQi = 0, FechaHoraEnviadoCONTPAQ = NULL, IdUsuarioEnviaCONTPAQ = NULL,\r\n\t\t\t                                                FechaHoraCambio = GETDATE(), IdUsuarioCambio = @IdUsuario, Enviando = 0\r\n\t\t                                            WHERE IdTransferenciaGlobal = @IdTransferenciaGlobal\r\n\t\r\n\t\t                                            UPDATE DetalleTransferenciasGlobales SET \r\n\t\t\t                                            IdDetalleDocumentoCONTPAQSalida = 0, FechaHoraEnviadoACONTPAQSalida = NULL, Enviando = 0\r\n\t\t                                            WHERE IdTransferenciaGlobal = @IdTransferenciaGlobal\r\n                                                END\r\n                                                UPDATE MovtosProductosCapas SET \r\n\t                                                EnviadoACONTPAQ = 0, IdMovtoProductoCapaCONTPAQ = 0, IdUsuarioEnviaCONTPAQ = NULL, FechaHoraEnviadoACONTPAQ = NULL\r\n                                                WHERE IdReferenciaDocumento = @IdTransferenciaGlobal AND TipoMovto = CASE WHEN @EsDoctoEntrada = 1 THEN 'E' ELSE 'S' END\r\n                                                AND IdTipoDocumento = (SELECT IdTipoDocumento FROM TiposDocumentos WHERE Descripcion = 'TRANSFERENCIA GLOBAL')\r\n\r\n                                                UPDATE MovtosProductosCaracteristicas SET\r\n\t                                                EnviadoACONTPAQ = 0, IdMovtoProductoCaracteristicaCONTPAQ = 0, IdUsuarioEnviaCONTPAQ = NULL, FechaHoraEnviadoACONTPAQ = NULL\r\n                                                WHERE IdReferenciaDocumento = @IdTransferenciaGlobal AND TipoMovto = CASE WHEN @EsDoctoEntrada = 1 THEN 'E' ELSE 'S' END\r\n                                                AND IdTipoDocumento = (SELECT IdTipoDocumento FROM TiposDocumentos WHERE Descripcion = 'TRANSFERENCIA GLOBAL')",
                    new Sql.Parametro("@EsDoctoEntrada", SqlDbType.Bit, EsDoctoEntrada),
                    new Sql.Parametro("@IdTransferenciaGlobal", SqlDbType.Int, IdTransferenciaGlobal),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TransferenciasGlobales.cs");
                return false;
            }
        }
    }
}
