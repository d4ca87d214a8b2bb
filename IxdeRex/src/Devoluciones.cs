/*
 * Wraps the data operations on returns (devoluciones) in static methods that call stored
 * procedures or parameterized SELECT text through the Sql helper, always passing idLicencia first
 * so the helper can target that license's database. Write methods return true/false or a new id;
 * read methods return a DataTable, most of them from the view vwDevoluciones. Each method catches
 * any exception, sends its message and full text to Sql.RegistrarError tagged with this file name,
 * and falls back to false, 0 or an empty table instead of rethrowing. The class holds no state:
 * each call is independent, and a return's flow is driven by the caller invoking creation, in-use
 * marking, status, cash-cut and CONTPAQ updates in whatever order it needs.
 */
using IxdeRex.Entidades;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxdeRex
{
    /// <summary>
    /// Stateless facade over the returns tables; because nothing is cached here, two calls that
    /// read the same return always hit the database again, and writes made elsewhere are seen on
    /// the next read.
    /// </summary>
    public static class Devoluciones
    {
        /// <summary>
        /// Inserts a return through the AgregarDevolucion procedure and discards any id it
        /// produces; use AgregarDevolucionRetornaId when the caller needs the key. The five
        /// nullable amounts are sent as null when they equal zero, so a caller passing 0 and one
        /// passing null produce the same parameter. True only means no exception was thrown, not
        /// that a row was confirmed.
        /// </summary>
        public static bool AgregarDevolucion(int idLicencia, int IdUsuario, int IdAlmacen, int IdCliente, int IdVendedor, int IdEstatusDevolucion, decimal? SubTotal, decimal? ImporteTotal,
           decimal? ImporteImpuestos, decimal? ImporteImpuestoEspeciales, decimal? CantidadProductos, string Referencia, bool EnUso, int IdUsuarioEnUso, int IdDocumentoCONTPAQ, bool EnviadoACONTPAQ,
           DateTime? FechaHoraEnviadoCONTPAQ, int? IdUsuarioEnviaCONTPAQ, decimal PorcDescuento, decimal ImporteDescuento, string Observaciones, string ClaveMonedaExtranjera, decimal ValorTipoCambio,
           int? IdRazonDevolucion, string serie, int folio, int idCaja, bool corteCaja)
        {
            try
            {
                // In each amount line, the nullable comparison "x == 0" is false for null, so null
                // stays null, 0 becomes null and 125.50 passes through unchanged.
                // FechaHoraEnviadoCONTPAQ equal to the sentinel DateTime built in its line, and
                // IdUsuarioEnviaCONTPAQ equal to 0, are likewise sent as null. IdRazonDevolucion
                // is passed as given, so 0 goes to the procedure as 0 here, unlike in
                // AgregarDevolucionRetornaId.
                Sql.EjecutarSP(idLicencia, "AgregarDevolucion",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                     new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                     new Sql.Parametro("@IdEstatusDevolucion", SqlDbType.Int, IdEstatusDevolucion),
                    new Sql.Parametro("@SubTotal", SqlDbType.Decimal, SubTotal == 0 ? null : SubTotal),
                    new Sql.Parametro("@ImporteTotal", SqlDbType.Decimal, ImporteTotal == 0 ? null : ImporteTotal),
                    new Sql.Parametro("@ImporteImpuestos", SqlDbType.Decimal, ImporteImpuestos == 0 ? null : ImporteImpuestos),
                    new Sql.Parametro("@ImporteImpuestoEspeciales", SqlDbType.Decimal, ImporteImpuestoEspeciales == 0 ? null : ImporteImpuestoEspeciales),
                    new Sql.Parametro("@CantidadProductos", SqlDbType.Decimal, CantidadProductos == 0 ? null : CantidadProductos),
                    new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia),
                    new Sql.Parametro("@EnUso", SqlDbType.Bit, EnUso),
                    new Sql.Parametro("@IdUsuarioEnUso", SqlDbType.Int, IdUsuarioEnUso),
                    new Sql.Parametro("@IdDocumentoCONTPAQ", SqlDbType.Int, IdDocumentoCONTPAQ),
                    new Sql.Parametro("@EnviadoACONTPAQ", SqlDbType.Bit, EnviadoACONTPAQ),
                    new Sql.Parametro("@FechaHoraEnviadoCONTPAQ", SqlDbType.DateTime, FechaHoraEnviadoCONTPAQ == new DateTime(1900, 01, 01) ? null : FechaHoraEnviadoCONTPAQ),
                    new Sql.Parametro("@IdUsuarioEnviaCONTPAQ", SqlDbType.Int, IdUsuarioEnviaCONTPAQ == 0 ? null : IdUsuarioEnviaCONTPAQ),
                    new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, PorcDescuento),
                    new Sql.Parametro("@ImporteDescuento", SqlDbType.Decimal, ImporteDescuento),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@ClaveMonedaExtranjera", SqlDbType.NVarChar, ClaveMonedaExtranjera),
                    new Sql.Parametro("@ValorTipoCambio", SqlDbType.Decimal, ValorTipoCambio),
                    new Sql.Parametro("@IdRazonDevolucion", SqlDbType.Int, IdRazonDevolucion),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, folio),
                    new Sql.Parametro("@IdCaja", SqlDbType.Int, idCaja),
                    new Sql.Parametro("@CorteCaja", SqlDbType.Bit, corteCaja)
                    );
                
                // Reached only if EjecutarSP returned normally; any failure inside the procedure
                // that surfaces as an exception skips straight to the catch.
                return true;

            }

            catch (Exception error)
            {
                // Errors are logged under the license and the calling user, with error.ToString()
                // carrying the stack trace, and the exception is swallowed so the caller only sees
                // false.
                Sql.RegistrarError(idLicencia, IdUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Same parameter list and zero-to-null mapping as AgregarDevolucion, but runs
        /// AgregarDevolucionRetornaId as a scalar query and converts the first column of the first
        /// row to the new IdDevolucion. A return value of 0 signals failure, so callers should
        /// treat 0 as "not created" rather than as a valid key.
        /// </summary>
        public static int AgregarDevolucionRetornaId(int idLicencia, int IdUsuario, int IdAlmacen, int IdCliente, int IdVendedor, int IdEstatusDevolucion, decimal? SubTotal, decimal? ImporteTotal,
          decimal? ImporteImpuestos, decimal? ImporteImpuestoEspeciales, decimal? CantidadProductos, string Referencia, bool EnUso, int IdUsuarioEnUso, int IdDocumentoCONTPAQ, bool EnviadoACONTPAQ,
          DateTime? FechaHoraEnviadoCONTPAQ, int? IdUsuarioEnviaCONTPAQ, decimal PorcDescuento, decimal ImporteDescuento, string Observaciones, string ClaveMonedaExtranjera, decimal ValorTipoCambio, 
          int? IdRazonDevolucion, string serie, int folio, int idCaja, bool corteCaja)
        {
            // Initialized to 0 so the value that means failure is fixed even before the try runs.
            int Id = 0;
            try
            {
                // The scalar is turned into a string and then into an int: if the scalar were
                // null, ToString would throw and the catch would return 0; an empty string or
                // non-numeric text makes Convert.ToInt32 throw a FormatException with the same
                // result. Here IdRazonDevolucion is also mapped to null when it is 0.
                Id = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarDevolucionRetornaId", CommandType.StoredProcedure, new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                     new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                     new Sql.Parametro("@IdEstatusDevolucion", SqlDbType.Int, IdEstatusDevolucion),
                    new Sql.Parametro("@SubTotal", SqlDbType.Decimal, SubTotal == 0 ? null : SubTotal),
                    new Sql.Parametro("@ImporteTotal", SqlDbType.Decimal, ImporteTotal == 0 ? null : ImporteTotal),
                    new Sql.Parametro("@ImporteImpuestos", SqlDbType.Decimal, ImporteImpuestos == 0 ? null : ImporteImpuestos),
                    new Sql.Parametro("@ImporteImpuestoEspeciales", SqlDbType.Decimal, ImporteImpuestoEspeciales == 0 ? null : ImporteImpuestoEspeciales),
                    new Sql.Parametro("@CantidadProductos", SqlDbType.Decimal, CantidadProductos == 0 ? null : CantidadProductos),
                    new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia),
                    new Sql.Parametro("@EnUso", SqlDbType.Bit, EnUso),
                    new Sql.Parametro("@IdUsuarioEnUso", SqlDbType.Int, IdUsuarioEnUso),
                    new Sql.Parametro("@IdDocumentoCONTPAQ", SqlDbType.Int, IdDocumentoCONTPAQ),
                    new Sql.Parametro("@EnviadoACONTPAQ", SqlDbType.Bit, EnviadoACONTPAQ),
                    new Sql.Parametro("@FechaHoraEnviadoCONTPAQ", SqlDbType.DateTime, FechaHoraEnviadoCONTPAQ == new DateTime(1900, 01, 01) ? null : FechaHoraEnviadoCONTPAQ),
                    new Sql.Parametro("@IdUsuarioEnviaCONTPAQ", SqlDbType.Int, IdUsuarioEnviaCONTPAQ == 0 ? null : IdUsuarioEnviaCONTPAQ),
                    new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, PorcDescuento),
                    new Sql.Parametro("@ImporteDescuento", SqlDbType.Decimal, ImporteDescuento),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@ClaveMonedaExtranjera", SqlDbType.NVarChar, ClaveMonedaExtranjera),
                    new Sql.Parametro("@ValorTipoCambio", SqlDbType.Decimal, ValorTipoCambio),
                    new Sql.Parametro("@IdRazonDevolucion", SqlDbType.Int, IdRazonDevolucion == 0 ? null : IdRazonDevolucion),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, folio),
                    new Sql.Parametro("@IdCaja", SqlDbType.Int, idCaja),
                    new Sql.Parametro("@CorteCaja", SqlDbType.Bit, corteCaja)
                    ).ToString());

                // The id read back from the procedure; the caller can pass it to
                // ObtenerDevolucion, RecalcularDevolucion or the marking methods below.
                return Id;

            }

            catch (Exception error)
            {
                // Logged the same way as the other writers, then the failure value 0 is returned
                // instead of the partially set Id.
                Sql.RegistrarError(idLicencia, IdUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return 0;
            }
        }

        /// <summary>
        /// Sends only the return's id, the new status id and the acting user to
        /// ActualizarEstatusDevolucion; which status values are accepted is decided by the
        /// procedure, not checked here.
        /// </summary>
        public static bool ActualizarEstatusDevolucion(int idLicencia, int IdUsuario, int IdDevolucion, int IdEstatusDevolucion)
        {
            try
            {
                // The acting user is passed to the procedure as well as to the error log, so the
                // procedure receives who made the change.
                Sql.EjecutarSP(idLicencia, "ActualizarEstatusDevolucion",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion),
                    new Sql.Parametro("@IdEstatusDevolucion", SqlDbType.Int, IdEstatusDevolucion)
                    );
                return true;

            }

            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Runs the Cancelardevolucion procedure for one return; CancelarDevolucionTerminada is a
        /// separate procedure, so the caller picks which one to call based on the return's current
        /// state.
        /// </summary>
        public static bool CancelarDevolucion(int idLicencia, int IdUsuario, int IdDevolucion)
        {
            try
            {
                // The procedure name is passed with a lowercase d; SQL Server resolves object
                // names according to the database collation, so this matches
                // AgregarDevolucion-style casing only under a case-insensitive collation.
                Sql.EjecutarSP(idLicencia, "Cancelardevolucion",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion)
                    );
                return true;

            }

            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Calls a distinct procedure for cancelling a return that has already been marked as
        /// finished by MarcarDevolucionComoTerminada; the difference between the two cancellations
        /// lives entirely in the database.
        /// </summary>
        public static bool CancelarDevolucionTerminada(int idLicencia, int IdUsuario, int IdDevolucion)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "CancelarDevolucionTerminada",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion)
                    );
                return true;

            }

            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Replaces the free-text observations of one return; ObtenerObservacionesDevolucion reads
        /// them back. A null string is passed through to the helper unchanged.
        /// </summary>
        public static bool ActualizarObservacionesDevolucion(int idLicencia, int IdUsuario, int IdDevolucion, string Observaciones)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarObservacionesDevolucion",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones)
                    );

                return true;

            }

            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Replaces the reference text of one return; ObtenerDevolucionesPorReferencia searches on
        /// the same value with an exact equality match, so stored and searched text must agree
        /// exactly.
        /// </summary>
        public static bool ActualizarReferenciaDevolucion(int idLicencia, int IdUsuario, int IdDevolucion, string Referencia)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarReferenciaDevolucion",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion),
                    new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia)
                    );

                return true;

            }

            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Sets the cash-cut flag of one return identified by IdDevolucion; the next three methods
        /// do the same by serie and folio, by an id range, or by a folio range within one serie.
        /// </summary>
        public static bool ActualizarCorteCajaDevolucion(int idLicencia, int idUsuario, int idDevolucion, bool corteCaja)
        {
            try
            {
                // Parameter order here differs from the other writers (IdDevolucion first), which
                // does not matter because parameters are bound by name.
                Sql.EjecutarSP(idLicencia, "ActualizarCorteCajaDevolucion",
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, idDevolucion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@CorteCaja", SqlDbType.Bit, corteCaja)
                    );
                return true;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Targets the return by its serie and folio instead of its id; if more than one row shared
        /// that pair, which rows change would depend on the procedure.
        /// </summary>
        public static bool ActualizarCorteCajaDevolucionPorSerieFolio(int idLicencia, int idUsuario, string serie, int folio, bool corteCaja)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarCorteCajaDevolucionPorSerieFolio",
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, folio),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@CorteCaja", SqlDbType.Bit, corteCaja)
                    );
                return true;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Passes a start and end IdDevolucion so a whole batch of returns can have the cash-cut
        /// flag set or cleared in one call, for example after a cash cut covering ids 120 through
        /// 135.
        /// </summary>
        public static bool ActualizarCorteCajaPorLoteDevoluciones(int idLicencia, int idUsuario, int idDevolucionIni, int idDevolucionFin, bool corteCaja)
        {
            try
            {
                // Bounds are sent as given; no check that idDevolucionIni is not greater than
                // idDevolucionFin is made here.
                Sql.EjecutarSP(idLicencia, "ActualizarCorteCajaPorLoteDevoluciones",
                    new Sql.Parametro("@IdDevolucionIni", SqlDbType.Int, idDevolucionIni),
                    new Sql.Parametro("@IdDevolucionFin", SqlDbType.Int, idDevolucionFin),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@CorteCaja", SqlDbType.Bit, corteCaja)
                    );
                return true;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Batch version bounded by folio inside a single serie, so folio 10 to 20 of one serie
        /// leaves folios 10 to 20 of other series untouched as far as the parameters go.
        /// </summary>
        public static bool ActualizarCorteCajaPorLoteDevolucionesPorSerieFolio(int idLicencia, int idUsuario, string serie, int folioIni, int folioFin, bool corteCaja)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarCorteCajaPorLoteDevolucionesPorSerieFolio",
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                    new Sql.Parametro("@FolioIni", SqlDbType.Int, folioIni),
                    new Sql.Parametro("@FolioFin", SqlDbType.Int, folioFin),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@CorteCaja", SqlDbType.Bit, corteCaja)
                    );
                return true;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Marks one return as in use by the acting user; ObtenerDevolucionEnUso is the reader that
        /// filters on EnUso = 1, and DesmarcarDevolucionEnUso is the matching release call.
        /// </summary>
        public static bool MarcarDevolucionEnUso(int idLicencia, int IdUsuario, int IdDevolucion)
        {
            try
            {
                // Only the user and return id are sent; whether an already-marked return is
                // rejected or overwritten is decided by the procedure.
                Sql.EjecutarSP(idLicencia, "MarcarDevolucionEnUso",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion)
                    
                    );
                return true;

            }

            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Releases the in-use mark of one return; callers that mark a return should call this on
        /// every exit path, since nothing in this class releases it automatically.
        /// </summary>
        public static bool DesmarcarDevolucionEnUso(int idLicencia, int IdUsuario, int IdDevolucion)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "DesmarcarDevolucionEnUso",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion)
                   
                    );
                return true;

            }

            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Sends the acting user and an IdUsuarioEnUso instead of a return id.
        /// </summary>
        public static bool DesmarcarDevolucionEnUsoPorUsuario(int idLicencia, int IdUsuario, int IdUsuarioEnUso)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "DesmarcarDevolucionEnUso",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdUsuarioEnUso", SqlDbType.Int, IdUsuarioEnUso)

                    );
                return true;

            }

            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Moves one return to its finished state through the procedure; after this, cancellation
        /// goes through CancelarDevolucionTerminada.
        /// </summary>
        public static bool MarcarDevolucionComoTerminada(int idLicencia, int IdUsuario, int IdDevolucion)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarDevolucionComoTerminada",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion)
                    );
                return true;

            }

            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Asks the database to recompute the stored figures of one return, for instance after its
        /// detail lines change; nothing is computed on the client side.
        /// </summary>
        public static bool RecalcularDevolucion(int idLicencia, int IdUsuario, int IdDevolucion)
        {
            try
            {
                // Both parameters are built inline; the result set, if any, is ignored and only
                // success or failure is reported.
                Sql.EjecutarSP(idLicencia, "RecalcularDevolucion", new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                                                                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion));
                return true;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Records that the return was sent to CONTPAQ and stores the document id that system
        /// assigned, so the same pair of values given at creation can be filled in later.
        /// </summary>
        public static bool MarcarDevolucionComoEnviadaCONTPAQ(int idLicencia, int idUsuario, int idDevolucion, int idDocumentoCONTPAQ)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarDevolucionComoEnviadaCONTPAQ",
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, idDevolucion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdDocumentoCONTPAQ", SqlDbType.Int, idDocumentoCONTPAQ)

                    );

                return true;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }
        /// <summary>
        /// Reads every view column for one return; an empty table means either no such id or a
        /// logged failure, and the two cases cannot be told apart from the result alone.
        /// </summary>
        public static DataTable ObtenerDevolucion(int idLicencia, int idUsuario, int idDevolucion)
        {
            // Created before the try so the catch can return a non-null, column-less table on
            // failure.
            DataTable dtResultados = new DataTable();
            try
            {
                // Parameterized SQL text is used instead of a procedure, so the view name and
                // columns are fixed in this string.
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE IdDevolucion = @IdDevolucion",
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, idDevolucion)
                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Same as ObtenerDevolucion but adds EnUso = 1, so a row comes back only while the return
        /// is marked in use; an empty table means not in use, not found, or a logged error.
        /// </summary>
        public static DataTable ObtenerDevolucionEnUso(int idLicencia, int idUsuario, int idDevolucion)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE EnUso = 1 AND IdDevolucion = @IdDevolucion",
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, idDevolucion)
                    );
                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Lists returns whose creation date falls between two dates, comparing calendar days
        /// rather than timestamps.
        /// </summary>
        public static DataTable ObtenerDevolucionesPorFechas(int idLicencia, int idUsuario, DateTime FechaInicial, DateTime FechaFinal)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                // CONVERT style 112 turns FechaHoraAlta into yyyymmdd text, and the cast back
                // gives that day's midnight. A return created late in the evening of the final day
                // therefore still matches when FechaFinal is that day's midnight, while a
                // FechaInicial with a time after midnight excludes returns from its own day, since
                // their midnight is earlier. BETWEEN includes both ends.
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE CAST(CONVERT(NVARCHAR(10), FechaHoraAlta, 112) AS DATETIME) BETWEEN @FechaInicial AND @FechaFinal",
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal)
                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Same day-level date filter plus an exact company match; rows with a null IdEmpresa never
        /// satisfy the equality and are left out.
        /// </summary>
        public static DataTable ObtenerDevolucionesEmpresaPorFechas(int idLicencia, int idUsuario, DateTime FechaInicial, DateTime FechaFinal, int IdEmpresa)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                // Parameters are added in a different order than they appear in the text; binding
                // is by name, so order has no effect.
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE CAST(CONVERT(NVARCHAR(10), FechaHoraAlta, 112) AS DATETIME) BETWEEN @FechaInicial AND @FechaFinal AND IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal)
                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Overload that narrows the date range to one status; overload resolution picks it when
        /// exactly five arguments are passed.
        /// </summary>
        public static DataTable ObtenerDevolucionesPorFechas(int idLicencia, int idUsuario, DateTime FechaInicial, DateTime FechaFinal, int IdEstatusDevolucion)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                // The date test is wrapped in parentheses before the AND, which keeps the status
                // filter applied to the whole range.
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE (CAST(CONVERT(NVARCHAR(10), FechaHoraAlta, 112) AS DATETIME) BETWEEN @FechaInicial AND @FechaFinal) AND IdEstatusDevolucion = @IdEstatusDevolucion ",
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                     new Sql.Parametro("@IdEstatusDevolucion", SqlDbType.Int, IdEstatusDevolucion)
                    
                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Overload with company filtering that treats IdEmpresa 0 as "any company", and sorts
        /// newest first.
        /// </summary>
        public static DataTable ObtenerDevolucionesPorFechas(int idLicencia, int idUsuario, DateTime FechaInicial, DateTime FechaFinal, int IdEstatusDevolucion, string Rol, int IdEmpresa)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                // When @IdEmpresa is 0, the CASE yields ISNULL(IdEmpresa, 0) itself, so the
                // comparison is true for every row, including those with a null company. With
                // @IdEmpresa 5, ISNULL maps null to 0, which is not 5, so null-company rows drop
                // out and only company 5 remains.
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE " +
                    "(CAST(CONVERT(NVARCHAR(10), FechaHoraAlta, 112) AS DATETIME) BETWEEN @FechaInicial AND @FechaFinal) AND IdEstatusDevolucion = @IdEstatusDevolucion " +
                    "AND ISNULL(IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa, 0) ELSE @IdEmpresa END " +
                    "ORDER BY FechaHoraAlta DESC",
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                     new Sql.Parametro("@IdEstatusDevolucion", SqlDbType.Int, IdEstatusDevolucion),
                     new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)

                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Narrows the date range, status and a single IdDevolucion; at most the rows of that one
        /// return come back, and only if its creation day and status also match.
        /// </summary>
        public static DataTable ObtenerDevolucionesPorFechas(int idLicencia, int idUsuario, DateTime FechaInicial, DateTime FechaFinal, int IdEstatusDevolucion, int IdDevolucion)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE (CAST(CONVERT(NVARCHAR(10), FechaHoraAlta, 112) AS DATETIME) BETWEEN @FechaInicial AND @FechaFinal) " +
                    " AND IdEstatusDevolucion = @IdEstatusDevolucion AND IdDevolucion = @IdDevolucion",
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                     new Sql.Parametro("@IdEstatusDevolucion", SqlDbType.Int, IdEstatusDevolucion), new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion)
                    
                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Adds an exact warehouse match to the previous filter, so a return stored in another
        /// warehouse yields an empty table even when the id, status and dates match.
        /// </summary>
        public static DataTable ObtenerDevolucionesPorFechas(int idLicencia, int idUsuario, DateTime FechaInicial, DateTime FechaFinal, int IdEstatusDevolucion, int IdDevolucion, int IdAlmacen)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE (CAST(CONVERT(NVARCHAR(10), FechaHoraAlta, 112) AS DATETIME) BETWEEN @FechaInicial AND @FechaFinal) " +
                    " AND IdEstatusDevolucion = @IdEstatusDevolucion AND IdDevolucion = @IdDevolucion AND IdAlmacen = @IdAlmacen",
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                     new Sql.Parametro("@IdEstatusDevolucion", SqlDbType.Int, IdEstatusDevolucion), new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion),
                     new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen)

                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// All returns of one status in one warehouse over a day-level date range, with every
        /// filter an exact equality.
        /// </summary>
        public static DataTable ObtenerDevolucionesPorFechasPorAlmacen(int idLicencia, int idUsuario, DateTime FechaInicial, DateTime FechaFinal, int IdEstatusDevolucion, int IdAlmacen)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE (CAST(CONVERT(NVARCHAR(10), FechaHoraAlta, 112) AS DATETIME) BETWEEN @FechaInicial AND @FechaFinal) " +
                    " AND IdEstatusDevolucion = @IdEstatusDevolucion AND IdAlmacen = @IdAlmacen",
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                     new Sql.Parametro("@IdEstatusDevolucion", SqlDbType.Int, IdEstatusDevolucion), new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen)

                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Returns one warehouse and seller in a date range and status that have not yet been
        /// included in a cash cut; the ActualizarCorteCaja methods above set the flag that excludes
        /// them afterwards.
        /// </summary>
        public static DataTable ObtenerDevolucionesPorFechasPorAlmacenPorVendedorSinCorteCaja(int idLicencia, int idUsuario, DateTime FechaInicial, DateTime FechaFinal, int IdAlmacen, int IdVendedor, int IdEstatusDevolucion)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                // CorteCaja = 0 is fixed in the text, so once a return is flagged it disappears
                // from this list until the flag is cleared again.
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE (CAST(CONVERT(NVARCHAR(10), FechaHoraAlta, 112) AS DATETIME) BETWEEN @FechaInicial AND @FechaFinal) " +
                    " AND IdEstatusDevolucion = @IdEstatusDevolucion AND IdAlmacen = @IdAlmacen AND IdVendedor = @IdVendedor AND CorteCaja = 0",
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                    new Sql.Parametro("@IdEstatusDevolucion", SqlDbType.Int, IdEstatusDevolucion),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor)
                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Returns of one customer in one warehouse whose status id is the literal 1 written in the
        /// SQL text rather than a parameter; no date range applies.
        /// </summary>
        public static DataTable ObtenerDevolucionesAbiertasPorClientePorAlmacen(int idLicencia, int idUsuario, int IdCliente, int IdAlmacen)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE IdEstatusDevolucion = 1 "+
                    " AND IdCliente = @IdCliente AND IdAlmacen = @IdAlmacen",
                    new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente), new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen)

                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Warehouse-bound search where the return id and status are optional: passing null or 0
        /// for either turns that filter off.
        /// </summary>
        public static DataTable ObtenerDevolucionesPorAlmacen(int idLicencia, int idUsuario, DateTime fechaInicial, DateTime fechaFinal, int IdAlmacen, int? IdDevolucion, int? IdEstatusDevolucion)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                // Each CASE returns the column itself when the parameter is null, so "IdDevolucion
                // = IdDevolucion" matches every row whose column is not null. With
                // IdEstatusDevolucion 2 and IdDevolucion 0, the query keeps status 2 rows of all
                // returns in the warehouse and date range.
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE (CAST(CONVERT(NVARCHAR(10), FechaHoraAlta, 112) AS DATETIME) BETWEEN @FechaInicial AND @FechaFinal) " +
                                                                    " AND IdAlmacen = @IdAlmacen AND IdEstatusDevolucion = case when @IdEstatusDevolucion is null then IdEstatusDevolucion else @IdEstatusDevolucion end " +
                                                                    " AND IdDevolucion = case when @IdDevolucion is null then IdDevolucion else @IdDevolucion end ",
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                     new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                     new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion == 0 ? null : IdDevolucion),
                     new Sql.Parametro("@IdEstatusDevolucion", SqlDbType.Int, IdEstatusDevolucion == 0 ? null : IdEstatusDevolucion)
                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Exact match on the reference text; there is no LIKE or trimming, so "A-1" does not find
        /// "A-1 " or "a-1" unless the database collation treats them as equal.
        /// </summary>
        public static DataTable ObtenerDevolucionesPorReferencia(int idLicencia, int idUsuario, string Referencia)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE Referencia = @Referencia ",
                    new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia)

                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Projects only the id and observations of one return, the counterpart read of
        /// ActualizarObservacionesDevolucion.
        /// </summary>
        public static DataTable ObtenerObservacionesDevolucion(int idLicencia, int idUsuario, int IdDevolucion)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdDevolucion, Observaciones FROM vwDevoluciones WHERE IdDevolucion = @IdDevolucion ",
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion)

                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Delegates the whole selection to the ObtenerDevolucionesConIdClienteCONTPAQi procedure,
        /// passing the return id, a date range, a status and a bit that the procedure uses to
        /// select returns by whether their CONTPAQi customer id is zero.
        /// </summary>
        public static DataTable ObtenerDevolucionesConIdClienteCONTPAQi(int idLicencia, int idUsuario, int IdDevolucion, string FechaIni, string FechaFin, int IdEstatusDevolucion, bool ConIdClienteCONTPAQiCero)
        {
            DataTable dtResultados = new DataTable();
            try
            {

                dtResultados = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerDevolucionesConIdClienteCONTPAQi",
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion),
                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                    new Sql.Parametro("@IdEstatusDevolucion", SqlDbType.Int, IdEstatusDevolucion),
                    new Sql.Parametro("@ConIdClienteCONTPAQiCero", SqlDbType.Bit, ConIdClienteCONTPAQiCero)
                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Asks a procedure for one return's total amount in one warehouse and returns it as a
        /// decimal, falling back to 0 on failure.
        /// </summary>
        public static decimal ObtenerImporteTotal(int idLicencia, int idUsuario, int idDevolucion, int idAlmacen)
        {
            // Starts at 0 so a failed call returns 0, which callers cannot distinguish from a
            // genuine zero total.
            decimal ImporteTotal = 0;
            try
            {
                // Convert.ToDecimal turns a null scalar into 0, while a DBNull value throws
                // InvalidCastException and lands in the catch, which also returns 0.
                ImporteTotal = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "ObtenerImporteTotalDevolucion",
                    CommandType.StoredProcedure, new Sql.Parametro("IdDevolucion", SqlDbType.Int, idDevolucion),
                    new Sql.Parametro("IdAlmacen", SqlDbType.Int, idAlmacen))
                    );

                return ImporteTotal;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return ImporteTotal;
            }
        }

        /// <summary>
        /// Same pattern as ObtenerImporteTotal but for the total discount amount, read from a
        /// separate procedure with the same two parameters.
        /// </summary>
        public static decimal ObtenerImporteDescuentoTotal(int idLicencia, int idUsuario, int idDevolucion, int idAlmacen)
        {
            decimal ImporteDescuentoTotal = 0;
            try
            {
                ImporteDescuentoTotal = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "ObtenerImporteDescuentoTotalDevolucion",
                    CommandType.StoredProcedure, new Sql.Parametro("IdDevolucion", SqlDbType.Int, idDevolucion),
                    new Sql.Parametro("IdAlmacen", SqlDbType.Int, idAlmacen))
                    );

                return ImporteDescuentoTotal;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return ImporteDescuentoTotal;
            }
        }

        /// <summary>
        /// Exact lookup by serie and folio together; both must match the same row.
        /// </summary>
        public static DataTable ObtenerDevolucionPorSerieFolio(int idLicencia, int idUsuario, string Serie, int Folio)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE Serie = @Serie AND Folio = @Folio",
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio)
                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Matches on serie or folio, so any return sharing either value comes back: serie "A" with
        /// folio 7 also returns every other serie-A return and every return numbered 7 in any
        /// serie.
        /// </summary>
        public static DataTable ObtenerDevolucionPorSerieOFolio(int idLicencia, int idUsuario, string Serie, int Folio)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE Serie = @Serie OR Folio = @Folio",
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio)
                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Same either-or match, with the parentheses keeping the company filter applied to both
        /// alternatives, so only rows of IdEmpresa pass.
        /// </summary>
        public static DataTable ObtenerDevolucionPorSerieOFolio(int idLicencia, int idUsuario, string Serie, int Folio, int IdEmpresa)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE (Serie = @Serie OR Folio = @Folio) AND IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio)
                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Lookup by folio alone, which returns every serie's return with that folio number.
        /// </summary>
        public static DataTable ObtenerDevolucionPorFolio(int idLicencia, int idUsuario, int Folio)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDevoluciones WHERE Folio = @Folio",
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio)
                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Lists the distinct orders whose lines were returned in one return, with the serie, folio
        /// and payment mode of each.
        /// </summary>
        public static DataTable ObtenerPedidosEnDevolucion(int idLicencia, int idUsuario, int IdDevolucion)
        {
            DataTable dtResultados = new DataTable();
            
            try
            {
                // The query walks DetalleDevolucion to DetallePedido to Pedidos; DISTINCT
                // collapses return lines from the same order, so three lines taken from two orders
                // give two rows. Because of the left joins, a line with no matching order line
                // yields null order columns, while the WHERE on dev.IdDevolucion requires the
                // return row itself to exist.
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "select distinct dev.IdDevolucion, dev.Serie as SerieDevolucion, dev.Folio as FolioDevolucion,\r\n                        ped.IdPedido, ped.Serie as SeriePedido, ped.Folio as FolioPedido, ped.ModalidadPago\r\n                        from DetalleDevolucion dd \r\n                        left join DetallePedido dp on dd.IdDetallePedido = dp.IdDetallePedido\r\n                        left join Devoluciones dev on dd.IdDevolucion = dev.IdDevolucion \r\n                        left join Pedidos ped on dp.IdPedido = ped.IdPedido WHERE dev.IdDevolucion = @IdDevolucion",
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, IdDevolucion)
                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }

        /// <summary>
        /// Sets or clears an in-progress flag for sending a return, taking the flag value from the
        /// caller so the same method opens and closes the window.
        /// </summary>
        public static bool MarcarDevolucionEnviando(int idLicencia, int idUsuario, int idDevolucion, bool Enviando)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarDevolucionEnviando",
                    new Sql.Parametro("@IdDevolucion", SqlDbType.Int, idDevolucion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Enviando", SqlDbType.Bit, Enviando)
                    );

                return true;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Deletes the cost-layer and characteristic movements recorded for one return, looking up
        /// the return's document type first and then removing each matching movement one by one.
        /// </summary>
        public static bool EliminarMovimientosCapasyCaracteriticasPorIdDevolucion(int IdLicencia, int IdUsuario, int IdDevolucion)
        {
            // Stays false unless both deletion loops finish without an exception.
            bool respuesta = false;
            try
            {

                // The document type id is looked up by its description text; if no row is found, 0
                // is used and the two reads below run with type 0.
                DataTable dtTipoDocumento = TiposDocumentos.ObtenerTipoDocumentoPorDescripcion(IdLicencia, IdUsuario, "DEVOLUCION");
                int IdTipoDocumentoV = dtTipoDocumento.Rows.Count > 0 ? Convert.ToInt32(dtTipoDocumento.Rows[0]["IdTipoDocumento"]) : 0;

                // Both movement lists are read before any deletion, so the second read is not
                // affected by the first loop's deletions.
                DataTable dtCapas = MovtosProductosCapas.ObtenerMovtosProductosCapasPorIdReferenciaDocumento(IdLicencia, IdUsuario, IdTipoDocumentoV, IdDevolucion);
                DataTable dtCaracteristicas = MovtosProductosCaracteristicas.ObtenerMovtosProductosCaracteristicasPorIdReferenciaDocumento(IdLicencia, IdUsuario, IdTipoDocumentoV, IdDevolucion);

                if (dtCapas.Rows.Count > 0)
                {
                    foreach (DataRow item in dtCapas.Rows)
                    {
                        // Only rows whose IdTipoDocumento column, read as text, equals "8" are
                        // deleted; other rows in the result are left untouched whatever type was
                        // looked up above.
                        if (item["IdTipoDocumento"].ToString() == "8")
                        {
                            // Each row is deleted with its own call; if one throws, the rows
                            // already deleted stay deleted and the method returns false.
                            MovtosProductosCapas.EliminarMovtoProductoCapa(IdLicencia, IdUsuario, Convert.ToInt32(item["IdMovtoProductoCapa"]));
                        }
                    }
                }

                if (dtCaracteristicas.Rows.Count > 0)
                {
                    foreach (DataRow item in dtCaracteristicas.Rows)
                    {
                        // Same text comparison as for the layers, applied to the characteristic
                        // movements.
                        if (item["IdTipoDocumento"].ToString() == "8")
                        {
                            // Deletions go through the MovtosProductosCaracteristicas class, one
                            // call per matching row.
                            MovtosProductosCaracteristicas.EliminarMovtoProductoCaracteristica(IdLicencia, IdUsuario, Convert.ToInt32(item["IdMovtoProductoCaracteristica"]));
                        }
                    }
                }

                // Reached only after both loops complete, so true means every matching row was
                // passed to its delete method.
                respuesta = true;
            }
            catch (Exception error)
            {
                // Logged with the license and user, then false is returned directly, skipping the
                // final return.
                Sql.RegistrarError(IdLicencia, IdUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return false;
            }
            return respuesta;
        }

        /// <summary>
        /// Reverse of ObtenerPedidosEnDevolucion: lists the distinct returns that include lines of
        /// one order, using the same joins.
        /// </summary>
        public static DataTable ObtenerDevolucionPorIdPedido(int idLicencia, int idUsuario, int IdPedido)
        {
            DataTable dtResultados = new DataTable();
            try
            {
                // The filter is on ped.IdPedido, so the order must exist through the join chain,
                // while return columns may be null for a detail line whose return row is missing;
                // DISTINCT gives one row per return and order pair.
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "select distinct dev.IdDevolucion, dev.Serie as SerieDevolucion, dev.Folio as FolioDevolucion,\r\n                        ped.IdPedido, ped.Serie as SeriePedido, ped.Folio as FolioPedido, ped.ModalidadPago\r\n                        from DetalleDevolucion dd \r\n                        left join DetallePedido dp on dd.IdDetallePedido = dp.IdDetallePedido\r\n                        left join Devoluciones dev on dd.IdDevolucion = dev.IdDevolucion \r\n                        left join Pedidos ped on dp.IdPedido = ped.IdPedido WHERE ped.IdPedido = @IdPedido",
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido)

                    );

                return dtResultados;
            }
            catch (Exception error)
            {
                Sql.RegistrarError(idLicencia, idUsuario, error.Message, error.ToString(), "Devoluciones.cs");
                return dtResultados;
            }
        }
    }
}
