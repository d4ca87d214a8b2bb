/*
 * Static helpers that read and write bank-terminal types, terminal configurations and terminal
 * payment records through the Sql helper, passing idLicencia to every call. Each method wraps one
 * stored procedure or query in try/catch. On failure it logs through Sql.RegistrarError, tagged
 * with its own dotted name, and returns a default: 0, false, or an empty DataTable. Callers must
 * therefore check results rather than expect exceptions. Tipos lists the terminal catalog and
 * Configuracion manages per-caja terminal settings. In Pagos, Agregar records a payment and
 * returns its id, and that id is the key the reference, update, delete and single-record read
 * methods take. No state is kept between calls.
 */
using System;
using System.Data;
using IxdeRex;

namespace IxdeRex
{
    public static class TerminalesBancarias
    {
        /// <summary>
        /// Read-only access to the terminal type catalog.
        /// </summary>
        public static class Tipos
        {
            /// <summary>
            /// Returns every TiposTerminal row with all its columns. On failure it returns an empty
            /// DataTable with no columns, so callers that index columns by name must check
            /// Rows.Count first.
            /// </summary>
            public static System.Data.DataTable Obtener(int idLicencia, int idUsuario)
            {
                // Created up front so the error path returns an empty table instead of null.
                var drTipos = new System.Data.DataTable();
                try
                {
                    // SELECT * means the returned columns follow whatever the TiposTerminal table
                    // currently has.
                    drTipos = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM TiposTerminal");
                }
                catch (Exception e)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Tipos.Obtener");
                }
                return drTipos;
            }
        }

