/*
 * Wraps database access for sales, warehouse and invoicing documents in static methods that take a
 * license id, which is passed first to every Sql call, and a user id that is mostly used for error
 * reporting. The update methods pass their arguments to stored procedures. The read methods run
 * inline T-SQL that either merges stored CONTPAQ link rows with link rows built from source
 * documents, at header or line level, or looks documents up by an upper-cased type keyword. No
 * state is kept between calls and no call order is required. Every method catches any exception,
 * hands it to Sql.RegistrarError with a "Documentos." label, and returns false or a table instead
 * of throwing.
 */
using System;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// Static and without fields: each method builds its own parameters and result, so nothing in
    /// this class is shared between calls or threads.
    /// </summary>
    public static class Documentos
    {
        /// <summary>
        /// Sends one document's cancellation reason key, description and UUIDSustitucion to the
        /// ActualizarDatosCancelacionCFDi stored procedure. It returns true when that call
        /// completes and false when it throws. No output of the procedure is read, so true means
        /// only that no exception reached this method.
        /// </summary>
        public static bool ActualizarDatosCancelacionCFDi(int idLicencia, int idUsuario, int IdDocumento, string TipoDocumento, string ClaveMotivoCancelacion, string DescripcionMotivoCancelacion, string UUIDSustitucion)
        {
            // The try covers only the procedure call, so any failure raised while building
            // parameters or executing goes to the catch below.
            try
            {
                // Unlike the other update methods, this one also sends the user id to the
                // procedure as @idUsuario, besides using it for error reporting. String arguments
                // go as NVarChar with no length given.
                Sql.EjecutarSP(idLicencia, "ActualizarDatosCancelacionCFDi",
                    new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento),
                    new Sql.Parametro("@TipoDocumento", SqlDbType.NVarChar, TipoDocumento),
                    new Sql.Parametro("@ClaveMotivoCancelacion", SqlDbType.NVarChar, ClaveMotivoCancelacion),
                    new Sql.Parametro("@DescripcionMotivoCancelacion", SqlDbType.NVarChar, DescripcionMotivoCancelacion),
                    new Sql.Parametro("@UUIDSustitucion", SqlDbType.NVarChar, UUIDSustitucion),
                    new Sql.Parametro("@idUsuario", SqlDbType.Int, idUsuario)
                );

                // Reached only if EjecutarSP returns normally.
                return true;
            }
            catch (Exception ex)
            {
                // Both the short message and the full ToString text, which carries the exception
                // type, stack trace and inner exceptions, are passed on together with the method
                // label.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Documentos.ActualizarDatosCancelacionCFDi");
                // The exception is not rethrown, so a false return is the caller's only sign of
                // failure.
                return false;
            }
        }

        /// <summary>
        /// Sends one header-level link record to the ActualizarDocumentoExtra stored procedure and
        /// returns the table it yields. The record holds the company, document type, document id,
        /// IdDocumentoComercialPremium and the five IdentificadorExterno strings. idUsuario is not
        /// sent to the procedure and is used only in the error path.
        /// </summary>
        public static DataTable ActualizarDocumentoExtra(int idLicencia, int idUsuario, int IdEmpresa, int IdTipoDocumento, int IdDocumento, int IdDocumentoComercialPremium,
            string IdentificadorExterno1, string IdentificadorExterno2, string IdentificadorExterno3, string IdentificadorExterno4, string IdentificadorExterno5)
        {
            // Created before the call so that a failed call still returns a non-null table, one
            // with no columns and no rows.
            DataTable dt = new DataTable();

            try
            {
                // Replaces the empty table only when ObtenerDTDesdeSP returns without throwing.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ActualizarDocumentoExtra",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento),
                    new Sql.Parametro("@IdDocumentoComercialPremium", SqlDbType.Int, IdDocumentoComercialPremium),
                    new Sql.Parametro("@IdentificadorExterno1", SqlDbType.NVarChar, IdentificadorExterno1),
                    new Sql.Parametro("@IdentificadorExterno2", SqlDbType.NVarChar, IdentificadorExterno2),
                    new Sql.Parametro("@IdentificadorExterno3", SqlDbType.NVarChar, IdentificadorExterno3),
                    new Sql.Parametro("@IdentificadorExterno4", SqlDbType.NVarChar, IdentificadorExterno4),
                    new Sql.Parametro("@IdentificadorExterno5", SqlDbType.NVarChar, IdentificadorExterno5)
                    );
            }
            catch (Exception ex)
            {
                // After reporting, execution falls through and returns the empty table created
                // above.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Documentos.ActualizarDocumentoExtra");
            }
            // Callers get either the procedure's table or the empty one, never null from this
            // method itself.
            return dt;
        }

        public static DataTable ObtenerDocumentoExtra(int idLicencia, int idUsuario, int IdEmpresa, int NumeroRegistros)
        {
            // Returned untouched on failure. With NumeroRegistros 0, every TOP yields nothing and
            // the query succeeds with no rows; a negative value makes SQL Server reject the TOP,
            // which ends in the catch.
            DataTable dt = new DataTable();

            // UNION ALL pairs columns by position, so the SELECT * from DocumentosExtras must
            // yield ten columns in the order the built rows use. These are an id, the company, the
            // type, the document id, the CONTPAQ document id, an identifier string and four
            // strings. The result's column names come from DocumentosExtras, the first member of
            // the union.
            try
            {
                // @IDsABuscar holds the newest @NumeroRegistros DocumentosExtras ids for the
                // company, chosen by IdDocumentoExtra. Each built branch skips a document whose id
                // appears there with the same type, so a stored link is not returned twice. A
                // document stored only in an older row, outside that window, is not skipped. Each
                // branch has its own TOP, so with NumeroRegistros 10 the result can hold 10 stored
                // rows plus 10 from each of the five branches, 60 in all. The newest are chosen by
                // source id descending.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"DECLARE @IDsABuscar AS TABLE(IdDocumentoExtra INT, IdDocumento INT, IdTipoDocumento INT)

                                                            INSERT INTO @IDsABuscar
                                                            SELECT TOP(@NumeroRegistros) 
	                                                            IdDocumentoExtra,
	                                                            IdDocumento,
	                                                            IdTipoDocumento
                                                            FROM DocumentosExtras 
                                                            WHERE IdEmpresa = @IdEmpresa 
                                                            ORDER BY IdDocumentoExtra DESC

                                                            SELECT * FROM (

                                                            SELECT
	                                                            * 
                                                            FROM DocumentosExtras 
                                                            WHERE IdDocumentoExtra IN (SELECT IdDocumentoExtra FROM @IDsABuscar)

                                                            UNION ALL

                                                            SELECT TOP(@NumeroRegistros)
	                                                            IdPedido,
	                                                            E.IdEmpresa,
	                                                            1,
	                                                            IdPedido,
	                                                            IdDocumentoCONTPAQ,
	                                                            'IP:VG:EDV:' + CAST(IdPedido AS NVARCHAR(MAX)) + ':0:' + CAST(IdUsuarioEnviaCONTPAQ AS NVARCHAR(MAX)),
	                                                            '',
	                                                            '',
	                                                            '',
	                                                            ''
                                                            FROM Pedidos P
                                                            JOIN Almacenes A ON A.IdAlmacen = P.IdAlmacen
                                                            JOIN Empresas E ON E.IdEmpresa = A.IdEmpresa
                                                            WHERE E.IdEmpresa = @IdEmpresa AND EnviadoACONTPAQ = 1 AND IdDocumentoCONTPAQ > 0 AND IdPedido NOT IN (SELECT IdDocumento FROM @IDsABuscar WHERE IdTipoDocumento = 1)
                                                            ORDER BY P.IdPedido DESC

                                                            UNION ALL

                                                            SELECT TOP(@NumeroRegistros)
	                                                            IdCotizacion,
	                                                            E.IdEmpresa,
	                                                            9,
	                                                            IdCotizacion,
	                                                            IdDocumentoCONTPAQ,
	                                                            'IP:CCotC:bEA:' + CAST(IdCotizacion AS NVARCHAR(MAX)) + ':0:' + CAST(IdUsuarioEnviaCONTPAQ AS NVARCHAR(MAX)),
	                                                            '',
	                                                            '',
	                                                            '',
	                                                            ''
                                                            FROM Cotizaciones C
                                                            JOIN Almacenes A ON A.IdAlmacen = C.IdAlmacen
                                                            JOIN Empresas E ON E.IdEmpresa = A.IdEmpresa
                                                            WHERE E.IdEmpresa = @IdEmpresa  AND EnviadoACONTPAQ = 1 AND IdDocumentoCONTPAQ > 0 AND IdCotizacion NOT IN (SELECT IdDocumento FROM @IDsABuscar WHERE IdTipoDocumento = 9)
                                                            ORDER BY C.IdCotizacion DESC


                                                            UNION ALL

                                                            SELECT TOP(@NumeroRegistros)
	                                                            IdTransferenciaGlobal,
	                                                            E.IdEmpresa,
	                                                            13,
	                                                            IdTransferenciaGlobal,
	                                                            IdDocumentoCONTPAQSalida,
	                                                            'IP:Tran:EDC:' + CAST(IdTransferenciaGlobal AS NVARCHAR(MAX)) + ':0:' + CAST(IdUsuarioEnviaCONTPAQ AS NVARCHAR(MAX)),
	                                                            '',
	                                                            '',
	                                                            '',
	                                                            ''
                                                            FROM TransferenciasGlobales T
                                                            JOIN Almacenes ao ON T.IdAlmacenOrigen = ao.IdAlmacen
                                                            JOIN Empresas e ON ao.IdEmpresa = e.IdEmpresa
                                                            WHERE E.IdEmpresa = @IdEmpresa AND EnviadoACONTPAQi = 1 AND IdDocumentoCONTPAQSalida > 0 AND IdTransferenciaGlobal NOT IN (SELECT IdDocumento FROM @IDsABuscar WHERE IdTipoDocumento = 13)
                                                            ORDER BY T.IdTransferenciaGlobal DESC

                                                            UNION ALL

                                                            SELECT TOP(@NumeroRegistros)
	                                                            IdTransferenciaGlobal,
	                                                            E.IdEmpresa,
	                                                            13,
	                                                            IdTransferenciaGlobal,
	                                                            IdDocumentoCONTPAQEntrada,
	                                                            'IP:Tran:EDC:' + CAST(IdTransferenciaGlobal AS NVARCHAR(MAX)) + ':0:' + CAST(IdUsuarioEnviaCONTPAQ AS NVARCHAR(MAX)),
	                                                            '',
	                                                            '',
	                                                            '',
	                                                            ''
                                                            FROM TransferenciasGlobales T
                                                            JOIN Almacenes ao ON T.IdAlmacenOrigen = ao.IdAlmacen
                                                            JOIN Empresas e ON ao.IdEmpresa = e.IdEmpresa
                                                            WHERE E.IdEmpresa = @IdEmpresa AND EnviadoACONTPAQi = 1 AND IdDocumentoCONTPAQEntrada > 0 AND IdTransferenciaGlobal NOT IN (SELECT IdDocumento FROM @IDsABuscar WHERE IdTipoDocumento = 13)
                                                            ORDER BY T.IdTransferenciaGlobal DESC

                                                            UNION ALL

                                                            SELECT TOP(@NumeroRegistros)
	                                                            IdDevolucion,
	                                                            E.IdEmpresa,
	                                                            8,
	                                                            IdDevolucion,
	                                                            IdDocumentoCONTPAQ,
	                                                            'IP:CDA:bMDA:' + CAST(IdDevolucion AS NVARCHAR(MAX)) + ':0:' + CAST(IdUsuarioEnviaCONTPAQ AS NVARCHAR(MAX)),
	                                                            '',
	                                                            '',
	                                                            '',
	                                                            ''
                                                            FROM Devoluciones D
                                                            JOIN Almacenes A ON A.IdAlmacen = D.IdAlmacen
                                                            JOIN Empresas E ON E.IdEmpresa = A.IdEmpresa
                                                            WHERE E.IdEmpresa = @IdEmpresa AND EnviadoACONTPAQ = 1 AND IdDocumentoCONTPAQ > 0 AND IdDevolucion NOT IN (SELECT IdDocumento FROM @IDsABuscar WHERE IdTipoDocumento = 8)
                                                            ORDER BY D.IdDevolucion DESC
                                                            )T

                                                            ORDER BY T.IdDocumento DESC",
                new Sql.Parametro("@NumeroRegistros", SqlDbType.Int, NumeroRegistros),
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                // The message is passed with this method's label; the empty table is then
                // returned.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Documentos.ObtenerDocumentoExtra");
            }

            // Rows are sorted by IdDocumento descending across all types, so ids from different
            // source tables interleave. Built rows put the source id in the first column and
            // compose the identifier as prefix, document id, 0 and the sending user id; for
            // example, order 150 sent by user 7 gives 'IP:VG:EDV:150:0:7'. Both transfer branches
            // use one prefix, so a transfer with both CONTPAQ documents yields two rows with the
            // same identifier and different CONTPAQ ids.
            return dt;
        }

        /// <summary>
        /// Line-level counterpart of ObtenerDocumentoExtra, built on DetallesDocumentoExtras. It
        /// adds rows from DetallePedido, DetalleCotizacion, DetalleTransferenciasGlobales (outgoing
        /// and incoming) and DetalleDevolucion, each joined to its header to reach the company
        /// through the warehouse. Unlike the header version, no EnviadoACONTPAQ flag is checked; a
        /// line qualifies when its CONTPAQ detail id is above zero.
        /// </summary>
        public static DataTable ObtenerDetalleDocumentoExtra(int idLicencia, int idUsuario, int IdEmpresa, int NumeroRegistros)
        {
            // Returned untouched if the query or parameter setup throws.
            DataTable dt = new DataTable();

            // Built rows have eleven columns: the line id, company, type, parent document id, line
            // id again as IdDetalleDocumento, the CONTPAQ detail id, the identifier and four
            // strings. SELECT * from DetallesDocumentoExtras must match this order, because UNION
            // ALL pairs columns by position.
            try
            {
                // The exclusion is correlated: a line is skipped only when @IDsABuscar holds its
                // id with the same type and the same parent document id. Each branch's TOP sorts
                // by the parent id only, so lines of one parent have no set order among
                // themselves. With NumeroRegistros 10 and a newest order of 15 lines, which 10 of
                // those lines come back is not fixed by the query.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"DECLARE @IDsABuscar AS TABLE(IdDetalleDocumentoExtra INT, IdDocumento INT, IdTipoDocumento INT, IdDetalleDocumento INT)

                                                            INSERT INTO @IDsABuscar
                                                            SELECT TOP(@NumeroRegistros) 
	                                                            IdDetalleDocumentoExtra,
	                                                            IdDocumento,
	                                                            IdTipoDocumento,
																IdDetalleDocumento
                                                            FROM DetallesDocumentoExtras 
                                                            WHERE IdEmpresa = @IdEmpresa 
                                                            ORDER BY IdDetalleDocumentoExtra DESC

                                                            SELECT * FROM (

                                                            SELECT
	                                                            * 
                                                            FROM DetallesDocumentoExtras 
                                                            WHERE IdDetalleDocumentoExtra IN (SELECT IdDetalleDocumentoExtra FROM @IDsABuscar)

                                                            UNION ALL

                                                            SELECT TOP(@NumeroRegistros)
	                                                            IdDetallePedido,
	                                                            E.IdEmpresa,
	                                                            1,
	                                                            P.IdPedido,
																IdDetallePedido,
	                                                            IdDetalleDocumentoCONTPAQ,
	                                                            'IP:VG:EDV:' + CAST(P.IdPedido AS NVARCHAR(MAX)) + ':' + CAST(IdDetallePedido AS NVARCHAR(MAX)) + ':' + CAST(DP.IdUsuarioEnviaCONTPAQ AS NVARCHAR(MAX)),
	                                                            '',
	                                                            '',
	                                                            '',
	                                                            ''
                                                            FROM DetallePedido DP
															JOIN Pedidos P ON P.IdPedido = DP.IdPedido
                                                            JOIN Almacenes A ON A.IdAlmacen = P.IdAlmacen
                                                            JOIN Empresas E ON E.IdEmpresa = A.IdEmpresa
                                                            WHERE E.IdEmpresa = @IdEmpresa AND IdDetalleDocumentoCONTPAQ > 0 AND IdDetallePedido NOT IN (SELECT IdDetalleDocumento FROM @IDsABuscar WHERE IdTipoDocumento = 1 AND IdDocumento = P.IdPedido)
                                                            ORDER BY P.IdPedido DESC

                                                            UNION ALL

                                                            SELECT TOP(@NumeroRegistros)
	                                                            IdDetalleCotizacion,
	                                                            E.IdEmpresa,
	                                                            9,
	                                                            C.IdCotizacion,
																IdDetalleCotizacion,
	                                                            IdDetalleDocumentoCONTPAQ,
	                                                            'IP:CCotC:bEA:' + CAST(C.IdCotizacion AS NVARCHAR(MAX)) + ':' + CAST(IdDetalleCotizacion AS NVARCHAR(MAX)) + ':' + CAST(DC.IdUsuarioEnviaCONTPAQ AS NVARCHAR(MAX)),
	                                                            '',
	                                                            '',
	                                                            '',
	                                                            ''
                                                            FROM DetalleCotizacion DC
															join Cotizaciones C on C.IdCotizacion = DC.IdCotizacion
                                                            JOIN Almacenes A ON A.IdAlmacen = C.IdAlmacen
                                                            JOIN Empresas E ON E.IdEmpresa = A.IdEmpresa
                                                            WHERE E.IdEmpresa = @IdEmpresa AND IdDetalleDocumentoCONTPAQ > 0 AND IdDetalleCotizacion NOT IN (SELECT IdDetalleDocumento FROM @IDsABuscar WHERE IdTipoDocumento = 9 AND IdDocumento = C.IdCotizacion)
                                                            ORDER BY C.IdCotizacion DESC

                                                            UNION ALL
							
                                                            SELECT TOP(@NumeroRegistros)
	                                                            IdDetalleTransferenciaGlobal,
	                                                            E.IdEmpresa,
	                                                            13,
	                                                            DT.IdTransferenciaGlobal,
																IdDetalleTransferenciaGlobal,
	                                                            dt.IdDetalleDocumentoCONTPAQSalida,
	                                                            'IP:Tran:EDC:' + CAST(T.IdTransferenciaGlobal AS NVARCHAR(MAX)) + ':' + CAST(IdDetalleTransferenciaGlobal AS NVARCHAR(MAX)) + ':' + CAST(IdUsuarioEnviaCONTPAQ AS NVARCHAR(MAX)),
	                                                            '',
	                                                            '',
	                                                            '',
	                                                            ''
                                                            FROM DetalleTransferenciasGlobales DT
															join TransferenciasGlobales T on T.IdTransferenciaGlobal = DT.IdTransferenciaGlobal
                                                            JOIN Almacenes ao ON T.IdAlmacenOrigen = ao.IdAlmacen
                                                            JOIN Empresas e ON ao.IdEmpresa = e.IdEmpresa
                                                            WHERE E.IdEmpresa = @IdEmpresa AND IdDetalleDocumentoCONTPAQSalida > 0 AND IdDetalleTransferenciaGlobal NOT IN (SELECT IdDetalleDocumento FROM @IDsABuscar WHERE IdTipoDocumento = 13 AND IdDocumento = T.IdTransferenciaGlobal)
                                                            ORDER BY T.IdTransferenciaGlobal DESC

                                                            UNION ALL

                                                            SELECT TOP(@NumeroRegistros)
	                                                            IdDetalleTransferenciaGlobal,
	                                                            E.IdEmpresa,
	                                                            13,
	                                                            DT.IdTransferenciaGlobal,
																IdDetalleTransferenciaGlobal,
	                                                            dt.IdDetalleDocumentoCONTPAQEntrada,
	                                                            'IP:Tran:EDC:' + CAST(T.IdTransferenciaGlobal AS NVARCHAR(MAX)) + ':' + CAST(IdDetalleTransferenciaGlobal AS NVARCHAR(MAX)) + ':' + CAST(IdUsuarioEnviaCONTPAQ AS NVARCHAR(MAX)),
	                                                            '',
	                                                            '',
	                                                            '',
	                                                            ''
                                                            FROM DetalleTransferenciasGlobales DT
															join TransferenciasGlobales T on T.IdTransferenciaGlobal = DT.IdTransferenciaGlobal
                                                            JOIN Almacenes ao ON T.IdAlmacenOrigen = ao.IdAlmacen
                                                            JOIN Empresas e ON ao.IdEmpresa = e.IdEmpresa
                                                            WHERE E.IdEmpresa = @IdEmpresa AND IdDetalleDocumentoCONTPAQEntrada > 0 AND IdDetalleTransferenciaGlobal NOT IN (SELECT IdDetalleDocumento FROM @IDsABuscar WHERE IdTipoDocumento = 13 AND IdDocumento = T.IdTransferenciaGlobal)
                                                            ORDER BY T.IdTransferenciaGlobal DESC

                                                            UNION ALL

                                                            SELECT TOP(@NumeroRegistros)
	                                                            IdDetalleDevolucion,
	                                                            E.IdEmpresa,
	                                                            8,
	                                                            D.IdDevolucion,
																IdDetalleDevolucion,
	                                                            IdDetalleDocumentoCONTPAQ,
	                                                            'IP:CDA:bMDA:' + CAST(D.IdDevolucion AS NVARCHAR(MAX)) + ':' + CAST(IdDetalleDevolucion AS NVARCHAR(MAX)) + ':' + CAST(DD.IdUsuarioEnviaCONTPAQ AS NVARCHAR(MAX)),
	                                                            '',
	                                                            '',
	                                                            '',
	                                                            ''
                                                            FROM DetalleDevolucion DD
															join Devoluciones D ON D.IdDevolucion = DD.IdDevolucion
                                                            JOIN Almacenes A ON A.IdAlmacen = D.IdAlmacen
                                                            JOIN Empresas E ON E.IdEmpresa = A.IdEmpresa
                                                            WHERE E.IdEmpresa = @IdEmpresa AND IdDetalleDocumentoCONTPAQ > 0 AND IdDetalleDevolucion NOT IN (SELECT IdDetalleDocumento FROM @IDsABuscar WHERE IdTipoDocumento = 8 AND IdDocumento = D.IdDevolucion)
                                                            ORDER BY D.IdDevolucion DESC
                                                            )T

                                                            ORDER BY T.IdDetalleDocumento DESC",
                new Sql.Parametro("@NumeroRegistros", SqlDbType.Int, NumeroRegistros),
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                // On any failure the exception goes to RegistrarError and the empty table is
                // returned.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Documentos.ObtenerDocumentoExtra");
            }

            return dt;
        }

        /// <summary>
        /// Sends one line-level link record to the ActualizarDetalleDocumentoExtra stored procedure
        /// and returns the table it yields. It carries the same header keys as
        /// ActualizarDocumentoExtra plus IdDetalleDocumento and IdDetalleDocumentoComercialPremium.
        /// idUsuario is used only for error reporting.
        /// </summary>
        public static DataTable ActualizarDetalleDocumentoExtra(int idLicencia, int idUsuario, int IdEmpresa, int IdTipoDocumento, int IdDocumento, int IdDetalleDocumento,
            int IdDetalleDocumentoComercialPremium, string IdentificadorExterno1, string IdentificadorExterno2, string IdentificadorExterno3, string IdentificadorExterno4, string IdentificadorExterno5)
        {
            // Non-null even on failure, with no columns.
            DataTable dt = new DataTable();

            try
            {
                // Parameter names must match the procedure's; each value is sent with the
                // SqlDbType shown, ints as Int and the identifiers as NVarChar.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ActualizarDetalleDocumentoExtra",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento),
                    new Sql.Parametro("@IdDetalleDocumento", SqlDbType.Int, IdDetalleDocumento),
                    new Sql.Parametro("@IdDetalleDocumentoComercialPremium", SqlDbType.Int, IdDetalleDocumentoComercialPremium),
                    new Sql.Parametro("@IdentificadorExterno1", SqlDbType.NVarChar, IdentificadorExterno1),
                    new Sql.Parametro("@IdentificadorExterno2", SqlDbType.NVarChar, IdentificadorExterno2),
                    new Sql.Parametro("@IdentificadorExterno3", SqlDbType.NVarChar, IdentificadorExterno3),
                    new Sql.Parametro("@IdentificadorExterno4", SqlDbType.NVarChar, IdentificadorExterno4),
                    new Sql.Parametro("@IdentificadorExterno5", SqlDbType.NVarChar, IdentificadorExterno5)
                    );
            }
            catch (Exception ex)
            {
                // Reports the failure and falls through to return the empty table.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Documentos.ActualizarDetalleDocumentoExtra");
            }
            // Either the procedure's table or the empty one created above.
            return dt;
        }

        /// <summary>
        /// Lists documents of one kind whose timestamp falls between FechaHoraInicio and
        /// FechaHoraFin, the kind chosen by a keyword. BETWEEN includes both ends, so a row stamped
        /// exactly at FechaHoraFin is listed. IdEmpresa 0 turns the company filter into E.IdEmpresa
        /// = E.IdEmpresa, which holds for every company. Only the VENTA/PEDIDO, COTIZACION,
        /// DEVOLUCION and PAGO branches apply that filter; the others filter by date alone.
        /// </summary>
        public static DataTable ObtenerParaCombo(int idLicencia, int idUsuario, int IdEmpresa, string TipoDocumento, DateTime FechaHoraInicio, DateTime FechaHoraFin)
        {
            // Non-null result even when the keyword is null or the query fails.
            DataTable dt = new DataTable();

            // The upper-casing sits inside the try, so a null keyword is handled like any other
            // failure.
            try
            {
                // Makes the keyword match the upper-case literals in the query whatever case the
                // caller used, so 'venta' becomes 'VENTA'; the invariant culture keeps this
                // independent of the machine's language. A null TipoDocumento throws a
                // NullReferenceException here, which the catch turns into an empty table.
                TipoDocumento = TipoDocumento.ToUpperInvariant();

                // Only the first IF branch whose keyword matches runs; an unknown keyword matches
                // none, so no SELECT runs. VENTA and PEDIDO both read Pedidos, and a CASE on the
                // keyword picks the EsPedido value rows must have. PAGO reaches warehouse and
                // company through an inner join from Pagos.IdReferencia to Pedidos, so payments
                // without a matching order row are left out. Document text is Serie followed by
                // Folio, for example 'A' and 123 give 'A123'; with SQL Server's default setting, a
                // NULL in either gives NULL. REP, NOTACREDITO, RECIBOHONORARIO and FACTURAGLOBAL
                // use ISNULL to show '0' for a missing folio.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"IF @TipoDocumento = 'VENTA' Or @TipoDocumento = 'PEDIDO'
                                                            SELECT 
	                                                            IdPedido IdDocumento,
	                                                            P.IdAlmacen,
	                                                            IdCaja,
	                                                            CAST(Serie AS NVARCHAR(MAX)) + CAST(Folio AS NVARCHAR(MAX)) Documento,
	                                                            ImporteTotal,
	                                                            P.FechaHoraAlta
                                                            FROM Pedidos P
															JOIN Almacenes A ON A.IdAlmacen = P.IdAlmacen
															JOIN Empresas  E ON E.IdEmpresa = A.IdEmpresa
                                                            WHERE EsPedido = CASE WHEN @TipoDocumento = 'Venta' THEN 0 ELSE 1 END
		                                                            AND P.FechaHoraAlta BETWEEN @FechaHorainicio AND @FechaHoraFin AND E.IdEmpresa = CASE WHEN @IdEmpresa = 0 THEN E.IdEmpresa ELSE @IdEmpresa END
                                                            ORDER BY 1 DESC

                                                            ELSE IF @TipoDocumento = 'COTIZACION'
                                                            SELECT 
	                                                            IdCotizacion IdDocumento,
	                                                            C.IdAlmacen,
	                                                            0,
	                                                            CAST(Serie AS NVARCHAR(MAX)) + CAST(Folio AS NVARCHAR(MAX)) Documento,
	                                                            ImporteTotal,
	                                                            C.FechaHoraAlta
                                                            FROM Cotizaciones C
															JOIN Almacenes A ON A.IdAlmacen = C.IdAlmacen
															JOIN Empresas  E ON E.IdEmpresa = A.IdEmpresa
                                                            WHERE C.FechaHoraAlta BETWEEN @FechaHorainicio AND @FechaHoraFin AND E.IdEmpresa = CASE WHEN @IdEmpresa = 0 THEN E.IdEmpresa ELSE @IdEmpresa END
                                                            ORDER BY 1 DESC

                                                            ELSE IF @TipoDocumento = 'DEVOLUCION'
                                                            SELECT 
	                                                            IdDevolucion IdDocumento,
	                                                            D.IdAlmacen,
	                                                            IdCaja,
	                                                            CAST(Serie AS NVARCHAR(MAX)) + CAST(Folio AS NVARCHAR(MAX)) Documento,
	                                                            ImporteTotal,
	                                                            D.FechaHoraAlta
															FROM Devoluciones D
															JOIN Almacenes A ON A.IdAlmacen = D.IdAlmacen
															JOIN Empresas  E ON E.IdEmpresa = A.IdEmpresa                                                            
                                                            WHERE D.FechaHoraAlta BETWEEN @FechaHorainicio AND @FechaHoraFin AND E.IdEmpresa = CASE WHEN @IdEmpresa = 0 THEN E.IdEmpresa ELSE @IdEmpresa END

                                                            ELSE IF @TipoDocumento = 'PAGO'
                                                            SELECT 
	                                                            IdPago IdDocumento,
	                                                            P.IdAlmacen,
																D.IdCaja,
	                                                            CAST(D.Serie AS NVARCHAR(MAX)) + CAST(D.Folio AS NVARCHAR(MAX)) Documento,
	                                                            ImporteTotal,
	                                                            D.FechaHora
															FROM Pagos D
															JOIN Pedidos P On P.IdPedido = D.IdReferencia
															JOIN Almacenes A ON A.IdAlmacen = P.IdAlmacen
															JOIN Empresas  E ON E.IdEmpresa = A.IdEmpresa                                                            
                                                            WHERE D.FechaHora BETWEEN @FechaHorainicio AND @FechaHoraFin AND E.IdEmpresa = CASE WHEN @IdEmpresa = 0 THEN E.IdEmpresa ELSE @IdEmpresa END
                                                            
                                                            ELSE IF @TipoDocumento = 'SKIM'
                                                            SELECT 
	                                                            IdSkim IdDocumento,
																IdCaja,
	                                                            CAST(ConceptoSkim AS NVARCHAR(MAX)) + ' ' + CAST(TipoSkim AS NVARCHAR(MAX)) Documento,
	                                                            Importe ImporteTotal,
	                                                            Fecha FechaHoraAlta
															FROM vwSkims                                                        
                                                            WHERE Fecha BETWEEN @FechaHorainicio AND @FechaHoraFin
                                                            
                                                            ELSE IF @TipoDocumento = 'INVENTARIOSELECTIVO'
                                                            SELECT 
	                                                            IdInventarioSelectivo IdDocumento,
                                                                IdAlmacen,
	                                                            CAST(Nombre AS NVARCHAR(MAX)) + ' ' + CAST(Descripcion AS NVARCHAR(MAX)) Documento,
	                                                            FechaHoraAlta
															FROM InventariosSelectivos                                                        
                                                            WHERE FechaHoraAlta BETWEEN @FechaHorainicio AND @FechaHoraFin
                                                            
                                                            ELSE IF @TipoDocumento = 'INVENTARIOTOTAL'
                                                            SELECT 
	                                                            IdInventarioTotal IdDocumento,
                                                                IdAlmacen,
	                                                            CAST(Nombre AS NVARCHAR(MAX)) + ' ' + CAST(Descripcion AS NVARCHAR(MAX)) Documento,
	                                                            FechaHoraAlta
															FROM InventariosTotales                                                        
                                                            WHERE FechaHoraAlta BETWEEN @FechaHorainicio AND @FechaHoraFin
                                
                                                            ELSE IF @TipoDocumento = 'REP'
															SELECT 
                                                                IdRecepcionPago AS IdDocumento
																,0 AS IdAlmacen
	                                                            ,0 AS IdCaja
	                                                            ,CAST(ISNULL(Folio, '0') AS NVARCHAR(MAX)) Documento
	                                                            ,MontoPago AS ImporteTotal
	                                                            ,FechaPago AS FechaHoraAlta
															FROM RecepcionesPagos
															WHERE FechaHoraAlta BETWEEN @FechaHorainicio AND @FechaHoraFin

															ELSE IF @TipoDocumento = 'NOTACREDITO'
															SELECT 
                                                                IdNotaCredito AS IdDocumento
																,0 AS IdAlmacen
	                                                            ,0 AS IdCaja
	                                                            ,CAST(ISNULL(Folio, '0') AS NVARCHAR(MAX)) Documento
	                                                            ,ImporteTotal AS ImporteTotal
	                                                            ,FechaHoraAlta AS FechaHoraAlta
															FROM NotasCredito
															WHERE FechaHoraAlta BETWEEN @FechaHorainicio AND @FechaHoraFin

															ELSE IF @TipoDocumento = 'RECIBOHONORARIO'
															SELECT 
                                                                IdDocumento AS IdDocumento
																,0 AS IdAlmacen
	                                                            ,0 AS IdCaja
	                                                            ,CAST(ISNULL(Folio, '0') AS NVARCHAR(MAX)) Documento
	                                                            ,ImporteTotal AS ImporteTotal
	                                                            ,FechaHoraAlta AS FechaHoraAlta
															FROM RecibosHonorarios
															WHERE FechaHoraAlta BETWEEN @FechaHorainicio AND @FechaHoraFin

															ELSE IF @TipoDocumento = 'FACTURAGLOBAL'
															SELECT 
                                                                IdFactura AS IdDocumento
																,0 AS IdAlmacen
	                                                            ,0 AS IdCaja
	                                                            ,CAST(ISNULL(Folio, '0') AS NVARCHAR(MAX)) Documento
	                                                            ,0 AS ImporteTotal
	                                                            ,FechaHora AS FechaHoraAlta
															FROM Facturas
															WHERE IdTipoDocumento = 11 AND FechaHora BETWEEN @FechaHorainicio AND @FechaHoraFin

                    ", 
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                new Sql.Parametro("@TipoDocumento", SqlDbType.NVarChar, TipoDocumento),
                new Sql.Parametro("@FechaHoraInicio", SqlDbType.DateTime, FechaHoraInicio),
                new Sql.Parametro("@FechaHoraFin", SqlDbType.DateTime, FechaHoraFin)
                    );
            }
            catch (Exception ex)
            {
                // Reports the failure under this method's label; the caller then gets the empty
                // table.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Documentos.ObtenerParaCombo");
            }
            // The column set depends on the branch. COTIZACION's third column is an unnamed
            // literal 0, SKIM has no IdAlmacen, and the two inventory branches have neither IdCaja
            // nor ImporteTotal. FACTURAGLOBAL lists only Facturas rows with IdTipoDocumento 11 and
            // always reports ImporteTotal 0, so code that reads columns by name must allow for
            // these differences.
            return dt;
        }

        /// <summary>
        /// Fetches a single document by id using the same keywords as ObtenerParaCombo. It has no
        /// date or company filter, so the id alone decides the match within the chosen table.
        /// </summary>
        public static DataTable Obtener(int idLicencia, int idUsuario, int IdDocumento, string TipoDocumento)
        {
            // Returned as an empty table if the keyword is null or the query throws.
            DataTable dt = new DataTable();

            // Covers the upper-casing as well as the query, so every failure ends in the catch.
            try
            {
                // Upper-cases the keyword so that any casing from the caller matches the literals
                // below; a null keyword throws here and is caught.
                TipoDocumento = TipoDocumento.ToUpperInvariant();

                // Each branch filters on the key column of its own table, so for most keywords at
                // most one row is expected and ORDER BY 1 DESC changes nothing. FACTURAGLOBAL
                // still requires IdTipoDocumento 11, so the id of a Facturas row of another type
                // returns no rows. PAGO keeps the inner join to Pedidos, so a payment without a
                // matching order is not found. An unknown keyword runs no SELECT. As in
                // ObtenerParaCombo, column names and counts vary by branch.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"IF @TipoDocumento = 'VENTA' Or @TipoDocumento = 'PEDIDO'
                                                            SELECT 
	                                                            IdPedido IdDocumento,
	                                                            IdAlmacen,
	                                                            IdCaja,
	                                                            CAST(Serie AS NVARCHAR(MAX)) + CAST(Folio AS NVARCHAR(MAX)) Documento,
	                                                            ImporteTotal,
	                                                            FechaHoraAlta
                                                            FROM Pedidos
                                                            WHERE IdPedido = @IdDocumento
                                                            ORDER BY 1 DESC

                                                            ELSE IF @TipoDocumento = 'COTIZACION'
                                                            SELECT 
	                                                            IdCotizacion IdDocumento,
	                                                            IdAlmacen,
	                                                            0,
	                                                            CAST(Serie AS NVARCHAR(MAX)) + CAST(Folio AS NVARCHAR(MAX)) Documento,
	                                                            ImporteTotal,
	                                                            FechaHoraAlta
                                                            FROM Cotizaciones
                                                            WHERE IdCotizacion = @IdDocumento
                                                            ORDER BY 1 DESC

                                                            ELSE IF @TipoDocumento = 'DEVOLUCION'
                                                            SELECT 
	                                                            IdDevolucion IdDocumento,
	                                                            IdAlmacen,
	                                                            IdCaja,
	                                                            CAST(Serie AS NVARCHAR(MAX)) + CAST(Folio AS NVARCHAR(MAX)) Documento,
	                                                            ImporteTotal,
	                                                            FechaHoraAlta
                                                            FROM Devoluciones
                                                            WHERE IdDevolucion = @IdDocumento
                                                            ORDER BY 1 DESC

                                                            ELSE IF @TipoDocumento = 'PAGO'
                                                            SELECT 
	                                                            IdPago IdDocumento,
	                                                            P.IdAlmacen,
																P.IdCaja,
	                                                            CAST(D.Serie AS NVARCHAR(MAX)) + CAST(D.Folio AS NVARCHAR(MAX)) Documento,
	                                                            ImporteTotal,
	                                                            D.FechaHora
															FROM Pagos D
															JOIN Pedidos P On P.IdPedido = D.IdReferencia
															WHERE D.IdPago = @IdDocumento

                                                            ELSE IF @TipoDocumento = 'SKIM'
                                                            SELECT 
	                                                            IdSkim IdDocumento,
																IdCaja,
	                                                            CAST(ConceptoSkim AS NVARCHAR(MAX)) + ' ' + CAST(TipoSkim AS NVARCHAR(MAX)) Documento,
	                                                            Importe ImporteTotal,
	                                                            Fecha FechaHoraAlta
															FROM vwSkims                                                        
                                                            WHERE IdSkim = @IdDocumento
                                                            
                                                            ELSE IF @TipoDocumento = 'INVENTARIOSELECTIVO'
                                                            SELECT 
	                                                            IdInventarioSelectivo IdDocumento,
                                                                IdAlmacen,
	                                                            CAST(Nombre AS NVARCHAR(MAX)) + ' ' + CAST(Descripcion AS NVARCHAR(MAX)) Documento,
	                                                            FechaHoraAlta
															FROM InventariosSelectivos                                                        
                                                            WHERE IdInventarioSelectivo = @IdDocumento

                                                            ELSE IF @TipoDocumento = 'INVENTARIOTOTAL'
                                                            SELECT 
	                                                            IdInventarioTotal IdDocumento,
                                                                IdAlmacen,
	                                                            CAST(Nombre AS NVARCHAR(MAX)) + ' ' + CAST(Descripcion AS NVARCHAR(MAX)) Documento,
	                                                            FechaHoraAlta
															FROM InventariosTotales 
                                                            WHERE IdInventarioTotal = @IdDocumento
                                            
                                                            ELSE IF @TipoDocumento = 'REP'
															SELECT 
                                                                IdRecepcionPago AS IdDocumento
																--,0 AS IdAlmacen
	                                                            --,0 AS IdCaja
	                                                            ,CAST(ISNULL(Folio, '0') AS NVARCHAR(MAX)) Documento
	                                                            --,MontoPago AS ImporteTotal
	                                                            --,FechaPago AS FechaHoraAlta
															FROM RecepcionesPagos
															WHERE IdRecepcionPago = @IdDocumento

															ELSE IF @TipoDocumento = 'NOTACREDITO'
															SELECT 
                                                                IdNotaCredito AS IdDocumento
																,0 AS IdAlmacen
	                                                            ,0 AS IdCaja
	                                                            ,CAST(ISNULL(Folio, '0') AS NVARCHAR(MAX)) Documento
	                                                            ,ImporteTotal AS ImporteTotal
	                                                            ,FechaHoraAlta AS FechaHoraAlta
															FROM NotasCredito
															WHERE IdNotaCredito = @IdDocumento

															ELSE IF @TipoDocumento = 'RECIBOHONORARIO'
															SELECT 
                                                                IdDocumento AS IdDocumento
																,0 AS IdAlmacen
	                                                            ,0 AS IdCaja
	                                                            ,CAST(ISNULL(Folio, '0') AS NVARCHAR(MAX)) Documento
	                                                            ,ImporteTotal AS ImporteTotal
	                                                            ,FechaHoraAlta AS FechaHoraAlta
															FROM RecibosHonorarios
															WHERE IdDocumento = @IdDocumento

															ELSE IF @TipoDocumento = 'FACTURAGLOBAL'
															SELECT 
                                                                IdFactura AS IdDocumento
																,0 AS IdAlmacen
	                                                            ,0 AS IdCaja
	                                                            ,CAST(ISNULL(Folio, '0') AS NVARCHAR(MAX)) Documento
	                                                            ,0 AS ImporteTotal
	                                                            ,FechaHora AS FechaHoraAlta
															FROM Facturas
															WHERE IdTipoDocumento = 11 AND IdFactura = @IdDocumento
                    ",
                new Sql.Parametro("@TipoDocumento", SqlDbType.NVarChar, TipoDocumento),
                new Sql.Parametro("@IdDocumento", SqlDbType.Int, IdDocumento)
                    );
            }
            catch (Exception ex)
            {
                // Reports the exception under this method's label and falls through to the return.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Documentos.Obtener");
            }
            // Either the matched rows, possibly none, or the empty table left by a failure.
            return dt;
        }
    }
}
