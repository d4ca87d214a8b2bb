/*
 * Wraps four stored procedures that store and read pedidos Oxxo: one inserts a header and returns
 * the scalar the procedure yields, one inserts a detail line, and two read rows back as
 * DataTables. A detail line carries an idPedidoOxxo, so it can only refer to a header whose id
 * AgregarPedidoOxxo has already returned. Each method catches any exception, logs it through
 * Sql.RegistrarError with the license, user and this file's name, and returns a fallback value (0,
 * false or an empty table) instead of throwing. Callers must therefore check the return value.
 */
using System;
using System.Data;
using static IxdeRex.Sql;

namespace IxdeRex
{
    public static class PedidosOxxo
    {
        public static int AgregarPedidoOxxo
        (int idLicencia
        , int idUsuario
        , string referencia
        , double valor
        , double iva
        , double neto
        )
        {
            try
            {
                // Convert.ToInt32 turns a null scalar into 0 without throwing, while DBNull or a
                // non-numeric value throws and falls into the catch below.
                return Convert.ToInt32(ObtenerEscalar(idLicencia, "AgregarPedidoOxxo", CommandType.StoredProcedure, new Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                            , new Parametro("@Referencia", SqlDbType.NVarChar, referencia)
                            , new Parametro("@Valor", SqlDbType.Float, valor)
                            , new Parametro("@Iva", SqlDbType.Float, iva)
                            , new Parametro("@Neto", SqlDbType.Float, neto)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PedidosOxxo.cs");
                // Zero is the failure value, and the error has already been logged here.
                return 0;
            }
        }

        /// <summary>
        /// The idUsuario argument is not sent to the procedure; it is used only when logging an
        /// error.
        /// </summary>
        public static bool AgregarDetallePedidoOxxo
        (int idLicencia
        , int idUsuario
        , int idPedidoOxxo
        , string referencia
        ,int linea
        , string tipoMovimiento
        ,string tienda
        ,string numeroRecibo
        ,string numeroOrden
        , string numeroPedidoAdicional
        , string numeroRemision
        , DateTime fecha
        , double valor
        , double iva
        , double neto
        )
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarDetallePedidoOxxo"

                        , new Parametro("@IdPedidoOxxo", SqlDbType.Int, idPedidoOxxo)
                            , new Parametro("@Referencia", SqlDbType.NVarChar, referencia)
                            , new Parametro("@Linea", SqlDbType.Int, linea)
                            , new Parametro("@TipoMovimiento", SqlDbType.NVarChar, tipoMovimiento)
                            , new Parametro("@Tienda", SqlDbType.NVarChar, tienda)
                            , new Parametro("@NumeroRecibo", SqlDbType.NVarChar, numeroRecibo)
                            , new Parametro("@NumeroOrden", SqlDbType.NVarChar, numeroOrden)
                            , new Parametro("@NumeroPedidoAdicional", SqlDbType.NVarChar, numeroPedidoAdicional)
                            , new Parametro("@NumeroRemision", SqlDbType.NVarChar, numeroRemision)
                            , new Parametro("@Fecha", SqlDbType.DateTime, fecha)
                            , new Parametro("@Valor", SqlDbType.Float, valor)
                            , new Parametro("@Iva", SqlDbType.Float, iva)
                            , new Parametro("@Neto", SqlDbType.Float, neto));
                // True only means EjecutarSP returned without throwing; no affected-row count is
                // checked.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PedidosOxxo.cs");
                return false;
            }
        }

        /// <summary>
        /// The range is passed to the procedure unchanged, and idUsuario is used only for error
        /// logging.
        /// </summary>
        public static System.Data.DataTable ObtenerPedidosOxxo(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerPedidosOxxo", new Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial)
                , new Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PedidosOxxo.cs");
                // On failure this returns a table with no columns and no rows, which looks the
                // same by row count as a range with no pedidos.
                return new System.Data.DataTable();
            }
        }
        public static System.Data.DataTable ObtenerPedidoOxxo(int idLicencia, int idUsuario, int idPedidoOxxo)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerPedidoOxxo", new Parametro("@IdPedidoOxxo", SqlDbType.Int, idPedidoOxxo));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PedidosOxxo.cs");
                // An id with no matching pedido and a failed query can both end up as a table with
                // zero rows.
                return new System.Data.DataTable();
            }
        }
    }
}
