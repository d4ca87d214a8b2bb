/*
 * Converts the DataTable rows fetched through the static Devoluciones class into lists of
 * clDevoluciones objects, one object per row, and also reports whether any row exists for a given
 * IdPedido. Each list method follows the same path: it fetches a table, walks its rows in order
 * and copies each named column into a new object. A NULL column becomes 0, false, an empty string
 * or 1900-01-01. A failure while walking the rows goes to Sql.RegistrarError, and the list built
 * so far is still returned, so callers get an empty or partial list instead of an exception. No
 * method reads the state of the instance it is called on, so any instance, including one from the
 * parameterless constructor, can serve as the entry point.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    /// <summary>
    /// The class is both the record that holds one row's values and the host of the query methods.
    /// The query methods only create and fill new instances and never write to the instance they
    /// are called on, so calling them does not disturb a record the caller already holds.
    /// </summary>
    public class clDevoluciones
    {
        /// <summary>
        /// Each mapping method sets this to 0 on every row it returns. The two-argument constructor
        /// takes it from its caller. Any other value can only come from that constructor or from
        /// direct assignment, because no code here chooses one.
        /// </summary>
        public int IdRespuesta { get; set; }
        /// <summary>
        /// Mapped rows always carry the literal "Exito!", even when the list they sit in was cut
        /// short by a failure on a later row.
        /// </summary>
        public string MensajeRespuesta { get; set; }
        /// <summary>
        /// This is the only key mapped without a DBNull guard. A NULL IdDevolucion column makes its
        /// row fail to convert, so every object that reaches a returned list holds an id parsed
        /// from the table, never a default 0.
        /// </summary>
        public int IdDevolucion { get; set; }
        public int IdAlmacen { get; set; }
        public string NombreAlmacen { get; set; }
        public int IdCliente { get; set; }
        public string RazonSocialCliente { get; set; }
        public int IdVendedor { get; set; }
        public string NombreVendedor { get; set; }
        public string UsuarioVendedor { get; set; }
        public int IdEstatusDevolucion { get; set; }
        public string EstatusDevolucion { get; set; }
        /// <summary>
        /// SubTotal through ImporteDescuento are decimal, so amounts keep their exact decimal
        /// digits through the mapping. A NULL in any of them becomes 0 and is not flagged, so 0
        /// here can mean either a stored zero or a missing value.
        /// </summary>
        public decimal SubTotal { get; set; }
        public decimal ImporteTotal { get; set; }
        public decimal ImporteImpuestos { get; set; }
        public decimal ImporteImpuestoEspeciales { get; set; }
        /// <summary>
        /// This is decimal rather than an integer, so a fractional quantity such as 2.5 survives
        /// the mapping unchanged.
        /// </summary>
        public decimal CantidadProductos { get; set; }
        public decimal PorcDescuento { get; set; }
        public decimal ImporteDescuento { get; set; }
        public string Referencia { get; set; }
        /// <summary>
        /// EnUso, IdUsuarioEnUso and UsuarioEnUso are mapped independently of each other. Nothing
        /// here checks that they agree, for example that a false EnUso comes with IdUsuarioEnUso 0
        /// and an empty UsuarioEnUso.
        /// </summary>
        public bool EnUso { get; set; }
        public int IdUsuarioEnUso { get; set; }
        public string UsuarioEnUso { get; set; }
        public int IdDocumentoCONTPAQ { get; set; }
        public bool EnviadoACONTPAQ { get; set; }
        /// <summary>
        /// This holds 1900-01-01 when the column is NULL or when the object comes from the
        /// two-argument constructor. The parameterless constructor leaves it at DateTime.MinValue
        /// instead, so a test for "not set" has to allow for both values.
        /// </summary>
        public DateTime FechaHoraEnviadoCONTPAQ { get; set; }
        public int IdUsuarioEnviaCONTPAQ { get; set; }
        public string UsuarioEnviaCONTPAQ { get; set; }
        public string Observaciones { get; set; }
        /// <summary>
        /// This becomes an empty string both for a NULL column and for an empty stored value, and
        /// the mapping cannot tell the two apart.
        /// </summary>
        public string ClaveMonedaExtranjera { get; set; }
        /// <summary>
        /// A NULL column maps to 0, not 1. A caller that multiplies an amount by this value
        /// therefore gets 0 for such rows, for example 150.00 × 0 = 0.
        /// </summary>
        public decimal ValorTipoCambio { get; set; }
        /// <summary>
        /// FechaHoraAlta and FechaHoraCambio follow the same NULL-to-1900-01-01 rule as
        /// FechaHoraEnviadoCONTPAQ. All three are rebuilt from text, so they lose fractions of a
        /// second on the way in.
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public string UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        /// <summary>
        /// IdRazonDevolucion is converted straight from the column object, while
        /// ClaveRazonDevolucion and DescripcionRazonDevolucion are plain text copies that turn NULL
        /// into "".
        /// </summary>
        public int IdRazonDevolucion { get; set; }
        public string ClaveRazonDevolucion { get; set; }
        public string DescripcionRazonDevolucion { get; set; }
        /// <summary>
        /// Serie is text. Folio is an int converted straight from the column object rather than
        /// from its text, unlike most of the integer fields.
        /// </summary>
        public string Serie { get; set; }
        public int Folio { get; set; }
        /// <summary>
        /// IdCaja falls back to 0 when NULL, like the other ids, and is converted from the column
        /// object rather than from its text.
        /// </summary>
        public int IdCaja { get; set; }
        /// <summary>
        /// This is converted with Convert.ToBoolean(object), unlike EnUso and EnviadoACONTPAQ,
        /// which go through their text first. It therefore also accepts a numeric column, mapping 0
        /// to false and any other number to true.
        /// </summary>
        public bool CorteCaja { get; set; }

        /// <summary>
        /// Leaves every string null, every number 0, every bool false and every DateTime at
        /// DateTime.MinValue. The mapping methods use this constructor and then set each property
        /// through an object initializer, so none of these defaults survives into a mapped row.
        /// </summary>
        public clDevoluciones()
        {
        }

        /// <summary>
        /// Builds a record that carries only a response code and message. Its strings are set to ""
        /// and its dates to 1900-01-01, which matches what the mapping methods substitute for NULL
        /// columns, so consumers can test one set of defaults for both sources.
        /// </summary>
        public clDevoluciones(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
            // The ids are zeroed here with the same value the mapping methods use for NULL id
            // columns.
            IdDevolucion = 0;
            IdAlmacen = 0;
            NombreAlmacen = "";
            IdCliente = 0;
            RazonSocialCliente = "";
            IdVendedor = 0;
            NombreVendedor = "";
            UsuarioVendedor = "";
            IdEstatusDevolucion = 0;
            EstatusDevolucion = "";
            SubTotal = 0;
            ImporteTotal = 0;
            ImporteImpuestos = 0;
            ImporteImpuestoEspeciales = 0;
            CantidadProductos = 0;
            PorcDescuento = 0;
            ImporteDescuento = 0;
            Referencia = "";
            EnUso = false;
            IdUsuarioEnUso = 0;
            UsuarioEnUso = "";
            IdDocumentoCONTPAQ = 0;
            EnviadoACONTPAQ = false;
            // new DateTime(1900,1,1) has Kind Unspecified. Dates parsed back from text by the
            // mapping methods also come back Unspecified, because the text they parse carries no
            // offset.
            FechaHoraEnviadoCONTPAQ = new DateTime(1900,1,1);
            IdUsuarioEnviaCONTPAQ = 0;
            UsuarioEnviaCONTPAQ = "";
            Observaciones = "";
            ClaveMonedaExtranjera = "";
            ValorTipoCambio = 0;
            // These three dates share one sentinel, so a caller comparing any of them with the
            // others sees them as equal when all are unset.
            FechaHoraAlta = new DateTime(1900,1,1);
            IdUsuarioCambio = 0;
            UsuarioCambio = "";
            FechaHoraCambio = new DateTime(1900,1,1);
            IdRazonDevolucion = 0;
            ClaveRazonDevolucion = "";
            DescripcionRazonDevolucion = "";
            Serie = "";
            Folio = 0;
            IdCaja = 0;
            CorteCaja = false;
        }

        /// <summary>
        /// Maps every row returned for idDevolucion. The result is a list rather than a single
        /// object, so a caller expecting one record must check Count. A count of 0 means either no
        /// row or a failure, and duplicate rows in the table become duplicate objects, because
        /// nothing de-duplicates them.
        /// </summary>
        public List<clDevoluciones> ObtenerDevolucion(int idLicencia, int idUsuario, int idDevolucion)
        {
            // The local is named List, so inside this method List.Add refers to this variable and
            // not to the generic type. It is created before the query so the method can still
            // return a non-null list after a logged failure.
            List<clDevoluciones> List = new List<clDevoluciones>();
            // This call sits before the try block. An exception thrown while fetching the table is
            // therefore not logged here and reaches the caller directly; only failures in the row
            // loop are caught.
            DataTable dt = Devoluciones.ObtenerDevolucion(idLicencia, idUsuario, idDevolucion);

            // The try covers the whole loop rather than each row. The first row that fails ends
            // the mapping, and rows mapped before it stay in the list.
            try
            {
                // If dt is null, reading dt.Rows throws NullReferenceException, which the catch
                // logs, and the method returns the empty list. Rows are visited in table order, so
                // the list order equals the order the data layer produced.
                foreach (DataRow dr in dt.Rows)
                {
                    // IdDevolucion is parsed from its text with no DBNull check.
                    // DBNull.Value.ToString() gives "", and Convert.ToInt32("") throws
                    // FormatException, so a row with a NULL key stops the loop at that row. Every
                    // other column falls back to 0, false, "" or 1900-01-01.
                    List.Add(new clDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDevolucion = Convert.ToInt32(dr["IdDevolucion"].ToString()),
                        IdAlmacen = dr["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdAlmacen"].ToString()),
                        NombreAlmacen = dr["NombreAlmacen"].ToString(),
                        IdCliente = dr["IdCliente"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCliente"].ToString()),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = dr["IdVendedor"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdVendedor"].ToString()),
                        NombreVendedor = dr["NombreVendedor"].ToString(),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        IdEstatusDevolucion = dr["IdEstatusDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdEstatusDevolucion"].ToString()),
                        EstatusDevolucion = dr["EstatusDevolucion"].ToString(),
                        SubTotal = dr["SubTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["SubTotal"].ToString()),
                        ImporteTotal = dr["ImporteTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteTotal"].ToString()),
                        ImporteImpuestos = dr["ImporteImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"].ToString()),
                        ImporteImpuestoEspeciales = dr["ImporteImpuestoEspeciales"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"].ToString()),
                        CantidadProductos = dr["CantidadProductos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["CantidadProductos"].ToString()),
                        PorcDescuento = dr["PorcDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PorcDescuento"].ToString()),
                        ImporteDescuento = dr["ImporteDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteDescuento"].ToString()),
                        Referencia = dr["Referencia"].ToString(),
                        EnUso = dr["EnUso"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnUso"].ToString()),
                        IdUsuarioEnUso = dr["IdUsuarioEnUso"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"].ToString()),
                        UsuarioEnUso = dr["UsuarioEnUso"].ToString(),
                        IdDocumentoCONTPAQ = dr["IdDocumentoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"].ToString()),
                        EnviadoACONTPAQ = dr["EnviadoACONTPAQ"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnviadoACONTPAQ"].ToString()),
                        FechaHoraEnviadoCONTPAQ = dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"].ToString()),
                        UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"].ToString(),
                        Observaciones = dr["Observaciones"].ToString(),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = dr["ValorTipoCambio"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"].ToString()),
                        FechaHoraAlta = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = dr["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        FechaHoraCambio = dr["FechaHoraCambio"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString()),
                        IdRazonDevolucion = dr["IdRazonDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]),
                        ClaveRazonDevolucion = dr["ClaveRazonDevolucion"].ToString(),
                        DescripcionRazonDevolucion = dr["DescripcionRazonDevolucion"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = dr["Folio"] == DBNull.Value ? 0 :  Convert.ToInt32(dr["Folio"]),
                        IdCaja = dr["IdCaja"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = dr["CorteCaja"] == DBNull.Value ? false : Convert.ToBoolean(dr["CorteCaja"]),
                    });
                }

            }
            catch (Exception ex)
            {
                // Hands the short message, the full exception text with its stack trace and the
                // source file name to Sql.RegistrarError, tagged with the caller's licence and
                // user ids. The exception is not rethrown.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDevoluciones.cs");
            }

            // Returns whatever was added before any failure. Since each item says IdRespuesta 0
            // and "Exito!", a caller cannot tell a partial list from a complete one.
            return List;
        }

        /// <summary>
        /// Uses the same column mapping as ObtenerDevolucion, and only the data-layer call differs.
        /// Which rows come back for idDevolucion is decided there, and the EnUso, IdUsuarioEnUso
        /// and UsuarioEnUso values are copied from each row as they are.
        /// </summary>
        public List<clDevoluciones> ObtenerDevolucionEnUso(int idLicencia, int idUsuario, int idDevolucion)
        {
            // A fresh list is made on each call, and its items are new instances, so changing them
            // affects neither the DataTable nor any earlier or later result.
            List<clDevoluciones> List = new List<clDevoluciones>();
            // An exception from this call escapes unlogged, because the try starts below it. The
            // three arguments are passed through unchanged.
            DataTable dt = Devoluciones.ObtenerDevolucionEnUso(idLicencia, idUsuario, idDevolucion);

            try
            {
                // Zero rows skip the loop entirely, and an empty list comes back without the
                // logger being called.
                foreach (DataRow dr in dt.Rows)
                {
                    // EnUso and EnviadoACONTPAQ are converted from text. A bit column reads as
                    // "True" or "False", which Convert.ToBoolean(string) accepts, but a value
                    // whose text is "1" would throw FormatException and end the loop at that row.
                    List.Add(new clDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDevolucion = Convert.ToInt32(dr["IdDevolucion"].ToString()),
                        IdAlmacen = dr["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdAlmacen"].ToString()),
                        NombreAlmacen = dr["NombreAlmacen"].ToString(),
                        IdCliente = dr["IdCliente"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCliente"].ToString()),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = dr["IdVendedor"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdVendedor"].ToString()),
                        NombreVendedor = dr["NombreVendedor"].ToString(),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        IdEstatusDevolucion = dr["IdEstatusDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdEstatusDevolucion"].ToString()),
                        EstatusDevolucion = dr["EstatusDevolucion"].ToString(),
                        SubTotal = dr["SubTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["SubTotal"].ToString()),
                        ImporteTotal = dr["ImporteTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteTotal"].ToString()),
                        ImporteImpuestos = dr["ImporteImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"].ToString()),
                        ImporteImpuestoEspeciales = dr["ImporteImpuestoEspeciales"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"].ToString()),
                        CantidadProductos = dr["CantidadProductos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["CantidadProductos"].ToString()),
                        PorcDescuento = dr["PorcDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PorcDescuento"].ToString()),
                        ImporteDescuento = dr["ImporteDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteDescuento"].ToString()),
                        Referencia = dr["Referencia"].ToString(),
                        EnUso = dr["EnUso"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnUso"].ToString()),
                        IdUsuarioEnUso = dr["IdUsuarioEnUso"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"].ToString()),
                        UsuarioEnUso = dr["UsuarioEnUso"].ToString(),
                        IdDocumentoCONTPAQ = dr["IdDocumentoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"].ToString()),
                        EnviadoACONTPAQ = dr["EnviadoACONTPAQ"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnviadoACONTPAQ"].ToString()),
                        FechaHoraEnviadoCONTPAQ = dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"].ToString()),
                        UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"].ToString(),
                        Observaciones = dr["Observaciones"].ToString(),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = dr["ValorTipoCambio"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"].ToString()),
                        FechaHoraAlta = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = dr["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        FechaHoraCambio = dr["FechaHoraCambio"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString()),
                        IdRazonDevolucion = dr["IdRazonDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]),
                        ClaveRazonDevolucion = dr["ClaveRazonDevolucion"].ToString(),
                        DescripcionRazonDevolucion = dr["DescripcionRazonDevolucion"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = dr["Folio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Folio"]),
                        IdCaja = dr["IdCaja"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = dr["CorteCaja"] == DBNull.Value ? false : Convert.ToBoolean(dr["CorteCaja"]),
                    });
                }

            }
            catch (Exception ex)
            {
                // Catching Exception covers FormatException, OverflowException,
                // InvalidCastException, ArgumentException and NullReferenceException alike. Each
                // one is logged the same way, and none of them is told apart from the others.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDevoluciones.cs");
            }

            // The caller learns of a failure only through the log entry. The returned value itself
            // is still a normal list.
            return List;
        }

        /// <summary>
        /// Forwards the date range unchanged. This layer applies no check that fechaInicial is not
        /// after fechaFinal, so an inverted range is simply passed on and its meaning is left to
        /// the data layer.
        /// </summary>
        public List<clDevoluciones> ObtenerDevolucionesPorFechas(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal)
        {
            // The list is returned as built and is never sorted here. Rows from a date range keep
            // whatever order the data layer gave them.
            List<clDevoluciones> List = new List<clDevoluciones>();
            // This is the four-argument overload of the data call, chosen by argument count and
            // types. The three longer overloads below add idEstatusDevolucion, idDevolucion and
            // idAlmacen, in that order.
            DataTable dt = Devoluciones.ObtenerDevolucionesPorFechas(idLicencia, idUsuario, fechaInicial, fechaFinal);

            try
            {
                // Each pass reads one DataRow by column name. Nothing is cached between rows, so
                // every row is converted on its own.
                foreach (DataRow dr in dt.Rows)
                {
                    // Decimal fields round-trip through text in the current culture. 1234.5
                    // becomes "1234.5" or "1234,5" depending on the thread culture, and
                    // Convert.ToDecimal reads it back with that same culture, so the value
                    // survives as long as the culture does not change during the loop.
                    List.Add(new clDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDevolucion = Convert.ToInt32(dr["IdDevolucion"].ToString()),
                        IdAlmacen = dr["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdAlmacen"].ToString()),
                        NombreAlmacen = dr["NombreAlmacen"].ToString(),
                        IdCliente = dr["IdCliente"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCliente"].ToString()),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = dr["IdVendedor"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdVendedor"].ToString()),
                        NombreVendedor = dr["NombreVendedor"].ToString(),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        IdEstatusDevolucion = dr["IdEstatusDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdEstatusDevolucion"].ToString()),
                        EstatusDevolucion = dr["EstatusDevolucion"].ToString(),
                        SubTotal = dr["SubTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["SubTotal"].ToString()),
                        ImporteTotal = dr["ImporteTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteTotal"].ToString()),
                        ImporteImpuestos = dr["ImporteImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"].ToString()),
                        ImporteImpuestoEspeciales = dr["ImporteImpuestoEspeciales"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"].ToString()),
                        CantidadProductos = dr["CantidadProductos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["CantidadProductos"].ToString()),
                        PorcDescuento = dr["PorcDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PorcDescuento"].ToString()),
                        ImporteDescuento = dr["ImporteDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteDescuento"].ToString()),
                        Referencia = dr["Referencia"].ToString(),
                        EnUso = dr["EnUso"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnUso"].ToString()),
                        IdUsuarioEnUso = dr["IdUsuarioEnUso"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"].ToString()),
                        UsuarioEnUso = dr["UsuarioEnUso"].ToString(),
                        IdDocumentoCONTPAQ = dr["IdDocumentoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"].ToString()),
                        EnviadoACONTPAQ = dr["EnviadoACONTPAQ"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnviadoACONTPAQ"].ToString()),
                        FechaHoraEnviadoCONTPAQ = dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"].ToString()),
                        UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"].ToString(),
                        Observaciones = dr["Observaciones"].ToString(),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = dr["ValorTipoCambio"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"].ToString()),
                        FechaHoraAlta = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = dr["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        FechaHoraCambio = dr["FechaHoraCambio"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString()),
                        IdRazonDevolucion = dr["IdRazonDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]),
                        ClaveRazonDevolucion = dr["ClaveRazonDevolucion"].ToString(),
                        DescripcionRazonDevolucion = dr["DescripcionRazonDevolucion"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = dr["Folio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Folio"]),
                        IdCaja = dr["IdCaja"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = dr["CorteCaja"] == DBNull.Value ? false : Convert.ToBoolean(dr["CorteCaja"]),
                    });
                }

            }
            catch (Exception ex)
            {
                // The file name passed here is a fixed literal, so log entries from every method
                // in this class carry the same source and cannot be told apart by method.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDevoluciones.cs");
            }

            // A range with no matching rows and a failure on the first row both return an empty
            // list.
            return List;
        }

        /// <summary>
        /// Adds idEstatusDevolucion to the date range and forwards all five values. The returned
        /// objects carry the status actually read from each row, so a caller can compare it with
        /// the argument.
        /// </summary>
        public List<clDevoluciones> ObtenerDevolucionesPorFechas(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal, int idEstatusDevolucion)
        {
            List<clDevoluciones> List = new List<clDevoluciones>();
            // The five-argument data overload receives the status as its last value, in the same
            // position it has in this method's parameter list.
            DataTable dt = Devoluciones.ObtenerDevolucionesPorFechas(idLicencia, idUsuario, fechaInicial, fechaFinal, idEstatusDevolucion);

            try
            {
                // Status filtering is not repeated here. Every row the table holds is mapped,
                // whatever its IdEstatusDevolucion.
                foreach (DataRow dr in dt.Rows)
                {
                    // Date columns are read with ToString and then Convert.ToDateTime. The default
                    // general format has no fractional seconds, so a stored time of 10:15:30.750
                    // comes back as 10:15:30.
                    List.Add(new clDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDevolucion = Convert.ToInt32(dr["IdDevolucion"].ToString()),
                        IdAlmacen = dr["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdAlmacen"].ToString()),
                        NombreAlmacen = dr["NombreAlmacen"].ToString(),
                        IdCliente = dr["IdCliente"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCliente"].ToString()),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = dr["IdVendedor"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdVendedor"].ToString()),
                        NombreVendedor = dr["NombreVendedor"].ToString(),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        IdEstatusDevolucion = dr["IdEstatusDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdEstatusDevolucion"].ToString()),
                        EstatusDevolucion = dr["EstatusDevolucion"].ToString(),
                        SubTotal = dr["SubTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["SubTotal"].ToString()),
                        ImporteTotal = dr["ImporteTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteTotal"].ToString()),
                        ImporteImpuestos = dr["ImporteImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"].ToString()),
                        ImporteImpuestoEspeciales = dr["ImporteImpuestoEspeciales"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"].ToString()),
                        CantidadProductos = dr["CantidadProductos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["CantidadProductos"].ToString()),
                        PorcDescuento = dr["PorcDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PorcDescuento"].ToString()),
                        ImporteDescuento = dr["ImporteDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteDescuento"].ToString()),
                        Referencia = dr["Referencia"].ToString(),
                        EnUso = dr["EnUso"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnUso"].ToString()),
                        IdUsuarioEnUso = dr["IdUsuarioEnUso"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"].ToString()),
                        UsuarioEnUso = dr["UsuarioEnUso"].ToString(),
                        IdDocumentoCONTPAQ = dr["IdDocumentoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"].ToString()),
                        EnviadoACONTPAQ = dr["EnviadoACONTPAQ"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnviadoACONTPAQ"].ToString()),
                        FechaHoraEnviadoCONTPAQ = dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"].ToString()),
                        UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"].ToString(),
                        Observaciones = dr["Observaciones"].ToString(),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = dr["ValorTipoCambio"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"].ToString()),
                        FechaHoraAlta = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = dr["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        FechaHoraCambio = dr["FechaHoraCambio"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString()),
                        IdRazonDevolucion = dr["IdRazonDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]),
                        ClaveRazonDevolucion = dr["ClaveRazonDevolucion"].ToString(),
                        DescripcionRazonDevolucion = dr["DescripcionRazonDevolucion"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = dr["Folio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Folio"]),
                        IdCaja = dr["IdCaja"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = dr["CorteCaja"] == DBNull.Value ? false : Convert.ToBoolean(dr["CorteCaja"]),
                    });
                }

            }
            catch (Exception ex)
            {
                // The log call receives idLicencia and idUsuario exactly as the caller passed
                // them, so the entry records who asked, not which row failed.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDevoluciones.cs");
            }

            // No count or success flag accompanies the list. An empty result needs the log to
            // explain it.
            return List;
        }

        /// <summary>
        /// Adds idDevolucion after the status. When both an id and a range are given, the data
        /// layer decides how they combine, and the mapping treats the result like any other table.
        /// </summary>
        public List<clDevoluciones> ObtenerDevolucionesPorFechas(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal, int idEstatusDevolucion, int idDevolucion)
        {
            List<clDevoluciones> List = new List<clDevoluciones>();
            // Argument order matters here: idEstatusDevolucion comes before idDevolucion, and both
            // are int, so swapping them still compiles but sends each value to the other filter.
            DataTable dt = Devoluciones.ObtenerDevolucionesPorFechas(idLicencia, idUsuario, fechaInicial, fechaFinal, idEstatusDevolucion, idDevolucion);

            try
            {
                // Even though a single idDevolucion is supplied, the loop maps as many rows as the
                // table holds.
                foreach (DataRow dr in dt.Rows)
                {
                    // IdUsuarioCambio, IdRazonDevolucion, Folio and IdCaja are converted straight
                    // from the column object. For a decimal value, Convert.ToInt32 rounds to the
                    // nearest even integer, so 2.5 becomes 2 and 3.5 becomes 4, whereas the
                    // text-based fields would throw FormatException on "2.5".
                    List.Add(new clDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDevolucion = Convert.ToInt32(dr["IdDevolucion"].ToString()),
                        IdAlmacen = dr["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdAlmacen"].ToString()),
                        NombreAlmacen = dr["NombreAlmacen"].ToString(),
                        IdCliente = dr["IdCliente"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCliente"].ToString()),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = dr["IdVendedor"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdVendedor"].ToString()),
                        NombreVendedor = dr["NombreVendedor"].ToString(),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        IdEstatusDevolucion = dr["IdEstatusDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdEstatusDevolucion"].ToString()),
                        EstatusDevolucion = dr["EstatusDevolucion"].ToString(),
                        SubTotal = dr["SubTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["SubTotal"].ToString()),
                        ImporteTotal = dr["ImporteTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteTotal"].ToString()),
                        ImporteImpuestos = dr["ImporteImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"].ToString()),
                        ImporteImpuestoEspeciales = dr["ImporteImpuestoEspeciales"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"].ToString()),
                        CantidadProductos = dr["CantidadProductos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["CantidadProductos"].ToString()),
                        PorcDescuento = dr["PorcDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PorcDescuento"].ToString()),
                        ImporteDescuento = dr["ImporteDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteDescuento"].ToString()),
                        Referencia = dr["Referencia"].ToString(),
                        EnUso = dr["EnUso"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnUso"].ToString()),
                        IdUsuarioEnUso = dr["IdUsuarioEnUso"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"].ToString()),
                        UsuarioEnUso = dr["UsuarioEnUso"].ToString(),
                        IdDocumentoCONTPAQ = dr["IdDocumentoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"].ToString()),
                        EnviadoACONTPAQ = dr["EnviadoACONTPAQ"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnviadoACONTPAQ"].ToString()),
                        FechaHoraEnviadoCONTPAQ = dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"].ToString()),
                        UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"].ToString(),
                        Observaciones = dr["Observaciones"].ToString(),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = dr["ValorTipoCambio"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"].ToString()),
                        FechaHoraAlta = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = dr["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        FechaHoraCambio = dr["FechaHoraCambio"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString()),
                        IdRazonDevolucion = dr["IdRazonDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]),
                        ClaveRazonDevolucion = dr["ClaveRazonDevolucion"].ToString(),
                        DescripcionRazonDevolucion = dr["DescripcionRazonDevolucion"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = dr["Folio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Folio"]),
                        IdCaja = dr["IdCaja"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = dr["CorteCaja"] == DBNull.Value ? false : Convert.ToBoolean(dr["CorteCaja"]),
                    });
                }

            }
            catch (Exception ex)
            {
                // A non-IConvertible value in a column converted straight from its object raises
                // InvalidCastException, which is logged here like any other failure.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDevoluciones.cs");
            }

            // The list is returned whether or not the catch ran.
            return List;
        }

        /// <summary>
        /// This is the longest overload and adds idAlmacen last. Its parameter list differs from
        /// ObtenerDevolucionesPorFechasPorAlmacen below, which takes idAlmacen but no idDevolucion.
        /// </summary>
        public List<clDevoluciones> ObtenerDevolucionesPorFechas(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal, int idEstatusDevolucion, int idDevolucion, int idAlmacen)
        {
            List<clDevoluciones> List = new List<clDevoluciones>();
            // Three int arguments in a row after the two dates can be swapped without a compile
            // error, so keep the order idEstatusDevolucion, idDevolucion, idAlmacen.
            DataTable dt = Devoluciones.ObtenerDevolucionesPorFechas(idLicencia, idUsuario, fechaInicial, fechaFinal, idEstatusDevolucion, idDevolucion, idAlmacen);

            try
            {
                // The same loop is used as in the shorter overloads. The extra filter changes only
                // which rows arrive, not how they are mapped.
                foreach (DataRow dr in dt.Rows)
                {
                    // Integer fields parsed from text throw OverflowException for values outside
                    // the int range, for example "3000000000". Like FormatException, this is
                    // caught below and ends the list at the previous row.
                    List.Add(new clDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDevolucion = Convert.ToInt32(dr["IdDevolucion"].ToString()),
                        IdAlmacen = dr["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdAlmacen"].ToString()),
                        NombreAlmacen = dr["NombreAlmacen"].ToString(),
                        IdCliente = dr["IdCliente"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCliente"].ToString()),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = dr["IdVendedor"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdVendedor"].ToString()),
                        NombreVendedor = dr["NombreVendedor"].ToString(),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        IdEstatusDevolucion = dr["IdEstatusDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdEstatusDevolucion"].ToString()),
                        EstatusDevolucion = dr["EstatusDevolucion"].ToString(),
                        SubTotal = dr["SubTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["SubTotal"].ToString()),
                        ImporteTotal = dr["ImporteTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteTotal"].ToString()),
                        ImporteImpuestos = dr["ImporteImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"].ToString()),
                        ImporteImpuestoEspeciales = dr["ImporteImpuestoEspeciales"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"].ToString()),
                        CantidadProductos = dr["CantidadProductos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["CantidadProductos"].ToString()),
                        PorcDescuento = dr["PorcDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PorcDescuento"].ToString()),
                        ImporteDescuento = dr["ImporteDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteDescuento"].ToString()),
                        Referencia = dr["Referencia"].ToString(),
                        EnUso = dr["EnUso"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnUso"].ToString()),
                        IdUsuarioEnUso = dr["IdUsuarioEnUso"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"].ToString()),
                        UsuarioEnUso = dr["UsuarioEnUso"].ToString(),
                        IdDocumentoCONTPAQ = dr["IdDocumentoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"].ToString()),
                        EnviadoACONTPAQ = dr["EnviadoACONTPAQ"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnviadoACONTPAQ"].ToString()),
                        FechaHoraEnviadoCONTPAQ = dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"].ToString()),
                        UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"].ToString(),
                        Observaciones = dr["Observaciones"].ToString(),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = dr["ValorTipoCambio"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"].ToString()),
                        FechaHoraAlta = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = dr["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        FechaHoraCambio = dr["FechaHoraCambio"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString()),
                        IdRazonDevolucion = dr["IdRazonDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]),
                        ClaveRazonDevolucion = dr["ClaveRazonDevolucion"].ToString(),
                        DescripcionRazonDevolucion = dr["DescripcionRazonDevolucion"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = dr["Folio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Folio"]),
                        IdCaja = dr["IdCaja"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = dr["CorteCaja"] == DBNull.Value ? false : Convert.ToBoolean(dr["CorteCaja"]),
                    });
                }

            }
            catch (Exception ex)
            {
                // The full ex.ToString() text is logged next to ex.Message, so the stack trace
                // shows which conversion in the initializer failed.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDevoluciones.cs");
            }

            // On success, the list holds exactly one object per table row.
            return List;
        }

        /// <summary>
        /// Takes the status before the almacén id, the same order the data call below uses.
        /// </summary>
        public List<clDevoluciones> ObtenerDevolucionesPorFechasPorAlmacen(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal, int idEstatusDevolucion, int idAlmacen)
        {
            List<clDevoluciones> List = new List<clDevoluciones>();
            // The six values go to a separately named data method rather than to a PorFechas
            // overload, so its filter rules can differ from theirs.
            DataTable dt = Devoluciones.ObtenerDevolucionesPorFechasPorAlmacen(idLicencia, idUsuario, fechaInicial, fechaFinal, idEstatusDevolucion, idAlmacen);

            try
            {
                // Rows from several almacenes would all be mapped if the table held them;
                // IdAlmacen is read from each row and not checked against the argument.
                foreach (DataRow dr in dt.Rows)
                {
                    // String columns use ToString, which turns DBNull into "", so a NULL
                    // NombreAlmacen and an empty one look the same to callers.
                    List.Add(new clDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDevolucion = Convert.ToInt32(dr["IdDevolucion"].ToString()),
                        IdAlmacen = dr["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdAlmacen"].ToString()),
                        NombreAlmacen = dr["NombreAlmacen"].ToString(),
                        IdCliente = dr["IdCliente"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCliente"].ToString()),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = dr["IdVendedor"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdVendedor"].ToString()),
                        NombreVendedor = dr["NombreVendedor"].ToString(),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        IdEstatusDevolucion = dr["IdEstatusDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdEstatusDevolucion"].ToString()),
                        EstatusDevolucion = dr["EstatusDevolucion"].ToString(),
                        SubTotal = dr["SubTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["SubTotal"].ToString()),
                        ImporteTotal = dr["ImporteTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteTotal"].ToString()),
                        ImporteImpuestos = dr["ImporteImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"].ToString()),
                        ImporteImpuestoEspeciales = dr["ImporteImpuestoEspeciales"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"].ToString()),
                        CantidadProductos = dr["CantidadProductos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["CantidadProductos"].ToString()),
                        PorcDescuento = dr["PorcDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PorcDescuento"].ToString()),
                        ImporteDescuento = dr["ImporteDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteDescuento"].ToString()),
                        Referencia = dr["Referencia"].ToString(),
                        EnUso = dr["EnUso"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnUso"].ToString()),
                        IdUsuarioEnUso = dr["IdUsuarioEnUso"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"].ToString()),
                        UsuarioEnUso = dr["UsuarioEnUso"].ToString(),
                        IdDocumentoCONTPAQ = dr["IdDocumentoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"].ToString()),
                        EnviadoACONTPAQ = dr["EnviadoACONTPAQ"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnviadoACONTPAQ"].ToString()),
                        FechaHoraEnviadoCONTPAQ = dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"].ToString()),
                        UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"].ToString(),
                        Observaciones = dr["Observaciones"].ToString(),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = dr["ValorTipoCambio"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"].ToString()),
                        FechaHoraAlta = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = dr["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        FechaHoraCambio = dr["FechaHoraCambio"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString()),
                        IdRazonDevolucion = dr["IdRazonDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]),
                        ClaveRazonDevolucion = dr["ClaveRazonDevolucion"].ToString(),
                        DescripcionRazonDevolucion = dr["DescripcionRazonDevolucion"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = dr["Folio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Folio"]),
                        IdCaja = dr["IdCaja"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = dr["CorteCaja"] == DBNull.Value ? false : Convert.ToBoolean(dr["CorteCaja"]),
                    });
                }
            }
            catch (Exception ex)
            {
                // Logging happens once per call, at the first failure. Rows after it are neither
                // mapped nor logged.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDevoluciones.cs");
            }

            // Callers comparing counts between this method and a PorFechas overload should allow
            // for a partial list on either side.
            return List;
        }

        /// <summary>
        /// The parameters IdAlmacen, IdVendedor and IdEstatusDevolucion share their names with
        /// properties of this class, so inside this method body those names mean the parameters.
        /// Their order here also puts the status last, unlike the other overloads.
        /// </summary>
        public List<clDevoluciones> ObtenerDevolucionesPorFechasPorAlmacenPorVendedorSinCorteCaja(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal, int IdAlmacen, int IdVendedor, int IdEstatusDevolucion)
        {
            List<clDevoluciones> List = new List<clDevoluciones>();
            // The parameters are passed, not the properties of the instance this is called on,
            // because the parameter names shadow the properties.
            DataTable dt = Devoluciones.ObtenerDevolucionesPorFechasPorAlmacenPorVendedorSinCorteCaja(idLicencia, idUsuario, fechaInicial, fechaFinal, IdAlmacen, IdVendedor, IdEstatusDevolucion);

            try
            {
                // CorteCaja is read from each row and not filtered here, so the mapped objects
                // show what the data layer actually returned.
                foreach (DataRow dr in dt.Rows)
                {
                    // Inside the object initializer, the names on the left, such as IdAlmacen and
                    // IdVendedor, bind to members of the new object, not to the like-named
                    // parameters. The row's values are therefore stored, and the filter arguments
                    // are not.
                    List.Add(new clDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDevolucion = Convert.ToInt32(dr["IdDevolucion"].ToString()),
                        IdAlmacen = dr["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdAlmacen"].ToString()),
                        NombreAlmacen = dr["NombreAlmacen"].ToString(),
                        IdCliente = dr["IdCliente"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCliente"].ToString()),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = dr["IdVendedor"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdVendedor"].ToString()),
                        NombreVendedor = dr["NombreVendedor"].ToString(),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        IdEstatusDevolucion = dr["IdEstatusDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdEstatusDevolucion"].ToString()),
                        EstatusDevolucion = dr["EstatusDevolucion"].ToString(),
                        SubTotal = dr["SubTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["SubTotal"].ToString()),
                        ImporteTotal = dr["ImporteTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteTotal"].ToString()),
                        ImporteImpuestos = dr["ImporteImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"].ToString()),
                        ImporteImpuestoEspeciales = dr["ImporteImpuestoEspeciales"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"].ToString()),
                        CantidadProductos = dr["CantidadProductos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["CantidadProductos"].ToString()),
                        PorcDescuento = dr["PorcDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PorcDescuento"].ToString()),
                        ImporteDescuento = dr["ImporteDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteDescuento"].ToString()),
                        Referencia = dr["Referencia"].ToString(),
                        EnUso = dr["EnUso"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnUso"].ToString()),
                        IdUsuarioEnUso = dr["IdUsuarioEnUso"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"].ToString()),
                        UsuarioEnUso = dr["UsuarioEnUso"].ToString(),
                        IdDocumentoCONTPAQ = dr["IdDocumentoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"].ToString()),
                        EnviadoACONTPAQ = dr["EnviadoACONTPAQ"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnviadoACONTPAQ"].ToString()),
                        FechaHoraEnviadoCONTPAQ = dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"].ToString()),
                        UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"].ToString(),
                        Observaciones = dr["Observaciones"].ToString(),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = dr["ValorTipoCambio"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"].ToString()),
                        FechaHoraAlta = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = dr["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        FechaHoraCambio = dr["FechaHoraCambio"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString()),
                        IdRazonDevolucion = dr["IdRazonDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]),
                        ClaveRazonDevolucion = dr["ClaveRazonDevolucion"].ToString(),
                        DescripcionRazonDevolucion = dr["DescripcionRazonDevolucion"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = dr["Folio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Folio"]),
                        IdCaja = dr["IdCaja"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = dr["CorteCaja"] == DBNull.Value ? false : Convert.ToBoolean(dr["CorteCaja"]),
                    });
                }
            }
            catch (Exception ex)
            {
                // The caller's lowercase idLicencia and idUsuario are logged here. The capitalized
                // filter parameters are not included in the log call.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDevoluciones.cs");
            }

            // The list is returned with the same partial-on-failure rule as the other lookups.
            return List;
        }

        /// <summary>
        /// Looks up rows by client and almacén with no date range. The status of each returned row
        /// is whatever the table holds and is not checked here.
        /// </summary>
        public List<clDevoluciones> ObtenerDevolucionesAbiertasPorClientePorAlmacen(int idLicencia, int idUsuario, int idCliente, int idAlmacen)
        {
            List<clDevoluciones> List = new List<clDevoluciones>();
            // Only the two ids go to the data layer besides licence and user. No dates or status
            // are passed.
            DataTable dt = Devoluciones.ObtenerDevolucionesAbiertasPorClientePorAlmacen(idLicencia, idUsuario, idCliente, idAlmacen);

            try
            {
                // Nothing limits how many rows are mapped, so a client with many rows yields an
                // equally long list.
                foreach (DataRow dr in dt.Rows)
                {
                    // Every column named in this initializer must exist in the table. DataRow's
                    // string indexer throws ArgumentException for an unknown column, which would
                    // fail on the first row and return an empty list after logging.
                    List.Add(new clDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDevolucion = Convert.ToInt32(dr["IdDevolucion"].ToString()),
                        IdAlmacen = dr["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdAlmacen"].ToString()),
                        NombreAlmacen = dr["NombreAlmacen"].ToString(),
                        IdCliente = dr["IdCliente"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCliente"].ToString()),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = dr["IdVendedor"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdVendedor"].ToString()),
                        NombreVendedor = dr["NombreVendedor"].ToString(),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        IdEstatusDevolucion = dr["IdEstatusDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdEstatusDevolucion"].ToString()),
                        EstatusDevolucion = dr["EstatusDevolucion"].ToString(),
                        SubTotal = dr["SubTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["SubTotal"].ToString()),
                        ImporteTotal = dr["ImporteTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteTotal"].ToString()),
                        ImporteImpuestos = dr["ImporteImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"].ToString()),
                        ImporteImpuestoEspeciales = dr["ImporteImpuestoEspeciales"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"].ToString()),
                        CantidadProductos = dr["CantidadProductos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["CantidadProductos"].ToString()),
                        PorcDescuento = dr["PorcDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PorcDescuento"].ToString()),
                        ImporteDescuento = dr["ImporteDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteDescuento"].ToString()),
                        Referencia = dr["Referencia"].ToString(),
                        EnUso = dr["EnUso"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnUso"].ToString()),
                        IdUsuarioEnUso = dr["IdUsuarioEnUso"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"].ToString()),
                        UsuarioEnUso = dr["UsuarioEnUso"].ToString(),
                        IdDocumentoCONTPAQ = dr["IdDocumentoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"].ToString()),
                        EnviadoACONTPAQ = dr["EnviadoACONTPAQ"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnviadoACONTPAQ"].ToString()),
                        FechaHoraEnviadoCONTPAQ = dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"].ToString()),
                        UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"].ToString(),
                        Observaciones = dr["Observaciones"].ToString(),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = dr["ValorTipoCambio"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"].ToString()),
                        FechaHoraAlta = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = dr["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        FechaHoraCambio = dr["FechaHoraCambio"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString()),
                        IdRazonDevolucion = dr["IdRazonDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]),
                        ClaveRazonDevolucion = dr["ClaveRazonDevolucion"].ToString(),
                        DescripcionRazonDevolucion = dr["DescripcionRazonDevolucion"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = dr["Folio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Folio"]),
                        IdCaja = dr["IdCaja"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = dr["CorteCaja"] == DBNull.Value ? false : Convert.ToBoolean(dr["CorteCaja"]),
                    });
                }
            }
            catch (Exception ex)
            {
                // ArgumentException from a missing column lands here too, so a schema mismatch
                // shows up only in the log.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDevoluciones.cs");
            }

            // The list can be empty even when the data layer found rows, if mapping failed on the
            // first one.
            return List;
        }

        /// <summary>
        /// idDevolucion and idEstatusDevolucion are nullable and are forwarded as they are, null
        /// included. Note that idAlmacen comes before them here, the reverse of the PorFechas
        /// overloads.
        /// </summary>
        public List<clDevoluciones> ObtenerDevolucionesPorAlmacen(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal, int idAlmacen, int? idDevolucion, int? idEstatusDevolucion)
        {
            List<clDevoluciones> List = new List<clDevoluciones>();
            // The nullable arguments keep their types through this call, so a null is never turned
            // into 0 on this side.
            DataTable dt = Devoluciones.ObtenerDevolucionesPorAlmacen(idLicencia, idUsuario, fechaInicial, fechaFinal, idAlmacen, idDevolucion, idEstatusDevolucion);

            try
            {
                // The returned rows carry real IdDevolucion and IdEstatusDevolucion values even
                // when the arguments were null.
                foreach (DataRow dr in dt.Rows)
                {
                    // Decimal fields parsed from text throw OverflowException beyond decimal's
                    // range and FormatException on non-numeric text. Either one stops the loop.
                    List.Add(new clDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDevolucion = Convert.ToInt32(dr["IdDevolucion"].ToString()),
                        IdAlmacen = dr["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdAlmacen"].ToString()),
                        NombreAlmacen = dr["NombreAlmacen"].ToString(),
                        IdCliente = dr["IdCliente"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCliente"].ToString()),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = dr["IdVendedor"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdVendedor"].ToString()),
                        NombreVendedor = dr["NombreVendedor"].ToString(),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        IdEstatusDevolucion = dr["IdEstatusDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdEstatusDevolucion"].ToString()),
                        EstatusDevolucion = dr["EstatusDevolucion"].ToString(),
                        SubTotal = dr["SubTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["SubTotal"].ToString()),
                        ImporteTotal = dr["ImporteTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteTotal"].ToString()),
                        ImporteImpuestos = dr["ImporteImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"].ToString()),
                        ImporteImpuestoEspeciales = dr["ImporteImpuestoEspeciales"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"].ToString()),
                        CantidadProductos = dr["CantidadProductos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["CantidadProductos"].ToString()),
                        PorcDescuento = dr["PorcDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PorcDescuento"].ToString()),
                        ImporteDescuento = dr["ImporteDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteDescuento"].ToString()),
                        Referencia = dr["Referencia"].ToString(),
                        EnUso = dr["EnUso"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnUso"].ToString()),
                        IdUsuarioEnUso = dr["IdUsuarioEnUso"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"].ToString()),
                        UsuarioEnUso = dr["UsuarioEnUso"].ToString(),
                        IdDocumentoCONTPAQ = dr["IdDocumentoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"].ToString()),
                        EnviadoACONTPAQ = dr["EnviadoACONTPAQ"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnviadoACONTPAQ"].ToString()),
                        FechaHoraEnviadoCONTPAQ = dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"].ToString()),
                        UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"].ToString(),
                        Observaciones = dr["Observaciones"].ToString(),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = dr["ValorTipoCambio"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"].ToString()),
                        FechaHoraAlta = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = dr["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        FechaHoraCambio = dr["FechaHoraCambio"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString()),
                        IdRazonDevolucion = dr["IdRazonDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]),
                        ClaveRazonDevolucion = dr["ClaveRazonDevolucion"].ToString(),
                        DescripcionRazonDevolucion = dr["DescripcionRazonDevolucion"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = dr["Folio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Folio"]),
                        IdCaja = dr["IdCaja"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = dr["CorteCaja"] == DBNull.Value ? false : Convert.ToBoolean(dr["CorteCaja"]),
                    });
                }
            }
            catch (Exception ex)
            {
                // The exception type is not inspected. Data errors and programming errors are
                // logged through the same call.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDevoluciones.cs");
            }

            // The same list reference the loop filled is returned, never a copy.
            return List;
        }

        /// <summary>
        /// referencia is passed on unchanged, null or empty included. No trimming or case change
        /// happens here, so any matching rules belong to the data layer.
        /// </summary>
        public List<clDevoluciones> ObtenerDevolucionesPorReferencia(int idLicencia, int idUsuario, string referencia)
        {
            List<clDevoluciones> List = new List<clDevoluciones>();
            // The string argument reaches the data layer as the caller supplied it. This method
            // does not build any query text from it.
            DataTable dt = Devoluciones.ObtenerDevolucionesPorReferencia(idLicencia, idUsuario, referencia);

            try
            {
                // Several rows may share one reference, and each becomes its own object.
                foreach (DataRow dr in dt.Rows)
                {
                    // Referencia on each result is read back from the row, so it may differ from
                    // the argument if the data layer matches loosely.
                    List.Add(new clDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDevolucion = Convert.ToInt32(dr["IdDevolucion"].ToString()),
                        IdAlmacen = dr["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdAlmacen"].ToString()),
                        NombreAlmacen = dr["NombreAlmacen"].ToString(),
                        IdCliente = dr["IdCliente"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCliente"].ToString()),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = dr["IdVendedor"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdVendedor"].ToString()),
                        NombreVendedor = dr["NombreVendedor"].ToString(),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        IdEstatusDevolucion = dr["IdEstatusDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdEstatusDevolucion"].ToString()),
                        EstatusDevolucion = dr["EstatusDevolucion"].ToString(),
                        SubTotal = dr["SubTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["SubTotal"].ToString()),
                        ImporteTotal = dr["ImporteTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteTotal"].ToString()),
                        ImporteImpuestos = dr["ImporteImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"].ToString()),
                        ImporteImpuestoEspeciales = dr["ImporteImpuestoEspeciales"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"].ToString()),
                        CantidadProductos = dr["CantidadProductos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["CantidadProductos"].ToString()),
                        PorcDescuento = dr["PorcDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PorcDescuento"].ToString()),
                        ImporteDescuento = dr["ImporteDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteDescuento"].ToString()),
                        Referencia = dr["Referencia"].ToString(),
                        EnUso = dr["EnUso"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnUso"].ToString()),
                        IdUsuarioEnUso = dr["IdUsuarioEnUso"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"].ToString()),
                        UsuarioEnUso = dr["UsuarioEnUso"].ToString(),
                        IdDocumentoCONTPAQ = dr["IdDocumentoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"].ToString()),
                        EnviadoACONTPAQ = dr["EnviadoACONTPAQ"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnviadoACONTPAQ"].ToString()),
                        FechaHoraEnviadoCONTPAQ = dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"].ToString()),
                        UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"].ToString(),
                        Observaciones = dr["Observaciones"].ToString(),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = dr["ValorTipoCambio"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"].ToString()),
                        FechaHoraAlta = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = dr["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        FechaHoraCambio = dr["FechaHoraCambio"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString()),
                        IdRazonDevolucion = dr["IdRazonDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]),
                        ClaveRazonDevolucion = dr["ClaveRazonDevolucion"].ToString(),
                        DescripcionRazonDevolucion = dr["DescripcionRazonDevolucion"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = dr["Folio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Folio"]),
                        IdCaja = dr["IdCaja"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = dr["CorteCaja"] == DBNull.Value ? false : Convert.ToBoolean(dr["CorteCaja"]),
                    });
                }
            }
            catch (Exception ex)
            {
                // A failing row here is logged without the referencia that was searched for. Only
                // the licence, user, exception text and file name are recorded.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDevoluciones.cs");
            }

            // An empty list covers both "no row with this reference" and "mapping failed on the
            // first row".
            return List;
        }

        /// <summary>
        /// Despite the name, this maps the full column set, not only Observaciones. The table from
        /// this query must therefore carry every column the other methods read.
        /// </summary>
        public List<clDevoluciones> ObtenerObservacionesDevolucion(int idLicencia, int idUsuario, int idDevolucion)
        {
            List<clDevoluciones> List = new List<clDevoluciones>();
            // An exception from this call is not logged by this method and propagates to the
            // caller.
            DataTable dt = Devoluciones.ObtenerObservacionesDevolucion(idLicencia, idUsuario, idDevolucion);

            try
            {
                // If the query returns one row per devolución, the list has one element, and
                // callers typically read List[0] after checking Count.
                foreach (DataRow dr in dt.Rows)
                {
                    // Observaciones is copied as text, with DBNull giving "", and no length or
                    // content check is applied.
                    List.Add(new clDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdDevolucion = Convert.ToInt32(dr["IdDevolucion"].ToString()),
                        IdAlmacen = dr["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdAlmacen"].ToString()),
                        NombreAlmacen = dr["NombreAlmacen"].ToString(),
                        IdCliente = dr["IdCliente"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCliente"].ToString()),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        IdVendedor = dr["IdVendedor"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdVendedor"].ToString()),
                        NombreVendedor = dr["NombreVendedor"].ToString(),
                        UsuarioVendedor = dr["UsuarioVendedor"].ToString(),
                        IdEstatusDevolucion = dr["IdEstatusDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdEstatusDevolucion"].ToString()),
                        EstatusDevolucion = dr["EstatusDevolucion"].ToString(),
                        SubTotal = dr["SubTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["SubTotal"].ToString()),
                        ImporteTotal = dr["ImporteTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteTotal"].ToString()),
                        ImporteImpuestos = dr["ImporteImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"].ToString()),
                        ImporteImpuestoEspeciales = dr["ImporteImpuestoEspeciales"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"].ToString()),
                        CantidadProductos = dr["CantidadProductos"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["CantidadProductos"].ToString()),
                        PorcDescuento = dr["PorcDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PorcDescuento"].ToString()),
                        ImporteDescuento = dr["ImporteDescuento"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ImporteDescuento"].ToString()),
                        Referencia = dr["Referencia"].ToString(),
                        EnUso = dr["EnUso"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnUso"].ToString()),
                        IdUsuarioEnUso = dr["IdUsuarioEnUso"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"].ToString()),
                        UsuarioEnUso = dr["UsuarioEnUso"].ToString(),
                        IdDocumentoCONTPAQ = dr["IdDocumentoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"].ToString()),
                        EnviadoACONTPAQ = dr["EnviadoACONTPAQ"] == DBNull.Value ? false : Convert.ToBoolean(dr["EnviadoACONTPAQ"].ToString()),
                        FechaHoraEnviadoCONTPAQ = dr["FechaHoraEnviadoCONTPAQ"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"].ToString()),
                        IdUsuarioEnviaCONTPAQ = dr["IdUsuarioEnviaCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"].ToString()),
                        UsuarioEnviaCONTPAQ = dr["UsuarioEnviaCONTPAQ"].ToString(),
                        Observaciones = dr["Observaciones"].ToString(),
                        ClaveMonedaExtranjera = dr["ClaveMonedaExtranjera"].ToString(),
                        ValorTipoCambio = dr["ValorTipoCambio"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"].ToString()),
                        FechaHoraAlta = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = dr["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        FechaHoraCambio = dr["FechaHoraCambio"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString()),
                        IdRazonDevolucion = dr["IdRazonDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]),
                        ClaveRazonDevolucion = dr["ClaveRazonDevolucion"].ToString(),
                        DescripcionRazonDevolucion = dr["DescripcionRazonDevolucion"].ToString(),
                        Serie = dr["Serie"].ToString(),
                        Folio = dr["Folio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Folio"]),
                        IdCaja = dr["IdCaja"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdCaja"]),
                        CorteCaja = dr["CorteCaja"] == DBNull.Value ? false : Convert.ToBoolean(dr["CorteCaja"]),
                    });
                }
            }
            catch (Exception ex)
            {
                // The catch logs and stops the loop, so this method never passes on an exception
                // raised while mapping rows.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDevoluciones.cs");
            }

            // Callers that index into the result must check Count first, because the list may be
            // empty after a logged failure.
            return List;
        }

        /// <summary>
        /// Reports whether the data layer returns at least one row for IdPedido. It returns false
        /// for zero rows and also after any logged failure, so false means "no row found or lookup
        /// failed".
        /// </summary>
        public bool ValidarVentaEnDevolucion(int idLicencia, int idUsuario, int IdPedido)
        {
            // Starting at false gives failure and absence the same result.
            bool Respuesta = false;

            try
            {
                // Unlike the list methods, this data call is inside the try, so an exception from
                // it is logged and turned into false instead of reaching the caller.
                DataTable dt = Devoluciones.ObtenerDevolucionPorIdPedido(idLicencia, idUsuario, IdPedido);

                // Only the row count is read. A null dt throws NullReferenceException here and is
                // caught below, and 2 rows give true just as 1 does.
                if (dt.Rows.Count > 0)
                    Respuesta = true;
            }
            catch (Exception ex)
            {
                // After logging, control falls through to the return with Respuesta still false.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDevoluciones.cs");
            }

            // true is returned only when a table with at least one row came back.
            return Respuesta;
        }
    }
}
