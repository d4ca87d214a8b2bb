/*
 * Reads and writes ticket configuration records through the Sql helper, passing idLicencia as the
 * first argument of every Sql call. The read methods select from the vwConfiguracionTickets view,
 * and some of them left-join BinariosConfiguracionTicket to add the stored Blob. The write methods
 * call stored procedures with parameter arrays built from their arguments. Every method catches
 * any exception, logs it through Sql.RegistrarError with idUsuario and this file's name, and
 * returns a fallback instead of throwing: an empty DataTable, 0 or false. The class has no fields,
 * so no state is shared between calls and the methods can be called in any order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Windows.Forms;

namespace IxdeRex
{
    /// <summary>
    /// No exception leaves these methods, so callers learn about a failure only from the fallback
    /// return value or from the error log.
    /// </summary>
    public static class ConfiguracionTickets
    {
        /// <summary>
        /// Returns configurations of one type for every company, without the Blob column.
        /// ObtenerConfiguracionTicketPorEmpresaPorTipo narrows this to one company and adds the
        /// Blob.
        /// </summary>
        public static DataTable ObtenerConfiguracionTicketPorTipo(int idLicencia, int idUsuario, int tipoConfiguracionTicket)
        {
            // Starting from a blank table means a failed query returns a table with no rows and no
            // columns, so callers should check Rows.Count before reading any field.
            DataTable DT = new DataTable();
            try
            {
                // The type is bound as an Int parameter rather than pasted into the SQL text.
                DT = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionTickets WHERE TipoConfiguracionTicket = @TipoConfiguracionTicket", 
                    new Sql.Parametro("@TipoConfiguracionTicket",SqlDbType.Int,tipoConfiguracionTicket));
            }
            catch (Exception Ex)
            {
                // Ex.Message is logged as the short text and Ex.ToString() as the full text with
                // the stack trace, both tagged with this file name. The blank table created above
                // is then returned.
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "ConfiguracionTickets.cs");
            }
            return DT;
        }
        /// <summary>
        /// The query does not limit the number of rows: if several configurations share the same
        /// company and type, all of them are returned.
        /// </summary>
        public static DataTable ObtenerConfiguracionTicketPorEmpresaPorTipo(int idLicencia, int idUsuario, int idEmpresa, int tipoConfiguracionTicket)
        {
            DataTable DT = new DataTable();
            try
            {
                // The LEFT JOIN keeps configurations that have no row in
                // BinariosConfiguracionTicket, and for those the Blob column holds DBNull rather
                // than the row being dropped.
                DT = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT C.*, B.Blob FROM vwConfiguracionTickets AS C 
                        LEFT JOIN BinariosConfiguracionTicket AS B ON C.IdConfiguracionTicket = B.IdConfiguracionTicket
                        WHERE TipoConfiguracionTicket = @TipoConfiguracionTicket AND IdEmpresa = @IdEmpresa", 
                    new Sql.Parametro("@TipoConfiguracionTicket", SqlDbType.Int, tipoConfiguracionTicket),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "ConfiguracionTickets.cs");
            }
            return DT;
        }
        /// <summary>
        /// Looks up a single configuration by its id. Unlike the company and list readers, this
        /// query does not join the binary table, so its rows have no Blob column.
        /// </summary>
        public static DataTable ObtenerConfiguracionTicket(int idLicencia, int idUsuario, int IdConfiguracionTicket)
        {
            DataTable DT = new DataTable();
            try
            {
                DT = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionTickets WHERE IdConfiguracionTicket = @IdConfiguracionTicket",
                    new Sql.Parametro("@IdConfiguracionTicket", SqlDbType.Int, IdConfiguracionTicket));
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "ConfiguracionTickets.cs");
            }
            return DT;
        }
        public static DataTable ObtenerConfiguracionesTicket(int idLicencia, int idUsuario)
        {
            DataTable DT = new DataTable();
            try
            {
                // There is no WHERE clause, so this returns every configuration of every type and
                // company, each with its Blob or DBNull.
                DT = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT C.*, B.Blob FROM vwConfiguracionTickets AS C LEFT JOIN BinariosConfiguracionTicket AS B ON C.IdConfiguracionTicket = B.IdConfiguracionTicket");
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "ConfiguracionTickets.cs");
            }
            return DT;
        }
        /// <summary>
        /// Selects configurations that have a logo URL but no stored binary. The same rows would
        /// then appear in ObtenerConfiguracionesTicket with a DBNull Blob.
        /// </summary>
        public static DataTable ObtenerConfiguracionesTicketConURL(int idLicencia, int idUsuario)
        {
            DataTable DT = new DataTable();
            try
            {
                // B.Blob IS NULL matches both a missing binary row, where the left join yields
                // NULL, and a binary row whose Blob is NULL. UrlLogotipo != '' also drops rows
                // whose UrlLogotipo is NULL, because a comparison with NULL is never true in SQL.
                DT = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT C.*, B.Blob FROM vwConfiguracionTickets AS C LEFT JOIN BinariosConfiguracionTicket AS B ON C.IdConfiguracionTicket = B.IdConfiguracionTicket WHERE B.Blob IS NULL AND UrlLogotipo != ''");
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "ConfiguracionTickets.cs");
            }
            return DT;
        }
        /// <summary>
        /// Inserts a configuration through the AgregarConfiguracionTicket procedure and returns the
        /// scalar that the procedure yields, converted to int, or 0 on any failure. A null int?
        /// argument boxes to a null object before it reaches Sql.Parametro.
        /// </summary>
        public static int AgregarConfiguracionTicketRetId(int idLicencia, int idUsuario, int TipoConfiguracionTicket, Boolean Logotipo, 
            Boolean RazonSocial, Boolean RFC, Boolean RegimenFiscal, Boolean LugarExpedicion, String FuenteLugarExpedicion, 
            String CamposLugarExpedicion, Boolean Telefono, String MensajePie, int IdEmpresa, Boolean TelefonoAlmacen, 
            Boolean UnidadProducto, Boolean PrecioUnitario, Boolean Importe, Boolean ImporteConLetra, Boolean SubTotal, 
            Boolean ImporteImpuestos, Boolean ImporteIEPS, Boolean ImporteTotal, Boolean ImporteFormaPago, Boolean ReferenciaPedido, 
            Boolean ObservacionesPedido, Boolean ObservacionesDetalle, Boolean PorcDescuentoDetalle, Boolean CP, Boolean CorreoContacto, 
            String urlLogotipo, string alineacionEncabezado, string alineacionPie, Boolean CortarPapel, Boolean AbrirCajon, string CadenaCortarPapel, 
            string CadenaAbrirCajon, Boolean DatosCliente, String CamposDatosCliente, Boolean DiasCredito, Boolean NombreEmpresa, 
            int? NumeroDecimalesImportes, int? NumeroDecimalesUnidades, Boolean NumeroArticulos, Boolean MovtoNegativos, Boolean TipoCambio, 
            Boolean UsaDisenador, int? IdReporte, int NumeroImpresiones, int NumeroReImpresiones)
        {
            Int32 Retorno = 0;
            try
            {
                // Convert.ToInt32 turns a null result into 0. A DBNull result throws
                // InvalidCastException, which lands in the catch and also leaves 0. MovtoNegativos
                // is sent as @MovimientosNegativosVenta, and idUsuario is sent to the procedure as
                // @IdUsuario as well as being used for the error log.
                Retorno = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarConfiguracionTicket", CommandType.StoredProcedure,  new Sql.Parametro[]
                    {
                        new Sql.Parametro("@TipoConfiguracionTicket", SqlDbType.Int, TipoConfiguracionTicket),
                        new Sql.Parametro("@Logotipo", SqlDbType.Bit, Logotipo),
                        new Sql.Parametro("@RazonSocial", SqlDbType.Bit, RazonSocial),
                        new Sql.Parametro("@RFC", SqlDbType.Bit, RFC),
                        new Sql.Parametro("@RegimenFiscal", SqlDbType.Bit, RegimenFiscal),
                        new Sql.Parametro("@LugarExpedicion", SqlDbType.Bit, LugarExpedicion),
                        new Sql.Parametro("@FuenteLugarExpedicion", SqlDbType.NVarChar, FuenteLugarExpedicion),
                        new Sql.Parametro("@CamposLugarExpedicion", SqlDbType.NVarChar, CamposLugarExpedicion),
                        new Sql.Parametro("@Telefono", SqlDbType.Bit, Telefono),
                        new Sql.Parametro("@MensajePie", SqlDbType.NVarChar, MensajePie),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                        new Sql.Parametro("@TelefonoAlmacen", SqlDbType.Bit, TelefonoAlmacen),
                        new Sql.Parametro("@UnidadProducto", SqlDbType.Bit, UnidadProducto),
                        new Sql.Parametro("@PrecioUnitario", SqlDbType.Bit, PrecioUnitario),
                        new Sql.Parametro("@Importe", SqlDbType.Bit, Importe),
                        new Sql.Parametro("@ImporteConLetra", SqlDbType.Bit, ImporteConLetra),
                        new Sql.Parametro("@SubTotal", SqlDbType.Bit, SubTotal),
                        new Sql.Parametro("@ImporteImpuestos", SqlDbType.Bit, ImporteImpuestos),
                        new Sql.Parametro("@ImporteIEPS", SqlDbType.Bit, ImporteIEPS),
                        new Sql.Parametro("@ImporteTotal", SqlDbType.Bit, ImporteTotal),
                        new Sql.Parametro("@ImporteFormaPago", SqlDbType.Bit, ImporteFormaPago),
                        new Sql.Parametro("@ReferenciaPedido", SqlDbType.Bit, ReferenciaPedido),
                        new Sql.Parametro("@ObservacionesPedido", SqlDbType.Bit, ObservacionesPedido),
                        new Sql.Parametro("@ObservacionesDetalle", SqlDbType.Bit, ObservacionesDetalle),
                        new Sql.Parametro("@PorcDescuentoDetalle", SqlDbType.Bit, PorcDescuentoDetalle),
                        new Sql.Parametro("@CP", SqlDbType.Bit, CP),
                        new Sql.Parametro("@CorreoContacto", SqlDbType.Bit, CorreoContacto),
                        new Sql.Parametro("@UrlLogotipo", SqlDbType.NVarChar, urlLogotipo),
                        new Sql.Parametro("@AlineacionEncabezado", SqlDbType.NVarChar, alineacionEncabezado),
                        new Sql.Parametro("@AlineacionPie", SqlDbType.NVarChar, alineacionPie),
                        new Sql.Parametro("@CortarPapel", SqlDbType.Bit, CortarPapel),
                        new Sql.Parametro("@AbrirCajon", SqlDbType.Bit, AbrirCajon),
                        new Sql.Parametro("@CadenaCortarPapel", SqlDbType.NVarChar, CadenaCortarPapel),
                        new Sql.Parametro("@CadenaAbrirCajon", SqlDbType.NVarChar, CadenaAbrirCajon),
                        new Sql.Parametro("@DatosCliente", SqlDbType.Bit, DatosCliente),
                        new Sql.Parametro("@CamposDatosCliente", SqlDbType.NVarChar, CamposDatosCliente),
                        new Sql.Parametro("@DiasCredito", SqlDbType.Bit, DiasCredito),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                        new Sql.Parametro("@NombreEmpresa", SqlDbType.Bit, NombreEmpresa),
                        new Sql.Parametro("@NumeroDecimalesImportes", SqlDbType.Int, NumeroDecimalesImportes),
                        new Sql.Parametro("@NumeroDecimalesUnidades", SqlDbType.Int, NumeroDecimalesUnidades),
                        new Sql.Parametro("@NumeroArticulos", SqlDbType.Bit, NumeroArticulos),
                        new Sql.Parametro("@MovimientosNegativosVenta", SqlDbType.Bit, MovtoNegativos),
                        new Sql.Parametro("@TipoCambio", SqlDbType.Bit, TipoCambio),
                        new Sql.Parametro("@UsaDisenador", SqlDbType.Bit, UsaDisenador),
                        new Sql.Parametro("@IdReporte", SqlDbType.Int, IdReporte),
                        new Sql.Parametro("@NumeroImpresiones", SqlDbType.Int, NumeroImpresiones),
                        new Sql.Parametro("@NumeroReImpresiones", SqlDbType.Int, NumeroReImpresiones)
                    }));
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "ConfiguracionTickets.cs");
            }
            // A 0 here means the call, or the conversion of its result, failed, because the catch
            // leaves Retorno at its initial value.
            return Retorno;
        }
        /// <summary>
        /// Returns the highest IdConfiguracionTicket plus one, read straight from the
        /// ConfiguracionTickets table rather than from the view.
        /// </summary>
        public static int ObtenerMaximoConfigTickets(int idLicencia, int idUsuario)
        {
            Int32 MaxCobrar = 0;
            try
            {
                // With ids 3 and 7 the query yields 8. With an empty table, MAX is NULL, ISNULL
                // turns it into 0, and the result is 1. CommandType.Text marks this as inline SQL
                // rather than a procedure name.
                MaxCobrar = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "select isnull(max(IdConfiguracionTicket),0) + 1 from ConfiguracionTickets", CommandType.Text)); ;
            }
            catch (Exception Ex)
            {
                // On failure MaxCobrar stays 0. No nonnegative id set can produce 0, so a 0 result
                // points to an error.
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "ConfiguracionTickets.cs");
            }
            return MaxCobrar;
        }
        /// <summary>
        /// Updates a configuration through the ModificarConfiguracionTicket procedure, sending the
        /// same fields as AgregarConfiguracionTicketRetId plus the id to change. It returns true
        /// whenever the call raises no exception, which alone does not show that a row with that id
        /// existed.
        /// </summary>
        public static Boolean ModificarConfiguracionTicket(int idLicencia, int idUsuario, int IdConfiguracionTicket, int TipoConfiguracionTicket, Boolean Logotipo,
            Boolean RazonSocial, Boolean RFC, Boolean RegimenFiscal, Boolean LugarExpedicion, String FuenteLugarExpedicion,
            String CamposLugarExpedicion, Boolean Telefono, String MensajePie, int IdEmpresa, Boolean TelefonoAlmacen,
            Boolean UnidadProducto, Boolean PrecioUnitario, Boolean Importe, Boolean ImporteConLetra, Boolean SubTotal,
            Boolean ImporteImpuestos, Boolean ImporteIEPS, Boolean ImporteTotal, Boolean ImporteFormaPago, Boolean ReferenciaPedido,
            Boolean ObservacionesPedido, Boolean ObservacionesDetalle, Boolean PorcDescuentoDetalle, Boolean CP, Boolean CorreoContacto,
            String urlLogotipo, String alineacionEncabezado, string alineacionPie, Boolean CortarPapel, Boolean AbrirCajon, string CadenaCortarPapel,
            String CadenaAbrirCajon, Boolean DatosCliente, String CamposDatosCliente, Boolean DiasCredito, Boolean NombreEmpresa, 
            int? NumeroDecimalesImportes, int? NumeroDecimalesUnidades, Boolean NumeroArticulos, Boolean MovtoNegativos, Boolean tipoCambio, 
            Boolean UsaDisenador, int? IdReporte, int NumeroImpresiones, int NumeroReImpresiones)
        {
            try
            {
                // The array repeats the insert's names and order with @IdConfiguracionTicket
                // first. Here too MovtoNegativos maps to @MovimientosNegativosVenta, and
                // tipoCambio maps to @TipoCambio.
                Sql.EjecutarSP(idLicencia, "ModificarConfiguracionTicket", new Sql.Parametro[]
                    {
                        new Sql.Parametro("@IdConfiguracionTicket", SqlDbType.Int, IdConfiguracionTicket),
                        new Sql.Parametro("@TipoConfiguracionTicket", SqlDbType.Int, TipoConfiguracionTicket),
                        new Sql.Parametro("@Logotipo", SqlDbType.Bit, Logotipo),
                        new Sql.Parametro("@RazonSocial", SqlDbType.Bit, RazonSocial),
                        new Sql.Parametro("@RFC", SqlDbType.Bit, RFC),
                        new Sql.Parametro("@RegimenFiscal", SqlDbType.Bit, RegimenFiscal),
                        new Sql.Parametro("@LugarExpedicion", SqlDbType.Bit, LugarExpedicion),
                        new Sql.Parametro("@FuenteLugarExpedicion", SqlDbType.NVarChar, FuenteLugarExpedicion),
                        new Sql.Parametro("@CamposLugarExpedicion", SqlDbType.NVarChar, CamposLugarExpedicion),
                        new Sql.Parametro("@Telefono", SqlDbType.Bit, Telefono),
                        new Sql.Parametro("@MensajePie", SqlDbType.NVarChar, MensajePie),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                        new Sql.Parametro("@TelefonoAlmacen", SqlDbType.Bit, TelefonoAlmacen),
                        new Sql.Parametro("@UnidadProducto", SqlDbType.Bit, UnidadProducto),
                        new Sql.Parametro("@PrecioUnitario", SqlDbType.Bit, PrecioUnitario),
                        new Sql.Parametro("@Importe", SqlDbType.Bit, Importe),
                        new Sql.Parametro("@ImporteConLetra", SqlDbType.Bit, ImporteConLetra),
                        new Sql.Parametro("@SubTotal", SqlDbType.Bit, SubTotal),
                        new Sql.Parametro("@ImporteImpuestos", SqlDbType.Bit, ImporteImpuestos),
                        new Sql.Parametro("@ImporteIEPS", SqlDbType.Bit, ImporteIEPS),
                        new Sql.Parametro("@ImporteTotal", SqlDbType.Bit, ImporteTotal),
                        new Sql.Parametro("@ImporteFormaPago", SqlDbType.Bit, ImporteFormaPago),
                        new Sql.Parametro("@ReferenciaPedido", SqlDbType.Bit, ReferenciaPedido),
                        new Sql.Parametro("@ObservacionesPedido", SqlDbType.Bit, ObservacionesPedido),
                        new Sql.Parametro("@ObservacionesDetalle", SqlDbType.Bit, ObservacionesDetalle),
                        new Sql.Parametro("@PorcDescuentoDetalle", SqlDbType.Bit, PorcDescuentoDetalle),
                        new Sql.Parametro("@CP", SqlDbType.Bit, CP),
                        new Sql.Parametro("@CorreoContacto", SqlDbType.Bit, CorreoContacto),
                        new Sql.Parametro("@UrlLogotipo", SqlDbType.NVarChar, urlLogotipo),
                        new Sql.Parametro("@AlineacionEncabezado", SqlDbType.NVarChar, alineacionEncabezado),
                        new Sql.Parametro("@AlineacionPie", SqlDbType.NVarChar, alineacionPie),
                        new Sql.Parametro("@CortarPapel", SqlDbType.Bit, CortarPapel),
                        new Sql.Parametro("@AbrirCajon", SqlDbType.Bit, AbrirCajon),
                        new Sql.Parametro("@CadenaCortarPapel", SqlDbType.NVarChar, CadenaCortarPapel),
                        new Sql.Parametro("@CadenaAbrirCajon", SqlDbType.NVarChar, CadenaAbrirCajon),
                        new Sql.Parametro("@DatosCliente", SqlDbType.Bit, DatosCliente),
                        new Sql.Parametro("@CamposDatosCliente", SqlDbType.NVarChar, CamposDatosCliente),
                        new Sql.Parametro("@DiasCredito", SqlDbType.Bit, DiasCredito),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                        new Sql.Parametro("@NombreEmpresa", SqlDbType.Bit, NombreEmpresa),
                        new Sql.Parametro("@NumeroDecimalesImportes", SqlDbType.Int, NumeroDecimalesImportes),
                        new Sql.Parametro("@NumeroDecimalesUnidades", SqlDbType.Int, NumeroDecimalesUnidades),
                        new Sql.Parametro("@NumeroArticulos", SqlDbType.Bit, NumeroArticulos),
                        new Sql.Parametro("@MovimientosNegativosVenta", SqlDbType.Bit, MovtoNegativos),
                        new Sql.Parametro("@TipoCambio", SqlDbType.Bit, tipoCambio),
                        new Sql.Parametro("@UsaDisenador", SqlDbType.Bit, UsaDisenador),
                        new Sql.Parametro("@IdReporte", SqlDbType.Int, IdReporte),
                        new Sql.Parametro("@NumeroImpresiones", SqlDbType.Int, NumeroImpresiones),
                        new Sql.Parametro("@NumeroReImpresiones", SqlDbType.Int, NumeroReImpresiones)
                    });
                return true;
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "ConfiguracionTickets.cs");
                // False means the procedure call threw; the error has already been logged above,
                // so the caller only needs to react to the result.
                return false;
            }
        }
        /// <summary>
        /// Changes only the logo URL of one configuration and sends no binary. After this call,
        /// ObtenerConfiguracionesTicketConURL lists the row only if it still has no Blob.
        /// </summary>
        public static bool ActualizarLogotipoConfiguracionTicket(int idLicencia, int idUsuario, int IdConfiguracionTicket, string urlLogotipo)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarLogotipoConfiguracionTicket", new Sql.Parametro[]
                    {
                        new Sql.Parametro("@IdConfiguracionTicket", SqlDbType.Int, IdConfiguracionTicket),
                        new Sql.Parametro("@UrlLogotipo", SqlDbType.NVarChar, urlLogotipo),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    });
                return true;
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "ConfiguracionTickets.cs");
                return false;
            }
        }
        /// <summary>
        /// Runs the BajaConfiguracionTicket procedure for one id together with the acting user. As
        /// with the other writes, true means only that no exception was raised.
        /// </summary>
        public static Boolean BajaConfiguracionTicket(int idLicencia, int idUsuario, int IdConfiguracionTicket)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaConfiguracionTicket", new Sql.Parametro[]
                    {
                        new Sql.Parametro("@IdConfiguracionTicket", SqlDbType.Int, IdConfiguracionTicket),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    });
                return true;
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "ConfiguracionTickets.cs");
                return false;
            }
        }
        /// <summary>
        /// Sets the tax and discount breakdown flags, which are not among the parameters of
        /// AgregarConfiguracionTicketRetId or ModificarConfiguracionTicket. Within this class, this
        /// method is the only path for those two values.
        /// </summary>
        public static bool ActualizarConfigTicketImpuestosDescuentos(int idLicencia, int idUsuario, int IdConfiguracionTicket, bool DesglosarImpuestos, bool DesglosarDescuentos)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarConfigTicketImpuestosDescuentos", new Sql.Parametro[]
                    {
                        new Sql.Parametro("@IdConfiguracionTicket", SqlDbType.Int, IdConfiguracionTicket),
                        new Sql.Parametro("@DesglosarImpuestos", SqlDbType.Bit, DesglosarImpuestos),
                        new Sql.Parametro("@DesglosarDescuentos", SqlDbType.Bit, DesglosarDescuentos),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    });
                return true;
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "ConfiguracionTickets.cs");
                return false;
            }
        }
        /// <summary>
        /// Asks the ExisteConfiguracionTicket procedure whether the company already has a
        /// configuration of the given type.
        /// </summary>
        public static bool ExisteConfiguracionTicket(int idLicencia, int idUsuario, int IdEmpresa, int IdTipoConfiguracionTicket)
        {
            try
            {
                // Convert.ToBoolean maps a numeric 0 to false and any other number to true, so a
                // result of 2 gives true, and a null result gives false. A DBNull result or a
                // non-numeric string throws, and the catch turns that into false.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteConfiguracionTicket", CommandType.StoredProcedure, 
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa), new Sql.Parametro("@TipoConfiguracionTicket", SqlDbType.Int, IdTipoConfiguracionTicket)));
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "ConfiguracionTickets.cs");
                // A failure and a missing configuration both give false; only the logged error
                // tells the two cases apart.
                return false;
            }
        }
    }
}
