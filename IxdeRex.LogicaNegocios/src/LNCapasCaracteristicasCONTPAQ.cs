/*
 * Sends the characteristic-value movements and the capa movements (serial, lot and pedimento data)
 * recorded against a POS document's detail lines to CONTPAQ through IdeaTransferContPAQi, and
 * checks whether a document has any such movements. Both send methods load the document's movement
 * rows, load its detail table by document type, match movements to each detail line by the detail
 * id (and by TipoMovto for transfers and total inventories), and add each unsent movement under
 * that line's CONTPAQ inventory movement id. A successful add is marked as sent locally with the
 * returned CONTPAQ id, so a later call skips it. A failed add is logged through
 * Error.RegistraError and makes the result false, and the loop goes on with the next row.
 */
using IxdeRex.Entidades;
using IdeaTransferContPAQi;
using System;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Holds no state; every method works through the token and static data-access calls, so calls
    /// for different documents do not affect each other.
    /// </summary>
    public static class LNCapasCaracteristicasCONTPAQ
    {
        /// <summary>
        /// Returns true unless an add fails or an exception is caught. It also returns true when
        /// the document has no characteristic movements, or when its type has no detail loader
        /// (Recepcion, RecepcionCEDIS and EnvioCEDIS leave DT empty). TipoMovto matters only for
        /// TransferenciaGlobal and InventarioTotal: "S" reads the Salida columns and any other
        /// value reads the Entrada columns.
        /// </summary>
        public static bool EnviarCaracteristicasCONTPAQ(EToken Token, LicenciaIdeaTransfer LicenciaIdeaTransfer, ETipoDocumentoPOS TipoDocumento, int IdDocumento, int IdEmpresa, string TipoMovto = "S")
        {
            // Starts true and is only set false by a failed add or the catch; skipped or
            // logged-only rows leave it unchanged.
            bool Completado = true;
            try
            {
                // The Where keeps only rows whose IdTipoDocumento text equals the enum's integer
                // as text. For example, a type whose value is 3 matches "3". The list is
                // materialized once and then re-filtered for each detail line.
                var MovtosCaracteristicas = MovtosProductosCaracteristicas
                    .ObtenerMovtosProductosCaracteristicasPorIdReferenciaDocumento(Token.IdLicencia, Token.IdUsuario, (int)TipoDocumento, IdDocumento)
                            .AsEnumerable().Where(m => m["IdTipoDocumento"].ToString() == ((int)TipoDocumento).ToString()).ToList();

                // With no movement rows, the detail table is never loaded and the method returns
                // true.
                if (MovtosCaracteristicas.Count > 0)
                {
                    // Starts as an empty table, so types without a loader in the switch iterate
                    // zero rows.
                    DataTable DT = new DataTable();
                    // Each loader returns a table whose detail-id column depends on the type, so
                    // the second switch must read the column that matches the table loaded here.
                    switch (TipoDocumento)
                    {
                        case ETipoDocumentoPOS.Venta:
                            DT = DetallePedido.ObtenerDetallePedido(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                            break;
                        case ETipoDocumentoPOS.Devolucion:
                            DT = DetalleDevolucion.ObtenerDetalleDevolucion(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                            break;
                        case ETipoDocumentoPOS.Cotizacion:
                            DT = DetalleCotizacion.ObtenerDetalleCotizacion(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                            break;
                        case ETipoDocumentoPOS.TransferenciaGlobal:
                            DT = DetalleTransferenciasGlobales.ObtenerDetalleTransferenciasGlobalesPorIdTransferenciaGlobal(Token.IdLicencia, Token.IdUsuario, IdDocumento, true);
                            break;
                        case ETipoDocumentoPOS.InventarioTotal:
                            DT = Inventarios.DetallesInventarioTotal.ObtenerDetallesInventarioTotal(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                            break;
                        // Reception and CEDIS types load nothing, so their characteristic
                        // movements are never sent by this method.
                        case ETipoDocumentoPOS.Recepcion:
                            break;
                        case ETipoDocumentoPOS.RecepcionCEDIS:
                            break;
                        case ETipoDocumentoPOS.EnvioCEDIS:
                            break;
                    }
                    
                    foreach (DataRow rowDetalle in DT.Rows)
                    {
                        int idMovimientoInventarioCONTPAQ = 0;
                        int idProductoUnidadCONTPAQ = 0;
                        bool MovtoTieneClaveUnidad = !string.IsNullOrEmpty(rowDetalle["ClaveUnidad"].ToString());
                        string idDetalle = "";
                        // Reads the detail's local id, which is later compared as text with
                        // IdReferenciaDetalleDocumento, and its CONTPAQ movement id. A DBNull in a
                        // CONTPAQ id column makes Convert.ToInt32 throw, and the catch then ends
                        // the whole document.
                        switch (TipoDocumento)
                        {
                            case ETipoDocumentoPOS.Venta:
                                idDetalle = rowDetalle["IdDetallePedido"].ToString();
                                idMovimientoInventarioCONTPAQ = Convert.ToInt32(rowDetalle["IdDetalleDocumentoCONTPAQ"]);
                                break;
                            case ETipoDocumentoPOS.Devolucion:
                                idDetalle = rowDetalle["IdDetalleDevolucion"].ToString();
                                idMovimientoInventarioCONTPAQ = Convert.ToInt32(rowDetalle["IdDetalleDocumentoCONTPAQ"]);
                                break;
                            case ETipoDocumentoPOS.Cotizacion:
                                idDetalle = rowDetalle["IdDetalleCotizacion"].ToString();
                                idMovimientoInventarioCONTPAQ = Convert.ToInt32(rowDetalle["IdDetalleDocumentoCONTPAQ"]);
                                break;
                            // A transfer line has separate exit and entry movements in CONTPAQ, so
                            // the same line can be sent once per TipoMovto, each time against its
                            // own movement id.
                            case ETipoDocumentoPOS.TransferenciaGlobal:
                                idDetalle = rowDetalle["IdDetalleTransferenciaGlobal"].ToString();
                                idMovimientoInventarioCONTPAQ = TipoMovto == "S" ? Convert.ToInt32(rowDetalle["IdDetalleDocumentoCONTPAQSalida"]) : Convert.ToInt32(rowDetalle["IdDetalleDocumentoCONTPAQEntrada"]);
                                break;
                            case ETipoDocumentoPOS.InventarioTotal:
                                idDetalle = rowDetalle["IdDetalleInventarioTotal"].ToString();
                                idMovimientoInventarioCONTPAQ = TipoMovto == "S" ? Convert.ToInt32(rowDetalle["IdDetalleDocumentoCONTPAQSalida"]) : Convert.ToInt32(rowDetalle["IdDetalleDocumentoCONTPAQEntrada"]);
                                break;
                            case ETipoDocumentoPOS.Recepcion:
                                break;
                            case ETipoDocumentoPOS.RecepcionCEDIS:
                                break;
                            case ETipoDocumentoPOS.EnvioCEDIS:
                                break;
                        }

                        // A detail line without a positive CONTPAQ movement id is skipped. Its
                        // characteristic rows stay unmarked, so a later call can send them once
                        // the id is set.
                        if (idMovimientoInventarioCONTPAQ > 0)
                        {
                            var MovtosProductosCaracteristicasDetalle = new System.Collections.Generic.List<DataRow>();
                            // Transfers and total inventories can hold rows of both TipoMovto
                            // values for one detail, so they are filtered on TipoMovto too; other
                            // types match on the detail id alone.
                            if (TipoDocumento == ETipoDocumentoPOS.TransferenciaGlobal || TipoDocumento == ETipoDocumentoPOS.InventarioTotal)
                            {
                                MovtosProductosCaracteristicasDetalle = MovtosCaracteristicas.Where(c => c["IdReferenciaDetalleDocumento"].ToString() == idDetalle && c["TipoMovto"].ToString() == TipoMovto).ToList();
                            }
                            else
                            {
                                MovtosProductosCaracteristicasDetalle = MovtosCaracteristicas.Where(c => c["IdReferenciaDetalleDocumento"].ToString() == idDetalle).ToList();
                            }
                            //Si el movimiento tiene Clave de Unidad SAT, se obtiene el IdProductoUnidadCONTPAQ
                            if (!string.IsNullOrEmpty(rowDetalle["ClaveUnidad"].ToString()))
                            {
                                // A new empty ESesion is passed. A missing unit leaves
                                // idProductoUnidadCONTPAQ at 0, which is reset for every detail
                                // line and selects the add call without a unit.
                                EUnidadMedida UnidadMedida = LNUnidadesMedida.ObtenerConClave(Token, new ESesion(), IdEmpresa, rowDetalle["ClaveUnidad"].ToString());
                                idProductoUnidadCONTPAQ = UnidadMedida?.IdUnidadCONTPAQ ?? 0;
                            }
                            foreach (var rowCaracteristica in MovtosProductosCaracteristicasDetalle)
                            {
                                if (rowCaracteristica != null)
                                {
                                    int idMovimientoInventarioCONTPAQCaracteristica = idMovimientoInventarioCONTPAQ;
                                    // The local id of the characteristic row, used only to mark
                                    // that row as sent after a successful add.
                                    int idMovtoProductoCaracteristica = Convert.ToInt32(rowCaracteristica["IdMovtoProductoCaracteristica"]);
                                    int idCaracteristica1CONTPAQ = Convert.ToInt32(rowCaracteristica["IdValorCaracteristicaCONTPAQ1"]);
                                    int idCaracteristica2CONTPAQ = Convert.ToInt32(rowCaracteristica["IdValorCaracteristicaCONTPAQ2"]);
                                    int idCaracteristica3CONTPAQ = Convert.ToInt32(rowCaracteristica["IdValorCaracteristicaCONTPAQ3"]);
                                    double CantidadProducto = 0;
                                    double CantidadProductoBase = 0;
                                    // Quantities come from the detail line, not from the
                                    // characteristic row, and are made positive. For example, a
                                    // CantidadDiferencia of -4 sends 4 as both quantity and base
                                    // quantity. Transfers use the surtida columns for "S" and the
                                    // recibida columns otherwise.
                                    if (TipoDocumento == ETipoDocumentoPOS.TransferenciaGlobal)
                                    {
                                        CantidadProducto = TipoMovto == "S" ? Math.Abs(Convert.ToDouble(rowDetalle["CantidadSurtida"])) : Math.Abs(Convert.ToDouble(rowDetalle["CantidadRecibida"]));
                                        CantidadProductoBase = TipoMovto == "S" ? Math.Abs(Convert.ToDouble(rowDetalle["CantidadBaseSurtida"])) : Math.Abs(Convert.ToDouble(rowDetalle["CantidadBaseRecibida"]));
                                    }
                                    else if (TipoDocumento == ETipoDocumentoPOS.InventarioTotal)
                                    {
                                        CantidadProducto = CantidadProductoBase = Math.Abs(Convert.ToDouble(rowDetalle["CantidadDiferencia"]));
                                    }
                                    else
                                    {
                                        CantidadProducto = Math.Abs(Convert.ToDouble(rowDetalle["Cantidad"]));
                                        CantidadProductoBase = Math.Abs(Convert.ToDouble(rowDetalle["CantidadBase"]));
                                    }

                                    // ToString turns DBNull values into empty strings, so absent
                                    // values are sent as "".
                                    string CaracteristicaValor1 = rowCaracteristica["ValorCaracteristicaCONTPAQ1"].ToString();
                                    string CaracteristicaValor2 = rowCaracteristica["ValorCaracteristicaCONTPAQ2"].ToString();
                                    string CaracteristicaValor3 = rowCaracteristica["ValorCaracteristicaCONTPAQ3"].ToString();
                                    // At least one of the three CONTPAQ value ids must be
                                    // non-zero. A row with all three at zero is logged on every
                                    // call and never marked, but unlike a failed add it leaves
                                    // Completado true.
                                    if (idCaracteristica1CONTPAQ != 0 || idCaracteristica2CONTPAQ != 0 || idCaracteristica3CONTPAQ != 0)
                                    {
                                        // DBNull maps to 0 here, so a row never sent and a row
                                        // stored with 0 are handled the same way.
                                        int idMovimientoCaracteristicaCONTPAQ = rowCaracteristica["IdMovtoProductoCaracteristicaCONTPAQ"] != DBNull.Value ? Convert.ToInt32(rowCaracteristica["IdMovtoProductoCaracteristicaCONTPAQ"]) : 0;
                                        //Si no esta marcado como enviado a CONTPAQ ENVIA a CONTPAQ
                                        if (idMovimientoCaracteristicaCONTPAQ == 0)
                                        {
                                            int MovCaractCONTPAQ = 0;
                                            // A resolved unit id only selects the UM variant and
                                            // is not itself passed to it; the variant also
                                            // receives CantidadProductoBase. Both variants receive
                                            // true and 60000 as their last arguments, in the same
                                            // positions.
                                            if (idProductoUnidadCONTPAQ > 0)
                                            {
                                                MovCaractCONTPAQ = CapasCaracteristicas.AgregaMovimientoCaracteristicaValidaDuplicadoUM(
                                                LicenciaIdeaTransfer,
                                                idMovimientoInventarioCONTPAQCaracteristica,
                                                idCaracteristica1CONTPAQ,
                                                idCaracteristica2CONTPAQ,
                                                idCaracteristica3CONTPAQ,
                                                CantidadProducto,
                                                CaracteristicaValor1,
                                                CaracteristicaValor2,
                                                CaracteristicaValor3,
                                                true,
                                                CantidadProductoBase,
                                                60000);
                                            }
                                            else
                                            {
                                                MovCaractCONTPAQ = CapasCaracteristicas.AgregaMovimientoCaracteristicaValidaDuplicado(
                                                LicenciaIdeaTransfer,
                                                idMovimientoInventarioCONTPAQCaracteristica,
                                                idCaracteristica1CONTPAQ,
                                                idCaracteristica2CONTPAQ,
                                                idCaracteristica3CONTPAQ,
                                                CantidadProducto,
                                                CaracteristicaValor1,
                                                CaracteristicaValor2,
                                                CaracteristicaValor3,
                                                true,
                                                60000);
                                            }

                                            // A positive return is the new CONTPAQ id, which is
                                            // stored on the local row so it is not sent again.
                                            // Zero or less counts as a failure: Completado becomes
                                            // false and the loop continues with the next row.
                                            if (MovCaractCONTPAQ > 0)
                                            {
                                                MovtosProductosCaracteristicas.MarcarMovtoProductoCaracteristicaEnviadoACONTPAQ(Token.IdLicencia, Token.IdUsuario, idMovtoProductoCaracteristica, MovCaractCONTPAQ, true);
                                            }
                                            else
                                            {
                                                Completado = false;
                                                Error.RegistraError(Token.IdLicencia, Token.IdUsuario, "No se puedo insertar el movimiento Caracteristica en Comercial!", "LNCapasCaracteristicasCONTPAQ.cs");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Error.RegistraError(Token.IdLicencia, Token.IdUsuario, "La Característica no tienen IdValorCaracteristicas de Comercial!", "LNCapasCaracteristicasCONTPAQ.cs");
                                    }
                                }
                            }
                        }
                    }
                    DT.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining rows. Rows already marked as sent stay marked,
                // so a repeated call resumes with the rest.
                Completado = false;
                Error.RegistraError(Token.IdLicencia, Token.IdUsuario, ex.ToString(), "LNCapasCaracteristicasCONTPAQ.cs");
            }
            return Completado;
        }


        /// <summary>
        /// Follows the same flow as EnviarCaracteristicasCONTPAQ, but for capa rows. Only Venta,
        /// Devolucion, TransferenciaGlobal and InventarioTotal load a detail table; any other type,
        /// including Cotizacion, leaves DT empty and returns true. For package lines it also finds
        /// the CONTPAQ child movement that belongs to each capa's component product.
        /// </summary>
        public static bool EnviarCapasCONTPAQ(EToken Token, LicenciaIdeaTransfer LicenciaIdeaTransfer, ETipoDocumentoPOS TipoDocumento, int IdDocumento, int IdEmpresa, string TipoMovto = "S")
        {
            bool Completado = true;
            try
            {
                // Applies the same type filter as the characteristic query: IdTipoDocumento is
                // compared as text with the enum's integer.
                var MovtosCapas = MovtosProductosCapas
                   .ObtenerMovtosProductosCapasPorIdReferenciaDocumento(Token.IdLicencia, Token.IdUsuario, (int)TipoDocumento, IdDocumento)
                              .AsEnumerable().Where(m => m["IdTipoDocumento"].ToString() == ((int)TipoDocumento).ToString()).ToList();

                if (MovtosCapas.Count > 0)
                {
                    DataTable DT = new DataTable();
                    // Has no default case; any other type keeps the empty table.
                    switch (TipoDocumento)
                    {
                        case ETipoDocumentoPOS.Venta:
                            DT = DetallePedido.ObtenerDetallePedido(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                            break;
                        case ETipoDocumentoPOS.Devolucion:
                            DT = DetalleDevolucion.ObtenerDetalleDevolucion(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                            break;
                        case ETipoDocumentoPOS.TransferenciaGlobal:
                            DT = DetalleTransferenciasGlobales.ObtenerDetalleTransferenciasGlobalesPorIdTransferenciaGlobal(Token.IdLicencia, Token.IdUsuario, IdDocumento, true);
                            break;
                        case ETipoDocumentoPOS.InventarioTotal:
                            DT = Inventarios.DetallesInventarioTotal.ObtenerDetallesInventarioTotal(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                            break;
                    }

                    foreach (DataRow rowDetalle in DT.Rows)
                    {
                        int idMovimientoInventarioCONTPAQ = 0;
                        int idProductoUnidadCONTPAQ = 0;
                        string idDetalle = "";
                        // Uses the same column mapping as the characteristic method. "S" picks the
                        // Salida movement for transfers and total inventories, and any other value
                        // picks the Entrada movement.
                        switch (TipoDocumento)
                        {
                            case ETipoDocumentoPOS.Venta:
                                idDetalle = rowDetalle["IdDetallePedido"].ToString();
                                idMovimientoInventarioCONTPAQ = Convert.ToInt32(rowDetalle["IdDetalleDocumentoCONTPAQ"]);
                                break;
                            case ETipoDocumentoPOS.Devolucion:
                                idDetalle = rowDetalle["IdDetalleDevolucion"].ToString();
                                idMovimientoInventarioCONTPAQ = Convert.ToInt32(rowDetalle["IdDetalleDocumentoCONTPAQ"]);
                                break;
                            case ETipoDocumentoPOS.TransferenciaGlobal:
                                idDetalle = rowDetalle["IdDetalleTransferenciaGlobal"].ToString();
                                idMovimientoInventarioCONTPAQ = TipoMovto == "S" ? Convert.ToInt32(rowDetalle["IdDetalleDocumentoCONTPAQSalida"]) : Convert.ToInt32(rowDetalle["IdDetalleDocumentoCONTPAQEntrada"]);
                                break;
                            case ETipoDocumentoPOS.InventarioTotal:
                                idDetalle = rowDetalle["IdDetalleInventarioTotal"].ToString();
                                idMovimientoInventarioCONTPAQ = TipoMovto == "S" ? Convert.ToInt32(rowDetalle["IdDetalleDocumentoCONTPAQSalida"]) : Convert.ToInt32(rowDetalle["IdDetalleDocumentoCONTPAQEntrada"]);
                                break;
                        }

                        // A line without a positive CONTPAQ movement id is skipped, and its capa
                        // rows stay unmarked for a later call.
                        if (idMovimientoInventarioCONTPAQ > 0)
                        {
                            var MovtosProductosCapasDetalle = new System.Collections.Generic.List<DataRow>();
                            // As with characteristics, transfers and total inventories also match
                            // on TipoMovto, so exit and entry capas go to their own movements.
                            if (TipoDocumento == ETipoDocumentoPOS.TransferenciaGlobal || TipoDocumento == ETipoDocumentoPOS.InventarioTotal)
                            {
                                MovtosProductosCapasDetalle = MovtosCapas.Where(c => c["IdReferenciaDetalleDocumento"].ToString() == idDetalle && c["TipoMovto"].ToString() == TipoMovto).ToList();
                            }
                            else
                            {
                                MovtosProductosCapasDetalle = MovtosCapas.Where(c => c["IdReferenciaDetalleDocumento"].ToString() == idDetalle).ToList();
                            }

                            //Si el movimiento tiene Clave de Unidad SAT, se obtiene el IdProductoUnidadCONTPAQ
                            if (!string.IsNullOrEmpty(rowDetalle["ClaveUnidad"].ToString()))
                            {
                                // The unit id decides which add call is used, and it is passed on
                                // to the UM variant.
                                EUnidadMedida UnidadMedida = LNUnidadesMedida.ObtenerConClave(Token, new ESesion(), IdEmpresa, rowDetalle["ClaveUnidad"].ToString());
                                idProductoUnidadCONTPAQ = UnidadMedida?.IdUnidadCONTPAQ ?? 0;
                            }

                            //Query a AdminPAQ para obtener idMovimiento de la Capa
                            DataTable movimientosConCapas = new DataTable();
                            // Holds the package's local components; it stays empty for ordinary
                            // products.
                            DataTable tablaComidaPlatillo = new DataTable();
                            // A detail with IdProducto 0 is handled as a package (IdPaquete). Its
                            // CONTPAQ movement owns child movements, fetched by CIDMOVTOOWNER,
                            // each with its own product and warehouse. The package components are
                            // loaded so each capa's IdProducto can be turned into an
                            // IdProductoCONTPAQi. For ordinary products both tables stay empty and
                            // every capa goes under the detail's own movement.
                            if (Convert.ToInt32(rowDetalle["IdProducto"]) == 0)
                            {
                                // Passes the detail's CONTPAQ movement id as a typed Int parameter
                                // rather than building it into the SQL text.
                                movimientosConCapas = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(
                                    LicenciaIdeaTransfer,
                                    "SELECT CIDMOVIMIENTO, CIDPRODUCTO, CIDALMACEN FROM admMovimientos WHERE CIDMOVTOOWNER = @IdMovimiento",
                                    new IdeaTransferContPAQi.Query.Parametro[] { new IdeaTransferContPAQi.Query.Parametro("@IdMovimiento", SqlDbType.Int, idMovimientoInventarioCONTPAQ) }
                                );
                                tablaComidaPlatillo = DetallePaquete.ObtenerDetallePaquete(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(rowDetalle["IdPaquete"]));
                            }
                            foreach (DataRow rowCapa in MovtosProductosCapasDetalle)
                            {
                                if (rowCapa != null)
                                {
                                    // Blank or whitespace-only values count as absent. These flags
                                    // decide which of the two CONTPAQ ids is passed to the add
                                    // call.
                                    bool TieneSerie = !string.IsNullOrWhiteSpace(rowCapa["NumeroSerie"].ToString());
                                    bool TieneLote = !string.IsNullOrWhiteSpace(rowCapa["NumeroLote"].ToString());
                                    bool TienePedimento = !string.IsNullOrWhiteSpace(rowCapa["NumeroPedimento"].ToString());

                                    int idMovimientoInventarioCONTPAQCapa = idMovimientoInventarioCONTPAQ;
                                    // Is non-empty only for package lines whose query returned
                                    // children. Example: a capa for local product 12, which the
                                    // package table maps to CONTPAQ product 40, uses the child
                                    // movement with CIDPRODUCTO 40 and CIDALMACEN equal to the
                                    // detail's IdAlmacenAdminPAQ. If no row matches,
                                    // FirstOrDefault returns null and the indexer throws, which
                                    // ends the method through the catch.
                                    if (movimientosConCapas.Rows.Count > 0)
                                    {
                                        //Busca el id del producto de CONTPAQ
                                        int idCapaContpaq = Convert.ToInt32(tablaComidaPlatillo.AsEnumerable().Where(cyc => Convert.ToInt32(cyc["IdProducto"]) == Convert.ToInt32(rowCapa["IdProducto"])).FirstOrDefault()["IdProductoCONTPAQi"]);
                                        //Busca en Comercial el idMovimiento CONTPAQ asociado a la Capa
                                        idMovimientoInventarioCONTPAQCapa = Convert.ToInt32(movimientosConCapas.AsEnumerable().Where(mov => Convert.ToInt32(mov["CIDPRODUCTO"]) == idCapaContpaq && Convert.ToInt32(mov["CIDALMACEN"]) == Convert.ToInt32(rowDetalle["IdAlmacenAdminPAQ"])).FirstOrDefault()["CIDMOVIMIENTO"]);
                                    }

                                    int idMovtoProductoCapa = Convert.ToInt32(rowCapa["IdMovtoProductoCapa"]);
                                    // DBNull maps to 0. The test further down needs a positive id
                                    // for the capa to be sent.
                                    int idCapaCONTPAQ = rowCapa["IdCapaCONTPAQ"] != DBNull.Value ? Convert.ToInt32(rowCapa["IdCapaCONTPAQ"]) : 0;
                                    int idSerieCONTPAQ = rowCapa["IdCapaCONTPAQ"] != DBNull.Value ? Convert.ToInt32(rowCapa["IdCapaCONTPAQ"]) : 0;
                                    // The capa's own quantity, made positive; this is the amount
                                    // added for this lot, pedimento or serial.
                                    double CantidadCapa = Math.Abs(Convert.ToDouble(rowCapa["Cantidad"]));
                                    // Comes from the detail line, like the characteristic
                                    // quantities, and is passed only to the UM variant.
                                    double CantidadAfectaInventario = 0;
                                    if(TipoDocumento == ETipoDocumentoPOS.TransferenciaGlobal)
                                        CantidadAfectaInventario = TipoMovto == "S" ? Math.Abs(Convert.ToDouble(rowDetalle["CantidadSurtida"])) : Math.Abs(Convert.ToDouble(rowDetalle["CantidadRecibida"]));
                                    else if (TipoDocumento == ETipoDocumentoPOS.InventarioTotal)
                                        CantidadAfectaInventario = Math.Abs(Convert.ToDouble(rowDetalle["CantidadDiferencia"]));
                                    else
                                        CantidadAfectaInventario = Math.Abs(Convert.ToDouble(rowDetalle["Cantidad"]));

                                    // Passed as a constant 1 to both add calls, whatever the capa
                                    // quantity is.
                                    double CantidadProducto = 1;

                                    string Numerosemov = rowCapa["NumeroSerie"].ToString();

                                    //Pedimento
                                    string Pedimentomov = rowCapa["NumeroPedimento"].ToString();
                                    string Aduanamov = rowCapa["Aduana"].ToString();
                                    // Convert.ToDateTime throws on DBNull, so every capa row needs
                                    // all three dates set, even when it only carries a serial. A
                                    // throw ends the method through the catch.
                                    DateTime Fechapedimentomov = Convert.ToDateTime(rowCapa["FechaHoraPedimento"]);

                                    //Lote   
                                    string Lotemov = rowCapa["NumeroLote"].ToString();
                                    DateTime Fechafabricacionmov = Convert.ToDateTime(rowCapa["FechaHoraFabricacion"]);
                                    DateTime Fechacaducidadmov = Convert.ToDateTime(rowCapa["FechaHoraCaducidad"]);

                                    // Rows with neither id are logged and left unsent, and the
                                    // result stays true for them.
                                    if (idCapaCONTPAQ > 0 || idSerieCONTPAQ > 0)
                                    {
                                        int idMovimientoCapaCONTPAQ = rowCapa["IdMovtoProductoCapaCONTPAQ"] != DBNull.Value ? Convert.ToInt32(rowCapa["IdMovtoProductoCapaCONTPAQ"]) : 0;
                                        //Si no esta marcado como enviado a CONTPAQ ENVIA a CONTPAQ
                                        if (idMovimientoCapaCONTPAQ == 0)
                                        {
                                            int MovCapaCONTPAQ = 0;
                                            // When a unit id was found, the UM variant gets the
                                            // unit id and CantidadAfectaInventario. Lot or
                                            // pedimento capas pass idCapaCONTPAQ in the capa slot,
                                            // serial capas pass idSerieCONTPAQ in the serial slot,
                                            // and an unused slot gets 0.
                                            if (idProductoUnidadCONTPAQ != 0)
                                            {
                                                MovCapaCONTPAQ = CapasCaracteristicas.AgregaMovimientoCapaUM(
                                                    LicenciaIdeaTransfer,
                                                    idMovimientoInventarioCONTPAQCapa,
                                                    TieneLote || TienePedimento ? idCapaCONTPAQ : 0,
                                                    TieneSerie ? idSerieCONTPAQ : 0,
                                                    CantidadCapa,
                                                    CantidadProducto,
                                                    Numerosemov, Pedimentomov, Aduanamov, Fechapedimentomov, Lotemov, Fechafabricacionmov, Fechacaducidadmov,
                                                    true, idProductoUnidadCONTPAQ, CantidadAfectaInventario, 60000);
                                            }
                                            else
                                            {
                                                MovCapaCONTPAQ = CapasCaracteristicas.AgregaMovimientoCapaValidaDuplicado(
                                                    LicenciaIdeaTransfer,
                                                    idMovimientoInventarioCONTPAQCapa,
                                                    TieneLote || TienePedimento ? idCapaCONTPAQ : 0,
                                                    TieneSerie ? idSerieCONTPAQ : 0,
                                                    CantidadCapa,
                                                    CantidadProducto,
                                                    Numerosemov, Pedimentomov, Aduanamov, Fechapedimentomov, Lotemov, Fechafabricacionmov, Fechacaducidadmov,
                                                    true, 60000);
                                            }

                                            // A positive return is stored as the capa's CONTPAQ id
                                            // so the row is skipped on later calls. Otherwise the
                                            // result becomes false and the next capa is tried.
                                            if (MovCapaCONTPAQ > 0)
                                            {
                                                MovtosProductosCapas.MarcarMovtoProductoCapaEnviadoACONTPAQ(Token.IdLicencia, Token.IdUsuario, idMovtoProductoCapa, MovCapaCONTPAQ, true);
                                            }
                                            else
                                            {
                                                Completado = false;
                                                Error.RegistraError(Token.IdLicencia, Token.IdUsuario, "No se puedo insertar el movimiento Capa en Comercial!", "LNCapasCaracteristicasCONTPAQ.cs");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Error.RegistraError(Token.IdLicencia, Token.IdUsuario, "La Capa no tiene IdCapa o IdSerie de Comercial!", "LNCapasCaracteristicasCONTPAQ.cs");
                                    }
                                }
                            }
                            // Both tables are recreated for each detail line, so they are released
                            // here before the next line.
                            movimientosConCapas.Dispose();
                            tablaComidaPlatillo.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Ends the remaining lines and capas. Capas already marked stay marked, so a
                // repeated call sends only the rest.
                Completado = false;
                Error.RegistraError(Token.IdLicencia, Token.IdUsuario, ex.ToString(), "LNCapasCaracteristicasCONTPAQ.cs");
            }
            return Completado;
        }


        /// <summary>
        /// Devuelve true si en las tablas MovtosProductosCaracteristicas o MovtosProductosCapas
        /// existe IdDocumento y TipoDocumentoPOS para indicar que si tiene movimientos relacionados.
        /// </summary>
        public static bool EsDocumentoConMovtosCapasyCaracteristicas(EToken Token, int IdDocumento, ETipoDocumentoPOS TipoDocumentoPOS)
        {
            // Characteristics are checked first and a positive count returns at once, so the capa
            // count is only queried when there are no characteristic movements.
            try
            {
                // The throw is caught just below, so a null Token gives false rather than an
                // exception to the caller.
                if (Token == null)
                    throw new NullReferenceException("El Token no puede ser null");

                int count = MovtosProductosCaracteristicas.ObtenerCountMovimientosConCaracteristicass(Token.IdLicencia, Token.IdUsuario, IdDocumento, (int)TipoDocumentoPOS);
                if(count > 0)
                    return true;

                int countCapas = MovtosProductosCapas.ObtenerCountMovimientosConCapas(Token.IdLicencia, Token.IdUsuario, IdDocumento, (int)TipoDocumentoPOS); ;
                if (countCapas > 0)
                    return true;
            }
            catch (Exception ex)
            {
                // The null-conditional access lets the null-Token case be logged with licence id
                // 0. A false result can therefore mean either no movements or a failed check.
                Error.RegistraError(Token?.IdLicencia ?? 0, Token?.IdUsuario, ex.ToString(), "LNCapasCaracteristicasCONTPAQ.cs");
            }
            // Reached when both counts are zero or negative, or after an exception has been
            // logged.
            return false;
        }
    }
}