        /// <summary>
        /// Writes, toggles, removes and reads the terminal configurations tied to a caja.
        /// </summary>
        public static class Configuracion
        {
            /// <summary>
            /// Sends every setting to the ActualizarConfiguracionTerminal stored procedure and
            /// returns the scalar it yields, converted to int. ImporteComision, PorcentajeComision
            /// and IdProductoComision are nullable and are passed on as they come. The stored
            /// procedure decides how a row is matched or created. The result is 0 when anything
            /// throws.
            /// </summary>
            public static int Actualizar(int idLicencia, int idUsuario, int IdCaja, int IdTipoTerminal, string Nombre, string Usuario, string Contrasena, string ApiKey, string Secret,
                bool CobraComision, decimal? ImporteComision, decimal? PorcentajeComision, bool AgregarComisionComoProducto, int? IdProductoComision, bool Activa, bool ParaPrueba)
            {
                // 0 doubles as the failure value, so a caller cannot tell a logged error from a
                // procedure that really returned 0.
                var idesContConfiguracionesTerminalbancaria = 0;
                try
                {
                    // Convert.ToInt32 turns a null scalar into 0, while a DBNull.Value scalar
                    // throws InvalidCastException. That exception lands in the catch below and
                    // also yields 0.
                    idesContConfiguracionesTerminalbancaria = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ActualizarConfiguracionTerminal", CommandType.StoredProcedure, new Sql.Parametro[] {
                        new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                        new Sql.Parametro("@IdTipoTerminal", SqlDbType.Int, IdTipoTerminal),
                        new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                        new Sql.Parametro("@Usuario", SqlDbType.NVarChar, Usuario),
                        new Sql.Parametro("@Contrasena", SqlDbType.NVarChar, Contrasena),
                        new Sql.Parametro("@ApiKey", SqlDbType.NVarChar, ApiKey),
                        new Sql.Parametro("@Secret", SqlDbType.NVarChar, Secret),
                        new Sql.Parametro("@CobraComision", SqlDbType.Bit, CobraComision),
                        new Sql.Parametro("@ImporteComision", SqlDbType.Decimal, ImporteComision),
                        new Sql.Parametro("@PorcentajeComision", SqlDbType.Decimal, PorcentajeComision),
                        new Sql.Parametro("@AgregarComisionComoProducto", SqlDbType.Bit, AgregarComisionComoProducto),
                        new Sql.Parametro("@IdProductoComision", SqlDbType.Int, IdProductoComision),
                        new Sql.Parametro("@Activa", SqlDbType.Bit, Activa),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                        new Sql.Parametro("@ParaPrueba", SqlDbType.Bit, ParaPrueba)
                    }));
                }
                catch (Exception e)
                {
                    // Logging is the only trace of the failure; the exception is not rethrown.
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Configuracion.Actualizar");
                }
                return idesContConfiguracionesTerminalbancaria;
            }
            /// <summary>
            /// Sets the Activa flag of one configuration. It returns true when EjecutarSP completes
            /// without throwing, which does not prove that a row with that id existed.
            /// </summary>
            public static bool Activar(int idLicencia, int idUsuario, int IdConfiguracionTerminal, bool Activa)
            {
                var tr = false;
                try
                {
                    Sql.EjecutarSP(idLicencia, "ActivarConfiguracionTerminal", new Sql.Parametro[] {
                        new Sql.Parametro("@IdConfiguracionTerminal", SqlDbType.Int, IdConfiguracionTerminal),
                        new Sql.Parametro("@Activa", SqlDbType.Bit, Activa)
                    });
                    // Reached only when the stored procedure call did not throw.
                    tr = true;
                }
                catch (Exception e)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Configuracion.Activar");
                }
                return tr;
            }
            /// <summary>
            /// Removes one configuration through EliminarConfiguracionTerminal. As with Activar,
            /// true means only that no exception occurred, not that a row was affected.
            /// </summary>
            public static bool Eliminar(int idLicencia, int idUsuario, int IdConfiguracionTerminal)
            {
                var tr = false;
                try
                {
                    Sql.EjecutarSP(idLicencia, "EliminarConfiguracionTerminal", new Sql.Parametro[] {
                        new Sql.Parametro("@IdConfiguracionTerminal", SqlDbType.Int, IdConfiguracionTerminal)
                    });
                    tr = true;
                }
                catch (Exception e)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Configuracion.Eliminar");
                }
                return tr;
            }
            /// <summary>
            /// Returns every configuration of one caja with its terminal type and commission
            /// product name. An empty table means either no configurations or a logged error.
            /// </summary>
            public static System.Data.DataTable ObtenerPorCaja(int idLicencia, int idUsuario, int Idcaja)
            {
                var drConfiguración = new System.Data.DataTable();
                try
                {
                    // The TiposTerminal columns get the suffix Tipo so they do not clash with CT.*
                    // columns; CT.IdTipoTerminal and TT.IdTipoTerminal would otherwise share a
                    // name. The inner JOIN drops configurations whose type is missing. The LEFT
                    // JOIN keeps configurations without a commission product, and ISNULL turns the
                    // missing name into an empty string.
                    drConfiguración = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
	                                                                CT.*,
	                                                                TT.IdTipoTerminal IdTipoTerminalTipo,
	                                                                TT.Tipo TipoTipo,
	                                                                TT.MensajeInstrucciones MensajeInstruccionesTipo,
	                                                                TT.NumeroDecimales NumeroDecimalesTipo,
																								ISNULL(P.Producto, '') ProductoComision
                                                                FROM ConfiguracionTerminal CT
                                                                JOIN TiposTerminal TT ON TT.IdTipoTerminal = CT.IdTipoTerminal
																LEFT JOIN Productos P ON P.IdProducto = CT.IdProductoComision
                                                                WHERE IdCaja = @IdCaja", new Sql.Parametro("@IdCaja", SqlDbType.Int, Idcaja));
                }
                catch (Exception e)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Configuracion.ObtenerPorCaja");
                }
                return drConfiguración;
            }
            /// <summary>
            /// Uses the same SELECT as ObtenerPorCaja but filters on IdConfiguracionTerminal, so
            /// both queries must be edited together to keep their column sets identical.
            /// </summary>
            public static System.Data.DataTable Obtener(int idLicencia, int idUsuario, int IdConfiguracionTerminal)
            {
                var drPagosTerminalBancaria = new System.Data.DataTable();
                try
                {
                    drPagosTerminalBancaria = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
	                                                                CT.*,
	                                                                TT.IdTipoTerminal IdTipoTerminalTipo,
	                                                                TT.Tipo TipoTipo,
	                                                                TT.MensajeInstrucciones MensajeInstruccionesTipo,
	                                                                TT.NumeroDecimales NumeroDecimalesTipo,
																								ISNULL(P.Producto, '') ProductoComision
                                                                FROM ConfiguracionTerminal CT
                                                                JOIN TiposTerminal TT ON TT.IdTipoTerminal = CT.IdTipoTerminal
																LEFT JOIN Productos P ON P.IdProducto = CT.IdProductoComision
                                                                WHERE IdConfiguracionTerminal = @IdConfiguracionTerminal", new Sql.Parametro("@IdConfiguracionTerminal", SqlDbType.Int, IdConfiguracionTerminal));
                }
                catch (Exception e)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Configuracion.Obtener");
                }
                return drPagosTerminalBancaria;
            }
        }

        /// <summary>
        /// Creates, updates, removes and reads terminal payment records. Most of the reads tie each
        /// record to its sale, invoice, caja and users.
        /// </summary>
        public static class Pagos
        {
            /// <summary>
            /// Records one payment attempt against a document and returns the id produced by the
            /// AgregarPagoTeminalBancaria procedure, or 0 on failure. That id is what
            /// ActualizarReferencia, Actualizar, Eliminar and the single-record Obtener expect.
            /// Procedure names are passed as they stand and must match the database exactly.
            /// </summary>
            public static int Agregar(int idLicencia, int idUsuario, int IdEmpresa, int IdTipoDocumento, int IdDocumento, decimal Importe, decimal ImporteComision,
                string Mensaje, string ClaveMoneda, decimal ValorTipoCambio, int IdFormaPago, string Terminal, string ConfiguracionAplico)
            {
                var idConsignasPagosTerminalBancaria = 0;
                try
                {
                    // ValorTipoCambio is sent as Money while Importe and ImporteComision are sent
                    // as Decimal. A DBNull scalar throws inside Convert.ToInt32 and ends up as 0
                    // through the catch.
                    idConsignasPagosTerminalBancaria = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarPagoTeminalBancaria", CommandType.StoredProcedure, new Sql.Parametro[] {
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                        new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                        new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento),
                        new Sql.Parametro("@Importe", SqlDbType.Decimal, Importe),
                        new Sql.Parametro("@ImporteComision", SqlDbType.Decimal, ImporteComision),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                        new Sql.Parametro("@Mensaje", SqlDbType.NVarChar, Mensaje),
                        new Sql.Parametro("@ClaveMoneda", SqlDbType.NVarChar, ClaveMoneda),
                        new Sql.Parametro("@ValorTipoCambio", SqlDbType.Money, ValorTipoCambio),
                        new Sql.Parametro("@IdFormaPago", SqlDbType.Int, IdFormaPago),
                        new Sql.Parametro("@Terminal", SqlDbType.NVarChar, Terminal),
                        new Sql.Parametro("@ConfiguracionAplico", SqlDbType.NVarChar, ConfiguracionAplico)
                    }));
                }
                catch (Exception e)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Pagos.Agregar");
                }
                return idConsignasPagosTerminalBancaria;
            }

            /// <summary>
            /// Stores a reference string on an existing payment. Referencia goes out as VarChar
            /// (non-Unicode), unlike the NVarChar text fields elsewhere in this class. Returns true
            /// only when the call did not throw.
            /// </summary>
            public static bool ActualizarReferencia(int idLicencia, int idUsuario, int IdPagoTerminalBancaria, string Referencia)
            {
                var tr = false;
                try
                {
                    Sql.EjecutarSP(idLicencia, "ActualizarReferenciaPagoTeminalBancaria", new Sql.Parametro[] {
                        new Sql.Parametro("@IdPagoTerminalBancaria", SqlDbType.Int, IdPagoTerminalBancaria),
                        new Sql.Parametro("@Referencia", SqlDbType.VarChar, Referencia)
                    });
                    tr = true;
                }
                catch (Exception e)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Pagos.ActualizarReferencia");
                }
                return tr;
            }
            /// <summary>
            /// Writes the terminal's outcome onto an existing payment. The PagoAplicado flag set
            /// here is what ObtenerParaCorteCaja and the document-based Obtener filter on, so a
            /// payment only shows in a cash cut once this has stored true.
            /// </summary>
            public static bool Actualizar(int idLicencia, int idUsuario, int IdPagoTerminalBancaria, string ReferenciaExterna, string ReferenciaExterna2,
                string Estatus, string Tarjeta, string Banco, bool PagoAplicado, string Mensaje)
            {
                var tr = false;
                try
                {
                    Sql.EjecutarSP(idLicencia, "ActualizarPagoTeminalBancaria", new Sql.Parametro[] {
                        new Sql.Parametro("@IdPagoTerminalBancaria", SqlDbType.Int, IdPagoTerminalBancaria),
                        new Sql.Parametro("@ReferenciaExterna", SqlDbType.VarChar, ReferenciaExterna),
                        new Sql.Parametro("@ReferenciaExterna2", SqlDbType.VarChar, ReferenciaExterna2),
                        new Sql.Parametro("@Estatus", SqlDbType.NVarChar, Estatus),
                        new Sql.Parametro("@Tarjeta", SqlDbType.NVarChar, Tarjeta),
                        new Sql.Parametro("@Banco", SqlDbType.NVarChar, Banco),
                        new Sql.Parametro("@PagoAplicado", SqlDbType.Bit, PagoAplicado),
                        new Sql.Parametro("@Mensaje", SqlDbType.NVarChar, Mensaje),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    });
                    tr = true;
                }
                catch (Exception e)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Pagos.Actualizar");
                }
                return tr;
            }
            /// <summary>
            /// Removes one payment record through EliminarPagoTeminalBancaria. True means no
            /// exception, not that a row was deleted.
            /// </summary>
            public static bool Eliminar(int idLicencia, int idUsuario, int IdPagoTerminalBancaria)
            {
                var tr = false;
                try
                {
                    Sql.EjecutarSP(idLicencia, "EliminarPagoTeminalBancaria", new Sql.Parametro[] {
                        new Sql.Parametro("@IdPagoTerminalBancaria", SqlDbType.Int, IdPagoTerminalBancaria)
                    });
                    tr = true;
                }
                catch (Exception e)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Pagos.Eliminar");
                }
                return tr;
            }
            /// <summary>
            /// Reads one payment with its company, document label, payment form, caja, cashier and
            /// seller. The inner JOIN to Pedidos only matches when the payment's IdTipoDocumento is
            /// the VENTA type, so a payment on any other document type comes back as an empty
            /// table. TOP 1 keeps the result to one row even if the LEFT JOIN to Facturas finds
            /// several matches.
            /// </summary>
            public static System.Data.DataTable Obtener(int idLicencia, int idUsuario, int IdPagoTerminalBancaria)
            {
                var drPagosTerminalBancaria = new System.Data.DataTable();
                try
                {
                    // Documento is built as 'Factura:' plus the invoice Serie and Folio when the
                    // sale's status is FACTURADO, and as 'Venta:' plus the sale's own Serie and
                    // Folio otherwise. For example, Serie "A" with Folio 15 gives "Venta:A15".
                    drPagosTerminalBancaria = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT TOP 1
                                                            PTB.*,
	                                                        E.Nombre NombreEmpresa,
	                                                        CASE 
		                                                        WHEN P.IdEstatusPedido = (SELECT IdEstatusPedido FROM EstatusPedidos WHERE EstatusPedido = 'FACTURADO') 
		                                                        THEN 'Factura:' + F.Serie + CAST(F.Folio AS NVARCHAR(MAX))
                                                                ELSE 'Venta:' + P.Serie + CAST(p.Folio AS NVARCHAR(MAX))
	                                                        END Documento,
															FP.FormaPago,
															C.IdCaja,
															C.Nombre Caja,
															CU.Usuario Cajero,
															VU.Usuario Vendedor
                                                        FROM PagosTerminalBancaria PTB
                                                        JOIN Pedidos P ON P.IdPedido = PTB.IdDocumento AND PTB.IdTipoDocumento = (SELECT IdTipoDocumento FROM TiposDocumentos WHERE Descripcion = 'VENTA')
                                                        LEFT JOIN Facturas F ON F.IdDocumento = P.IdPedido AND F.IdTipoDocumento = 1
                                                        JOIN Empresas E ON E.IdEmpresa = PTB.IdEmpresa
                                                        LEFT JOIN FormasPago FP ON FP.IdFormaPago = PTB.IdFormaPago
                                                        LEFT JOIN CAJAS C ON C.IdCaja = P.IdCaja
														LEFT JOIN Usuarios CU ON CU.IdUsuario = C.IdUsuario
														LEFT JOIN Vendedores V ON V.IdVendedor = P.IdVendedor
														LEFT JOIN Usuarios VU ON VU.IdUsuario = V.IdUsuario
                                                        WHERE PTB.IdPagoTerminalBancaria = @IdPagoTerminalBancaria", new Sql.Parametro("@IdPagoTerminalBancaria", SqlDbType.Int, IdPagoTerminalBancaria));
                }
                catch (Exception e)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Pagos.Obtener");
                }
                return drPagosTerminalBancaria;
            }
            /// <summary>
            /// Lists payments created between fechaInicial and fechaFinal, newest id first. The
            /// list is limited to IdEmpresa unless the user holds the ConsultarInfoTodasEmpresasWeb
            /// permission, in which case every company is included.
            /// </summary>
            public static System.Data.DataTable Obtener(int idLicencia, int idUsuario, int IdRol, int IdEmpresa, DateTime fechaInicial, DateTime fechaFinal)
            {
                var drPagosTerminalBancaria = new System.Data.DataTable();
                try
                {
                    // The permission check runs inside the try, so a failure here is also logged
                    // and returns an empty table.
                    var tienePermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);
                    // Forcing IdEmpresa to 0 switches the query's company filter off.
                    if (tienePermiso)
                        IdEmpresa = 0;
                    // When @IdEmpresa is 0, the CASE compares ISNULL(PTB.IdEmpresa,0) with itself,
                    // which is always true; otherwise it requires an exact match. BETWEEN includes
                    // both ends, so if fechaFinal carries a 00:00 time, payments made later that
                    // day are left out.
                    drPagosTerminalBancaria = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
	                                                        PTB.*,
	                                                        E.Nombre NombreEmpresa,
	                                                        CASE 
		                                                        WHEN P.IdEstatusPedido = (SELECT IdEstatusPedido FROM EstatusPedidos WHERE EstatusPedido = 'FACTURADO') 
		                                                        THEN 'Factura:' + F.Serie + CAST(F.Folio AS NVARCHAR(MAX))
                                                                ELSE 'Venta:' + P.Serie + CAST(p.Folio AS NVARCHAR(MAX))
	                                                        END Documento,
															FP.FormaPago,
															C.IdCaja,
															C.Nombre Caja,
															CU.Usuario Cajero,
															VU.Usuario Vendedor
                                                        FROM PagosTerminalBancaria PTB
                                                        JOIN Pedidos P ON P.IdPedido = PTB.IdDocumento AND PTB.IdTipoDocumento = (SELECT IdTipoDocumento FROM TiposDocumentos WHERE Descripcion = 'VENTA')
                                                        LEFT JOIN Facturas F ON F.IdDocumento = P.IdPedido AND F.IdTipoDocumento = 1
                                                        JOIN Empresas E ON E.IdEmpresa = PTB.IdEmpresa
                                                        LEFT JOIN FormasPago FP ON FP.IdFormaPago = PTB.IdFormaPago
                                                        LEFT JOIN CAJAS C ON C.IdCaja = P.IdCaja
														LEFT JOIN Usuarios CU ON CU.IdUsuario = C.IdUsuario
														LEFT JOIN Vendedores V ON V.IdVendedor = P.IdVendedor
														LEFT JOIN Usuarios VU ON VU.IdUsuario = V.IdUsuario
                                                        WHERE ISNULL(PTB.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(PTB.IdEmpresa,0) ELSE @IdEmpresa END AND PTB.FechaHoraAlta BETWEEN @FechaInicial AND @FechaFinal
	                                                    ORDER BY PTB.IdPagoTerminalBancaria DESC",
                                                        new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, fechaInicial),
                                                        new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, fechaFinal),
                                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                                                        );
                }
                catch (Exception e)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Pagos.Obtener");
                }
                return drPagosTerminalBancaria;
            }
            /// <summary>
            /// Lists the payments of one document, optionally filtered by PagoAplicado. Because the
            /// join to Pedidos requires the VENTA type, any other IdTipoDocumento always returns no
            /// rows.
            /// </summary>
            public static System.Data.DataTable Obtener(int idLicencia, int idUsuario, int IdDocumento, int IdTipoDocumento, bool? PagoAplicado)
            {
                var drPagosTerminalBancaria = new System.Data.DataTable();
                try
                {
                    // With @PagoAplicado null, the CASE compares the column with itself, so rows
                    // whose PagoAplicado is non-null all match while rows where it is NULL drop
                    // out. With true or false, only that value matches.
                    drPagosTerminalBancaria = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT
                                                            PTB.*,
                                                            E.Nombre NombreEmpresa,
	                                                        CASE 
		                                                        WHEN P.IdEstatusPedido = (SELECT IdEstatusPedido FROM EstatusPedidos WHERE EstatusPedido = 'FACTURADO') 
		                                                        THEN 'Factura:' + F.Serie + CAST(F.Folio AS NVARCHAR(MAX))
                                                                ELSE 'Venta:' + P.Serie + CAST(p.Folio AS NVARCHAR(MAX))
	                                                        END Documento,
															FP.FormaPago,
															C.IdCaja,
															C.Nombre Caja,
															CU.Usuario Cajero,
															VU.Usuario Vendedor
                                                        FROM PagosTerminalBancaria PTB
                                                        JOIN Pedidos P ON P.IdPedido = PTB.IdDocumento AND PTB.IdTipoDocumento = (SELECT IdTipoDocumento FROM TiposDocumentos WHERE Descripcion = 'VENTA')
                                                        LEFT JOIN Facturas F ON F.IdDocumento = P.IdPedido AND F.IdTipoDocumento = 1
                                                        JOIN Empresas E ON E.IdEmpresa = PTB.IdEmpresa
                                                        LEFT JOIN FormasPago FP ON FP.IdFormaPago = PTB.IdFormaPago
                                                        LEFT JOIN CAJAS C ON C.IdCaja = P.IdCaja
														LEFT JOIN Usuarios CU ON CU.IdUsuario = C.IdUsuario
														LEFT JOIN Vendedores V ON V.IdVendedor = P.IdVendedor
														LEFT JOIN Usuarios VU ON VU.IdUsuario = V.IdUsuario				
                                                        WHERE PTB.IdDocumento = @IdDocumento
                                                            AND PTB.IdTipoDocumento = @IdTipoDocumento AND PTB.PagoAplicado = CASE WHEN @PagoAplicado IS NULL THEN PTB.PagoAplicado ELSE @PagoAplicado END",
                        new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento),
                        new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                        new Sql.Parametro("@PagoAplicado", SqlDbType.Bit, PagoAplicado)
                        );
                }
                catch (Exception e)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Pagos.Obtener");
                }
                return drPagosTerminalBancaria;
            }

            /// <summary>
            /// Returns the applied (PagoAplicado = 1) VENTA payments whose document appears among
            /// the pedidos of the given cash cut with Baja = 0. Only PagosTerminalBancaria columns
            /// are returned, with no joined names.
            /// </summary>
            public static System.Data.DataTable ObtenerParaCorteCaja(int idLicencia, int idUsuario, int IdCorteCaja)
            {
                var drPagosTerminalBancaria = new System.Data.DataTable();
                try
                {
                    drPagosTerminalBancaria = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
                                                            PTB.*        
                                                            FROM PagosTerminalBancaria PTB
                                                            WHERE PTB.IdDocumento IN (SELECT IdPedido FROM DetalleCorteCaja WHERE IdCorteCaja = @IdCorteCaja AND Baja = 0)
                                                            AND PTB.IdTipoDocumento = (SELECT IdTipoDocumento FROM TiposDocumentos WHERE Descripcion = 'VENTA')
                                                            AND PTB.PagoAplicado = 1",
                        new Sql.Parametro("@IdCorteCaja", SqlDbType.Int, IdCorteCaja)
                        );
                }
                catch (Exception e)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "TerminalesBancarias.Pagos.ObtenerParaCorteCaja");
                }
                return drPagosTerminalBancaria;
            }
        }
    }
}
